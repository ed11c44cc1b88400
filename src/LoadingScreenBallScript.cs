/*
 * Loading screen that resets the skip-level counters, applies the saved sound setting and
 * initialises LevelsManager. It then grows a ball from scale 0.1 toward 1.6 in fixed steps 20
 * times a second, reddening its circle as it nears full size. Once the explode time has passed, it
 * plays a particle burst and an explosion sound, deactivates itself and schedules the MainMenu
 * load 2 s later. A PreCockpit release-manager event stretches the growth to 6 s.
 */
using UnityEngine;

public class LoadingScreenBallScript : MonoBehaviour {
	public ParticleSystem particleSystemBig;
	private Transform ballCircTransform;
	private float ballEnlargementStartTime;
	/// <summary>
	/// Delay in seconds before the first enlargement step.
	/// </summary>
	private float ballEnlargmentStartIn = 0.5f; // for animation
	private float ballMinScale = 0.1F;
	private float ballMaxScale = 1.6F;
	private float ballExplodeTime = 4F;
	/// <summary>
	/// Number of enlargement steps per second.
	/// </summary>
	private float ballEnlargmentRate = 20F; // per second
	private float ballScaleRate;
	
	private SpriteRenderer ballCircSpriteRenderer; 
	
	private SoundsManagerScript soundManagerScript;

	// Use this for initialization
	void Start () {
		AdjustaballPrefs.setFirstTimeSkip(false);
		AdjustaballPrefs.setNumOfGamesFailed(0);

		// Subscribes so a later release-manager event can slow the growth.
		PreCockpit.ReleaseManagerRecievedEvent += ReleaseManagersExist;

		ballCircTransform = transform.FindChild("circ");
		ballCircSpriteRenderer = ballCircTransform.GetComponent<SpriteRenderer>();
		
		transform.localScale = new Vector3(0.1F, 0.1F, 1);
		// Step size per call, e.g. (1.6 - 0.1) / (4 * 20) = 0.01875, so 80 steps take the ball
		// from 0.1 to 1.6 in 4 s.
		ballScaleRate = (ballMaxScale-ballMinScale)/(ballExplodeTime * ballEnlargmentRate);
		// The first step runs after 0.5 s, then one runs every 1/20 = 0.05 s.
		InvokeRepeating("enlargeBall", ballEnlargmentStartIn, 1/ballEnlargmentRate);
		// Shifted by the same 0.5 s delay so Update measures elapsed time from the first growth
		// step.
		ballEnlargementStartTime = Time.time + ballEnlargmentStartIn;
		
		soundManagerScript = GameObject.FindGameObjectWithTag("SoundManager").GetComponent<SoundsManagerScript>();
		
		if (AdjustaballPrefs.getSoundStatus ())
		{
			soundManagerScript.EnableSound();
		}
		else
		{
			soundManagerScript.DisableSound();
		}

		LevelsManager.init ();

	}

	private void ReleaseManagersExist()
	{
		// Lengthens the explode time to 6 s and recomputes the step from the current scale over
		// the growth time left, as elapsed time still counts from ballEnlargementStartTime.
		ballExplodeTime = 6F;
		// Example: one second into growth the scale is 0.1 + 20 * 0.01875 = 0.475, so 5 s remain,
		// and the new step is (1.6 - 0.475) / (5 * 20) = 0.01125.
		float ballScale = transform.localScale.x;
		ballScaleRate = (ballMaxScale-ballScale)/((ballEnlargementStartTime + ballExplodeTime - Mathf.Max(Time.time, ballEnlargementStartTime)) * ballEnlargmentRate);
	}
	
	// Update is called once per frame
	void Update () {
		// Deactivating the object below stops further Update calls, so this branch runs once.
		if (Time.time - ballEnlargementStartTime >= ballExplodeTime)
		{
			CancelInvoke("enlargeBall");
			particleSystemBig.Play();
			soundManagerScript.PlayBigExplosion();
			gameObject.SetActive(false);
			Invoke("goToMainMenu", 2);
		}

		//consume back button
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
		}
	}


	private void enlargeBall ()
	{
		float newBallScale = transform.localScale.x + ballScaleRate;
		transform.localScale = new Vector3(newBallScale, newBallScale, 1);
		handleBallColor();
	}
	
	private void handleBallColor ()
	{
		float ballScale = transform.localScale.x;
		Color color = ballCircSpriteRenderer.color;
		// Maps scale to the red channel in bands of 0.1, with a wider final band: above 1.4 gives
		// 1, above 1.3 gives 0.9, and so on down to above 0.4 giving 0.1. At 0.4 or below, red is
		// left unchanged. For example, scale 1.35 gives 0.9.
		if (ballScale > ballMaxScale - 0.2 ) 
		{
			color.r = 1F;
		} 
		else if (ballScale > ballMaxScale - 0.3 )
		{
			color.r = 0.9F;
		}
		else if (ballScale > ballMaxScale - 0.4 )
		{
			color.r = 0.8F;
		}
		else if (ballScale > ballMaxScale - 0.5 )
		{
			color.r = 0.7F;
		}
		else if (ballScale > ballMaxScale - 0.6 )
		{
			color.r = 0.6F;
		}
		else if (ballScale > ballMaxScale - 0.7 )
		{
			color.r = 0.5F;
		}
		else if (ballScale > ballMaxScale - 0.8 )
		{
			color.r = 0.4F;
		}
		else if (ballScale > ballMaxScale - 0.9 )
		{
			color.r = 0.3F;
		}
		else if (ballScale > ballMaxScale - 1.0 )
		{
			color.r = 0.2F;
		}
		else if (ballScale > ballMaxScale - 1.2 )
		{
			color.r = 0.1F;
		}
		// Color is a struct, so the edited copy must be written back to take effect.
		ballCircSpriteRenderer.color = color;
	}
	
	private void goToMainMenu ()
	{
		Application.LoadLevel("MainMenu");
	}
}
