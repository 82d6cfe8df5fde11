/*
 * A thin static front to the inherited Server.Request, with a second overload that also passes an
 * in-progress callback. It also keeps a process-wide store for the latest server time.
 */
using System;
using System.Collections;
using UnityEngine;

public class NetworkAPI : Server
{
	/// <summary>
	/// ResponseData.Parse sets this whenever a reply carries server_time; until then it holds
	/// default(DateTime).
	/// </summary>
	private static DateTime s_ServerTime;

	public static void StartApi(string url, Hashtable hash, Action<uint> end, Action<WWW> success, Func<string, bool, bool, IEnumerator> failed, bool retry, uint procCode, bool singleton = true, string name = "")
	{
		Request(url, hash, end, success, failed, retry, procCode, singleton, name);
	}

	public static void StartApi(string url, Hashtable hash, Action<uint> end, Action<WWW> success, Action<WWW> inprogress, Func<string, bool, bool, IEnumerator> failed, bool retry, uint procCode, bool singleton = true, string name = "")
	{
		Request(url, hash, end, success, inprogress, failed, retry, procCode, singleton, name);
	}

	public static void SetServerTime(DateTime time)
	{
		s_ServerTime = time;
	}

	public static DateTime GetServerTime()
	{
		return s_ServerTime;
	}
}
