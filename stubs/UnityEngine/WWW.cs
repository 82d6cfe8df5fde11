// Stand-in for the Unity engine: WWW and WWWForm, as real HTTP through HttpClient (and file:// reads).
// GAME_SERVER_URL (environment, e.g. http://127.0.0.1:PORT/) replaces the scheme, host and port of every http(s) address,
// so no run reaches another host; without it http(s) requests end with an error. Textures and bundles from a response
// come back as blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		/// <summary>
		/// A request that runs past 30 seconds ends with the exception's message as its error.
		/// Unity's WWW offers no such timeout setting.
		/// </summary>
		static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		readonly string m_Url;
		Task<KeyValuePair<byte[], string>> m_Task;
		byte[] m_Bytes;
		string m_Error;
		bool m_Done;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_Url = url;
			Uri absolute;
			if (!Uri.TryCreate(url, UriKind.Absolute, out absolute))
			{
				// Unity: an address that is no URL ends at once with an error
				m_Error = "<url> malformed";
				m_Done = true;
				return;
			}
			if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
			{
				string path = "/" + Uri.UnescapeDataString(url.Substring("file:".Length).TrimStart('/'));	// file:///x and file:////x (no host) alike
				// Unity: a file read too is done at a later frame, never at once
				m_Task = Task.FromResult(File.Exists(path) ? new KeyValuePair<byte[], string>(File.ReadAllBytes(path), null)
					: new KeyValuePair<byte[], string>(new byte[0], "Couldn't open file " + path));
				EngineHost.s_Requests.Add(this);
				return;
			}
			string target = Redirect(url);
			if (target == null)
			{
				m_Error = "GAME_SERVER_URL is not set: " + url + " was not requested";
				m_Done = true;
				return;
			}
			m_Task = Send(target, postData, headers);
			EngineHost.s_Requests.Add(this);
		}

		// 固定のサーバーアドレスを GAME_SERVER_URL に向ける
		internal static string Redirect(string url)
		{
			string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			if (string.IsNullOrEmpty(server)) return null;
			return server.TrimEnd('/') + new Uri(url).PathAndQuery;
		}

		static async Task<KeyValuePair<byte[], string>> Send(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				using (HttpRequestMessage req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url))
				{
					if (postData != null) req.Content = new ByteArrayContent(postData);
					if (headers != null)
					{
						foreach (KeyValuePair<string, string> h in headers)
						{
							if (req.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase)) req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
							else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					}
					using (HttpResponseMessage res = await s_Client.SendAsync(req).ConfigureAwait(false))
					{
						byte[] body = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
						string error = res.IsSuccessStatusCode ? null : (int)res.StatusCode + " " + res.ReasonPhrase;
						return new KeyValuePair<byte[], string>(body, error);
					}
				}
			}
			catch (Exception e)
			{
				return new KeyValuePair<byte[], string>(new byte[0], e.GetBaseException().Message);
			}
		}

		// 応答を待って取り込む (EngineHost がフレームの頭で呼ぶので、結果はフレームの途中で変わらない)
		internal void WaitDone()
		{
			if (m_Done) return;
			KeyValuePair<byte[], string> r = m_Task.GetAwaiter().GetResult();
			m_Bytes = r.Key;
			m_Error = r.Value;
			m_Done = true;
			EngineHost.s_Requests.Remove(this);
		}

		public bool isDone { get { return m_Done; } }
		/// <summary>
		/// Only 0 or 1 here. Unity reports the fraction downloaded so far.
		/// </summary>
		public float progress { get { return m_Done ? 1f : 0f; } }
		public float uploadProgress { get { return m_Done ? 1f : 0f; } }
		public string error { get { return m_Error; } }
		/// <summary>
		/// Blocks the calling thread until the response arrives, so reading bytes or text early
		/// never fails. Unity throws an exception saying the WWW is not ready when these are read
		/// before isDone.
		/// </summary>
		public byte[] bytes { get { WaitDone(); return m_Bytes ?? new byte[0]; } }
		public string text { get { return new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF'); } }
		public Texture2D texture { get { return new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(new Uri(m_Url).AbsolutePath) }; } }
		public Texture2D textureNonReadable { get { return texture; } }
		public AssetBundle assetBundle { get { return m_Error == null ? new AssetBundle { name = Path.GetFileNameWithoutExtension(new Uri(m_Url).AbsolutePath), m_Contents = text } : null; } }

		/// <summary>
		/// Only stops the engine from completing this request. The HTTP task keeps running and
		/// isDone stays false, whereas Unity's Dispose aborts a download in progress.
		/// </summary>
		public void Dispose() { EngineHost.s_Requests.Remove(this); }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
		public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value)); }

		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}

		// name=value&… (URL エンコード)
		public byte[] data
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, string> f in m_Fields)
				{
					if (sb.Length > 0) sb.Append('&');
					sb.Append(WWW.EscapeURL(f.Key)).Append('=').Append(WWW.EscapeURL(f.Value));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
	}
}
