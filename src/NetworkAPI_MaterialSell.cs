/*
 * Sends the given material id string for sale. On success it replaces the user's material list and
 * passes the response's coin and princess coin totals to the player data. OnError is empty and
 * does not call the base error handling, so a failure reaches the caller only through the onError
 * callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 素材売却
/// </summary>
public class NetworkAPI_MaterialSell : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("material/sell");
	}

	public void Run( string materialIds, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError )
	{
		Hashtable param = new Hashtable();
		param["usr_user_id"] = PlayerManager.Instance.GetMyData().UserId;
		// materialIds is forwarded exactly as given, without parsing or checking.
		param["sell_mst_material_ids"] = materialIds;

        Run(param, false, onSuccess, onError);
	}

	protected override void OnSuccess( ResponseData resData )
	{
		var param = resData.GetResult();

		// マテリアルリスト
		PlayerManager.Instance.UpdateUserMaterial(DataGetter.GetDictData<List<System.Object>>(param, "material_list"));

		// 所持通貨
		var mydata = PlayerManager.Instance.GetMyData();
		mydata.UpdateCoin(           DataGetter.GetDictData<int>(param, "total_sell_coin"));
		mydata.UpdatePrincessCoin(   DataGetter.GetDictData<int>(param, "total_sell_princess_coin"));
	}
	protected override void OnError( ResponseData resData )
	{
	}
}
