/*
 * Starts setting up a front-line battle with the chosen preset, friends and arcana, and keeps the
 * room id the server returns. Run stores the needed SP, the front-line id and two recovery
 * callbacks first, because OnSuccess and OnError read them when the reply arrives. For error
 * ERROR_154 it picks a recovery item from the player's soul list and opens a use-item dialog, or,
 * when no item qualifies, a yes/no popup that recovers with currency. Every other error goes to
 * the base handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NetworkAPI_SingleBattleSetupStart : NetworkAPI_Base
{
    private int m_roomId;
    private NetworkAPI_UserRecoverySoul m_recoveryProc = null;
    /// <summary>
    /// Called after a currency recovery, and after the item dialog when the held items do not cover
    /// the SP gap. Run overwrites it on each call.
    /// </summary>
    public System.Action<NetworkAPI_Base> m_RecoveryCallback;
    /// <summary>
    /// Used instead of m_RecoveryCallback when the held items are enough to cover the gap. It may
    /// be null because its Run parameter is optional.
    /// </summary>
    private Action<NetworkAPI_Base> m_RecoveryRunCallback;
    private int m_tmpUseSp;
    /// <summary>
    /// Stays -1 until Run sets it; only a set id lets the room id be written to PlayerPrefs below.
    /// </summary>
    private long m_frontLineId = -1;

    public NetworkAPI_SingleBattleSetupStart()
    {

    }

    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("singleBattle/frontLineSetupStart");
    }

    protected override void OnSuccess(ResponseData resData)
    {
        // Reads the stored base response rather than the resData parameter.
        Dictionary<string, object> dic = m_baseResData.GetResult();

        if (dic.ContainsKey("battle_room_id"))
        {
            m_roomId = DataGetter.GetDictDataIntZ(dic, "battle_room_id");

            // Stores the room id in PlayerPrefs only when Run has set a front line, its master
            // data exists and its fl_tutorial_class is 0 or less.
            if (m_frontLineId > 0)
            {
                MasterFrontLineArea.MasterFrontLineAreaData md = MasterFrontLineArea.Get(m_frontLineId.ToString());
                if (md != null && md.fl_tutorial_class <= 0)
                {
                    PlayerPrefs.SetInt(OokamiConst.SINGLE_BATTLE_ROOM_ID, m_roomId);
                }
            }
        }
        else
        {
            // Callers see -1 from GetBattleRoomId when the reply has no room id.
            m_roomId = -1;
        }
    }

    protected override void OnError(ResponseData resData)
    {
        if (resData.m_resCode == NetworkAPI_BaseErrorConst.ERROR_154)
        {
            List<UserItemData> dataList = PlayerManager.Instance.GetMyData().GetSoulListData();
            // Sorts by SortNo descending: SortNo values 1, 5, 3 give 5, 3, 1.
            dataList.Sort((a, b) => (b.SortNo - a.SortNo));

            UserItemData data = null;
            // The scan stops at the first item that is not both usable and shown, so later items
            // are never picked even if held. Usable items with a count of 0 are skipped.
            for (int i = 0; i < dataList.Count; i++)
            {
                UserItemData tmpData = dataList[i];
                if (tmpData.m_Mastar.use_flag && tmpData.m_Mastar.show_flag)
                {
                    if (tmpData.m_ItemCount > 0)
                    {
                        data = tmpData;
                        break;
                    }
                }
                else
                {
                    break;
                }
            }

            if (data == null)
            {
                // 回復アイテムが無いので月・オーブでの回復確認ポップアップ
                string point = PlayerManager.Instance.GetCostMessage();
                string costMessage;
                if (PlayerManager.Instance.GetCurrentCd() == OokamiConst.eCurrencyCd.OrbAndMoon)
                {
                    costMessage = string.Format(TextGetter.Get("PopupMessage_ConfirmRecoverySoulPointCompounding"), point);
                }
                else
                {
                    costMessage = string.Format(TextGetter.Get("PopupMessage_ConfirmRecoverySoulPoint"), point); ;
                }

                // A single recovery request object is created lazily and reused on later errors.
                if (m_recoveryProc == null)
                {
                    m_recoveryProc = new NetworkAPI_UserRecoverySoul();
                }
                // The popup's Yes action recovers with currency when IsConsumeOrbAndMoon is true,
                // else opens the moon shop. It reads m_RecoveryCallback when clicked, not when
                // shown.
                MenuManager.Instance.ShowPopupYesNoPlane(TextGetter.Get("PopupMessage_Recovery_SP_Title"), costMessage, () =>
                {
                    if (PlayerManager.Instance.IsConsumeOrbAndMoon() == true)
                    {
                        m_recoveryProc.Run(m_RecoveryCallback, null, false);
                    }
                    else
                    {
                        MenuManager.Instance.ShowPopupMoveMoonShop();
                    }
                    return true;
                });
            }
            else
            {
                // ソウルがゼロより大きいので回復
                int diffSp = m_tmpUseSp - PlayerManager.Instance.GetMyData().SpPt;
                // Item 811 counts 5 points per item and other items count 1. Example: need 12,
                // have 3, gap 9; two of item 811 give 10, which is at least 9.
                int haveRecoverySp = data.m_ItemId == 811 ? data.m_ItemCount * 5 : data.m_ItemCount;

                // True when the held items cover the gap, which picks m_RecoveryRunCallback below.
                bool isShortage = haveRecoverySp >= diffSp;

                if (data.m_ItemId == 811)
                {
                    diffSp = 1;
                }
                else
                {
                    // For other items, a covered gap is used as the amount, else the whole held
                    // count. Example: gap 9 with 4 items gives false and 4; item 811 always passes
                    // 1.
                    diffSp = isShortage ? diffSp : data.m_ItemCount;
                }
                PlayerManager.Instance.ShowUseItemDialog(data, isShortage ? m_RecoveryRunCallback : m_RecoveryCallback, diffSp);
            }
        }
        else
        {
            base.OnError(resData);
        }
    }

    public void Run(long questId, int needSp, int selectPresetNo, long friendId1, long friendId2, long friendId3, long myArcanaId, long friendArcana1, long friendArcana2, long friendArcana3, System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onRecoveryCallback, System.Action<NetworkAPI_Base> onRecoveryRunCallback = null)
    {
        Hashtable param = new Hashtable();
        param["usr_user_id"] = PlayerManager.Instance.GetMyData().UserId.ToString();
        param["mst_front_line_id"] = questId.ToString();
        param["select_preset_no"] = selectPresetNo;
        param["friend_user_id_1"] = friendId1.ToString();
        param["friend_user_id_2"] = friendId2.ToString();
        param["friend_user_id_3"] = friendId3.ToString();
        param["set_mst_arcana_id"] = myArcanaId.ToString();
        param["set_mst_arcana_id_1"] = friendArcana1.ToString();
        param["set_mst_arcana_id_2"] = friendArcana2.ToString();
        param["set_mst_arcana_id_3"] = friendArcana3.ToString();

        MasterFrontLineArea.MasterFrontLineAreaData md = MasterFrontLineArea.Get(questId.ToString());

        // These fields must be set before the request, because the response handlers read them.
        m_tmpUseSp = needSp;
        m_frontLineId = questId;
        m_RecoveryCallback = onRecoveryCallback;
        m_RecoveryRunCallback = onRecoveryRunCallback;
        
        Run(param, true, onSuccess, onSuccess);
    }

    public int GetBattleRoomId()
    {
        return m_roomId;
    }
}
