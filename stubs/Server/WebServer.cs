// Stand-in for the game's web server: HTTP on 127.0.0.1. The game reaches it through http_proxy, so requests
// arrive in absolute form ("GET http://host/rushhour/login.php?... HTTP/1.1"); it answers by the script name.
// A password is read from the POST body (a form) only, never from the address.
// Accounts, scores and messages are kept in memory while it runs; no hash is checked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;

public class WebServer : LoopbackServer
{
	class Account
	{
		public string password;
		public int carwreck, meter, dailypoint, point, pointDay;
		public bool hasScore;
	}

	class Message
	{
		public int id;
		public string sender, receiver, content, date;
		public bool delivered;
	}

	readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
	readonly List<Message> messages = new List<Message>();

	public static int PortSetting()
	{
		return PortSetting("GAME_SERVER_PORT", 8085);
	}

	public WebServer(int port) : base(port)
	{
	}

	// Forgets every account, score and message, as a restart of the server does.
	public void Clear()
	{
		lock (gate) {
			accounts.Clear();
			messages.Clear();
		}
	}

	protected override void Serve(TcpClient client)
	{
		using (client) {
			try {
				NetworkStream stream = client.GetStream();
				StreamReader reader = new StreamReader(stream, Encoding.ASCII);
				string requestLine = reader.ReadLine(), header;
				int length = 0;
				while (!string.IsNullOrEmpty(header = reader.ReadLine())) {
					if (header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
						length = int.Parse(header.Substring(15).Trim());
				}
				char[] form = new char[length];
				reader.ReadBlock(form, 0, length);
				string[] parts = (requestLine ?? "").Split(' ');
				string body = parts.Length >= 2 ? Answer(parts[1], new string(form)) : "bad request";
				byte[] content = Encoding.UTF8.GetBytes(body);
				byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n");
				stream.Write(head, 0, head.Length);
				stream.Write(content, 0, content.Length);
			} catch (IOException) {
			}
		}
	}

	// target: "http://host//rushhour/login.php?a=b" or "/rushhour/login.php?a=b"; form: the POST body, "password=..."
	public string Answer(string target, string form = "")
	{
		int q = target.IndexOf('?');
		string path = q < 0 ? target : target.Substring(0, q);
		Dictionary<string, string> args = Fields(q < 0 ? "" : target.Substring(q + 1));
		args["password"] = Arg(Fields(form), "password");
		string script = path.Substring(path.LastIndexOf('/') + 1);
		lock (gate) {
			switch (script) {
			case "index.php": return Register(Arg(args, "username"), Arg(args, "password"));
			case "login.php": return Login(Arg(args, "username"), Arg(args, "password")) ? "true" : "false";
			case "postScore.php": return PostScore(args);
			case "getRank.php": return GetRank(args);
			case "getMsg.php": return GetMessages(Arg(args, "username"));
			case "sendMsg.php": return SendMessage(Arg(args, "sender"), Arg(args, "receiver"), Arg(args, "content"));
			default: return "unknown request " + script;
			}
		}
	}

	static Dictionary<string, string> Fields(string encoded)
	{
		Dictionary<string, string> fields = new Dictionary<string, string>();
		foreach (string pair in encoded.Split('&', StringSplitOptions.RemoveEmptyEntries)) {
			int eq = pair.IndexOf('=');
			string key = eq < 0 ? pair : pair.Substring(0, eq);
			string value = eq < 0 ? "" : pair.Substring(eq + 1);
			fields[Unescape(key)] = Unescape(value);
		}
		return fields;
	}

	static string Unescape(string s)
	{
		return Uri.UnescapeDataString(s.Replace('+', ' '));
	}

	static string Arg(Dictionary<string, string> args, string key)
	{
		string value;
		return args.TryGetValue(key, out value) ? value : "";
	}

	static int IntArg(Dictionary<string, string> args, string key)
	{
		float value;
		return float.TryParse(Arg(args, key), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? (int)value : 0;
	}

	string Register(string username, string password)
	{
		if (username.Length == 0 || password.Length == 0)
			return "username and password are required";
		if (accounts.ContainsKey(username))
			return "username already taken";
		accounts[username] = new Account { password = password };
		return "register success";
	}

	bool Login(string username, string password)
	{
		Account account;
		return accounts.TryGetValue(username, out account) && account.password == password;
	}

	static int Today()
	{
		return DateTime.UtcNow.DayOfYear + DateTime.UtcNow.Year * 1000;
	}

	string PostScore(Dictionary<string, string> args)
	{
		string username = Arg(args, "username");
		if (!Login(username, Arg(args, "password")))
			return "invalid account";
		Account a = accounts[username];
		if (a.pointDay != Today()) {
			a.pointDay = Today();
			a.dailypoint = 0;
		}
		a.carwreck = Math.Max(a.carwreck, IntArg(args, "carwreck"));
		a.meter = Math.Max(a.meter, IntArg(args, "meter"));
		a.dailypoint += IntArg(args, "dailypoint");
		a.point += IntArg(args, "point");
		a.hasScore = true;
		return "success";
	}

	static int Score(Account a, string column)
	{
		switch (column) {
		case "carwreck": return a.carwreck;
		case "meter": return a.meter;
		case "dailypoint": return a.pointDay == Today() ? a.dailypoint : 0;
		case "point": return a.point;
		default: return 0;
		}
	}

	// querytype -1: the rank a meter value would take, and the player's record; 0: the player's rank and record;
	// 1: "rank,score,username" entries from rankmin on (range of them); 2: range entries around the player.
	string GetRank(Dictionary<string, string> args)
	{
		string username = Arg(args, "username");
		if (!Login(username, Arg(args, "password")))
			return "invalid account";
		string column = Arg(args, "column");
		List<KeyValuePair<string, int>> board = accounts.Where(a => a.Value.hasScore)
			.Select(a => new KeyValuePair<string, int>(a.Key, Score(a.Value, column)))
			.OrderByDescending(e => e.Value).ThenBy(e => e.Key, StringComparer.Ordinal).ToList();
		int mine = board.FindIndex(e => e.Key == username);
		int record = Score(accounts[username], column);
		switch (IntArg(args, "querytype")) {
		case -1:
			int meter = IntArg(args, "meter");
			return (1 + board.Count(e => e.Key != username && e.Value > meter)) + "," + Math.Max(record, meter);
		case 0:
			return (mine < 0 ? board.Count + 1 : mine + 1) + "," + record;
		default:
			int range = Math.Max(1, IntArg(args, "range"));
			int first = IntArg(args, "querytype") == 2 ? Math.Max(0, mine - range / 2) : Math.Max(0, IntArg(args, "rankmin") - 1);
			return string.Join("...", board.Skip(first).Take(range).Select((e, i) => (first + i + 1) + "," + e.Value + "," + e.Key));
		}
	}

	string GetMessages(string username)
	{
		StringBuilder reply = new StringBuilder();
		foreach (Message m in messages.Where(m => m.receiver == username && !m.delivered)) {
			m.delivered = true;
			reply.Append("tAgM").Append(m.id).Append("TaGp").Append(m.content).Append("TaGp").Append(m.date).Append("TaGp").Append(m.sender);
		}
		return reply.ToString();
	}

	string SendMessage(string sender, string receiver, string content)
	{
		if (!accounts.ContainsKey(receiver))
			return "user not found";
		if (content.Length == 0)
			return "empty message";
		messages.Add(new Message { id = messages.Count + 1, sender = sender, receiver = receiver, content = content, date = DateTime.Today.ToString("yyyy-MM-dd") });
		return "success";
	}
}
