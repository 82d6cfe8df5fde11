/*
 * Sends the player's user ID and two rate-setting strings to the battle API's change-rate-setting
 * endpoint. Nothing is processed locally on success. Run passes the same callback as both the
 * success and the error handler, so the caller must tell the outcomes apart itself.
 */
using System.Collections;

/// <summary>
/// ギルドバトルレートセッティングを変更
/// </summary>
public class NetworkAPI_GuildBattleChangeRateSetting : NetworkAPI_Base 
{
	// コンストラクタ
	public NetworkAPI_GuildBattleChangeRateSetting()
	{
	}
	
	//アドレス取得
	override protected string GetURL()
	{
		return SystemManager.GetApiUrlBattle("battle/changeRateSetting");
	}
	
	//成功時処理
	override protected void OnSuccess(ResponseData resData)
	{
		return;
	}
	override protected void OnError(ResponseData resData)
	{
		base.OnError( resData );
	}
	
	//実行
	public void Run(string rate_setting_2, string rate_setting_3, System.Action<NetworkAPI_Base> onCallback)
	{
		//クエリー情報の設定
		Hashtable form = new Hashtable ();

		form ["usr_user_id"]    = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
		form ["rate_setting_2"] = rate_setting_2;
		form ["rate_setting_3"] = rate_setting_3;

		Run (form, true, onCallback, onCallback);
	}
}
