/*
 * Spawns the obstacles of each level segment from pooled prefabs, counts levels down through a
 * per-mode run, and drives the floating level label and the mode-unlocked text. Awake loads
 * spacing parameters from the database; Start restores the saved level, builds the pools,
 * subscribes to the event bus and places the first segment. Touching an EndSegment trigger sets a
 * flag that Update turns into the next initSegment call. The bus's SegmentEnded event decrements
 * levelReached and persists it, and reaching 0 advances the mode through youWon. The label's y
 * position, set in setLevelNumberText and read each frame by BrightLevelNumber, decides when a
 * level counts as passed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class GameplayManager : EventerHandler {

	private const string DIFFICULTY_EASY = "easy";
	private const string DIFFICULTY_MEDIUM = "medium";
	private const string DIFFICULTY_HARD = "hard";
	private const string DIFFICULTY_VERY_HARD = "veryHard";
	/// <summary>
	/// Extra height added to a "Close" obstacle whenever getCloseObjectDistance does not return 0.
	/// </summary>
	private const int CLOSE_OBJECT_DISTANCE = 100;
	/// <summary>
	/// Gap that getYPositionBefore uses between segments inside one group of a multi-level mode.
	/// </summary>
	private const int MODE_LEVEL_DISTANCE = 60;

	/// <summary>
	/// One prefab per obstacle type; instantiatePools wraps each in its own Pool, and "Close"
	/// obstacles draw from EndSegment.
	/// </summary>
	public GameObject Diamond, Laser, Line, Orbit, Razor, Square, Triangle1, Triangle2, Wall, EndSegment;
	private Pool DiamondPool, LaserPool, LinePool, OrbitPool, RazorPool, SquarePool, Triangle1Pool, Triangle2Pool, WallPool, EndSegmentPool;

	/// <summary>
	/// lastBaseYPosition is the bottom of the view rescaled so that 100 units equal one view width,
	/// e.g. orthographicSize 5, aspect 0.5 and y 10 give (10-5)*100/(2*5*0.5) = 100; every obstacle
	/// offset is added to it.
	/// </summary>
	private float lastBaseYPosition, yPositionBeforeFirstSegment, yPositionBetweenSegments;
	private int numOfSegmentsInCurrentGate;

	/// <summary>
	/// firstSegment stays true until instantiateSegmentObjects consumes it, so only the first
	/// segment placed gets yPositionBeforeFirstSegment spacing.
	/// </summary>
	private bool firstSegment = true, segmentEnded;
	private int currentSegmentId = 1;

	/// <summary>
	/// Counts down from LevelsManager.maxLevel: HandleEventer subtracts one per finished segment,
	/// and youWon resets it when it reaches 0.
	/// </summary>
	private int levelReached;

	private GameObject levelNumber;
	private Text levelNumText;
	private GameObject modeText;
	private Text modeTextText;
	/// <summary>
	/// levelColorIsBlue latches once per pass, so the sound and level-passed logic in
	/// BrightLevelNumber run a single time until the label falls below -2500.
	/// </summary>
	private bool levelColorIsBlue = false;
	private bool levelNumberFirstLevel = true;
	private bool modeTextIsBlue = false;
	/// <summary>
	/// The red's alpha of 0.3 matches the floor at which the fade-out stops.
	/// </summary>
	Color levelColorRed = new Color(0.9098039f, 0.3019608f, 0.35686275f, 0.3f);
	Color levelColorBlue = new Color(0.16862746f, 0.6745098f, 0.70980394f);
	private bool levelPassedFirstLevel = true;

	private GameObject youWinText;

	private SoundsManagerScript soundManagerScript;

	private int gameMode;
	private float eventTime;

	private void Awake() {
		Application.targetFrameRate = 60;
		GameObject.FindGameObjectWithTag ("MainMenuUI").GetComponent<Canvas> ().enabled = false;
		// Runs in Awake so the spacing values exist before Start places the first segment.
		initGameplayProperties ();
		gameMode = Modes.getMode ();
	}

	// Use this for initialization
	void Start () {
		LevelsManager.gameInit ();
		levelReached = AdjustaballPrefs.getLevelReached ();
		// A saved 0 means either no progress or a finished run (see HandleEventer), and it is
		// replaced with maxLevel.
		if (levelReached == 0) {
			levelReached = LevelsManager.maxLevel;
			AdjustaballPrefs.setLevelReached (levelReached);
		}
		// The pools and the subscription must exist before initSegment runs at the end of Start.
		instantiatePools ();
		subscribeToEventers ();
		levelNumber = GameObject.FindGameObjectWithTag ("LevelNumber");
		levelNumText = levelNumber.GetComponent<Text> ();
		modeText = GameObject.FindGameObjectWithTag ("ModeText");
		modeTextText = modeText.GetComponent<Text> ();
		levelNumText.color = levelColorRed;
		youWinText = GameObject.FindGameObjectWithTag ("YouWinText");
		soundManagerScript = GameObject.FindGameObjectWithTag ("SoundManager").GetComponent<SoundsManagerScript> ();
		initSegment ();
	}

	// Update is called once per frame
	void Update () {
		if (segmentEnded) {
			// Clearing the flag first keeps one trigger contact from spawning more than one
			// segment.
			segmentEnded = false;
			initSegment ();
		}

		BrightLevelNumber ();
		BrightModeText ();
	}

	private void initSegment() {
		// After an explosion, no further segments are placed.
		if (ballExploded) {
			return;
		}
		// In ten-level mode nothing is placed at level 1.
		if (Modes.getMode () == (int)GAME_MODE.TEN_LEVELS && levelReached == 1) {
			return;
		}
		//set current position
		lastBaseYPosition = (transform.position.y - Camera.main.orthographicSize) * 100 /
			(2 * Camera.main.orthographicSize * Camera.main.aspect);

		// Test mode either repeats testModeRunSegment or steps through ids starting from it; on
		// the first call the increment is overwritten because firstSegment is still true at this
		// point.
		if (MainScript.inTestMode && !MainScript.testModeRunRegular) {
			if (!MainScript.testModeRunAllSegments) {
				currentSegmentId = MainScript.testModeRunSegment;
			} else {
				currentSegmentId++;
				if (firstSegment) {
					currentSegmentId = MainScript.testModeRunSegment;
				}
			}
			// In test mode the label shows the segment id instead of a level.
			handleLevelNumber (currentSegmentId, true);
		} else {
			// With no segment ids left, nothing is spawned and segmentEnded is never set again, so
			// placement stops.
			if (LevelsManager.segmentIds.Count == 0) {
				return;
			}

			currentSegmentId = LevelsManager.getNextSegmentId ();
			handleLevelNumber (levelReached);
		}
		List<ObstacleProperties> segment = LevelsManager.getNextLevelsObstacles ();
		instantiateSegmentObjects (segment);
		// The last obstacle marks the segment's end; the list must hold at least one obstacle, or
		// indexing throws.
		ObstacleProperties lastObstacleProperties = segment [segment.Count - 1];
		lastBaseYPosition += lastObstacleProperties.yPosition;

		LevelsManager.levelEnded ();
	}

	private void handleLevelNumber(int level, bool segment = false) {

		// Level 1 on any call after the first means the mode's last level is being placed, so the
		// label and the mode text switch to the mode-ended layout.
		if (!firstSegment && (level - 1) == 0) {
			modeEnded = true;
			setModeEndedText ();
		}
		switch (gameMode) {
		case (int)GAME_MODE.JUST_ONE:
			if (modeEnded) {
				setLevelNumberText (LevelsManager.maxLevel / 2, segment);
			} else {
				setLevelNumberText (levelReached, segment);
			}
			break;

		case (int)GAME_MODE.TWO_LEVELS:
			if (modeEnded) {
				setLevelNumberText (LevelsManager.maxLevel / 4, segment);
			} else {
				// Before the first label, the level itself must be a multiple of the mode value;
				// after it, level - 1 must be. When the check passes, level 9 shows (9-1)/2 = 4,
				// and other levels leave the previous label unchanged.
				if ((((levelNumberFirstLevel) && (level % (int)GAME_MODE.TWO_LEVELS == 0)) || // Regular
					((!levelNumberFirstLevel) && ((level - 1) % (int)GAME_MODE.TWO_LEVELS == 0))) // Test mode
					) {
					if (levelNumberFirstLevel) {
						setLevelNumberText (level / 2, segment);
					} else {
						setLevelNumberText ((level - 1) / 2, segment);
					}
				}
			}
			break;

		case (int)GAME_MODE.FOUR_LEVELS:
			if (modeEnded) {
				setLevelNumberText (LevelsManager.maxLevel / 10, segment);
			} else {
				if ((((levelNumberFirstLevel) && (level % (int)GAME_MODE.FOUR_LEVELS == 0)) || // Regular
					((!levelNumberFirstLevel) && ((level - 1) % (int)GAME_MODE.FOUR_LEVELS == 0))) // Test mode
					) {
					if (levelNumberFirstLevel) {
						setLevelNumberText (level / 4, segment);
					} else {
						setLevelNumberText ((level - 1) / 4, segment);
					}
				}
			}
			break;

		// Ten-level mode has no mode-ended branch; initSegment and setModeEndedText both return
		// early at level 1 in this mode.
		case (int)GAME_MODE.TEN_LEVELS:
			if ((((levelNumberFirstLevel) && (level % (int)GAME_MODE.TEN_LEVELS == 0)) || // Regular
				((!levelNumberFirstLevel) && ((level - 1) % (int)GAME_MODE.TEN_LEVELS == 0))) // Test mode
				) {
				if (levelNumberFirstLevel) {
					setLevelNumberText (level / 10, segment);
				} else {
					setLevelNumberText ((level - 1) / 10, segment);
				}
			}
			break;
		}

	}

	private void BrightLevelNumber() {
		// Inside the band between y 180 and 300 the label brightens; on the first frame in the
		// band it turns blue, plays the level-up sound and decides whether a level was passed.
		if (levelNumber.transform.position.y < 300f && levelNumber.transform.position.y > 180f) {
			Color tempColor = levelNumText.color;

			if (!levelColorIsBlue) {
				soundManagerScript.PlayLevelUp ();
				levelColorIsBlue = true;
				tempColor.r = levelColorBlue.r;
				tempColor.g = levelColorBlue.g;
				tempColor.b = levelColorBlue.b;

				if (levelPassedFirstLevel) {
					levelPassedFirstLevel = false;
				} 
				// First time opening the game, no need to advance
				else if (modeEnded) {
					modeEnded = false;
				}	// Otherwise increase the level reached in advanced mode
				else {
					// Only a normal pass, neither the very first label nor a mode-ended label,
					// resets the skip and failure counters and calls LevelPassed.
					AdjustaballPrefs.setFirstTimeSkip (false);
					AdjustaballPrefs.setNumOfGamesFailed (0);
					// Level reached passed
					LevelPassed ();
				}

			}

			// Alpha rises by 0.1 per frame, so from 0.3 it reaches 1 in about seven frames.
			if (tempColor.a < 1) {
				tempColor.a += 0.1f;
			}

			levelNumText.color = tempColor;

		} else if (levelNumber.transform.position.y < 180f && levelNumber.transform.position.y > -1500f) {
			Color tempColor = levelNumText.color;
			// Below 180, alpha falls by 0.005 per frame back to 0.3: 140 frames, about 2.3 s at
			// the 60 fps target.
			if (tempColor.a > 0.3f) {
				tempColor.a -= 0.005f;
			}
			levelNumText.color = tempColor;

		} else if (levelNumber.transform.position.y < -2500f) {
			// Below -2500 the label is reset to red and unlatched, so the next placement can
			// trigger it again.
			levelColorIsBlue = false;
			levelNumText.color = levelColorRed;
		}
	}

	private void BrightModeText() {
		// Follows the same fade cycle as BrightLevelNumber with a taller band reaching up to 600,
		// but with no sound or level bookkeeping.
		if (modeText.transform.position.y < 600f && modeText.transform.position.y > 180f) {
			Color tempColor = modeTextText.color;

			if (!modeTextIsBlue) {
				modeTextIsBlue = true;
				tempColor.r = levelColorBlue.r;
				tempColor.g = levelColorBlue.g;
				tempColor.b = levelColorBlue.b;
			}

			if (tempColor.a < 1) {
				tempColor.a += 0.1f;
			}

			modeTextText.color = tempColor;

		} else if (modeText.transform.position.y < 180f && modeText.transform.position.y > -1500f) {
			Color tempColor = modeTextText.color;
			if (tempColor.a > 0.3f) {
				tempColor.a -= 0.005f;
			}
			modeTextText.color = tempColor;

		} else if (modeText.transform.position.y < -2500f) {
			modeTextIsBlue = false;
			modeTextText.color = levelColorRed;
		}
	}

	private void LevelPassed() {
		if (ballExploded) {
			return;
		}
		LevelsManager.levelPassed ();


		// Analytics
		FlurryAnalytics.Instance().LogEvent("Completed " + Modes.name() + " Level " + levelReached);
		// Every call logs one analytics event; each tenth level also logs a second one.
		if (levelReached % 10 == 0) {
			FB.AppEvents.LogEvent ("Completed " + Modes.name () + " Level " + levelReached);
		}
	}


	/// <summary>
	/// Sets the level number text.
	/// </summary>
	private void setLevelNumberText(int level, bool segment = false) {
		// Make level invisible
		Vector3 tempPos = levelNumber.transform.position;
		// The starting height sets how long the label takes to fall into the brighten band: 6000
		// for a mode-ended label, 1500 for the very first label and 3400 otherwise.
		if (modeEnded) {
			tempPos.y = 6000f;
		} else {
			if (levelNumberFirstLevel) {
				levelNumberFirstLevel = false;
				tempPos.y = 1500f;
			} else {
				tempPos.y = 3400f;
				if (!segment && gameMode == (int)GAME_MODE.JUST_ONE) {
					// Ugly fix for one-level mode
					level--;
				}
			}
		}
		levelNumber.transform.position = tempPos;

		levelNumber.GetComponent<Text>().text = level.ToString();
	}

	private void setModeEndedText() {

		if (Modes.getMode () == (int)GAME_MODE.TEN_LEVELS && levelReached == 1) {
			return;
		}
		// Make text invisible
		Vector3 tempPos = modeText.transform.position;
		// Raised to 3400 so that it later falls into BrightModeText's band.
		tempPos.y = 3400f;
		modeText.transform.position = tempPos;

		modeText.GetComponent<Text>().text = Modes.nameNext() + "\nUNLOCKED!" +
			"\n\n\n\n\n\n\nCongratulations!";
	}

	private void youWon() {
		// ModeUp returns the new mode. ENDED fades in the win text, stores maxLevel and requests
		// the ball explosion two seconds later; any other mode restarts the level list at
		// maxLevel.
		gameMode = Modes.ModeUp();
		if (gameMode == (int)GAME_MODE.ENDED) {
			StartCoroutine (showYouWinText ());
			AdjustaballPrefs.setLevelReached (LevelsManager.maxLevel);
			Invoke ("fireExplodeBallEventer", 2);
		} else {
			LevelsManager.reInitLevels ();
			AdjustaballPrefs.setLevelReached (LevelsManager.maxLevel);
			levelReached = LevelsManager.maxLevel;
		}
	}

	private void fireExplodeBallEventer() {
		EventerBus.Instance.FireEventer( new Eventer ( EventerType.RequestToExplode ) );
	}
		
	private void subscribeToEventers () {
		EventerSubscriber aSubscriber = new EventerSubscriber();

		aSubscriber.EventerTypes = new EventerType[] { EventerType.SegmentEnded
			, EventerType.ExplodeBall
		};  
		aSubscriber.Handler = this;
		// Kept so that OnDestroy can remove it by id.
		subscriber = aSubscriber;
		EventerBus.Instance.AddSubscriber (aSubscriber);	
	}

	private void initGameplayProperties () {
		// Rows are name/value pairs: unknown names are ignored and missing ones leave the field at
		// 0. InvariantCulture makes "1.5" parse the same under any device locale, and a
		// non-numeric value throws.
		SQLFormater sqlFC = new SQLFormater ("InGameParameters");
		DataTable table = DAL.Select (sqlFC);
		foreach (DataRow row in table.Rows) {
			string name = row ["name"].ToString ();
			string value = row ["value"].ToString ();
			switch (name) {
			case "yPositionBeforeFirstSegment":
				yPositionBeforeFirstSegment = float.Parse (value, CultureInfo.InvariantCulture);
				break;

			case "yPositionBetweenSegments":
				yPositionBetweenSegments = float.Parse (value, CultureInfo.InvariantCulture);
				break;
			}
		}
	}

	private void instantiatePools() {
		DiamondPool = new Pool (Diamond);
		LaserPool = new Pool (Laser);
		LinePool = new Pool (Line);
		OrbitPool = new Pool (Orbit);
		RazorPool = new Pool (Razor);
		SquarePool = new Pool (Square);
		Triangle1Pool = new Pool (Triangle1);
		Triangle2Pool = new Pool (Triangle2);
		WallPool = new Pool (Wall);
		EndSegmentPool = new Pool (EndSegment);
	}

	private void instantiateSegmentObjects(List<ObstacleProperties> obstaclesProperties) {
		bool inFirstSegment = false;
		// The flag is consumed once here and passed down, so only this call's obstacles use the
		// first-segment spacing.
		if (firstSegment) {
			firstSegment = false;
			inFirstSegment = true;
		}
		foreach (ObstacleProperties obstacleProperties in obstaclesProperties) {
			GameObject instantiatedObstacle = null;
			switch (obstacleProperties.name) {
			case "Diamond":
				instantiatedObstacle = DiamondPool.getObject;
				break;
			case "Laser":
				instantiatedObstacle = LaserPool.getObject;
				break;
			case "Line":
				instantiatedObstacle = LinePool.getObject;
				break;
			case "Orbit":
				instantiatedObstacle = OrbitPool.getObject;
				break;
			case "Razor":
				instantiatedObstacle = RazorPool.getObject;
				break;
			case "Square":
				instantiatedObstacle = SquarePool.getObject;
				break;
			case "Triangle1":
				instantiatedObstacle = Triangle1Pool.getObject;
				break;
			case "Triangle2":
				instantiatedObstacle = Triangle2Pool.getObject;
				break;
			case "Wall":
				instantiatedObstacle = WallPool.getObject;
				break;
			case "Close":
				instantiatedObstacle = EndSegmentPool.getObject;
				break;
			// Any unknown obstacle name falls back to Triangle1.
			default:
				instantiatedObstacle = Triangle1Pool.getObject;
				break;
			}
			if (instantiatedObstacle != null) {
				setObstacleProperties (instantiatedObstacle, obstacleProperties, inFirstSegment);
			}
		}
	}

	private int getCloseObjectDistance() {
		
		// Returns 0 under the same test handleLevelNumber uses to show a new label, so the closing
		// obstacle sits at its plain y then; otherwise, and always in just-one mode, it is pushed
		// up by CLOSE_OBJECT_DISTANCE.
		switch (gameMode) {
		case (int)GAME_MODE.TWO_LEVELS:
			if ((((levelNumberFirstLevel) && (levelReached % (int)GAME_MODE.TWO_LEVELS == 0)) || // Regular
				((!levelNumberFirstLevel) && ((levelReached - 1) % (int)GAME_MODE.TWO_LEVELS == 0))) // Test mode
				) {
				return 0;
			}
			break;

		case (int)GAME_MODE.FOUR_LEVELS:
			if ((((levelNumberFirstLevel) && (levelReached % (int)GAME_MODE.FOUR_LEVELS == 0)) || // Regular
				((!levelNumberFirstLevel) && ((levelReached - 1) % (int)GAME_MODE.FOUR_LEVELS == 0))) // Test mode
				) {
				return 0;
			}
			break;

		case (int)GAME_MODE.TEN_LEVELS:
			if ((((levelNumberFirstLevel) && (levelReached % (int)GAME_MODE.TEN_LEVELS == 0)) || // Regular
				((!levelNumberFirstLevel) && ((levelReached - 1) % (int)GAME_MODE.TEN_LEVELS == 0))) // Test mode
				) {
				return 0;
			}
			break;
		}

		return CLOSE_OBJECT_DISTANCE;
	}

	private void setObstacleProperties(GameObject obstacle, ObstacleProperties obstacleProperties, bool firstSegment = false) {
		ObstacleBehaviour obstacleBehaviour = obstacle.GetComponent<ObstacleBehaviour> ();
		obstacleBehaviour.obstacleSize = obstacleProperties.size;
		obstacleBehaviour.startAngle = obstacleProperties.startAngle;
		// The final height is offset + lastBaseYPosition + spacing, e.g. offset 20, base 100 and
		// spacing 60 give 180.
		float yPosition = obstacleProperties.yPosition + lastBaseYPosition;
		yPosition += getYPositionBefore (firstSegment);
		if (obstacleProperties.name == "Close") {
			obstacleBehaviour.yPosition = yPosition + getCloseObjectDistance ();
		} else {
			obstacleBehaviour.yPosition = yPosition;
		}
		obstacleBehaviour.hasRotation = obstacleProperties.rotation;
		obstacleBehaviour.rotationDirection = obstacleProperties.rotationDirection;
		obstacleBehaviour.rotationSpeed = obstacleProperties.rotationSpeed;
		obstacleBehaviour.rotationFromAngle = obstacleProperties.rotationFromAngle;
		obstacleBehaviour.rotationToAngle = obstacleProperties.rotationToAngle;
		obstacleBehaviour.rotationRepeat = obstacleProperties.rotationRepeat;
		obstacleBehaviour.alignLeft = obstacleProperties.alignLeft;
		obstacleBehaviour.alignRight = obstacleProperties.alignRight;
		obstacleBehaviour.distanceFromLeft = obstacleProperties.distanceFromLeft;
		obstacleBehaviour.distanceFromRight = obstacleProperties.distanceFromRight;
		obstacleBehaviour.upsideDown = obstacleProperties.upsideDown;
		obstacleBehaviour.xMovement = obstacleProperties.xMovement;
		obstacleBehaviour.xMovementDirection = obstacleProperties.xMovementDirection;
		obstacleBehaviour.xMovementSpeed = obstacleProperties.xMovementSpeed;
		obstacleBehaviour.xMovementFrom = obstacleProperties.xMovementFrom;
		obstacleBehaviour.xMovementTo = obstacleProperties.xMovementTo;
		obstacleBehaviour.xMovementRepeat = obstacleProperties.xMovementRepeat;
		obstacleBehaviour.laserOnTime = obstacleProperties.laserOnTime;
		obstacleBehaviour.laserOffTime = obstacleProperties.laserOffTime;
		obstacleBehaviour.orbitDiameter = obstacleProperties.orbitDiameter;
		obstacleBehaviour.numOfSquares = obstacleProperties.numOfSquares;
		// Called last so that the behaviour starts with every copied value already set.
		obstacleBehaviour.startInitialization ();
	}

	private float getYPositionBefore(bool firstSegment) {
		// Mode-ended segments get a fixed gap of 350.
		if (modeEnded) {
			return 350;
		}

		// In multi-level modes, a segment that is not the first of its group (levelReached - 1 not
		// a multiple of the mode value) gets MODE_LEVEL_DISTANCE; all other cases, including every
		// just-one segment, use the database spacing.
		switch (gameMode) {
		
		case (int)GAME_MODE.TWO_LEVELS:
			if (!firstSegment  &&
				((levelReached - 1) % (int)GAME_MODE.TWO_LEVELS != 0)) {
				return MODE_LEVEL_DISTANCE;
			}
			break;

		case (int)GAME_MODE.FOUR_LEVELS:
			if (!firstSegment &&
				((levelReached - 1) % (int)GAME_MODE.FOUR_LEVELS != 0)) {
				return MODE_LEVEL_DISTANCE;
			}
			break;

		case (int)GAME_MODE.TEN_LEVELS:
			if (!firstSegment &&
				((levelReached - 1) % (int)GAME_MODE.TEN_LEVELS != 0)) {
				return MODE_LEVEL_DISTANCE;
			}
			break;
		}


		return (firstSegment) ? yPositionBeforeFirstSegment : yPositionBetweenSegments;
	}




	private void OnTriggerEnter2D(Collider2D other) {
		string otherObjTag = other.tag;
		if (otherObjTag == "EndSegment") {
			// Only sets a flag; the next Update places the segment.
			segmentEnded = true;
		}
	}

	/// <summary>
	/// ballExploded, set by ExplodeBall, stops segment placement, level saving and LevelPassed;
	/// modeEnded changes the label height, the text and the spacing until its label passes the
	/// band.
	/// </summary>
	private bool ballExploded = false;
	private bool modeEnded = false;
	EventerSubscriber subscriber;

	/// <summary>
	/// Handle EventerBus when it throws an eventer
	/// </summary>
	override public void HandleEventer (Eventer eventer) {

		if (eventer.Type == EventerType.SegmentEnded) {
			// Single-segment test runs do not count levels.
			if (MainScript.inTestMode && !MainScript.testModeRunRegular) {
				return;
			}
			levelReached--;
			if (levelReached == 0) {
				// On ENDED, levelReached stays 0 and handleLevelReached saves 0, which Start later
				// turns back into maxLevel; otherwise youWon has already reset it to maxLevel
				// before the save.
				youWon ();
			} 
			handleLevelReached(levelReached);
				
		} else if (eventer.Type == EventerType.ExplodeBall) {
			ballExploded = true;
		}

	}

	private void handleLevelReached(int levelReached) {
		if (ballExploded) {
			return;
		}
		// Just-one mode saves every level; the other modes save only multiples of the mode value,
		// so with a value of 4, levels 11 to 9 are not saved and a restart resumes at 12.
		switch (gameMode) {
		case (int)GAME_MODE.JUST_ONE:
			AdjustaballPrefs.setLevelReached (levelReached);
			break;

		case (int)GAME_MODE.TWO_LEVELS:
			if (levelReached % (int)GAME_MODE.TWO_LEVELS == 0) {
				AdjustaballPrefs.setLevelReached (levelReached);
			}
			break;

		case (int)GAME_MODE.FOUR_LEVELS:
			if (levelReached % (int)GAME_MODE.FOUR_LEVELS == 0) {
				AdjustaballPrefs.setLevelReached (levelReached);
			}
			break;

		case (int)GAME_MODE.TEN_LEVELS:
			if (levelReached % (int)GAME_MODE.TEN_LEVELS == 0) {
				AdjustaballPrefs.setLevelReached (levelReached);
			}
			break;
		}
	}

	IEnumerator showYouWinText() {
		float f = 0;

		// Alpha rises by 0.005 per frame, about 200 frames or 3.3 s at 60 fps to full.
		while (f <= 1) {
			Color c = youWinText.GetComponent<Text> ().color;
			c.a = f;
			youWinText.GetComponent<Text> ().color = c;
			yield return null;
			f += 0.005f;
		}
	}

	void OnDestroy() {
		// Removes both event types using the id of the subscriber created in subscribeToEventers.
		EventerBus.Instance.RemoveSubscriber (EventerType.SegmentEnded, subscriber.Id);
		EventerBus.Instance.RemoveSubscriber (EventerType.ExplodeBall, subscriber.Id);
	}

}
