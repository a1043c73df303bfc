/*
 * Animates a lane change along x on an ease-in-out quadratic curve, turning the object in
 * proportion to the curve's slope. turnLeft and turnRight, bound to A and D, set startX, endX, t
 * and turnTime. executeTurn, called each Update, advances t over turnTime seconds and places the
 * object. Lanes are 3 units apart with targets from -6 to 6. A key pressed mid-turn either extends
 * the turn by a lane or heads back.
 */
using UnityEngine;

public class TestTurn : MonoBehaviour {

	void Start () {
        currentX = transform.position.x;
        startX = currentX;
        tempX = currentX;
	}

    float t;
    bool isTurning;
    float maxT = 1;
    AnimationCurve currentCurve;
    /// <summary>
    /// currentX is the lane last left or reached. executeTurn steps it by 3 as the object passes
    /// more than 3 units from it, and sets it to endX when the turn ends.
    /// </summary>
    float currentX;
    float tempX;

    float startX;
    float endX;

    int dir;
    bool isBackingUp;
    float turnTime;
    float totalTimeCount=1;
    int countDirection = 1;

	void Update () {

        if (Input.GetKeyDown(KeyCode.A)) {
            turnLeft();
        }
        if (Input.GetKeyDown(KeyCode.D)) {
            turnRight();
        }
        executeTurn();
	}

    public void executeTurn() {
        if (!isTurning) {
            return;
        }

        // turnTime is 0.333 s per unit of distance, so one 3-unit lane takes about 1 s.
        t += Time.deltaTime / turnTime; 

        if (t >= 1) {
            t = 1;
            isTurning = false;
        }
        float value = easeInOutQuad(startX, endX, t);
        float slope = getSlopeEaseInOutQuad(startX, endX, t);

        if (Mathf.Abs(currentX - transform.position.x) > 3f) {
            currentX += (3 * dir);
        }

        transform.position = new Vector3(value, 0, 0);

        // The slope peaks at t = 0.5 at endX - startX, so a one-lane move right peaks at a yaw of
        // 3 * 10 / 3 = 10 degrees; moving left gives negative yaw.
        transform.rotation = Quaternion.Euler(new Vector3(0, slope * 10 / 3f, 0));

        if (!isTurning) {
            currentX = endX;
            tempX = endX;
        }
    }

    /// <summary>
    /// Doubles t, rises as d/2 * v^2 in the first half and mirrors it in the second, reaching end
    /// at t = 1. Example: start 0, end 3, t 0.5 gives 1.5, halfway.
    /// </summary>
    public static float easeInOutQuad(float start, float end, float value) {
        value /= .5f;
        end -= start;
        float slope = 0;

        if (value < 1) {
            slope = end * value;
           Debug.Log(slope+"");
            return end * 0.5f * value * value + start;
        }
        value--;
        slope = -value * end + end;
        Debug.Log(slope + "");
        return -end * 0.5f * ((value) * (value - 2) - 1) + start;
    }

    /// <summary>
    /// Returns d * 2t before halfway and d * (2 - 2t) after, which is proportional to how fast
    /// easeInOutQuad changes.
    /// </summary>
    public static float getSlopeEaseInOutQuad(float start, float end, float value) {
        value /= .5f;
        end -= start;
        float slope = 0;

        if (value < 1) {
            return slope = end * value;
        }
        value--;
        return slope = -value * end + end;
    }

    public void turnLeft() {
        if (isTurning) {
            // While heading back, either key aims one lane from currentX in that key's direction
            // and restarts the curve from the present position.
            if (isBackingUp) {
                isBackingUp = false;
                dir = -1;
                t = 0;
                endX = currentX - 3;
                startX = transform.position.x;
                turnTime = Mathf.Abs(endX - startX) * 0.333f;
            }
            else {
                // Pressing the same way again extends the target by a lane and keeps startX.
                // turnTime grows, and t is found again from the current x so the object does not
                // jump.
                if (dir == -1) {
                    if (endX <= -6) {
                        return;
                    }
                    endX -= 3;
                    turnTime = Mathf.Abs(endX - startX) * 0.333f;
                    t = findXOnAnimationCurve(transform.position.x);
                }
                else {
                    // Pressing the opposite way heads back to currentX from the present position,
                    // restarting at t = 0.
                    isBackingUp = true;
                    dir = -1;
                    t = 0;
                    endX = currentX;
                    startX = transform.position.x;
                    turnTime = Mathf.Abs(endX - startX) * 0.333f;
                }
            }

        }
        else {
            // endX still holds the last target, so a new turn is refused once the last one ended
            // at the edge lane.
            if (endX <= -6) {
                return;
            }
            dir = -1;
            t = 0;
            startX = currentX;
            endX = currentX - 3;
            isBackingUp = false;
            turnTime = Mathf.Abs(endX - startX) * 0.333f;
            isTurning = true;
        }
    }

    public void turnRight() {
        if (isTurning) {
            if (isBackingUp) {
                isBackingUp = false;
                dir = 1;
                t = 0;
                endX = currentX + 3f;
                startX = transform.position.x;
                turnTime = Mathf.Abs(endX - startX) * 0.333f;
            }
            else {
                if (dir == 1) {
                    if (endX >= 6) {
                        return;
                    }
                    endX += 3f;
                    turnTime = Mathf.Abs(endX - startX) * 0.333f;
                    t = findXOnAnimationCurve(transform.position.x);
                }
                else {
                    isBackingUp = true;

                    dir = 1;
                    t = 0;
                    endX = currentX;
                    startX = transform.position.x;
                    turnTime = Mathf.Abs(endX - startX) * 0.333f;
                }
            }

        }
        else {
            if (endX >= 6) {
                return;
            }
            isBackingUp = false;
            dir = 1;
            t = 0;
            startX = currentX;
            endX = currentX + 3f;
            turnTime = Mathf.Abs(endX - startX) * 0.333f;
            isTurning = true;
        }
    }

    /// <summary>
    /// Inverts the curve by bisection, searching t in [0,1] for the point whose eased x matches y.
    /// It halves the interval ten times, giving t within about 1/1000. isRight flips which half is
    /// kept, since x falls as t rises on a leftward turn.
    /// </summary>
    private float findXOnAnimationCurve(float y) {

        float x = 0;
        float a = 1f;
        float b = 0f; 
        float mid = (a + b) * 0.5f;
        bool isRight = (startX < endX);
        x = EaseCurves.easeInOutQuad(startX, endX, mid);
        for (int i = 0; i < 10; i++) {
            if (x < y) {
                if (isRight) {
                    b = mid;
                }
                else {
                    a = mid;
                }


            }
            else {
                if (isRight) {
                    a = mid;
                }
                else {
                    b = mid;
                }
            }

            mid = (a + b) * 0.5f;
            x = EaseCurves.easeInOutQuad(startX, endX, mid);
        }
        return mid;
    }
}
