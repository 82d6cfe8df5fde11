
/// <summary>
/// レスポンスのキー名
/// </summary>
public static class TagName
{
	/// <summary>
	/// Each value must match the response field name exactly, or the lookup finds nothing.
	/// </summary>
	public const string PLA_CURRENCY_CD		= "currency_cd";		/// 消費した通貨cd（OokamiConst.eCurrencyCd）
	public const string PLA_CURRENCY_ID		= "currency_id";		/// 消費した通貨ID
	public const string PLA_CURRENCY_COUNT	= "currency_count";		/// 消費した数
	public const string RESULT_USER_DATA	= "user_data";			/// ユーザーデータ
}
