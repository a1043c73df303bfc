// Stand-in for PUN classic's PhotonNetwork: the members this game's scripts call. It talks to the relay (stubs/Server/Relay.cs);
// with none running, connecting fails as Photon does offline.
using System.Collections.Generic;
using UnityEngine;

public static class PhotonNetwork
{
    public static bool connected { get { return PhotonClient.connected; } }
    public static bool inRoom { get { return PhotonClient.room != null && !PhotonClient.leaving; } }
    public static Room room { get { return PhotonClient.room; } }
    public static TypedLobby lobby { get { return PhotonClient.lobby; } }
    public static PhotonPlayer player { get { return PhotonClient.player; } }
    public static PhotonPlayer[] otherPlayers { get { return PhotonClient.others.ToArray(); } }
    public static bool isMasterClient { get { return inRoom && PhotonClient.masterActor == player.actor; } }
    public static PhotonPlayer masterClient { get { return inRoom ? System.Array.Find(playerList, p => p.actor == PhotonClient.masterActor) : null; } }

    public static PhotonPlayer[] playerList
    {
        get
        {
            List<PhotonPlayer> all = new List<PhotonPlayer>(PhotonClient.others);
            all.Add(player);
            all.Sort((a, b) => a.actor.CompareTo(b.actor));
            return all.ToArray();
        }
    }

    public static RoomInfo[] GetRoomList() { return PhotonClient.roomList; }

    // The local player's name (player.name), as the others see it and as private messages find it. Default "".
    public static string playerName
    {
        get { return player.name; }
        set { player.name = value ?? ""; PhotonClient.Send("SetName"); }
    }

    // Not PUN: the stand-in for a chat service's private message. Reaches the client connected with that playerName, wherever
    // it is (lobby or room), as the broadcast OnPrivateMessage(string senderName, object message); when nobody of that name is
    // connected, this client gets OnPrivateMessageNotFound(string userName). The message: any value PUN can send (e.g. object[]).
    public static bool SendPrivateMessage(string userName, object message)
    {
        if (!connected) { Debug.LogWarning("SendPrivateMessage failed: not connected."); return false; }
        return PhotonClient.Send("PrivateMessage", userName, message);
    }

    public static bool ConnectUsingSettings(string gameVersion) { return PhotonClient.Connect(gameVersion); }

    public static void Disconnect()
    {
        if (!connected) { Debug.LogWarning("Can't execute Disconnect() while not connected. Nothing changed."); return; }
        PhotonClient.Send("Disconnect");
    }

    public static bool JoinLobby(TypedLobby typedLobby) { return Operation("JoinLobby", typedLobby); }
    public static bool LeaveLobby() { return Operation("LeaveLobby"); }
    public static bool JoinRandomRoom() { return Operation("JoinRandomRoom"); }
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) { return Operation("CreateRoom", roomName, roomOptions, typedLobby); }
    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) { return Operation("JoinOrCreateRoom", roomName, roomOptions, typedLobby); }

    public static bool LeaveRoom()
    {
        if (!inRoom) { Debug.LogWarning("Not sending leave operation. State is not 'Joined'."); return false; }
        PhotonClient.leaving = true;
        return PhotonClient.Send("LeaveRoom");
    }

    public static bool CloseConnection(PhotonPlayer kickPlayer)
    {
        if (!connected) { Debug.LogError("Cannot send messages when not connected. Either connect to Photon OR use offline mode!"); return false; }
        if (!isMasterClient) { Debug.LogError("CloseConnection: Only the masterclient can kick another player."); return false; }
        return PhotonClient.Send("CloseConnection", kickPlayer.actor);
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
    {
        if (!inRoom) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room."); return null; }
        return PhotonClient.Instantiate(prefabName, position, rotation, data);
    }

    static bool Operation(string op, params object[] args)
    {
        if (!connected) { Debug.LogWarning(op + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster."); return false; }
        return PhotonClient.Send(op, args);
    }
}
