// Stand-in for the game's servers (config, time, tables, image download, chip API, analytics, purchase server): an HttpListener on 127.0.0.1 serving 001_SWorker/Data.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using OnePF;

namespace GameServer
{
	public class StubServer
	{
		const int ImgParts = 3;
		const string NoDate = "0000-00-00 00:00:00", DateFormat = "yyyy-MM-dd HH:mm:ss";
		readonly string data;
		readonly object gate = new object();
		readonly List<string> requests = new List<string>();
		readonly Dictionary<string, int> chips = new Dictionary<string, int>();
		readonly HashSet<string> black = new HashSet<string>();
		readonly List<Dictionary<string, string>> payments = new List<Dictionary<string, string>>();
		HttpListener listener;
		byte[][] imgParts;

		readonly string chipsFile;

		// chipsFile (optional): where the chip balances are kept, so that they outlast a restart as on the real server.
		public StubServer(string dataDir, string chipsFile = null)
		{
			data = Path.GetFullPath(dataDir);
			this.chipsFile = chipsFile;
			if (chipsFile != null && File.Exists(chipsFile))
				foreach (string line in File.ReadAllLines(chipsFile)) chips[line.Split(',')[0]] = int.Parse(line.Split(',')[1]);
		}

		public string Url { get; private set; }

		// Every request seen, as "METHOD path?query body" (body URL-decoded).
		public List<string> Requests { get { lock (gate) return new List<string>(requests); } }

		public int Chips(string uid) { lock (gate) { int c; chips.TryGetValue(uid, out c); return c; } }

		// Analytics answers "black" for this uid from now on (the game then shows its dialog and quits).
		public void Black(string uid) { lock (gate) black.Add(uid); }

		public void Start()
		{
			imgParts = ZipImages();
			for (int tries = 0; ; tries++)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				int port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				listener = new HttpListener();
				listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
				try { listener.Start(); Url = "http://127.0.0.1:" + port; break; }
				catch (HttpListenerException) { if (tries > 5) throw; }
			}
			new Thread(Loop) { IsBackground = true, Name = "StubServer" }.Start();
		}

		public void Stop()
		{
			if (listener != null) listener.Close();
		}

		void Loop()
		{
			while (true)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); }
				catch (Exception) { return; }
				try { Handle(ctx); }
				catch (Exception e)
				{
					try { Reply(ctx, 500, Encoding.UTF8.GetBytes(e.Message)); }
					catch (Exception) { } // the listener was closed while answering
				}
			}
		}

		void Handle(HttpListenerContext ctx)
		{
			string body;
			using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
			string path = ctx.Request.Url.AbsolutePath;
			lock (gate) requests.Add(ctx.Request.HttpMethod + " " + ctx.Request.Url.PathAndQuery + " " + WebUtility.UrlDecode(body));
			var form = Form(body);
			foreach (var q in Form(ctx.Request.Url.Query.TrimStart('?'))) form[q.Key] = q.Value;
			string[] seg = path.Trim('/').Split('/');
			byte[] answer = null;

			if (path == "/api/download.php" && Get(form, "datatype") == "conf") answer = Read("conf.txt");
			else if (path == "/api/time.php" || path == "/library/login_api/time.php") answer = Text("" + StubClock.Now.ToUnixTimeSeconds());
			else if (path == "/api/time_format.php") answer = Text(Jst("yyyy/MM/dd HH:mm:ss"));
			else if (seg[0] == "api" && path.EndsWith("/chip_api_v3.php")) answer = Text(Chip(form));
			else if (seg[0] == "api" && path.EndsWith("/download_file.php")) answer = Part(Get(form, "filename"));
			else if (seg.Length == 6 && seg[0] == "api" && seg[2] == "zip" && seg[4] == "Img" && seg[5] == "slice.txt") answer = Text("" + ImgParts);
			else if (seg.Length >= 3 && seg[0] == "api" && !seg.Contains("..")) answer = Read(string.Join("/", seg.Skip(2)));
			else if (path == "/game_app/gameinfo_analytics.php" || path == "/game_app/debug_log.php")
				lock (gate) answer = Text(black.Contains(Get(form, "uid")) ? "black" : "OK");
			else if (seg.Length == 4 && path.StartsWith("/game_app/library/iab_api/")) answer = Purchase(seg[3].Replace(".php", ""), Get(form, "data"));

			if (answer == null)
			{
				Console.Error.WriteLine("[server] 404 " + ctx.Request.HttpMethod + " " + ctx.Request.Url.PathAndQuery);
				Reply(ctx, 404, Text("not found: " + path));
			}
			else Reply(ctx, 200, answer);
		}

		// ---- chip API (form uid, action, point): one balance per uid; answers the new balance, or "NG" for a spend it cannot cover ----
		string Chip(Dictionary<string, string> form)
		{
			string uid = Get(form, "uid");
			int delta;
			int.TryParse(Get(form, "point"), out delta);
			lock (gate)
			{
				int c;
				chips.TryGetValue(uid, out c);
				bool ok = c + delta >= 0;
				if (ok) chips[uid] = c + delta;
				if (ok && chipsFile != null) File.WriteAllLines(chipsFile, chips.Select(p => p.Key + "," + p.Value));
				return ok ? "" + (c + delta) : "NG";
			}
		}

		// ---- image set: Data/Img zipped once (entries relative to Img, e.g. "StoryScene/story1.png") and cut into parts Img_1..N ----
		byte[][] ZipImages()
		{
			var ms = new MemoryStream();
			using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
			{
				string root = Path.Combine(data, "Img");
				foreach (string f in Directory.GetFiles(root, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
					using (var s = zip.CreateEntry(Path.GetRelativePath(root, f).Replace('\\', '/')).Open())
					{
						byte[] b = File.ReadAllBytes(f);
						s.Write(b, 0, b.Length);
					}
			}
			byte[] all = ms.ToArray();
			var parts = new byte[ImgParts][];
			for (int i = 0; i < ImgParts; i++)
				parts[i] = all.Skip(all.Length * i / ImgParts).Take(all.Length * (i + 1) / ImgParts - all.Length * i / ImgParts).ToArray();
			return parts;
		}

		// filename "{languageDir}/Img/Img_{n}.downloadfile"
		byte[] Part(string filename)
		{
			string name = Path.GetFileName(filename);
			int n;
			if (!name.StartsWith("Img_") || !name.EndsWith(".downloadfile")) return null;
			if (!int.TryParse(name.Substring(4, name.Length - 4 - ".downloadfile".Length), out n) || n < 1 || n > ImgParts) return null;
			return imgParts[n - 1];
		}

		// ---- purchase server: payloads are Base64 of UTF-8 JSON; a receipt is paid only if the billing stand-in recorded it ----
		byte[] Purchase(string api, string payload)
		{
			var req = Decode(payload);
			string uid = Get(req, "uid");
			lock (gate)
			{
				switch (api)
				{
					case "default_config": return Read("iab/default_config.txt");
					case "disp_menu": case "disp_1": case "disp_2": case "disp_3": return Read("iab/disp.html");
					case "item_payment_info": return Encode(Items());
					case "user_payment_info": case "verify_receipt":
						var mine = payments.Where(p => p["uid"] == uid).Select(p => p.Where(kv => kv.Key != "uid" && kv.Key != "token").ToDictionary(kv => kv.Key, kv => kv.Value)).ToList();
						return Encode(mine);
					case "buy":
						var item = Items().FirstOrDefault(i => i["data_item_id"] == Get(req, "item_id"));
						string token = Get(req, "purchase_token");
						// A buy is accepted only for a token that the billing stub recorded for
						// this item and that no earlier payment has used; no store is asked.
						if (item == null || !OpenIAB.IsRecordedPurchase(token, item["data_item_id"]) || payments.Any(p => p["token"] == token)) return Text("NG");
						payments.Add(new Dictionary<string, string> {
							{ "uid", uid }, { "token", token }, { "data_id", "" + (payments.Count + 1) }, { "data_item_id", item["data_item_id"] },
							{ "data_payment_status", "20000" }, { "data_app_received_date", NoDate },
							{ "data_expire_date", item["data_payment_type"] == "2" ? Jst(DateFormat, 30 * 86400) : NoDate } });
						return Text("OK");
					case "app_received":
						var ids = Get(req, "data_ids").Trim('[', ']').Split(',').Select(s => s.Trim()).ToList();
						foreach (var p in payments.Where(p => p["uid"] == uid && ids.Contains(p["data_id"]))) p["data_app_received_date"] = Jst(DateFormat);
						return Text("OK");
				}
			}
			return null;
		}

		// Data/iab/items.csv: header, then one item a line; the last column (the reward JSON) is the rest of the line.
		List<Dictionary<string, string>> Items()
		{
			string[] lines = File.ReadAllText(Path.Combine(data, "iab/items.csv")).Split('\n').Where(l => l.Trim() != "").ToArray();
			string[] keys = lines[0].Split(',').Select(k => k.Split(' ')[0]).ToArray();
			return lines.Skip(1).Select(l => l.Split(',', keys.Length)).Select(c => Enumerable.Range(0, keys.Length).ToDictionary(i => keys[i], i => c[i])).ToList();
		}

		static Dictionary<string, string> Decode(string payload)
		{
			var d = new Dictionary<string, string>();
			if (string.IsNullOrEmpty(payload)) return d;
			string b = payload.Replace(' ', '+').Replace('-', '+').Replace('_', '/');
			b += new string('=', (4 - b.Length % 4) % 4);
			using (var doc = JsonDocument.Parse(Convert.FromBase64String(b)))
				foreach (var p in doc.RootElement.EnumerateObject())
					d[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
			return d;
		}

		static byte[] Encode(object value)
		{
			return Text(Convert.ToBase64String(JsonSerializer.SerializeToUtf8Bytes(value)));
		}

		// ---- helpers ----
		// The game shows server times as Japan time (its own epoch is 09:00).
		static string Jst(string format, int addSeconds = 0)
		{
			return StubClock.Now.ToOffset(TimeSpan.FromHours(9)).AddSeconds(addSeconds).ToString(format);
		}

		byte[] Read(string rel)
		{
			string f = Path.GetFullPath(Path.Combine(data, rel));
			return f.StartsWith(data) && File.Exists(f) ? File.ReadAllBytes(f) : null;
		}

		static byte[] Text(string s) { return Encoding.UTF8.GetBytes(s); }

		static string Get(Dictionary<string, string> d, string key) { string v; return d.TryGetValue(key, out v) ? v : ""; }

		static Dictionary<string, string> Form(string s)
		{
			var d = new Dictionary<string, string>();
			foreach (string pair in s.Split('&'))
			{
				int i = pair.IndexOf('=');
				if (i > 0) d[WebUtility.UrlDecode(pair.Substring(0, i))] = WebUtility.UrlDecode(pair.Substring(i + 1));
			}
			return d;
		}

		static void Reply(HttpListenerContext ctx, int status, byte[] body)
		{
			ctx.Response.StatusCode = status;
			ctx.Response.ContentLength64 = body.Length;
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
		}
	}
}
