/// <summary>
/// Sends three guild regular flags to the guild/settingRegular API and, on success, passes the same
/// comma-separated string to GuildDataManager.UpdateRegularFlag. Run builds the string and keeps it
/// in a field, so OnSuccess can use it once the response arrives.
/// </summary>
public class NetworkAPI_GuildSettingRegular : NetworkAPI_Base 
{
	private string m_strRegularFlagCsv = string.Empty;

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("guild/settingRegular");
	}

	/// <summary>
	/// 成功
	/// </summary>
	/// <param name="resData"></param>
	protected override void OnSuccess( ResponseData resData )
	{
		GuildDataManager.UpdateRegularFlag(m_strRegularFlagCsv);
	}

	/// <summary>
	/// エラー
	/// </summary>
	/// <param name="resData"></param>
	protected override void OnError( ResponseData resData )
	{
		base.OnError(resData);
	}


	/// <summary>
	/// 実行パラメータ指定して実行
	/// </summary>
	public void Run( 
		bool		isRegular1,
		bool		isRegular2,
		bool		isRegular3,
		System.Action<NetworkAPI_Base> onCallback)
	{
		System.Collections.Hashtable postData = new System.Collections.Hashtable();

		// Builds one "1" or "0" per flag in order, e.g. true, false, true gives "1,0,1"; each Run
		// overwrites the previous value.
		m_strRegularFlagCsv = isRegular1 ? "1" : "0";
		m_strRegularFlagCsv += "," + (isRegular2 ? "1" : "0");
		m_strRegularFlagCsv += "," + (isRegular3 ? "1" : "0");

		postData["usr_user_id"]			= SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
		postData["regular_flag_csv"]	= m_strRegularFlagCsv;

		// The same onCallback is passed in both callback positions.
		base.Run(postData, true, onCallback, onCallback, true, string.Empty, null );
	}
}
