/*
 * Play button. A click, guarded by playClicked and buttonDisabled, sets both guards, shows an
 * interstitial when coming from game over and reveals the skip-level widgets. In test mode it
 * hides the menu canvas and loads TestModeMenu; otherwise it schedules startGameplay 0.5 s later.
 * In both cases it fires the play animations, shows the banner again and switches from the intro
 * to background music. startGameplay stops the skip-level and footer loops, moves the skip-level
 * shapes off screen and loads Gameplay asynchronously.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PlayButtonScript : MonoBehaviour {

	public GameObject SkipLevelLine;
	public GameObject SmallCircleSkipLevel;
	public GameObject SmallCubeSkipLevel;
	public GameObject SkipLevelButton;

	/// <summary>
	/// Scene loaded by StartLoading.
	/// </summary>
	public string levelName = "Gameplay";

	
	private AdsManager adsManager;
	private SoundsManagerScript soundManagerScript;

	/// <summary>
	/// Set by load and used by ActivateScene.
	/// </summary>
	AsyncOperation async;
	
	// Use this for initialization
	void Start () {
		adsManager = GameObject.FindGameObjectWithTag("AdsManager").GetComponent<AdsManager>();
		soundManagerScript = GameObject.FindGameObjectWithTag("SoundManager").GetComponent<SoundsManagerScript>();
	}


	public void OnClick ()
	{

		// Both guards stay set until MainMenuUIScript.GameOverAnimFinished clears them, so
		// repeated taps are ignored.
		if (MainScript.playClicked || MainScript.buttonDisabled) return;
		soundManagerScript.PlayButtonTouched();
		MainScript.playClicked = true;
		MainScript.buttonDisabled = true;
 
		if (MainMenuGameOverManagerScript.onGameOver ) 
		{
			// The interstitial is shown only when replaying from the game-over screen, not on the
			// first play.
			adsManager.ShowInterstitial ( AdsManager.POPs.C );
		}

		enableSkipLevelButton ();
		if (MainScript.inTestMode) {
			//			go to test mode screen
            GameObject mainMenuUi = GameObject.FindGameObjectWithTag("MainMenuUI");
			mainMenuUi.GetComponent<Canvas>().enabled = false;
			Application.LoadLevelAsync("TestModeMenu");
		} else { 
			// The animation triggers below are set in this same call, so they fire before the
			// delayed load begins.
			Invoke ("startGameplay", 0.5f);
		}
		// start play animation
		gameObject.transform.parent.GetComponent<Animator>().SetTrigger("PlayButtonClicked");
		gameObject.transform.parent.GetComponent<Animator>().SetTrigger( "GameOverPlayButtonClicked" );
		//hide and show banner new expect new positions
		adsManager.HideBanner();
		adsManager.ShowBanner();

		soundManagerScript.StopIntro();
		soundManagerScript.PlayBackgroundMusic();
	}

	private void enableSkipLevelButton ()
	{
		SkipLevelLine.SetActive(true);
		SmallCircleSkipLevel.SetActive(true);
		SmallCubeSkipLevel.SetActive(true);
		SkipLevelButton.GetComponent<Image>().enabled = true;
	}

	private void startGameplay ()
	{
		// Found by tag at call time, after enableSkipLevelButton has activated these objects.
		GameObject smallCircleSkipLevel = GameObject.FindGameObjectWithTag("SmallCircleSkipLevel");
		GameObject smallCubeSkipLevel = GameObject.FindGameObjectWithTag("SmallCubeSkipLevel");
		smallCircleSkipLevel.GetComponent<Animator>().ResetTrigger("SmallCircleSkipLevelAnimStart");
		smallCircleSkipLevel.GetComponent<Animator>().SetTrigger("SmallCircleSkipLevelAnimStop");

		Vector3 smallCircleSkipLevelPos = smallCircleSkipLevel.transform.position;
		// Only x changes: the circle moves to -1000 and the cube to 1000, far to either side.
		smallCircleSkipLevelPos.x = -1000;
		smallCircleSkipLevel.transform.position = smallCircleSkipLevelPos;

		smallCubeSkipLevel.GetComponent<Animator>().ResetTrigger("SmallCubeSkipLevelAnimStart");
		smallCubeSkipLevel.GetComponent<Animator>().SetTrigger("SmallCubeSkipLevelAnimStop");

		Vector3 smallCubeSkipLevelPos = smallCubeSkipLevel.transform.position;
		smallCubeSkipLevelPos.x = 1000;
		smallCubeSkipLevel.transform.position = smallCubeSkipLevelPos;

		GameObject smallCircle = GameObject.FindGameObjectWithTag("SmallCircle");
		GameObject smallCube = GameObject.FindGameObjectWithTag("SmallCube");
        GameObject smallCube2 = GameObject.FindGameObjectWithTag("SmallCube2");
        GameObject smallTriangle = GameObject.FindGameObjectWithTag("SmallTriangle");
		// Here stop is set before start is reset, the reverse of
		// MainMenuUIScript.MainMenuAnimFinished.
		smallCircle.GetComponent<Animator>().SetTrigger("SmallCircleAnimStop");
		smallCircle.GetComponent<Animator>().ResetTrigger("SmallCircleAnimStart");
		smallCube.GetComponent<Animator>().SetTrigger("SmallCubeAnimStop");
		smallCube.GetComponent<Animator>().ResetTrigger("SmallCubeAnimStart");
        smallCube2.GetComponent<Animator>().SetTrigger("SmallCube2AnimStop");
        smallCube2.GetComponent<Animator>().ResetTrigger("SmallCube2AnimStart");
        smallTriangle.GetComponent<Animator>().SetTrigger("SmallTriangleAnimStop");
        smallTriangle.GetComponent<Animator>().ResetTrigger("SmallTriangleAnimStart");
		Application.LoadLevelAsync("Gameplay");
	}

	public void StartLoading() 
	{
		StartCoroutine("load");
	}
	
	IEnumerator load() 
	{
		Debug.LogWarning("ASYNC LOAD STARTED - DO NOT EXIT PLAY MODE UNTIL SCENE LOADS... UNITY WILL CRASH");
		async = Application.LoadLevelAsync(levelName);
		// Holds the loaded scene back until ActivateScene runs.
		async.allowSceneActivation = false;
		yield return async;
	}
	
	public void ActivateScene() 
	{
		// Requires StartLoading to have run first; otherwise async is null and this throws.
		async.allowSceneActivation = true;
	}
}
