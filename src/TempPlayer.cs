/*
 * Drives the car forward each frame at currentSpeed, gaining speed through a five-step gear table,
 * sliding between five lanes on the A and D keys, and losing speed on the C key or on collisions.
 * Update runs accelerate before the forward move, then handles lane input and the sideways slide.
 * moveLane only sets the target and slide rate, which Update then uses. deductSpeed works out the
 * gear again from the new speed.
 */
using UnityEngine;

public class TempPlayer : MonoBehaviour {

    /// <summary>
    /// Gear i shifts up once speed reaches entry i. The last entry is above topSpeed, so accelerate
    /// stops adding speed before gear could pass index 4.
    /// </summary>
    float[] list_gearTopSpeed = new float[5] { 33.333f, 44.444f, 58.333f, 72.222f, 200f };
    /// <summary>
    /// Acceleration per second in each gear. Example: from 19.444 in gear 0 at 9.1666/s, speed
    /// reaches 33.333 after about 1.5 s and shifts to gear 1.
    /// </summary>
    float[] list_gearAcce = new float[5] { 9.1666f, 4f, 1.5f, 0.8f, 0.4f };

    const float BaseSpeed=10f;

    public bool flg_sideScraping = false;

    public float bodyLength = 3.1f;
    float topSpeed = 110f;
    float currentSpeed = 19.444f;


    Transform mShellTran;
    float carY = 0.35f;

    bool isTurning;
    float destination = 0;
    int direction;

    int gear = 0;

    Animator anim;
    public Nitrogen_scr mNitro;

    float turnSpeed;

    void Start() {
        anim = GetComponent<Animator>();
        mShellTran = transform.parent;
    }
	 
    void Update() {


        if (Input.GetKeyDown(KeyCode.C)) {
			deductSpeed(20f);
        }

        accelerate();
        transform.Translate(Vector3.forward * Time.deltaTime * currentSpeed);

        if (Input.GetKeyDown(KeyCode.A)) {
            moveLane(-1);
        }
        else if (Input.GetKeyDown(KeyCode.D)) {
            moveLane(1);
        }

        // Sideways speed is 6 * turnSpeed units per second. An overshoot past destination is
        // snapped back onto it, which ends the turn.
        if (isTurning) {
            if (direction == -1) {
                transform.position = new Vector3(transform.position.x - Time.deltaTime * 6f * turnSpeed,
                    carY, transform.position.z);

                if (transform.position.x <= destination) {
                    transform.position = new Vector3(destination, transform.position.y,
                        transform.position.z);
                    isTurning = false;
                }
            }
            else {
                transform.position = new Vector3(transform.position.x + Time.deltaTime * 6f * turnSpeed,
                    carY, transform.position.z);

                if (transform.position.x >= destination) {
                    transform.position = new Vector3(destination, transform.position.y,
                        transform.position.z);
                    isTurning = false;
                }
            }
        }

    }

    public float getSpeed() {
        return currentSpeed;
    }

    public int getGear() {
        return gear;
    }

    void jumpToGear(int g) {
        gear = g;
    }

    void accelerate() {

        float boosterMod = 1f;
        // Scraping a side slows the car by 4 per second, floored at 0, unless the nitro reports a
        // speed boost.
        if (flg_sideScraping && !mNitro.isSpeedBoost()) {
            currentSpeed = Mathf.Max(0f, currentSpeed - Time.deltaTime * 4f);
        }
        else {
            if (currentSpeed < topSpeed) {
                currentSpeed += Time.deltaTime * list_gearAcce[gear] * boosterMod;
                if (currentSpeed >= list_gearTopSpeed[gear]) {
                    gear++;
                }
            }
        }
    }

    void changeGear(int s) {
        if (s == 1) {
            gear++;
        }
    }

    void resetGear() {
        gear = 1;
        currentSpeed = 19.444f;
    }

    /// <summary>
    /// Returns the target lane x, which changes as soon as a lane change starts, not the car's
    /// current x.
    /// </summary>
    public float getLane() {
        return destination;
    }

    public float getBodyLength() {
        return bodyLength;
    }

    public void moveLane(int dir) {

        direction = dir;
        // Faster cars slide sideways faster: at speed 40, turnSpeed is 1.1.
        turnSpeed = 0.0025f * currentSpeed + 1f;


        // Lanes are 3 units apart from 0, so the bounds allow only targets -6, -3, 0, 3 and 6.
        if (direction == -1) {
            if (destination > -5f) {
                isTurning = true;
                destination -= 3;
                anim.SetTrigger("triggerLeft");
            }
        }
        else {
            if (destination < 5f) {
                isTurning = true;
                destination += 3;
                anim.SetTrigger("triggerRight");
            }
        }
    }

    void OnCollisionEnter(Collision collision) {
        Collider hit = collision.collider;
        if (hit.tag == "car_detector") {
            print("hit detector");
        }

        if (hit.tag == "car") {
            print("hitcar");
            deductSpeed(20f);
            // The struck car is told to react through its own getHitBehind handler.
            hit.SendMessage("getHitBehind");
        }

        if (hit.tag == "drop") {
            print("car hit");
            deductSpeed(20f);
        }


    }


    void deductSpeed(float deduction) {
        currentSpeed = Mathf.Max(0f, currentSpeed - deduction);
        // The gear is chosen by the reduced speed's band; at 72.222 or above it is left unchanged.
        // Example: 50 minus 20 gives 30, below 33.333, so gear 0.
        if (currentSpeed < list_gearTopSpeed[0]) {
            jumpToGear(0);
        }
        else if (currentSpeed < list_gearTopSpeed[1]) {
            jumpToGear(1);
        }
        else if (currentSpeed < list_gearTopSpeed[2]) {
            jumpToGear(2);
        }
        else if (currentSpeed < list_gearTopSpeed[3]) {
            jumpToGear(3);
        }
    }

    public void onLandmine() {
    }
}
