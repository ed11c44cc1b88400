/*
 * Parses one obstacle row's string fields into typed properties. Every parse tolerates bad input,
 * so a null, empty or malformed field falls back to a default instead of throwing. Floats are
 * parsed with the invariant culture, so a dot marks decimals and thousands separators are allowed,
 * while integers use the current culture's default integer style. A copy constructor duplicates
 * every property. yPosition is the only property with a public setter, and ToString lists all 27
 * properties.
 */
using System;
using System.Globalization;

public class ObstacleProperties
{
    public int segmentId { get; private set; }
    public string name { get; private set; }
    public float yPosition { get; set; }
    public float size { get; private set; }
    public bool alignLeft { get; private set; }
    public bool alignRight { get; private set; }
    public int distanceFromLeft { get; private set; }
    public int distanceFromRight { get; private set; }
    public float startAngle { get; private set; }
    public bool upsideDown { get; private set; }
    public bool rotation { get; private set; }
    public int rotationDirection { get; private set; }
    public int rotationSpeed { get; private set; }
    public int rotationFromAngle { get; private set; }
    public int rotationToAngle { get; private set; }
    public bool rotationRepeat { get; private set; }
    public bool xMovement { get; private set; }
    public int xMovementDirection { get; private set; }
    public int xMovementSpeed { get; private set; }
    public int xMovementFrom { get; private set; }
    public int xMovementTo { get; private set; }
    public bool xMovementRepeat { get; private set; }
    public float laserOnTime { get; private set; }
    public float laserOffTime { get; private set; }
    public bool laserStart { get; private set; }
    public int orbitDiameter { get; private set; }
    public int numOfSquares { get; private set; }


    /// <summary>
    /// Only the first four arguments are required; the omitted ones stay null, which TryParse
    /// rejects, so they take the defaults below.
    /// </summary>
    public ObstacleProperties(string segmentId
                , string objectName
                , string height
                , string width
                , string align = null
                , string indent = null
                , string startAngle = null
                , string upsideDown = null
                , string rotation = null
                , string rotationSpeed = null
                , string rotationFromAngle = null
                , string rotationToAngle = null
                , string rotationRepeat = null
                , string xMovement = null
                , string xMovementSpeed = null
                , string xMovementFrom = null
                , string xMovementTo = null
                , string xMovementRepeat = null
                , string laserOnTime = null
                , string laserOffTime = null
                , string laserStart = null
                , string diameter = null
                , string wall = null)
    {
        int out_num;
        bool parsed = Int32.TryParse(segmentId, out out_num);
        // A missing or non-numeric segment id becomes 0.
        this.segmentId = parsed ? out_num : 0;

        // Stored as given, so the name may be null.
        name = objectName;

        float out_float;
        // Height feeds yPosition and width feeds size. For example, "1,250.5" parses to 1250.5 and
        // "1.5" to 1.5 whatever the device culture, and a bad value gives 0.
        parsed = Single.TryParse(height, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out out_float);
        this.yPosition = parsed ? out_float : 0;

        parsed = Single.TryParse(width, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out out_float);
        this.size = parsed ? out_float : 0;

        // Alignment is matched case-insensitively; any value other than left or right leaves both
        // flags false.
        align = String.IsNullOrEmpty(align) ? String.Empty : align.ToLower();
        this.alignLeft = (align == "left") ? true : false;
        this.alignRight = (align == "right") ? true : false;

        parsed = Int32.TryParse(indent, out out_num);
        // A single indent value sets both distances, so indent "2" makes both 2.
        this.distanceFromLeft = this.distanceFromRight = parsed ? out_num : 0;

        parsed = Single.TryParse(startAngle, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out out_float);
        this.startAngle = parsed ? out_float : 0;

        parsed = Int32.TryParse(upsideDown, out out_num);
        // Only exactly 1 sets upsideDown; anything else, including missing, is false.
        this.upsideDown = (parsed && out_num == 1) ? true : false;

        parsed = Int32.TryParse(rotation, out out_num);
        // The value 1 or -1 both turns rotation on and gives its direction. 0, any other number or
        // a missing value turns rotation off and sets direction to 1.
        if (parsed && (out_num == 1 || out_num == -1))
        {
            this.rotation = true;
            this.rotationDirection = out_num;
        }
        else
        {
            this.rotation = false;
            this.rotationDirection = 1;
        }

        parsed = Int32.TryParse(rotationSpeed, out out_num);
        this.rotationSpeed = parsed ? out_num : 0;

        parsed = Int32.TryParse(rotationFromAngle, out out_num);
        this.rotationFromAngle = parsed ? out_num : 0;

        parsed = Int32.TryParse(rotationToAngle, out out_num);
        this.rotationToAngle = parsed ? out_num : 0;

        parsed = Int32.TryParse(rotationRepeat, out out_num);
        // Repeat defaults to true; only an explicit 0 turns it off, so both a missing value and
        // "2" give true.
        this.rotationRepeat = (parsed && out_num == 0) ? false : true;


        parsed = Int32.TryParse(xMovement, out out_num);
        // Here 0 is accepted as well, so "0" enables movement with direction 0. Only a missing
        // value or a number outside -1 to 1 disables it.
        if (parsed && (out_num == 1 || out_num == 0 || out_num == -1))
        {
            this.xMovement = true;
            this.xMovementDirection = out_num;
        }
        else
        {
            this.xMovement = false;
            this.xMovementDirection = 0;
        }

        parsed = Int32.TryParse(xMovementSpeed, out out_num);
        this.xMovementSpeed = parsed ? out_num : 0;

        parsed = Int32.TryParse(xMovementFrom, out out_num);
        this.xMovementFrom = parsed ? out_num : 0;

        parsed = Int32.TryParse(xMovementTo, out out_num);
        this.xMovementTo = parsed ? out_num : 0;

        parsed = Int32.TryParse(xMovementRepeat, out out_num);
        // Same rule as rotationRepeat: only 0 gives false.
        this.xMovementRepeat = (parsed && out_num == 0) ? false : true;

        parsed = Single.TryParse(laserOnTime, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out out_float);
        // The laser on and off times default to 1 rather than 0.
        this.laserOnTime = parsed ? out_float : 1;

        parsed = Single.TryParse(laserOffTime, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out out_float);
        this.laserOffTime = parsed ? out_float : 1;

        parsed = Int32.TryParse(laserStart, out out_num);
        // laserStart defaults to true; only 0 makes it false.
        this.laserStart = ( parsed && out_num == 0) ? false : true;

        parsed = Int32.TryParse(diameter, out out_num);
        // Orbit diameter and square count default to 1.
        this.orbitDiameter = parsed ? out_num : 1;

        parsed = Int32.TryParse(wall, out out_num);
        this.numOfSquares = parsed ? out_num : 1;
    }

    // Copy constructor
    public ObstacleProperties(ObstacleProperties other)
    {
        // Copies every property one by one; a null argument throws here.
        this.segmentId = other.segmentId;
        this.name = other.name;
        this.yPosition = other.yPosition;
        this.size = other.size;
        this.alignLeft = other.alignLeft;
        this.alignRight = other.alignRight;
        this.distanceFromLeft = other.distanceFromLeft;
        this.distanceFromRight = other.distanceFromRight;
        this.startAngle = other.startAngle;
        this.upsideDown = other.upsideDown;
        this.rotation = other.rotation;
        this.rotationDirection = other.rotationDirection;
        this.rotationSpeed = other.rotationSpeed;
        this.rotationFromAngle = other.rotationFromAngle;
        this.rotationToAngle = other.rotationToAngle;
        this.rotationRepeat = other.rotationRepeat;
        this.xMovement = other.xMovement;
        this.xMovementDirection = other.xMovementDirection;
        this.xMovementSpeed = other.xMovementSpeed;
        this.xMovementFrom = other.xMovementFrom;
        this.xMovementTo = other.xMovementTo;
        this.xMovementRepeat = other.xMovementRepeat;
        this.laserOnTime = other.laserOnTime;
        this.laserOffTime = other.laserOffTime;
        this.laserStart = other.laserStart;
        this.orbitDiameter = other.orbitDiameter;
        this.numOfSquares = other.numOfSquares;
    }

    public override string ToString()
    {
        // Placeholders 0 to 26 follow the argument order exactly, so adding a property means
        // extending both.
        return string.Format("[ObstacleProperties: segmentId={0}, name={1}, yPosition={2}, size={3}, alignLeft={4}, alignRight={5}, distanceFromLeft={6}, distanceFromRight={7}, startAngle={8}, upsideDown={9}, rotation={10}, rotationDirection={11}, rotationSpeed={12}, rotationFromAngle={13}, rotationToAngle={14}, rotationRepeat={15}, xMovement={16}, xMovementDirection={17}, xMovementSpeed={18}, xMovementFrom={19}, xMovementTo={20}, xMovementRepeat={21}, laserOnTime={22}, laserOffTime={23}, laserStart={24}, orbitDiameter={25}, numOfSquares={26}]", segmentId, name, yPosition, size, alignLeft, alignRight, distanceFromLeft, distanceFromRight, startAngle, upsideDown, rotation, rotationDirection, rotationSpeed, rotationFromAngle, rotationToAngle, rotationRepeat, xMovement, xMovementDirection, xMovementSpeed, xMovementFrom, xMovementTo, xMovementRepeat, laserOnTime, laserOffTime, laserStart, orbitDiameter, numOfSquares);
    }
}
