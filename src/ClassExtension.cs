/*
 * Extension helpers for Transform position, scale, rotation and parenting, for label and button
 * setup, and for string and number formatting. The single-axis setters read the whole vector,
 * change one component and write it back. Unity returns Transform vectors by value, so a component
 * cannot be assigned in place. The label and padding helpers forward to OokamiUtil and
 * TradeInDialog.
 */
using UnityEngine;

/// <summary>
/// よく使う処理の拡張メソッド（位置・拡縮・親子付け・ラベル・ボタン）
/// 位置はすべてローカル座標
/// </summary>
public static class ClassExtension
{
	#region Position
	public static void SetPos(this Transform trans, Vector3 pos)
	{
		trans.localPosition = pos;
	}

	public static void SetPos(this Transform trans, float x, float y)
	{
		// Keeps the current z and replaces only x and y.
		trans.localPosition = new Vector3(x, y, trans.localPosition.z);
	}

	public static void SetPos(this Transform trans, float x, float y, float z)
	{
		trans.localPosition = new Vector3(x, y, z);
	}

	public static void SetPosX(this Transform trans, float x)
	{
		// localPosition is a copy, so setting pos.x alone would not move the transform until the
		// vector is written back.
		Vector3 pos = trans.localPosition;
		pos.x = x;
		trans.localPosition = pos;
	}

	public static void SetPosY(this Transform trans, float y)
	{
		Vector3 pos = trans.localPosition;
		pos.y = y;
		trans.localPosition = pos;
	}

	public static void SetPosZ(this Transform trans, float z)
	{
		Vector3 pos = trans.localPosition;
		pos.z = z;
		trans.localPosition = pos;
	}

	public static void AddPosX(this Transform trans, float x)
	{
		// Builds on SetPosX: an x of 10 with an add of 5 ends at 15.
		trans.SetPosX(trans.localPosition.x + x);
	}

	public static void AddPosY(this Transform trans, float y)
	{
		trans.SetPosY(trans.localPosition.y + y);
	}

	public static Vector3 GetPos(this Transform trans)
	{
		return trans.localPosition;
	}

	public static float GetPosX(this Transform trans)
	{
		return trans.localPosition.x;
	}

	public static float GetPosY(this Transform trans)
	{
		return trans.localPosition.y;
	}

	public static float GetPosZ(this Transform trans)
	{
		return trans.localPosition.z;
	}

	// ワールド座標
	public static void SetWorldPos(this Transform trans, Vector3 pos)
	{
		// Works in world space, unlike the local position helpers above.
		trans.position = pos;
	}

	public static void SetWorldPosY(this Transform trans, float y)
	{
		Vector3 pos = trans.position;
		pos.y = y;
		trans.position = pos;
	}

	public static Vector3 GetWorldPos(this Transform trans)
	{
		return trans.position;
	}

	public static float GetWorldPosY(this Transform trans)
	{
		return trans.position.y;
	}
	#endregion

	#region Scale
	public static void SetScale(this Transform trans, float scale)
	{
		// Applies the same value to all three axes.
		trans.localScale = new Vector3(scale, scale, scale);
	}

	public static void SetScale(this Transform trans, Vector3 scale)
	{
		trans.localScale = scale;
	}

	public static void SetScale(this Transform trans, float x, float y, float z)
	{
		trans.localScale = new Vector3(x, y, z);
	}

	public static float GetScaleX(this Transform trans)
	{
		return trans.localScale.x;
	}

	public static void SetScaleX(this Transform trans, float x)
	{
		Vector3 scale = trans.localScale;
		scale.x = x;
		trans.localScale = scale;
	}

	public static float GetScaleY(this Transform trans)
	{
		return trans.localScale.y;
	}

	public static void SetScaleY(this Transform trans, float y)
	{
		Vector3 scale = trans.localScale;
		scale.y = y;
		trans.localScale = scale;
	}

	public static void SetScaleZ(this Transform trans, float z)
	{
		Vector3 scale = trans.localScale;
		scale.z = z;
		trans.localScale = scale;
	}
	#endregion

	#region Rotation
	public static void SetRot(this Transform trans, float x, float y, float z)
	{
		trans.localEulerAngles = new Vector3(x, y, z);
	}

	public static void SetRotX(this Transform trans, float x)
	{
		// localEulerAngles comes back normalized to the 0–360 range, so the other axes may read
		// differently from the values once set while describing the same rotation.
		Vector3 angles = trans.localEulerAngles;
		angles.x = x;
		trans.localEulerAngles = angles;
	}

	public static void SetRotY(this Transform trans, float y)
	{
		Vector3 angles = trans.localEulerAngles;
		angles.y = y;
		trans.localEulerAngles = angles;
	}

	public static void SetRotZ(this Transform trans, float z)
	{
		Vector3 angles = trans.localEulerAngles;
		angles.z = z;
		trans.localEulerAngles = angles;
	}
	#endregion

	#region Parent
	/// <summary>
	/// parentの子にして、位置を原点・拡縮を等倍に戻す
	/// </summary>
	public static void AttachParent(this Transform trans, GameObject parent)
	{
		// Assigning parent keeps the world position, so the local transform is reset afterwards to
		// zero offset, no rotation and unit scale.
		trans.parent = parent.transform;
		trans.localPosition = Vector3.zero;
		trans.localRotation = Quaternion.identity;
		trans.localScale = Vector3.one;
	}

	public static void AttachParent(this Transform trans, Transform parent)
	{
		trans.AttachParent(parent.gameObject);
	}

	/// <summary>parentの子にして、posに置く</summary>
	public static void AttachParent(this Transform trans, Transform parent, Vector3 pos)
	{
		trans.AttachParent(parent.gameObject);
		// Replaces the zero position left by the reset.
		trans.localPosition = pos;
	}

	/// <summary>
	/// parentの子にする（位置・拡縮はそのまま）
	/// </summary>
	public static void SetParent(Transform trans, GameObject parent)
	{
		// Not an extension method, so it is called as ClassExtension.SetParent. Plain parent
		// assignment keeps the world position, and the local values change to compensate.
		trans.parent = parent.transform;
	}
	#endregion

	#region Label / Button
	public static void SetLabelS(this UILabel label, string text, Color32? color = null)
	{
		OokamiUtil.SetLabelS(label, text, color);
	}

	public static void SetLabelM(this UILabel label, string text, Color32? color = null)
	{
		OokamiUtil.SetLabelM(label, text, color);
	}

	public static void SetLabelL(this UILabel label, string text, Color32? color = null)
	{
		OokamiUtil.SetLabelL(label, text, color);
	}

	/// <summary>
	/// ボタンの有効・無効と、ラベルの縁取り色（無効はグレー）
	/// </summary>
	/// <param name="isCollider">当たり判定も切り替えるか</param>
	public static void SetEnable(this UIButton button, UILabel label, bool isEnable, Color32 outlineColor, bool isCollider = true)
	{
		button.isEnabled = isEnable;
		// With isCollider false, the collider keeps whatever state it had.
		if (isCollider)
		{
			Collider col = button.GetComponent<Collider>();
			if (col != null)
			{
				col.enabled = isEnable;
			}
		}
		if (label != null)
		{
			// A disabled button's label always gets a gray outline, whatever outlineColor is.
			label.effectColor = isEnable ? outlineColor : UtilColor.Gray;
		}
	}

	/// <summary>全角を1、半角を0.5と数えた文字数</summary>
	public static float GetLengthZenkau(this string str)
	{
		if (str == null)
		{
			return 0.0f;
		}
		float length = 0.0f;
		foreach (char c in str)
		{
			// ASCII below 0x80 and half-width katakana from FF61 to FF9F count 0.5, and every
			// other char counts 1. For example, "aあ" gives 1.5.
			length += (c < 0x80 || (c >= 0xFF61 && c <= 0xFF9F)) ? 0.5f : 1.0f;
		}
		return length;
	}

	/// <summary>桁揃えの先頭の0を透明色にした数値文字列（TradeInDialog.LeadingZeroToClearColor）</summary>
	public static string LeadingZeroToClearColor(this int num, int length = 9)
	{
		return TradeInDialog.LeadingZeroToClearColor(num, length);
	}

	/// <summary>漢数字（例: 3 → 三、12 → 十二、20 → 二十）。100以上は桁ごとに置き換える</summary>
	public static string ToKanjiString(this int num)
	{
		const string digits = "〇一二三四五六七八九";
		if (num >= 0 && num < 10)
		{
			// For example, 7 gives "七".
			return digits[num].ToString();
		}
		if (num >= 10 && num < 100)
		{
			int tens = num / 10;
			int ones = num % 10;
			// A tens digit of 1 is left out: 12 gives "十二", 20 gives "二十" and 35 gives "三十五".
			return (tens > 1 ? digits[tens].ToString() : string.Empty) + "十" + (ones > 0 ? digits[ones].ToString() : string.Empty);
		}
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		// From 100 up, and for negatives, each decimal digit is replaced on its own with no place
		// words. For example, 105 gives "一〇五", and -3 gives "-三" with the sign kept.
		foreach (char c in num.ToString())
		{
			sb.Append(char.IsDigit(c) ? digits[c - '0'] : c);
		}
		return sb.ToString();
	}
	#endregion
}
