// Stand-in for the game's web server and the Photon cloud (a relay): one console program on 127.0.0.1.
using System;
using System.Threading;

static class Program
{
	public static int Main(string[] args)
	{
		WebServer web = new WebServer(WebServer.PortSetting());
		web.Start();
		Console.WriteLine("web server stand-in on 127.0.0.1:" + web.Port);
		Relay relay = new Relay(Relay.PortSetting());
		relay.Start();
		Console.WriteLine("photon relay stand-in on 127.0.0.1:" + relay.Port);
		ManualResetEvent stop = new ManualResetEvent(false);
		Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
		AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
		stop.WaitOne();
		relay.Stop();
		web.Stop();
		return 0;
	}
}
