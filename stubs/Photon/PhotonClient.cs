// Stand-in for PUN classic's networking peer and PhotonHandler: client state, the one exit for outgoing operations, and callbacks delivered in the frame loop.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

internal static class PhotonClient
{
    internal static bool connected;
    internal static TypedLobby lobby = TypedLobby.Default;
    internal static Room room;
    internal static RoomInfo[] roomList = new RoomInfo[0];
    internal static readonly PhotonPlayer player = new PhotonPlayer(1);
    internal static readonly List<PhotonPlayer> others = new List<PhotonPlayer>();
    internal static int masterActor;
    internal static int spawnOwner; // owner given to PhotonViews created while Spawn runs (0 = scene view)
    static int lastViewId;
    static PhotonHandler handler;

    // Offline: no server answers, so the attempt fails on the next frame as PUN reports it.
    internal static bool Connect(string gameVersion)
    {
        connected = false;
        Later("OnFailedToConnectToPhoton", DisconnectCause.ExceptionConnect);
        return true;
    }

    // Every operation meant for the server comes through here. There is no transport yet, so nothing is sent;
    // a relay client (127.0.0.1:PHOTON_RELAY_PORT) would send op+args here and apply the answers through Later/Spawn/ExecuteRpc.
    internal static bool Send(string op, params object[] args)
    {
        return false;
    }

    internal static void RPC(PhotonView view, string method, PhotonTargets target, PhotonPlayer to, object[] args)
    {
        if (!connected) { Debug.LogError("Cannot send messages when not connected. Either connect to Photon OR use offline mode!"); return; }
        if (room == null) { Debug.LogWarning("Cannot send RPCs in Lobby! RPC dropped."); return; }
        Send("RPC", view.viewID, method, (object)to ?? target, args);
        if (to == null ? target == PhotonTargets.All : to == player) view.ExecuteRpc(method, args, player);
    }

    internal static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
    {
        int viewId = player.actor * 1000 + ++lastViewId;
        GameObject go = Spawn(prefabName, position, rotation, data, player.actor, viewId);
        if (go != null) Send("Instantiate", prefabName, position, rotation, group, data, viewId);
        return go;
    }

    // Makes a networked object from a Resources prefab, owned by the given actor, then calls OnPhotonInstantiate on it.
    internal static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, object[] data, int owner, int viewId)
    {
        GameObject prefab = Resources.Load(prefabName) as GameObject;
        if (prefab == null) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)"); return null; }
        GameObject go;
        spawnOwner = owner;
        try { go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation); }
        finally { spawnOwner = 0; }
        PhotonView view = go.GetComponent<PhotonView>();
        if (view != null) { view.ownerActor = owner; view.viewID = viewId; view.instantiationData = data; }
        go.SendMessage("OnPhotonInstantiate", new PhotonMessageInfo(owner == player.actor ? player : others.Find(p => p.actor == owner)), SendMessageOptions.DontRequireReceiver);
        return go;
    }

    internal static void Merge(Hashtable into, Hashtable from)
    {
        if (from == null || from == into) return;
        foreach (KeyValuePair<object, object> kv in from) into[kv.Key] = kv.Value;
    }

    // Queues a PUN callback; it reaches every active MonoBehaviour through EngineHost.Broadcast on the next frame, never synchronously.
    internal static void Later(string callback, params object[] args)
    {
        if (handler == null)
        {
            GameObject go = new GameObject("PhotonMono");
            UnityEngine.Object.DontDestroyOnLoad(go);
            handler = go.AddComponent<PhotonHandler>();
        }
        handler.queue.Add(new KeyValuePair<int, Action>(EngineHost.frameCount, () => EngineHost.Broadcast(callback, args)));
    }
}

internal class PhotonHandler : MonoBehaviour
{
    internal readonly List<KeyValuePair<int, Action>> queue = new List<KeyValuePair<int, Action>>();

    // Runs what was queued in an earlier frame (queued during or after frame N: runs in frame N+1).
    void Update()
    {
        int now = EngineHost.frameCount;
        List<KeyValuePair<int, Action>> due = queue.FindAll(e => e.Key < now);
        queue.RemoveAll(e => e.Key < now);
        foreach (KeyValuePair<int, Action> e in due) e.Value();
    }
}
