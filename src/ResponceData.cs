/*
 * Holds the client-side model of a guild and its battle formation, built from server response
 * dictionaries. ResponceDataGuildCreate.Parse hands the whole response to GuildDataManager and
 * returns an object whose properties read back whatever GuildDataManager holds at the moment they
 * are read. GuildCorpsData.Parse builds one formation from its own dictionary, falling back to the
 * formation already stored in GuildDataManager for arcana counts the response omits. After
 * parsing, the Update/Add/Remove/Change methods edit the formation's id arrays in place, and the
 * Get methods turn those ids into the player's unit records through PlayerManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// @brief ギルド作成の通信最終受け取りデータ
public class ResponceDataGuildCreate
{
	/// <summary>
	/// Private, so instances come only from Parse.
	/// </summary>
	private ResponceDataGuildCreate(){

	}
    /// <summary>
    /// Every property here is a live view of GuildDataManager rather than stored state; the setters
    /// are empty, so an assignment is discarded and the next read returns the manager's current
    /// value.
    /// </summary>
    public GuildData m_Data { get { return GuildDataManager.GetGuildData(); } private set { } }			/// ギルド情報
    public List<GuildMemberData> m_MemberList { get { return GuildDataManager.GetGuildMemberDataList(); } private set { } }		/// ギルドメンバー情報
    public List<GuildActivityData> m_ActivityList { get { return GuildDataManager.GetGuildActivityDataList(); } private set { } }	/// ギルドアクティク情報
    public GuildCorpsData m_CorpsData { get { return GuildDataManager.GetGuildCorpsData(); } private set { } }	/// ギルド編成情報
	/// <summary>
	/// Resolves the logged-in player's user id through the PlayerManager singleton and looks up
	/// that member in the guild's member data.
	/// </summary>
	public GuildMemberData GetMyData(){
		MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
        return GetMemberData(myData.UserId);
	}
    public GuildMemberData GetMemberData(int usr_user_id)
    {
        return GuildDataManager.GetMemberData(usr_user_id);
    }

	/// <summary>
	/// All parsing and storage happens inside GuildDataManager.ParseResponceData; the returned
	/// object carries no data of its own, so its properties reflect any later change to the manager
	/// too.
	/// </summary>
	public static ResponceDataGuildCreate Parse (Dictionary<string, object> dic)
	{
		ResponceDataGuildCreate ret = new ResponceDataGuildCreate();

        GuildDataManager.ParseResponceData(dic);

		return ret;
	}
}

/// <summary>
/// One guild formation: stat totals, arcana ids for the front and support rows, and three
/// fixed-length arrays of arce unit ids (HP, attack, defense) where 0 marks an empty slot.
/// </summary>
public class GuildCorpsData
{
    /// <summary>特別なプリセットナンバー</summary>
    public enum ePresetNoType
    {
        NowFormation = 0,   // 現在の編成（フロントライン隊）
        Temp = 99,          // レンタル戦力
    }

    private GuildCorpsData()
    {
    }
    public int m_nPresetNo { get; private set; }			/// プリセットナンバー
    public int m_ThipNo { get; private set; }				/// 配置マップチップ
    public int m_nCorpsHp { get; private set; }				/// 編成HP
    public int m_nCorpsAtk { get; private set; }			/// 編成攻撃力
    public int m_nCorpsDef { get; private set; }			/// 編成防御力
    public int m_nCorpsCure { get; private set; }			/// 編成治癒力
    public int m_nUnitShotType { get; private set; }		/// 組み合わせたクエスト入場可能キャラクター弾種類ID
    public int m_nArcanaCount { get; private set; }			/// アルカナの装着可能個数
    public int[] m_nMstArcanaIds { get; private set; }		/// アルカナの装着可能アルカナIDリスト
    public int[] m_lSetArcanaUnitIds { get; private set; }      /// 編成数リスト
    public int[] m_lSetHpArceUnitIds { get; private set; }			/// HPアルセ装備IDリスト
    public int[] m_lSetAtkArceUnitIds { get; private set; }         /// 攻撃アルセ装備IDリスト
    public int[] m_lSetDefArceUnitIds { get; private set; }         /// 防御アルセ装備IDリスト
    public uint m_nCorpsTotalParam { get; private set; }    /// 編成の攻撃力＋HP＋回復力の総合値を表示
    public string m_strHpUserUnitIds { get; private set; }  /// Hp優先度の高い順の4体を取得
    public string m_strAtkUserUnitIds { get; private set; } /// 攻撃優先度の高い順の4体を取得
    public string m_strDefUserUnitIds { get; private set; } /// 防御優先度の高い順の4体を取得
    public string m_strCorpsName { get; private set; }      /// 編成の名前
    public bool[] m_bRegularFlgs { get; private set; }      /// 編成曜日のフラグ

    public int m_nRegularArcanaCount { get; private set; }     /// アルカナ編成数(前衛)
    public int[] m_nRegularMstArcanaIds { get; private set; }  /// アルカナの装着可能アルカナIDリスト(前衛)
    public int[] m_lRegularSetArcanaUnitIds { get; private set; }      /// 編成数リスト(前衛)
    public int m_nSupportArcanaCount { get; private set; }     /// アルカナ編成数(後衛)
    public int[] m_nSupportMstArcanaIds { get; private set; }  /// アルカナの装着可能アルカナIDリスト(後衛)
    public int[] m_lSupportSetArcanaUnitIds { get; private set; }      /// 編成数リスト(後衛)



    public static GuildCorpsData Parse(Dictionary<string, object> dic)
    {
        GuildCorpsData ret = new GuildCorpsData();

        // When preset_no is absent the value stays at 0, which is ePresetNoType.NowFormation.
        if (dic.ContainsKey("preset_no"))
        {
            ret.m_nPresetNo = DataGetter.GetDictDataIntZ(dic, "preset_no");
        }

        ret.m_ThipNo = DataGetter.GetDictDataIntZ(dic, "thip_no");
        ret.m_nCorpsHp = DataGetter.GetDictDataIntZ(dic, "corps_hp");
        ret.m_nCorpsAtk = DataGetter.GetDictDataIntZ(dic, "corps_atk");
        ret.m_nCorpsDef = DataGetter.GetDictDataIntZ(dic, "corps_def");
        ret.m_nCorpsCure = DataGetter.GetDictDataIntZ(dic, "corps_cure");
        // Read as uint only when present; otherwise it stays 0.
        if (dic.ContainsKey("corps_total_param"))
        {
            ret.m_nCorpsTotalParam = DataGetter.GetDictData<uint>(dic, "corps_total_param", false);
        }
        ret.m_nUnitShotType = DataGetter.GetDictDataIntZ(dic, "unit_shot_type_cd");
        ret.m_strHpUserUnitIds = DataGetter.GetDictData<string>(dic, "hp_user_unit_ids", false);
        ret.m_strAtkUserUnitIds = DataGetter.GetDictData<string>(dic, "atk_user_unit_ids", false);
        ret.m_strDefUserUnitIds = DataGetter.GetDictData<string>(dic, "def_user_unit_ids", false);

        // When the response has no arcana count, the count from the formation currently held by
        // GuildDataManager is carried over, so a partial response keeps the previous value; with
        // neither, the field keeps its default of 0.
        if (dic.ContainsKey("arcana_count"))
        {
            ret.m_nArcanaCount = DataGetter.GetDictDataIntZ(dic, "arcana_count");
        }
        else if( GuildDataManager.GetGuildCorpsData() != null )
        {
            ret.m_nArcanaCount = GuildDataManager.GetGuildCorpsData().m_nArcanaCount;
        }
        else
        {
            //なんかやばい状況
        }
        // Same fallback order as arcana_count: response value, then the stored formation's value,
        // then an explicit 0.
        if (dic.ContainsKey("front_arcana_count"))
        {
            ret.m_nRegularArcanaCount = DataGetter.GetDictDataIntZ(dic, "front_arcana_count");
        }
        else if (GuildDataManager.GetGuildCorpsData() != null)
        {
            ret.m_nRegularArcanaCount = GuildDataManager.GetGuildCorpsData().m_nRegularArcanaCount;
        }
        else
        {
            ret.m_nRegularArcanaCount = 0;
        }
        if (dic.ContainsKey("support_arcana_count"))
        {
            ret.m_nSupportArcanaCount = DataGetter.GetDictDataIntZ(dic, "support_arcana_count");
        }
        else if (GuildDataManager.GetGuildCorpsData() != null)
        {
            ret.m_nSupportArcanaCount = GuildDataManager.GetGuildCorpsData().m_nSupportArcanaCount;
        }
        else
        {
            ret.m_nSupportArcanaCount = 0;
        }
        // Util.SplitToIntArray can return null (callers below check for it), so these arrays may
        // be null; IsArcanaEmptySlot and the list getters treat null as no arcana set.
        string tmp = DataGetter.GetDictData<string>(dic, "mst_arcana_ids", false);
        ret.m_nMstArcanaIds = Util.SplitToIntArray(',', tmp);
        tmp = DataGetter.GetDictData<string>(dic, "set_arcana_unit_ids", false);
        ret.m_lSetArcanaUnitIds = Util.SplitToIntArray(',', tmp);
        // The front and support id lists are set only when their keys exist; otherwise they stay
        // null.
        if (dic.ContainsKey("set_front_arcana_unit_ids"))
        {
            tmp = DataGetter.GetDictData<string>(dic, "set_front_arcana_unit_ids", false);
            ret.m_lRegularSetArcanaUnitIds = Util.SplitToIntArray(',', tmp);
        }

        if (dic.ContainsKey("set_support_arcana_unit_ids"))
        {
            tmp = DataGetter.GetDictData<string>(dic, "set_support_arcana_unit_ids", false);
            ret.m_lSupportSetArcanaUnitIds = Util.SplitToIntArray(',', tmp);
        }

        if (dic.ContainsKey("preset_name"))
        {
            ret.m_strCorpsName = DataGetter.GetDictData<string>(dic, "preset_name", false);
        }

        if (dic.ContainsKey("regular_flag_csv"))
        {
            ret.UpdateRegularFlag(DataGetter.GetDictData<string>(dic, "regular_flag_csv", false));
        }

        //ギルド編成ならギルドデータから初期化
		ret.m_lSetHpArceUnitIds = new int[GuildDataManager.GetSetArceMax()];
		ret.m_lSetAtkArceUnitIds = new int[GuildDataManager.GetSetArceMax()];
		ret.m_lSetDefArceUnitIds = new int[GuildDataManager.GetSetArceMax()];
        int[] tmpHp, tmpAtk, tmpDef;
		if (dic.ContainsKey("hp_leader_unit_ids"))
        {
            string tmpSet = DataGetter.GetDictData<string>(dic, "hp_leader_unit_ids", false);
            // Trailing commas are trimmed first, so "12,34," is split as "12,34" and the split
            // sees only the ids.
            tmpSet = tmpSet.TrimEnd(',');
			tmpHp = Util.SplitToIntArray(',', tmpSet);
            if (tmpHp == null) tmpHp = new int[0];
        }
        else
        {
            tmpHp = new int[0];
        }
        // Copies the ids into the front of the fixed array; slots past the end of the list keep 0
        // (empty).
        for (int i = 0; i < tmpHp.Length; i++)
        {
            ret.m_lSetHpArceUnitIds[i] = tmpHp[i];
        }
		if (dic.ContainsKey("atk_leader_unit_ids"))
        {
            string tmpSet = DataGetter.GetDictData<string>(dic, "atk_leader_unit_ids", false);
            tmpSet = tmpSet.TrimEnd(',');
			tmpAtk = Util.SplitToIntArray(',', tmpSet);
            if (tmpAtk == null) tmpAtk = new int[0];
        }
        else
        {
            tmpAtk = new int[0];
        }
        for (int i = 0; i < tmpAtk.Length; i++)
        {
            ret.m_lSetAtkArceUnitIds[i] = tmpAtk[i];
        }
		if (dic.ContainsKey("def_leader_unit_ids"))
        {
            string tmpSet = DataGetter.GetDictData<string>(dic, "def_leader_unit_ids", false);
            tmpSet = tmpSet.TrimEnd(',');
			tmpDef = Util.SplitToIntArray(',', tmpSet);
            if (tmpDef == null) tmpDef = new int[0];
        }
        else
        {
            tmpDef = new int[0];
        }
        for (int i = 0; i < tmpDef.Length; i++)
        {
            ret.m_lSetDefArceUnitIds[i] = tmpDef[i];
        }

        return ret;
    }

    /// @brief 編成データにアルカナ未装備のスロットがあるかどうか
    public bool IsArcanaEmptySlot()
    {
        return m_lSetArcanaUnitIds == null || m_lSetArcanaUnitIds.Length < m_nArcanaCount;
    }

    /// @brief クエスト編成のアルカナデータを更新する
	public void UpdateSettingArcanaUnitIds(int[] set_arcana_unit_ids)
	{
		// Stores the caller's array reference as-is; later changes to that array show through
		// here.
		m_lSetArcanaUnitIds = set_arcana_unit_ids;
	}

    /// @brief 編成に入れているアルカナのユーザーユニットデータのリストを取得する
    public List<UserUnitListData> GetSettingArcanaUnitList()
    {
        // Ids that PlayerManager's user data cannot resolve are skipped, so the list can be
        // shorter than the id array.
        List<UserUnitListData> ret = new List<UserUnitListData>();
        if (m_lSetArcanaUnitIds != null)
        {
            MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
            for (int i = 0; i < m_lSetArcanaUnitIds.Length; i++)
            {
                UserUnitListData unitData = myData.GetUnit(m_lSetArcanaUnitIds[i]);
                if (unitData != null)
                {
                    ret.Add(unitData);
                }
            }
        }
        return ret;
    }
    /// @brief クエスト編成のアルカナ(前衛)データを更新する
    public void UpdateSettingRegularArcanaUnitIds(int[] set_arcana_unit_ids)
    {
        // Front-row counterpart of UpdateSettingArcanaUnitIds, storing the array reference
        // directly.
        m_lRegularSetArcanaUnitIds = set_arcana_unit_ids;
    }

    /// @brief 編成に入れているアルカナ(前衛)のユーザーユニットデータのリストを取得する
    public List<UserUnitListData> GetSettingRegularArcanaUnitList()
    {
        // Same resolution as GetSettingArcanaUnitList, over the front-row ids.
        List<UserUnitListData> ret = new List<UserUnitListData>();
        if (m_lRegularSetArcanaUnitIds != null)
        {
            MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
            for (int i = 0; i < m_lRegularSetArcanaUnitIds.Length; i++)
            {
                UserUnitListData unitData = myData.GetUnit(m_lRegularSetArcanaUnitIds[i]);
                if (unitData != null)
                {
                    ret.Add(unitData);
                }
            }
        }
        return ret;
    }
    /// @brief クエスト編成のアルカナ(後衛)データを更新する
    public void UpdateSettingSupportArcanaUnitIds(int[] set_arcana_unit_ids)
    {
        // Support-row counterpart, storing the array reference directly.
        m_lSupportSetArcanaUnitIds = set_arcana_unit_ids;
    }

    /// @brief 編成に入れているアルカナ(後衛)のユーザーユニットデータのリストを取得する
    public List<UserUnitListData> GetSettingSupportArcanaUnitList()
    {
        // Same resolution as GetSettingArcanaUnitList, over the support-row ids.
        List<UserUnitListData> ret = new List<UserUnitListData>();
        if (m_lSupportSetArcanaUnitIds != null)
        {
            MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
            for (int i = 0; i < m_lSupportSetArcanaUnitIds.Length; i++)
            {
                UserUnitListData unitData = myData.GetUnit(m_lSupportSetArcanaUnitIds[i]);
                if (unitData != null)
                {
                    ret.Add(unitData);
                }
            }
        }
        return ret;
    }

    /// @brief 設定しているアルセ(HP/攻撃/防御)の個数を固定数で取得する
    public int GetSettingArceCount(GuildDataManager.eCorpsType type)
    {
        // Returns one past the index of the last non-zero slot, not the number of non-zero slots:
        // [5,0,7,0] gives 3, because a gap before the last filled slot still counts. An unmatched
        // type or an all-zero array gives 0.
        int count = 0;
        int[] arceData = null;
        switch( type )
        {
            case GuildDataManager.eCorpsType.Hp: arceData = m_lSetHpArceUnitIds; break;
            case GuildDataManager.eCorpsType.Atk: arceData = m_lSetAtkArceUnitIds; break;
            case GuildDataManager.eCorpsType.Def: arceData = m_lSetDefArceUnitIds; break;
        }
        if (arceData != null)
        {
            for (int i = 0; i < arceData.Length; i++)
            {
                if (arceData[i] != 0)
                {
                    count = i+1;
                }
            }
        }
        return count;
    }

    /// @brief 指定しているユニットが設定しているアルセ(HP/攻撃/防御)のどの位置にいるかを取得する
    public int GetSettingArceUnitNum(GuildDataManager.eCorpsType type, int user_unit_id)
    {
        // Returns the first index holding user_unit_id, or -1 when it is absent or the type
        // matches no array. Passing 0 finds the first empty slot.
        int[] arceData = null;
        switch (type)
        {
            case GuildDataManager.eCorpsType.Hp: arceData = m_lSetHpArceUnitIds; break;
            case GuildDataManager.eCorpsType.Atk: arceData = m_lSetAtkArceUnitIds; break;
            case GuildDataManager.eCorpsType.Def: arceData = m_lSetDefArceUnitIds; break;
        }
        if (arceData != null)
        {
            for (int i = 0; i < arceData.Length; i++)
            {
                if (user_unit_id == arceData[i])
                {
                    return i;
                }
            }
        }
        return -1;
    }

    /// @brief アルセデータを詰めて更新する
    public void ArrayPack()
    {
        // Moves each filled slot that follows an empty one into the first empty slot. Example
        // [0,5,0,7]: at i=1, 5 moves to index 0, giving [5,0,0,7]; at i=3, 7 moves to the first
        // zero at index 1, giving [5,7,0,0]. Relies on all three arrays being non-null and at
        // least GetSetArceMax long, as Parse allocates them.
        for (int i = 1; i < GuildDataManager.GetSetArceMax(); i++)
        {
            int data_num = 0;
            if (m_lSetHpArceUnitIds[i] != 0 && m_lSetHpArceUnitIds[i - 1] == 0)
            {
                data_num = Array.IndexOf(m_lSetHpArceUnitIds, 0);
                m_lSetHpArceUnitIds[data_num] = m_lSetHpArceUnitIds[i];
                m_lSetHpArceUnitIds[i] = 0;
            }
            if (m_lSetAtkArceUnitIds[i] != 0 && m_lSetAtkArceUnitIds[i - 1] == 0)
            {
                data_num = Array.IndexOf(m_lSetAtkArceUnitIds, 0);
                m_lSetAtkArceUnitIds[data_num] = m_lSetAtkArceUnitIds[i];
                m_lSetAtkArceUnitIds[i] = 0;
            }
            if (m_lSetDefArceUnitIds[i] != 0 && m_lSetDefArceUnitIds[i - 1] == 0)
            {
                data_num = Array.IndexOf(m_lSetDefArceUnitIds, 0);
                m_lSetDefArceUnitIds[data_num] = m_lSetDefArceUnitIds[i];
                m_lSetDefArceUnitIds[i] = 0;
            }
        }
    }

    /// @brief クエスト編成のアルセデータを更新する
	public void UpdateSettingArceUnitIds(GuildDataManager.eCorpsType type, int[] set_arce_unit_ids)
	{
        switch( type )
        {
            // Replaces the whole array with the caller's reference; ArrayPack and
            // GetSettingArceUnitList later index it directly, so it must not be null.
            case GuildDataManager.eCorpsType.Hp: m_lSetHpArceUnitIds = set_arce_unit_ids; break;
            case GuildDataManager.eCorpsType.Atk: m_lSetAtkArceUnitIds = set_arce_unit_ids; break;
            case GuildDataManager.eCorpsType.Def: m_lSetDefArceUnitIds = set_arce_unit_ids; break;
        }
	}

    /// @brief クエスト編成にアルセ装備データを追加する
	public bool AddSettingArceUnitIds( GuildDataManager.eCorpsType type, int set_arce_unit_ids )
	{
		// The limit is checked against the combined number of resolved units across the HP, attack
		// and defense arrays, not against the chosen array alone.
		if (GetSettingArceUnitList().Count >= GuildDataManager.GetSetArceMax()) 
		{
			return false;
		}
        int blank_pos;
        int[] arceData = null;
        switch (type)
        {
            case GuildDataManager.eCorpsType.Hp: arceData = m_lSetHpArceUnitIds; break;
            case GuildDataManager.eCorpsType.Atk: arceData = m_lSetAtkArceUnitIds; break;
            case GuildDataManager.eCorpsType.Def: arceData = m_lSetDefArceUnitIds; break;
        }
        if (arceData != null)
        {
            // Fills the first empty slot (value 0); with no empty slot, or a type that matches no
            // array, the call returns false and nothing changes.
            blank_pos = Array.IndexOf(arceData, 0);
            if (0 <= blank_pos)
            {
                arceData[blank_pos] = set_arce_unit_ids;
                return true;
            }
        }
        return false;
	}

    /// @brief クエスト編成から指定したアルセの装備データを外す
	public bool RemoveSettingArceUnitIds( GuildDataManager.eCorpsType type, int remove_arce_unit_ids )
	{
        int blank_pos;
        int[] arceData = null;
        switch (type)
        {
            case GuildDataManager.eCorpsType.Hp: arceData = m_lSetHpArceUnitIds; break;
            case GuildDataManager.eCorpsType.Atk: arceData = m_lSetAtkArceUnitIds; break;
            case GuildDataManager.eCorpsType.Def: arceData = m_lSetDefArceUnitIds; break;
        }
        if (arceData != null)
        {
            // Clears only the first slot holding the id and leaves a gap in place; ArrayPack
            // closes such gaps. Returns false when the id is not found.
            blank_pos = Array.IndexOf(arceData, remove_arce_unit_ids);
            if (0 <= blank_pos)
            {
                arceData[blank_pos] = 0;
                return true;
            }
        }
        return false;
	}

    /// @brief クエスト編成から指定したアルセの装備データ同士を入れ替える
    public bool ChangeSettingArceUnitIds(GuildDataManager.eCorpsType type_one, GuildDataManager.eCorpsType type_two, int arce_unit_id_one, int arce_unit_id_two)
    {
        // Both ids must come from different arce arrays; any type without a case falls back to the
        // HP array.
        if (type_one == type_two) 
        {
            return false;
        }

        bool result = false;
        int[] one_arceData;
        int[] two_arceData;

        switch (type_one)
        {
            case GuildDataManager.eCorpsType.Hp: one_arceData = m_lSetHpArceUnitIds; break;
            case GuildDataManager.eCorpsType.Atk: one_arceData = m_lSetAtkArceUnitIds; break;
            case GuildDataManager.eCorpsType.Def: one_arceData = m_lSetDefArceUnitIds; break;
            default: one_arceData = m_lSetHpArceUnitIds; break;
        }
        switch (type_two)
        {
            case GuildDataManager.eCorpsType.Hp: two_arceData = m_lSetHpArceUnitIds; break;
            case GuildDataManager.eCorpsType.Atk: two_arceData = m_lSetAtkArceUnitIds; break;
            case GuildDataManager.eCorpsType.Def: two_arceData = m_lSetDefArceUnitIds; break;
            default: two_arceData = m_lSetHpArceUnitIds; break;
        }
        int one_cnv_pos = -1;
        int one_blank_pos = -1;
        int two_cnv_pos = -1;
        int two_blank_pos = -1;

        if (one_arceData != null && two_arceData != null)
        {
            // Each array is searched for its own id and for its first empty slot; the empty slot
            // is used only when the other array lacks its id.
            one_cnv_pos = Array.IndexOf(one_arceData, arce_unit_id_one);
            one_blank_pos = Array.IndexOf(one_arceData, 0);    //nullが複数存在できないから多少のロス
            two_cnv_pos = Array.IndexOf(two_arceData, arce_unit_id_two);
            two_blank_pos = Array.IndexOf(two_arceData, 0);    //nullが複数存在できないから多少のロス
        }

        // Both ids found: swap them, e.g. HP [5,0] and attack [7,8] with ids 5 and 7 become HP
        // [7,0] and attack [5,8]. Only id_one found and the second array has a blank: id_one moves
        // there and its old slot is cleared.
        if (0 <= one_cnv_pos)
        {
            if (0 <= two_cnv_pos)
            {
                two_arceData[two_cnv_pos] = arce_unit_id_one;
                result = true;

            }
            else if (0 <= two_blank_pos)
            {
                one_arceData[one_cnv_pos] = 0;
                two_arceData[two_blank_pos] = arce_unit_id_one;
                result = true;

            }
        }
        // Mirror of the block above for id_two. When both were found, this completes the swap;
        // when only id_two was found, it moves into the first array's blank slot.
        if (0 <= two_cnv_pos)
        {
            if (0 <= one_cnv_pos)
            {
                one_arceData[one_cnv_pos] = arce_unit_id_two;
                result = true;
            }
            else if (0 <= one_blank_pos)
            {
                two_arceData[two_cnv_pos] = 0;
                one_arceData[one_blank_pos] = arce_unit_id_two;
                result = true;
            }
        }

        return result;
    }

	/// @brief アルセ装備のユーザーユニットデータのリストを取得する
	public List<UserUnitListData> GetSettingArceUnitList()
    {
        // Collects resolved units in HP, then attack, then defense order; zero and unknown ids are
        // dropped. AddSettingArceUnitIds uses this count as its limit check.
        List<UserUnitListData> ret = new List<UserUnitListData>();
        MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
        for (int i = 0; i < m_lSetHpArceUnitIds.Length; i++)
        {
            UserUnitListData unitData = myData.GetUnit(m_lSetHpArceUnitIds[i]);
            if (unitData != null)
            {
                ret.Add(unitData);
            }
        }
        for (int i = 0; i < m_lSetAtkArceUnitIds.Length; i++)
        {
            UserUnitListData unitData = myData.GetUnit(m_lSetAtkArceUnitIds[i]);
            if (unitData != null)
            {
                ret.Add(unitData);
            }
        }
        for (int i = 0; i < m_lSetDefArceUnitIds.Length; i++)
        {
            UserUnitListData unitData = myData.GetUnit(m_lSetDefArceUnitIds[i]);
            if (unitData != null)
            {
                ret.Add(unitData);
            }
        }
        return ret;
    }

    /// @brief クエストのハントで組み合わせたことで入場できないキャラを超えて配置したかどうかをチェックする
    public bool IsRaidBattleCorps()
    {
        // Always returns false.
        return false;
    }

	public void SetPresetNameChange( string new_name )
	{
		// Changes only the local name; nothing here sends it anywhere.
		m_strCorpsName = new_name;
	}

    /// @brief 編成曜日のフラグ（"1,0,1" の形式）を更新する
    public void UpdateRegularFlag(string regular_flag_csv)
    {
        // Maps each value of 1 to true and every other value to false, so "1,0,1" gives [true,
        // false, true]. When the split returns null, the existing flags are left unchanged.
        int[] flags = Util.SplitToIntArray(',', regular_flag_csv);
        if (flags == null)
        {
            return;
        }
        m_bRegularFlgs = new bool[flags.Length];
        for (int i = 0; i < flags.Length; i++)
        {
            m_bRegularFlgs[i] = (flags[i] == 1);
        }
    }

    /// @brief 編成曜日のフラグを取得する（未設定なら3日分すべて false）
    public bool[] GetRegularFlgs()
    {
        // The fallback array is new on every call and is not stored, so writes to it do not
        // persist.
        return m_bRegularFlgs ?? new bool[3];
    }
}
