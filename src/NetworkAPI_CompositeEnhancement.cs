/*
 * Requests a unit enhancement for a base unit, using either enhancement items or other units as
 * material, then applies the response to the player's data. OnSuccess replaces the food and unit
 * lists, sets the coin balance and adds any earned princess coin to the existing total. It also
 * passes the earned amount on through SceneManager transfer data. GetPowerUpParam later reads the
 * before and after stats from the stored response.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class NetworkAPI_CompositeEnhancement : NetworkAPI_Base
{
	public NetworkAPI_CompositeEnhancement()
	{
	}

	/// <summary>プリンセスコイン.</summary>
	public int PrincessCoin { get; private set;}

	public void Run(int baseUnitId, int[] enhancementArray, int[] unitArray, System.Action<NetworkAPI_Base> onSuccess, bool is_turorial = false)
	{
		Hashtable param = new Hashtable();
		param["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
		param["base_user_unit_id"] = baseUnitId;
		string enhancementIds = string.Empty;
		string unitIds = string.Empty;
		// Enhancement items take priority: if any are given, the unit ids are ignored and sent as
		// "0"; otherwise the unit ids are joined and the enhancement field becomes "0". For
		// example, enhancements {5,9} give "5,9" and "0", while no enhancements with units {3,4,7}
		// give "0" and "3,4,7". In the second case unitArray must not be null.
		if(enhancementArray != null && enhancementArray.Length != 0)
		{
			for(int i = 0; i < enhancementArray.Length; i ++)
			{
				enhancementIds += enhancementArray[i];
				if(i != enhancementArray.Length - 1)
				{
					enhancementIds += ",";
				}
			}
			unitIds = "0";
		}
		else
		{
			for(int i = 0; i < unitArray.Length; i ++)
			{
				unitIds += unitArray[i];
				if(i != unitArray.Length - 1)
				{
					unitIds += ",";
				}
			}
			enhancementIds = "0";
		}
		param["mst_enhancement_ids"] = enhancementIds;
		param["usr_user_unit_ids"] = unitIds;
		param["tutorial_flag"] = is_turorial ? 1 : 0;
		Run(param, true, onSuccess, null, true, string.Empty, null, null, true, false, false);
	}

	/// <summary>
	/// URL取得
	/// </summary>
	/// <returns></returns>
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("composite/enhancement");
	}

	/// <summary>
	/// 通信成功
	/// </summary>
	protected override void OnSuccess(ResponseData resData)
	{
		Dictionary<string, object> result = resData.GetResult();
		MyUserData userData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		userData.SetFoodList(DataGetter.GetDictData<List<object>>(result, "enhancement_list", false));
		userData.SetUserUnitList(DataGetter.GetDictData<List<object>>(result, "unit_list", false));
		// get_princess_coin is the amount earned by this enhancement, so it is added to the stored
		// balance: 120 held plus 5 earned becomes 125. user_coin, by contrast, replaces the coin
		// balance outright.
		this.PrincessCoin = DataGetter.GetDictData<int>(result, "get_princess_coin", false);
		userData.SetPrincessCoin(userData.GetPrincessCoin() + PrincessCoin);
		userData.SetCoin(DataGetter.GetDictData<int>(result, "user_coin", false));
		// GetPrico is true only for a non-zero earned amount, and GetPricoCount carries the amount
		// itself.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("GetPrico", PrincessCoin == 0 ? false : true);
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("GetPricoCount", PrincessCoin);

		// When the response lacks banner data, null is set, so a banner from an earlier
		// enhancement is not kept.
		if (result.ContainsKey("composite_banner_data"))
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.SetUnitPowerUpBannerData(
				result["composite_banner_data"] as Dictionary<string, object>);
		}
		else
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.SetUnitPowerUpBannerData(null);
		}
	}

	/// <summary>
	/// 通信失敗
	/// </summary>
	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}

	/// <summary>
	/// 強化後のパラメータ取得
	/// </summary>
	/// <returns></returns>
	public PowerUpParam GetPowerUpParam()
	{
		// Builds a new PowerUpParam from the stored result on each call and returns null on error.
		// before and after hold level, HP, ATK, DEF, cure and passive skill level; the
		// each_level_up values are read as floats, and is_max_level as an int flag.
		if(IsError())
		{
			return null;
		}
		Dictionary<string, object> result = m_baseResData.GetResult();

		PowerUpParam powerUpParam = new PowerUpParam();
		powerUpParam.success_rank = DataGetter.GetDictData<int>(result, "success_rank", false);
		powerUpParam.user_coin = DataGetter.GetDictData<int>(result, "user_coin", false);
		powerUpParam.base_user_unit_id = DataGetter.GetDictData<int>(result, "base_user_unit_id", false);
		powerUpParam.add_exp = DataGetter.GetDictData<int>(result, "add_exp", false);

		powerUpParam.before = new UserUnitListData();
		powerUpParam.before.Level = DataGetter.GetDictData<int>(result, "before_lv", false);
		powerUpParam.before.Hp = DataGetter.GetDictData<int>(result, "before_hp", false);
		powerUpParam.before.Atk = DataGetter.GetDictData<int>(result, "before_atk", false);
		powerUpParam.before.Def = DataGetter.GetDictData<int>(result, "before_def", false);
		powerUpParam.before.Cure = DataGetter.GetDictData<int>(result, "before_cure", false);
		powerUpParam.before.PassiveSkillLevel = DataGetter.GetDictData<int>(result, "before_ability_lv", false);
		powerUpParam.after = new UserUnitListData();
		powerUpParam.after.Level = DataGetter.GetDictData<int>(result, "after_lv", false);
		powerUpParam.after.Hp = DataGetter.GetDictData<int>(result, "after_hp", false);
		powerUpParam.after.Atk = DataGetter.GetDictData<int>(result, "after_atk", false);
		powerUpParam.after.Def = DataGetter.GetDictData<int>(result, "after_def", false);
		powerUpParam.after.Cure = DataGetter.GetDictData<int>(result, "after_cure", false);
		powerUpParam.after.PassiveSkillLevel = DataGetter.GetDictData<int>(result, "after_ability_lv", false);
		powerUpParam.each_level_up_hp = DataGetter.GetDictData<float>(result, "each_level_up_hp", false);
		powerUpParam.each_level_up_atk = DataGetter.GetDictData<float>(result, "each_level_up_atk", false);
		powerUpParam.each_level_up_def = DataGetter.GetDictData<float>(result, "each_level_up_def", false);
		powerUpParam.each_level_up_cure = DataGetter.GetDictData<float>(result, "each_level_up_cure", false);
		powerUpParam.is_max_level = DataGetter.GetDictData<int>(result, "is_max_level", false);
		return powerUpParam;
	}
}
