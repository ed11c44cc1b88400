using UnityEngine;
using UnityEngine.UI;

public class GameOverBehaviourScript : StateMachineBehaviour {

	#region Overridden Methods
	/**
	 * Called by Unity when entering a new state.
	 * We interfere here upon the transition from the game screen to the game over screen.
	 * Prepare to the animation, hide ui, etc.
	 * */
	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{

		//find the mainMenu, where all the menu scripts and animations are attached to it.
		GameObject mainMenu = GameObject.FindGameObjectWithTag("MainMenuUI");

		//hide IAP button
		mainMenu.transform.FindChild ("IAPButton").gameObject.SetActive(false);

		//reset palyer_button animation triggers to prevent bugs
		Animator mainMenuAnimator = mainMenu.GetComponent<Animator>();
		mainMenuAnimator.ResetTrigger("PlayButtonClicked");
		mainMenuAnimator.ResetTrigger("OnMainMenu");
		mainMenuAnimator.ResetTrigger("OnGameOver");
		mainMenuAnimator.ResetTrigger("GameOverPlayButtonClicked");
		mainMenuAnimator.ResetTrigger("BackHome");
		mainMenuAnimator.ResetTrigger("PlayButtonAnim");

		GameObject mainMenuUI = GameObject.FindGameObjectWithTag("MainMenuUI");

		//get the image and text objects
		GameObject levelText = mainMenuUI.transform.FindChild ("LevelText").gameObject;
		GameObject modeTextGameOver = mainMenuUI.transform.FindChild ("ModeTextGameOver").gameObject;

		//if bug and mode is -1 - placing back to 1 (clasic)
		if (Modes.getMode () == Modes.MODE_ITS_FINALLY_OVER) {
			Modes.ModeUp ();
		}

		//if mode is hell or arcade
		if (Modes.getMode () != Modes.MODE_REGULAR) {

			//change text according to mode name, disable level number and enable mode
			modeTextGameOver.GetComponent<Text> ().text = Modes.name ();
			
			levelText.SetActive (false);
			modeTextGameOver.SetActive (true);

		} else {	//if mode is classic
						
			modeTextGameOver.SetActive (false);
			levelText.SetActive (true);

		}

	}

	#endregion
}
