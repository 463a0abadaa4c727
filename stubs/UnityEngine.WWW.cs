// Stand-in for the Unity engine's WWW and WWWForm: real HTTP (GET, and POST of form fields),
// done when the object is made. An address on the code's server hosts (dev.example and
// api.app-server.example) goes to the base address in the GAME_SERVER setting instead, so no fixed
// address is ever called; a hit for the analytics service is taken as received (its stand-in).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
		public void AddField(string name, string value) { m_Fields.Add(new KeyValuePair<string, string>(name, value ?? "")); }
		public void AddField(string name, int value) { AddField(name, value.ToString()); }
		public void AddBinaryData(string name, byte[] data) { AddField(name, Convert.ToBase64String(data)); }
		public void AddBinaryData(string name, byte[] data, string file, string mime) { AddBinaryData(name, data); }
		public byte[] data { get { return new FormUrlEncodedContent(m_Fields).ReadAsByteArrayAsync().Result; } }
	}

	public class WWW : IDisposable
	{
		/// <summary>The game server's hosts named in the code: the development server and the production URL-list server.</summary>
		public static readonly string[] ServerHosts = { "dev.example", "api.app-server.example" };
		/// <summary>The analytics service: a hit sent there is taken as received, nothing leaves the machine.</summary>
		public const string AnalyticsHost = "www.google-analytics.com";
		/// <summary>The hits the analytics service has received, oldest first.</summary>
		public static readonly List<string> analyticsHits = new List<string>();
		static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
		byte[] m_Bytes;

		/// <summary>Where an address on the code's server host is sent: the GAME_SERVER setting.</summary>
		public static string redirect(string url)
		{
			string server = Environment.GetEnvironmentVariable("GAME_SERVER");
			if (string.IsNullOrEmpty(server) || !Uri.TryCreate(url, UriKind.Absolute, out Uri u) || Array.IndexOf(ServerHosts, u.Host) < 0) return url;
			return server.TrimEnd('/') + u.PathAndQuery;
		}

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			try
			{
				if (url.StartsWith("file://") || File.Exists(url))
				{
					m_Bytes = File.ReadAllBytes(url.StartsWith("file://") ? url.Substring(7) : url);
				}
				else if (url.Contains("://" + AnalyticsHost + "/"))
				{
					lock (analyticsHits) analyticsHits.Add(url);
					m_Bytes = new byte[0];
				}
				else
				{
					string target = redirect(url);
					HttpResponseMessage r = form == null ? s_Client.GetAsync(target).Result : s_Client.PostAsync(target, new FormUrlEncodedContent(form.m_Fields)).Result;
					m_Bytes = r.Content.ReadAsByteArrayAsync().Result;
					responseHeaders = new Dictionary<string, string>();
					foreach (var h in r.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
					if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				error = (e.InnerException ?? e).Message;
				m_Bytes = new byte[0];
			}
		}
		public string url { get; }
		public string error { get; private set; }
		public bool isDone { get { return true; } }
		public float progress { get { return 1; } }
		public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();
		public byte[] bytes { get { return m_Bytes; } }
		public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
		public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(m_Bytes); return t; } }
		public AssetBundle assetBundle { get { return string.IsNullOrEmpty(error) ? new AssetBundle { name = url } : null; } }
		public void Dispose() { }
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) { return new WWW(url); }
		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc) { return new WWW(url); }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s ?? ""); }
	}
}
