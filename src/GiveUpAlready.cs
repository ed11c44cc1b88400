/*
 * Picks the start-screen prompt by level and sometimes swaps the default for a random taunt; a
 * failure counter stored in prefs makes every third eligible call a candidate.
 */
using UnityEngine;

public class GiveUpAlready  {

	public const string DEFAULT_SENTENCE_1 = "TAP & HOLD\nTO EXPAND";
	public const string DEFAULT_SENTENCE_2 = "TAP TO START";

	private static GiveUpAlready instance;
	public string[] SENTENCES = {	"GIVE UP ALREADY!", "IT'S HARD AND\nWE KNOW IT", "ONLY 4 PEOPLE\nHAVE FINISHED\nTHIS GAME",
		"YOU'LL NEVER\nMAKE IT", "YOU MAD BRO?", "YOU CAN SKIP\nTHE LEVEL,\nYOU KNOW...",
		"IS IT EVEN\nPOSSIBLE?", "EVEN YOUR MOM\nCAN DO BETTER", "CLEARLY YOU\nCAN'T WIN",
		"TRY WINNING\nSOMETIMES", "ARE YOU GONNA\nWIN THIS TIME?", "YOU'RE GOOD\nAT LOSING",
		"MEDIOCRE", "BELOW AVERAGE", "ARE YOU\nGONNA CRY?"};

	public static GiveUpAlready Instance {
		get {
			// Created lazily on first access.
			if (instance == null) {
				instance = new GiveUpAlready ();
			}
			return instance;
		}
	}

	public string GetSentence(int level) {
		// Levels above 96 get the hold prompt and 94 to 96 the tap prompt, and neither touches the
		// counter.
		if (level > 96) {
			return DEFAULT_SENTENCE_1;
		}
		if (level > 93) {
			return DEFAULT_SENTENCE_2;
		}

		int failedTimes = AdjustaballPrefs.getGiveUpGamesFailed ();
		failedTimes++;
		// Random.Range with int arguments excludes 101, so the range 0 to 100 gives 60 of 101
		// chances of the default and the rest a taunt.
		if (failedTimes == 3) {
			AdjustaballPrefs.setGiveUpGamesFailed (0);
			int rand = Random.Range (0, 101);
			if (rand < 60) {
				return DEFAULT_SENTENCE_2;
			} else {
				int sentencesLen = SENTENCES.Length;
				int indexRand = Random.Range (0, sentencesLen);
				return SENTENCES [indexRand];
			}
		}
		AdjustaballPrefs.setGiveUpGamesFailed (failedTimes);
		return DEFAULT_SENTENCE_2;
	}
}
