/*
 * Opens the Google Play Games leaderboard UI when its button is clicked, as long as
 * ReachabilityChecker reports a connection. Start copies the leaderboard IDs from the
 * GameServiceManager on the object tagged "GooglePlayManager", so that object must exist when this
 * script starts. A player who is already signed in sees the board at once. Otherwise the click
 * first triggers sign-in, records it in "DidLoginToPlay", and uploads any positive stored high
 * score before showing the board.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class LeaderboardButtonScript : MonoBehaviour {

    private string googlePlayGamesLeaderBoardID;
    private string gameCenterLeaderBoardID;

    // Start - use this for initialization.
	void Start () {
        // Get the leaderboards id's.
        googlePlayGamesLeaderBoardID = GameObject.FindGameObjectWithTag("GooglePlayManager").GetComponent<GameServiceManager>().googlePlayGamesLeaderBoardID;
        gameCenterLeaderBoardID = GameObject.FindGameObjectWithTag("GooglePlayManager").GetComponent<GameServiceManager>().gameCenterLeaderBoardID;
    }

    // This function handles the button clicked event.
    public void ButtonClicked() {
        if (ReachabilityChecker.IsReachable()) {

            // Set flag for onDestroy
            SecurePlayerPrefs.SetInt("OutFromAppForActions", 1, "YOUR_PREFS_KEY");

            if (Social.localUser.authenticated) {
                PlayGamesPlatform.Instance.ShowLeaderboardUI(googlePlayGamesLeaderBoardID);
            } else {
                Social.localUser.Authenticate((bool success) => {
                    if (success) {
                        SecurePlayerPrefs.SetInt("OutFromAppForActions", 1, "YOUR_PREFS_KEY");
                        SecurePlayerPrefs.SetInt("DidLoginToPlay", 1, "YOUR_PREFS_KEY");
                        if (AdjustaballPrefs.getHighScore() > 0) {
                            // The board is shown whether or not the upload succeeded, because this
                            // callback ignores its result. Unlike GameServiceManager, it also
                            // leaves the failure flag untouched.
                            Social.ReportScore(AdjustaballPrefs.getHighScore(), googlePlayGamesLeaderBoardID, (bool success2) => {
                                PlayGamesPlatform.Instance.ShowLeaderboardUI(googlePlayGamesLeaderBoardID);
                            });
                        } else {
                            PlayGamesPlatform.Instance.ShowLeaderboardUI(googlePlayGamesLeaderBoardID);
                        }
                    }
                });
            }
        }        
    }
}
