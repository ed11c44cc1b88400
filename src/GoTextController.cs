/*
 * Sets its text from GiveUpAlready, treating a saved level of 0 as 100, which yields the first
 * default sentence.
 */
using UnityEngine;

public class GoTextController : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		int levelReached = AdjustaballPrefs.getLevelReached ();
		levelReached = (levelReached == 0) ? 100 : levelReached;
		GetComponent<UnityEngine.UI.Text>().text = GiveUpAlready.Instance.GetSentence(levelReached);
	}

}
