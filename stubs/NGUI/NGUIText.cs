// Stand-in for NGUI's NGUIText: the text helper (alignment values, markup symbols and the size of printed text).
using System.Text;
using UnityEngine;

public static class NGUIText
{
	public enum Alignment { Automatic, Left, Center, Right, Justified }

	/// <summary>
	/// When text[index] starts an NGUI markup symbol ([-], [b], [/b], [i], [u], [s], [c], [sub], [sup], their closing
	/// forms, [url=…], [/url], [RRGGBB], [RRGGBBAA] or [AA]), moves index past it and answers true.
	/// </summary>
	public static bool ParseSymbol( string text, ref int index )
	{
		int length = text.Length;
		if( index + 2 >= length || text[index] != '[' ) return false;
		int close = text.IndexOf( ']', index + 1 );
		if( close < 0 ) return false;
		string sym = text.Substring( index + 1, close - index - 1 );
		bool known;
		switch( sym ) {
		case "-": case "b": case "/b": case "i": case "/i": case "u": case "/u": case "s": case "/s":
		case "c": case "/c": case "sub": case "/sub": case "sup": case "/sup": case "/url":
			known = true;
			break;
		default:
			known = sym.StartsWith( "url=" ) || ( ( sym.Length == 2 || sym.Length == 6 || sym.Length == 8 ) && IsHex( sym ) );
			break;
		}
		if( !known ) return false;
		index = close + 1;
		return true;
	}

	static bool IsHex( string s )
	{
		foreach( char c in s ) {
			if( !( ( c >= '0' && c <= '9' ) || ( c >= 'a' && c <= 'f' ) || ( c >= 'A' && c <= 'F' ) ) ) return false;
		}
		return true;
	}

	/// <summary>The text without its markup symbols.</summary>
	public static string StripSymbols( string text )
	{
		if( string.IsNullOrEmpty( text ) ) return text;
		StringBuilder sb = new StringBuilder( text.Length );
		for( int i = 0; i < text.Length; ) {
			if( ParseSymbol( text, ref i ) ) continue;
			sb.Append( text[i] );
			++i;
		}
		return sb.ToString();
	}

	/// <summary>
	/// Size of the text printed at fontSize: a full-width character takes fontSize, another half of it, lines are
	/// fontSize + spacingY apart; with maxWidth > 0 lines wrap at that width.
	/// </summary>
	public static Vector2 CalculatePrintedSize( string text, int fontSize, int spacingX, int spacingY, int maxWidth )
	{
		string plain = StripSymbols( text ) ?? "";
		int lines = 1;
		float lineWidth = 0f, widest = 0f;
		foreach( char c in plain ) {
			if( c == '\n' ) {
				++lines;
				lineWidth = 0f;
				continue;
			}
			float w = ( c < 0x80 || ( c >= 0xff61 && c <= 0xff9f ) ? fontSize * 0.5f : fontSize ) + spacingX;
			if( maxWidth > 0 && lineWidth > 0f && lineWidth + w > maxWidth ) {
				++lines;
				lineWidth = 0f;
			}
			lineWidth += w;
			if( lineWidth > widest ) widest = lineWidth;
		}
		return new Vector2( Mathf.Ceil( widest ), lines * fontSize + ( lines - 1 ) * spacingY );
	}
}
