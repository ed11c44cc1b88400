/*
 * Runs the game's rules as xUnit facts: obstacle property parsing, SQL statement formatting, CSV
 * splitting and loading, level and mode progression, ad suppression, obstacle pooling, give-up
 * sentences, encrypted preferences, poster rotation, reminder scheduling and mode names. Most
 * facts start the game through the Game helper, either by launching it or by going to the main
 * menu with a lambda that sets modes or preferences. They then check scene objects, preferences or
 * database rows. The culture fact restores CultureInfo.CurrentCulture in a finally block, so later
 * facts run under the device culture again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules and error paths that the jobs rest on.</summary>
public class RuleTests
{
    [Fact]
    public void ObstaclePropertiesParseTheirFieldsAndFallBackToDefaults()
    {
        // The four-argument form supplies only id, type, y position and size. The asserts below
        // pin the defaults for every other field: flags false except the repeat flags and
        // laserStart, rotation direction 1, and laser time, orbit diameter and square count all 1.
        ObstacleProperties plain = new ObstacleProperties("3", "Line", "12.5", "30");
        Assert.Equal(3, plain.segmentId);
        Assert.Equal(12.5f, plain.yPosition);
        Assert.Equal(30f, plain.size);
        Assert.False(plain.alignLeft || plain.alignRight || plain.upsideDown || plain.rotation || plain.xMovement);
        Assert.Equal(1, plain.rotationDirection);
        Assert.True(plain.rotationRepeat && plain.xMovementRepeat && plain.laserStart);
        Assert.Equal(1f, plain.laserOnTime);
        Assert.Equal(1, plain.orbitDiameter);
        Assert.Equal(1, plain.numOfSquares);

        // The unparsable "x" and "bad" fall back to 0, and "LEFT" sets alignLeft regardless of
        // case. The single distance "7" fills both distanceFromLeft and distanceFromRight.
        ObstacleProperties set = new ObstacleProperties("x", "Razor", "bad", null, "LEFT", "7", "45", "1", "-1", "30", "10", "90", "0", "0", "5", "1", "2", "0", "0.5", "2", "0", "4", "3");
        Assert.Equal(0, set.segmentId);
        Assert.Equal(0f, set.yPosition);
        Assert.True(set.alignLeft);
        Assert.Equal(7, set.distanceFromLeft);
        Assert.Equal(7, set.distanceFromRight);
        Assert.True(set.upsideDown);
        Assert.True(set.rotation);
        Assert.Equal(-1, set.rotationDirection);
        Assert.False(set.rotationRepeat);
        Assert.True(set.xMovement);
        Assert.Equal(0, set.xMovementDirection);
        Assert.False(set.xMovementRepeat);
        Assert.False(set.laserStart);
        Assert.Equal(0.5f, set.laserOnTime);
        Assert.Equal(4, set.orbitDiameter);
        Assert.Equal(3, set.numOfSquares);

        // An alignment of "middle" matches neither side, the flag positions given "2" stay false,
        // and rotationRepeat keeps its true default.
        ObstacleProperties off = new ObstacleProperties("1", "Line", "1", "1", "middle", null, null, "2", "2", null, null, null, "3", "2");
        Assert.False(off.alignLeft || off.alignRight || off.upsideDown || off.rotation || off.xMovement);
        Assert.True(off.rotationRepeat);

        // de-DE writes decimals with a comma, so getting 12.5, 7.5 and 0.5 here shows that the
        // numeric fields are parsed independently of the current culture.
        CultureInfo device = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            ObstacleProperties german = new ObstacleProperties("3", "Laser", "12.5", "30", null, null, "7.5", null, null, null, null, null, null, null, null, null, null, null, "0.5");
            Assert.Equal(12.5f, german.yPosition);
            Assert.Equal(7.5f, german.startAngle);
            Assert.Equal(0.5f, german.laserOnTime);
        }
        finally
        {
            CultureInfo.CurrentCulture = device;
        }
    }

    [Fact]
    public void SqlFormaterWritesStatementsAndRefusesIncompleteOnes()
    {
        SQLFormater f = new SQLFormater("T");
        f._columnHeaders = new List<string> { "a", "b" };
        f._whereClause = "a = \"1\"";
        f._orderByColumn = new List<string> { "a", "b" };
        // The expected strings pin the exact spacing. That includes the two spaces after the comma
        // in ORDER BY, DESC after the last column only, and the double space before VALUES in the
        // INSERT below.
        Assert.Equal("SELECT a, b FROM T WHERE a = \"1\" ORDER BY a,  b DESC", f.FormatSelect());
        // A null value is written as the bare word null, while quoted values keep the quotes
        // already in the list.
        f._values = new List<string> { "\"x\"", null };
        Assert.Equal("INSERT INTO T(a, b)  VALUES (\"x\", null)", f.FormatInsert());
        // Each column header becomes a TEXT column with a null default.
        Assert.Equal("CREATE TABLE T (a TEXT DEFAULT (null), b TEXT DEFAULT (null))", f.FormatCreateTable());
        Assert.Equal("ALTER TABLE T RENAME TO U", f.FormatAlterTableName("U"));
        Assert.Equal("PRAGMA table_info(T);", f.FormatPragma());
        Assert.Equal("DELETE FROM T WHERE a = \"1\"", f.FormatDelete());

        // One value for two headers makes both INSERT and UPDATE return null rather than a
        // mismatched statement. An empty new name also makes the rename return null.
        f._values = new List<string> { "1" };
        Assert.Null(f.FormatInsert());
        Assert.Null(f.FormatUpdate());
        Assert.Null(f.FormatAlterTableName(string.Empty));
        // With no headers, INSERT drops the column list and takes any number of values. CREATE
        // TABLE, which needs headers, returns null.
        f._columnHeaders = null;
        Assert.Equal("INSERT INTO T VALUES (1)", f.FormatInsert());
        f._values = new List<string> { "1", null, "2" };
        Assert.Equal("INSERT INTO T VALUES (1, null, 2)", f.FormatInsert());
        Assert.Null(f.FormatCreateTable());
        f._values = null;
        Assert.Null(f.FormatInsert());

        // An empty table name makes every formatter tried here return null.
        SQLFormater noTable = new SQLFormater(string.Empty);
        Assert.Null(noTable.FormatSelect());
        Assert.Null(noTable.FormatDrop());
        Assert.Null(noTable.FormatPragma());
    }

    [Fact]
    public void CsvReaderSplitsOnCommasAndTabsOutsideQuotesAndQuotesText()
    {
        // Commas and tabs both separate fields outside quotes. Enclosing quotes are removed and
        // doubled quotes become single ones, so the third field comes out as say "hi".
        Assert.Equal(new[] { "a", "b,c", "say \"hi\"", "d" }, CSVReader.SplitCsvLine("a,\"b,c\",\"say \"\"hi\"\"\"\td"));
        // CsvEnumerat quotes text fields but leaves numbers and the word null bare, so each row is
        // ready to use as SQL values. The trailing line break yields a final empty row before the
        // enumerator ends.
        IEnumerator<List<string>> lines = CSVReader.CsvEnumerat("name,12\r\nnull,\"x\"\r\n");
        Assert.True(lines.MoveNext());
        Assert.Equal(new[] { "\"name\"", "12" }, lines.Current);
        Assert.True(lines.MoveNext());
        Assert.Equal(new[] { "null", "\"x\"" }, lines.Current);
        Assert.True(lines.MoveNext());
        Assert.Empty(lines.Current);
        Assert.False(lines.MoveNext());
    }

    [Fact]
    public void LoadCsvToDbSaysWhyATableWasNotReplaced()
    {
        Game.Launch();
        Game.Run("frames 1");
        // The return codes tell failures apart: -2 for empty text, -3 for an unknown table and -4
        // for a data row shorter than the header row (three headers, two values).
        Assert.Equal(-2, LoadCsvToDB.ParseAndInsert(string.Empty, "LocalPush"));
        Assert.Equal(-3, LoadCsvToDB.ParseAndInsert("a,b\n1,2", "NoSuchTable"));
        Assert.Equal(-4, LoadCsvToDB.ParseAndInsert("Minutes,String,Priority\n1,2", "LocalPush"));
        // After the three failed loads the table still has its three rows, so a refused load
        // leaves the table untouched.
        Assert.Equal(3, DAL.Select(new SQLFormater("LocalPush")).Rows.Count);
        Assert.Equal(0, LoadCsvToDB.ParseAndInsert("Minutes,String,Priority\n5,Hi,1", "LocalPush", true));
        // With false, the first line counts as data. The next assert finds this row first, so the
        // second load replaced the rows of the first.
        Assert.Equal(0, LoadCsvToDB.ParseAndInsert("6,Bye,1", "LocalPush", false));
        Assert.Equal("Bye", DAL.Select(new SQLFormater("LocalPush"))[0]["String"]);
    }

    [Fact]
    public void LevelsGoUpByTheModeAndSkippingPastZeroUnlocksTheNextMode()
    {
        Game.ToMainMenu(true, () => { Modes.setMode(Modes.MODE_EXPERT); AdjustaballPrefs.setLevelReached(4); });
        Assert.Equal(4, LevelsManager.segmentIds.Count);
        // Expert mode steps by 2, so skipping from level 4 lands on 2.
        Assert.Equal(2, LevelsManager.skipLevel());
        Assert.Equal("1", Game.Find("LevelRed").GetComponent<Text>().text);
        Assert.Equal("EXPERT MODE", Game.Find("ModeTextGameOver").GetComponent<Text>().text);
        Assert.False(Game.Find("LevelText").activeSelf);
        // Skipping below zero returns 100 and raises the mode to impossible. The blue counter then
        // shows 25, which is 100 divided by that mode's step of 4.
        Assert.Equal(100, LevelsManager.skipLevel());
        Assert.Equal(Modes.MODE_IMPOSSIBLE, Modes.getMode());
        Assert.Equal("25", Game.Find("LevelBlue").GetComponent<Text>().text);
        Assert.Equal(100, LevelsManager.segmentIds.Count);
        // Passing a level in impossible mode goes from 100 to 96, so both the saved level and the
        // number of segments drop by 4.
        LevelsManager.levelPassed();
        Assert.Equal(96, AdjustaballPrefs.getLevelReached());
        Assert.Equal(96, LevelsManager.segmentIds.Count);
    }

    [Fact]
    public void GameplaySavesTheLevelOnlyAtTheModesSteps()
    {
        Game.ToMainMenu(true, () => Modes.setMode(Modes.MODE_EXPERT));
        Game.Play();
        Game.PlayWell();
        Game.PlayWell();
        int level = AdjustaballPrefs.getLevelReached();
        Assert.True(level < 100);
        // Two good plays in expert mode must leave an even level below 100, because the level is
        // saved only at multiples of the mode's step of 2.
        Assert.Equal(0, level % 2);
    }

    [Fact]
    public void OnceAdsAreBoughtNoBannerNorInterstitialIsShownButVideosStay()
    {
        // The purchase is recorded as an encrypted preference before the menu loads. The checks
        // then expect no banner and no interstitial, while rewarded videos stay available.
        Game.ToMainMenu(true, () => SecurePlayerPrefs.SetInt("AdsFree", 1, "YOUR_PREFS_KEY"));
        Game.Play();
        Assert.False(Game.Find("Banner").activeSelf);
        Game.Explode();
        Game.Play();
        Assert.False(Game.Printed("interstitial shown"));
        Assert.True(GameObject.Find("AdsManager").GetComponent<AdsManager>().IsRewardedVideoAvailable());
    }

    [Fact]
    public void ObstaclesPastTheBottomReturnToTheirPoolAndAreUsedAgain()
    {
        Game.ToMainMenu();
        Game.Play();
        // Nine good plays take the level from 100 to 91. Finding only two clones of each named
        // object afterwards shows that obstacles past the bottom are reused rather than created
        // anew.
        for (int level = 100; level > 91; level--) Game.PlayWell();
        Assert.Equal(91, AdjustaballPrefs.getLevelReached());
        Assert.Equal(2, Engine.Objects().Count(go => go.name == "Triangle1 (Clone)"));
        Assert.Equal(2, Engine.Objects().Count(go => go.name == "EndSegment (Clone)"));
        Assert.Equal(2, Engine.Objects().Count(go => go.name.StartsWith("WallPart")));
    }

    [Fact]
    public void GiveUpSentencesDependOnTheLevelAndEveryThirdFailure()
    {
        Game.Launch();
        // Levels 97 and 94 get the two default sentences without counting a failure, as the next
        // assert shows the counter still at 0.
        Assert.Equal(GiveUpAlready.DEFAULT_SENTENCE_1, GiveUpAlready.Instance.GetSentence(97));
        Assert.Equal(GiveUpAlready.DEFAULT_SENTENCE_2, GiveUpAlready.Instance.GetSentence(94));
        Assert.Equal(0, AdjustaballPrefs.getGiveUpGamesFailed());
        // At level 50 each call adds one failure. The third call may return a sentence from the
        // list and resets the counter to 0.
        Assert.Equal(GiveUpAlready.DEFAULT_SENTENCE_2, GiveUpAlready.Instance.GetSentence(50));
        Assert.Equal(GiveUpAlready.DEFAULT_SENTENCE_2, GiveUpAlready.Instance.GetSentence(50));
        Assert.Equal(2, AdjustaballPrefs.getGiveUpGamesFailed());
        string third = GiveUpAlready.Instance.GetSentence(50);
        Assert.Contains(third, GiveUpAlready.Instance.SENTENCES.Concat(new[] { GiveUpAlready.DEFAULT_SENTENCE_2 }));
        Assert.Equal(0, AdjustaballPrefs.getGiveUpGamesFailed());
    }

    [Fact]
    public void SecurePrefsGiveDefaultsForMissingKeysAndNothingForAWrongPassword()
    {
        Game.Launch();
        // Missing keys return the given default, or an empty string or 0 when none is given.
        Assert.Equal(5, SecurePlayerPrefs.GetInt("missing", 5));
        Assert.Equal(string.Empty, SecurePlayerPrefs.GetString("missing"));
        Assert.Equal(0L, SecurePlayerPrefs.GetLong("missing"));
        SecurePlayerPrefs.SetFloat("f", 1.5f, "pw");
        Assert.Equal(1.5f, SecurePlayerPrefs.GetFloat("f", 0, "pw"));

        IEncryption des = new DESEncryption();
        string cipher = des.Encrypt("7", "right");
        string plain;
        Assert.True(des.TryDecrypt(cipher, "right", out plain));
        Assert.Equal("7", plain);
        // A wrong DES key may fail on padding or decrypt to other text, so either outcome is
        // accepted.
        Assert.True(!des.TryDecrypt(cipher, "wrong", out plain) || plain != "7");
        // Input that is not Base64 fails and leaves the out value as an empty string.
        Assert.False(des.TryDecrypt("not base64!", "right", out plain));
        Assert.Equal(string.Empty, plain);
    }

    [Fact]
    public void PostersRotatePastInstalledGamesAndRestartAfterTheResetTime()
    {
        Game.ToMainMenu(true, () => {
            PlayerPrefs.SetInt("Priority", 1);
            // The last reset is set 73 hours back with priority 1, so the call below starts a new
            // round of posters.
            PlayerPrefs.SetString("LastPosterReset", DateTime.UtcNow.AddHours(-73).ToString(CultureInfo.InvariantCulture));
        });
        PosterLoader poster = GameObject.Find("AdsManager").GetComponent<PosterLoader>();
        Engine.installedApps.Add("com.vellafen.android.stickyballs");
        poster.showInterstitial();
        // Because one game is marked installed, the poster shown is the other game's, and showing
        // it resets Priority to 0.
        Assert.Equal("sodadrops_v", GameObject.FindGameObjectWithTag("Poster").GetComponent<Image>().sprite.name);
        Assert.Equal(0, PlayerPrefs.GetInt("Priority"));
        poster.HidePoster();
        Engine.installedApps.Add("com.vellafen.android.sodadrops");
        // With both games installed there is nothing left to show. Clearing the list does not help
        // while the network is unreachable.
        Assert.False(poster.hasInterstitial());
        Engine.installedApps.Clear();
        Engine.reachability = NetworkReachability.NotReachable;
        Assert.False(poster.hasInterstitial());

        // A fresh loader sharing the same canvas, with a reset only an hour old and priority 1
        // again, shows the same sprite as the first call.
        PlayerPrefs.SetString("LastPosterReset", DateTime.UtcNow.AddHours(-1).ToString(CultureInfo.InvariantCulture));
        PlayerPrefs.SetInt("Priority", 1);
        PosterLoader again = new GameObject("Posters").AddComponent<PosterLoader>();
        again._portraitPosterCanvas = poster._portraitPosterCanvas;
        again.showInterstitial();
        Assert.Equal("sodadrops_v", GameObject.FindGameObjectWithTag("Poster").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void RemindersOfTheSameDelayTakeTurnsOnceThatDelayHasPassed()
    {
        // The last play is set 61 minutes back in local time, so the one-hour reminder delay has
        // passed when scheduling starts.
        Game.ToMainMenu(true, () => AdjustaballPrefs.setTimeSincePlayed(DateTime.Now.AddMinutes(-61).ToString(CultureInfo.InvariantCulture)));
        UnityLocalNotifications.GetInstance().Schedule();
        Assert.Equal(new[] { "Adjustaball: Can you beat level 100? in 3600 s", "Adjustaball: Come back and beat level 100 in 86400 s" },
            NotificationManager.Instance.scheduled);
        UnityLocalNotifications.GetInstance().UnSchedule();
        UnityLocalNotifications.GetInstance().Schedule();
        // After unscheduling and scheduling again, the first entry is still the 3600 s reminder.
        Assert.Equal("Adjustaball: Can you beat level 100? in 3600 s", NotificationManager.Instance.scheduled[0]);
    }

    [Fact]
    public void ModesGoUpInOrderAndNameThemselves()
    {
        Game.Launch();
        string names = string.Empty;
        // Each pass records the current name, the next name and ModeUp's result. ModeUp returns 2,
        // 4 and 10 going up to god mode, and returns -1 past god mode, which wraps back to
        // regular. The fifth pass then gets 1 where the first got 2.
        for (int i = 0; i < 5; i++) names += Modes.name() + ">" + Modes.nameNext() + ">" + Modes.ModeUp() + " ";
        Assert.Equal("REGULAR MODE>EXPERT MODE>2 EXPERT MODE>IMPOSSIBLE MODE>4 IMPOSSIBLE MODE>GOD MODE>10 GOD MODE>YOU WIN!>-1 REGULAR MODE>EXPERT MODE>1 ", names);
    }
}
