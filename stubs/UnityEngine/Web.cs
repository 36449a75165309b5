// Stand-in for the Unity engine: WWW and WWWForm over HttpClient; the code's *.example hosts go to GAME_SERVER.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		static int inFlight;
		readonly object gate = new object();
		bool done;
		byte[] body = new byte[0];
		string err;

		public string url { get; private set; }
		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			Interlocked.Increment(ref inFlight);
			Task.Run(() => Fetch(postData, headers));
		}

		async Task Fetch(byte[] postData, Dictionary<string, string> headers)
		{
			byte[] b = new byte[0];
			string e = null;
			try
			{
				var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, Route(url));
				if (postData != null) req.Content = new ByteArrayContent(postData);
				if (headers != null)
					foreach (var h in headers)
						if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
							req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				using (HttpResponseMessage res = await client.SendAsync(req))
				{
					b = await res.Content.ReadAsByteArrayAsync();
					if (!res.IsSuccessStatusCode) e = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (Exception x) { e = x.InnerException != null ? x.InnerException.Message : x.Message; }
			lock (gate) { body = b; err = e; done = true; }
			Interlocked.Decrement(ref inFlight);
		}

		// The code's hosts (*.example) are reached through GAME_SERVER: scheme and host swapped, path and query kept.
		internal static string Route(string url)
		{
			string server = Environment.GetEnvironmentVariable("GAME_SERVER");
			int start = url.IndexOf("://", StringComparison.Ordinal);
			if (string.IsNullOrEmpty(server) || start < 0) return url;
			int end = url.IndexOfAny(new[] { '/', '?', '#' }, start + 3);
			string host = (end < 0 ? url.Substring(start + 3) : url.Substring(start + 3, end - start - 3)).Split(':')[0].ToLowerInvariant();
			if (host != "example" && !host.EndsWith(".example")) return url;
			return server.TrimEnd('/') + (end < 0 ? "/" : url.Substring(end));
		}

		// Waits (up to the time given) until every request started has its answer; false on timeout.
		internal static bool Settle(int timeoutMs)
		{
			return SpinWait.SpinUntil(() => Volatile.Read(ref inFlight) == 0, timeoutMs);
		}

		public bool isDone { get { lock (gate) return done; } }
		/// <summary>
		/// Progress here only jumps from 0 to 1 at the answer; Unity's WWW reports the download's
		/// fraction as it goes.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { lock (gate) return done ? err : null; } }
		public byte[] bytes { get { lock (gate) return done ? body : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public override bool keepWaiting { get { return !isDone; } }
		public void Dispose() { }
	}

	public class WWWForm
	{
		readonly StringBuilder sb = new StringBuilder();
		public void AddField(string fieldName, string value)
		{
			if (sb.Length > 0) sb.Append('&');
			sb.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
		}
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public byte[] data { get { return Encoding.UTF8.GetBytes(sb.ToString()); } }
		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}
	}
}
