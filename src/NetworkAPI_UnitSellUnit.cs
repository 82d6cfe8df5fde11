/*
 * Sells a set of user units. Run sends the user id with the unit ids joined by commas, and
 * OnSuccess writes the returned coin totals, unit list and optional core list into the player's
 * data before refreshing the menu header. On error, base handling runs and then the menu indicator
 * is closed.
 */
using UnityEngine;
using System.Collections.Generic;

public class NetworkAPI_UnitSellUnit : NetworkAPI_Base
{
	public void Run(int[] unitArray, System.Action<NetworkAPI_Base> onSuccess)
	{
		System.Collections.Hashtable hash = new System.Collections.Hashtable();
		
		//----------------------------
		// パラメータセット
		//----------------------------
		hash["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
		
		
		// Separators go only between entries: [12,34,56] gives "12,34,56", and an empty array
		// gives an empty string.
		string ids = string.Empty;

		for(int i = 0; i < unitArray.Length; ++i)
		{
			ids += unitArray[i];

			if(i != unitArray.Length - 1)
				ids += ",";
		}

		hash["usr_user_unit_ids"] = ids;

		// Only a success callback is passed to Run; failures are handled by this class's OnError.
		Run(hash, true, onSuccess);
	}

	public void RunDebug()
	{
	}

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("unit/sellUnit");
	}

	/// <summary>
	/// 通信成功したとき
	/// </summary>
	/// <param name="resData"></param>
	protected override void OnSuccess(ResponseData resData)
	{
		Dictionary<string, object> result = resData.GetResult();
		MyUserData userData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		// ユーザーユニットリスト
		List<object> userUnitList = DataGetter.GetDictData<List<object> >(result, "unit_list");

		//------------------------
		// データ保存
		//------------------------
		// コイン
		userData.UpdateCoin(DataGetter.GetDictData<int>(result, "total_sell_coin"));

		// プリンセスコイン
		userData.UpdatePrincessCoin(DataGetter.GetDictData<int>(result, "total_sell_princess_coin"));
		
		// ユニットリスト
		userData.SetUserUnitList(userUnitList);

		// コアリスト
		if(result.ContainsKey("core_list") == true){
			// Cores are replaced only when the reply includes core_list; otherwise the stored core
			// list is left as it was.
			userData.SetUserCoreList(DataGetter.GetDictData<List<object> >(result, "core_list"));
		}
		
		SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();
	}

	/// <summary>
	/// 通信失敗したとき
	/// </summary>
	/// <param name="resData"></param>
	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);

		// Runs after the base error handling and closes the indicator that is open while the sale
		// is in progress.
		SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
	}
}
