/*
 * Hands an invite text to another Android app through an ACTION_SEND text/plain intent when its
 * button is clicked. The click is ignored while MainScript.buttonDisabled is set. Otherwise it
 * plays the button sound, fills the invite template, marks "OutFromAppForActions", builds the
 * Intent through Unity's Java bridge and starts it from the current UnityPlayer activity.
 */
using UnityEngine;

public class InviteButtonScript : MonoBehaviour {

    private SoundsManagerScript soundManagerScript;
    public string shareMessage = string.Empty;
    public string shareUrl = string.Empty;

	// Use this for initialization
	void Start () {
        soundManagerScript = GameObject.FindGameObjectWithTag("SoundManager").GetComponent<SoundsManagerScript>();
	}

    public void ButtonClicked() {

        if (MainScript.buttonDisabled) {
            return;
        }

        soundManagerScript.PlayButtonTouched();

        string inviteText = shareMessage.Replace("[X]", (AdjustaballPrefs.getLevelReached()).ToString());
        
        // Set flag for onDestroy
        SecurePlayerPrefs.SetInt("OutFromAppForActions", 1, "YOUR_PREFS_KEY");

        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), inviteText +"\n" +shareUrl + "2");
        
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);
    }
}
