/*
 * Receives either one message present or all of them for the current user, then passes the full
 * result to the player data's OnUpDateData. GetMessage later returns the result's message text, or
 * an empty string on error.
 */
using System.Collections;

// メッセージプレゼント一括受け取り
public class NetworkAPI_MessageReceivePresent : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("message/receivePresent");
	}

	protected override void OnSuccess(ResponseData resData)
	{
        PlayerManager.Instance.GetMyData().OnUpDateData(resData.GetResult());
    }

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}

	public void Run( int message_id, bool isAllGet, System.Action<NetworkAPI_Base> onCallback) 
	{
		var data = new Hashtable {
			{"usr_user_id", PlayerManager.Instance.GetMyData().UserId},
		};
		// The message id is sent only for a single receive. When isAllGet is true, message_id is
		// ignored and all_receive_flag is 1.
		if (!isAllGet)
		{
			data["usr_user_message_id"] = message_id;
		}
		data["all_receive_flag"] = (isAllGet)? 1 : 0;
		Run(data, true, onCallback, onCallback);
	}

	public string GetMessage()
	{
		if(IsError()) return string.Empty;
		
		return DataGetter.GetDictData<string>(m_baseResData.GetResult(), "message");
	}
}
