
/// <summary>
/// 通信パラメータ・レスポンスのキー名
/// </summary>
public static class NetworkConfig
{
	// 共通パラメータ
	public const string CMN_PARAM_USR_USER_ID		= "usr_user_id";			/// ログインユーザーID
	public const string CMN_PARAM_SCK				= "sck";					/// 二重送信防止キー

	// ユーザー
	public const string USR_TARGET_USER_ID			= "target_usr_user_id";		/// 対象ユーザーID
	/// <summary>
	/// Each value is the key name the server sees. Renaming a constant is local, but changing a
	/// string changes the request or response field.
	/// </summary>
	public const string USR_FOLLOW_USER_ID			= "follow_user_id";			/// フォロー対象ユーザーID
	public const string USR_USER_SCOUT_COMMENT		= "scout_profile_comment";	/// スカウト用コメント
	public const string USR_USER_SCOUT_TYPE_CD		= "scout_type_cd";			/// スカウト種別
	public const string USR_SCOUT_PROFILE_STATUS	= "scout_profile_status";	/// スカウトプロフィール状態

	// レスポンス
	public const string RESULT_PROFILE_DATA			= "profile_data";			/// プロフィール
}
