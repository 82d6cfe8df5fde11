/*
 * Guesses the text encoding of a string by serializing it with a BinaryWriter and scanning the
 * bytes that GetBuffer returns. The checks run in a fixed order, and that order decides which
 * answer wins: first control-like bytes (giving UTF-16 or null), then pure ASCII, then JIS escape
 * sequences, and last three scoring scans for Shift_JIS, EUC-JP and UTF-8. Null comes back when
 * control-like bytes appear without the UTF-16 pattern, and also when no score is strictly
 * highest.
 */
using System.IO;
using System.Text;

public static class Encode
{
	/// <summary>
	/// 文字列から文字コードを返します。
	/// </summary>
	public static Encoding GetCode(string strings)
	{
		using( var memoryStream = new System.IO.MemoryStream() ) {
			using( var writer = new BinaryWriter( memoryStream ) ) {
				// BinaryWriter.Write(string) stores a length prefix before the string's UTF-8
				// bytes, so the scans below see that prefix as well.
				writer.Write( strings );
				byte[] bytes = memoryStream.GetBuffer();
 
				byte ch = 0x00;
				byte pch = 0x00;
 
				byte ppch = 0x00;
				byte pppch = 0x00;
 
				bool find_euc_ptn_strong = false;
 
				
				int length = (bytes.Length);
 
				for( int i = 0 ; i < length ; i++ ) {
					ch = bytes[i];
					// Bytes 0 through 6, 0x7F and 0xFF set the flag. A 0x00 followed by any byte
					// up to 0x7F returns UTF-16 (Encoding.Unicode) at once, before the flag is
					// looked at.
					if (ch <= 6 || ch == 0x7f || ch == 0xff) {
						find_euc_ptn_strong = true;
						if (ch == 0x00 && i < length - 1 && bytes[i + 1] <= 0x7f) {
							return System.Text.Encoding.Unicode;
						}
					}
				}
				if (find_euc_ptn_strong == true) {
					return null;
				}
				//0x7F のASCIIコードしかない場合は文字コード問わず
				bool bIsAscii = true;
				for( int i = 0 ; i < length ; i++ ) {
					ch = bytes[i];
					// ESC (0x1B) counts as non-ASCII here so that JIS text, which is otherwise
					// 7-bit, still reaches the escape-sequence scan below.
					if (ch == 0x1B || 0x80 <= ch) {
						bIsAscii = false;
						break;
					}
				}
				
				//0x7F のASCIIコードしかない場合
				if (bIsAscii == true) {
						return System.Text.Encoding.ASCII;
				}
				
				//Jisのエスケープシーケンスで始まる場合は文字コードあり
				for( int i = 0 ; i < length-2 ; i++ ) {
					ch = bytes[i];
					pch = bytes[i+1];
					ppch= bytes[i+2];
					
					// Each of these escape sequences returns code page 50220. The longer patterns
					// are tested only when enough bytes remain after the ESC.
					if ( ch == 0x1b ) {
						if( pch == 0x24 && ( ppch == 0x40 ) ) { // KI
							return System.Text.Encoding.GetEncoding( 50220 );
						} else if( pch == 0x24 && ( ppch == 0x42 ) ) { // KI
							return System.Text.Encoding.GetEncoding( 50220 );
						} else if( pch == 0x28 && ( ppch == 0x42 || ppch == 0x4A ) ) { // KO
							return System.Text.Encoding.GetEncoding( 50220 );
						} else if( pch == 0x28 && ( ppch == 0x49 ) ) { // HANKANA
							return System.Text.Encoding.GetEncoding( 50220 );
						} else if (i < length-3) {
							pppch = bytes[i+3];
							if( pch == 0x24 && ppch == 0x28 && pppch == 0x44 ) { // HOJO KANJI
								return System.Text.Encoding.GetEncoding( 50220 );
							} else if (i < length-5 && pch == 0x26 && ppch == 0x40 && pppch == 0x1B && bytes[i+4] == 0x24 && bytes[i+5] == 0x42 ) {
								//ESC
								return System.Text.Encoding.GetEncoding( 50220 );
							}
						}
					}
				}
				
				

				//Shift_jis検出
				int sjis_type1 = 0;
				int sjis_type2 = 0;
				int sjis_type3 = 0;
				for( int i = 0 ; i < length-1 ; i++ ) {
					ch = bytes[i];
					pch = bytes[i+1];
					if ((0x81 <= ch && ch <= 0x9f || 0xe0 <= ch && ch <= 0xfc) && (0x40 <= pch && pch <= 0x7e || 0x80 <= pch && pch <= 0xfc)) {
						// A matching lead and trail byte scores 2, and the extra i++ skips the
						// trail byte so it is not read again as a lead.
						sjis_type1 += 2;i++;
					}
				}

				//Euc_jp検出
				for( int i = 0 ; i < length-1 ; i++ ) {
					ch = bytes[i];
					pch = bytes[i+1];
					if ((0xa1 <= ch && ch <= 0xfe && 0xa1 <= pch && pch <= 0xfe) || (ch == 0x8e && (0xa1 <= pch && pch <= 0xdf))) {
						sjis_type2 += 2; i++;
					} else if (i < length-2) {
						ppch = bytes[i+2];
						if (ch == 0x8f && (0xa1 <= pch && pch <= 0xfe) && (0xa1 <= ppch && ppch <= 0xfe)) {
							sjis_type2 += 3; i+=2; 
						}
					}
				}
				//UTF8 (uni)
				for( int i = 0 ; i < length-1 ; i++ ) {
					ch = bytes[i];
					pch = bytes[i+1];
					if ((0xc0 <= ch && ch <= 0xdf && 0x80 <= pch && pch <= 0xbf )) {
						sjis_type3 += 2; i++;
					} else if( i < length-2 ) {
						ppch = bytes[i+2];
						if ((0xe0 <= ch && ch <= 0xef && 0x80 <= pch && pch <= 0xbf && 0x80 <= ppch && ppch <= 0xbf )) {
							sjis_type3 += 3; i+=2;
						}
					}
				}
				// Only a strictly highest score returns. For the bytes E3 81 82 alone, the UTF-8
				// scan scores 3, Shift_JIS scores 2 and EUC-JP scores 0, so UTF-8 wins; any tie
				// for the top falls through to null.
				if(sjis_type2 > sjis_type1 && sjis_type2 > sjis_type3 ) {
					return System.Text.Encoding.GetEncoding( 51932 );
				}
				if(sjis_type1 > sjis_type2 && sjis_type1 > sjis_type3 ) {
					return System.Text.Encoding.GetEncoding( 932 );
				}
				if(sjis_type3 > sjis_type1 && sjis_type3 > sjis_type2 ) {
					return System.Text.Encoding.UTF8;
				}
			}
		}
		return null;
	}
	
}
