/*
 * Builds a record of one guild battle activity from a key/value dictionary. The static Parse
 * factory is the only way to get an instance, because the constructor is private and every setter
 * is private. Parse reads scalars directly, splits comma-separated strings into arrays, and gives
 * several optional keys a fallback when they are absent. Four query methods then test flags in the
 * two parsed status words.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildBattleActivityList {

    /// <summary>
    /// Kept private so that every instance is filled in by Parse.
    /// </summary>
    private GuildBattleActivityList() {
    }

    /// <summary>
    /// This is not always the raw activity_cd: Parse folds the codes 900 through 999 into
    /// TrapArcana.
    /// </summary>
    public GuildBattleConst.eActivityCd m_eActivityCd { get; private set; }

    public bool m_bSummaryFlag { get; private set; }

    public int m_nThipNo { get; private set; }                                                       //! 使用した超神碑番号

    public int m_nChain { get; private set; }                                                         //! 超神碑のチェイン数

    public int m_nMstArcanaId { get; private set; }                                          //!ユーザーが使った超神碑のmst_arcana_id
    public uint m_nBitStatus { get; private set; }

    public uint m_uActivityBitStatus { get; private set; }                                 //! 超神碑活動情報の状態フラグの取得(appendPlanelで使う)

    public uint m_uBitAbnormalStatus { get; private set; }                  //!混乱や麻痺の状態フラグ(浄化)

    public long m_lBattleRoomId { get; private set; }                           //!現在ユーザーが戦っているBattleRoomId

    public long m_lTimeStamp { get; private set; }

    public long m_lUsrUserId { get; private set; }

    public long m_lTrnGuildId { get; private set; }

    public int[] m_nTargetThipNos { get; private set; }             //!活動対象の超神碑番号(appendPlanelで使う)

    public int[] m_nBattlePointCsv { get; private set; }            //!ギルドランキング追加分のリスト

    public int[] m_nTargetDamageTypes { get; private set; }         //!対象になった超神位Id(appendPlanelで使う)

    public int[] m_Param1 { get; private set; }

    public int[] m_Param2 { get; private set; }

    public int[] m_Param3 { get; private set; }

    public int[] m_Param4 { get; private set; }

    public int[] m_Param5 { get; private set; }

    public uint[] m_nTargetBitStatuses { get; private set; }          //!活動対象のbitStatusのリスト(appendPlanelで使う)

    public long[] m_lTargetUnitIds { get; private set; }           //!活動対象のユニットIdのリスト(appendPlanelで使う)

    public long[] m_lTargetAbnormalUnitIds { get; private set; }       //!異常状態を付与した対象ユニットのId
    public string m_strTitle { get; private set; }

    public string m_strMessage { get; private set; }

    public string m_strSubTitle { get; private set; }

    public string m_strRegistDate { get; private set; }

    public int m_nActivityEffectCd { get; private set; }  //!活動の種類


    /// <summary>
    /// Reads every field from dic in one pass. A key missing from the dictionary is handled by
    /// DataGetter, except where this method checks ContainsKey itself.
    /// </summary>
    public static GuildBattleActivityList Parse(Dictionary<string, object> dic) {
        var obj = new GuildBattleActivityList();

        // Any nonzero summary_flag counts as true, so both 1 and 2 give true.
        obj.m_bSummaryFlag = DataGetter.GetDictDataIntZ(dic, "summary_flag") == 0 ? false : true;

        int nActivityCd = DataGetter.GetDictDataIntZ(dic, "activity_cd");
        // A whole block of codes collapses to one enum member. For example, 950 gives TrapArcana.
        // A code such as 899 or 1000 is cast straight to the enum, and C# allows that cast even
        // when no member has that value.
        if (nActivityCd >= 900 && nActivityCd < 1000) {
            obj.m_eActivityCd = GuildBattleConst.eActivityCd.TrapArcana;
        }
        else {
            obj.m_eActivityCd = (GuildBattleConst.eActivityCd)nActivityCd;
        }
        // Starts at 0 and is overwritten only when the key is present, so an absent key and an
        // explicit 0 look the same.
        obj.m_nActivityEffectCd = 0; 
        if (dic.ContainsKey("activity_effect_cd")) {
            obj.m_nActivityEffectCd = DataGetter.GetDictDataIntZ(dic, "activity_effect_cd");
        }

        obj.m_nChain = DataGetter.GetDictDataIntZ(dic, "chain");
        obj.m_nThipNo = DataGetter.GetDictDataIntZ(dic, "thip_no");

        obj.m_nBitStatus = DataGetter.GetDictData<uint>(dic, "bit_status", false);


        obj.m_nMstArcanaId = DataGetter.GetDictDataIntZ(dic, "mst_arcana_id");

        obj.m_uActivityBitStatus = DataGetter.GetDictData<uint>(dic, "activity_bit_status", false);

        obj.m_lTrnGuildId = DataGetter.GetDictData<long>(dic, "trn_guild_id", false);

        obj.m_lBattleRoomId = DataGetter.GetDictData<long>(dic, "battle_room_id", false);

        obj.m_lUsrUserId = DataGetter.GetDictData<long>(dic, "usr_user_id", false);

        obj.m_lTimeStamp = DataGetter.GetDictData<long>(dic, "timestamp", false);

        obj.m_strRegistDate = DataGetter.GetDictData<string>(dic, "regist_date", false);

        // The title, subtitle and message fall back to string.Empty when their key is absent,
        // rather than going through DataGetter.
        obj.m_strTitle = dic.ContainsKey("title") ? DataGetter.GetDictData<string>(dic, "title", false) : string.Empty;

        obj.m_strSubTitle = dic.ContainsKey("sub_title") ? DataGetter.GetDictData<string>(dic, "sub_title", false) : string.Empty;

        obj.m_strMessage = dic.ContainsKey("message") ? DataGetter.GetDictData<string>(dic, "message", false) : string.Empty;



        // Each target list is a separate comma-separated string split on ','. Nothing here checks
        // that these lists have the same length.
        obj.m_nTargetBitStatuses = Util.SplitToUintArray(',', DataGetter.GetDictData<string>(dic, "target_bit_statuses", false));

        obj.m_nTargetThipNos = Util.SplitToIntArray(',', DataGetter.GetDictData<string>(dic, "target_thip_nos", false));

        obj.m_nBattlePointCsv = Util.SplitToIntArray(',', DataGetter.GetDictData<string>(dic, "battle_point_csv", false));

        obj.m_lTargetUnitIds = Util.SplitToLongArray(',', DataGetter.GetDictData<string>(dic, "target_unit_ids", false));

        // Unlike the lists above, this array stays null when its key is absent. Callers of
        // m_nTargetDamageTypes must check for null.
        if (dic.ContainsKey("target_arcana_cds")) {
            obj.m_nTargetDamageTypes = Util.SplitToIntArray(',', DataGetter.GetDictData<string>(dic, "target_arcana_cds", false));
        }
        else {
            obj.m_nTargetDamageTypes = null;
        }

        // A missing bit_abnormal_status is stored as 0, which is the same as having received 0.
        if (dic.ContainsKey("bit_abnormal_status")) {
            obj.m_uBitAbnormalStatus = DataGetter.GetDictData<uint>(dic, "bit_abnormal_status", false);
        }
        else {
            obj.m_uBitAbnormalStatus = 0;
        }

        // m_lTargetAbnormalUnitIds is also null when its key is absent, so it needs the same null
        // check.
        if (dic.ContainsKey("bit_abnormal_unit_ids")) {
            obj.m_lTargetAbnormalUnitIds = Util.SplitToLongArray(',', DataGetter.GetDictData<string>(dic, "bit_abnormal_unit_ids", false));
        }
        else {
            obj.m_lTargetAbnormalUnitIds = null;
        }

        // The five param fields are each split from their own key with the same ',' separator and
        // have no special handling when absent.
        obj.m_Param1 = Util.SplitToIntArray(',', DataGetter.GetDictData<string>(dic, "param1", false));

        obj.m_Param2 = Util.SplitToIntArray(',', DataGetter.GetDictData<string>(dic, "param2", false));

        obj.m_Param3 = Util.SplitToIntArray(',', DataGetter.GetDictData<string>(dic, "param3", false));

        obj.m_Param4 = Util.SplitToIntArray(',', DataGetter.GetDictData<string>(dic, "param4", false));

        obj.m_Param5 = Util.SplitToIntArray(',', DataGetter.GetDictData<string>(dic, "param5", false));

        return obj;
    }

    /// <summary>
    /// Tests m_uActivityBitStatus with the value 1u. IsInterference tests the same word with 2u, so
    /// both can be true at once.
    /// </summary>
    public bool IsReinforcementAtk() {
        return Util.IsBit(m_uActivityBitStatus, 1u);
    }

    public bool IsInterference() {
        return Util.IsBit(m_uActivityBitStatus, 2u);
    }

    /// <summary>
    /// IsConfusion and IsParalysis read m_uBitAbnormalStatus, with 1u and 2u, independently of the
    /// activity-status word.
    /// </summary>
    public bool IsConfusion() {
        return Util.IsBit(m_uBitAbnormalStatus, 1u);
    }

    public bool IsParalysis() {
        return Util.IsBit(m_uBitAbnormalStatus, 2u);
    }
}
