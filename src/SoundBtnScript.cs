/*
 * Mutes sound on click by hiding this button, showing the no-sound button, saving the off status,
 * and telling the sound manager found at startup.
 */
using UnityEngine;
using UnityEngine.UI;
public class SoundBtnScript : MonoBehaviour {
	
	public GameObject noSoundBtn;

	SoundsManagerScript soundManagerScript;

	// Use this for initialization
	void Start () {
		// OnClick relies on this lookup, so a SoundManager-tagged object with that component must
		// exist when Start runs.
		soundManagerScript = GameObject.FindGameObjectWithTag("SoundManager").GetComponent<SoundsManagerScript> ();
	
	}
	public void OnClick()
	{	
		if(MainScript.buttonDisabled){return;}
	
		this.gameObject.SetActive(false);
		noSoundBtn.SetActive(true);
        AdjustaballPrefs.setSoundStatus(false);
		soundManagerScript.DisableSound ();
	}
}
