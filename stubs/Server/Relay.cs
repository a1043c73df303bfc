// Stand-in for the Photon cloud (PUN classic's master and game servers): a plain relay on 127.0.0.1.
// It holds lobbies, rooms and players and passes RPCs, instantiations, serialized views, property changes and private messages.
// Protocol: one JSON object a line each way, {"op": NAME, ...}. Game values come tagged by the client
// (stubs/Photon/PhotonWire.cs) and pass through untouched. Each request (hello, lobby, create, join, joinOrCreate,
// random, leave) gets exactly one answer, marked "re": true; everything else is an event. Nothing is kept on disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;

public class Relay : LoopbackServer
{
	class Client
	{
		public Stream stream;
		public string name = "", lobby = "";
		public bool inLobby;
		public Room room;
		public int actor;
		public JsonObject props = new JsonObject();
	}

	class Room
	{
		public string name, lobby;
		public bool open = true, visible = true;
		public int maxPlayers, nextActor = 1;
		public JsonObject props = new JsonObject();
		public readonly List<Client> players = new List<Client>();
		public readonly List<JsonObject> instantiations = new List<JsonObject>(); // sent again to players who join later
		public int Master { get { return players.Min(p => p.actor); } } // lowest actor number
		public bool Full { get { return maxPlayers > 0 && players.Count >= maxPlayers; } }
	}

	readonly List<Client> clients = new List<Client>();
	readonly List<Room> rooms = new List<Room>(); // creation order: join random fills the oldest room first

	public static int PortSetting()
	{
		return PortSetting("PHOTON_RELAY_PORT", 5055);
	}

	public Relay(int port) : base(port)
	{
	}

	public override void Stop()
	{
		base.Stop();
		lock (gate)
			foreach (Client c in clients.ToArray())
				c.stream.Close();
	}

	// One connection: its lines are handled in order, one at a time for the whole relay. Closing it leaves the room.
	protected override void Serve(TcpClient tcp)
	{
		Client c = new Client { stream = tcp.GetStream() };
		lock (gate)
			clients.Add(c);
		try {
			StreamReader reader = new StreamReader(c.stream, new UTF8Encoding(false));
			string line;
			while ((line = reader.ReadLine()) != null) {
				JsonObject m = JsonNode.Parse(line) as JsonObject;
				if (m != null)
					lock (gate)
						Handle(c, m);
			}
		} catch (Exception e) {
			if (!(e is IOException || e is ObjectDisposedException))
				Console.WriteLine("relay: dropped a client: " + e.Message);
		} finally {
			lock (gate) {
				Leave(c, null);
				clients.Remove(c);
			}
			tcp.Close();
		}
	}

	void Handle(Client c, JsonObject m)
	{
		string op = (string)m["op"];
		Room r = c.room;
		switch (op) {
		case "hello": // connected: in the client's lobby at once (PUN's autoJoinLobby)
			c.name = (string)m["name"] ?? "";
			c.lobby = (string)m["lobby"] ?? "";
			c.inLobby = true;
			Reply(c, new JsonObject { ["op"] = "welcome", ["rooms"] = RoomList(c.lobby) });
			break;
		case "name":
			c.name = (string)m["name"] ?? "";
			if (r != null)
				ToOthers(c, new JsonObject { ["op"] = "pname", ["actor"] = c.actor, ["name"] = c.name });
			break;
		case "lobby":
			c.lobby = (string)m["lobby"] ?? "";
			c.inLobby = r == null;
			Reply(c, new JsonObject { ["op"] = "joinedLobby", ["rooms"] = RoomList(c.lobby) });
			break;
		case "leaveLobby":
			c.inLobby = false;
			break;
		case "create": case "join": case "joinOrCreate": case "random":
			Join(c, op, m);
			break;
		case "leave":
			Leave(c, new JsonObject { ["op"] = "left", ["re"] = true });
			break;
		case "kick": // master client only; the kicked player leaves the room as if it had asked to
			Client target = Player(r, m);
			if (target != null && target != c && c.actor == r.Master)
				Leave(target, new JsonObject { ["op"] = "left" });
			break;
		case "rpc": // to the others, or to the one actor in "to"
			if (r == null)
				break;
			int? to = (int?)m["to"];
			m.Remove("to");
			m["from"] = c.actor;
			foreach (Client p in r.players)
				if (p != c && (to == null || p.actor == to))
					Send(p, m);
			break;
		case "inst":
			if (r == null)
				break;
			m["from"] = c.actor;
			r.instantiations.Add(m);
			ToOthers(c, m);
			break;
		case "ser":
			m["from"] = c.actor;
			ToOthers(c, m);
			break;
		case "pprops":
			Client owner = Player(r, m);
			if (owner == null)
				break;
			Merge(owner.props, (JsonObject)m["props"]);
			ToOthers(c, m);
			break;
		case "room": // properties and/or open
			if (r == null)
				break;
			if (m["props"] != null)
				Merge(r.props, (JsonObject)m["props"]);
			if (m["open"] != null) {
				r.open = (bool)m["open"];
				ListChanged(r.lobby);
			}
			ToOthers(c, m);
			break;
		case "pm": // private message by user name, wherever the receiver is
			string name = (string)m["to"] ?? "";
			Client receiver = name == "" ? null : clients.Find(p => p.name == name);
			if (receiver == null)
				Send(c, new JsonObject { ["op"] = "pmNotFound", ["to"] = name });
			else
				Send(receiver, new JsonObject { ["op"] = "pm", ["from"] = c.name, ["msg"] = m["msg"]?.DeepClone() });
			break;
		default:
			Console.WriteLine("relay: unknown op " + op);
			break;
		}
	}

	void Join(Client c, string op, JsonObject m)
	{
		string name = (string)m["room"];
		Room r = op == "random"
			? rooms.Find(x => x.lobby == c.lobby && x.open && x.visible && !x.Full)
			: rooms.Find(x => x.name == name);
		string fail = null;
		if (c.room != null)
			fail = "already in a room";
		else if (op == "random" && r == null)
			fail = "no open room in lobby '" + c.lobby + "'";
		else if (op == "create" && r != null)
			fail = "a room named '" + name + "' exists";
		else if (op == "join" && r == null)
			fail = "no room named '" + name + "'";
		else if (r != null && (!r.open || r.Full))
			fail = "room '" + r.name + "' is closed or full";
		if (fail != null) {
			Reply(c, new JsonObject { ["op"] = "failed", ["kind"] = op == "joinOrCreate" ? "join" : op, ["reason"] = fail });
			return;
		}
		if (r == null) {
			r = new Room {
				name = string.IsNullOrEmpty(name) ? Guid.NewGuid().ToString() : name,
				lobby = (string)m["lobby"] ?? c.lobby,
				maxPlayers = (int)m["maxPlayers"],
				open = (bool)m["open"],
				visible = (bool)m["visible"],
			};
			rooms.Add(r);
		}
		c.name = (string)m["name"] ?? "";
		c.props = (JsonObject)m["props"]?.DeepClone() ?? new JsonObject();
		c.actor = r.nextActor++;
		c.room = r;
		c.inLobby = false;
		r.players.Add(c);
		JsonArray players = new JsonArray();
		foreach (Client p in r.players)
			players.Add(PlayerInfo(p));
		JsonArray insts = new JsonArray();
		foreach (JsonObject i in r.instantiations)
			insts.Add(i.DeepClone());
		Reply(c, new JsonObject {
			["op"] = "joined", ["room"] = r.name, ["maxPlayers"] = r.maxPlayers, ["open"] = r.open, ["props"] = r.props.DeepClone(),
			["actor"] = c.actor, ["master"] = r.Master, ["players"] = players, ["insts"] = insts,
		});
		JsonObject joined = PlayerInfo(c);
		joined["op"] = "playerJoined";
		ToOthers(c, joined);
		ListChanged(r.lobby);
	}

	// Takes c out of its room (the others learn who left and who is master now; the leaver's objects go); then, if
	// answer is set, c is back in its lobby and gets the answer with that lobby's room list.
	void Leave(Client c, JsonObject answer)
	{
		Room r = c.room;
		if (r != null) {
			r.players.Remove(c);
			c.room = null;
			r.instantiations.RemoveAll(i => (int)i["from"] == c.actor);
			if (r.players.Count == 0)
				rooms.Remove(r);
			foreach (Client p in r.players)
				Send(p, new JsonObject { ["op"] = "playerLeft", ["actor"] = c.actor, ["master"] = r.Master });
			ListChanged(r.lobby);
		}
		if (answer != null) {
			c.inLobby = true;
			answer["rooms"] = RoomList(c.lobby);
			Send(c, answer);
		}
	}

	// The player in room r with the message's "actor" number (null when none).
	static Client Player(Room r, JsonObject m)
	{
		return r == null ? null : r.players.Find(p => p.actor == (int)m["actor"]);
	}

	static JsonObject PlayerInfo(Client p)
	{
		return new JsonObject { ["actor"] = p.actor, ["name"] = p.name, ["props"] = p.props.DeepClone() };
	}

	// The lobby's list: its visible, open rooms.
	JsonArray RoomList(string lobby)
	{
		JsonArray list = new JsonArray();
		foreach (Room r in rooms)
			if (r.lobby == lobby && r.visible && r.open)
				list.Add(new JsonObject { ["name"] = r.name, ["playerCount"] = r.players.Count, ["maxPlayers"] = r.maxPlayers });
		return list;
	}

	void ListChanged(string lobby)
	{
		foreach (Client p in clients)
			if (p.inLobby && p.room == null && p.lobby == lobby)
				Send(p, new JsonObject { ["op"] = "roomList", ["rooms"] = RoomList(lobby) });
	}

	static void Merge(JsonObject into, JsonObject from)
	{
		if (from != null)
			foreach (KeyValuePair<string, JsonNode> kv in from)
				into[kv.Key] = kv.Value?.DeepClone();
	}

	void ToOthers(Client c, JsonObject m)
	{
		if (c.room != null)
			foreach (Client p in c.room.players)
				if (p != c)
					Send(p, m);
	}

	void Reply(Client c, JsonObject m)
	{
		m["re"] = true;
		Send(c, m);
	}

	static void Send(Client c, JsonObject m)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(m.ToJsonString() + "\n");
		try {
			c.stream.Write(bytes, 0, bytes.Length);
		} catch (Exception) {
			// gone: its own reader ends and leaves the room
		}
	}
}
