/*
 * Requests a transfer code for the current user by sending the given password. The code, its end
 * date and the password are then available through getters. OnSuccess stores nothing. The getters
 * read the base class's m_baseResData, so they only make sense after the request completes, and
 * each returns an empty string when IsError() is true.
 */
using System.Collections;
using SimpleJSON;
using CDict = System.Collections.Generic.Dictionary<string, object>;

/// <summary>
/// 引き継ぎコード発行
/// </summary>
public class NetworkAPI_IssuanceCode : NetworkAPI_Base
{
	const string m_AesKey = "AES_KEY_PLACEHOLDER";
	const int m_BlockSize = 128;
	const int m_KeySize = 128;
	/// <summary>
	/// Kept from Run so GetUserPassword can return the password the code was issued with.
	/// </summary>
	string m_InputPass;

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("user/issuanceCode");
	}

	public void Run(string pass, System.Action<NetworkAPI_Base> onCallback)
	{	
		m_InputPass = pass;
		string param_pass = pass;
		Hashtable param = new Hashtable {
			{"usr_user_id", PlayerManager.Instance.GetMyData().UserId},
			{"user_password", param_pass}
		};
		Run(param, true, onCallback, onCallback);
	}

	protected override void OnSuccess(ResponseData resData)
	{
	}
	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}
	public string GetTransferCode()
	{
		if(IsError()) return string.Empty;

		// Both transfer_code and transfer_end_date are nested inside the result's transfer_data
		// dictionary.
		CDict transfer_data = DataGetter.GetDictData<CDict>(m_baseResData.GetResult(), "transfer_data");

		return DataGetter.GetDictData<string>(transfer_data, "transfer_code");
	}
	public string GetTransferEndData()
	{
		if(IsError()) return string.Empty;

		CDict transfer_data = DataGetter.GetDictData<CDict>(m_baseResData.GetResult(), "transfer_data");

		return DataGetter.GetDictData<string>(transfer_data, "transfer_end_date");
	}

	public string GetUserPassword()
	{
		if(IsError()) return string.Empty;

		return m_InputPass;
	}
}
