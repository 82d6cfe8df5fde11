/*
 * Sends the user id, login hash and user core id to the favourite endpoint, and on success
 * replaces the player's whole core list with the one returned.
 */
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_CoreUpdateFavorite : NetworkAPI_Base
{

	/// <summary>
	/// URL取得
	/// </summary>
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("core/favoriteCore");
	}

	/// <summary>
	/// 成功時の処理
	/// </summary>
	protected override void OnSuccess(ResponseData resData)
	{
		Dictionary<string, object> res = resData.GetResult();

		// ログインユーザーデータ取得
		var playerData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		// コアの情報を更新
		playerData.SetUserCoreList(DataGetter.GetDictData<List<object>>(res, "core_list", false));		
	}
	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}

	/// <summary>
	/// 核お気に入り実行
	/// </summary>
	/// <param name="user_core_id">User core identifier.</param>
	/// <param name="callback">Callback.</param>
	public void Run(int user_core_id ,System.Action<NetworkAPI_Base> callback)
	{
		// Only the success callback is given here and null is passed for the error one, unlike the
		// core creation request, which passes the same callback for both.
		Hashtable prm = new Hashtable();
		// リクエストハッシュ生成
		prm["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
		prm["ulh"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetLoginHash();
		prm["usr_user_core_id"] = user_core_id;

		// APIリクエストをSystemManagerに依頼
		Run(prm,
			false,
			callback,
			null,
			false);
	}
}
