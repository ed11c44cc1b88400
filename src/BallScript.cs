/*
 * Drives the player's ball. It grows while the screen is touched or the mouse is held and shrinks
 * otherwise, and it explodes when it reaches either size limit or hits an obstacle. Start loads
 * tuning values from the InGameParameters table, measures the screen and sprite, and subscribes to
 * RequestToExplode on the event bus. Each Update changes ballSize, then scaleBall turns that into
 * a transform scale and scaleBallSpeed nudges ballSpeed toward a target that falls as the ball
 * grows. explode hides the ball, fires ExplodeBall and schedules endGame, which reloads the main
 * menu and runs its game-over animations and the skip-level offer.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

/// <summary>
/// Besides running from Update, HandleEventer receives RequestToExplode from the EventerBus, so
/// other objects can destroy the ball through the bus.
/// </summary>
public class BallScript : EventerHandler {

    /// <summary>
    /// Only one of the two systems plays per explosion, chosen in explode by whether the ball was
    /// under 20 percent of its size range.
    /// </summary>
    public ParticleSystem particleSystemBig;
    public ParticleSystem particleSystemSmall;

    /// <summary>
    /// Sizes are percentages of the world screen width (see scaleBall). These values are only
    /// defaults, because initBallProperties can overwrite them with database values before the
    /// first scale.
    /// </summary>
    public int ballMaxSize = 35;
    public int ballMinSize = 2;
    public float ballSize = 20;
    /// <summary>
    /// Per-frame size step in hundredths. 60 adds or removes 0.6 size units a frame away from the
    /// minimum, and less inside the slow bands near it.
    /// </summary>
    public int ballSizeChangeRate = 60;

    /// <summary>
    /// ballSpeed is pulled toward a value between these two, from max speed at the smallest size
    /// down to min speed at the largest (see BallSpeedWannabe).
    /// </summary>
    public float ballMinSpeed = 10;
    public float ballMaxSpeed = 100;
    public float ballSpeed = 50;

    private Color ballColorBlack = Color.black;

    /// <summary>
    /// Stays true until the first touch or click; while it is true, Update does nothing but hold
    /// ballSpeed at 0.
    /// </summary>
    private bool showGoScreen = true;

    /// <summary>
    /// When set, explode returns at once, so at a size limit the ball just stays clamped there
    /// every frame.
    /// </summary>
    public bool doNotExplode = false;

    private float worldScreenWidth;
    private float worldScreenHeight;
    /// <summary>
    /// World-space width of the circle sprite, read once in Start; scaleBall divides by it, so it
    /// must be measured before the first scaleBall call.
    /// </summary>
    private float ballWidth;
    private Transform ballCircTransform;
    EventerBus eventerBus;
    private SpriteRenderer ballCircSpriteRenderer;
    private GameObject mainMenuUI;
    private GameObject levelRed;
    private GameObject levelBlue;
    /// <summary>
    /// A single Eventer instance, built once in Start and reused for every segment end.
    /// </summary>
    private Eventer segmentEndedEvent;
    private AdsManager adsManager;
    public GameObject SkipLevelButton;
    private SoundsManagerScript soundManagerScript;

    // Use this for initialization
    void Start () {

        // Must run first, because the size and speed values it loads are used by the scaleBall and
        // scaleBallSpeed calls below.
        initBallProperties();

        worldScreenHeight = Camera.main.orthographicSize * 2;
        // Orthographic height is twice orthographicSize, and width follows from the pixel aspect
        // ratio. For example, size 5 on a 1920x1080 screen gives 10 by about 17.78 world units.
        worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;

        ballCircTransform = transform.FindChild("circ");

        ballWidth = ballCircTransform.GetComponent<Renderer>().bounds.size.x;

        // Applies the loaded ballSize right away, so the ball starts at its configured share of
        // the screen width.
        scaleBall();
        scaleBallSpeed();

        eventerBus = EventerBus.Instance;

        ballCircSpriteRenderer = ballCircTransform.GetComponent<SpriteRenderer>();

        mainMenuUI = GameObject.FindGameObjectWithTag("MainMenuUI");

        levelRed = GameObject.FindGameObjectWithTag("LevelRed");
        levelBlue = GameObject.FindGameObjectWithTag("LevelBlue");

        segmentEndedEvent = new Eventer(EventerType.SegmentEnded);

        subscribeToBallExplodeEvent();

        adsManager = GameObject.FindGameObjectWithTag("AdsManager").GetComponent<AdsManager>();

        soundManagerScript = GameObject.FindGameObjectWithTag("SoundManager").GetComponent<SoundsManagerScript>();

        
    }

    void subscribeToBallExplodeEvent()
    {
        EventerType[] eventers = new EventerType[1];
        eventers[0] = EventerType.RequestToExplode;

        EventerSubscriber eSubscriber = new EventerSubscriber();
        eSubscriber.EventerTypes = eventers;
        eSubscriber.Handler = this;

        EventerBus.Instance.AddSubscriber(eSubscriber);
    }

    void initBallProperties()
    {
        //extract data from db and update initial ball behavior accordingly :
        SQLFormater form = new SQLFormater("InGameParameters");
        // Rows are matched by name; unknown names are ignored and missing ones keep their default
        // values. Floats parse with the invariant culture, so "0.5" works on any device locale,
        // but the int fields parse with the current culture. A value that fails to parse throws
        // and stops the rest of Start.
        DataTable table = DAL.Select(form);

        foreach (DataRow tableRow in table.Rows)
        {
            string paramName = tableRow["name"].ToString();
            string paramVal = tableRow["value"].ToString();

            switch (paramName)
            {
                case "ballMinSize":
                    ballMinSize = int.Parse(paramVal);
                    break;
                case "ballMaxSize":
                    ballMaxSize = int.Parse(paramVal);
                    break;
                case "ballSize":
                    ballSize = float.Parse(paramVal, CultureInfo.InvariantCulture);
                    break;
                case "ballSizeChangeRate":
                    ballSizeChangeRate = int.Parse(paramVal);
                    break;
                case "ballMinSpeed":
                    ballMinSpeed = float.Parse(paramVal, CultureInfo.InvariantCulture);
                    break;
                case "ballMaxSpeed":
                    ballMaxSpeed = float.Parse(paramVal, CultureInfo.InvariantCulture);
                    break;
                case "ballSpeed":
                    ballSpeed = float.Parse(paramVal, CultureInfo.InvariantCulture);
                    break;
            }
        }
    }
	
	// Update is called once per frame
	void Update () {

        //handle in gameover screen:
        if (handleGoScreen())
        {
            // The first touch turns the go screen off and returns false in the same frame, so that
            // touch already starts growing the ball.
            return;
        }

        // Holding grows the ball and releasing shrinks it. Reaching ballMaxSize or ballMinSize is
        // fatal either way.
        if ((Input.touchCount > 0) || Input.GetMouseButton(0))
        {
            handleBallColor();

            if (ballSize < ballMaxSize)
            {
                float onePercent = (ballMaxSize - ballMinSize) / 100f;

                // Position within the size range as a percentage. With defaults 2 to 35,
                // onePercent is 0.33, so a size of 5 gives about 9.09 percent.
                float curBallPercent = (ballSize - ballMinSize) / onePercent;

                // The growth step is slowed only near the minimum. At 9.09 percent the 5 to 10
                // band adds 60/2.5/100 = 0.24 a frame, and at 20 percent or more the full 0.6 is
                // added.
                if (curBallPercent < 20 && curBallPercent >= 15)
                {
                    ballSize += ((ballSizeChangeRate / 1.5f) / 100f);
                }
                else
                    if (curBallPercent < 15 && curBallPercent >= 10)
                    {
                        ballSize += ((ballSizeChangeRate / 2f) / 100f);
                    }
                else
                    if (curBallPercent < 10 && curBallPercent >= 5)
                    {
                        ballSize += ((ballSizeChangeRate / 2.5f) / 100f);
                    }
                else
                    if (curBallPercent < 5)
                    {
                        ballSize += ((ballSizeChangeRate / 3f) / 100f);
                    }
                else
                {
                    ballSize += (ballSizeChangeRate / 100f);
                }

                scaleBall();

                scaleBallSpeed();
            }

            if (ballSize >= ballMaxSize)
            {
                // Clamping before explode keeps the size exactly at the limit when doNotExplode
                // stops the explosion.
                ballSize = ballMaxSize;
                explode();
            }
        }
        else
        {
            handleBallColor();

            if (ballSize > ballMinSize)
            {
                float onePercent = (ballMaxSize - ballMinSize) / 100f;

                float curBallPercent = (ballSize - ballMinSize) / onePercent;

                // These bands mirror the growth bands but use slightly larger divisors under 10
                // percent, so near the minimum the ball shrinks slower than it grows. At 9.09
                // percent it shrinks by 60/2.7/100 ≈ 0.222.
                if (curBallPercent < 20 && curBallPercent >= 15)
                {
                    ballSize -= ((ballSizeChangeRate / 1.5f) / 100f);
                }
                else
                if (curBallPercent < 15 && curBallPercent >= 10)
                {
                    ballSize -= ((ballSizeChangeRate / 2f) / 100f);
                }
                else
                if (curBallPercent < 10 && curBallPercent >= 5)
                {
                    ballSize -= ((ballSizeChangeRate / 2.7f) / 100f);
                }
                else
                if (curBallPercent < 5)
                {
                    ballSize -= ((ballSizeChangeRate / 3.3f ) / 100f);
                }
                else
                {
                    ballSize -= (ballSizeChangeRate / 100f);
                }

                scaleBall();

                scaleBallSpeed();
            }

            if (ballSize <= ballMinSize)
            {
                ballSize = ballMinSize;
                explode();
            }
        }
	}

    /// <summary>
    /// Only the red channel is changed, and green, blue and alpha are kept from the current sprite
    /// color unless the ball falls in the middle zone and is reset to black. The tests near the
    /// maximum run first. With defaults 2 to 35, sizes above 29 are fully red, each step down
    /// lowers red by 0.1, and sizes above 18 get 0.1. Near the minimum, sizes below 8 are fully red
    /// and sizes below 19 get 0.1. Everything else is black.
    /// </summary>
    void handleBallColor()
    {
        Color curBallColor = ballCircSpriteRenderer.color;

        if (ballSize > ballMaxSize - 6)
            curBallColor.r = 1;
        else if (ballSize > ballMaxSize - 7)
            curBallColor.r = 0.9f;
        else if (ballSize > ballMaxSize - 8)
            curBallColor.r = 0.8f;
        else if (ballSize > ballMaxSize - 9)
            curBallColor.r = 0.7f;
        else if (ballSize > ballMaxSize - 10)
            curBallColor.r = 0.6f;
        else if (ballSize > ballMaxSize - 11)
            curBallColor.r = 0.5f;
        else if (ballSize > ballMaxSize - 12)
            curBallColor.r = 0.4f;
        else if (ballSize > ballMaxSize - 13)
            curBallColor.r = 0.3f;
        else if (ballSize > ballMaxSize - 14)
            curBallColor.r = 0.2f;
        else if (ballSize > ballMaxSize - 17)
            curBallColor.r = 0.1f;
        else if (ballSize < ballMinSize + 6)
            curBallColor.r = 1;
        else if (ballSize < ballMinSize + 7)
            curBallColor.r = 0.9f;
        else if (ballSize < ballMinSize + 8)
            curBallColor.r = 0.8f;
        else if (ballSize < ballMinSize + 9)
            curBallColor.r = 0.7f;
        else if (ballSize < ballMinSize + 10)
            curBallColor.r = 0.6f;
        else if (ballSize < ballMinSize + 11)
            curBallColor.r = 0.5f;
        else if (ballSize < ballMinSize + 12)
            curBallColor.r = 0.4f;
        else if (ballSize < ballMinSize + 13)
            curBallColor.r = 0.3f;
        else if (ballSize < ballMinSize + 14)
            curBallColor.r = 0.2f;
        else if (ballSize < ballMinSize + 17)
            curBallColor.r = 0.1f;
        else
        {
            curBallColor = ballColorBlack;
        }

        ballCircSpriteRenderer.color = curBallColor;
    }

    private bool handleGoScreen()
    {
        if (showGoScreen)
        {
            if ((Input.touchCount > 0) || Input.GetMouseButton(0))
            {
                showGoScreen = false;

                ballSpeed = ballMinSpeed;

                // Finds the object by tag at the moment of the first touch, so that object must
                // still be active then.
                GameObject.FindGameObjectWithTag("GoText").SetActive(false);
            }
            else
            {
                ballSpeed = 0;
            }
        }

        return showGoScreen;
    }

    void vibrateBall()
    {
        // Measures the position in the size range and mirrors values above 50 percent, so both
        // ends count as their distance from the nearest limit. Within 20 of a limit, x swings as a
        // sine of time times curVibrationUnit; otherwise x is set to 0.
        float onePercent = (ballMaxSize - ballMinSize) / 100f;

        float curBallPercent = (ballSize - ballMinSize) / onePercent;

        int curVibrationUnit = 0;

        if (curBallPercent > 80)
        {
            curVibrationUnit = 10;
        }
        else if (curBallPercent > 85)
        {
            curVibrationUnit = 14;
        }
        else if (curBallPercent > 90)
        {
            curVibrationUnit = 18;
        }
        else if (curBallPercent > 95)
        {
            curVibrationUnit = 22;
        }

        //want to jump one time and stay to limit
        if (curBallPercent > 50)
        {
            curBallPercent = 100 - curBallPercent;
        }

        Vector3 vec = transform.position;

        if (curBallPercent <= 20)
        {
            vec.x = Mathf.Sin(Time.time * 70) * curVibrationUnit;
        }
        else
        {
            vec.x = 0;
        }

        transform.position = vec;
    }

    void scaleBall()
    {
        // Scale is the screen width divided by the sprite's measured width, times ballSize
        // percent. For example, a width of 10, a sprite of 2 and ballSize 20 give a scale of 1, so
        // the sprite spans 2 units, or 20 percent of the screen.
        float ballTransX = (worldScreenWidth) / ballWidth * ballSize / 100;

        transform.localScale = new Vector3(ballTransX,
                                              ballTransX,
                                              1);
    }

    void scaleBallSpeed()
    {
        float onePercent = (ballMaxSpeed - ballMinSpeed) / 100f;

        float ballSpeedPossible = BallSpeedWannabe();
        // The distance to the target is expressed in percent of the speed range, so the step bands
        // in getSpeedChangeFactor do not depend on the actual speed values.
        float distanceToWannabe = (ballSpeedPossible - ballSpeed) / onePercent;

        float changeFactor = getSpeedChangeFactor(distanceToWannabe); 

        float newSpeedChangeRate = onePercent * changeFactor;

        // Moves ballSpeed by factor percent of the range each call. For example, from 10 toward a
        // target of 50.9 with defaults, the distance is about 45 percent, so the factor is 50 and
        // the speed jumps by 45 to 55. The next step is then -0.0045, which is why a large factor
        // can carry the speed past the target.
        ballSpeed += newSpeedChangeRate;
    }

    /// <summary>
    /// Performs the same one-step approach toward BallSpeedWannabe as scaleBallSpeed.
    /// </summary>
    void ballSpeedGetReal()
    {
        float onePercent = (ballMaxSpeed - ballMinSpeed) / 100f;

        float ballSpeedPossible = BallSpeedWannabe();
        float distanceToWannabe = (ballSpeedPossible - ballSpeed) / onePercent;
        
        float changeFactor = getSpeedChangeFactor(distanceToWannabe);

        float newSpeed = onePercent * changeFactor;

        ballSpeed += newSpeed;
    }


    float BallSpeedWannabe()
    {
        float ballSizeBoundary = ballMaxSize - ballMinSize;
        
        //dont want to divide by zero if for some reason ballSizeBoundary == 0
        if(ballSizeBoundary == 0)
        {
            ballSizeBoundary = 1;
        }

        // This is a fraction from 0 to 1, not a percentage. With defaults, size 20 gives 18/33 ≈
        // 0.545, so the target is 100 - 90*0.545 ≈ 50.9.
        float curBallPercent = (ballSize - ballMinSize) / ballSizeBoundary;
        float speedBoundary = ballMaxSpeed - ballMinSpeed;
        return ballMaxSpeed - (speedBoundary * curBallPercent);
    }

    float getSpeedChangeFactor(float distanceToWannabe) 
    {
        bool minusBefore = false;
        
        // The bands are chosen on the magnitude and the sign is restored at the end. A distance of
        // exactly 0 counts as positive, so it still returns 0.005 and the speed keeps creeping up
        // slightly.
        if (distanceToWannabe < 0)
        {
            minusBefore = true;
            distanceToWannabe = distanceToWannabe * -1;
        }

        float resultSpeedChangerFactor;

        // The factor rises steeply with distance, from 0.005 under 5 percent to 50 at 18 percent
        // or more, so small gaps close gently and large gaps close in one jump.
        if (distanceToWannabe < 5)
        {
            resultSpeedChangerFactor = 0.005f;
        }
        else if(distanceToWannabe < 10)
        {
            resultSpeedChangerFactor = 0.01f;
        }
        else if (distanceToWannabe < 12)
        {
            resultSpeedChangerFactor = 0.06f;
        }
        else if (distanceToWannabe < 14)
        {
            resultSpeedChangerFactor = 0.5f;
        }
        else if (distanceToWannabe < 16)
        {
            resultSpeedChangerFactor = 2f;
        }
        else if (distanceToWannabe < 18)
        {
            resultSpeedChangerFactor = 10;
        }
        else
        {
            resultSpeedChangerFactor = 50;
        }

        return minusBefore ? resultSpeedChangerFactor * -1 : resultSpeedChangerFactor;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "EndSegment")
        {
            // This check is independent of the obstacle check below, so a collider tagged
            // EndSegment ends a segment without exploding the ball.
            eventerBus.FireEventer(segmentEndedEvent);
        }
        if (other.tag == "LaserStick" || other.tag == "Diamond" || other.tag == "Line" || other.tag == "Razor" || 
            other.tag == "Razor1" || other.tag == "Razor2" || other.tag == "Square" || other.tag == "Triangle1" || 
            other.tag == "Triangle2" || other.tag == "Wall")
            {
                explode();
        } 
    }

    public float getBallSpeed()
    {
        // This returns 0 while the go screen is showing, because handleGoScreen holds the speed
        // there.
        return ballSpeed;
    }

    void explode()
    {
        if (doNotExplode) {
            return;
        }
        
        // Set before anything else so other scripts can see the game is over while the explosion
        // plays.
        MainScript.buttonDisabled = true;

        EventerBus.Instance.FireEventer(new Eventer(EventerType.ExplodeBall));

        FlurryAnalytics.Instance().LogEvent("Failed " + Modes.name() + " Level " + AdjustaballPrefs.getLevelReached());
        float onePercent = (ballMaxSize - ballMinSize) / 100f;

        float curBallPercent = (ballSize - ballMinSize) / onePercent;

        // Explosions under 20 percent of the size range use the small particle system and sound;
        // all others use the big ones.
        if (curBallPercent < 20)
        {
            particleSystemSmall.Play();
            soundManagerScript.PlaySmallExplosion();
        }
        else
        {
            particleSystemBig.Play();
            soundManagerScript.PlayBigExplosion();
        }

        // Deactivating the object stops Update and collisions, so explode is not reached again
        // from this object.
        gameObject.SetActive(false);

        // Scheduled by method name, so renaming endGame breaks this call without a compile error.
        Invoke("endGame", 1.5f);
    }

    void endGame()
    {
        RateUs.EndOfGameTriggerRateUs("https://play.google.com/store/apps/details?id=com.vellafen.android.adjustaball");

        MainMenuGameOverManagerScript.endGame();

        // The menu canvas, animator triggers and level text are set up after the scene load call,
        // using the mainMenuUI and level objects found in Start.
        Application.LoadLevel("MainMenu");

        handleLevelText();

        //instead of disabling the whole menu and enabling it every gameover i only disable/enable the canvas
        mainMenuUI.GetComponent<Canvas>().enabled = true;

        mainMenuUI.GetComponent<Animator>().SetTrigger("OnGameOver");
        // SkipLevel is cleared first so a trigger left from an earlier game over does not show the
        // skip option again.
        mainMenuUI.GetComponent<Animator>().ResetTrigger("SkipLevel");


        if (showSkipLevel())
        {
            mainMenuUI.GetComponent<Animator>().SetTrigger("SkipLevel");
            StartGameOverSmallObjectsAnim();
            // startPlayButtonAnim is invoked by name after 0.8 s, so its name must match exactly.
            Invoke("startPlayButtonAnim", 0.8f);
        }

        //anim state has Any State -> OnGameOverIdle for this trigger:
        mainMenuUI.GetComponent<Animator>().ResetTrigger("GameOverPlayButtonClicked");
    }

    void handleLevelText()
    {
        int curLevel = AdjustaballPrefs.getLevelReached();

        //number to print is the adjusted level.
        string newText = curLevel.ToString();
        switch (AdjustaballPrefs.getMode())
        {
            case Modes.MODE_EXPERT:
                // Integer division rounds down, so level 7 shows 3 in expert mode and level 9
                // shows 0 in god mode.
                newText = (curLevel / 2).ToString();
                break;
            case Modes.MODE_IMPOSSIBLE:
                newText = (curLevel / 4).ToString();
                break;
            case Modes.MODE_GOD:
                newText = (curLevel / 10).ToString();
                break;
        }

        levelRed.GetComponent<Text>().text = newText;
        levelBlue.GetComponent<Text>().text = newText;
    }

    //if the ad isn't available always set active to false for the skip level button:
    private bool showSkipLevel()
    {
        if (AdjustaballPrefs.getFirstTimeSkip())
        {
            //means that the user hasnt gone through the 3x counter with failures yet.
            int numOfGameFails = AdjustaballPrefs.getNumOfGamesFailed();
            // The counter is kept in prefs, so it carries across sessions. Stored values of 0 and
            // 1 become 1 and 2 and return false; from the third failure on, the check falls
            // through to ad availability.
            numOfGameFails++;
            AdjustaballPrefs.setNumOfGamesFailed(numOfGameFails);
            if (numOfGameFails < 3)
            {
                //show skip level = false
                return false;
            }
            AdjustaballPrefs.setFirstTimeSkip(true);
        }

        if (!adsManager.IsRewardedVideoAvailable())
        {
            return false;
        }

        //means that if we got this far we want to make skipLevelButton visible

        SkipLevelButton.GetComponent<Image>().enabled = true;
        // Enabling the button's Image here is what makes it visible; nothing in this class turns
        // it off again.
        return true;
    }

    public override void HandleEventer(Eventer eventer)
    {
        // The argument is ignored, because the only subscribed type is RequestToExplode.
        explode();
    }

    private void StartGameOverSmallObjectsAnim()
    {
        GameObject smallCircle = GameObject.FindGameObjectWithTag("SmallCircleSkipLevel");
        GameObject smallCube = GameObject.FindGameObjectWithTag("SmallCubeSkipLevel");

        smallCircle.GetComponent<Animator>().ResetTrigger("SmallCircleSkipLevelAnimStop");
        // The Stop trigger is reset before Start is set so a leftover Stop cannot cancel the new
        // animation at once.
        smallCircle.GetComponent<Animator>().SetTrigger("SmallCircleSkipLevelAnimStart");

        smallCube.GetComponent<Animator>().ResetTrigger("SmallCubeSkipLevelAnimStop");
        smallCube.GetComponent<Animator>().SetTrigger("SmallCubeSkipLevelAnimStart");
    }
}
