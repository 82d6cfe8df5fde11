// Stand-in for the game's server (the API, battle and download hosts of SystemManager): a plain HttpListener on
// 127.0.0.1, not a rebuild of the server. It implements no game rule. Every answer is a file of data/ :
//   - an API path (user/login, battle/info, ...) answers data/<path>.json, the envelope that ResponseData reads;
//     where the answer depends on what the request asks for, data/<path>@<name>=<value>.json answers the requests whose
//     parameter <name> is <value> (singleBattle/teamReserveAction@act_cd=2.json: an attack), else data/<path>@step_cd=<n>.json
//     the requests made at the account's tutorial step n, which the server keeps from the last tutorial/step;
//   - a download path (the download_url values of data/download/downloadList.json) answers data/<path>(.json) as it is;
//     one with a query (master/story?id=12) answers data/<path>_<query values>(.json) (master/story_12.json).
// A request's parameters are read as Server sends them: the form (or query) field "p" is Util.EncryptAES of
// key<ESCAPE_EQUALS>value pairs joined by ESCAPE_AND. In a data file, a string "{{name}}" is replaced by the request's
// parameter "name" (a number stays a number; "{{name|text}}" gives text where the request leaves it empty or out), and "{{server_time}}" by the stand-in's clock, so that the client gets
// back what it sent. A path without a data file answers an error envelope (code 99999) that the client shows.
// Purchases answer unpaid: purchase/check passes, the store stand-in (stubs/Store) answers unpaid, and purchase/buyMoon's
// data file answers unpaid too.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace GameServer
{
	public class StandInServer
	{
		// サーバーシステムエラー (NetworkAPI_Base.IsServerSystemError)
		public const int NO_DATA_CODE = 99999;

		static readonly Regex s_Placeholder = new Regex("\"\\{\\{([A-Za-z0-9_]+(?:\\|[^{}\"]*)?)\\}\\}\"|\\{\\{([A-Za-z0-9_]+(?:\\|[^{}\"]*)?)\\}\\}");
		static readonly Regex s_Name = new Regex("^[A-Za-z0-9_-]+$");
		static readonly Regex s_Number = new Regex("^-?(0|[1-9][0-9]*)(\\.[0-9]+)?$");

		readonly string m_DataDir;
		HttpListener m_Listener;

		/// <summary>Base URL (http://127.0.0.1:PORT/) while running, else null.</summary>
		public string BaseUrl { get; private set; }

		readonly Dictionary<string, Dictionary<string, string>> m_LastRequest = new Dictionary<string, Dictionary<string, string>>();

		/// <summary>dataDir: the data folder; by default stubs/GameServer/data of the checkout that holds the program.</summary>
		public StandInServer(string dataDir = null)
		{
			m_DataDir = dataDir ?? FindDataDir(AppContext.BaseDirectory) ?? FindDataDir(Environment.CurrentDirectory);
		}

		static string FindDataDir(string dir)
		{
			for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
			{
				string data = Path.Combine(d.FullName, "stubs", "GameServer", "data");
				if (Directory.Exists(data)) return data;
			}
			return null;
		}

		/// <summary>Starts listening on 127.0.0.1:port (0 = a free port) and gives back the base URL.</summary>
		public string Start(int port = 0)
		{
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			BaseUrl = "http://127.0.0.1:" + port + "/";
			m_Listener = new HttpListener();
			m_Listener.Prefixes.Add(BaseUrl);
			m_Listener.Start();
			Task.Run(() => Loop(m_Listener));
			return BaseUrl;
		}

		/// <summary>The parameters of the last request to an API path (e.g. "user/login"), or null: what the client sent.</summary>
		public Dictionary<string, string> GetLastRequest(string path)
		{
			lock (m_LastRequest)
			{
				Dictionary<string, string> param;
				return m_LastRequest.TryGetValue(path, out param) ? new Dictionary<string, string>(param) : null;
			}
		}

		public void Stop()
		{
			if (m_Listener == null) return;
			m_Listener.Close();
			m_Listener = null;
			BaseUrl = null;
		}

		async Task Loop(HttpListener listener)
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = await listener.GetContextAsync().ConfigureAwait(false); }
				catch (Exception) { return; }	// Stop()
				try { Answer(ctx); }
				catch (Exception e) { Console.Error.WriteLine("GameServer: " + e.Message); }
				finally { ctx.Response.Close(); }
			}
		}

		void Answer(HttpListenerContext ctx)
		{
			string path = ctx.Request.Url.AbsolutePath.Trim('/');
			string body = string.Empty;
			if (ctx.Request.HasEntityBody)
			{
				using (StreamReader r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
			}
			string p = Field(body, "p") ?? Field(ctx.Request.Url.Query.TrimStart('?'), "p");
			Dictionary<string, string> param = p != null ? Decode(p) : new Dictionary<string, string>();
			bool isApi = p != null || ctx.Request.HttpMethod == "POST";
			if (isApi)
			{
				lock (m_LastRequest) m_LastRequest[path] = param;
			}

			string file = (isApi ? DataFileByParam(path, param) : DataFileByQuery(path, ctx.Request.Url.Query)) ?? DataFile(path);
			byte[] bytes;
			if (file == null)
			{
				if (!isApi)
				{
					ctx.Response.StatusCode = 404;
					return;
				}
				bytes = Encoding.UTF8.GetBytes(ErrorEnvelope("The stand-in server has no data for " + path + "."));
			}
			else if (isApi || file.EndsWith(".json", StringComparison.Ordinal))
			{
				bytes = Encoding.UTF8.GetBytes(Fill(File.ReadAllText(file, Encoding.UTF8), param));
			}
			else
			{
				bytes = File.ReadAllBytes(file);
			}
			ctx.Response.ContentType = "application/json; charset=utf-8";
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
		}

		// a download named by its query (master/story?id=12): data/<path>_<values of the query> (master/story_12)
		string DataFileByQuery(string path, string query)
		{
			if (query.Length <= 1) return null;
			List<string> values = new List<string>();
			foreach (string pair in query.Substring(1).Split('&')) values.Add(WebUtility.UrlDecode(pair.Substring(pair.IndexOf('=') + 1)));
			return DataFile(path + "_" + string.Join("_", values));
		}

		// an API answer chosen by one parameter of the request: data/<path>@<name>=<value>.json
		string DataFileByParam(string path, Dictionary<string, string> param)
		{
			foreach (KeyValuePair<string, string> pair in param)
			{
				string file = s_Name.IsMatch(pair.Value) ? DataFile(path + "@" + pair.Key + "=" + pair.Value) : null;
				if (file != null) return file;
			}
			Dictionary<string, string> step = GetLastRequest("tutorial/step");
			return step != null && step.ContainsKey("step_cd") && s_Name.IsMatch(step["step_cd"]) ? DataFile(path + "@step_cd=" + step["step_cd"]) : null;
		}

		// data/<path> そのもの、なければ data/<path>.json
		string DataFile(string path)
		{
			if (path.Length == 0 || path.Contains("..")) return null;
			string file = Path.Combine(m_DataDir, path.Replace('/', Path.DirectorySeparatorChar));
			if (File.Exists(file)) return file;
			if (File.Exists(file + ".json")) return file + ".json";
			return null;
		}

		// name=value&... (URL エンコード) から1項目
		static string Field(string form, string name)
		{
			foreach (string pair in form.Split('&'))
			{
				int eq = pair.IndexOf('=');
				if (eq > 0 && WebUtility.UrlDecode(pair.Substring(0, eq)) == name) return WebUtility.UrlDecode(pair.Substring(eq + 1));
			}
			return null;
		}

		/// <summary>The "p" field as Server builds it: AES, then pairs joined by Util.ESCAPE_AND / ESCAPE_EQUALS.</summary>
		public static Dictionary<string, string> Decode(string p)
		{
			Dictionary<string, string> param = new Dictionary<string, string>();
			string text = Util.DecryptAES(p);
			foreach (string pair in text.Split(new string[] { Util.ESCAPE_AND }, StringSplitOptions.None))
			{
				int eq = pair.IndexOf(Util.ESCAPE_EQUALS, StringComparison.Ordinal);
				if (eq < 0) continue;
				param[pair.Substring(0, eq)] = pair.Substring(eq + Util.ESCAPE_EQUALS.Length);
			}
			return param;
		}

		// "{{name}}" → the request's value (a number as a number), {{name}} inside a string → its text
		static string Fill(string json, Dictionary<string, string> param)
		{
			return s_Placeholder.Replace(json, m =>
			{
				bool quoted = m.Groups[1].Success;
				string name = quoted ? m.Groups[1].Value : m.Groups[2].Value;
				string value, fallback = null;
				int bar = name.IndexOf('|');
				if (bar >= 0) { fallback = name.Substring(bar + 1); name = name.Substring(0, bar); }
				if (name == "server_time") value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);	// OokamiConst.FORMAT_DATEPARAM
				else if (!param.TryGetValue(name, out value)) value = string.Empty;
				if (value == string.Empty && fallback != null) value = fallback;
				string escaped = JsonEscape(value);
				if (!quoted) return escaped;
				return s_Number.IsMatch(value) ? value : "\"" + escaped + "\"";
			});
		}

		static string JsonEscape(string s)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char c in s)
			{
				if (c == '"' || c == '\\') sb.Append('\\').Append(c);
				else if (c < ' ') sb.AppendFormat("\\u{0:x4}", (int)c);
				else sb.Append(c);
			}
			return sb.ToString();
		}

		static string ErrorEnvelope(string message)
		{
			return "{\"code\":" + NO_DATA_CODE + ",\"code_message\":\"" + JsonEscape(message) + "\",\"maintenance\":0,\"master_version\":0,\"code_status\":0,\"download_flag\":0,\"result\":{}}";
		}
	}
}
