/*
 * Controls one obstacle in a 2D scene viewed through an orthographic camera, as it scrolls
 * downward. startInitialization reads the object's tag to pick its kind: wall, razor, laser,
 * orbit, end segment or plain. It then sizes and places the obstacle relative to the visible world
 * width. Update then moves it down at the ball's speed, slides it sideways, swings its rotation
 * between two angles and switches laser beams on and off. Sideways travel is bounded by two thin
 * collider objects created at screen-relative x positions; move keeps them level with the
 * obstacle, and the trigger callbacks reverse direction on them. The kind flags stay false until
 * startInitialization runs, so before that Update treats the object as a plain obstacle.
 */
using UnityEngine;

public class ObstacleBehaviour : MonoBehaviour {
    /// <summary>
    /// rotate multiplies the direction by -1, so clockwise (1) lowers the z angle each frame and
    /// counterclockwise raises it.
    /// </summary>
    public const int ROTATION_CLOCKWISE = 1;
    public const int ROTATION_COUNTERCLOCKWISE = -1;
    /// <summary>
    /// moveX subtracts direction × speed from x, so RIGHT (-1) increases x and LEFT (1) decreases
    /// it.
    /// </summary>
    public const int X_MOVEMENT_DIRECTION_RIGHT = -1;
    public const int X_MOVEMENT_DIRECTION_LEFT = 1;

    /// <summary>
    /// Compared with transform.tag in startInitialization to set the kind flags; BALL_TAG is used
    /// to find the ball.
    /// </summary>
    private const string BALL_TAG = "Ball";
    private const string WALL_TAG = "Wall";
    private const string LASER_TAG = "Laser";
    private const string RAZOR_TAG = "Razor";
    private const string ORBIT_TAG = "Orbit";
    private const string SQUARE_TAG = "Square";
    private const string END_SEGMENT_TAG = "EndSegment";


    [Header ("Initialization")]
    public float obstacleSize = 50f;
    /// <summary>
    /// World units per second downward; Update overwrites it every frame with the ball's speed once
    /// a BallScript is found.
    /// </summary>
    public float speed = 100f;
    public float startAngle = 0f;
    /// <summary>
    /// startInitialization adds orthographicSize × (aspect × yPosition / 50 + 1) to y; with size 5,
    /// aspect 0.5 and yPosition 20 that is 5 × 1.2 = 6 units.
    /// </summary>
    public float yPosition = 0f;

    [Header ("Rotation")]
    public bool hasRotation;
    /// <summary>
    /// Degrees; startInitialization maps negative limits into 0–360, so -90 becomes 270, matching
    /// the range eulerAngles.z reports.
    /// </summary>
    public int rotationFromAngle = 0;
    public int rotationToAngle = 180;
    public int rotationDirection = ROTATION_CLOCKWISE;
    public int rotationSpeed = 50;
    public bool rotationRepeat = true;

    [Header ("Alignments")]
    public bool alignRight;
    /// <summary>
    /// Percent of the viewport width; 0 places the obstacle flush with the screen edge using its
    /// scaled half width, any other value places its centre at that point.
    /// </summary>
    public int distanceFromRight = 0;
    public bool alignLeft;
    public int distanceFromLeft = 0;
    public bool upsideDown;

    [Header ("X Movement")]
    public bool xMovement = false;
    /// <summary>
    /// Percentages of the visible width, used both for the start position and for the x of the two
    /// bounding colliders.
    /// </summary>
    public int xMovementFrom = 0;
    public int xMovementTo = 50;
    public int xMovementDirection = X_MOVEMENT_DIRECTION_LEFT;
    public int xMovementSpeed = 100;
    public bool xMovementRepeat = true;

    [Header ("Laser Settings")]
    public int laserLightSpeed = 100;
    /// <summary>
    /// Seconds the light waits after wrapping back before it starts moving again.
    /// </summary>
    public float laserLightCycleDelay = 1f;
    public float laserStickGlowSpeed = 1f;
    /// <summary>
    /// Seconds the laser stick stays active and inactive in laserOnOffHandler.
    /// </summary>
    public float laserOnTime = 1f;
    public float laserOffTime = 1f;

    [Header ("Orbit Settings")]
    public int orbitDiameter = 50;

    [Header ("Wall Settings")]
    public int numOfSquares = 1;

    /// <summary>
    /// Visible area in world units, computed in initObstacle and read by sizing, laser and collider
    /// placement code.
    /// </summary>
    private float worldScreenWidth;
    private float worldScreenHeight;
    private float obstacleWidth;
    /// <summary>
    /// Makes only the first rotationPassedLimit call of this component return false;
    /// startInitialization does not set it back.
    /// </summary>
    private bool firstLimitsCheck = true;
    private GameObject yColliderFrom;
    private GameObject yColliderTo;
    /// <summary>
    /// Random suffix that keeps the collider names apart between obstacles, since the trigger
    /// callbacks match colliders by name.
    /// </summary>
    private int yColliderUniqueId;
    private bool yCollidersInstantiated = false;
    /// <summary>
    /// Set when the obstacle enters the "to" collider; OnTriggerExit2D ignores the "from" collider
    /// until then, and for 0.001 seconds after it.
    /// </summary>
    private bool yColliderToReached = false;
    private float yColliderToReachedTime = 0f;
    private float laserLightCycleStartTime;
    private float laserLastChangeTime;
    /// <summary>
    /// Sign of the per-frame change of the laser stick's y scale, flipped at 1 and 2.
    /// </summary>
    private int laserStickGlowDirection = 1;

    private BallScript ballScript;

    private bool isWall = false;
    private bool isRazor = false;
    private bool isLaser = false;
    private bool isOrbit = false;
    private bool isEndSegment = false;

    // Razor params
    private Transform razorFront;
    private Transform razorBack;

    // Orbit params
    private Transform orbitRazor1;
    private Transform orbitRazor2;
    private Transform orbitRazorFront1;
    private Transform orbitRazorBack1;
    private Transform orbitRazorFront2;
    private Transform orbitRazorBack2;
    private float orbitRadius;

    // Laser params
    private Transform laserEnd1;
    private Transform laserEnd2;
    private Transform laserStick;
    private Transform laserLight;
    private float laserStickWidth;

    /// <summary>
    /// rotationDirection as captured at initialization; rotationPassedLimit swaps the limits when
    /// it is counterclockwise, and continueRotation compares against it.
    /// </summary>
    private int startRotationDirection;

    // Wall params
    private Transform wallPart;

    /// <summary>
    /// Clearing the flag lets the next initialization create new colliders; Unity objects compare
    /// equal to null once destroyed, which stops move from updating them.
    /// </summary>
    void OnDisable() {
        yCollidersInstantiated = false;
        if (yColliderFrom != null) {
            Destroy(yColliderFrom);
        }
        if (yColliderTo) {
            Destroy(yColliderTo);
        }
    }

    /// <summary>
    /// Runs resetObstacle before the tag checks, so the undo uses the flags and child transforms
    /// from the previous initialization; the flags are only ever set to true.
    /// </summary>
    public void startInitialization() {
        resetObstacle();
        if (ballScript == null) {
            GameObject ballObj = GameObject.FindGameObjectWithTag(BALL_TAG);
            if (ballObj != null) {
                ballScript = ballObj.GetComponent<BallScript>();
            }
        }
        

        // Only squares with sideways movement start their audio here; lasers play and stop theirs
        // in laserOnOffHandler.
        if (transform.tag == ObstacleBehaviour.SQUARE_TAG && xMovement) {
            GetComponent<AudioSource>().Play();
        }
        if (transform.tag == ObstacleBehaviour.WALL_TAG) {
            isWall = true;
        }
        if (transform.tag == ObstacleBehaviour.RAZOR_TAG) {
            isRazor = true;
        }
        if (transform.tag == ObstacleBehaviour.LASER_TAG) {
            isLaser = true;
        }
        if (transform.tag == ObstacleBehaviour.ORBIT_TAG) {
            isOrbit = true;
        }
        if (transform.tag == ObstacleBehaviour.END_SEGMENT_TAG) {
            isEndSegment = true;
        }

        initObstacle();

        // Example: -45 becomes 315, which is how eulerAngles.z reports that angle.
        rotationFromAngle = rotationFromAngle >= 0 ? rotationFromAngle : 360 + rotationFromAngle;
        rotationToAngle = rotationToAngle >= 0 ? rotationToAngle : 360 + rotationToAngle;

        // Starts the laser on/off timer so the beam stays on for laserOnTime after initialization.
        laserLastChangeTime = Time.realtimeSinceStartup;

        // Vertical placement comes last because initLaser adds its own y offset and the alignment
        // methods set only x.
        Vector3 pos = transform.position;
        pos.y += Camera.main.orthographicSize * (Camera.main.aspect * yPosition / 50f + 1);
        transform.position = pos;
    }

    /// <summary>
    /// Turns the obstacle back to angle 0 through the same per-kind rotator, then clears position,
    /// rotation and scale, so initObstacle measures unrotated, unscaled bounds.
    /// </summary>
    private void resetObstacle() {
        if (isRazor) {
            rotateRazor(0f);
        }
        else if(isLaser) {
            rotateLaser(0f);
        }
        else if(isOrbit) {
            rotateOrbit(0f);
        }
        else {
            rotateDefault(0f);
        }

        transform.position = Vector3.zero;
        transform.rotation = Quaternion.identity;

        // Orbit razors are pulled back to world x 0 before scaleObstacle pushes them out by
        // orbitRadius again.
        if (isOrbit) {
            orbitRazor1.localScale = Vector3.one;
            orbitRazor2.localScale = Vector3.one;

            Vector3 pos1 = orbitRazor1.position;
            Vector3 pos2 = orbitRazor2.position;
            pos1.x = 0f;
            pos2.x = 0f;

            orbitRazor1.position = pos1;
            orbitRazor2.position = pos2;
        }
        else if (isLaser) {
            laserEnd1.localScale = Vector3.one;
            laserEnd2.localScale = Vector3.one;
            laserLight.localScale = Vector3.one;
            laserStick.localScale = Vector3.one;

            laserEnd1.position = Vector3.zero;
            laserEnd2.position = Vector3.zero;
            
            // Undoes a hidden state left by laserOnOffHandler so the beam starts visible.
            laserStick.gameObject.SetActive(true);
        }
        else {
            transform.localScale = Vector3.one;
        }
    }

    // Update is called once per frame
    void Update () {
        // Keeps the obstacle's fall rate in step with the ball.
        if (ballScript != null) {
            speed = ballScript.getBallSpeed();
        }
        // Order of per-frame work: vertical scroll (with laser light and glow), sideways slide,
        // rotation, then laser on/off timing.
        move();
        moveX();
        rotate();
        laserOnOffHandler();
    }

    /// <summary>
    /// End segments return before any sizing, so they keep unit scale and no alignment or movement
    /// setup.
    /// </summary>
    protected void initObstacle() {
        if (isEndSegment) {
            return;
        }
        // Example: orthographicSize 5 gives height 10, and on a 1080×1920 screen width = 10 / 1920
        // × 1080 = 5.625.
        worldScreenHeight = Camera.main.orthographicSize * 2;
        worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;
        
        if (isRazor) {
            razorFront = transform.FindChild("RazorFront");
            razorBack = transform.FindChild("RazorBack");
        }
        // Lasers span the full width and return here, skipping scaling, alignment, start angle and
        // sideways movement.
        if (isLaser) {
            laserEnd1 = transform.FindChild("LaserEnd1");
            laserEnd2 = transform.FindChild("LaserEnd2");
            laserStick = transform.FindChild("LaserStick");
            laserLight = transform.FindChild("LaserLight");
            initLaser();
            return;
        }
        if (isOrbit) {
            orbitRazor1 = transform.FindChild("Razor1");
            orbitRazor2 = transform.FindChild("Razor2");
            orbitRazorFront1 = orbitRazor1.FindChild("RazorFront");
            orbitRazorBack1 = orbitRazor1.FindChild("RazorBack");
            orbitRazorFront2 = orbitRazor2.FindChild("RazorFront");
            orbitRazorBack2 = orbitRazor2.FindChild("RazorBack");
        }
        if (isWall) {
            initWall();
        }

        startRotationDirection = rotationDirection;

        // Width is measured from the renderer that carries the shape for each kind, after
        // resetObstacle set scales to one.
        if (isRazor) {
            obstacleWidth = razorFront.GetComponent<Renderer>().bounds.size.x;
        }
        else if (isOrbit) {
            obstacleWidth = orbitRazorFront1.GetComponent<Renderer>().bounds.size.x;
        }
        else if (isWall) {
            obstacleWidth = wallPart.GetComponent<Renderer>().bounds.size.x;
        }
        else {
            obstacleWidth = GetComponent<Renderer>().bounds.size.x;
        }

        // Scaling comes before alignment because the alignment offsets use the scaled width;
        // alignObstacleRight runs before upsideDownObstacle, which reads alignRight.
        scaleObstacle();
        alignObstacleRight(false);
        alignObstacleLeft();
        upsideDownObstacle();
        if (hasRotation) {
            startAngle = rotationFromAngle;
        }
        setStartAngle();
        initXMovementPosition();
    }

    /// <summary>
    /// Puts the two laser ends at the left and right screen edges (world x ±width/2) and turns the
    /// beam to its start angle.
    /// </summary>
    private void initLaser() {
        laserLightCycleStartTime = Time.realtimeSinceStartup;
        startRotationDirection = rotationDirection;

        Vector3 pos = laserEnd1.position;
        pos.x = -worldScreenWidth / 2f;
        laserEnd1.position = pos; 
        pos = laserEnd2.position;
        pos.x = worldScreenWidth / 2f;
        laserEnd2.position = pos; 
        if (hasRotation) {
            startAngle = rotationFromAngle;
        }

        // Stick width is read before rotateLaser stretches it, so it serves as the unscaled length
        // in later scale ratios.
        laserStickWidth = laserStick.GetComponent<Renderer>().bounds.size.x;
        rotateLaser(startAngle);

        // calculate the delta y between rotated position and parent reversed rotated position.

        float ratio = worldScreenWidth / 2f * (Mathf.Tan(laserEnd1.eulerAngles.z * Mathf.Deg2Rad));
        // Raises the parent by |half width × tan(angle)|; rotateLaser puts the ends at ∓ that
        // amount, so the lower end sits at the parent's earlier height. At 45° with width 6 the
        // raise is 3.
        Vector3 laserEndPosition = transform.position;
        laserEndPosition.y += Mathf.Abs(ratio);
        transform.position = laserEndPosition;
    }


    /// <summary>
    /// Keeps only the WallPart child, then stacks clones upward and resizes the BoxCollider2D to
    /// cover the stack.
    /// </summary>
    private void initWall() {
        wallPart = transform.FindChild("WallPart");
        foreach (Transform part in transform) {
            if (part != wallPart) {
                Destroy(part.gameObject);
            }
        }

        float wallPartHeight = wallPart.GetComponent<Renderer>().bounds.size.y;
        // Example: part height 20 puts clone i = 2 at 2 × 20 − 2 × 5 = 30 above the first, so
        // neighbours overlap by 5.
        for (int i = 1; i < numOfSquares; i++) {
            Transform newWallPart = Instantiate(wallPart);
            newWallPart.parent = transform;

            Vector3 pos = newWallPart.position;
            pos.y += wallPartHeight * i - (i * 5); 
            newWallPart.position = pos;
        }
        BoxCollider2D boxCollider = gameObject.GetComponent<BoxCollider2D>();
        // A 1000-wide box reaches across the screen; with height 20 and 3 parts it is 60 tall with
        // offset 30 − 10 = 20, putting its bottom at the first part's bottom.
        boxCollider.size = new Vector2(1000f, wallPartHeight * numOfSquares);
        Vector2 offset = boxCollider.offset;
        offset.y = wallPartHeight * numOfSquares / 2f - (wallPartHeight / 2f);
        boxCollider.offset = offset;

    }

    /// <summary>
    /// Example: width 5.625, unscaled width 2.25 and obstacleSize 80 give 5.625 / 2.25 × 0.8 = 2, a
    /// scaled width of 4.5 (80% of the screen).
    /// </summary>
    protected void scaleObstacle() {
        if (isOrbit) {
            float orbitScale = worldScreenWidth / obstacleWidth * obstacleSize / 100f;
            orbitRazor1.localScale = new Vector3(orbitScale, orbitScale, 1f);
            orbitRazor2.localScale = new Vector3(orbitScale, orbitScale, 1f);
            Vector3 orbitPos1 = orbitRazor1.position;
            Vector3 orbitPos2 = orbitRazor2.position;
            // Half a scaled razor plus orbitDiameter/200 of the screen: razor width 2, scale 0.5,
            // screen 6, diameter 50 give 0.5 + 1.5 = 2.
            orbitRadius = (obstacleWidth / 2) * orbitScale + (worldScreenWidth * orbitDiameter / 200);
            orbitPos1.x -= orbitRadius;
            orbitPos2.x += orbitRadius;
            orbitRazor1.position = orbitPos1;
            orbitRazor2.position = orbitPos2;
        }
        else {
            //obstacleSize in %
            float obstacleScale = worldScreenWidth / obstacleWidth * obstacleSize / 100f;
            transform.localScale = new Vector3(obstacleScale, obstacleScale, 1f);
        }        
    }

    /// <summary>
    /// Offsets the current z angle (after any right-align or flip) by startAngle, subtracting it
    /// when upside down so the mirrored obstacle turns the mirrored way.
    /// </summary>
    public void setStartAngle() {
        float angle ;        
        if (upsideDown) {
            angle = transform.eulerAngles.z - startAngle;         
            
        } else {
            angle = transform.eulerAngles.z + startAngle;
        }
        rotateObstacle(angle);
    }

    /// <summary>
    /// Only x changes. With distanceFromLeft 20 the centre sits at 20% of the view width; at 0 the
    /// scaled half width (plus orbitRadius for orbits) is added so the edge touches the screen
    /// edge.
    /// </summary>
    public void alignObstacleLeft() {
         if (alignLeft) {
            Vector3 viewPortLeft = Camera.main.ViewportToWorldPoint(
                new Vector3(0f + (distanceFromLeft / 100f), 1f, 0f)
            );

            if (distanceFromLeft == 0) {
                if (isOrbit) {
                    viewPortLeft.x += obstacleWidth * orbitRazor1.localScale.x / 2f + orbitRadius;
                }
                else {
                    viewPortLeft.x += obstacleWidth * transform.localScale.x / 2f;
                }
            }
            Vector3 pos = transform.position;
            pos.x = viewPortLeft.x;
            transform.position = pos;
        }       
    }

    /// <summary>
    /// Mirror of alignObstacleLeft measured from the right; the first call also sets the facing
    /// rotation, while initXMovementPosition passes true to leave rotation alone.
    /// </summary>
    public void alignObstacleRight(bool secondCall = false) {
         if (alignRight) {
            Vector3 viewPortRight = Camera.main.ViewportToWorldPoint(
                new Vector3(1f - (distanceFromRight / 100f), 0f, 0f)
            );
            if (distanceFromRight == 0) {
                if (isOrbit) {
                    viewPortRight.x -= obstacleWidth * orbitRazor1.localScale.x / 2f + orbitRadius;
                }
                else {
                    viewPortRight.x -= obstacleWidth * transform.localScale.x / 2f;
                }
            }
            Vector3 pos = transform.position;
            pos.x = viewPortRight.x;
            transform.position = pos;
            if (!secondCall) {
                transform.rotation = new Quaternion(0f, 180f, 0f, 0f);
            }
        }      
    }

    public void upsideDownObstacle() {
        if (upsideDown) {
            Quaternion rotation = transform.rotation;
            //flip vertically
            if (alignRight) {
                rotation.z += 180f;            
            } else {
                rotation.x += 180f;
            }
            transform.rotation = rotation;
        }
    }

    /// <summary>
    /// Starts the obstacle one full scaled width beyond the flush position on its side, then moves
    /// it inward by xMovementFrom percent of the viewport.
    /// </summary>
    public void initXMovementPosition() {
        if (xMovement) {
            if (alignRight) {
                distanceFromRight = 0;
                alignObstacleRight(true);
                Vector3 pos1 = transform.position;
                pos1.x += obstacleWidth * transform.localScale.x;
                pos1 = Camera.main.WorldToViewportPoint(pos1);
                pos1.x -= xMovementFrom / 100f;
                pos1 = Camera.main.ViewportToWorldPoint(pos1);
                transform.position = pos1;
            }
            else {
                // Forces a flush left alignment through alignObstacleLeft and leaves alignLeft
                // false afterwards.
                alignLeft = true;
                distanceFromLeft = 0;
                alignObstacleLeft();   
                alignLeft = false;
                Vector3 pos1 = transform.position;
                pos1.x -= obstacleWidth * transform.localScale.x;
                pos1 = Camera.main.WorldToViewportPoint(pos1);
                pos1.x += xMovementFrom / 100f;
                pos1 = Camera.main.ViewportToWorldPoint(pos1);
                transform.position = pos1;
            }
            // For right-aligned obstacles the limits are swapped. Example: from 0, to 50 becomes
            // 50 > 0, giving LEFT (x decreasing, moving inward from the right); left-aligned 0 <
            // 50 gives RIGHT.
            int from = xMovementFrom;
            int to = xMovementTo;
            
            if (alignRight) {
                int temp = from;
                from = to;
                to = temp;
            }
            if (from > to ) {
                xMovementDirection = X_MOVEMENT_DIRECTION_LEFT;
            } else {
                xMovementDirection = X_MOVEMENT_DIRECTION_RIGHT;
            }
            // Equal limits turn sideways movement off and create no bounding colliders.
            if (xMovementFrom == xMovementTo) {
                xMovement = false;
            } else {
                instantiateYColliders();
            }
        }
    }

    /// <summary>
    /// Percentage p maps to world x (p/100 − 0.5) × width, with x 0 as the middle; right-aligned
    /// obstacles mirror that. Example: width 6, p = 25 gives -1.5 (left) or +1.5 (right).
    /// </summary>
    private void instantiateYColliders() {
        if (!yCollidersInstantiated) {
            yCollidersInstantiated = true;
            yColliderUniqueId = Random.Range(0, int.MaxValue);
            if (alignRight) {
                yColliderFrom = createYCollider(
                    "yColliderFrom_" + yColliderUniqueId,
                    new Vector3(worldScreenWidth / 200f * (100 - (xMovementFrom * 2)), 0f, 0f)
                );
                yColliderTo = createYCollider(
                    "yColliderTo_" + yColliderUniqueId,
                    new Vector3(worldScreenWidth / 200f * (100 - (xMovementTo * 2)), 0f, 0f)
                );
            } else {
                yColliderFrom = createYCollider(
                    "yColliderFrom_" + yColliderUniqueId,
                    new Vector3(worldScreenWidth / 200f * ((xMovementFrom*2) - 100), 0f, 0f)
                );
                yColliderTo = createYCollider(
                    "yColliderTo_" + yColliderUniqueId, 
                    new Vector3(worldScreenWidth / 200f * ((xMovementTo*2) - 100), 0f, 0f)
                );
            }
        }
    }

    /// <summary>
    /// Example: direction RIGHT (-1), speed 100, frame 0.02 s adds 2 to x.
    /// </summary>
    public void moveX() {
        if (xMovement) {
            Vector3 pos = transform.position;
            pos.x -= xMovementDirection * xMovementSpeed * Time.deltaTime;
            transform.position = pos;
        }
    }

    public void move() {
        float ydelta = speed * Time.deltaTime;
        Vector3 pos = transform.position;
        pos.y -= ydelta;
        transform.position = pos;

        // The bounding colliders follow the obstacle's y so they are always level with it.
        if (yColliderFrom != null) {
            Vector3 colliderPos = yColliderFrom.transform.position;
            colliderPos.y = pos.y;
            yColliderFrom.transform.position = colliderPos;
        }
        if (yColliderTo != null) {
            Vector3 colliderPos = yColliderTo.transform.position;
            colliderPos.y = pos.y;
            yColliderTo.transform.position = colliderPos;
        }

        // Move Light
        if (isLaser) {
            // After the delay the light is made opaque and moved along its own rotated x axis,
            // since Translate defaults to local space.
            if (Time.realtimeSinceStartup - laserLightCycleStartTime > laserLightCycleDelay) {
                Color alpha = laserLight.GetComponent<Renderer>().material.color;
                alpha.a = 1f;
                laserLight.GetComponent<Renderer>().material.color = alpha;
                laserLight.Translate(
                    Vector3.right * laserLightSpeed * 50f * Time.deltaTime
                );
            }
            // Once past the right edge the light is hidden, the delay restarts and it jumps back a
            // full screen width.
            if (laserLight.localPosition.x > worldScreenWidth / 2) {
                Color alpha = laserLight.GetComponent<Renderer>().material.color;
                alpha.a = 0f;
                laserLight.GetComponent<Renderer>().material.color = alpha;
                laserLightCycleStartTime = Time.realtimeSinceStartup;
                laserLight.Translate(
                    Vector3.left * worldScreenWidth
                );
            }

            // Glow up-down the glowing stick cylinder:
            Vector3 laserScale = laserStick.localScale;
            // The y scale swings between about 1 and 2; the checks run before the step, so it may
            // overshoot by one step.
            if (laserScale.y > 2f) {
                laserStickGlowDirection = -1;
            }
            if (laserScale.y < 1f) {
                laserStickGlowDirection = 1;
            }
            laserScale.y += laserStickGlowDirection * laserStickGlowSpeed * Time.deltaTime;
            laserStick.localScale = laserScale; 
        }
    }

    /// <summary>
    /// Moves the angle by −direction × speed × dt per frame (clockwise, speed 50, 0.02 s gives
    /// −1°), inverted when upside down. At a limit it either stops or reverses.
    /// </summary>
    public void rotate() {
        if (hasRotation) {
            float rotationAngle = rotationDirection * -1 * rotationSpeed * Time.deltaTime;
            if (upsideDown) {
                rotationAngle *= -1;
            }
            float currentAngle;
            // Reads the angle from the part each rotator turns, because razors and lasers rotate
            // children rather than the root.
            if (isRazor) {
                currentAngle = razorFront.eulerAngles.z;     
            } else if (isLaser) {
                currentAngle = laserEnd1.eulerAngles.z;                
            } else {
                currentAngle = transform.eulerAngles.z;
            }
            if (rotationPassedLimit(rotationFromAngle, rotationToAngle, currentAngle)) {
                if (!continueRotation()) {
                    hasRotation = false;
                } else {
                    rotationDirection *= -1;
                }
            } else {
                rotateObstacle(currentAngle + rotationAngle);
            }
        }
    }

    /// <summary>
    /// Each rotator takes an absolute target angle and turns by its difference from the current
    /// angle.
    /// </summary>
    private void rotateObstacle(float angle) {
        if (isRazor) {
            rotateRazor(angle);
        }
        else if(isLaser) {
            rotateLaser(angle);
        }
        else if(isOrbit) {
            rotateOrbit(angle);
        }
        else {
            rotateDefault(angle);
        }
    }

    /// <summary>
    /// Front and back blades turn by equal and opposite amounts; a difference such as 10 − 350 =
    /// −340 lands on the same orientation.
    /// </summary>
    private void rotateRazor(float angle) {
        float currentAngle = razorFront.eulerAngles.z;
        float deltaAngle = angle - currentAngle;
        Vector3 rotateBy = new Vector3(0, 0, deltaAngle);
        razorFront.Rotate(rotateBy);
        razorBack.Rotate(rotateBy * -1f);
    }

    /// <summary>
    /// Turns all laser parts, then rebuilds the beam geometry from the resulting angle.
    /// </summary>
    private void rotateLaser(float angle) {
        float currentAngle = laserEnd1.eulerAngles.z;
        float deltaAngle = angle - currentAngle;
        Vector3 rotateBy = new Vector3(0, 0, deltaAngle);

        laserEnd1.Rotate(rotateBy);
        laserEnd2.Rotate(rotateBy);
        laserStick.Rotate(rotateBy);
        laserLight.Rotate(rotateBy);

        // Example at 30° with width 6: the ends sit at ∓3 × tan 30 ≈ ∓1.73, and the stick is
        // stretched to 6 / cos 30 ≈ 6.93.
        currentAngle = laserEnd1.eulerAngles.z;

        // rotate: distance up/down that should be kept.
        float deltaYDelta = worldScreenWidth / 2f * (Mathf.Tan(currentAngle * Mathf.Deg2Rad));
        Vector3 posEnd1 = laserEnd1.localPosition;
        posEnd1.y = -deltaYDelta;
        laserEnd1.localPosition = posEnd1;
        Vector3 posEnd2 = laserEnd2.localPosition;
        posEnd2.y = deltaYDelta; 
        laserEnd2.localPosition = posEnd2;

        // calculate horizontal distance
        float targetWidth = worldScreenWidth / Mathf.Cos(currentAngle * Mathf.Deg2Rad);
        laserStick.localScale = new Vector3(targetWidth / laserStickWidth, 1.0f, 1.0f);
    }

    /// <summary>
    /// Rotates the whole orbit and each child by local amounts; since the children also ride the
    /// parent's turn, the front blades turn 2× delta and the back blades −delta in world terms.
    /// </summary>
    private void rotateOrbit(float angle) {
        float currentAngle = transform.eulerAngles.z;
        float deltaAngle = angle - currentAngle;
        Vector3 rotateBy = new Vector3(0, 0, deltaAngle);
        transform.Rotate(rotateBy);
        orbitRazorFront1.Rotate(rotateBy);
        orbitRazorBack1.Rotate(rotateBy * -2f);
        orbitRazorFront2.Rotate(rotateBy);
        orbitRazorBack2.Rotate(rotateBy * -2f);
    }

    private void rotateDefault(float angle) {
        float currentAngle = transform.eulerAngles.z;
        float deltaAngle = angle - currentAngle;
        Vector3 rotateBy = new Vector3(0, 0, deltaAngle);
        transform.Rotate(rotateBy);
    }

    /// <summary>
    /// True when the angle is strictly inside the (from, to) arc, which the obstacle must not
    /// enter. Example 0→180 clockwise: the angle falls 0, 359 … 181; at 179 it is snapped to 180
    /// and reversed; it then climbs through 359 and 0 until 1 snaps it to 0.
    /// </summary>
    private bool rotationPassedLimit(int fromAngle, int toAngle, float currentAngle) {
        if (firstLimitsCheck) {
            firstLimitsCheck = false;
            return false;
        }

        // Upside-down obstacles turn the mirrored way, so the angle is mirrored to 180 − a,
        // wrapped into 0–360, before the comparison.
        if (upsideDown) {
            currentAngle = 180f - currentAngle;
            currentAngle = currentAngle % 360;
            if (currentAngle < 0) {
                currentAngle = 360 + currentAngle;
            }
        }

    
        // Rounding to three decimals makes a snapped angle such as 180.0001 compare as 180, so it
        // is not counted as inside the open arc.
        currentAngle = float.Parse(currentAngle.ToString("F3"));
        
        int direction = rotationDirection;
        if (fromAngle == toAngle) {
            return false;
        }       
        // Counterclockwise starts sweep the other side, so the limits are swapped.
        if (startRotationDirection == ROTATION_COUNTERCLOCKWISE) {
            // swap
            int temp = fromAngle;
            fromAngle = toAngle;
            toAngle = temp;
        }
        // The limit the current direction heads toward; it is mirrored like the angle when upside
        // down.
        float cutOffFinal = (direction == ROTATION_CLOCKWISE) ? toAngle : fromAngle;
        if (upsideDown) {
            cutOffFinal = 180f - cutOffFinal;
            cutOffFinal = cutOffFinal % 360;
            if (cutOffFinal < 0) {
                cutOffFinal = 360 + cutOffFinal;
            }
        }
         
        // When from > to the arc wraps through 360, so the check uses "or".
        bool retVal = (fromAngle < toAngle) ? 
            currentAngle < toAngle && currentAngle > fromAngle : 
            currentAngle < toAngle || currentAngle > fromAngle;

        if (retVal) {
            rotateObstacle(cutOffFinal);
            return true;
        }
        return false;
    }

    /// <summary>
    /// With rotationRepeat off, the first limit reached (direction still the start direction) stops
    /// rotation; otherwise rotate reverses direction every time.
    /// </summary>
    private bool continueRotation() {
        if (!rotationRepeat && startRotationDirection == rotationDirection) {
            return false;
        }
        
        return true;
    }

    // For Lasers
    private void laserOnOffHandler() {
        if (!isLaser) {
            return;
        }
        if (laserStick.gameObject.activeSelf) {
            if (Time.realtimeSinceStartup - laserLastChangeTime > laserOnTime) {
                GetComponent<AudioSource>().Stop();
                laserStick.gameObject.SetActive(false);

                laserLastChangeTime = Time.realtimeSinceStartup;
            }
        }
        else {
            if (Time.realtimeSinceStartup - laserLastChangeTime > laserOffTime) {
                GetComponent<AudioSource>().Play();
                laserStick.gameObject.SetActive(true);
                laserLastChangeTime = Time.realtimeSinceStartup;
            }
        }
    }

    void OnTriggerEnter2D(Collider2D other) {
        string name = other.name;
        if (xMovement) {
            // Flips the sign for right-aligned obstacles so both sides use left-aligned meaning
            // when checking which way the obstacle is heading.
            int dir = xMovementDirection;
            if (alignRight) {
                dir *= -1;
            }
            // Reaching the "to" collider while heading toward it reverses the motion, or ends it
            // when xMovementRepeat is off.
            if (yColliderTo != null && name == yColliderTo.name) {
                yColliderToReached = true;
                yColliderToReachedTime = Time.realtimeSinceStartup;
                if (dir == X_MOVEMENT_DIRECTION_RIGHT) {
                    if (!xMovementRepeat) {
                         xMovement = false;
                    }
                    xMovementDirection *= -1;
                }
            }
            
        }
    }

    void OnTriggerExit2D(Collider2D other) {
        string name = other.name;
        // Leaving the end collider deactivates the obstacle, which runs OnDisable and destroys its
        // bounding colliders.
        if (name == "EndCollider") {
            gameObject.SetActive(false);
        }

        if (xMovement) {
            if (!yColliderToReached) {
                return;
            }
            // Ignores "from" exits until "to" has been reached once, and within 0.001 seconds of
            // it.
            if (Time.realtimeSinceStartup - yColliderToReachedTime < 0.001) {
                return;
            }
            int dir = xMovementDirection;
            if (alignRight) {
                dir *= -1;
            }
            // Leaving the "from" collider while heading away from "to" sends the obstacle back
            // toward it.
            if (yColliderFrom != null && name == yColliderFrom.name) {
                if (dir == X_MOVEMENT_DIRECTION_LEFT) {
                    xMovementDirection *= -1;
                }
            }
        }
    }
    
    /// <summary>
    /// Builds one thin vertical bound: 0.05 wide and 1000 tall, so it meets the obstacle at any
    /// height.
    /// </summary>
    private GameObject createYCollider(string name, Vector3 position) {
        GameObject yCollider = new GameObject();
        yCollider.name = name;
        yCollider.tag = "Collider";
        yCollider.transform.position = position;
        yCollider.layer = 13;
        
        // Zero gravity stops the Rigidbody2D from pulling the bound down; move sets its y each
        // frame.
        Rigidbody2D yColliderRigid = yCollider.AddComponent<Rigidbody2D>();
        yColliderRigid.gravityScale = 0;
        
        BoxCollider2D yColliderBox = yCollider.AddComponent<BoxCollider2D>();
        yColliderBox.size = new Vector2(0.05f, 1000f);   

        return yCollider;
    }
}
