// Stand-in of Unity's legacy WWW and WWWForm: real HTTP with System.Net.Http (a GET, or a
// url-encoded POST when a form is given). The request completes before the next frame.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using StandIn;

namespace UnityEngine
{
	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		internal static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
		volatile bool done;
		string errorText;
		byte[] data = new byte[0];

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			Task task = Send(url, form);
			Engine.Track(task);
		}

		async Task Send(string url, WWWForm form)
		{
			try
			{
				HttpResponseMessage response = form == null
					? await client.GetAsync(url).ConfigureAwait(false)
					: await client.PostAsync(url, new FormUrlEncodedContent(form.fields)).ConfigureAwait(false);
				data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (!response.IsSuccessStatusCode) errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				errorText = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host";
			}
			// As in Unity, the script sees it done at the next frame, never in the middle of one.
			Engine.Post(() => done = true);
		}

		public string url { get; private set; }
		public bool isDone { get { return done; } }
		public override bool keepWaiting { get { return !done; } }
		public string error { get { return done ? errorText : null; } }
		public string text { get { return done ? Encoding.UTF8.GetString(data) : ""; } }
		public byte[] bytes { get { return done ? data : new byte[0]; } }
		public AssetBundle assetBundle { get { return done && errorText == null ? AssetBundle.FromBytes(System.IO.Path.GetFileNameWithoutExtension(url), data) : null; } }
		public void Dispose() { }

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }
	}
}
