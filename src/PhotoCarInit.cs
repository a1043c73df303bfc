/*
 * Keeps a networked car in step between players over Photon. On the owning side,
 * OnPhotonSerializeView writes position, rotation, level time and ten state values, taken from the
 * local PlayerCar or from fixed defaults when none is attached. On the receiving side it reads
 * them back in the same order into the OpponentCar. OnPhotonInstantiate checks the spawn data and,
 * for cars owned by another player, sets up the OpponentCar from it and assigns opponentCar. The
 * receive path and the RPC handlers that forward weapon and effect events depend on that field.
 */
using UnityEngine;

public class PhotoCarInit : Photon.MonoBehaviour
{

    public Vector3 correctPlayerPos = new Vector3(0, 0, 0);
    public Quaternion correctPlayerRot = Quaternion.identity;

    /// <summary>
    /// Assigned only in OnPhotonInstantiate for views this client does not own, so it stays null on
    /// the owner; most RPC handlers check for that.
    /// </summary>
    OpponentCar opponentCar;
    PlayerCar playerCar;

    void Start()
    {

        // Can be null when the object has no PlayerCar; the writer then sends defaults instead.
        playerCar = GetComponent<PlayerCar>();

    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            // Only x and z are sent; the receiver rebuilds the position with y at 0. Every
            // SendNext below must match the ReceiveNext order and type exactly.
            stream.SendNext(transform.position.x);
            stream.SendNext(transform.position.z);
            stream.SendNext(transform.rotation);
            stream.SendNext(Time.timeSinceLevelLoad);
          
            if (playerCar)
            {
                stream.SendNext(playerCar.mNitro.isSpeedBoost());
                stream.SendNext(playerCar.getTurbo());
                stream.SendNext(playerCar.isGrounded());
                stream.SendNext(playerCar.getSpeed());
                stream.SendNext((int)CarHP.currentHp);
                stream.SendNext(playerCar.getShield());
                stream.SendNext(playerCar.getTireState());
                // Sent as a bool, so a followBoost of 1.5 goes out as true and 1 goes out as
                // false.
                stream.SendNext(playerCar.followBoost > 1);
                stream.SendNext(playerCar.isChargeBoosted());
                stream.SendNext(playerCar.isInvinceable());
            }
            else { //are we the opponent
                // Placeholders keep the count at ten values with the same types as the branch
                // above, so the receiver's casts still line up. Speed goes as the float 0f and HP
                // as an int.
                stream.SendNext(false); //speed
                stream.SendNext(false); //turbo
                stream.SendNext(true); //grounded
                stream.SendNext(0f); // update speed
                stream.SendNext((int)CarInfo.maxHP); // max HP
                stream.SendNext(false); // shield
                stream.SendNext(false); // flat tire
                stream.SendNext(false); // follow boost
                stream.SendNext(false); //charge boost
                    stream.SendNext(false); //invinceable
            }

        }
        // are we the opponent get data
        else
        {
            float posX = (float)stream.ReceiveNext();
            float posZ = (float)stream.ReceiveNext();
            correctPlayerRot = (Quaternion)stream.ReceiveNext();
            // The sender's timeSinceLevelLoad, stored on the opponent car after its previous value
            // is read.
            float LogTime = (float)stream.ReceiveNext();
            float oldTime = opponentCar.LogTime;
            opponentCar.LogTime = LogTime;

            // Height is always 0 here; the opponent car works from this updated position.
            opponentCar.updatedPos = new Vector3(posX, 0, posZ);
            opponentCar.isSpeedBoost = (bool)stream.ReceiveNext();
            opponentCar.isTurboBoost = (bool)stream.ReceiveNext();
            // Read to advance the stream even though it is not stored on the opponent car.
            bool isGrounded = (bool)stream.ReceiveNext();
            opponentCar.updatedSpeed = (float)stream.ReceiveNext();
            opponentCar.currentHp = (int)stream.ReceiveNext();
            opponentCar.isShielded = (bool)stream.ReceiveNext();
            opponentCar.isFlatTire =(bool) stream.ReceiveNext();
            opponentCar.isFollowBoost = (bool)stream.ReceiveNext();
            opponentCar.isChargeBoosted = (bool)stream.ReceiveNext();
            opponentCar.isInvinceable = (bool)stream.ReceiveNext();
            // Called only after every field has been written, so the handler sees one complete
            // update.
            opponentCar.onReceiveMsg();

        }
    }

    void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        gameObject.name = RaceInfo.PlayerName + gameObject.GetComponent<PhotonView>().viewID;
        object[] instantiateData = photonView.instantiationData;
        // Expects an int array of owner data, a Vector3 spawn position and a string name.
        // Otherwise it returns early and opponentCar stays unset.
        if (instantiateData == null || instantiateData.Length < 3
            || !(instantiateData[0] is int[]) || !(instantiateData[1] is Vector3) || !(instantiateData[2] is string))
        {
            Debug.LogWarning("invalid instantiation data");
            return;
        }

        int[] ownerData = (int[])instantiateData[0];
        // Layout is model, max HP (also used as starting HP), then three weapon slots.
        if (ownerData.Length < 5)
        {
            Debug.LogWarning("invalid owner data");
            return;
        }
        Vector3 initPos = (Vector3)instantiateData[1];

        // Done for every valid spawn, whether owned or not, and before the ownership check.
        PhotonMain.instance.list_PTransform.Add(transform);
        // Detaches the controller object from this car for both owned and remote cars.
        gameObject.GetComponent<OpponentCar>().f3dController.transform.parent = null;
        if (!photonView.isMine)
        {// if we don't own this object, try to find it's parent
			Debug.Log("opponent init pos " + initPos);
            opponentCar = GetComponent<OpponentCar>();
            opponentCar.carModel = ownerData[0];
            opponentCar.maxHP = ownerData[1];
            opponentCar.currentHp = ownerData[1];
            opponentCar.weaponSlots[0] = ownerData[2];
            opponentCar.weaponSlots[1] = ownerData[3];
            opponentCar.weaponSlots[2] = ownerData[4];
            gameObject.GetComponent<OpponentCar>().enabled = true;
            opponentCar.transform.position = initPos;
            opponentCar.updatedPos = initPos;
            string pName = (string)instantiateData[2];
            opponentCar.gameObject.name = pName;
            // Records the name of the remote player this client has met.
            StageMaster.playerMet.Add(pName);
            // In observer mode, the tracking target switches to this remote car.
            if (PhotonMain.instance.isObserver)
            {
                TraceOpponent.instance.target = transform;
            }
        }
    }

    [RPC]
    public void onRocket(string[] data)
    {
        // data[0] is the target tag and data[1] is an object name looked up with GameObject.Find;
        // the rocket fires even if no target is found.
        if (opponentCar != null && data != null && data.Length >= 2)
        {
            RocketLauncher.targetTag = data[0];
            RocketLauncher.targetPlayer = GameObject.Find(data[1]);
            
            RocketLauncher.ownerOfLastRocket = gameObject;
            Debug.Log("data0: " + data[0] + " data1: " + data[1]);
            if (RocketLauncher.targetPlayer)
            {
                Debug.Log("target player found");
            }
            else
            {
                Debug.Log("target player not found");
            }
            opponentCar.onRocketButtonClick();
        }
    }

    [RPC]
    public void onMainGun()
    {
        if (opponentCar != null)
        {
            opponentCar.onMainGun();
        }
    }
    [RPC]
    public void onBackGun()
    {
        if (opponentCar != null)
        {
            opponentCar.onBackGun();
        }

    }

    [RPC]
    public void onRepair()
    {
        if (opponentCar != null)
        {
            opponentCar.onRepairEffect();
            // When repair is shared, the local player's car is repaired as well.
            if (StageMaster.current.isRepairShared)
            {
                PlayerCar.instance.onFriendRepair();
            }
        }
    }

    [RPC]
    public void onShock()
    {
        if (opponentCar != null)
        {
            opponentCar.onShockButtonClick();
        }
    }

    [RPC]
    public void onSendFlying(float speed)
    {//hit by rocket
        if (opponentCar != null)
        {
            Debug.Log("onsendflying");
            opponentCar.onRocketHit(speed);
        }
    }

    [RPC]
    public void onCleanUp()
    {
        Debug.Log("received clean up message");
        opponentCar.cleanUp();
    }


}
