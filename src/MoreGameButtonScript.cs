/*
 * Opens a Google Play store page when clicked, unless MainScript.buttonDisabled is set. The button
 * sound plays on every accepted click, but the page opens only when ReachabilityChecker reports a
 * connection.
 */
using UnityEngine;

public class MoreGameButtonScript : MonoBehaviour {

    private SoundsManagerScript soundManagerScript;

	// Use this for initialization
	void Start () {
        soundManagerScript = GameObject.FindGameObjectWithTag("SoundManager").GetComponent<SoundsManagerScript>();
	}

    public void ButtonClicked() {

        if (MainScript.buttonDisabled) {
            return;
        }

        soundManagerScript.PlayButtonTouched();

        if (ReachabilityChecker.IsReachable()) {
            // Set flag for onDestroy
            SecurePlayerPrefs.SetInt("OutFromAppForActions", 1, "YOUR_PREFS_KEY");
            Application.OpenURL("http://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID");
        }
    }
}
