/*
 * Handles taps on a cross-promotion button: once buttons are enabled, it plays the tap sound,
 * picks a store page from the button's sprite name, sets a secure prefs flag and opens that page.
 */
using UnityEngine;
using UnityEngine.UI;

public class CrossPromotionButtonScript : MonoBehaviour {

	private SoundsManagerScript soundManagerScript;

	#region Overridden methods
	/**
	 * Finds the sound manager script.
	 * */
	private void Start()
	{
		soundManagerScript = GameObject.FindGameObjectWithTag("SoundManager").GetComponent<SoundsManagerScript>();
	}
	#endregion Overridden methods

	#region Public methods
	public void OnClick()
	{
		// ignore clicks while buttons are disabled
		if (MainScript.buttonDisabled) {
			return;
		}

		soundManagerScript.PlayButtonTouched();

		string cur_img_name = this.gameObject.GetComponent<Image> ().sprite.name;
		// Keeps the text before the first underscore, so "stickyballs_icon" gives "stickyballs". A
		// name with no underscore is kept whole, and any other prefix falls to the else branch.
		string bundelName = cur_img_name.Split ('_') [0];

		string link;
		string itunesLink;
		if (bundelName == "stickyballs") {
			link = "https://play.google.com/store/apps/details?id=com.vellafen.android.stickyballs";
			itunesLink = "STICKYBALLS_ITUNES_APP_ID";
		} else {
			link = "https://play.google.com/store/apps/details?id=com.vellafen.android.sodadrops";
			itunesLink = "SODADROPS_ITUNES_APP_ID";
		}

		SecurePlayerPrefs.SetInt("OutFromAppForActions", 1);

		// open Link in browser
		Application.OpenURL(link);
	}
	#endregion
}
