/*
 * Sends a core creation request for a base unit and a core master id, then on success copies the
 * server's reply into the local player data. That reply supplies the created core, fresh unit and
 * core lists, the used materials when present, and optional user data; it also refreshes the
 * create plan list. The result core and success rank stay on the instance for the callback to
 * read. On error both are reset before the base handler runs.
 */
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_CoreCreateCore : NetworkAPI_Base
{

	// 戻り値保管用
	public UserCoreData ResultCoreData { private set; get; }
	// 生成成功ランク
	public int SuccessRank { private set; get; }

	/// <summary>
	/// URL取得
	/// </summary>

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("core/createCore");
	}

	/// <summary>
	/// 成功時の処理
	/// </summary>
	protected override void OnSuccess(ResponseData resData)
	{
		MyUserData playerData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		Dictionary<string, object> apires = resData.GetResult();

		ResultCoreData = new UserCoreData(DataGetter.GetDictData<Dictionary<string, object>>(apires, "user_core_data", false));
			
		// キャラの情報を更新
		playerData.SetUserUnitList(DataGetter.GetDictData<List<object>>(apires, "unit_list", false));
		// コアの情報を更新
		playerData.SetUserCoreList(DataGetter.GetDictData<List<object>>(apires, "core_list", false));
		// 使用した素材情報を更新
		if(apires.ContainsKey("material_list"))
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUserMaterial(DataGetter.GetDictData<List<object>>(apires, "material_list", false));

		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UpdateUserCreatePlanList();
		SuccessRank = DataGetter.GetDictData<int>(apires, "success_rank", false);
		
		// user_data is optional; when the key is absent the player's user data is left as it was.
		if(apires.ContainsKey("user_data"))
		{
			playerData.UpdateUserData(apires["user_data"] as Dictionary<string, object>);
		}
	}

	/// <summary>
	/// APIエラー時の処理
	/// </summary>
	protected override void OnError(ResponseData resData)
	{
		ResultCoreData = null;
		// On failure the rank falls back to 1 and the result core to null, so a caller reading
		// them after an error never sees a previous run's values.
		SuccessRank = 1;
		base.OnError(resData);
	}
	

	/// <summary>
	/// 核生成実行
	/// </summary>
	public void Run(int userUnitId,int mst_core_id, System.Action<NetworkAPI_Base> onCallback)
	{
		// リクエストハッシュ生成
		Hashtable prm = new Hashtable();
		prm["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
		prm["base_user_unit_id"] = userUnitId;
		prm["mst_core_id"] = mst_core_id;


		// APIリクエストをSystemManagerに依頼します.
		Run(prm,
			false,
			onCallback,				// 通信成功通知
			onCallback,				// 通信失敗通知
			true);
	}

}
