/*
 * Unmute button: unless buttons are disabled, a click swaps itself for the sound button, saves
 * sound as on and enables audio.
 */
using UnityEngine;

public class NoSoundBtnScript : MonoBehaviour {

	public GameObject soundBtn;
	private SoundsManagerScript soundManagerScript;
	// Use this for initialization
	void Start () {
		soundManagerScript = GameObject.FindGameObjectWithTag("SoundManager").GetComponent<SoundsManagerScript>();
	}
	
	public void OnClick ()
	{
		if (MainScript.buttonDisabled)
			return;
		gameObject.SetActive(false);
		soundBtn.SetActive(true);
		AdjustaballPrefs.setSoundStatus(true);
		soundManagerScript.EnableSound();
		// Called after EnableSound, so the touch sound plays with sound already on.
		soundManagerScript.PlayButtonTouched();
	}
}
