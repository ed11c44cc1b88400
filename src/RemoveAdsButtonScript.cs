/*
 * Starts the remove-ads purchase when clicked, unless MainScript.buttonDisabled is set. With a
 * connection it marks "OutFromAppForActions" and asks the OpenIABManager on the object tagged
 * "OpenIABManager" to buy. It then raises ButtonClickedEvent straight after the request, so the
 * event does not mean the purchase succeeded, since that result arrives later through
 * OpenIABManager's events.
 */
using UnityEngine;

public class RemoveAdsButtonScript : MonoBehaviour {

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

            // Buy remove ads product
            GameObject.FindGameObjectWithTag("OpenIABManager").GetComponent<OpenIABManager>().PurchaseRemoveAdds();
            if (ButtonClickedEvent != null) {
                ButtonClickedEvent();
            }      
        }
    }

}
