/*
 * Sends a text message to another user. On success it shows the response's message text in a
 * one-button popup through MenuManager.
 */
using System.Collections;


// メッセージ送信
public class NetworkAPI_MessageSend : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("message/sendMessage");
	}

	public void Run( long targetUserId, string sendMessage, System.Action<NetworkAPI_Base> onSuccess ) 
	{
		var data = new Hashtable {
			{"usr_user_id", PlayerManager.Instance.GetMyData().UserId},
			{"target_usr_user_id", targetUserId},
			{"message", sendMessage},
		};

		// No failure callback is passed, so the caller hears back only on success. Errors go
		// through the base OnError.
		Run( data, false, onSuccess, null);
	}

	protected override void OnSuccess( ResponseData resData )
	{
		string message = DataGetter.GetDictData<string>(resData.GetResult(), "message");

		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(
			string.Empty, 
			message, 
			null, 
			null, 
			BaseDialog.eTextAnchor.Center,
			false
		);
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}
}
