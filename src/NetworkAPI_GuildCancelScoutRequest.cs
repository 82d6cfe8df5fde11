/*
 * Cancels a scout request made from the player's guild to a target user. Run sends the player's
 * user ID, the target user ID and the player's own guild ID, both IDs converted to int, and passes
 * one callback for both success and error. Run reads the player's data from PlayerManager for both
 * the user ID and the guild ID, so that data must be loaded before calling it. Nothing is updated
 * locally on success.
 */
using UnityEngine;
using System.Collections;

//=========================================
// ギルドのスカウトリクエスト解除API
//=========================================
public class NetworkAPI_GuildCancelScoutRequest : NetworkAPI_Base
{
	// レスポンスメッセージ
	private string m_strMessage;
	public NetworkAPI_GuildCancelScoutRequest()
	{
	}
	//アドレス取得
	override protected string GetURL()
	{
		return SystemManager.GetApiUrl("guild/cancelScoutRequest");
	}
	//成功時処理
	override protected void OnSuccess(ResponseData resData)
	{
	}
	override protected void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}
	
	//実行
	public void Run(long target_user_id, System.Action<NetworkAPI_Base> onCallback)
	{

		//クエリー情報の設定
		Hashtable form = new Hashtable();

		// ユーザーIDを登録
		form ["usr_user_id"   ] =  SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;

		// 引数１で取得した対象ユーザーのユーザーIDをtarget_user_idで登録
		form ["target_user_id"] = (int)target_user_id;

		// 自分のギルドのIDを登録
		form ["trn_guild_id"  ] =(int)SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetGuildId();

		//通信実行
		Run (form, true, onCallback, onCallback, true);
	}

	/// <summary>
	/// メッセージゲッター
	/// </summary>
	/// <returns></returns>
	public string GetMessage()
	{
		return m_strMessage;
	}
}
