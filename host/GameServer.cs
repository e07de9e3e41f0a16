// Stand-in for the game's server (levels and web documents): a small HTTP server on this machine.
using System;
using System.IO;
using System.Net;
using System.Threading;

/// <summary>
/// Stand-in for the game server: serves the files of a folder over HTTP on 127.0.0.1 at a free port. The host starts one when
/// the setting GAME_SERVE_DIR names a folder, and points GAME_SERVER_URL (the address of "http://gameserver/") at it.
/// </summary>
public sealed class GameServer : IDisposable
{
	readonly HttpListener _listener = new HttpListener();
	readonly string _root;
	public readonly string Url;

	public GameServer(string folder)
	{
		_root = Path.GetFullPath(folder).TrimEnd('/') + "/";
		var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Url = "http://127.0.0.1:" + port + "/";
		_listener.Prefixes.Add(Url);
		_listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	void Serve()
	{
		while (_listener.IsListening)
		{
			HttpListenerContext context;
			try { context = _listener.GetContext(); } catch (Exception) { return; }
			string path = Path.GetFullPath(Path.Combine(_root, Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/')));
			byte[] body = path.StartsWith(_root, StringComparison.Ordinal) && File.Exists(path) ? File.ReadAllBytes(path) : null;
			context.Response.StatusCode = body == null ? 404 : 200;
			if (body != null) context.Response.AddHeader("Last-Modified", File.GetLastWriteTimeUtc(path).ToString("R"));
			if (body != null) context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}

	public void Dispose() => _listener.Close();

	static GameServer _fromSetting;

	/// <summary>Starts the server the setting asks for, once per process.</summary>
	public static void StartFromSetting()
	{
		string dir = Environment.GetEnvironmentVariable("GAME_SERVE_DIR");
		if (_fromSetting != null || string.IsNullOrEmpty(dir)) return;
		_fromSetting = new GameServer(dir);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", _fromSetting.Url);
	}
}
