/*
 * Calls the front-line skip API with the user and front-line ids, then reads rewards, experience,
 * follow counts and the rank-up message from the stored result. All reads return empty or zero on
 * error, and the scalar reads also do so when their key is missing. When the reply code is
 * ERROR_154, OnError looks for a held recovery item. It then offers either a currency recovery
 * popup or the use-item dialog; other errors go to the base handler. The amount passed to Run is
 * kept for that calculation.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class NewtworkAPI_FrontLineBattleSkip : NetworkAPI_Base
{
	private NetworkAPI_UserRecoverySoul m_recoveryProc;

	public Action<NetworkAPI_Base> m_RecoveryCallback;

	private Action<NetworkAPI_Base> m_RecoveryRunCallback;

	private int m_tmpUseSp;

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("singleBattle/frontLineSkip");
	}

	protected override void OnSuccess(ResponseData resData)
	{
	}

	public void Run(int userId, int mst_front_line_id, int need_sp, Action<NetworkAPI_Base> onCallback, Action<NetworkAPI_Base> onRecovery, Action<NetworkAPI_Base> onRecoveryRun)
	{
		Hashtable hashtable = new Hashtable();
		hashtable["usr_user_id"] = userId;
		hashtable["mst_front_line_id"] = mst_front_line_id;
		m_tmpUseSp = need_sp;
		m_RecoveryCallback = onRecovery;
		m_RecoveryRunCallback = onRecoveryRun;
		Run(hashtable, true, onCallback, onCallback, false, string.Empty, null, null, true, false, false);
	}

	public List<SingleBattleGetItemGridItem.InitData> GetRewardList()
	{
		List<SingleBattleGetItemGridItem.InitData> list = new List<SingleBattleGetItemGridItem.InitData>();
		if (!IsError())
		{
			Dictionary<string, object> result = m_baseResData.GetResult();
			List<object> dictData = DataGetter.GetDictData<List<object>>(result, "get_treasure_data", false);
			// Each reward entry must be a dictionary. A missing first_flag becomes 0, a missing
			// new_flag becomes false, and new_flag is true only for the value 1.
			foreach (Dictionary<string, object> item in dictData)
			{
				list.Add(new SingleBattleGetItemGridItem.InitData(DataGetter.GetDictDataIntZ(item, "present_cd"), DataGetter.GetDictDataIntZ(item, "present_id"), DataGetter.GetDictDataIntZ(item, "present_count"), (!item.ContainsKey("first_flag")) ? 0 : DataGetter.GetDictDataIntZ(item, "first_flag"), 0, (!item.ContainsKey("new_flag")) ? false : ((DataGetter.GetDictDataIntZ(item, "new_flag") == 1) ? true : false), 0));
			}
		}
		return list;
	}

	public int GetExp()
	{
		int result = 0;
		if (!IsError())
		{
			Dictionary<string, object> result2 = m_baseResData.GetResult();
			if (result2.ContainsKey("get_user_exp"))
			{
				result = DataGetter.GetDictDataIntZ(result2, "get_user_exp");
			}
		}
		return result;
	}

	public int GetExpNow()
	{
		int result = 0;
		if (!IsError())
		{
			Dictionary<string, object> result2 = m_baseResData.GetResult();
			if (result2.ContainsKey("user_exp_now"))
			{
				result = DataGetter.GetDictDataIntZ(result2, "user_exp_now");
			}
		}
		return result;
	}

	public int GetFollowCount()
	{
		int result = 0;
		if (!IsError())
		{
			Dictionary<string, object> result2 = m_baseResData.GetResult();
			if (result2.ContainsKey("follow_count"))
			{
				result = DataGetter.GetDictDataIntZ(result2, "follow_count");
			}
		}
		return result;
	}

	public int GetFollowCountMax()
	{
		int result = 0;
		if (!IsError())
		{
			Dictionary<string, object> result2 = m_baseResData.GetResult();
			if (result2.ContainsKey("follow_count_max"))
			{
				result = DataGetter.GetDictDataIntZ(result2, "follow_count_max");
			}
		}
		return result;
	}

	public string GetRankUpMessage()
	{
		string result = string.Empty;
		if (!IsError())
		{
			Dictionary<string, object> result2 = m_baseResData.GetResult();
			if (result2.ContainsKey("rank_up_message"))
			{
				result = DataGetter.GetDictData<string>(result2, "rank_up_message", false);
			}
		}
		return result;
	}

	protected override void OnError(ResponseData resData)
	{
		if (resData.m_resCode == NetworkAPI_BaseErrorConst.ERROR_154)
		{
			List<UserItemData> soulListData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetSoulListData();
			// The list is sorted by SortNo descending and scanned in that order. An item lacking
			// use_flag or show_flag ends the scan, and the first earlier item with a positive
			// count is chosen.
			soulListData.Sort((UserItemData a, UserItemData b) => b.SortNo - a.SortNo);
			UserItemData userItemData = null;
			for (int i = 0; i < soulListData.Count; i++)
			{
				UserItemData userItemData2 = soulListData[i];
				if (userItemData2.m_Mastar.use_flag && userItemData2.m_Mastar.show_flag)
				{
					if (userItemData2.m_ItemCount > 0)
					{
						userItemData = userItemData2;
						break;
					}
					continue;
				}
				break;
			}
			if (userItemData == null)
			{
				string costMessage = SingletonMonoBehaviour<PlayerManager>.Instance.GetCostMessage();
				// No item was found, so a yes/no popup offers recovery paid in currency. Its text
				// depends on whether the current currency code is OrbAndMoon.
				string message = (SingletonMonoBehaviour<PlayerManager>.Instance.GetCurrentCd() != OokamiConst.eCurrencyCd.OrbAndMoon) ? string.Format(TextGetter.Get("PopupMessage_ConfirmRecoverySoulPoint"), costMessage) : string.Format(TextGetter.Get("PopupMessage_ConfirmRecoverySoulPointCompounding"), costMessage);
				if (m_recoveryProc == null)
				{
					m_recoveryProc = new NetworkAPI_UserRecoverySoul();
				}
				SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(TextGetter.Get("PopupMessage_Recovery_SP_Title"), message, delegate
				{
					// When IsConsumeOrbAndMoon is false, any popup stored under the skipDialogCode
					// transfer key is closed and the moon shop opens instead of the recovery
					// request.
					if (!SingletonMonoBehaviour<PlayerManager>.Instance.IsConsumeOrbAndMoon())
					{
						if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("skipDialogCode"))
						{
							int dialogCode = (int)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("skipDialogCode", true);
							SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(dialogCode);
						}
						SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupMoveMoonShop();
						return true;
					}
					m_recoveryProc.Run(m_RecoveryCallback, null, false);
					return true;
				}, BaseDialog.eTextAnchor.Center);
			}
			else
			{
				// dif is the shortfall between the amount given to Run and the current SpPt, and
				// item 811 counts as five per item. Example: a need of 10 with 3 held gives 7. Two
				// of item 811 give 10, so the item is usable, one item is offered, and
				// m_RecoveryRunCallback runs. Four of another item give 4, which is short, so all
				// four are offered with m_RecoveryCallback.
				int dif = m_tmpUseSp - SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SpPt;
				int num = userItemData.m_ItemId == 811 ? (userItemData.m_ItemCount * 5) : userItemData.m_ItemCount;
				bool usable = num >= dif;
				if (userItemData.m_ItemId == 811)
				{
					dif = 1;
				}
				else
				{
					dif = ((!usable) ? userItemData.m_ItemCount : dif);
				}
				SingletonMonoBehaviour<PlayerManager>.Instance.ShowUseItemDialog(userItemData, usable ? m_RecoveryRunCallback : m_RecoveryCallback, dif, false);
			}
		}
		else
		{
			base.OnError(resData);
		}
	}
}
