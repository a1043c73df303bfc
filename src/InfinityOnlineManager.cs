/*
 * While in a Photon room, raises the room's shared "roomPos" custom property to the local player
 * car's z position whenever the car has moved past it. The check runs at most once every three
 * seconds.
 */
using UnityEngine;
using CurveExtended;

public class InfinityOnlineManager : MonoBehaviour {
    public static float currentRoomPos = 0;
    private const int roomPosUpdateTime = 3;
    private float roomPosCooldown;

    private int confirmCount = 0;

    private string idleUserName = string.Empty;

    public InfinityOnlineManager()
    {

    }

    void FixedUpdate()
    {
       if(PhotonNetwork.room!=null)
       {
		   string debug = "master: "+ PhotonNetwork.masterClient.name;

           //DETERMINE ROOM POS
           roomPosCooldown -= Time.deltaTime;
           if (roomPosCooldown <= 0f && PlayerCar.instance != null)
           {
               roomPosCooldown = roomPosUpdateTime;
               // The property must already exist on the room and hold a boxed float, or the cast
               // fails. Only larger values are written, so roomPos only moves forward.
               if ((float)PhotonNetwork.room.customProperties["roomPos"] < PlayerCar.instance.transform.position.z)
               {
                   PhotonNetwork.room.customProperties["roomPos"] = PlayerCar.instance.transform.position.z;
                   // Sends the whole property table back to the room.
                   PhotonNetwork.room.SetCustomProperties(PhotonNetwork.room.customProperties);
               }
           }
           debug += "\n roompos: " + PhotonNetwork.room.customProperties["roomPos"];
       }
    }

    void kitInactivePlayer(string playername)
    {
    }
}
