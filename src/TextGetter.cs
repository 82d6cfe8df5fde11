/*
 * Loads a key-to-text table lazily from a JSON file next to the master data and returns texts by
 * string key or by enum name, with an empty string for anything missing. Create loads only once;
 * ReleaseAll drops the table so that the next Create or Get reads the file again.
 */
using System.Collections.Generic;

/// <summary>
/// 文言の取得。文言テーブルはマスターデータと同じ場所のファイル（"text"）に、キーと文言のJSONオブジェクトで置かれる
/// 例：{"Common_Ok":"OK","Format_LevelMax":"Lv{0}"}
/// </summary>
public static class TextGetter
{
	#region Field
	/// <summary>
	/// 固定の文言のキー（名前がそのままキー）
	/// </summary>
	public enum eTag
	{
		Common_Ok,
		Common_Cancel,
		Common_Yes,
		Common_No,
		Common_Retry,
		CommonSkip,
		Common_Title,
		Common_ErrorTitle,
		Common_ErrorConnect,
		Common_ErrorMessageWithRetry,
		Common_InputTapHere,
		Common_UserNameEditNoneError,
		Common_UserNameTooLongError,
		Common_UserNameTooShortError,
		DataDownload_Nowloading,
		DataDownload_Warning,
		Quest_Nowloading,
		Spec_Not_Enough_Text,
		TitelCopyright,
		TitleInherit_Title,
		TitleInherit_TitleCode,
		TitleInherit_TitlePass,
		TitleInherit_Confirm,
		TitleInherit_Desc,
		TitleInherit_Success,
		TitleTermsOfService_BtnText,
		TitleTrouble_BtnText,
		WebView_Title_MentionAgreement,
		WebView_Title_MentionContact,
	}

	private const string FILE_NAME = "text";

	private static Dictionary<string, string> s_Dic = null;
	#endregion

	#region Method
	/// <summary>
	/// 文言テーブルを読み込む（読込済みなら何もしない）。ファイルが無い間は空のまま
	/// </summary>
	public static void Create()
	{
		// A table that is already loaded is kept as it is; only ReleaseAll forces a reread.
		if( s_Dic != null ) return;

		string path = OokamiPathMaker.GetMasterDataPath() + FILE_NAME;
		// With no file, s_Dic stays null, so every Get retries Create until the file exists.
		if( !FileManager.IsFileExists( path ) ) return;

		Dictionary<string, string> dic = new Dictionary<string, string>();
		FileManager.Read( path, ( FileIO.IFileReader reader ) =>
		{
			Dictionary<string, object> json = MiniJSON.Json.Deserialize( reader.ReadToEnd() ) as Dictionary<string, object>;
			foreach( KeyValuePair<string, object> pair in json )
			{
				// Non-string JSON values are stored through ToString, and a null value becomes an
				// empty string.
				dic[pair.Key] = ( pair.Value == null ) ? string.Empty : pair.Value.ToString();
			}
			// The table is published only after every pair has been copied into it.
			s_Dic = dic;
		} );
	}

	/// <summary>
	/// 読み込んだ文言を捨てる（次のCreateかGetで読み直す）
	/// </summary>
	public static void ReleaseAll()
	{
		s_Dic = null;
	}

	/// <summary>
	/// キーの文言。キーが無ければ空文字
	/// </summary>
	public static string Get( string key )
	{
		Create();

		string text;
		if( s_Dic == null || key == null || !s_Dic.TryGetValue( key, out text ) )
		{
			return string.Empty;
		}
		return text;
	}

	public static string Get( eTag tag )
	{
		// Enum member names are the keys, so renaming a member changes which text is found.
		return Get( tag.ToString() );
	}
	#endregion
}
