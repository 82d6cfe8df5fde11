/*
 * Confirms a drawn gacha by sending the player's user ID and the gacha master ID. On success it
 * resets the gacha manager's redo flag to 0. Run builds that form and hands it to the base class's
 * Run with separate success and error callbacks.
 */
using System.Collections;

public class NetworkAPI_GachaConfirmed : NetworkAPI_Base
{
	// コンストラクタ
	public NetworkAPI_GachaConfirmed()
	{
	}

	//アドレス取得
	override protected string GetURL()
	{
		return SystemManager.GetApiUrl("gacha/confirmed");
	}

	//成功時処理
	override protected void OnSuccess(ResponseData resData)
	{
		//ガチャの結果を受信したので、引き直しフラグを初期化する.
		GachaManager.SetRedoFlg(0);
	}
	override protected void OnError(ResponseData resData)
	{
		base.OnError( resData );
	}

	//実行
	public void Run(int mst_gacha_id, System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError)
	{
		//クエリー情報の設定
		Hashtable form = new Hashtable();

		form["usr_user_id"       ] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;			//ユーザーID.
		form["mst_gacha_id"] = mst_gacha_id;//ガチャマスタID.

        // リクエストで排他をかけない
		Run(form, false, onSuccess, onError, true, string.Empty, null, null, true, false, false);
	}
}
