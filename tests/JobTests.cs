using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job, through the host's scenes and frames.</summary>
public class JobTests
{
    /// <summary>
    /// Uses the same 420-frame total that ToMainMenu relies on. After 100 frames the loading screen
    /// is still up; 320 more frames reach the main menu with all 100 levels read.
    /// </summary>
    [Fact]
    public void LaunchShowsTheLoadingBallThenTheMainMenuWithTheLevelsRead()
    {
        Game.Launch();
        Game.Run("frames 100");
        Assert.Equal("LoadingScreen", Engine.activeScene);
        Assert.True(Game.Find("LoadingBall").transform.localScale.x > 0.1f);
        Game.Run("frames 320");
        Assert.Equal("MainMenu", Engine.activeScene);
        Assert.Equal(100, LevelsManager.maxLevel);
        Assert.Equal(100, LevelsManager.segmentIds.Count);
        Assert.Equal(100, AdjustaballPrefs.getLevelReached());
        Assert.NotNull(GameObject.Find("DAL"));
    }

    [Fact]
    public void MainMenuTakesTestModeFromTheDatabaseAndTheSoundButtonFromPrefs()
    {
        // The sound pref is saved before launch, so the main menu must honour it: it shows only
        // NoSoundButton and sets the volume to 0.
        Game.ToMainMenu(true, () => AdjustaballPrefs.setSoundStatus(false));
        Assert.False(AdjustaballPrefs.getTestMode());
        Assert.False(MainScript.inTestMode);
        Assert.False(Game.Find("SoundButton").activeSelf);
        Assert.True(Game.Find("NoSoundButton").activeSelf);
        Assert.Equal(0, AudioListener.volume);
        string icon = Game.Find("StickyBallsButton").GetComponent<Image>().sprite.name;
        // Either cross-promotion icon is accepted, because the test does not fix which game is
        // promoted.
        Assert.Contains(icon, new[] { "stickyballs_icon", "sodadrops_icon" });
    }

    [Fact]
    public void PlayLoadsGameplayWithMusicAndBannerAndShowsAnInterstitialOnlyOnReplay()
    {
        // The first Play must not show an interstitial. After a burst, pressing Play again does
        // show one, and 120 more frames still land in Gameplay.
        Game.ToMainMenu();
        Game.Play();
        Assert.False(Game.Printed("interstitial shown"));
        Assert.True(Game.Find("Banner").activeSelf);
        Assert.True(Game.Find("BackgroundMusic").GetComponent<AudioSource>().isPlaying);
        Game.Explode();
        Game.Run("send PlayButton OnClick", "frames 10");
        Assert.True(Game.Printed("[MobileFuel] interstitial shown"));
        Game.Run("frames 120");
        Assert.Equal("Gameplay", Engine.activeScene);
    }

    [Fact]
    public void GameplayPlacesObstaclesAndTheBallGrowsWhenHeldAndShrinksWhenReleased()
    {
        Game.ToMainMenu();
        Game.Play();
        // Level 100 places two Triangle1 clones mirrored about x = 0, checked to one decimal
        // place. Both start above y = 1920, that is, above the view, and fall only while the ball
        // is held.
        Assert.Equal(2, Engine.Objects().Count(go => go.name == "Triangle1 (Clone)"));
        GameObject[] triangles = Engine.Objects().Where(go => go.name == "Triangle1 (Clone)").ToArray();
        Assert.Equal(-triangles[0].transform.position.x, triangles[1].transform.position.x, 1);
        Assert.True(triangles[0].transform.position.y > 1920);
        Assert.Equal("100", Game.Find("LevelNumber").GetComponent<Text>().text);
        Assert.True(Game.Find("GoText").activeSelf);

        BallScript ball = Game.Find("Ball").GetComponent<BallScript>();
        float size = ball.transform.localScale.x;
        // Holding for 40 frames hides GoText, grows the ball and slows it. Sixty frames after
        // release the ball is smaller than at the start and faster than while it was held.
        Game.Run("hold 40");
        Assert.False(Game.Find("GoText").activeSelf);
        float held = ball.transform.localScale.x;
        float heldSpeed = ball.getBallSpeed();
        Assert.True(held > size);
        Game.Run("frames 60");
        Assert.True(ball.transform.localScale.x < size);
        Assert.True(ball.getBallSpeed() > heldSpeed);
        float y = triangles[0].transform.position.y;
        Game.Run("hold 5");
        Assert.True(triangles[0].transform.position.y < y);

        // Relaunches at level 96 and rewrites the Laser's startAngle to 30 in ReleaseManager. The
        // update runs before any frame, so Gameplay reads the changed row.
        Game.Launch(true, () => AdjustaballPrefs.setLevelReached(96));
        SQLFormater tilt = new SQLFormater("ReleaseManager");
        tilt._columnHeaders = new List<string> { "startAngle" };
        tilt._values = new List<string> { "\"30\"" };
        tilt._whereClause = "objectName = \"Laser\"";
        Assert.True(DAL.Update(tilt));
        Game.Run("frames 420");
        Game.Play();
        ObstacleBehaviour laser = Game.Find("Laser (Clone)").GetComponent<ObstacleBehaviour>();
        Camera camera = Camera.main;
        // With size 960 and aspect 0.5625, size times aspect is 540. The expected y is then 960 +
        // 10.8 * yPosition from the level, plus 540 * tan 30°, about 311.8, from the tilt, within
        // a tolerance of 1.
        float level = camera.orthographicSize * (camera.aspect * laser.yPosition / 50f + 1);
        float tilted = camera.orthographicSize * camera.aspect * Mathf.Tan(30 * Mathf.Deg2Rad);
        Assert.Equal(level + tilted, laser.transform.position.y, 1.0);
    }

    [Fact]
    public void PassingASegmentCountsTheLevelDownAndLevelZeroUnlocksTheNextMode()
    {
        Game.ToMainMenu();
        Game.Play();
        // PlayWell stops as soon as the saved level changes, so clearing one segment from 100
        // leaves exactly 99.
        Game.PlayWell();
        Assert.Equal(99, AdjustaballPrefs.getLevelReached());
        Assert.True(Game.Printed("[Flurry] Completed REGULAR MODE Level 100"));

        // Starting at level 1, clearing it moves the game to MODE_EXPERT and resets the level
        // counter to 100.
        Game.ToMainMenu(true, () => AdjustaballPrefs.setLevelReached(1));
        Game.Play();
        Game.PlayWell();
        Assert.Equal(Modes.MODE_EXPERT, Modes.getMode());
        Assert.Equal(100, AdjustaballPrefs.getLevelReached());
    }

    [Fact]
    public void FinishingTheLastModeWins()
    {
        // Starts two levels from the end of MODE_GOD. It gets 1600 frames, which is 66
        // hold-and-release cycles, to reach MODE_ITS_FINALLY_OVER.
        Game.ToMainMenu(true, () => { Modes.setMode(Modes.MODE_GOD); AdjustaballPrefs.setLevelReached(2); });
        Game.Play();
        Game.PlayWell(1600);
        Assert.Equal(Modes.MODE_ITS_FINALLY_OVER, Modes.getMode());
        Game.Run("frames 30");
        Assert.True(Game.Find("YouWinText").GetComponent<Text>().color.a > 0);
        // Thirty frames into the win, the YouWinText has started to fade in. After 300 more frames
        // the game is back on the main menu in MODE_REGULAR at level 100.
        Game.Run("frames 300");
        Assert.Equal("MainMenu", Engine.activeScene);
        Assert.Equal(Modes.MODE_REGULAR, Modes.getMode());
        Assert.Equal(100, AdjustaballPrefs.getLevelReached());
    }

    [Fact]
    public void BurstingEndsTheGameAndAfterThreeFailuresOffersTheSkip()
    {
        Game.ToMainMenu();
        Game.Play();
        Game.Explode();
        Assert.True(Game.Printed("[Flurry] Failed REGULAR MODE Level 100"));
        Assert.True(Game.Find("HomeButton").activeSelf);
        // Game over shows the home button but hides the purchase button. LevelRed repeats the
        // failed level.
        Assert.False(Game.Find("IAPButton").activeSelf);
        Assert.Equal("100", Game.Find("LevelRed").GetComponent<Text>().text);
        Animator circle = Game.Find("SmallCircleSkipLevel").GetComponent<Animator>();
        Assert.False(circle.GetTrigger("SmallCircleSkipLevelAnimStart"));
        // The first failure leaves the skip trigger unset. Two more plays and bursts make three
        // failures in a row, which sets the trigger.
        for (int i = 0; i < 2; i++)
        {
            Game.Play();
            Game.Explode();
        }
        Assert.True(circle.GetTrigger("SmallCircleSkipLevelAnimStart"));
    }

    [Fact]
    public void HittingAnObstacleBurstsTheBall()
    {
        Game.ToMainMenu();
        Game.Play();
        // Holding first gets play under way. Moving a Diamond clone onto the ball and holding one
        // more frame lets the game detect the contact, which deactivates the ball and plays the
        // big explosion.
        Game.Run("hold 5");
        GameObject ball = Game.Find("Ball");
        Engine.Objects().First(go => go.name == "Diamond (Clone)").transform.position = ball.transform.position;
        Game.Run("hold 1");
        Assert.False(ball.activeSelf);
        Assert.True(Game.Find("ExplosionBig").GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void TheSkipButtonPlaysAVideoWhoseRewardSkipsTheLevel()
    {
        Game.ToMainMenu();
        Game.Play();
        Game.Explode();
        // The rewarded video brings the level down from 100 to 99, both in prefs and on the
        // game-over label. Afterwards the audio volume is back at 1.
        Game.Run("send SkipLevelButton ButtonClicked", "frames 30");
        Assert.Equal(99, AdjustaballPrefs.getLevelReached());
        Assert.Equal("99", Game.Find("LevelRed").GetComponent<Text>().text);
        Assert.True(Game.Printed("[Supersonic] rewarded video played"));
        Assert.Equal(1, AudioListener.volume);
    }

    [Fact]
    public void HomeGoesFromGameOverBackToTheMainMenu()
    {
        Game.ToMainMenu();
        Game.Play();
        Game.Explode();
        Game.Run("send HomeButton OnClick", "frames 40");
        // Home must clear the game-over state, bring back the purchase button and re-enable
        // buttons. The Play that follows then shows no interstitial, unlike a replay straight from
        // game over.
        Assert.True(MainMenuGameOverManagerScript.onMainMenu);
        Assert.False(MainMenuGameOverManagerScript.onGameOver);
        Assert.True(Game.Find("IAPButton").activeSelf);
        Assert.False(MainScript.buttonDisabled);
        Game.Play();
        Assert.False(Game.Printed("interstitial shown"));
    }

    [Fact]
    public void SoundOffIsRememberedAndSoundOnRestoresIt()
    {
        Game.ToMainMenu();
        Game.Run("send SoundButton OnClick");
        Assert.Equal(0, AudioListener.volume);
        Assert.True(Game.Find("NoSoundButton").activeSelf);
        // Forcing the volume to 1 and reloading the loading screen shows that the muted state is
        // read back from prefs within 2 frames, not kept in memory.
        AudioListener.volume = 1;
        Engine.LoadScene("LoadingScreen");
        Game.Run("frames 2");
        Assert.Equal(0, AudioListener.volume);
        // Another 420 frames return to the main menu, where NoSoundButton turns sound back on and
        // saves it.
        Game.Run("frames 420", "send NoSoundButton OnClick");
        Assert.Equal(1, AudioListener.volume);
        Assert.True(AdjustaballPrefs.getSoundStatus());
        Assert.True(Game.Find("SoundButton").activeSelf);
    }

    [Fact]
    public void RemoveAdsAsksBillingWhichAnswersUnpaidSoAdsStay()
    {
        Game.ToMainMenu();
        bool failed = false;
        // The handler is added after launch, because Launch rebuilds the static event fields.
        OpenIABManager.purchaseFailedEvent += () => failed = true;
        Game.Run("send RemoveAdsButton ButtonClicked");
        Assert.True(Game.Printed("[OpenIAB] purchase sdremoveads failed"));
        Assert.True(failed);
        // After the failed purchase, the encrypted AdsFree flag stays 0, so the next Gameplay
        // still shows the banner.
        Assert.Equal(0, SecurePlayerPrefs.GetInt("AdsFree", 0, "YOUR_PREFS_KEY"));
        Game.Play();
        Assert.True(Game.Find("Banner").activeSelf);
    }

    [Fact]
    public void RestoreAsksBillingToRestoreWhichAnswersUnpaid()
    {
        Game.ToMainMenu();
        bool failed = false;
        OpenIABManager.purchaseFailedEvent += () => failed = true;
        Game.Run("send RestoreButton ButtonClicked");
        Assert.True(Game.Printed("[OpenIAB] restore failed"));
        // Restore fires the same failure event as a purchase but prints no purchase line.
        Assert.False(Game.Printed("[OpenIAB] purchase"));
        Assert.True(failed);
    }

    [Fact]
    public void LeaderboardSignsInPostsTheHighScoreAndShowsIt()
    {
        // A high score of 42 saved before launch is what the leaderboard button posts after
        // signing in.
        Game.ToMainMenu(true, () => AdjustaballPrefs.setHighScore(42));
        Game.Run("send LeaderboardButton ButtonClicked");
        Assert.True(PlayGamesPlatform.Instance.authenticated);
        Assert.Contains("YOUR_LEADERBOARD_ID 42", PlayGamesPlatform.Instance.scores);
        Assert.True(Game.Printed("[PlayGames] leaderboard YOUR_LEADERBOARD_ID: YOUR_LEADERBOARD_ID 42"));
    }

    [Fact]
    public void InviteStartsTheShareIntentWithTheLevel()
    {
        Game.ToMainMenu();
        Game.Run("send InviteButton ButtonClicked");
        // Single also asserts that the invite starts exactly one activity.
        string intent = Engine.output.Single(line => line.StartsWith("[Android] startActivity"));
        Assert.Contains("setAction(android.content.Intent.ACTION_SEND)", intent);
        Assert.Contains("setType(text/plain)", intent);
        Assert.Contains("I reached level 100 in Adjustaball!", intent);
    }

    [Fact]
    public void MoreGamesOpensTheStoreOnlineAndADialogOffline()
    {
        Game.ToMainMenu();
        Game.Run("send MoreGamesButton ButtonClicked");
        Assert.True(Game.Printed("[Application] OpenURL http://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID"));

        // The offline relaunch gives Engine.output a fresh list, so the OpenURL from the online
        // half no longer counts.
        Game.ToMainMenu(false);
        Game.Run("send MoreGamesButton ButtonClicked");
        Assert.False(Game.Printed("OpenURL"));
        Assert.True(Game.Printed("[Dialog] Adjustaball: Please connect to the internet"));
    }

    [Fact]
    public void CrossPromotionOpensTheStorePageOfTheGameOnItsIcon()
    {
        Game.ToMainMenu();
        Image icon = Game.Find("StickyBallsButton").GetComponent<Image>();
        // The sprite name alone picks the store page. The test swaps it between the two promoted
        // games and checks each URL.
        icon.sprite = new Sprite { name = "sodadrops_icon" };
        Game.Run("send StickyBallsButton OnClick");
        Assert.True(Game.Printed("OpenURL https://play.google.com/store/apps/details?id=com.vellafen.android.sodadrops"));
        icon.sprite = new Sprite { name = "stickyballs_icon" };
        Game.Run("send StickyBallsButton OnClick");
        Assert.True(Game.Printed("OpenURL https://play.google.com/store/apps/details?id=com.vellafen.android.stickyballs"));
    }

    [Fact]
    public void PosterInterstitialShowsThePromotedGameAndItsOkOpensTheStore()
    {
        Game.ToMainMenu();
        PosterLoader poster = GameObject.Find("AdsManager").GetComponent<PosterLoader>();
        Assert.True(poster.hasInterstitial());
        poster.showInterstitial();
        Assert.Equal("stickyballs_v", GameObject.FindGameObjectWithTag("Poster").GetComponent<Image>().sprite.name);
        // The poster pauses the game with a time scale of 0. Ok opens the store page, and Cancel
        // removes the poster one frame later and sets the time scale back to 1.
        Assert.Equal(0, Time.timeScale);
        GameObject.FindGameObjectWithTag("PosterOk").GetComponent<Button>().onClick.Invoke();
        Assert.True(Game.Printed("OpenURL https://play.google.com/store/apps/details?id=com.vellafen.android.stickyballs"));
        GameObject.FindGameObjectWithTag("PosterCancle").GetComponent<Button>().onClick.Invoke();
        Game.Run("frames 1");
        Assert.Null(GameObject.FindGameObjectWithTag("Poster"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void NetworkInterstitialPausesTheGameUntilItIsClosed()
    {
        Game.ToMainMenu();
        GameObject.Find("AdsManager").GetComponent<AdsManager>().ShowInterstitial(AdsManager.POPs.C);
        Assert.True(Game.Printed("[MobileFuel] interstitial shown"));
        // The network interstitial holds the time scale at 0 until it closes within 70 frames. The
        // Perion manager then reports another interstitial as ready.
        Assert.Equal(0, Time.timeScale);
        Game.Run("frames 70");
        Assert.Equal(1, Time.timeScale);
        Assert.True(GameObject.Find("AdsManager").GetComponent<PerionManager>().hasInterstitial());
    }

    [Fact]
    public void FacebookShareLogsInAndPostsTheMessage()
    {
        Game.ToMainMenu();
        Game.Run("send FacebookManager Share I reached level 100!");
        Assert.True(FB.IsLoggedIn);
        Assert.True(Game.Printed("[Facebook] feed: I reached level 100!"));
    }

    [Fact]
    public void RemindersAreScheduledFromLocalPushAndUnscheduled()
    {
        Game.ToMainMenu();
        UnityLocalNotifications.GetInstance().Schedule();
        // Two reminders are expected, one at 3600 s (60 minutes) and one at 86400 s (24 hours),
        // each with the reached level 100 in its text. UnSchedule must clear both.
        Assert.Equal(new[] { "Adjustaball: Level 100 is waiting for you! in 3600 s", "Adjustaball: Come back and beat level 100 in 86400 s" },
            NotificationManager.Instance.scheduled);
        UnityLocalNotifications.GetInstance().UnSchedule();
        Assert.Empty(NotificationManager.Instance.scheduled);
    }

    [Fact]
    public void AppStateEventsReachTheirListeners()
    {
        Game.ToMainMenu();
        string fired = string.Empty;
        EventListener.ApplicationDidBecomeActiveAfterBackgroundEvent += () => fired += "background ";
        EventListener.ApplicationDidBecomeActiveEvent += () => fired += "active ";
        EventListener.ApplicationDidEnterBackgroundEvent += () => fired += "enter ";
        EventListener.ApplicationWillResignActiveEvent += () => fired += "resign ";
        Game.Run("send EventListener ApplicationDidBecomeActive didBecomeActiveFromBackground",
            "send EventListener ApplicationDidBecomeActive didBecomeActive",
            "send EventListener ApplicationDidEnterBackground x", "send EventListener ApplicationWillResignActive x");
        // The order of the string proves that each message reached only its own event, in the
        // order the messages were sent.
        Assert.Equal("background active enter resign ", fired);
    }

    [Fact]
    public void ScoreCountsSecondsAndKeepsTheHighScore()
    {
        Game.ToMainMenu();
        Game.Run("send Score StartGame", "frames 185");
        Text score = Game.Find("Score").GetComponent<Text>();
        // 185 frames after StartGame the score reads 3. A second game of only 65 frames scores
        // less, so the saved high score stays 3.
        Assert.Equal("3", score.text);
        Game.Run("send Score BallExploded", "frames 1");
        Assert.Equal(3, AdjustaballPrefs.getHighScore());
        Game.Run("send Score StartGame", "frames 65", "send Score BallExploded", "frames 1");
        Assert.Equal(3, AdjustaballPrefs.getHighScore());
        Game.Run("send Score BackToMainMenu", "frames 40");
        Assert.False(Game.Find("ScorePanel").GetComponent<Canvas>().enabled);
    }

    [Fact]
    public void CsvReplacesATableThroughTheDataLayer()
    {
        Game.ToMainMenu();
        // Shows that a quoted field keeps its comma and loses its quotes, and that ParseAndInsert
        // returns 0 when it succeeds.
        Assert.Equal(0, LoadCsvToDB.ParseAndInsert("Minutes,String,Priority\n30,\"Hi, level [X]\",1\n90,Bye,1", "LocalPush"));
        DataTable table = DAL.Select(new SQLFormater("LocalPush"));
        Assert.Equal(new[] { "Minutes", "String", "Priority" }, table.Columns);
        Assert.Equal(2, table.Rows.Count);
        Assert.Equal("Hi, level [X]", table[0]["String"]);

        SQLFormater update = new SQLFormater("LocalPush");
        update._columnHeaders = new System.Collections.Generic.List<string> { "Priority" };
        // Values and where clauses are passed in already quoted. Updating the 90-minute row and
        // deleting the 30-minute row leaves one row.
        update._values = new System.Collections.Generic.List<string> { "\"2\"" };
        update._whereClause = "Minutes = \"90\"";
        Assert.True(DAL.Update(update));
        Assert.Equal("2", DAL.Select("SELECT Priority FROM LocalPush WHERE Minutes = \"90\"")[0]["Priority"]);
        SQLFormater delete = new SQLFormater("LocalPush");
        delete._whereClause = "Minutes = \"30\"";
        Assert.True(DAL.Delete(delete));
        Assert.Single(DAL.Select(new SQLFormater("LocalPush")).Rows);
    }

    [Fact]
    public void EncryptedPrefsKeepValuesUnreadableInPlayerPrefs()
    {
        Game.Launch();
        SecurePlayerPrefs.SetInt("AdsFree", 1, "YOUR_PREFS_KEY");
        SecurePlayerPrefs.SetString("name", "ball");
        Assert.Equal(1, SecurePlayerPrefs.GetInt("AdsFree", 0, "YOUR_PREFS_KEY"));
        Assert.Equal("ball", SecurePlayerPrefs.GetString("name"));
        Assert.True(SecurePlayerPrefs.HasKey("name"));
        // The secure value is readable through SecurePlayerPrefs but not under its plain key in
        // PlayerPrefs. Its text never appears in the prefs file.
        Assert.False(PlayerPrefs.HasKey("name"));
        string stored = System.IO.File.ReadAllText(System.IO.Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"));
        Assert.DoesNotContain("ball", stored);
    }

    [Fact]
    public void BackKeyQuits()
    {
        Game.Launch();
        // Escape requests quit even on the loading screen. ToMainMenu then relaunches, which
        // resets quitRequested, so the second check covers the main menu alone.
        Game.Run("key Escape");
        Assert.True(Engine.quitRequested);
        Game.ToMainMenu();
        Game.Run("key Escape");
        Assert.True(Game.Printed("[Application] Quit"));
        Assert.True(Engine.quitRequested);
    }
}
