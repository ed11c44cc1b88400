/*
 * When the animator leaves this state, it clears any pending OnGameOver trigger on the MainMenuUI
 * animator.
 */
using UnityEngine;

public class MainMenuReverseScript : StateMachineBehaviour {
	
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		GameObject mainMenuUi = GameObject.FindGameObjectWithTag("MainMenuUI");
		mainMenuUi.GetComponent<Animator>().ResetTrigger("OnGameOver");
	}
}
