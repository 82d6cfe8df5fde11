/*
 * Holds one guild's record as sent by the server, built from a string-keyed dictionary.
 * GuildData.Parse creates the object and runs Update, which can be called again later to refresh
 * the same instance. Update also passes the sendable user count on to GuildDataManager instead of
 * keeping it. ResponceDataOtherGuildInfo takes the nested "guild_data" dictionary and hands it to
 * GuildData.Parse. GuildCorpsPresetList turns "corps_preset_list" into GuildCorpsData entries and
 * can look them up either by list position or by preset number.
 */
using System;
using System.Collections.Generic;


public class GuildData
{
    /// <summary>
    /// Only an exact empty string counts as empty for IsEmptyGuildPolicyText. Any other value, null
    /// included, is returned by GetGuildPolicyText unchanged.
    /// </summary>
    private string m_strGuildPolicyText;
    private string m_strBannerLinkUrl;
    /// <summary>
    /// A DateTime of zero ticks means the policy has no valid update date. GetGuildPolicyUpdateDate
    /// checks for this value to show "--:--".
    /// </summary>
    private DateTime m_dtGuildPolicyUpdateDate;
    //--------------------------------------------------------------------------
    // パブリック
    //--------------------------------------------------------------------------

    // ギルド率
    public float m_fGuildRate {
        // Holds the server's integer divided by ten, so a sent value of 35 is stored as 3.5.
        get;
        private set;
    }
    
    // マスターユーザーID
    public int m_nMasterUserId {
        get;
        private set;
    }
    
    // メンバー最大数
    public int m_nMaxMember {
        get;
        private set;
    }
    
    // ギルド加入レベル制限
    public int m_nGuildLvLimit {
        get;
        private set;
    }
    
    // ギルド設立ポリシー
    public int m_nPolicyCd {
        get;
        private set;
    }
    
    // ギルド加入条件
    public int m_nJoinProcessCd {
        get;
        private set;
    }
    
    // バトル勝利回数
    public int m_nBattleWinCount {
        get;
        private set;
    }
    
    // バトル敗北回数
    public int m_nBattleLoseCount {
        get;
        private set;
    }
    
    // バトル引き分け回数
    public int m_nBattleDrawCount {
        get;
        private set;
    }
    
    // 累計ギルド貢献度
    public int m_nGuildContribution {
        get;
        private set;
    }
    
    // 総統本部レベル
    public int m_nCastleLv {
        get;
        private set;
    }
    
    // 総統本部の配置マップチップ
    public int m_nCastleThipNo {
        get;
        private set;
    }
    
    // 総統本部体力
    public int m_nCastleHp {
        get;
        private set;
    }
    
    // 総統本部防御力
    public int m_nCastleDef {
        get;
        private set;
    }
    
    // 軍団総コスト
    public int m_nCorpsCost {
        get;
        private set;
    }
    
    // 現在参加しているメンバー数
    public int m_nNowMember {
        get;
        private set;
    }
    
    // マスターキャラクター
    public int m_nMasterLeaderUnitId {
        get;
        private set;
    }



    // 今日の会話済数
    public UInt16 m_uChatCount {
        get;
        private set;
    }

    // 申請中のリクエスト数
    public UInt16 m_RequestCount {
        get;
        private set;
    }
    
    // 贈られたプレゼント数
    public UInt16 m_PresentCount {
        get;
        private set;
    }
    // ギルドID
    public long m_nId {
        get;
        private set;
    }
    
    // ギルド名
    public string m_strName {
        get;
        private set;
    }
    
    // ギルドプロフィール文
    public string m_strProfile {
        get;
        private set;
    }
    
    // ギルドランク
    public string m_strGuildRank {
        get;
        private set;
    }

    // ギルド開設日
    public string m_strRegistDate {
        get;
        private set;
    }

    // 最終データ更新日
    public string m_strUpdateDate {
        get;
        private set;
    }

    // マスター名
    public string m_strMasterUserName {
        get;
        private set;
    }

    // バナー画像のパス
    public string m_strBannerImagePath {
        get;
        private set;
    }

    public string m_strGuildRate
    {
        get
        {
            // "#0.0" keeps one decimal place and at least one integer digit: 3.5 gives "3.5", 0.5
            // gives "0.5" and 12 gives "12.0".
            return m_fGuildRate.ToString("#0.0");
        }
    }

    public List<GuildMemberData> m_MemberList
    {
        // Replaced only when Update sees a "member_list" key. Otherwise the previous list stays,
        // or null if no list has ever been received.
        get;
        private set;
    }

    //自分が申請ボタン押したかどうか
    public bool m_isEntryRequest
    {
        // Update never sets this. Callers fill it, for example with the result of
        // GetIsEntryRequestOnParse.
        get;
        set;
    }
    
    //--------------------------------------------------------------------------
    // メソッド
    //--------------------------------------------------------------------------
    private GuildData(Dictionary<string, object> dic)
    {
        // The constructor is private, so Parse is the only way to create an instance.
        Update(dic);
    }

    public static GuildData Parse(Dictionary<string, object> dic)
    {
        // A null dictionary still returns an instance, with every field at its default, because
        // Update returns early.
        return new GuildData(dic);

    }


    public void Update(Dictionary<string, object> dic)
    {
        if (dic == null)
        {
            // On a refresh with null input, every previously stored value is kept.
            return;
        }
        
        m_nId               = DataGetter.GetDictData<long>(dic,"trn_guild_id",false);
        m_nMasterUserId     = DataGetter.GetDictDataIntZ(dic,"master_user_id");
        m_strName           = DataGetter.GetDictData<string>(dic,"guild_name",false);
        m_strProfile        = DataGetter.GetDictData<string>(dic, "guild_profile_text", false);
        if (string.IsNullOrEmpty(m_strProfile))
        {
            // A missing or empty profile is replaced by the localized default comment text.
            m_strProfile = TextGetter.Get("Guild_Default_Comment");
        }
        m_nMaxMember        = DataGetter.GetDictDataIntZ(dic,"guild_max_member");
        m_strGuildRank      = DataGetter.GetDictData<string>(dic,"guild_rank",false);
        // The cast to float happens before dividing, so the fraction survives; an integer division
        // would turn 35 into 3 instead of 3.5.
        m_fGuildRate        = (float)DataGetter.GetDictDataIntZ(dic,"guild_rate") / 10.0f;
        m_nGuildLvLimit     = DataGetter.GetDictDataIntZ(dic,"guild_lv_limit");
        m_nPolicyCd         = DataGetter.GetDictDataIntZ(dic,"guild_policy_cd");
        m_nJoinProcessCd    = DataGetter.GetDictDataIntZ(dic,"guild_join_process_cd");
        m_nBattleWinCount   = DataGetter.GetDictDataIntZ(dic,"guild_battle_win_count");
        m_nBattleLoseCount  = DataGetter.GetDictDataIntZ(dic,"guild_battle_lose_count");
        m_nBattleDrawCount  = DataGetter.GetDictDataIntZ(dic,"guild_battle_draw_count");
        m_strGuildPolicyText  = DataGetter.GetDictData<string>(dic,"guild_policy_text",false);
        m_nGuildContribution  = DataGetter.GetDictDataIntZ(dic,"guild_contribution");
        m_nCastleLv         = DataGetter.GetDictDataIntZ(dic,"guild_castle_lv");
        m_nCastleThipNo     = DataGetter.GetDictDataIntZ(dic,"guild_castle_thip_no");
        m_nCastleHp         = DataGetter.GetDictDataIntZ(dic,"guild_castle_hp");
        m_nCastleDef         = DataGetter.GetDictDataIntZ(dic,"guild_castle_def");
        m_nCorpsCost        = DataGetter.GetDictDataIntZ(dic,"guild_corps_cost");
        string strDate = DataGetter.GetDictData<string>(dic,"guild_policy_update_date",false);
        DateTime date;
        // DateTime.TryParse returns false for null or malformed text, so both cases fall through
        // to the zero-tick value.
        if (DateTime.TryParse(strDate, out date))
        {
            m_dtGuildPolicyUpdateDate = date;
        }
        else
        {
            // 0を入れ、ギルドポリシーの更新がない場合を判定する
            m_dtGuildPolicyUpdateDate = new DateTime(0);
        }
        // For these optional keys, an absent key leaves the earlier value in place across Update
        // calls. On the first parse that value is null or 0.
        if (dic.ContainsKey("regist_date"))
        {
            m_strRegistDate = DataGetter.GetDictData<string>(dic,"regist_date",false);
        }
        if (dic.ContainsKey("update_date"))
        {
            m_strUpdateDate = DataGetter.GetDictData<string>(dic,"update_date",false);
        }
        m_nNowMember        = DataGetter.GetDictDataIntZ(dic,"guild_now_member");
        if (dic.ContainsKey("master_user_name"))
        {
            m_strMasterUserName = DataGetter.GetDictData<string>(dic,"master_user_name",false);
        }
        if (dic.ContainsKey("master_leader_unit_id"))
        {
            m_nMasterLeaderUnitId = DataGetter.GetDictDataIntZ(dic,"master_leader_unit_id");
        }

        // Unlike the optional fields above, the counts are reset to 0 first, so a response without
        // the key clears the old count.
        m_RequestCount = 0;
        if (dic.ContainsKey("request_count"))
        {
            m_RequestCount = DataGetter.GetDictData<UInt16>(dic,"request_count",false);
        }
        m_PresentCount = 0;
        if (dic.ContainsKey("present_count"))
        {
            m_PresentCount = DataGetter.GetDictData<UInt16>(dic,"present_count",false);
        }
        if (dic.ContainsKey("sendable_user_count"))
        {
            // This value is not stored on the guild. It goes to GuildDataManager, so the last
            // Update that carried the key decides it.
            GuildDataManager.SetSendableCnt(DataGetter.GetDictData<int>(dic, "sendable_user_count", false));
        }

        if (dic.ContainsKey("member_list"))
        {
            // A fresh list is built, so members from an earlier Update are dropped rather than
            // merged.
            m_MemberList = new List<GuildMemberData>();
            List<object> member_list = dic["member_list"] as List<object>;
            // The foreach casts each element to Dictionary<string, object>, and an element of any
            // other type throws InvalidCastException.
            foreach (Dictionary<string, object> member_dic in member_list)
            {
                m_MemberList.Add(new GuildMemberData(member_dic));
            }
        }
        if (dic.ContainsKey("banner_image_path"))
        {
            m_strBannerImagePath = DataGetter.GetDictData<string>(dic, "banner_image_path", false);
        }
        if (dic.ContainsKey("banner_link_url"))
        {
            m_strBannerLinkUrl = DataGetter.GetDictData<string>(dic, "banner_link_url", false);
        }
        m_uChatCount = 0;
        if (dic.ContainsKey("chat_count"))
        {
            // Reset and read the same way as the request and present counts.
            m_uChatCount = DataGetter.GetDictData<UInt16>(dic, "chat_count", false);
        }
    }
    public void UpdateRequestCount(UInt16 nValue)
    {
        // Sets the count directly without a full Update.
        m_RequestCount = nValue;
        if (m_RequestCount < 0)
        {
            m_RequestCount = 0;
        }
    }
    public void UpdatePresentCount(UInt16 nValue)
    {
        m_PresentCount = nValue;
        if (m_PresentCount < 0)
        {
            m_PresentCount = 0;
        }
    }
    /// <summary>
    /// ギルドポリシーを取得
    /// 未記入の場合は「未記入」を返す
    /// </summary>
    public string GetGuildPolicyText()
    {
        // Returns the literal placeholder "未記入" when the stored text is exactly empty.
        return IsEmptyGuildPolicyText() ? "未記入" : m_strGuildPolicyText;
    }
    /// <summary>
    /// ギルドポリシー更新日時を取得
    /// </summary>
    public string GetGuildPolicyUpdateDate()
    {
        // The zero-tick value shows as "--:--". Any other date is formatted with
        // OokamiConst.FORMAT_DATETIME_HH_MM.
        return m_dtGuildPolicyUpdateDate == new DateTime(0) ? 
            string.Format("--:--") : m_dtGuildPolicyUpdateDate.ToString(OokamiConst.FORMAT_DATETIME_HH_MM);
    }
    /// <summary>
    /// ギルドポリシー更新日時をDateTime型で取得
    /// </summary>
    public DateTime GetGuildPolicyUpdateDateTime()
    {

        // Returns the raw value, including the zero-tick value, so callers must compare it against
        // new DateTime(0) themselves.
        return m_dtGuildPolicyUpdateDate;
    }
    /// <summary>
    /// ギルドポリシーの文字列が空であるかどうか
    /// </summary>
    public bool IsEmptyGuildPolicyText()
    {
        return m_strGuildPolicyText == string.Empty;
    }

    public float GetWinParcent()
    {
        // Draws count as battles played.
        int play_count = m_nBattleWinCount + m_nBattleLoseCount + m_nBattleDrawCount;
        // With 3 wins, 1 loss and 1 draw the result is 300 / 5 = 60. With no battles it returns 0
        // instead of dividing by zero.
        return play_count == 0 ? 0 : (m_nBattleWinCount * 100.0f) /  (play_count);
    }
    public ApplicationLayerObject GetApplicationLayerObject()
    {
        // The link URL is null if no Update has ever carried "banner_link_url".
        return ApplicationLayerManager.CreateApplicationLayerObject(m_strBannerLinkUrl,2800);
    }
    /// <summary>
    /// 自分が申請ボタン押したかどうかを引っこ抜く
    /// </summary>
    public static bool GetIsEntryRequestOnParse(Dictionary<string, object> dic)
    {
        //フラグがあれば
        if(dic.ContainsKey("is_entry_request"))
        {
            // Any nonzero value counts as true, and a missing key gives false. The method is
            // static because it reads the raw response before or apart from any GuildData.
            int a = DataGetter.GetDictData<int>(dic, "is_entry_request",false);
            return a == 0 ? false :true;
        }
        
        return false;
    }
}

//--------------------------------------------------------------------------
// 他の人のギルドのデータ
//--------------------------------------------------------------------------
public class ResponceDataOtherGuildInfo
{
    public ResponceDataOtherGuildInfo()
    {
    }
    
    // 他人のギルドのデータ
    public GuildData m_GuildData{
        get;
        set;
    }

    public static ResponceDataOtherGuildInfo Parse(Dictionary<string, object> dic)
    {
        ResponceDataOtherGuildInfo res = new ResponceDataOtherGuildInfo();
        // A missing "guild_data" key makes the indexer throw KeyNotFoundException. A value of the
        // wrong type becomes null through the as-cast, which produces a GuildData with only
        // default values.
        Dictionary<string, object> guildData = dic["guild_data"] as Dictionary<string, object>;
        res.m_GuildData = GuildData.Parse(guildData);
        return res;
    }
};

//--------------------------------------------------------------------------
//ギルド軍団プリセットリスト
//--------------------------------------------------------------------------
public class GuildCorpsPresetList
{
    /// <summary>
    /// The constructor is private, so instances come only from Parse.
    /// </summary>
    private GuildCorpsPresetList()
    {
    }
    //ギルド軍団
    public List<GuildCorpsData> m_guildCorpsList{
        get; 
        private set;
    }

    //軍団プリセットのデータを軍団リストに追加
    public static GuildCorpsPresetList Parse(Dictionary<string, object> dic)
    {
        GuildCorpsPresetList returnData = new GuildCorpsPresetList();
        // The list is always created, so a response without presets yields an empty list rather
        // than null.
        returnData.m_guildCorpsList = new List<GuildCorpsData>();

        if(dic.ContainsKey("corps_preset_list"))
        {
            List<object> corps_preset_dicList = dic["corps_preset_list"] as List<object>;
            // Each preset element must be a Dictionary<string, object>, or the foreach cast
            // throws.
            foreach(Dictionary<string, object> tempDic in corps_preset_dicList)
            {
                //軍団プリセットデータ作成
                returnData.m_guildCorpsList.Add(GuildCorpsData.Parse(tempDic));
            } 
        }
        
        return returnData;
    }
    public void SortList()
    {
        //昇順
        m_guildCorpsList.Sort((GuildCorpsData a, GuildCorpsData b)=>
        {
            // The comparer subtracts preset numbers to sort ascending. For presets 3 and 1 it
            // returns 2, so preset 1 comes first.
            return a.m_nPresetNo - b.m_nPresetNo;
        });
    }
    //インデックスを指定して軍団リストから軍団プリセットデータを返す
    public GuildCorpsData GetGuildCorpsData(int preset_no)
    {
        // The argument is a list position, not a preset number. Positions outside 0 to Count-1
        // return null.
        if (preset_no >= 0 && preset_no < m_guildCorpsList.Count)
        {
            return m_guildCorpsList[preset_no];
        }
        return null;
    }
    public GuildCorpsData GetGuildCorpsDataPresetNo(int preset_no)
    {
        // A linear search by preset number that returns the first match, or null when none
        // matches.
        for (int i = 0; i < m_guildCorpsList.Count; i++)
        {
            if (m_guildCorpsList[i].m_nPresetNo == preset_no)
            {
                return m_guildCorpsList[i];
            }
        }
        return null;
    }

    //preset_noから軍団リストのインデックスを探して返す
    public int GetGuildCorpsIndex(int preset_no)
    {
        //preset_noから軍団プレセットリストの中のインデックスを探して返す
        int index = m_guildCorpsList.FindIndex(x => x.m_nPresetNo == preset_no);
        // Returns -1 when no preset has the given number.
        return index;
    }
}
