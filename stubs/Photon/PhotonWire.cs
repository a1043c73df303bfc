// Stand-in for the Photon client library's peer (ExitGames PhotonPeer): a TCP link to the relay (stubs/Server/Relay.cs).
// One JSON object a line, read on a background thread, and the typed encoding of the values that travel.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using ExitGames.Client.Photon;
using UnityEngine;

internal class PhotonWire
{
	readonly TcpClient tcp;
	readonly Queue<JsonObject> inbox = new Queue<JsonObject>();
	int answersIn; // answers ("re") in the inbox
	bool closed;

	// Setting PHOTON_RELAY_PORT (default 5055), on 127.0.0.1. Null when nothing listens there.
	internal static PhotonWire Open()
	{
		int port;
		if (!int.TryParse(Environment.GetEnvironmentVariable("PHOTON_RELAY_PORT"), out port))
			port = 5055;
		TcpClient tcp = new TcpClient();
		try
		{
			if (tcp.ConnectAsync("127.0.0.1", port).Wait(2000)) return new PhotonWire(tcp);
		}
		catch (Exception) { }
		tcp.Close();
		return null;
	}

	PhotonWire(TcpClient tcp)
	{
		this.tcp = tcp;
		tcp.NoDelay = true;
		new Thread(ReadLoop) { IsBackground = true, Name = "PhotonWire" }.Start();
	}

	void ReadLoop()
	{
		try
		{
			StreamReader reader = new StreamReader(tcp.GetStream(), new UTF8Encoding(false));
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				JsonObject m = (JsonObject)JsonNode.Parse(line);
				lock (inbox) { inbox.Enqueue(m); if (m["re"] != null) answersIn++; Monitor.PulseAll(inbox); }
			}
		}
		catch (Exception) { }
		lock (inbox) { closed = true; inbox.Enqueue(new JsonObject { ["op"] = "closed" }); Monitor.PulseAll(inbox); }
	}

	internal void Send(JsonObject m)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(m.ToJsonString() + "\n");
		try { tcp.GetStream().Write(bytes, 0, bytes.Length); }
		catch (Exception) { tcp.Close(); } // the read loop ends too and reports "closed"
	}

	internal void Close() { tcp.Close(); }

	// The messages received so far, in order. Waits (up to 5 s) for the first `due` answers; hands out no answer past them.
	// Returns how many of the due answers are among them.
	internal int Take(int due, List<JsonObject> into)
	{
		int answers = 0;
		lock (inbox)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(5);
			while (answersIn < due && !closed && DateTime.UtcNow < end) Monitor.Wait(inbox, end - DateTime.UtcNow);
			while (inbox.Count > 0)
			{
				bool answer = inbox.Peek()["re"] != null;
				if (answer && answers == due) break;
				if (answer) { answers++; answersIn--; }
				into.Add(inbox.Dequeue());
			}
		}
		return answers;
	}

	// Values are tagged so they come back as the same type: ["b",true] ["i",1] ["f",1.5] ["s","x"] ["S",[..]] ["I",[..]]
	// ["o",[tagged..]] ["v",[x,y,z]] ["q",[x,y,z,w]] ["h",{key:tagged}]; null is null.
	internal static JsonNode Pack(object v)
	{
		switch (v)
		{
			case null: return null;
			case bool b: return Tag("b", b);
			case int i: return Tag("i", i);
			case float f: return Tag("f", Float(f));
			case string s: return Tag("s", s);
			case Vector3 p: return Tag("v", new JsonArray(Float(p.x), Float(p.y), Float(p.z)));
			case Quaternion q: return Tag("q", new JsonArray(Float(q.x), Float(q.y), Float(q.z), Float(q.w)));
			case string[] a: return Tag("S", new JsonArray(a.Select(x => (JsonNode)x).ToArray()));
			case int[] a: return Tag("I", new JsonArray(a.Select(x => (JsonNode)x).ToArray()));
			case object[] a: return Tag("o", new JsonArray(a.Select(Pack).ToArray()));
			case Hashtable h: return Tag("h", PackTable(h));
		}
		throw new ArgumentException("Photon cannot send a value of type " + v.GetType().Name);
	}

	internal static JsonObject PackTable(Hashtable h)
	{
		JsonObject o = new JsonObject();
		foreach (KeyValuePair<object, object> kv in h) o[(string)kv.Key] = Pack(kv.Value);
		return o;
	}

	internal static object Unpack(JsonNode n)
	{
		if (n == null) return null;
		JsonNode v = n[1];
		switch ((string)n[0])
		{
			case "b": return (bool)v;
			case "i": return (int)v;
			case "f": return Float(v);
			case "s": return (string)v;
			case "v": return new Vector3(Float(v[0]), Float(v[1]), Float(v[2]));
			case "q": return new Quaternion(Float(v[0]), Float(v[1]), Float(v[2]), Float(v[3]));
			case "S": return ((JsonArray)v).Select(x => (string)x).ToArray();
			case "I": return ((JsonArray)v).Select(x => (int)x).ToArray();
			case "o": return ((JsonArray)v).Select(Unpack).ToArray();
			case "h": return UnpackTable(v);
		}
		throw new ArgumentException("unknown value tag " + n[0]);
	}

	internal static Hashtable UnpackTable(JsonNode o)
	{
		Hashtable h = new Hashtable();
		if (o != null) foreach (KeyValuePair<string, JsonNode> kv in (JsonObject)o) h[kv.Key] = Unpack(kv.Value);
		return h;
	}

	static JsonArray Tag(string tag, JsonNode value) { return new JsonArray(tag, value); }

	// JSON has no NaN or infinity: those travel as text.
	static JsonNode Float(float f) { return float.IsFinite(f) ? (JsonNode)f : f.ToString("R", CultureInfo.InvariantCulture); }
	static float Float(JsonNode n) { return n.GetValueKind() == System.Text.Json.JsonValueKind.String ? float.Parse((string)n, CultureInfo.InvariantCulture) : (float)n; }
}
