using UnityEngine;

public class AdjustaballPrefs {

	//Highest Score
	public const string KEY_HIGH_SCORE = "highScore";

	//Highest level reached in skip level feature
	public const string KEY_LEVEL_REACHED = "levelReached";

	//Boolean indicating if there should be parameters for testing
	public const string KEY_TEST_MODE = "testMode";

	//Defines boolean indicating if it's first time the player pressed skip level
	public const string KEY_FIRST_TIME_SKIP = "firstTimeSkip";

	//counts number of game games failed
	public const string KEY_NUM_OF_GAMES_FAILED = "numOfGamesFailed";

	//counts number of game games failed and player pressed give up
	public const string KEY_GIVE_UP_GAMES_FAILED = "giveUpGamesFailed";

	//holds sound status- muted or not
	public const string KEY_SOUND_STATUS = "soundStatus";

	//current mode
	public const string KEY_MODE = "mode";

	//time the game was last played, for the local reminders
	public const string KEY_TIME_SINCE_PLAYED = "timeSincePlayed";

	//Ctor
	public AdjustaballPrefs()
	{

	}

	#region Getters and Setters

	public static int getHighScore(){
		return SecurePlayerPrefs.GetInt (KEY_HIGH_SCORE);
	}

	public static void setHighScore(int highScore)
	{
		SecurePlayerPrefs.SetInt (KEY_HIGH_SCORE, highScore);
	}

	public static int getLevelReached(){
		return PlayerPrefs.GetInt (KEY_LEVEL_REACHED);
	}
	
	public static void setLevelReached(int levelReached)
	{
		PlayerPrefs.SetInt (KEY_LEVEL_REACHED, levelReached);
	}

	public static bool getTestMode(){
		int testMode = SecurePlayerPrefs.GetInt (KEY_TEST_MODE);
		return testMode == 1 ? true : false;
	}
	
	public static void setTestMode(bool testMode)
	{
		SecurePlayerPrefs.SetInt (KEY_TEST_MODE, testMode ? 1 : 0);
	}

	public static bool getFirstTimeSkip(){
		int firstTimeSkip = PlayerPrefs.GetInt (KEY_FIRST_TIME_SKIP);
		return firstTimeSkip == 0 ? true : false; //if not 0, it's false
	}
	
	public static void setFirstTimeSkip(bool firstTimeSkip)
	{
		PlayerPrefs.SetInt (KEY_FIRST_TIME_SKIP, firstTimeSkip ? 1: 0);
	}

	public static int getNumOfGamesFailed(){
		return PlayerPrefs.GetInt (KEY_NUM_OF_GAMES_FAILED);
	}
	
	public static void setNumOfGamesFailed(int numOfGamesFailed)
	{
		PlayerPrefs.SetInt (KEY_NUM_OF_GAMES_FAILED, numOfGamesFailed);
	}

	public static int getGiveUpGamesFailed(){
		return PlayerPrefs.GetInt (KEY_GIVE_UP_GAMES_FAILED);
	}
	
	public static void setGiveUpGamesFailed(int giveUpGamesFailed)
	{
		PlayerPrefs.SetInt (KEY_GIVE_UP_GAMES_FAILED, giveUpGamesFailed);
	}

	public static bool getSoundStatus(){
		int soundStatus = PlayerPrefs.GetInt (KEY_SOUND_STATUS, 1);		//Default is sound status is 1 - sound is on
		return soundStatus == 1 ? true : false;
	}
	
	public static void setSoundStatus(bool soundStatus)
	{
		PlayerPrefs.SetInt (KEY_SOUND_STATUS, soundStatus ? 1 : 0);
	}

	public static int getMode(){
		return PlayerPrefs.GetInt (KEY_MODE, 1);		//Default mode is 1
	}
	
	public static void setMode(int mode)
	{
		PlayerPrefs.SetInt (KEY_MODE, mode);
	}

	public static string getTimeSincePlayed(){
		return PlayerPrefs.GetString (KEY_TIME_SINCE_PLAYED);
	}

	public static void setTimeSincePlayed(string timeSincePlayed)
	{
		PlayerPrefs.SetString (KEY_TIME_SINCE_PLAYED, timeSincePlayed);
	}
	#endregion
}
