using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class RewardedVideoScript : MonoBehaviour {

    // Reference to ads manage (Sister script).
    private AdsManager adsManager;

    // Reference to the special sound manager (Different from the original).
    private SoundsManagerScript soundManagerScript;
	
    public GameObject SkipLevelLine;
    public GameObject SmallCircleSkipLevel;
    public GameObject SmallCubeSkipLevel;
    public GameObject SkipLevelButton;
    
    // Use this for initialization
    void Start () {
        soundManagerScript = GameObject.FindGameObjectWithTag("SoundManager").GetComponent<SoundsManagerScript>();
    }

    void OnEnable() {

        // Get sister script.
        adsManager = GameObject.FindGameObjectWithTag("AdsManager").GetComponent<AdsManager>();

        // Subscribe to events.
        AdsManager.RewardedVideoFinishedEvent += VideoFinished;
        AdsManager.RewardedVideoStartedEvent += VideoStarted;

    }

    void OnDisable() {

        // UnSubscribe to events.
        AdsManager.RewardedVideoFinishedEvent -= VideoFinished;
        AdsManager.RewardedVideoStartedEvent -= VideoStarted;
    }

    // This function handles the clicking event.
    public void ButtonClicked() {

        if (MainScript.buttonDisabled) {
            return;
        }

        // Play sound.
        soundManagerScript.PlayButtonTouched();
        this.disableSkipLevelButton();
        adsManager.ShowRewardedVideo();
    }

    // If video finished skip current level.
    private void VideoFinished(bool finished) {

        // Fix the volume
        if (AdjustaballPrefs.getSoundStatus()) {
            
            AudioListener.volume = 1;
        }
        
        if (finished) {

            // Reset failures counter if OK.
            AdjustaballPrefs.setNumOfGamesFailed(0);
            AdjustaballPrefs.setFirstTimeSkip(false);

            // Skip the level.
            LevelsManager.skipLevel();

            // Log event.
            FlurryAnalytics.Instance().LogEvent("Skipped "+Modes.name()+"Level " + AdjustaballPrefs.getLevelReached());
        }   
    }

    // This function disables the skip level button.
    private void disableSkipLevelButton() {

        // Stop the small circle from rotating.
        SmallCircleSkipLevel.GetComponent<Animator>().ResetTrigger("SmallCircleSkipLevelAnimStart");
        SmallCircleSkipLevel.GetComponent<Animator>().SetTrigger("SmallCircleSkipLevelAnimStop");
        Vector3 CircleOrg = SmallCircleSkipLevel.transform.position;
        CircleOrg.x = -1000;
        SmallCircleSkipLevel.transform.position = CircleOrg;

        // Stop the small cube from rotating.
        SmallCubeSkipLevel.GetComponent<Animator>().ResetTrigger("SmallCubeSkipLevelAnimStart");
        SmallCubeSkipLevel.GetComponent<Animator>().SetTrigger("SmallCubeSkipLevelAnimStop");
        Vector3 CubeOrg = SmallCubeSkipLevel.transform.position;
        CubeOrg.x = 1000;
        SmallCubeSkipLevel.transform.position = CubeOrg;

        // Disable line
        SkipLevelLine.SetActive(false);

        // Disable skip level button.
        SkipLevelButton.GetComponent<Image>().enabled = false;
    }

    // Mute sounds.
    private void VideoStarted(bool started) {

        if (started) {
            // Mute sounds
            AudioListener.volume = 0;
        }   
    }
}
