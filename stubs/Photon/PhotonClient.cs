// Stand-in for PUN classic's networking peer and PhotonHandler: client state, outgoing operations and callbacks.
// Send is the one exit to the relay (127.0.0.1:PHOTON_RELAY_PORT, stubs/Server/Relay.cs); callbacks arrive in the frame loop.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json.Nodes;
using ExitGames.Client.Photon;
using UnityEngine;

internal static class PhotonClient
{
    internal static bool connected;
    internal static TypedLobby lobby = TypedLobby.Default;
    internal static Room room;
    internal static bool leaving; // LeaveRoom sent: the state is no longer Joined, as PUN's goes to Leaving at once
    internal static RoomInfo[] roomList = new RoomInfo[0];
    internal static readonly PhotonPlayer player = new PhotonPlayer(1);
    internal static readonly List<PhotonPlayer> others = new List<PhotonPlayer>();
    internal static int masterActor;
    internal static int spawnOwner; // owner given to PhotonViews created while Spawn runs (0 = scene view)
    static int lastViewId;
    static PhotonHandler handler;
    static PhotonWire wire; // set from the attempt to connect until the link closes
    static readonly Queue<int> requests = new Queue<int>(); // frame each unanswered request was sent in

    // Connects to the relay. Nothing there: the attempt fails on the next frame, as PUN reports it offline.
    internal static bool Connect(string gameVersion)
    {
        if (wire != null) { Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'."); return false; }
        EnsureHandler();
        wire = PhotonWire.Open();
        if (wire == null) Later("OnFailedToConnectToPhoton", DisconnectCause.ExceptionConnect);
        else { requests.Clear(); Send("Hello"); }
        return true;
    }

    // Every operation meant for the server comes through here, as one message to the relay. False when not linked.
    // Requests are answered in the next frame (the frame waits for the answer); events from others arrive when they come.
    internal static bool Send(string op, params object[] args)
    {
        if (wire == null) return false;
        JsonObject m;
        switch (op)
        {
            case "Hello": m = Request("hello"); m["lobby"] = lobby.Name; m["name"] = player.name; break;
            case "SetName": m = new JsonObject { ["op"] = "name", ["name"] = player.name }; break;
            case "JoinLobby": lobby = (TypedLobby)args[0] ?? TypedLobby.Default; m = Request("lobby"); m["lobby"] = lobby.Name; break;
            case "LeaveLobby": roomList = new RoomInfo[0]; m = new JsonObject { ["op"] = "leaveLobby" }; break;
            case "JoinRandomRoom": m = Join("random"); break;
            case "CreateRoom":
            case "JoinOrCreateRoom":
                m = Join(op == "CreateRoom" ? "create" : "joinOrCreate");
                RoomOptions options = (RoomOptions)args[1] ?? new RoomOptions();
                m["room"] = (string)args[0];
                m["maxPlayers"] = options.maxPlayers;
                m["open"] = options.isOpen;
                m["visible"] = options.isVisible;
                if (args[2] != null) m["lobby"] = ((TypedLobby)args[2]).Name;
                break;
            case "LeaveRoom": m = Request("leave"); break;
            case "Disconnect": Closed(); return true;
            case "CloseConnection": m = new JsonObject { ["op"] = "kick", ["actor"] = (int)args[0] }; break;
            case "SetPlayerProperties": m = new JsonObject { ["op"] = "pprops", ["actor"] = (int)args[0], ["props"] = PhotonWire.PackTable((Hashtable)args[1]) }; break;
            case "SetRoomOpen": m = new JsonObject { ["op"] = "room", ["open"] = (bool)args[0] }; break;
            case "SetRoomProperties": m = new JsonObject { ["op"] = "room", ["props"] = PhotonWire.PackTable((Hashtable)args[0]) }; break;
            case "RPC":
                m = new JsonObject { ["op"] = "rpc", ["view"] = (int)args[0], ["method"] = (string)args[1], ["args"] = PhotonWire.Pack(args[3]) };
                if (args[2] is PhotonPlayer to) m["to"] = to.actor;
                break;
            case "Instantiate":
                m = new JsonObject { ["op"] = "inst", ["prefab"] = (string)args[0], ["pos"] = PhotonWire.Pack(args[1]), ["rot"] = PhotonWire.Pack(args[2]),
                    ["data"] = PhotonWire.Pack(args[3]), ["view"] = (int)args[4] };
                break;
            case "Serialize": m = new JsonObject { ["op"] = "ser", ["views"] = (JsonArray)args[0] }; break;
            case "PrivateMessage": m = new JsonObject { ["op"] = "pm", ["to"] = (string)args[0], ["msg"] = PhotonWire.Pack(args[1]) }; break;
            default: throw new ArgumentException("unknown Photon operation " + op);
        }
        wire.Send(m);
        return true;
    }

    static JsonObject Request(string op)
    {
        requests.Enqueue(EngineHost.frameCount);
        return new JsonObject { ["op"] = op };
    }

    // A join carries what the others will see of this player.
    static JsonObject Join(string op)
    {
        JsonObject m = Request(op);
        m["name"] = player.name;
        m["props"] = PhotonWire.PackTable(player.customProperties);
        return m;
    }

    internal static void RPC(PhotonView view, string method, PhotonTargets target, PhotonPlayer to, object[] args)
    {
        if (!connected) { Debug.LogError("Cannot send messages when not connected. Either connect to Photon OR use offline mode!"); return; }
        if (room == null) { Debug.LogWarning("Cannot send RPCs in Lobby! RPC dropped."); return; }
        if (to != player) Send("RPC", view.viewID, method, (object)to ?? target, args);
        if (to == null ? target == PhotonTargets.All : to == player) view.ExecuteRpc(method, args, player);
    }

    internal static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, object[] data)
    {
        // View IDs use PUN's layout of actor × 1000 + n; actor 2's first is 2001. Unlike PUN,
        // which recycles freed IDs and allows at most 999 per player, this counter is never reused
        // or capped, and it runs on across rooms.
        int viewId = player.actor * 1000 + ++lastViewId;
        GameObject go = Spawn(prefabName, position, rotation, data, player.actor, viewId);
        if (go != null) Send("Instantiate", prefabName, position, rotation, data, viewId);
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
        go.SendMessage("OnPhotonInstantiate", new PhotonMessageInfo(Sender(owner)), SendMessageOptions.DontRequireReceiver);
        return go;
    }

    internal static void Merge(Hashtable into, Hashtable from)
    {
        if (from == null || from == into) return;
        // A null value is stored under its key as it comes, unlike PUN, which removes a custom
        // property whose new value is null.
        foreach (KeyValuePair<object, object> kv in from) into[kv.Key] = kv.Value;
    }

    // Queues a PUN callback; it reaches every active MonoBehaviour through EngineHost.Broadcast on the next frame, never synchronously.
    internal static void Later(string callback, params object[] args)
    {
        EnsureHandler();
        handler.queue.Add(new KeyValuePair<int, Action>(EngineHost.frameCount, () => EngineHost.Broadcast(callback, args)));
    }

    static void EnsureHandler()
    {
        if (handler != null) return;
        GameObject go = new GameObject("PhotonMono");
        UnityEngine.Object.DontDestroyOnLoad(go);
        handler = go.AddComponent<PhotonHandler>();
    }

    // In PhotonHandler.Update: applies what the relay sent (answers to requests of earlier frames included), then sends
    // this client's views' OnPhotonSerializeView data every 6 frames (0.1 s).
    internal static void Poll(int now)
    {
        if (wire == null) return;
        int due = 0;
        foreach (int frame in requests) if (frame < now) due++;
        List<JsonObject> received = new List<JsonObject>();
        int answered = wire.Take(due, received);
        if (answered < due) Debug.LogWarning("Photon relay: no answer to " + (due - answered) + " request(s) in 5 s");
        for (int i = 0; i < due; i++) requests.Dequeue();
        foreach (JsonObject m in received)
        {
            try { Apply(m); }
            catch (Exception e) { Debug.LogException(e); }
        }
        if (room == null || others.Count == 0 || now % 6 != 0) return;
        JsonArray views = new JsonArray();
        foreach (GameObject g in EngineHost.SceneObjects())
        {
            PhotonView v = g.activeInHierarchy ? g.GetComponent<PhotonView>() : null;
            if (v == null || !v.isMine) continue;
            PhotonStream stream = new PhotonStream(true, null);
            Serialize(v, stream, player);
            if (stream.Count > 0) views.Add(new JsonObject { ["view"] = v.viewID, ["data"] = PhotonWire.Pack(stream.ToArray()) });
        }
        if (views.Count > 0) Send("Serialize", views);
    }

    static void Apply(JsonObject m)
    {
        string op = (string)m["op"];
        if (room == null && (op == "playerJoined" || op == "playerLeft" || op == "pname" || op == "pprops" || op == "room" || op == "rpc" || op == "inst" || op == "ser")) return;
        PhotonPlayer from = op == "rpc" || op == "inst" || op == "ser" ? Sender((int)m["from"]) : null;
        switch (op)
        {
            // Only OnJoinedLobby and OnReceivedRoomListUpdate follow; unlike PUN, no
            // OnConnectedToPhoton is broadcast.
            case "welcome":
                connected = true;
                LobbyJoined(m);
                break;
            case "joinedLobby": LobbyJoined(m); break;
            case "roomList": RoomList(m); break;
            case "failed":
                string kind = (string)m["kind"];
                Debug.LogWarning("Photon: " + kind + " failed: " + (string)m["reason"]);
                EngineHost.Broadcast(kind == "random" ? "OnPhotonRandomJoinFailed" : kind == "create" ? "OnPhotonCreateRoomFailed" : "OnPhotonJoinRoomFailed");
                break;
            case "joined":
                leaving = false;
                room = new Room((string)m["room"], 0, (int)m["maxPlayers"]) { isOpen = (bool)m["open"] };
                Merge(room.customProperties, PhotonWire.UnpackTable(m["props"]));
                player.actor = (int)m["actor"];
                masterActor = (int)m["master"];
                others.Clear();
                foreach (JsonNode p in (JsonArray)m["players"]) if ((int)p["actor"] != player.actor) others.Add(NewPlayer(p));
                room.playerCount = others.Count + 1;
                roomList = new RoomInfo[0];
                // Unlike PUN, no OnCreatedRoom is broadcast before this when the join created the
                // room.
                EngineHost.Broadcast("OnJoinedRoom");
                foreach (JsonNode i in (JsonArray)m["insts"]) Apply((JsonObject)i);
                break;
            case "left": // asked for, or kicked; then back in the lobby (autoJoinLobby)
                if (room == null) break;
                room = null;
                leaving = false;
                others.Clear();
                EngineHost.Broadcast("OnLeftRoom");
                LobbyJoined(m);
                break;
            case "playerJoined":
                // The newcomer is added without a callback, unlike PUN, which calls
                // OnPhotonPlayerConnected.
                others.Add(NewPlayer(m));
                room.playerCount = others.Count + 1;
                break;
            case "playerLeft": // its networked objects go with it (PUN's autoCleanUpPlayerObjects)
                int actor = (int)m["actor"];
                PhotonPlayer leaver = Sender(actor);
                others.RemoveAll(p => p.actor == actor);
                // A changed master is taken silently, unlike PUN, which calls
                // OnMasterClientSwitched.
                masterActor = (int)m["master"];
                room.playerCount = others.Count + 1;
                foreach (GameObject g in EngineHost.SceneObjects())
                {
                    PhotonView v = g.GetComponent<PhotonView>();
                    if (v != null && v.ownerActor == actor) UnityEngine.Object.Destroy(g);
                }
                EngineHost.Broadcast("OnPhotonPlayerDisconnected", leaver);
                break;
            case "pname": Sender((int)m["actor"]).name = (string)m["name"]; break;
            // The merge raises no callback, unlike PUN's OnPhotonPlayerPropertiesChanged.
            case "pprops": Merge(Sender((int)m["actor"]).customProperties, PhotonWire.UnpackTable(m["props"])); break;
            case "room":
                if (m["open"] != null) room.isOpen = (bool)m["open"];
                // The merge raises no callback, unlike PUN's OnPhotonCustomRoomPropertiesChanged.
                Merge(room.customProperties, PhotonWire.UnpackTable(m["props"]));
                break;
            case "rpc":
                PhotonView view = FindView((int)m["view"]);
                if (view == null) Debug.LogWarning("Received RPC \"" + (string)m["method"] + "\" for viewID " + (int)m["view"] + " but this PhotonView does not exist!");
                else view.ExecuteRpc((string)m["method"], (object[])PhotonWire.Unpack(m["args"]), from);
                break;
            case "inst":
                Spawn((string)m["prefab"], (Vector3)PhotonWire.Unpack(m["pos"]), (Quaternion)PhotonWire.Unpack(m["rot"]), (object[])PhotonWire.Unpack(m["data"]), from.actor, (int)m["view"]);
                break;
            case "ser":
                foreach (JsonNode e in (JsonArray)m["views"])
                {
                    PhotonView v = FindView((int)e["view"]);
                    if (v != null) Serialize(v, new PhotonStream(false, (object[])PhotonWire.Unpack(e["data"])), from);
                }
                break;
            case "pm": EngineHost.Broadcast("OnPrivateMessage", (string)m["from"], PhotonWire.Unpack(m["msg"])); break;
            case "pmNotFound": EngineHost.Broadcast("OnPrivateMessageNotFound", (string)m["to"]); break;
            case "closed": Closed(); break;
        }
    }

    // The link is gone (Disconnect, or the relay closed it): disconnected at once, the callback on the next frame.
    static void Closed()
    {
        bool was = connected;
        wire.Close();
        wire = null;
        connected = false;
        requests.Clear();
        room = null;
        leaving = false;
        others.Clear();
        roomList = new RoomInfo[0];
        if (was) Later("OnDisconnectedFromPhoton");
        else Later("OnFailedToConnectToPhoton", DisconnectCause.ExceptionConnect);
    }

    static void LobbyJoined(JsonObject m)
    {
        EngineHost.Broadcast("OnJoinedLobby");
        RoomList(m);
    }

    static void RoomList(JsonObject m)
    {
        List<RoomInfo> list = new List<RoomInfo>();
        foreach (JsonNode r in (JsonArray)m["rooms"]) list.Add(new RoomInfo((string)r["name"], (int)r["playerCount"], (int)r["maxPlayers"]));
        roomList = list.ToArray();
        EngineHost.Broadcast("OnReceivedRoomListUpdate");
    }

    static PhotonPlayer NewPlayer(JsonNode p)
    {
        PhotonPlayer pl = new PhotonPlayer((int)p["actor"]) { name = (string)p["name"] };
        Merge(pl.customProperties, PhotonWire.UnpackTable(p["props"]));
        return pl;
    }

    // The player of that actor number in the room (one who has left: a stand-in holding the number).
    static PhotonPlayer Sender(int actor)
    {
        return actor == player.actor ? player : others.Find(p => p.actor == actor) ?? new PhotonPlayer(actor);
    }

    static PhotonView FindView(int viewId)
    {
        foreach (GameObject g in EngineHost.SceneObjects())
        {
            PhotonView v = g.GetComponent<PhotonView>();
            if (v != null && v.viewID == viewId) return v;
        }
        return null;
    }

    // Calls OnPhotonSerializeView on the view's observed component (unset: the first component on its object that has one).
    static void Serialize(PhotonView view, PhotonStream stream, PhotonPlayer sender)
    {
        Component target = view.observed;
        MethodInfo m = target == null ? null : SerializeMethod(target);
        if (target == null)
            foreach (MonoBehaviour mb in view.GetComponents<MonoBehaviour>())
                if ((m = SerializeMethod(mb)) != null) { target = mb; break; }
        if (m != null) m.Invoke(target, new object[] { stream, new PhotonMessageInfo(sender) });
    }

    static MethodInfo SerializeMethod(Component c)
    {
        return c.GetType().GetMethod("OnPhotonSerializeView", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
            new[] { typeof(PhotonStream), typeof(PhotonMessageInfo) }, null);
    }
}

internal class PhotonHandler : MonoBehaviour
{
    internal readonly List<KeyValuePair<int, Action>> queue = new List<KeyValuePair<int, Action>>();

    // Runs what was queued in an earlier frame (queued during or after frame N: runs in frame N+1), then what the relay sent.
    void Update()
    {
        int now = EngineHost.frameCount;
        List<KeyValuePair<int, Action>> due = queue.FindAll(e => e.Key < now);
        queue.RemoveAll(e => e.Key < now);
        foreach (KeyValuePair<int, Action> e in due) e.Value();
        PhotonClient.Poll(now);
    }
}
