/*
 * Starts restoring the remove-ads purchase when clicked, unless MainScript.buttonDisabled is set.
 * With a connection it marks "OutFromAppForActions" and calls restorePurchases on the
 * OpenIABManager tagged "OpenIABManager". ButtonClickedEvent fires right after that request,
 * before any restore result arrives through OpenIABManager's events.
 */
using UnityEngine;

public class RestoreButtonScript : MonoBehaviour {

    private SoundsManagerScript soundManagerScript;

    public static event System.Action ButtonClickedEvent;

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

            // Restore the remove ads product
            GameObject.FindGameObjectWithTag("OpenIABManager").GetComponent<OpenIABManager>().restorePurchases();
            if (ButtonClickedEvent != null) {
                ButtonClickedEvent();
            }
        }
    }

}
