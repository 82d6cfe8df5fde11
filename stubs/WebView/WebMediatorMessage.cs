// Stand-in for the web-view plugin's WebMediatorMessage: a message sent from a page as a URL
// (scheme://host/path?key=value&...), split into its path and its query arguments.
using System;
using System.Collections;
using System.Net;

public class WebMediatorMessage
{
	public string path;
	public Hashtable args = new Hashtable();

	public WebMediatorMessage(string rawMessage)
	{
		string body = rawMessage ?? string.Empty;
		int q = body.IndexOf('?');
		string query = q >= 0 ? body.Substring(q + 1) : string.Empty;
		if (q >= 0) body = body.Substring(0, q);

		// scheme://host/path → /path
		int s = body.IndexOf("://", StringComparison.Ordinal);
		if (s >= 0)
		{
			int slash = body.IndexOf('/', s + 3);
			body = slash >= 0 ? body.Substring(slash) : "/";
		}
		path = body;

		foreach (string pair in query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
		{
			int eq = pair.IndexOf('=');
			string key = WebUtility.UrlDecode(eq >= 0 ? pair.Substring(0, eq) : pair);
			args[key] = eq >= 0 ? WebUtility.UrlDecode(pair.Substring(eq + 1)) : string.Empty;
		}
	}
}
