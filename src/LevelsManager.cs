/*
 * Drives level progression from a database of levels: each level row maps to a segment, and each
 * segment's rows become obstacle descriptions. init loads two parallel lists ordered from highest
 * level down: a base set up to level 100 and a working set from the level reached. gameInit resets
 * the play cursors, and the getNext methods walk the working lists in step. levelPassed or
 * skipLevel then drop finished levels from the front and persist the new count. The count runs
 * down toward zero, and reaching zero on a skip advances the mode and restores the working lists
 * from the base.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class LevelsManager {
	/// <summary>
	/// Base lists are built once in init and afterwards only read or copied. The working lists are
	/// trimmed by levelUp and rebuilt from the base by reInitLevels. Each obstacle list sits at the
	/// same index as its segment id.
	/// </summary>
	public static List <List <ObstacleProperties>> baseLevelsObstacles;
	public static List <List <ObstacleProperties>> levelsObstacles;
	public static List<int> baseSegmentIds;
	public static List<int> segmentIds;
	public static int maxLevel;
	public static int levelReached;
	/// <summary>
	/// Play cursors into the working lists. They start at 1 because index 0 is served while
	/// firstLevelInGame is set. They stay aligned only if both getNext methods are called once per
	/// level.
	/// </summary>
	private static int currentSegmentIndex;
	private static int currentLevelObstaclesIndex;
	public static bool firstLevelInGame = true;

	public static void init () {
		maxLevel = getMaxLevel ();
		levelReached = AdjustaballPrefs.getLevelReached ();
		// A stored value of 0 means no progress yet, so play starts from the highest level.
		if (levelReached == 0) {
			levelReached = maxLevel;
			AdjustaballPrefs.setLevelReached(levelReached);
		}
		// The base set takes every level up to 100, highest first, and is what reInitLevels
		// restores after a full countdown.
		baseSegmentIds = getRemainingLevelsSegmentIds (100);
		segmentIds = getRemainingLevelsSegmentIds (levelReached);
		baseLevelsObstacles = getLevelsObstacles (baseSegmentIds);
		levelsObstacles = getLevelsObstacles (segmentIds);
	}

	public static void gameInit () {
		firstLevelInGame = true;
		currentSegmentIndex = 1;
		currentLevelObstaclesIndex = 1;
	}

	public static void reInitLevels () {
		segmentIds = new List<int> (baseSegmentIds);
		levelsObstacles = copyLevelsObstacles (baseLevelsObstacles);
	}

	public static void levelEnded () {
		firstLevelInGame = false;
	}

	private static int getMaxLevel () {
		// Stays 0 when the query returns no rows; otherwise the last row read wins.
		int _level = 0;
		DataTable _table = DAL.Select("SELECT MAX(CAST(level AS integer)) as level FROM Levels");
		foreach (DataRow _row in _table.Rows) {
			_level = int.Parse( _row["level"].ToString () );
		}
		return _level;

	}

	private static List <int> getRemainingLevelsSegmentIds (int levelReached) {
		List <int> _levelsToPlay = new List<int>();

		// Levels are compared as integers and sorted highest first, so index 0 holds the segment
		// of the level reached and levelUp can drop finished levels from the front. Example:
		// levelReached 3 yields the segments of levels 3, 2, 1.
		DataTable _table = DAL.Select("SELECT segmentId FROM Levels where CAST(level as integer) <= " + levelReached + " ORDER BY CAST(level as integer) DESC"); 
		foreach (DataRow _row in _table.Rows)
		{
			int _segmentId = int.Parse(_row["segmentId"].ToString());
			_levelsToPlay.Add (_segmentId);
		}

		return _levelsToPlay;
	}

	private static List<List<ObstacleProperties>> getLevelsObstacles (List <int> levelsSegments) {
		List<List <ObstacleProperties>> _levels = new List <List <ObstacleProperties>> ();

		foreach (int _segmentId in levelsSegments) {
			_levels.Add(getSegmentObstacles(_segmentId));
		}

		return _levels;
	}

	/// <summary>
	/// Builds new outer and inner lists, so removing levels from the copy leaves the source lists'
	/// lengths untouched; the obstacle entries themselves are carried over as they are.
	/// </summary>
	public static List<List <ObstacleProperties>> copyLevelsObstacles (List<List <ObstacleProperties>> levelsObstacles) {
		List<List <ObstacleProperties>> _levels = new List <List <ObstacleProperties>> ();

		foreach (List <ObstacleProperties> _obstacles in levelsObstacles) {
			_levels.Add(new List <ObstacleProperties>(_obstacles));
		}
		
		return _levels;
	}

	/// <summary>
	/// Every column is read as a string and becomes null when it is missing or null, leaving
	/// parsing to ObstacleProperties. The mirror column is not passed on; it only decides whether a
	/// second obstacle is added.
	/// </summary>
	private static List<ObstacleProperties> getSegmentObstacles (int segmentId) {
		List<ObstacleProperties> segmentObstacles = new List<ObstacleProperties>();

		SQLFormater sqlFormater = new SQLFormater("ReleaseManager");
		sqlFormater._whereClause = "segmentId = \"" + segmentId + "\"";
		sqlFormater.FormatSelect();
		DataTable _table =  DAL.Select(sqlFormater);
		foreach (DataRow _row in _table.Rows)
		{
			object value;
			string objectName = _row.TryGetValue ("objectName", out value) ? value == null ? null : value.ToString () : null;
			string height = _row.TryGetValue ("height", out value) ? value == null ? null : value.ToString () : null;
			string width = _row.TryGetValue ("width", out value) ? value == null ? null : value.ToString () : null;
			string align = _row.TryGetValue ("align", out value) ? value == null ? null : value.ToString () : null;
			string indent = _row.TryGetValue ("indent", out value) ? value == null ? null : value.ToString () : null;
			string startAngle = _row.TryGetValue ("startAngle", out value) ? value == null ? null : value.ToString () : null;
			string upsideDown = _row.TryGetValue ("upsideDown", out value) ? value == null ? null : value.ToString () : null;
			string rotation = _row.TryGetValue ("rotation", out value) ? value == null ? null : value.ToString () : null;
			string rotationSpeed = _row.TryGetValue ("rotationSpeed", out value) ? value == null ? null : value.ToString () : null;
			string rotationFromAngle = _row.TryGetValue ("rotationFromAngle", out value) ? value == null ? null : value.ToString () : null;
			string rotationToAngle = _row.TryGetValue ("rotationToAngle", out value) ? value == null ? null : value.ToString () : null;
			string rotationRepeat = _row.TryGetValue ("rotationRepeat", out value) ? value == null ? null : value.ToString () : null;
			string xMovement = _row.TryGetValue ("xMovement", out value) ? value == null ? null : value.ToString () : null;
			string xMovementSpeed = _row.TryGetValue ("xMovementSpeed", out value) ? value == null ? null : value.ToString () : null;
			string xMovementFrom = _row.TryGetValue ("xMovementFrom", out value) ? value == null ? null : value.ToString () : null;
			string xMovementTo = _row.TryGetValue ("xMovementTo", out value) ? value == null ? null : value.ToString () : null;
			string xMovementRepeat = _row.TryGetValue ("xMovementRepeat", out value) ? value == null ? null : value.ToString () : null;
			string laserOnTime = _row.TryGetValue ("laserOnTime", out value) ? value == null ? null : value.ToString () : null;
			string laserOffTime = _row.TryGetValue ("laserOffTime", out value) ? value == null ? null : value.ToString () : null;
			string laserStart = _row.TryGetValue ("laserStart", out value) ? value == null ? null : value.ToString () : null;
			string diameter = _row.TryGetValue ("diameter", out value) ? value == null ? null : value.ToString () : null;
			string wall = _row.TryGetValue ("wall", out value) ? value == null ? null : value.ToString () : null;
			string mirror = _row.TryGetValue ("mirror", out value) ? value == null ? null : value.ToString () : null;
			
			ObstacleProperties obstacle =  new ObstacleProperties(segmentId.ToString(), objectName, height, width, align, indent, startAngle, upsideDown, rotation, rotationSpeed, rotationFromAngle, rotationToAngle, rotationRepeat, xMovement, xMovementSpeed, xMovementFrom, xMovementTo, xMovementRepeat, laserOnTime, laserOffTime, laserStart, diameter, wall); 

			segmentObstacles.Add(obstacle);

			int isMirror;
			// A mirror value of 1 adds a copy right after the original with left and right
			// swapped. Example: align "Left" gives the original with "Left" and a copy with
			// "right". Other values are only lowercased, and a null or empty align becomes an
			// empty string.
			if (int.TryParse(mirror, out isMirror) && isMirror == 1) {
				align = string.IsNullOrEmpty(align) ? string.Empty : align.ToLower();
				if (align == "left") {
					align = "right";
				} else if (align == "right") {
					align = "left";
				}

				segmentObstacles.Add(new ObstacleProperties(segmentId.ToString(), objectName, height, width, align, indent, startAngle, upsideDown, rotation, rotationSpeed, rotationFromAngle, rotationToAngle, rotationRepeat, xMovement, xMovementSpeed, xMovementFrom, xMovementTo, xMovementRepeat, laserOnTime, laserOffTime, laserStart, diameter, wall));
			}

		}
		return segmentObstacles;
	}

	/// <summary>
	/// While firstLevelInGame is set it returns index 0 without moving the cursor. Otherwise it
	/// returns the entry at the cursor and advances it; past the end it returns the first base
	/// segment and sets the cursor back to 1. Example: with three ids and the cursor at 3,
	/// baseSegmentIds[0] is returned.
	/// </summary>
	public static int getNextSegmentId () {
		int _index = currentSegmentIndex;
		if (firstLevelInGame) {
			_index = 0;
			return segmentIds[_index];
		}
		
		if (segmentIds.Count < _index + 1) {
			currentSegmentIndex = 1;
			return baseSegmentIds [0];
		}
		
		currentSegmentIndex++;
		return segmentIds [_index];
	}

	/// <summary>
	/// Mirrors getNextSegmentId on its own cursor, so the obstacles returned match the segment id
	/// returned by the call made for the same level.
	/// </summary>
	public static List<ObstacleProperties> getNextLevelsObstacles () {
		int _index = currentLevelObstaclesIndex;
		if (firstLevelInGame) {
			_index = 0;
			return levelsObstacles[_index];
		}

		if (levelsObstacles.Count < _index + 1) {
			currentLevelObstaclesIndex = 1;
			return baseLevelsObstacles[0];
		}

		currentLevelObstaclesIndex++;
		return levelsObstacles[_index];
	}

	/// <summary>
	/// Reads the persisted count rather than the field, so the static levelReached set in init is
	/// not updated here.
	/// </summary>
	public static void levelPassed () {
		int _levelReached = AdjustaballPrefs.getLevelReached ();
		int _mode = Modes.getMode();
		levelUp (ref _levelReached, _mode);
		AdjustaballPrefs.setLevelReached (_levelReached);
	}

	public static int skipLevel () {
		int _levelReached = AdjustaballPrefs.getLevelReached ();
		int _mode = Modes.getMode();
		levelUp (ref _levelReached, _mode);

		// When the countdown hits zero, moves to the next mode, restores the working lists and
		// starts again from maxLevel.
		if (_levelReached == 0) {
			Modes.ModeUp ();
			reInitLevels();
			_levelReached = maxLevel;
		}

		AdjustaballPrefs.setLevelReached (_levelReached);


		// MODE_ITS_FINALLY_OVER is not kept: the stored mode wraps on to MODE_REGULAR.
		if (Modes.getMode() == Modes.MODE_ITS_FINALLY_OVER) {
			Modes.ModeUp ();
		}


		handleLevelText (_levelReached);
		handleModeText ();
		
		return _levelReached;
	}

	/// <summary>
	/// The mode value doubles as the number of levels finished per pass: that many entries are
	/// dropped from the front of both working lists and subtracted from the count. Example:
	/// levelReached 20 in MODE_EXPERT removes two entries and leaves 18. RemoveRange throws if a
	/// list holds fewer than mode entries.
	/// </summary>
	private static void levelUp(ref int levelReached, int mode) {
		segmentIds.RemoveRange (0, mode);
		levelsObstacles.RemoveRange (0, mode);
		currentSegmentIndex = 1;
		currentLevelObstaclesIndex = 1;
		levelReached = levelReached - mode;
	}

	private static void handleLevelText (int levelReached) {
		string _levelText = levelReached.ToString();
		// Integer division turns the internal count into the shown number. Example: 37 in expert
		// mode shows 18, and 9 in god mode shows 0.
		switch (AdjustaballPrefs.getMode()) {
		case Modes.MODE_EXPERT:
			_levelText = (levelReached / 2).ToString ();
			break;
		case Modes.MODE_IMPOSSIBLE:
			_levelText = (levelReached / 4).ToString ();
			break;
		case Modes.MODE_GOD:
			_levelText = (levelReached / 10).ToString ();
			break;
		} 
		GameObject.FindGameObjectWithTag ("LevelRed").GetComponent<Text> ().text = _levelText;
		GameObject.FindGameObjectWithTag ("LevelBlue").GetComponent<Text> ().text = _levelText;
	}

	private static void handleModeText () {
		GameObject _mainMenuUI = GameObject.FindGameObjectWithTag ("MainMenuUI");
		GameObject _levelGO = _mainMenuUI.transform.FindChild("LevelText").gameObject;
		GameObject _modeGO = _mainMenuUI.transform.FindChild("ModeTextGameOver").gameObject;

		// Outside regular mode the mode name replaces the level text on the main menu.
		if (Modes.getMode() != Modes.MODE_REGULAR) {
			_modeGO.GetComponent<Text>().text = Modes.name();
			_levelGO.SetActive(false);
			_modeGO.SetActive(true);
		} else {
			_modeGO.SetActive(false);
			_levelGO.SetActive(true);
		}
	}
}
