/*
 * Equips a user core into a numbered slot of a base unit through the core/equip endpoint, with
 * separate success and error callbacks. On success the unit list and the core list are both
 * replaced from the same response.
 */
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_EquipCore : NetworkAPI_Base
{

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("core/equip");
	}

	public void Run(System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError, int unitUserId, int coreUserId ,int coreSlotNum)
	{
		Hashtable prm = new Hashtable();
		// リクエストハッシュ生成
		prm["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
		prm["ulh"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetLoginHash();
		prm["base_user_unit_id"] = unitUserId;
		prm["usr_user_core_id"] = coreUserId;
		prm["slot_num"] = coreSlotNum;

		// APIリクエストをSystemManagerに依頼
		Run(prm,
			false,
			onSuccess,
			onError,
			true);
	}

	protected override void OnSuccess(ResponseData resData)
	{
		Dictionary<string, object> apiRes = resData.GetResult();
		var playerData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();

		// Units are replaced before cores, and both lists come from one response rather than from
		// separate requests.
		playerData.SetUserUnitList(DataGetter.GetDictData<List<object>>(apiRes, "unit_list", false));
		playerData.SetUserCoreList(DataGetter.GetDictData<List<object>>(apiRes, "core_list", false));
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}

	
}
