// Part of the stand-in for the Unity engine: WWW as a real HTTP GET.
// WWW_REWRITE="from=to" replaces a URL prefix (how runs point the backend's URLs at this machine).
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		/// <summary>
		/// The five-second timeout belongs to this stub, since Unity's WWW has no timeout.
		/// </summary>
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
		volatile bool done;
		byte[] data = new byte[0];
		string err;

		public WWW(string url)
		{
			string rw = Environment.GetEnvironmentVariable("WWW_REWRITE");
			int eq = rw == null ? -1 : rw.IndexOf('=');
			if (eq > 0 && url.StartsWith(rw.Substring(0, eq), StringComparison.Ordinal)) url = rw.Substring(eq + 1) + url.Substring(eq);
			Task.Run(async () =>
			{
				try
				{
					using (HttpResponseMessage r = await http.GetAsync(url))
					{
						data = await r.Content.ReadAsByteArrayAsync();
						if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
					}
				}
				catch (Exception e) { err = e is TaskCanceledException ? "Request timeout" : e.Message; }
				done = true;
			});
		}

		public bool isDone { get { return done; } }
		public override bool keepWaiting { get { return !done; } }
		public string error { get { return done ? err : null; } }
		public byte[] bytes { get { return done ? data : new byte[0]; } }
		public string text { get { return done ? Encoding.UTF8.GetString(data) : ""; } }
		public Texture2D texture
		{
			get { Texture2D t = new Texture2D(2, 2); t.LoadImage(bytes); return t; }
		}
	}
}
