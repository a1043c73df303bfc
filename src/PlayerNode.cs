/*
 * Holds one name for a grid row and, on button click, opens ReplyPan with that name and "SEND".
 */
using UnityEngine;

public class PlayerNode : MonoBehaviour {
	string username;
	public UILabel nameTag;
	
	public void setPlayerNode(string _name){
		this.username = _name;
		this.nameTag.text = _name;
	}

	
	public void onMsgBtnClick(){
		Debug.Log ("on msg button click " + username);
		ReplyPan.instance.onEnter (username, "SEND");
	}
}
