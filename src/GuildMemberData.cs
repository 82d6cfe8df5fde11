using System.Collections.Generic;

/// <summary>
/// One guild member row, read from the member lists of the guild, castle contribution and battle
/// member replies. Keys a reply leaves out keep their default values.
/// </summary>
public class GuildMemberData
{
	public int m_nGuildMemberCd			{ get; private set; }		// 1:マスター 2:サブマスター 3:メンバー
	public int m_nUserLv				{ get; private set; }
	public int m_nMstAchievementId		{ get; private set; }
	public int m_nCorpsHp				{ get; private set; }
	public int m_nCorpsAtk				{ get; private set; }
	public int m_nCorpsDef				{ get; private set; }
	public int m_nCorpsTotalParam		{ get; private set; }
	public int m_nGradeCd				{ get; private set; }
	public int m_nLeaderUnitId			{ get; private set; }
	public long m_nGuildId				{ get; private set; }
	public long m_nUsrUserId			{ get; private set; }
	public string m_strUserName			{ get; private set; }
	public string m_strUserComment		{ get; private set; }
	public string m_strLastLogin		{ get; private set; }		// 最終ログイン日時
	public OokamiConst.eUnitType m_eUnitType { get; private set; }	// 軍団属性 (無ければ表示しない)

	public GuildMemberData(Dictionary<string, object> dic)
	{
		OnParse(dic);
	}

	/// <summary>
	/// 再読み込み (メンバー一覧の更新で同じ行を使い回す)
	/// </summary>
	public void OnParse(Dictionary<string, object> dic)
	{
		m_nGuildId				= Get<long>(dic, "trn_guild_id");
		m_nUsrUserId			= Get<long>(dic, "usr_user_id");
		m_nGuildMemberCd		= Get<int>(dic, "guild_member_cd");
		m_strUserName			= Get<string>(dic, "user_name");
		m_strUserComment		= Get<string>(dic, "user_comment");
		m_nUserLv				= Get<int>(dic, "user_lv");
		m_nMstAchievementId		= Get<int>(dic, "mst_achievement_id");
		// Kept as display text (as GuildJoinRequestData does), so screens show it as it is.
		m_strLastLogin			= dic.ContainsKey("user_last_login_date") ? OokamiUtil.DispLastTime(OokamiUtil.ParseDateTime(dic, "user_last_login_date")) : string.Empty;
		m_nCorpsHp				= Get<int>(dic, "corps_hp");
		m_nCorpsAtk				= Get<int>(dic, "corps_atk");
		m_nCorpsDef				= Get<int>(dic, "corps_def");
		m_nCorpsTotalParam		= Get<int>(dic, "corps_total_param");
		m_nGradeCd				= Get<int>(dic, "grade_cd");
		m_nLeaderUnitId			= Get<int>(dic, "leader_unit_id");
		m_eUnitType				= dic.ContainsKey("unit_shot_type_cd") ? (OokamiConst.eUnitType)DataGetter.GetDictDataIntZ(dic, "unit_shot_type_cd") : OokamiConst.eUnitType.NotShow;
	}

	/// <summary>
	/// 役職変更 (任命・解任の後)
	/// </summary>
	public void UpdateMemberCd(int guild_member_cd)
	{
		m_nGuildMemberCd = guild_member_cd;
	}

	private static T Get<T>(Dictionary<string, object> dic, string key)
	{
		return dic.ContainsKey(key) ? DataGetter.GetDictData<T>(dic, key, true) : default(T);
	}
}
