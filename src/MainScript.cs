/*
 * Static fields shared across scenes: test-mode settings plus the buttonDisabled and playClicked
 * guards checked by button scripts. Start copies the stored test mode into inTestMode.
 */
using UnityEngine;

public class MainScript : MonoBehaviour {
	public static bool inTestMode;
	public static int testModeRunSegment = 1;
	public static bool testModeRunAllSegments = true;
	public static bool testModeRunRegular;
	public static bool firstTimeSkip = true; // for skip level
	public static int numOfGamesFailed;

	public static bool buttonDisabled;
	public static bool playClicked;

	void Start () 
	{
		inTestMode = AdjustaballPrefs.getTestMode();
	}
}
