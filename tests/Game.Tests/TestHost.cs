// Shared set-up: the engine is one static world, so tests run one at a time. Each game test starts the example as
// a player would: a fresh save folder, the game's statics back to their first values, the web server stand-in behind
// http_proxy, and typed commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestHost
{
	public static readonly WebServer Web;
	static readonly StringWriter output = new StringWriter();
	static readonly List<KeyValuePair<FieldInfo, object>> firstValues = new List<KeyValuePair<FieldInfo, object>>();

	static TestHost()
	{
		// The game's statics as a first start finds them, put back before every start.
		foreach (Type t in typeof(TitleScreenManager).Assembly.GetTypes())
			if (!t.IsGenericTypeDefinition)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly)
						firstValues.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null))));
		System.Net.Sockets.TcpListener free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		free.Start();
		Web = new WebServer(((System.Net.IPEndPoint)free.LocalEndpoint).Port); // a fixed port: a stopped server starts on it again
		free.Stop();
		Web.Start();
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + Web.Port);
		Environment.SetEnvironmentVariable("PHOTON_RELAY_PORT", "1"); // no relay: Photon is offline unless a test starts one
		Console.SetOut(output);
	}

	// A fresh save folder and an empty engine.
	public static string Fresh()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", dir);
		if (PhotonNetwork.connected)
			PhotonNetwork.Disconnect();
		ResetWorld();
		output.GetStringBuilder().Clear();
		return dir;
	}

	// A first start of the game on a fresh save folder; with a user name, that account is registered on the server and
	// saved, as after a login.
	// The server forgets everything first, unless another player of the same test starts.
	public static void StartGame(string user = null, string password = "pw", bool sameServer = false)
	{
		Fresh();
		if (!sameServer)
			Web.Clear();
		if (user != null) {
			Web.Answer("/rushhour/index.php?username=" + user, "password=" + password);
			UserInfo.username = user;
			UserInfo.password = password;
			SaveDataManager.saveUser();
			UserInfo.username = UserInfo.password = string.Empty;
		}
		Program.Start();
	}

	// A restart on the same save folder: statics back to their first values, then the start.
	public static void Restart()
	{
		ResetWorld();
		Program.Start();
	}

	static void ResetWorld()
	{
		EngineHost.Reset();
		foreach (KeyValuePair<FieldInfo, object> first in firstValues)
			first.Key.SetValue(null, Copy(first.Value));
	}

	static object Copy(object value)
	{
		if (value is Array array)
			return array.Clone();
		if (value is System.Collections.IList list && value.GetType().IsGenericType)
			return Activator.CreateInstance(value.GetType(), list);
		return value;
	}

	public static void Run(params string[] commands)
	{
		foreach (string c in commands)
			Assert.True(Program.Run(c), c);
	}

	// The first component of that type in the scene.
	public static T Find<T>() where T : Component
	{
		return EngineHost.SceneObjects().Select(g => g.GetComponent<T>()).First(c => c != null);
	}

	// What `show` prints, one string.
	public static string Screen()
	{
		return string.Join("\n", Program.Show());
	}

	// Everything printed (Debug.Log lines) since the start.
	public static string Log()
	{
		return output.ToString();
	}
}
