// Stand-in for UnityEngine's WWW (Unity engine, not in the repo): a real HTTP GET (HttpClient) or file:// read run in the
// background; coroutines wait on it through IYieldWait. Reading a result before it is done waits for it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable, IYieldWait
	{
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task task;
		byte[] _bytes = new byte[0];
		string _error;
		Dictionary<string, string> _headers = new();
		public string url { get; }
		public WWW(string url)
		{
			this.url = url;
			// A local file is read at once, so its result is ready on the next frame however fast frames run.
			task = url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Fetch(url) : Task.Run(() => Fetch(GameServer(url)));
		}
		// The game server's name resolves to the machine the setting GAME_SERVER_URL names, as a hosts entry would.
		static string GameServer(string u)
		{
			string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			return !string.IsNullOrEmpty(server) && u != null && u.StartsWith("http://gameserver/") ? server.TrimEnd('/') + u.Substring(17) : u;
		}
		async Task Fetch(string u)
		{
			try
			{
				if (u.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					string path = Uri.UnescapeDataString(u.Substring(7));
					if (!File.Exists(path)) { _error = "Couldn't open file " + path; return; }
					_bytes = File.ReadAllBytes(path);
					_headers = new Dictionary<string, string> { ["STATUS"] = "HTTP/1.1 200 OK", ["CONTENT-LENGTH"] = _bytes.Length.ToString() };
					return;
				}
				using var resp = await http.GetAsync(u);
				_bytes = await resp.Content.ReadAsByteArrayAsync();
				var h = new Dictionary<string, string> { ["STATUS"] = $"HTTP/{resp.Version} {(int)resp.StatusCode} {resp.ReasonPhrase}" };
				foreach (var kv in resp.Headers) h[kv.Key] = string.Join(", ", kv.Value);
				foreach (var kv in resp.Content.Headers) h[kv.Key] = string.Join(", ", kv.Value);
				_headers = h;
				if (!resp.IsSuccessStatusCode) _error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
			}
			catch (Exception e) { _error = e is TaskCanceledException ? "Request timeout" : e.InnerException?.Message ?? e.Message; }
		}
		void Wait() { try { task.Wait(); } catch (AggregateException) { } }
		// Frames run faster than real time: a frame that asks about a pending request gives it up to 30 ms of real time.
		public bool isDone => task.IsCompleted || task.Wait(30);
		bool IYieldWait.KeepWaiting => !isDone;
		public string error { get { Wait(); return _error; } }
		public byte[] bytes { get { Wait(); return _bytes; } }
		public Dictionary<string, string> responseHeaders { get { Wait(); return _headers; } }
		public string text
		{
			get
			{
				Wait(); var b = _bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}
		// Non-image data leaves an 8x8 placeholder, as Unity's "?" texture.
		public void LoadImageIntoTexture(Texture2D tex)
		{
			if (tex == null) return;
			if (!tex.LoadImage(bytes)) { tex.Resize(8, 8); var q = new Color[64]; for (int i = 0; i < 64; i++) q[i] = Color.red; tex.SetPixels(q); }
		}
		public void Dispose() { }
		public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
	}
}
