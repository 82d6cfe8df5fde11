/*
 * Dissolves the player's guild by sending only the user ID to the guild dissolution endpoint, with
 * one callback for both success and error. No local data changes on success, so any follow-up is
 * left to the callback.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ギルド解散
/// </summary>
public class NetworkAPI_GuildDissolution : NetworkAPI_Base
{
	// コンストラクタ
	public NetworkAPI_GuildDissolution()
	{
	}
	
	//アドレス取得
	override protected string GetURL()
	{
		return SystemManager.GetApiUrl("guild/dissolution");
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
	public void Run(System.Action<NetworkAPI_Base> onCallback)
	{
		//クエリー情報の設定
		Hashtable form = new Hashtable ();
		
		form ["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
		
		Run (form, true, onCallback, onCallback, true);
	}
}
