using UnityEngine;

/**
	This script is called when animator reaches that state
*/
public class GameOverReverseFinishedScript : StateMachineBehaviour {
	#region Overridden Methods

	/**
	 * Called by Unity when entering a new state.
	 * Called as soon as state is activated, but BEFORE exit was called.
	 * */
	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{

	}

	/**
	 * Called by Unity when exiting a state.
	 * Called only AFTER state was called earlier.
	 * */
	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{

	}

	#endregion
}
