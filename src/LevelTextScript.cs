/*
 * Slides its object down each frame at the ball's current speed until the object is below y -4000.
 * If no Ball-tagged object exists, speed stays 0 and the object never moves.
 */
using UnityEngine;

public class LevelTextScript : MonoBehaviour
{

    private BallScript ballScript;
    private float speed;

    // Use this for initialization
    void Start()
    {
        if (ballScript == null)
        {
            GameObject ball = GameObject.FindGameObjectWithTag("Ball");
            if (ball != null)
            {
                ballScript = ball.GetComponent<BallScript>();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

        updateSpeed();
        if (this.transform.position.y > -4000) {
            move ();
        }


    }

    private void updateSpeed()
    {
        if (ballScript != null)
        {
            speed = ballScript.getBallSpeed();
        }
    }

    private void move()
    {
        // Scaled by frame time, so a speed of 600 at 1/60 s per frame moves the object 10 units.
        float movement = (speed) * Time.deltaTime;

        Vector3 movementTemp = this.transform.position;
        movementTemp.y -= movement;
        this.transform.position = movementTemp;
    }

}
