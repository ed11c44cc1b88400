/*
 * Runs the persistent menu canvas. On Start it plays the main-menu or game-over animation
 * according to MainMenuGameOverManagerScript's flags and shows the matching sound toggle. It also
 * caches the footer and skip-level shapes by tag and, on a coin flip, swaps the StickyBalls button
 * icon. The AnimFinished methods restart the shape loops or clear MainScript.buttonDisabled and
 * playClicked so buttons respond again.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuUIScript : MonoBehaviour {
	public GameObject iapButton;
	public GameObject homeButton;

	private GameObject smallCircle;
	private GameObject smallCube;
	private GameObject smallCube2;
    private GameObject smallTriangle;

	private GameObject smallCircleSkipLevel;
	private GameObject smallCubeSkipLevel;

	private AdsManager adsManager;

	public GameObject SkipLevelButton;
	public Sprite sodaDropsIcon;
	private SoundsManagerScript soundManagerScript;


	void Awake () {
		// Awake runs before Start, so the frame-rate cap applies from the first frame.
		Application.targetFrameRate = 60;
	}
	
	// Use this for initialization
	void Start () {
		soundManagerScript = GameObject.FindGameObjectWithTag("SoundManager").GetComponent<SoundsManagerScript>();

		// onMainMenu is checked first, so if both flags are set, the main-menu animation wins.
		if (MainMenuGameOverManagerScript.onMainMenu) 
		{
			soundManagerScript.PlayPlayBtnAppear ();
			gameObject.GetComponent<Animator>().SetTrigger("OnMainMenu");
		} else if (MainMenuGameOverManagerScript.onGameOver) {
			gameObject.GetComponent<Animator>().SetTrigger("OnGameOver");
		}

		HandleSoundButton();
		//for the alpha footer logo
		smallCircle = GameObject.FindGameObjectWithTag("SmallCircle");
		smallCube = GameObject.FindGameObjectWithTag("SmallCube");
		smallCube2 = GameObject.FindGameObjectWithTag("SmallCube2");
        smallTriangle = GameObject.FindGameObjectWithTag("SmallTriangle");


		smallCircleSkipLevel = GameObject.FindGameObjectWithTag("SmallCircleSkipLevel");
		smallCubeSkipLevel = GameObject.FindGameObjectWithTag("SmallCubeSkipLevel");

		adsManager = GameObject.FindGameObjectWithTag("AdsManager").GetComponent<AdsManager>();

		// The integer Range excludes its upper bound, giving 1 to 100; values above 50 make an
		// even chance of swapping the icon.
		int randomNumber = UnityEngine.Random.Range(1,101);
		if (randomNumber > 50) {
			GameObject stickyBallsButton = GameObject.FindGameObjectWithTag("StickyBallsButton");
			stickyBallsButton.GetComponent<Image>().sprite = sodaDropsIcon;
		}
		
	}

	private void HandleSoundButton ()
	{
		//when player turns sound off we remember his preferences to be off next time he plays
		GameObject soundButton = transform.FindChild("SoundButton").gameObject;
		GameObject noSoundButton = transform.FindChild("NoSoundButton").gameObject;
		
		// if sound active- show soundBtn
		// if sound not active- show no sound btn
		if (AdjustaballPrefs.getSoundStatus()) {
			soundButton.SetActive(true);
			noSoundButton.SetActive(false);
		} else {
			noSoundButton.SetActive(true);
			soundButton.SetActive(false);
		}
	}

	//for android back button
	void Update ()
	{
		if( Input.GetKeyDown( KeyCode.Escape ) ) {
			Application.Quit();
		}
	}

	/// <summary>
	/// Restores the IAP button but leaves homeButton as it is.
	/// </summary>
	public void onMainMenu()
	{
		iapButton.SetActive(true);
	}
	
	public void onGameOver()
	{
		iapButton.SetActive(false);
		homeButton.SetActive(true);
	}
	
	public void MainMenuAnimFinished ()
	{
		// Each stop trigger is reset before the start trigger is set, so a leftover stop can't
		// cancel the restarted loop.
		smallCircle.GetComponent<Animator>().ResetTrigger("SmallCircleAnimStop");
		smallCircle.GetComponent<Animator>().SetTrigger("SmallCircleAnimStart");
		smallCube.GetComponent<Animator>().ResetTrigger("SmallCubeAnimStop");
		smallCube.GetComponent<Animator>().SetTrigger("SmallCubeAnimStart");
		smallCube2.GetComponent<Animator>().ResetTrigger("SmallCube2AnimStop");
		smallCube2.GetComponent<Animator>().SetTrigger("SmallCube2AnimStart");
		smallTriangle.GetComponent<Animator>().ResetTrigger("SmallTriangleAnimStop");
		smallTriangle.GetComponent<Animator>().SetTrigger("SmallTriangleAnimStart");
	}
	
	public void GameOverAnimFinished ()
	{
		// Re-enables buttons once the game-over animation ends; PlayButtonScript checks both flags
		// before acting.
		MainScript.buttonDisabled = false;
		GetComponent<Animator>().SetTrigger("PlayButtonAnim");
		MainScript.playClicked = false;
	}

	public void GameOverToMainMenuAnimFinished ()
	{
		MainScript.buttonDisabled = false;

	}

	private void startPlayButtonAnim ()
	{
		GetComponent<Animator>().SetTrigger("PlayButtonAnim");
	}

	private void StartGameOverSmallObjectsAnim ()
	{
		smallCircleSkipLevel.GetComponent<Animator>().ResetTrigger("SmallCircleSkipLevelAnimStop");
		smallCircleSkipLevel.GetComponent<Animator>().SetTrigger("SmallCircleSkipLevelAnimStart");
		smallCubeSkipLevel.GetComponent<Animator>().ResetTrigger("SmallCubeSkipLevelAnimStop");
		smallCubeSkipLevel.GetComponent<Animator>().SetTrigger("SmallCubeSkipLevelAnimStart");
	}

	/// <summary>
	/// While the first-time flag is true, each call counts one more failed game and hides the
	/// option until the count reaches 5. For example, a stored 3 becomes 4 and the method returns
	/// false, while a stored 4 becomes 5 and the check goes on. After that, the button shows only
	/// if a rewarded video is available.
	/// </summary>
	private bool showSkipLevel ()
	{
		if (AdjustaballPrefs.getFirstTimeSkip())
		{
			int numOfGamesFailed = AdjustaballPrefs.getNumOfGamesFailed();
			numOfGamesFailed++;
			AdjustaballPrefs.setNumOfGamesFailed (numOfGamesFailed);
			if (numOfGamesFailed < 5)
			{
				return false;
			}
			AdjustaballPrefs.setFirstTimeSkip(true);
		}

		if (!adsManager.IsRewardedVideoAvailable())
		{
			return false;
		}

		// Only the Image component is enabled, which makes the button visible.
		SkipLevelButton.GetComponent<Image>().enabled = true;
		return true;
	}




	public void StartGameplay ()
	{
		Application.LoadLevel("Gameplay");
	}

	public void BackgroundButtonClicked ()
	{
		// Acts only on the game-over screen, firing both play triggers as PlayButtonScript does.
		if (MainMenuGameOverManagerScript.onGameOver ) 
		{
			gameObject.GetComponent<Animator>().SetTrigger("PlayButtonClicked");
			gameObject.GetComponent<Animator>().SetTrigger("GameOverPlayButtonClicked");
		}	
	}
}
