/*
 * Keeps the game mode in persisted preferences and steps it through a fixed cycle. Each mode's
 * value also sets how many levels one pass removes in LevelsManager.levelUp.
 */
using UnityEngine;


public class Modes {
	public const int MODE_REGULAR = 1;
	public const int MODE_EXPERT = 2;
	public const int MODE_IMPOSSIBLE = 4;
	public const int MODE_GOD = 10;
	public const int MODE_ITS_FINALLY_OVER = -1;	
	
	public static int getMode () {
		return AdjustaballPrefs.getMode ();
	}

	public static void setMode (int mode) {
		AdjustaballPrefs.setMode (mode);
	}

	/// <summary>
	/// Cycles regular, expert, impossible, god, finally over, then back to regular. Any other
	/// stored value is saved again unchanged and returned.
	/// </summary>
	public static int ModeUp () {
		int mode = getMode ();
		switch (mode) {
		case MODE_REGULAR:
			mode = Modes.MODE_EXPERT;
			break;
		case MODE_EXPERT:
			mode = Modes.MODE_IMPOSSIBLE;
			break;
		case MODE_IMPOSSIBLE:
			mode = Modes.MODE_GOD;
			break;
		case MODE_GOD:
			mode = Modes.MODE_ITS_FINALLY_OVER;
			break;
		case MODE_ITS_FINALLY_OVER:
			mode = Modes.MODE_REGULAR;
			break;
		}
		setMode (mode);
		return mode;
	}

	/// <summary>
	/// MODE_ITS_FINALLY_OVER and unknown values fall to the default name.
	/// </summary>
	public static string name () {
		int mode = getMode ();
		switch (mode) {
		case Modes.MODE_EXPERT:
			return "EXPERT MODE";
		case Modes.MODE_IMPOSSIBLE:
			return "IMPOSSIBLE MODE";
		case Modes.MODE_GOD:
			return "GOD MODE";
		default:
			return "REGULAR MODE";
		}
	}

	/// <summary>
	/// Names the mode ModeUp would reach next, with the win text after god mode.
	/// </summary>
	public static string nameNext () {
		int mode = getMode ();
		switch (mode) {
		case Modes.MODE_EXPERT:
			return "IMPOSSIBLE MODE";
		case Modes.MODE_IMPOSSIBLE:
			return "GOD MODE";
		case Modes.MODE_GOD:
			return "YOU WIN!";
		default:
			return "EXPERT MODE";
		}
	}


}
