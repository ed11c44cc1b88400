/*
 * Activates Google Play Games as the Social platform and keeps the leaderboard in step with the
 * locally stored high score. On Start it signs in silently, but only if an earlier sign-in was
 * recorded under "DidLoginToPlay". It then re-sends the stored high score when
 * "FailedToPostHighScore" shows the last report did not go through. That key defaults to 1, so a
 * score that was never reported is also sent. PostHighScore reports a score directly and records
 * success or failure in the same flag, which the next Start reads.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

public class GameServiceManager : MonoBehaviour {

    public string googlePlayGamesLeaderBoardID = "YOUR_LEADERBOARD_ID";
    public string gameCenterLeaderBoardID = "YOUR_GAME_CENTER_LEADERBOARD_ID";
 
    void Start () {

        // Intialize the google play games plugin.
        PlayGamesPlatform.Activate();

        if (SecurePlayerPrefs.GetInt("DidLoginToPlay", 0, "YOUR_PREFS_KEY") > 0) {

            // Set flag for onDestroy
            SecurePlayerPrefs.SetInt("OutFromAppForActions", 1, "YOUR_PREFS_KEY");

            Social.localUser.Authenticate((bool success) => {
                if (success) {

                    SecurePlayerPrefs.SetInt("DidLoginToPlay", 1, "YOUR_PREFS_KEY");

                    // Post the high score to leaderboard if not posted when app last quit ed.
                    if (AdjustaballPrefs.getHighScore() > 0 && SecurePlayerPrefs.GetInt("FailedToPostHighScore", 1, "YOUR_PREFS_KEY") == 1) {              
                        Social.ReportScore(AdjustaballPrefs.getHighScore(), googlePlayGamesLeaderBoardID, (bool success2) => {
                            if (!success2) {
                                SecurePlayerPrefs.SetInt("FailedToPostHighScore", 1, "YOUR_PREFS_KEY");
                            } else {
                                SecurePlayerPrefs.SetInt("FailedToPostHighScore", 0, "YOUR_PREFS_KEY");
                            }
                        });
                    }
                }
            });
        }
    }

    // This function posts the highest score to the leader boards.
    public void PostHighScore(int score) {
        // Zero and negative scores are skipped, and the failure flag is left unchanged.
        if (score > 0) {
            Social.ReportScore(score, googlePlayGamesLeaderBoardID, (bool success2) => {
                if (!success2) {
                    SecurePlayerPrefs.SetInt("FailedToPostHighScore", 1, "YOUR_PREFS_KEY");
                } else {
                    SecurePlayerPrefs.SetInt("FailedToPostHighScore", 0, "YOUR_PREFS_KEY");
                }
            });
        }
    }
}
