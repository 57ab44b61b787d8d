// Stand-in of the game's PHP server (listener and dispatch): an HttpListener on a free port of
// 127.0.0.1 that answers each path the client calls, in the format the client reads.
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Web;

namespace GameServer
{
	/// <summary>One request: its path and its form fields (query and url-encoded body merged).</summary>
	public class Request
	{
		public string Path;
		public Dictionary<string, string> Form = new Dictionary<string, string>();

		/// <summary>A missing field reads as "".</summary>
		public string this[string key] => Form.TryGetValue(key, out var v) ? v : "";
	}

	public class Reply
	{
		public int Status = 200;
		public string Type = "text/plain; charset=utf-8";
		public byte[] Body = Array.Empty<byte>();

		public static Reply Text(string s) => new Reply { Body = Encoding.UTF8.GetBytes(s) };
		public static Reply Json(JsonNode n) => new Reply { Type = "application/json; charset=utf-8", Body = Encoding.UTF8.GetBytes(n.ToJsonString()) };
		public static Reply Bytes(byte[] b) => new Reply { Type = "application/octet-stream", Body = b ?? Array.Empty<byte>() };
		public static Reply NotFound() => new Reply { Status = 404, Body = Encoding.UTF8.GetBytes("Not Found") };
	}

	public partial class Server : IDisposable
	{
		/// <summary>Everything the server keeps; every handler runs under lock (State).</summary>
		public State State = new State();
		/// <summary>Handlers by path; a key ending in "/" answers every path under it.</summary>
		public Dictionary<string, Func<Request, Reply>> Paths = new Dictionary<string, Func<Request, Reply>>();
		public string Url { get; private set; }

		HttpListener listener;

		public Server()
		{
			AddStart();
			AddProfile();
			AddEconomy();
			AddRaids();
			AddAlliance();
			AddLeaderboard();
			AddTimers();
			AddCloud();
			AddLevel();
			AddTools();
		}

		// Paths added by other parts of the project, each in its own Server.<Area>.cs file.
		partial void AddTimers();
		partial void AddCloud();
		partial void AddLevel();

		public void Start()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Url = "http://127.0.0.1:" + port;
			listener = new HttpListener();
			listener.Prefixes.Add(Url + "/");
			listener.Start();
			new Thread(Loop) { IsBackground = true }.Start();
		}

		void Loop()
		{
			while (listener != null && listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); }
				catch (Exception) { return; }
				ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
			}
		}

		void Handle(HttpListenerContext ctx)
		{
			var req = new Request { Path = ctx.Request.Url.AbsolutePath };
			Parse(ctx.Request.Url.Query, req.Form);
			// A client that went away before its body arrived (a game restarted) gets no reply.
			if (ctx.Request.HasEntityBody)
				try
				{
					using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
						Parse(r.ReadToEnd(), req.Form);
				}
				catch (IOException) { return; }
			Reply reply;
			lock (State)
			{
				State.Received.Add(req);
				var handler = Find(req.Path);
				try { reply = handler == null ? Reply.NotFound() : handler(req); }
				catch (Exception e) { reply = new Reply { Status = 500, Body = Encoding.UTF8.GetBytes(e.ToString()) }; }
			}
			try
			{
				ctx.Response.StatusCode = reply.Status;
				ctx.Response.ContentType = reply.Type;
				ctx.Response.ContentLength64 = reply.Body.Length;
				ctx.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
				ctx.Response.Close();
			}
			catch (Exception) { }
		}

		Func<Request, Reply> Find(string path)
		{
			if (Paths.TryGetValue(path, out var h))
				return h;
			string best = null;
			foreach (var key in Paths.Keys)
				if (key.EndsWith("/") && path.StartsWith(key) && (best == null || key.Length > best.Length))
					best = key;
			return best == null ? null : Paths[best];
		}

		static void Parse(string text, Dictionary<string, string> form)
		{
			var q = HttpUtility.ParseQueryString(text.TrimStart('?'));
			foreach (string key in q.AllKeys)
				if (key != null)
					form[key] = q[key];
		}

		public void Stop()
		{
			var l = listener;
			listener = null;
			if (l != null && l.IsListening)
				l.Close();
		}

		public void Dispose() => Stop();

		// Shared helpers of the handlers.

		/// <summary>The server's clock: the wall clock moved on by State.Clock seconds.</summary>
		long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds() + State.Clock;
		DateTime Utc => DateTimeOffset.FromUnixTimeSeconds(Now).UtcDateTime;
		static string Date(long unix) => DateTimeOffset.FromUnixTimeSeconds(unix).UtcDateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

		/// <summary>A number the client sent or the state keeps; anything unreadable is 0.</summary>
		static double D(string s) => double.TryParse((s ?? "").Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : 0;
		static string N(double d) => d == Math.Floor(d) && Math.Abs(d) < 1e15 ? ((long)d).ToString(CultureInfo.InvariantCulture) : d.ToString(CultureInfo.InvariantCulture);
		/// <summary>Whole-number text, for fields the client reads with int.Parse.</summary>
		static string I(string s) => ((long)D(s)).ToString(CultureInfo.InvariantCulture);

		/// <summary>The signature check of Hash.cs: lowercase hex MD5 of value + secret key.</summary>
		bool Signed(Request r, string field) => r["Hash"] == Md5(r[field] + State.SecretKey);

		public static string Md5(string s) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();

		static JsonObject Obj(IEnumerable<KeyValuePair<string, string>> kv)
		{
			var o = new JsonObject();
			foreach (var p in kv)
				o[p.Key] = p.Value;
			return o;
		}

		static JsonObject Flag(string key, string value = "true") => new JsonObject { [key] = value };
	}
}
