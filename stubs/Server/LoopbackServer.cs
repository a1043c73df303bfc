// The listener both server stand-ins share: TCP on 127.0.0.1, the port from a setting, one task a connection.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

public abstract class LoopbackServer
{
	readonly TcpListener listener;
	protected readonly object gate = new object();

	protected LoopbackServer(int port)
	{
		listener = new TcpListener(IPAddress.Loopback, port);
	}

	protected static int PortSetting(string name, int fallback)
	{
		int port;
		return int.TryParse(Environment.GetEnvironmentVariable(name), out port) ? port : fallback;
	}

	public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

	public void Start()
	{
		listener.Start();
		Task.Run(AcceptLoop);
	}

	public virtual void Stop()
	{
		listener.Stop();
	}

	async Task AcceptLoop()
	{
		while (true) {
			TcpClient client;
			try {
				client = await listener.AcceptTcpClientAsync();
			} catch (Exception) {
				return; // stopped
			}
			client.NoDelay = true;
			_ = Task.Run(() => Serve(client));
		}
	}

	protected abstract void Serve(TcpClient client);
}
