using UnityEngine;

/**
	GameOverToMainMenuScript is used in the animator of the MainMenu
*/
public class GameOverToMainMenuScript : StateMachineBehaviour {

	#region Overridden Methods

	/**
	 * Enters the main menu and prepare main menu items for appering
	 */
	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		//Sets high score and level on GameOverText
		MainMenuGameOverManagerScript.backToMainMenu ();

		GameObject smallCircleSkipLevelObj = GameObject.FindGameObjectWithTag("SmallCircleSkipLevel");
		GameObject smallCubeSkipLevelObj = GameObject.FindGameObjectWithTag("SmallCubeSkipLevel");

		//Hides "skip level" background objects before going to Main Menu (when game Over)
		smallCircleSkipLevelObj.GetComponent<Animator>().ResetTrigger("SmallCircleSkipLevelAnimStart");
		smallCircleSkipLevelObj.GetComponent<Animator>().SetTrigger("SmallCircleSkipLevelAnimStop");
		Vector3 currentPosition = smallCircleSkipLevelObj.transform.position;
		currentPosition.x = -1000f;
		smallCircleSkipLevelObj.transform.position = currentPosition;

		smallCubeSkipLevelObj.GetComponent<Animator>().ResetTrigger("SmallCubeSkipLevelAnimStart");
		smallCubeSkipLevelObj.GetComponent<Animator>().SetTrigger("SmallCubeSkipLevelAnimStop");
		currentPosition = smallCubeSkipLevelObj.transform.position;
		currentPosition.x = 1000f;
		smallCubeSkipLevelObj.transform.position = currentPosition;

		//Conintues other objects in background (comes back after skip level screen, shows when no skip level)
		GameObject smallCirlceObj = GameObject.FindGameObjectWithTag("SmallCircle");
		GameObject smallCubeObj = GameObject.FindGameObjectWithTag("SmallCube");
		GameObject smallCube2Obj = GameObject.FindGameObjectWithTag("SmallCube2");
		GameObject smallTriangleObj = GameObject.FindGameObjectWithTag("SmallTriangle");
		
		smallCirlceObj.GetComponent<Animator>().SetTrigger("SmallCircleAnimStart");
		smallCirlceObj.GetComponent<Animator>().ResetTrigger("SmallCircleAnimStop");
		
		smallCubeObj.GetComponent<Animator>().SetTrigger("SmallCubeAnimStart");
		smallCubeObj.GetComponent<Animator>().ResetTrigger("SmallCubeAnimStop");

		smallCube2Obj.GetComponent<Animator>().SetTrigger("SmallCube2AnimStart");
		smallCube2Obj.GetComponent<Animator>().ResetTrigger("SmallCube2AnimStop");

		smallTriangleObj.GetComponent<Animator>().SetTrigger("SmallTriangleAnimStart");
		smallTriangleObj.GetComponent<Animator>().ResetTrigger("SmallTriangleAnimStop");

		}

	/**
	 * Called when state (on switch of animation) is over.
	 */
	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{

	}
	#endregion
}
