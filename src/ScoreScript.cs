/*
 * Score display. Between StartGame and EndGame, Update shows whole elapsed seconds plus startScore
 * and resizes the font by digit count. After the game ends, the text fades in by
 * gameOverOpacityChange each frame, and BackToMainMenu fades it out before disabling the parent
 * canvas. BallExploded saves a new high score taken from the shown text and flags Update, which on
 * the next frame ends the game, loads MainMenu and shows the persistent menu with its game-over
 * animation.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ScoreScript : MonoBehaviour
{
    private AsyncOperation async;

    public float startScore;

    private float startTime;
    private int score;
    private int newScore;
    private Text scoreView;
    private Color scoreViewColor;
    private float currentGameplayOpacity;
    private bool onGameplay;
    private bool onGameOver;
    private bool backToMainMenu;
    private bool ballExploded;
    private bool loaded;
    public int fontSize3Digits = 240;
    public int fontSize4Digits = 200;
    public int fontSize5Digits = 160;
    public int fontSize6Digits = 140;

    public float gameplayOpacity = .2f;
    /// <summary>
    /// Opacity change per frame, not per second.
    /// </summary>
    public float gameOverOpacityChange = 0.04f;

    // Use this for initialization
    private void Start()
    {
        scoreView = gameObject.GetComponent<Text>();
        scoreViewColor = scoreView.color;
    }

    // Update is called once per frame
    private void Update()
    {
        if (!loaded)
        {
            loaded = true;
        }

        if (onGameOver && currentGameplayOpacity < 1)
        {
            // For example, from 0.2 in steps of 0.04, the fade reaches 1 after about 20 frames.
            currentGameplayOpacity += gameOverOpacityChange;
            DrawScore(score);
        }

        if (backToMainMenu && currentGameplayOpacity > 0)
        {
            currentGameplayOpacity -= gameOverOpacityChange;
            DrawScore(score);
        }
        // Checked after the decrement, so the canvas is hidden in the same frame the opacity
        // reaches 0.
        if (backToMainMenu && currentGameplayOpacity <= 0)
        {
            backToMainMenu = false;
            gameObject.transform.parent.gameObject.GetComponentInParent<Canvas>().enabled = false;
        }

        if (!onGameplay) return;

        // For example, with startScore 5, a start at 10.0 s and a current time of 13.7 s, the
        // score is floor(8.7) = 8. The text is redrawn only when this value changes.
        newScore = (int)Mathf.Floor((Time.time + startScore) - startTime);
        if (score != newScore)
        {
            score = newScore;
            DrawScore(score);
        }

        // Runs only while onGameplay is true; EndGame clears that flag, so the scene switch
        // happens once.
        if (ballExploded)
        {
            EndGame();
            Application.LoadLevel("MainMenu");
			GameObject mainMenuUi = GameObject.FindGameObjectWithTag("MainMenuUI");
			mainMenuUi.GetComponent<Canvas>().enabled = true;
			mainMenuUi.GetComponent<Animator>().SetTrigger("OnGameOver");
			mainMenuUi.GetComponent<Animator>().ResetTrigger ("GameOverPlayButtonClicked");
        }


    }

	// Interface . . . 
	public void StartGame ()
	{
		ballExploded = false;
		MainMenuGameOverManagerScript.startGame();

		startTime = Time.time;
		// The score starts faint at gameplayOpacity during play.
		currentGameplayOpacity = gameplayOpacity;
		onGameplay = true;
		onGameOver = false;
		DrawScore((int)startScore);
	}

	public void EndGame ()
	{
		onGameplay = false;
		onGameOver = true;		
		MainMenuGameOverManagerScript.endGame();
	}

	public void BallExploded ()
	{
		ballExploded = true;
		// Relies on the text holding an integer written by DrawScore; other text makes int.Parse
		// throw.
		var val = int.Parse( scoreView.text );
		if ( val > AdjustaballPrefs.getHighScore() ) 
		{
			AdjustaballPrefs.setHighScore( val );
			GameObject mainMenuUi = GameObject.FindGameObjectWithTag("MainMenuUI");
			mainMenuUi.GetComponent<Animator>().SetTrigger("NewRecord");


		}

	}

	public void BackToMainMenu ()
	{
		onGameOver = false;
		backToMainMenu = true;
	}
	
	private void DrawScore(int score)
	{
		// Thresholds pick the font by digit count, so 1234 uses fontSize4Digits. Below 100, the
		// font size is left unchanged.
		if (score >= 100000)
		{
			scoreView.fontSize = fontSize6Digits;
		}
		else if (score >= 10000)
		{
			scoreView.fontSize = fontSize5Digits;
		}
		else if (score >= 1000)
		{
			scoreView.fontSize = fontSize4Digits;
		}
		else if (score >= 100)
		{
			scoreView.fontSize = fontSize3Digits;
		}
		// The cached colour is a struct copy, so the alpha is set on it and then written back.
		scoreViewColor.a = currentGameplayOpacity;
		scoreView.color = scoreViewColor;
		scoreView.text = score.ToString();
	}
	
	IEnumerator LoadMainMenu() 
	{
		async = Application.LoadLevelAsync("MainMenu");
		async.allowSceneActivation = true;
		yield return async;
	}

}
