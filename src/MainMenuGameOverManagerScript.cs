/*
 * Static flags onMainMenu and onGameOver record which screen the menu is on. startGame, endGame
 * and backToMainMenu move between these screens, and backToMainMenu also notifies
 * MainMenuUIScript. On Start, the script creates one persistent copy of the menu UI prefab if none
 * exists under that name. It also stores the testMode value from the InGameParameters table in
 * prefs.
 */
using UnityEngine;
using System;

public class MainMenuGameOverManagerScript : MonoBehaviour {
	public GameObject mainMenuUi;
	public static bool onMainMenu = true;
	public static bool onGameOver;
	public static bool newRecord;

	public static void startGame ()
	{
		onMainMenu = false;
	}
	
	public static void endGame ()
	{
		onGameOver = true;
	}
	
	public static void backToMainMenu ()
	{
		onMainMenu = true;
		onGameOver = false;
		GameObject.FindGameObjectWithTag("MainMenuUI").GetComponent<MainMenuUIScript>().onMainMenu();
	}

	void Start () {
		initMainMenuUi ();
		initTestMode ();
	}

	private void initMainMenuUi ()
	{
		// Looking up by name avoids creating a second copy when this scene loads again, because
		// the first copy survives scene loads.
		GameObject mainMenuUiOut = GameObject.Find(mainMenuUi.name);
		if(mainMenuUiOut == null){
			GameObject go = Instantiate(mainMenuUi);
			go.name = mainMenuUi.name;
			DontDestroyOnLoad(go);
		}
	}

	private void initTestMode ()
	{
		SQLFormater formater = new SQLFormater("InGameParameters");
		DataTable table = DAL.Select(formater);
		
		bool testMode = false;
		foreach (DataRow dr in table.Rows )
		{
			string name = dr["name"].ToString();
			string value = dr["value"].ToString();

			switch (name)
			{
			case "testMode":
				int outValue;
				if (Int32.TryParse(value, out outValue)) {
					// Only the value 1 enables test mode. A missing row or an unparsable value
					// leaves it false, and if the row is duplicated, the last one wins.
					testMode = (outValue == 1)? true : false;
				} 
				break;
			default:
				break;
			}
		}

        AdjustaballPrefs.setTestMode(testMode);
	}
}
