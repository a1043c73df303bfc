/*
 * Turns this object to face a chosen target on the horizontal plane while the linked gun
 * controller reports the vulcan as firing. Police units aim at the player car, and other units
 * pick a target from the shared networked transform list through getTarget. The facing is applied
 * only while the target's z is below this object's z, and the rotation resets once that stops
 * being true.
 */
using UnityEngine;

public class TargetFollower : MonoBehaviour {

    Transform target;
    public Transform myTransform;
    public F3DFXController gunController;
    public bool isOnPolice;

    void FixedUpdate() {
        if (gunController.isShootingVulcan) {
            if (isOnPolice) {
                if (PlayerCar.instance != null) {
                    // The target is refreshed only while the vulcan is firing, so the last target
                    // is kept between bursts.
                    target = PlayerCar.instance.transform;
                }
            } else {
                getTarget();
            }
        }

        if (target) {
            if (target.position.z < transform.position.z) {  //only when not yet passed the player

                // The target's x and z are combined with this object's own y, so the look
                // direction stays level and never tilts up or down.
                transform.rotation = Quaternion.LookRotation(new Vector3(target.position.x, transform.position.y,
                    target.position.z) - transform.position);
            }
            else {
                transform.rotation = Quaternion.identity;
            }
        }

    }

    public void getTarget() {
        if (myTransform == null) {
            return;
        }
        if (PhotonMain.instance == null) {
            return;
        }


        // Picks the transform with the greatest z that is still below myTransform's z. Example:
        // own z 50, others at 10, 40 and 60 gives 40. If none qualify, target stays null.
        target = null;
        foreach (Transform t in PhotonMain.instance.list_PTransform) {
            if (t == null) {
                // A destroyed entry is removed and the search ends for this call, leaving target
                // null until the next call.
                PhotonMain.instance.list_PTransform.Remove(t);
                return;
            }
            if (myTransform == t) {
                //ignore his own transform
            }
            else {
                //bot is behind player
                if (myTransform.position.z > t.position.z) {

                    if (target == null) {
                        target = t;
                    }
                    else {
                        if (target.position.z < t.position.z) {
                            target = t;
                        }
                    }
                }
            }
        }
    }
   
}
