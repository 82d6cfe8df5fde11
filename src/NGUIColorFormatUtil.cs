/*
 * Provides string helpers for NGUI inline color tags, which take the form "[RRGGBBAA]" and are
 * closed by "[-]". ReplaceColorCode turns named tags such as "[#Red]" into hex tags through
 * GetColor. SetLabel builds on it: it puts a leading tag for the wanted color, expands the named
 * tags and writes the text to a UILabel whose own color is reset to white. RemoveColorCode strips
 * every bracketed segment to get the plain text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class NGUIColorFormatUtil
{
	public static readonly string TAG_CLOSE = "[-]";
	public static readonly string TAG_CUSTOM_FORMAT_START = "[#";
	public static readonly string TAG_FORMAT_START = "[";
	public static readonly string TAG_FORMAT_END = "]";
	public static readonly char TAG_FORMAT_END_CHAR = ']';
	/// <summary>
	/// Returned by GetColor for any name it does not recognise.
	/// </summary>
	public static readonly Color32 DEFAULT_TEXT_COLOR = UtilColor.White;

	/// <summary>
	/// Writes each channel as two uppercase hex digits in RGBA order; for example r=255, g=128,
	/// b=0, a=255 gives "FF8000FF".
	/// </summary>
	private static string Color32ToString(Color32 color)
	{
		string rHex = color.r.ToString("X2");
		string gHex = color.g.ToString("X2");
		string bHex = color.b.ToString("X2");
		string aHex = color.a.ToString("X2");
		return rHex + gHex + bHex + aHex;
	}

	private static string ColorCodeTag(Color32 color)
	{
		return TAG_FORMAT_START + Color32ToString(color) + TAG_FORMAT_END;
	}

	public static string ChangeColorToString(this string msg, Color32 color)
	{
		return ColorCodeTag(color) + msg + TAG_CLOSE;
	}

	/// <summary>
	/// Splits on "[#" and treats the text up to the first ']' in each piece as a color name. For
	/// example, "Hi [#Red]X" splits into "Hi " and "Red]X", and the result is "Hi " + "[" + hex of
	/// UtilColor.Red + "]" + "X". Text before the first "[#" is kept unchanged.
	/// </summary>
	public static string ReplaceColorCode(string msg)
	{
		string[] code = msg.Split(new string[]{TAG_CUSTOM_FORMAT_START}, StringSplitOptions.None);

		if (code == null || code.Length == 0)
		{
			return msg;
		}

		string result = code[0];

		for (int i = 1; i < code.Length; i++)
		{
			string[] key = code[i].Split(new char[]{TAG_FORMAT_END_CHAR});
            string keyName = key[0];
			// Removing the name plus one character drops the ']' that closed the name, so only the
			// text after the tag is appended.
			result += ColorCodeTag(GetColor(keyName)) + code[i].Remove(0, 1 + key[0].Length);
		}

		return result;
	}

    private static void SetDefaultColorWhite(UILabel lbl)
    {
        lbl.color = Color.white;
    }

	/// <summary>
	/// Passes the label's current color along, so that color moves into the leading tag while the
	/// label itself is set to white.
	/// </summary>
	public static void SetLabel(UILabel lbl, string msg)
	{
		SetLabel(lbl, msg, lbl.color);
	}

	public static void SetLabel(UILabel lbl, string msg, Color32 color)
	{
		if (lbl == null)
		{
			return;
		}
	    // The requested color is carried by the leading tag instead of the label tint.
	    // ReplaceColorCode leaves that hex tag alone because it only rewrites "[#" tags.
	    SetDefaultColorWhite(lbl);
		lbl.text = ReplaceColorCode(ColorCodeTag(color) + msg);
	}

    /// <summary>
    /// Names match case-sensitively; "red" falls through to DEFAULT_TEXT_COLOR.
    /// </summary>
    private static Color32 GetColor(string key)
    {
        switch (key)
        {
            case "DeepSkyBlue":
                {
                    return UtilColor.DeepSkyBlue;
                }
            case "Orange":
                {
                    return UtilColor.Orange;
                }
            case "Green":
                {
                    return UtilColor.Green;
                }
            case "Red":
                {
                    return UtilColor.Red;
                }
            case "Black":
                {
                    return UtilColor.Black;
                }
            case "White":
                {
                    return UtilColor.White;
                }
            default:
                {
                    return DEFAULT_TEXT_COLOR;
                }

        }
    }

	
	
	/// <summary>
	/// Repeatedly removes the span from the first '[' through the first ']'. It stops once no '['
	/// is left, or once a '[' remains with no ']' after it.
	/// </summary>
	public static string RemoveColorCode(string str)
	{
		string tempStr = "jnvyb%!mlnkjd";

		while (str.IndexOf('[') != -1)
		{
			int tagStart = str.IndexOf('[');
			int tagEnd = str.IndexOf(']');

			if (tagEnd == -1)
			{
				break;
			}

			// A ']' that comes before any '[' is swapped for tempStr so the next search finds a
			// later ']'. For example, "a]b[c]d" becomes "a" + tempStr + "b[c]d", then "a" +
			// tempStr + "bd", and finally "a]bd" after the Replace below.
			if (tagStart > tagEnd)
			{
				str = str.Remove(tagEnd, 1);
				str = str.Insert(tagEnd, tempStr);
			}
			else
			{
				str = str.Remove(tagStart, tagEnd - tagStart + 1);
			}
		}

		str = str.Replace(tempStr, "]");

		return str;
	}

	
}
