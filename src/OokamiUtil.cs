/*
 * Static helpers shared across screens. They cover NGUI label setup with fixed font sizes and
 * effects, string cleanup for input text and NGUI color tags, small display formatters, date
 * parsing and elapsed-time text, device ids kept in PlayerPrefs, and an in-memory table of local
 * notifications. Every sized label helper goes through SetLabel, which skips a null label and
 * overrides the color only when one is given. Notification times live only in a static dictionary,
 * so they last as long as the process.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// 共通ユーティリティ（ラベル設定、文字列加工、端末情報など）
/// </summary>
public static class OokamiUtil
{
	#region Define
	/// <summary>入力文字列から取り除くもの</summary>
	public enum eInputOption
	{
		None = 0,
		RemoveReturnCode,				// 改行
		RemoveColorCode,				// カラーコード
		RemoveReturnCodeAndColorCode,	// 改行とカラーコード
		RemoveAll,						// 改行・カラーコード・前後の空白
	}

	// フォントサイズ
	private const int FONT_SIZE_XS = 16;
	private const int FONT_SIZE_SS = 18;
	private const int FONT_SIZE_SSM = 19;
	private const int FONT_SIZE_S = 20;
	private const int FONT_SIZE_SM = 22;
	private const int FONT_SIZE_M = 24;
	private const int FONT_SIZE_LM = 26;
	private const int FONT_SIZE_L = 28;
	private const int FONT_SIZE_SL = 30;
	private const int FONT_SIZE_LL = 32;
	private const int FONT_SIZE_DIALOG = 22;
	private const int FONT_SIZE_TUTORIAL = 22;
	private const int FONT_SIZE_PROLOGUE = 24;

	private const string PREFS_KEY_UUID = "OokamiUUID";
	private const string PREFS_KEY_REGISTRATION_ID = "RegistrationId";

	/// <summary>ローカル通知（通知ID→発火時刻）</summary>
	private static Dictionary<int, KeyValuePair<string, DateTime>> s_localNotifications = new Dictionary<int, KeyValuePair<string, DateTime>>();
	#endregion

	#region Label
	/// <summary>
	/// ラベルに文字列・サイズ・色を設定する（色を省略した場合はラベルの色のまま）
	/// </summary>
	private static void SetLabel(UILabel label, string text, int fontSize, Color32? color)
	{
		// A null label is skipped silently, so passing a missing label causes no exception.
		if (label == null)
		{
			return;
		}
		label.text = text;
		label.fontSize = fontSize;
		// Without a color, the label keeps the one set in the editor or by an earlier call.
		if (color.HasValue)
		{
			label.color = color.Value;
		}
	}

	private static void SetLabelEffect(UILabel label, string text, int fontSize, Color32 color, UILabel.Effect effect, Color32 effectColor)
	{
		// SetLabel runs first, so a null label is still skipped; the effect is then set only on a
		// real label.
		SetLabel(label, text, fontSize, color);
		if (label != null)
		{
			label.effectStyle = effect;
			label.effectColor = effectColor;
		}
	}

	public static void SetLabelXS(UILabel label, string text, Color32? color = null) { SetLabel(label, text, FONT_SIZE_XS, color); }
	public static void SetLabelSS(UILabel label, string text, Color32? color = null) { SetLabel(label, text, FONT_SIZE_SS, color); }
	public static void SetLabelSSM(UILabel label, string text, Color32? color = null) { SetLabel(label, text, FONT_SIZE_SSM, color); }
	public static void SetLabelS(UILabel label, string text, Color32? color = null) { SetLabel(label, text, FONT_SIZE_S, color); }
	public static void SetLabelSM(UILabel label, string text, Color32? color = null) { SetLabel(label, text, FONT_SIZE_SM, color); }
	public static void SetLabelM(UILabel label, string text, Color32? color = null) { SetLabel(label, text, FONT_SIZE_M, color); }
	public static void SetLabelLM(UILabel label, string text, Color32? color = null) { SetLabel(label, text, FONT_SIZE_LM, color); }
	public static void SetLabelL(UILabel label, string text, Color32? color = null) { SetLabel(label, text, FONT_SIZE_L, color); }
	public static void SetLabelSL(UILabel label, string text, Color32? color = null) { SetLabel(label, text, FONT_SIZE_SL, color); }
	public static void SetLabelLL(UILabel label, string text, Color32? color = null) { SetLabel(label, text, FONT_SIZE_LL, color); }
	public static void SetLabelSForDialog(UILabel label, string text, Color32? color = null) { SetLabel(label, text, FONT_SIZE_DIALOG, color); }
	public static void SetLabelTutorial(UILabel label, string text, Color32? color = null) { SetLabel(label, text, FONT_SIZE_TUTORIAL, color); }
	public static void SetLabelPrologue(UILabel label, string text, Color32? color = null) { SetLabel(label, text, FONT_SIZE_PROLOGUE, color); }

	/// <summary>
	/// The outline and shadow helpers always set the color, because they pass a non-null Color32.
	/// </summary>
	public static void SetLabelOutline(UILabel label, string text, int fontSize, Color32 color, Color32 outlineColor) { SetLabelEffect(label, text, fontSize, color, UILabel.Effect.Outline, outlineColor); }
	public static void SetLabelOutlineS(UILabel label, string text, Color32 color, Color32 outlineColor) { SetLabelOutline(label, text, FONT_SIZE_S, color, outlineColor); }
	public static void SetLabelOutlineSL(UILabel label, string text, Color32 color, Color32 outlineColor) { SetLabelOutline(label, text, FONT_SIZE_SL, color, outlineColor); }
	public static void SetLabelOutlineM(UILabel label, string text, Color32 color, Color32 outlineColor) { SetLabelOutline(label, text, FONT_SIZE_M, color, outlineColor); }
	public static void SetLabelOutlineL(UILabel label, string text, Color32 color, Color32 outlineColor) { SetLabelOutline(label, text, FONT_SIZE_L, color, outlineColor); }
	public static void SetLabelOutlineLL(UILabel label, string text, Color32 color, Color32 outlineColor) { SetLabelOutline(label, text, FONT_SIZE_LL, color, outlineColor); }

	public static void SetLabelShadow(UILabel label, string text, int fontSize, Color32 color, Color32 shadowColor) { SetLabelEffect(label, text, fontSize, color, UILabel.Effect.Shadow, shadowColor); }
	public static void SetLabelShadowS(UILabel label, string text, Color32 color, Color32 shadowColor) { SetLabelShadow(label, text, FONT_SIZE_S, color, shadowColor); }
	public static void SetLabelShadowSD(UILabel label, string text, Color32 color, Color32 shadowColor) { SetLabelShadow(label, text, FONT_SIZE_DIALOG, color, shadowColor); }
	public static void SetLabelShadowM(UILabel label, string text, Color32 color, Color32 shadowColor) { SetLabelShadow(label, text, FONT_SIZE_M, color, shadowColor); }
	public static void SetLabelShadowL(UILabel label, string text, Color32 color, Color32 shadowColor) { SetLabelShadow(label, text, FONT_SIZE_L, color, shadowColor); }

	/// <summary>
	/// ラベルの縁取り・影の設定（文字列はそのまま）
	/// </summary>
	public static void SetLabelOutLine(UILabel label, UILabel.Effect effect, Color32 effectColor, int x, int y)
	{
		// Requires a non-null label. The text and font size are left as they are.
		label.effectStyle = effect;
		label.effectColor = effectColor;
		label.effectDistance = new Vector2(x, y);
	}

	/// <summary>入力欄のラベルに文字列を設定する</summary>
	public static void SetInputLabel(UILabel label, string text)
	{
		label.text = text;
	}

	/// <summary>入力欄のラベルの文字列（カラーコードを除く）</summary>
	public static string GetInputLabel(UILabel label)
	{
		// Strips color tags so that text containing NGUI markup reads back as plain text.
		return GetRemoveColorCode(label.text);
	}

	/// <summary>入力された文字列から改行とカラーコードを取り除く</summary>
	public static string CheckInputString(UIInput input)
	{
		// Line breaks are removed before the color tags; spaces at the ends are kept.
		return GetRemoveString(eInputOption.RemoveReturnCodeAndColorCode, input.value);
	}
	#endregion

	#region String
	/// <summary>
	/// 上限を超えた値は色を付けて返す
	/// </summary>
	public static string GetLimitOverText(int limit, int value, Color32? color = null)
	{
		// Values at or below the limit are returned as plain text. With limit 10 and value 12, the
		// result has the form [rrggbb]12[-], with each channel written as two lowercase hex
		// digits.
		if (value <= limit)
		{
			return value.ToString();
		}
		Color32 c = color.HasValue ? color.Value : UtilColor.Green;
		return string.Format("[{0:x2}{1:x2}{2:x2}]{3}[-]", c.r, c.g, c.b, value);
	}

	/// <summary>3桁区切りの文字列</summary>
	public static string NumberToString1000Separator(long value)
	{
		// The format "#,0" groups digits by thousands using the current culture's separator and
		// prints 0 for zero. In a culture that uses commas, 1234567 becomes 1,234,567.
		return value.ToString("#,0");
	}

	/// <summary>NGUIのカラーコード（[rrggbb] [-]）を取り除く</summary>
	public static string GetRemoveColorCode(string text)
	{
		if (text == null)
		{
			return null;
		}
		// Only six-digit hex tags and the closing [-] are removed; other bracketed text such as
		// [b] or [ffff] stays.
		return Regex.Replace(text, @"\[[0-9a-fA-F]{6}\]|\[-\]", string.Empty);
	}

	/// <summary>
	/// None and any unlisted option return the text unchanged, and null stays null.
	/// </summary>
	public static string GetRemoveString(eInputOption option, string text)
	{
		if (text == null)
		{
			return null;
		}
		switch (option)
		{
			case eInputOption.RemoveReturnCode:
				return RemoveReturnCode(text);
			case eInputOption.RemoveColorCode:
				return GetRemoveColorCode(text);
			case eInputOption.RemoveReturnCodeAndColorCode:
				// RemoveAll trims after the tags are gone, so spaces left at the ends by a removed
				// tag are trimmed too.
				return GetRemoveColorCode(RemoveReturnCode(text));
			case eInputOption.RemoveAll:
				return GetRemoveColorCode(RemoveReturnCode(text)).Trim();
		}
		return text;
	}

	private static string RemoveReturnCode(string text)
	{
		// CR and LF are dropped separately, so CRLF, CR and LF line endings all disappear.
		return text.Replace("\r", string.Empty).Replace("\n", string.Empty);
	}

	/// <summary>
	/// アトラス名の末尾の番号（"xxx_0012" → 12）。番号が無ければ0
	/// </summary>
	public static int GetResourceIDFormAtlasName(string atlasName)
	{
		if (string.IsNullOrEmpty(atlasName))
		{
			return 0;
		}
		// Only the part after the last underscore is parsed. "icon_a" gives 0, "0012" parses as
		// 12, and a name with no underscore is parsed whole.
		string[] split = atlasName.Split('_');
		int id = 0;
		// TryParse sets id to 0 on failure, so the result needs no check.
		int.TryParse(split[split.Length - 1], out id);
		return id;
	}

	/// <summary>件数の表示文字列（0件は空、100件以上は99+）</summary>
	public static string ConvDispTextByCount(int count)
	{
		// Zero or negative counts show nothing, 1 to 99 show the number, and 100 or more show 99+.
		if (count <= 0)
		{
			return string.Empty;
		}
		return (count > 99) ? "99+" : count.ToString();
	}
	#endregion

	#region DateTime
	/// <summary>サーバーの日時（OokamiConst.FORMAT_DATEPARAM）を読む</summary>
	public static DateTime ParseDateTime(Dictionary<string, object> dic, string key)
	{
		string str = DataGetter.GetDictData<string>(dic, key);
		DateTime date;
		// A missing, empty or wrongly formatted value gives DateTime.MinValue.
		if (string.IsNullOrEmpty(str) || !DateTime.TryParseExact(str, OokamiConst.FORMAT_DATEPARAM, null, System.Globalization.DateTimeStyles.None, out date))
		{
			return DateTime.MinValue;
		}
		return date;
	}

	/// <summary>最終ログインからの経過時間の表示</summary>
	public static string DispLastTime(DateTime lastTime)
	{
		// Uses local time, so lastTime must be local too. A lastTime in the future gives negative
		// minutes, which are clamped to 0.
		TimeSpan span = DateTime.Now - lastTime;
		if (span.TotalMinutes < 60)
		{
			return string.Format("{0}分前", Math.Max(0, (int)span.TotalMinutes));
		}
		// 90 minutes shows 1時間前 because TotalHours 1.5 truncates to 1; 30 hours shows 1日前.
		if (span.TotalHours < 24)
		{
			return string.Format("{0}時間前", (int)span.TotalHours);
		}
		return string.Format("{0}日前", (int)span.TotalDays);
	}

	/// <summary>期間内か</summary>
	public static bool EnableTime(DateTime now, DateTime start, DateTime end)
	{
		// Both ends are inclusive.
		return start <= now && now <= end;
	}
	#endregion

	#region Transform
	/// <summary>ワールド座標</summary>
	public static Vector3 GetAbsolutePosition(Transform trans)
	{
		return trans.position;
	}
	#endregion

	#region Device
	public static string GetAppVersion()
	{
		return Application.version;
	}

	/// <summary>端末固有ID（初回に作って保存する）</summary>
	public static string GetOokamiUUID()
	{
		// The empty default means a missing key and a stored empty string are both treated as not
		// yet created.
		string uuid = PlayerPrefs.GetString(PREFS_KEY_UUID, string.Empty);
		if (string.IsNullOrEmpty(uuid))
		{
			uuid = Guid.NewGuid().ToString();
			PlayerPrefs.SetString(PREFS_KEY_UUID, uuid);
			// Save writes the preferences to disk at once, so the new id is kept even if the app
			// ends before a later save.
			PlayerPrefs.Save();
		}
		return uuid;
	}

	/// <summary>プッシュ通知の登録（登録IDを作って保存する）</summary>
	public static void RunRegistGcm()
	{
		// Creates an id only when none is stored, so repeated calls keep the first one. Format N
		// gives 32 hex digits with no hyphens.
		if (string.IsNullOrEmpty(GetRegisterationId()))
		{
			PlayerPrefs.SetString(PREFS_KEY_REGISTRATION_ID, Guid.NewGuid().ToString("N"));
			PlayerPrefs.Save();
		}
	}

	/// <summary>プッシュ通知の登録ID（未登録は空）</summary>
	public static string GetRegisterationId()
	{
		return PlayerPrefs.GetString(PREFS_KEY_REGISTRATION_ID, string.Empty);
	}
	#endregion

	#region LocalNotification
	/// <summary>fireDelay秒後のローカル通知を登録する</summary>
	public static void SetNaitiveLocalNotification(int notifiId, string message, int fireDelay)
	{
		// Registering the same id again replaces the earlier message and time.
		s_localNotifications[notifiId] = new KeyValuePair<string, DateTime>(message, DateTime.Now.AddSeconds(fireDelay));
	}

	/// <summary>次の発火までの秒数（未登録・発火済みは0）</summary>
	public static int CheckNaitiveNotificationDelay(int notifiId)
	{
		KeyValuePair<string, DateTime> notification;
		if (!s_localNotifications.TryGetValue(notifiId, out notification))
		{
			return 0;
		}
		// The remaining seconds are truncated and clamped, so a time already past gives 0 while
		// its entry stays in the table.
		return Math.Max(0, (int)(notification.Value - DateTime.Now).TotalSeconds);
	}

	public static void DeleteNativeLocalNotification()
	{
		s_localNotifications.Clear();
	}

	public static void DeleteNativeLocalNotificationWithId(int notifiId)
	{
		// Removing an id that is not registered does nothing.
		s_localNotifications.Remove(notifiId);
	}
	#endregion
}
