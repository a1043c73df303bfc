using UnityEngine;
using System.Collections;

public class TestPhoton : MonoBehaviour {

    void Start() {

    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.C)) {
            PhotonNetwork.ConnectUsingSettings("v.1");
        }
        if (Input.GetKeyDown(KeyCode.I)) {
            if (PhotonNetwork.player == null) { 
                Debug.Log("player is null");
            }
        }
        if (Input.GetKeyDown(KeyCode.O)) {
            ExitGames.Client.Photon.Hashtable myHash = PhotonNetwork.player.customProperties;
            myHash["key"] = false;
            PhotonNetwork.player.SetCustomProperties(myHash);

            // Logs the value in the local hashtable, not one read back from the server.
            Debug.Log(myHash["key"].ToString());

            Debug.Log("photon connected?" + PhotonNetwork.connected);
        }
    }
}
