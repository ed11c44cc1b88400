/*
 * Home button: a click is ignored while MainScript.buttonDisabled is set; otherwise it plays the
 * touch sound and fires the parent animator's BackHome trigger.
 */
using UnityEngine;

public class HomeButtonScript : MonoBehaviour {

	private SoundsManagerScript soundManagerScript;
	// Use this for initialization
	void Start () {
		soundManagerScript = GameObject.FindGameObjectWithTag("SoundManager").GetComponent<SoundsManagerScript>();
	}

	public void OnClick ()
	{
		if (MainScript.buttonDisabled)
			return;

		// Set before the animation starts so repeated taps do nothing until a MainMenuUIScript
		// AnimFinished method clears it.
		MainScript.buttonDisabled = true;
		soundManagerScript.PlayButtonTouched();
		gameObject.transform.parent.GetComponent<Animator>().SetTrigger("BackHome");


	}

}
