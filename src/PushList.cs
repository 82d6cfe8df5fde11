/*
 * Holds one local push notification from the login data: its message, a one-shot time and a daily
 * repeat time, each parsed from a string by ParseTime. A missing or empty time becomes new
 * DateTime(0), which lets a caller tell the two kinds apart. RepeatTimePlus moves the repeat time
 * forward one day per call.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// ログイン時に受け取る軍団戦開始ローカルプッシュの情報
/// push_time が空のものは毎日同じ時刻に繰り返すプッシュで、push_time_repeat の時刻を使う。
/// </summary>
public class PushList
{
	public PushList(Dictionary<string, object> data)
	{
		message				= DataGetter.GetDictData<string>(data, "message");
		push_time			= ParseTime(data, "push_time");
		push_time_repeat	= ParseTime(data, "push_time_repeat");
	}

	/// <summary>プッシュ文言</summary>
	public string message { get; private set; }
	/// <summary>指定時刻（繰り返しの場合は new DateTime(0)）</summary>
	public DateTime push_time { get; private set; }
	/// <summary>繰り返し用の時刻</summary>
	public DateTime push_time_repeat { get; private set; }

	/// <summary>
	/// 繰り返し時刻を翌日にする
	/// </summary>
	public void RepeatTimePlus()
	{
		// Moves by exactly one day, so 21:00 stays 21:00 on the following day; calling it
		// repeatedly skips several days.
		push_time_repeat = push_time_repeat.AddDays(1);
	}

	// キーが無いか空のときは new DateTime(0)
	private static DateTime ParseTime(Dictionary<string, object> data, string key)
	{
		if (!data.ContainsKey(key) || data[key] == null || string.IsNullOrEmpty(data[key].ToString()))
		{
			return new DateTime(0);
		}
		// A string that is present but unparseable makes DateTime.Parse throw FormatException, and
		// that escapes the constructor.
		return DateTime.Parse(data[key].ToString());
	}
}
