/*
 * Turns server response dictionaries into read-only raid models and provides static helpers for
 * raid screens. RaidReusltData wraps a RaidBossInfo, which in turn builds a RaidDamageList entry
 * for each ranking row; RaidRewardList parses reward rows the same way, reading optional keys only
 * when they are present. QuestRaidDataManager loads raid atlases by polling a coroutine, using a
 * static name-to-id dictionary so that each atlas name keeps one id. It also formats HP gauges, HP
 * text and timer text against shared thresholds, and tests raid status codes. Its boost flow moves
 * through dialogs: ShowItemBoostDialog leads to a confirm-use popup or a shop prompt, back buttons
 * reopen the boost dialog, and confirming sends the item-use request with the caller's callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//レイドボス情報
public class RaidBossInfo
{
    private enum eRaidHelp
    {
        None = 0,
        Relief = 1,
        OtherRelief = 2
    }

    /// <summary>
    /// Reads every scalar field through DataGetter, then copies the ranking rows. Only raid_reward
    /// and reward_message are optional; raid_damage_list must be present and must hold a
    /// List&lt;object&gt;, because it is read with the plain indexer and iterated without a null
    /// check.
    /// </summary>
    public RaidBossInfo(Dictionary<string, object> dic)
    {
        m_nMstRaidGroup = DataGetter.GetDictDataIntZ(dic, "mst_raid_group_id");
        m_lRaidBossId = DataGetter.GetDictData<long>(dic, "trn_raid_boss_id", false);
        m_nRaidStatus = DataGetter.GetDictDataIntZ(dic, "raid_status");
        m_nRaidHelpStatus = DataGetter.GetDictDataIntZ(dic, "raid_help_flag");
        // The cast does not check the range, so a code that matches no eUnitType member is kept as
        // an unnamed enum value.
        m_RaidShotTypeCd = (OokamiConst.eUnitType)DataGetter.GetDictDataIntZ(dic, "raid_shot_type_cd");
        m_strRaidName = DataGetter.GetDictData<string>(dic,"raid_name", false);

        //レイドレベル
        m_nRaidLv     = DataGetter.GetDictDataIntZ(dic, "raid_lv");        

        //レイドhp
        m_nRaidHpMax = DataGetter.GetDictDataIntZ(dic, "raid_hp_max");
        m_nRaidHp    = DataGetter.GetDictDataIntZ(dic, "raid_hp_now");


        // Checking for the key first means a response without rewards leaves string.Empty here, so
        // callers can test for length instead of null.
        if (dic.ContainsKey("raid_reward"))
        {
            m_strRaidReward = DataGetter.GetDictData<string>(dic, "raid_reward",false);
        }
        else
        {
            m_strRaidReward = string.Empty;
        }

        if (dic.ContainsKey("reward_message"))
        {
            m_strRewardMessage = DataGetter.GetDictData<string>(dic, "reward_message",false);
        }
        else
        {
            m_strRewardMessage = string.Empty;
        }

        m_RaidDamageList = new List<RaidDamageList>();
        List<object> damage_list = dic["raid_damage_list"] as List<object>;
        // The foreach casts each element to Dictionary<string, object>, so an element of any other
        // type throws InvalidCastException. Rows are kept in server order.
        foreach (Dictionary<string, object> data in damage_list)
        {
            m_RaidDamageList.Add(new RaidDamageList(data));
        }
    }

    //レイドid
    public int m_nMstRaidGroup { get; private set; }

    //レイド状態
    public int m_nRaidStatus { get; private set; }

    //救援状態
    public int m_nRaidHelpStatus { get; private set; }

    //レイドレベル
    public int m_nRaidLv { get; private set; }

    //レイドhp
    public int m_nRaidHpMax { get; private set; }

    //レイドhp
    public int m_nRaidHp { get; private set; }

    //trn_raid_boss_id
    public long m_lRaidBossId { get; private set; }

    //レイド名
    public string m_strRaidName { get; private set; }

    //報酬
    public string m_strRaidReward { get; private set; }

    //報酬配布コメント
    public string m_strRewardMessage { get; private set; }

    //発射タイプスキル
    public OokamiConst.eUnitType m_RaidShotTypeCd { get; private set; }

    //属性ダメージリスト
    public List<RaidDamageList> m_RaidDamageList { get; private set; }

    //して救援判定
    public bool IsHelped()
    {
        // Any nonzero flag counts as helped, so both 1 and 2 return true.
        return (m_nRaidHelpStatus == 0) ? false : true;
    }
    //ランキングが自分以外あるか
    public bool IsOtherList()
    {
        // The result is true when the list has two or more rows, or has exactly one row that
        // belongs to another user. For example, a single row with the local player's id gives
        // false, and an empty list also gives false.
        if (m_RaidDamageList.Count > 1 ||
            m_RaidDamageList.Count == 1 && m_RaidDamageList[0].m_lUsrUserId != SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId)
        {
            return true;
        }

        return false;
    }

    //ダメージリスト更新
    public void RaidDamageListUpdate(List<RaidDamageList> damage_lists)
    {
        // Stores the caller's list reference rather than a copy, so later changes the caller makes
        // to that list show up here.
        m_RaidDamageList = damage_lists;
    }

    //自分の順位を取得
    public int GetRanking()
    {
        // Scans the rows in list order and returns the ranking of the first row whose user id
        // matches the local player. It returns 0 when the player has no row, so 0 means unranked.
        foreach (RaidDamageList dmgList in m_RaidDamageList)
        {
            if (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId == dmgList.m_lUsrUserId)
            {
                return dmgList.m_nRanking;
            }
        }
        return 0;
    }

    //レイドボスのHPが0かどうか
    public bool IsRaidDeath()
    {
        // Zero or negative HP both count as defeated.
        return (m_nRaidHp <= 0) ? true : false;
    }
}

public class RaidDamageList
{
    /// <summary>
    /// Every field except friend_type is read unconditionally. When friend_type is absent,
    /// m_friendType keeps the int default of 0.
    /// </summary>
    public RaidDamageList(Dictionary<string, object> dic)
    {
        //ダメージランキング
        m_nRanking = DataGetter.GetDictDataIntZ(dic, "ranking");
        //リーダーユーザーid
        m_lUsrUserId = DataGetter.GetDictData<long>(dic, "usr_user_id", false);
        //ユーザー名
        m_strUserName = DataGetter.GetDictData<string>(dic, "user_name", false);
        //リーダーユニットマスターid
        m_nLeaderUnitId = DataGetter.GetDictDataIntZ(dic, "leader_unit_id");
        //ダメージポイント
        m_nDamagePoint = DataGetter.GetDictDataIntZ(dic, "point");
        //ユーザーLV
        m_nUserLv = DataGetter.GetDictDataIntZ(dic, "user_lv");
        //マスター部隊編成の実績ID
        m_nMstAchievementId = DataGetter.GetDictDataIntZ(dic, "mst_achievement_id");
        //グレードCD
        m_nGradeCd = DataGetter.GetDictDataIntZ(dic, "grade_cd");
        //フレンドタイプ
        if (dic.ContainsKey("friend_type"))
        {
            m_friendType =DataGetter.GetDictData<int>(dic, "friend_type", false);
        }
    }

    //ダメージランキング
    public int m_nRanking { get; private set; }

    //リーダーユニットマスターid
    public int m_nLeaderUnitId { get; private set; }

    //ダメージポイント
    public int m_nDamagePoint { get; private set; }
        
    //ユーザーLV
    public int m_nUserLv { get; private set; }
        
    //マスター部隊編成の実績ID
    public int m_nMstAchievementId { get; private set; }
        
    //グレードCD
    public int m_nGradeCd { get; private set; }
        
    //リーダーユーザーid
    public long  m_lUsrUserId{ get; private set; }
    
    //ユーザー名
    public string m_strUserName { get; private set; }

    //フレンドタイプ
    public int m_friendType { get; private set; }
}

public class RaidRewardList
{
    /// <summary>
    /// Optional keys that are absent leave their properties at default values: 0 for the ints and
    /// null for the title and text strings. reward_message is the exception, because it falls back
    /// to string.Empty.
    /// </summary>
    public RaidRewardList(Dictionary<string, object> dic)
    {
        //0:報酬未受け取り、1:報酬受け取り済み
        m_isRewardGetFlag = DataGetter.GetDictDataIntZ(dic, "reward_get_flag");

        if (dic.ContainsKey("present_cd"))
        {
            //プレゼント種類
            m_nPresentCd = DataGetter.GetDictDataIntZ(dic, "present_cd");
        }

        if (dic.ContainsKey("present_id"))
        {
            //プレゼントマスターID
            m_nPresetnId = DataGetter.GetDictDataIntZ(dic, "present_id");
        }

        if (dic.ContainsKey("reward_title"))
        {
            //報酬の名称
            m_strRewardTitle = DataGetter.GetDictData<string>(dic, "reward_title", false);
        }
        

        if (dic.ContainsKey("reward_text"))
        {
            //報酬説明
            m_strRewardText = DataGetter.GetDictData<string>(dic, "reward_text", false);
        }
        

        if (dic.ContainsKey("slot_cd"))
        {
            m_SlotCd = DataGetter.GetDictDataIntZ(dic, "slot_cd");
        }

        if (dic.ContainsKey("reward_message"))
        {
            //報酬配布コメント
            m_strRewardMessage = DataGetter.GetDictData<string>(dic, "reward_message", false);
        }
        else
        {
            m_strRewardMessage = string.Empty;
        }

        
    }

    //0:報酬未受け取り、1:報酬受け取り済み、2:報酬がランキング更新により変更
    public int m_isRewardGetFlag { get; private set; }

    //プレゼント種類
    public int m_nPresentCd { get; private set; }

    //プレゼントマスターID
    public int m_nPresetnId { get; private set; }

    public int m_SlotCd { get; private set; }

    //報酬の名称
    public string m_strRewardTitle { get; private set; }

    //報酬説明
    public string m_strRewardText { get; private set; }

    //報酬配布コメント
    public string m_strRewardMessage { get; private set; }

    //報酬を受け取ったかどうか
    public bool IsGetReward()
    {
        // Returns true only when the flag is 0; flags 1 and 2 both give false.
        return (m_isRewardGetFlag == 0) ? true : false;
    }

    //ランキングアップデートがかかったかどうか
    public bool IsRankingUpdate()
    {
        // Returns true only for flag 2, so it can be true while IsGetReward is false.
        return (m_isRewardGetFlag == 2) ? true : false;
    }
}

public class RaidReusltData
{
    /// <summary>
    /// first_flag must be exactly 1 to give true. raid_boss_info must be a nested dictionary, and
    /// it is parsed in full by RaidBossInfo, damage list included.
    /// </summary>
    public RaidReusltData(Dictionary<string, object> dic)
    {
        m_isFirst = (DataGetter.GetDictDataIntZ(dic, "first_flag") == 1) ? true : false;
        m_RaidBossInfo = new RaidBossInfo(dic["raid_boss_info"] as Dictionary<string, object>);
    }

    //初回(最初の一発目を撃った後の結果画面):1、通常時:0
    public bool m_isFirst{ get; private set;}

    //レイドボス情報
    public RaidBossInfo m_RaidBossInfo{ get; private set;}

}

//レイドデータ管理
public static class QuestRaidDataManager
{
    //レイドバーストアイテムソウル
    private const int CONST_ITEM_SOUL_MSTID = 812;
    //レイドバーストアイテムフルソウル
    private const int CONST_ITEM_FULLSOUL_MSTID = 811;

    //レイド状態
    public enum eRaidBossStatus
    {
        NoneParticipation = 1,      //未参加
        Participation,              //参加
        SuccessDefeat,              //討伐成功
        FailureDefeat,              //討伐失敗
    }

    private static UIAtlas m_atlasRaid;
    
    //dicAddData用
    static private Dictionary<string, uint> m_subRaidImgDic =  new Dictionary<string,uint>();

    //アトラス読み込み処理
    public static IEnumerator LoadRaidAtlas(string atlasName, Action<UIAtlas> callback)
    {
        UIAtlas atlas = null;
        List<ResourceRequestData> requestList = new List<ResourceRequestData>();
        // Because the id comes from MakeUniqueId, loading the same atlas name again reuses its
        // earlier id instead of taking a new one.
        requestList.Add(ResourceAtlas.MakeRaidRequestData(MakeUniqueId(atlasName), atlasName));
        ulong key = requestList[0].m_uKey;
        ResourceAtlas.Request(requestList);

        while (!ResourceAtlas.IsLoadCompleate(key))
        {
            yield return null;
        }
        atlas = ResourceAtlas.GetAtlas(key);
        if (callback != null)
        {
            callback(atlas);
        }
    }

    //ユニークIDを作成
    static uint MakeUniqueId(string atlasName)
    {
        // すでに辞書にファイルのデータが登録されてるかどうか
        if (m_subRaidImgDic.ContainsKey(atlasName))
        {
            // 登録されていたデータのidを返す
            return m_subRaidImgDic[atlasName];
        }

        // 登録されてないデータなら新規に作る
        uint id = 0;

        // 辞書に登録しているkeyかどうか
        while (m_subRaidImgDic.ContainsValue(id))
        {
            ++id;
        }
        m_subRaidImgDic[atlasName] = id;
        return id;
    }

    //送られてきたhpから0-1以下のゲージの数値に変換して background の色も処理
    static public float GetHpGauge(int hp,int max_hp, ref UISprite background)
    {
        // The ratio is not clamped, so HP above max gives a rate above 1. For example, 700/1000
        // gives 0.7, which is Good, so the bar turns green and 0.7 is returned.
        float rate = (float)hp / (float)max_hp;

        // At zero or below, the function returns early and leaves the background colour as it was.
        if (rate <= 0)
            return 0;

        switch (GetKindHpStatus(rate))
        {
            case UnitBase.e_KindHpStatus.Good:
                background.color = UtilColor.Green;
                break;
            case UnitBase.e_KindHpStatus.Soso:
                background.color = UtilColor.Orange;
                break;
            case UnitBase.e_KindHpStatus.Danger:
            default:
                background.color = UtilColor.Red;
                break;
        }
        return rate;
    }

    //hp割合を取得
    static public UnitBase.e_KindHpStatus GetKindHpStatus(float rate)
    {
        // Both comparisons are strict. A rate of exactly 0.6 falls into Soso, and exactly 0.3
        // falls into Danger.
        if (rate > 0.6f)
        {
            return UnitBase.e_KindHpStatus.Good;
        }
        if (rate > 0.3f)
        {
            return UnitBase.e_KindHpStatus.Soso;
        }
        return UnitBase.e_KindHpStatus.Danger;        
    }

    //HpバーのHpとHpMax文字列
    static public string GetHpBarHpMaxText(int hp,int max_hp)
    {
        // The HP part may already contain a red colour tag from GetHpText, while max HP is always
        // plain.
        return string.Format(TextGetter.Get("Quest_RaidMain_Raid_Hp"),GetHpText(hp,max_hp), max_hp);
    }
    //HPテキスト
    static public string GetHpText(int hp, int max_hp)
    {
        float rate = (float)hp/(float)max_hp;        
        string nText = string.Empty;
        // Uses the same thresholds as the gauge, so the number turns red at 30% or less. For
        // example, 250/1000 gives 0.25, so the text becomes red.
        switch (GetKindHpStatus(rate))
        {
            case UnitBase.e_KindHpStatus.Good:
            case UnitBase.e_KindHpStatus.Soso:
                nText = hp.ToString();
                break;
            case UnitBase.e_KindHpStatus.Danger:
            default:
                nText = hp.ToString().ChangeColorToString(UtilColor.RedFont);
                break;
        }

        return nText;
    }

    //残り時間テキスト
    static public string GetTimerText(int min,int sec)
    {
        // Minutes above CONST_LIMIT_MIN stay plain, and any value at or below it is coloured red.
        // Seconds are zero-padded, so 5 is shown as "05".
        if (OokamiConst.CONST_LIMIT_MIN < min)
            return string.Format(TextGetter.Get("Quest_RaidMain_Time_Limit"), min, sec.ToString("D2"));

        return string.Format(TextGetter.Get("Quest_RaidMain_Time_Limit"), min, sec.ToString("D2")).ChangeColorToString(UtilColor.RedFont);
    }

    //未参加
    static public bool IsNoneParticipation(int status)
    {
        return (status == (int)eRaidBossStatus.NoneParticipation) ? true : false;
    }
    //参加中
    static public bool IsParticipation(int status)
    {
        // This is not the same as the Participation member: every status other than 1 passes,
        // including 3, 4 and codes outside the enum such as 0.
        return (status != (int)eRaidBossStatus.NoneParticipation) ? true : false;
    }
    //成功
    static public bool IsSuccessDefeat(int status)
    {
        return (status == (int)eRaidBossStatus.SuccessDefeat) ? true : false;
    }
    //失敗
    static public bool IsFailureDefeat(int status)
    {
        return (status == (int)eRaidBossStatus.FailureDefeat) ? true : false;
    }

    //レイドバーストアイテム使用可否
    static public void ShowItemBoostDialog(Action<NetworkAPI_Base> callback)
    {
        bool isFirstItem = false;
        bool isSecondItem = false;
        // Ownership is checked once, when the dialog opens. The lambdas below capture these flags,
        // so a button chooses between using the item and prompting the shop based on this
        // snapshot.
        if (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().CheckUserItem(CONST_ITEM_FULLSOUL_MSTID) > 0)
        {
            //レイドバーストアイテム　フルソウル
            isFirstItem = true;
        }
        else
        {
            isFirstItem = false;
        }

        if (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().CheckUserItem(CONST_ITEM_SOUL_MSTID) > 0)
        {
            //レイドバーストアイテム　ソウル
            isSecondItem = true;
        }
        else
        {
            isSecondItem = false;
        }

        // Both master records are read before the dialog opens; the code uses their name directly,
        // so both must exist.
        MasterItem.MasterItemData FirstItemMstData = MasterBase<MasterItem, MasterItem.MasterItemData>.Get(CONST_ITEM_FULLSOUL_MSTID.ToString());
        MasterItem.MasterItemData SecondItemMstData = MasterBase<MasterItem, MasterItem.MasterItemData>.Get(CONST_ITEM_SOUL_MSTID.ToString());

        // The first button stands for the full-soul item and the second for the soul item. An
        // owned item goes to the use confirmation, and an item the player lacks goes to the shop
        // prompt.
        SingletonMonoBehaviour<MenuManager>.Instance.ShowItemBoostDialog(TextGetter.Get("Boost_Title_SP"), FirstItemMstData.name, SecondItemMstData.name, null,
                                                                        isFirstItem, isSecondItem, false, false, () =>
                                                                        {
                                                                            if (isFirstItem)
                                                                            {
                                                                                ItemUseSet(FirstItemMstData, callback);
                                                                            }
                                                                            else
                                                                            {
                                                                                NotItemUse(FirstItemMstData, callback);
                                                                            }
                                                                        },
                                                                        () =>
                                                                        {
                                                                            if (isSecondItem)
                                                                            {
                                                                                ItemUseSet(SecondItemMstData, callback);
                                                                            }
                                                                            else
                                                                            {
                                                                                NotItemUse(SecondItemMstData, callback);
                                                                            }
                                                                        }, null);
    }

    /// <summary>
    /// A null item returns without opening any popup. Otherwise the player's item record is placed
    /// in transfer data under "ItemData" before the popup appears, so the popup can read it.
    /// </summary>
    private static void ItemUseSet(MasterItem.MasterItemData item, Action<NetworkAPI_Base> callback)
    {
        if (item == null)
        {
            return;
        }

        //アイテム情報
        UserItemData userItemData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetUserItem(item.mst_id);
        string text = string.Format(TextGetter.Get("OtherItem_ItemUseText"), item.name);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ItemData", userItemData);
        BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
        entity.btnType = BaseDialog.eBtnType.OkNg;
        entity.btnFunc = (i) =>
        {
            switch (i)
            {
                case (int)BaseDialog.BTN.LEFT:
                    // The left button goes back by reopening the boost dialog, with the same
                    // callback passed along.
                    ShowItemBoostDialog(callback);
                    break;
                case (int)BaseDialog.BTN.RIGHT:
                    // Only the right button sends the use request.
                    SendItemUseAPI(item.mst_id, callback);
                    break;
                case (int)BaseDialog.BTN.CLOSE:
                    break;
            }
            // Returning true for every button, including Close.
            return true;
        };
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.ItemPopUp, entity);
    }

    /// <summary>
    /// The right button goes to the shop. The left button goes through Error, which reopens the
    /// boost dialog, and each lambda returns that method's result to the popup.
    /// </summary>
    private static void NotItemUse(MasterItem.MasterItemData item, Action<NetworkAPI_Base> callback)
    {
        string desc = string.Format(TextGetter.Get("Gacha_ErrorShop"), item.name);
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane(TextGetter.Get("Boost_Title_SP"), desc, () => { return MoveShop(); }, TextGetter.Get("Dialog_DefaultBtn_Right"),
                                                                        () => { return Error(callback); }, TextGetter.Get("Dialog_DefaultBtn_Left"), BaseDialog.eTextAnchor.Center);
    }

    private static bool Error(Action<NetworkAPI_Base> callback)
    {
        ShowItemBoostDialog(callback);
        return true;
    }

    /// <summary>
    /// Plays the confirm sound, closes the popup recorded under "beforeCode" if one was stored, and
    /// then moves from the current screen straight to screen 2502.
    /// </summary>
    private static bool MoveShop()
    {
		OokamiSoundManager.PlaySeOk();
        //前の画面情報を持ってたら閉じる
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("beforeCode"))
        {
            int nBeforeCode = (int)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("beforeCode", true);
            SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(nBeforeCode);
        }
        
        //直接ショップ画面へ遷移。
        SingletonMonoBehaviour<SceneManager>.Instance.ScreenTransitions(SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo(), 2502, true, false);
        
        return true;
    }

    /// <summary>
    /// The user id is sent as is, while the item id is converted to a string. The same callback is
    /// passed in both handler positions of Run, so the caller is notified through a single
    /// delegate.
    /// </summary>
    private static void SendItemUseAPI(int mst_item_id, Action<NetworkAPI_Base> callback)
    {
        NetworkAPI_UseItem api = new NetworkAPI_UseItem();
        Hashtable reqDic = new Hashtable();
        reqDic["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
        reqDic["mst_item_id"] = mst_item_id.ToString();
        api.Run(reqDic, false, callback, callback, true);
    }
}
