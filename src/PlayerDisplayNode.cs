/*
 * Shows one networked player's name with a ready or waiting suffix and sets whether the kick
 * button is visible. updateNode returns 1 for ready and 0 otherwise, so results across rows can be
 * summed.
 */
using UnityEngine;

public class PlayerDisplayNode : MonoBehaviour {
	const string isReadyKey = "isReady";

	public PhotonPlayer player;

	public UILabel nameLabel;

	public GameObject kickBtn;


	public int updateNode(){
		kickBtn.SetActive(PhotonNetwork.isMasterClient);
		// The local player never sees a kick button on their own row, even as master client.
		if(PhotonNetwork.player == player){
			kickBtn.SetActive (false);
		}
		// A missing "isReady" entry counts the same as false.
		if(player.customProperties.ContainsKey(isReadyKey) == true){
			bool readyStatus = (bool)player.customProperties[isReadyKey];
			if(readyStatus == true){
				nameLabel.text = player.name + " - READY";
				return 1;
			}else{
				nameLabel.text = player.name + " - WAITING";
				return 0;
			}
		}else{
			nameLabel.text = player.name + " - WAITING";
			return 0;
		}
	}

	public void onKickBtn(){
		if(PhotonNetwork.isMasterClient == true){
			PhotonNetwork.CloseConnection(player);
		}else{
			Debug.Log("tries to kick player when you're not master client");
		}
	}
}
