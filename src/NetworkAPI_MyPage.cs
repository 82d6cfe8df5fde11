/*
 * Requests the my-page data for the current user and copies it into shared player state. Run sends
 * only the user id to the reMypage/index endpoint through the base class. When the response
 * arrives, OnSuccess spreads the result dictionary over the MyUserData that PlayerManager returns,
 * and over fields on PlayerManager, TutorialManager and LocalPushManager. Some keys are required
 * and read with the dictionary indexer, while others are optional and guarded by ContainsKey. A
 * missing optional key either resets the stored value or leaves whatever an earlier call stored,
 * depending on the key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// マイページ画面を表示するために必要なデータを取得する.
/// </summary>
public class NetworkAPI_MyPage : NetworkAPI_Base
{
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public NetworkAPI_MyPage() : base()
	{
	}

	/// <summary>
	/// URLを取得する.
	/// </summary>
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("reMypage/index");
	}

	/// <summary>
	/// コールバックを即時で呼び出す.
	/// </summary>
	public void Run(Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
	{
		Hashtable h = new Hashtable();
		// The request carries only the user id, read from PlayerManager's own data at call time.
		h["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
		// Apart from the endpoint, this call passes the same arguments as Run in
		// NetworkAPI_MyPageQuestMyPage.
		base.Run(h, false, onSuccess, onError, true, string.Empty, null, null, true, false, false);
	}

	/// <summary>
	/// Writes the response into shared state in a fixed order. Keys read with dic[...] must be
	/// present: user_data, unit_list, deck_list, enhancement_list, user_item_list, guild_data,
	/// world_list, event_area_list, battle_schedule and role_menu_list. If one is missing, the
	/// Dictionary indexer throws KeyNotFoundException partway through, and the setters before it
	/// have already been applied. A value of the wrong shape becomes null through the as cast and
	/// is passed on as null.
	/// </summary>
	protected override void OnSuccess(ResponseData resData)
	{
		Dictionary<string, object> dic = resData.GetResult();
		MyUserData data = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		// Init runs first with the user_data block, and the setters after it add lists and
		// counters to the same object.
		data.Init(dic["user_data"] as Dictionary<string, object>);
		data.SetUserUnitList(dic["unit_list"] as List<object>);
		if (dic.ContainsKey("core_list"))
		{
			data.SetUserCoreList(dic["core_list"] as List<object>);
		}
		data.SetUserPartyList(dic["deck_list"] as List<object>);
		// RefreshAllParty comes after the unit, core and deck setters, so it runs once all three
		// lists from this response are stored.
		data.RefreshAllParty();
		data.SetFoodList(dic["enhancement_list"] as List<object>);
		data.SetUserItemList(dic["user_item_list"] as List<object>);
		data.SetUserGuiildData(dic["guild_data"] as Dictionary<string, object>);
		data.SetQuestData(dic["world_list"] as List<object>);
		data.SetEventQuestData(dic["event_area_list"] as List<object>);
		if (dic.ContainsKey("guerrilla_event_list"))
		{
			data.AddGerrillaData(dic["guerrilla_event_list"] as List<object>);
		}
		if (dic.ContainsKey("front_line_list"))
		{
			data.SetFrontLineQuestData(dic["front_line_list"] as List<object>);
		}
		if (dic.ContainsKey("banner_list"))
		{
			data.SetUserBannertList(dic["banner_list"] as List<object>);
		}
		data.SetTodayLimitTime(DataGetter.GetDictDataIntZ(dic, "today_limit_time"));
		data.SetInviteData(DataGetter.GetDictData<string>(dic, "invite_link_url", false), DataGetter.GetDictData<string>(dic, "invite_img_url", false));
		data.SetDownloadURL(DataGetter.GetDictData<string>(dic, "download_url", false));
		data.SetMessageCount(DataGetter.GetDictDataIntZ(dic, "message_count"));
		data.SetInfoCount(DataGetter.GetDictDataIntZ(dic, "info_count"));
		if (dic.ContainsKey("daily_mission"))
		{
			data.SetMissionData(dic["daily_mission"] as Dictionary<string, object>);
		}
		data.SetGachaFreeCount(DataGetter.GetDictDataIntZ(dic, "normal_gacha_count"));
		if (dic.ContainsKey("shop_badge_count"))
		{
			data.SetShopTabBadgeCount(DataGetter.GetDictDataIntZ(dic, "shop_badge_count"));
		}
		data.SetLoginBonusFlag(DataGetter.GetDictDataIntZ(dic, "login_bonus_flag"));
		data.SetUserUsingItemData(DataGetter.GetDictData<List<object>>(dic, "using_item", false));
		// SetInvisibleFlag receives the whole result dictionary rather than the value of one key.
		data.SetInvisibleFlag(dic);
		// ActionAllRecoveryTime is read after Init and the setters above. Only a positive value
		// schedules the full-AP local push; with zero or a negative value this call schedules
		// nothing.
		if (0 < data.ActionAllRecoveryTime)
		{
			SingletonMonoBehaviour<LocalPushManager>.Instance.SetLocalPushApFull(data.ActionAllRecoveryTime);
		}
		// A missing key sets EventTextureName to null, so a name stored by an earlier response
		// does not linger.
		if (dic.ContainsKey("composite_event_image"))
		{
			data.EventTextureName = DataGetter.GetDictData<string>(dic, "composite_event_image", false);
		}
		else
		{
			data.EventTextureName = null;
		}
		// battle_schedule is required here, while the quest variant of this call does not read it
		// at all.
		data.SetMatchingList(dic["battle_schedule"] as List<object>);
		data.SetRoleMenuData(dic["role_menu_list"] as List<object>);
		if (dic.ContainsKey("main_menu"))
		{
			data.SetMainMenuData(dic["main_menu"] as Dictionary<string, object>);
		}
		data.AddMyPageMessage(DataGetter.GetDictData<List<object>>(dic, "mypage_message", false));
		if (dic.ContainsKey("mypage_img_list"))
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.SetMypageBackground(dic["mypage_img_list"] as Dictionary<string, object>);
		}
		if (dic.ContainsKey("footer_list"))
		{
			// The footer dictionary is turned into a FooterView.stParameter before it is stored,
			// with null as the second argument.
			SingletonMonoBehaviour<PlayerManager>.Instance.SetFooterParameter(FooterView.stParameter.Create(DataGetter.GetDictData<Dictionary<string, object>>(dic, "footer_list", false)), null);
		}
		// Only the exact value 1 turns the free gacha flag on. A value of 0 or 2, or a missing
		// key, all give false.
		if (dic.ContainsKey("free_gacha_flag"))
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.freeGachaFlag = DataGetter.GetDictDataIntZ(dic, "free_gacha_flag") == 1;
		}
		else
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.freeGachaFlag = false;
		}
		// When questlist_banner_data is absent, the stored banner data is deleted instead of kept.
		if (dic.ContainsKey("questlist_banner_data"))
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.SetQuestListBannerData(DataGetter.GetDictData<Dictionary<string, object>>(dic, "questlist_banner_data", false));
		}
		else
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.DeleteQuestListBannerData();
		}
		if (dic.ContainsKey("event_info"))
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.SetEventInfoData(dic["event_info"] as Dictionary<string, object>);
		}
		// Each of the three delegates is invoked once straight away, in the order accessories,
		// materials, build map, with the list GetDictData returns for its key.
		Action<List<object>> accessoryAdd = delegate(List<object> list)
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.CreateUserAccessory(list);
		};
		Action<List<object>> materialAdd = delegate(List<object> list)
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.CreateUserMaterial(list);
		};
		Action<List<object>> createPlanAdd = delegate(List<object> list)
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.CreateUserCreatePlan(list);
		};
		accessoryAdd(DataGetter.GetDictData<List<object>>(dic, "accessory_list", false));
		materialAdd(DataGetter.GetDictData<List<object>>(dic, "material_list", false));
		createPlanAdd(DataGetter.GetDictData<List<object>>(dic, "build_map_list", false));
		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetPrincessData(DataGetter.GetDictData<Dictionary<string, object>>(dic, "princess_data", false));
		if (dic.ContainsKey("princess_comment"))
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().PrincessComment = DataGetter.GetDictData<string>(dic, "princess_comment", false);
		}
		if (dic.ContainsKey("princess_layer"))
		{
			Dictionary<string, object> layerData = DataGetter.GetDictData<Dictionary<string, object>>(dic, "princess_layer", false);
			ApplicationLayerObject layerObject = new ApplicationLayerObject(layerData, true);
			SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().PrincessCommentAppLayer = layerObject;
		}
		// A missing show_using_item passes null, which replaces any earlier setting.
		if (dic.ContainsKey("show_using_item")) {
			SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetShowUsingItemData(dic["show_using_item"] as Dictionary<string, object>);
		} else {
			SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetShowUsingItemData(null);
		}
		// action_tutorial_step is read as a uint. ConfigSave runs only in this branch, so nothing
		// is saved when the key is absent.
		if (resData.GetResult().ContainsKey("action_tutorial_step")) {
			uint tipsPictureFlag = DataGetter.GetDictData<uint>(resData.GetResult(), "action_tutorial_step", false);
			SingletonMonoBehaviour<TutorialManager>.Instance.m_TipsPictureFlag = tipsPictureFlag;
			SingletonMonoBehaviour<PlayerManager>.Instance.ConfigSave();
		}
		// When mst_raid_group_id is present, the whole result dictionary goes to SetUserRaidData,
		// not a sub-block of it.
		if (resData.GetResult().ContainsKey("mst_raid_group_id")) {
			data.SetUserRaidData(resData.GetResult());
		}
		if (dic.ContainsKey("stage_obj_name")) {
			SingletonMonoBehaviour<PlayerManager>.Instance.MypageStageCd = DataGetter.GetDictDataIntZ(dic, "stage_obj_name");
		}
		if (dic.ContainsKey("effect_list"))
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.SetMypageBackgroundEffect(DataGetter.GetDictData<List<object>>(dic, "effect_list", false));
		}
		// Here stage, stage_effect and chara_foot_effect keep their previous values when absent,
		// while chara_touch_effect is reset to null. NetworkAPI_MyPageQuestMyPage resets all four.
		if (dic.ContainsKey("stage"))
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.MypageStageName = DataGetter.GetDictData<string>(dic, "stage", false);
		}
		if (dic.ContainsKey("stage_effect"))
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.MypageStageEffectName = DataGetter.GetDictData<string>(dic, "stage_effect", false);
		}
		if (dic.ContainsKey("chara_foot_effect"))
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.MypageUnitFootEffectName = DataGetter.GetDictData<string>(dic, "chara_foot_effect", false);
		}
		if (dic.ContainsKey("chara_touch_effect"))
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.MypageUnitTouchEffectName = DataGetter.GetDictData<string>(dic, "chara_touch_effect", false);
		}
		else
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.MypageUnitTouchEffectName = null;
		}
		if (dic.ContainsKey("light_list"))
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.SetMypageLight(DataGetter.GetDictData<Dictionary<string, object>>(dic, "light_list", false));
		}
		// A missing special_clear_status_cd resets the stored code to 0.
		if (dic.ContainsKey("special_clear_status_cd"))
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.m_specialClearStatusCd = DataGetter.GetDictDataIntZ(dic, "special_clear_status_cd");
		}
		else
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.m_specialClearStatusCd = 0;
		}
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}
}
