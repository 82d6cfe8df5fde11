/*
 * Parses a guild join request or scout record from a server dictionary into read-only properties.
 * Parse is the only way to build one, because the constructor is private. It always reads the core
 * user, corps and grade fields. It fills scout type, scout comment and friend type only when their
 * keys exist; otherwise they stay 0 or null. The last login is kept as display text, not as a raw
 * value.
 */
using System.Collections.Generic;

public class GuildJoinRequestData
{
	/// <summary>
	/// Values start at 1, so SCOUT is 2. Parse does not apply this enum, and m_nGuildJoinRequestCd
	/// keeps the raw int.
	/// </summary>
	public enum eJoinRequestCd
	{
		JOIN_REQUEST = 1	//! ギルド申請リクエスト
		,SCOUT				//! ギルドスカウト
	}

	private GuildJoinRequestData() { }

	public int m_nLeaderUnitId			{ get; private set; }
	public int m_nGuildJoinRequestCd	{ get; private set; }
	public int m_nUserLv				{ get; private set; }
	public int m_nMstAchievementId		{ get; private set; }
	public int m_nCorpsHp				{ get; private set; }
	public int m_nCorpsAtk				{ get; private set; }
	public int m_nCorpsDef				{ get; private set; }
	public int m_nGradeCd			{ get; private set; }
	public long m_nTrnGuildJoinRequestId{ get; private set; }
	public long m_nUsrUserId			{ get; private set; }
	public long m_nTrnGuildId			{ get; private set; }
	public string m_strUserName			{ get; private set; }
	public string m_strUserComment		{ get; private set; }
	public string m_strLastLogin		{ get; private set; }
	public int m_GuildScoutTypeCd { get; private set; }
	public string m_GuildScoutComment { get; private set; }
	public OokamiConst.eUnitType m_eUnitType { get; private set; } // ユニットタイプ
	public int m_friendType { get; private set; }					// フレンドタイプCd

	public static GuildJoinRequestData Parse( Dictionary<string, object> dic )
	{
		GuildJoinRequestData self = new GuildJoinRequestData();

		self.m_nTrnGuildJoinRequestId = DataGetter.GetDictData< long >( dic, "trn_guild_join_request_id", false );
		self.m_nTrnGuildId = DataGetter.GetDictData< long >( dic, "trn_guild_id", false );
		self.m_nUsrUserId = DataGetter.GetDictData< long >( dic, "usr_user_id", false );
		self.m_nGuildJoinRequestCd = DataGetter.GetDictDataIntZ( dic, "guild_join_request_cd" );
		self.m_strUserName = DataGetter.GetDictData< string >( dic, "user_name", false );
		self.m_strUserComment = DataGetter.GetDictData< string >( dic, "user_comment", false );
		self.m_nUserLv = DataGetter.GetDictDataIntZ( dic, "user_lv" );
		self.m_nMstAchievementId = DataGetter.GetDictDataIntZ( dic, "mst_achievement_id" );
		// The date is parsed and passed straight to OokamiUtil.DispLastTime, so only the formatted
		// text is kept. GuildScoutUserList, by contrast, stores the raw string.
		self.m_strLastLogin = OokamiUtil.DispLastTime( OokamiUtil.ParseDateTime( dic, "user_last_login_date" ) );
		self.m_nCorpsHp = DataGetter.GetDictDataIntZ( dic, "corps_hp" );
		self.m_nCorpsAtk = DataGetter.GetDictDataIntZ( dic, "corps_atk" );
		self.m_nCorpsDef = DataGetter.GetDictDataIntZ( dic, "corps_def" );
		self.m_nLeaderUnitId = DataGetter.GetDictDataIntZ( dic, "leader_unit_id" );
		self.m_nGradeCd = DataGetter.GetDictDataIntZ( dic, "grade_cd" );
		if(dic.ContainsKey("guild_scout_type_cd"))
		{
			self.m_GuildScoutTypeCd = DataGetter.GetDictData<int>( dic, "guild_scout_type_cd", false );
		}
		if(dic.ContainsKey("guild_scout_comment"))
		{
			self.m_GuildScoutComment = DataGetter.GetDictData<string>( dic, "guild_scout_comment", false );
		}
		self.m_eUnitType = (OokamiConst.eUnitType)DataGetter.GetDictDataIntZ(dic, "unit_shot_type_cd");

		if(dic.ContainsKey("friend_type"))
		{
			self.m_friendType = DataGetter.GetDictData<int>(dic, "friend_type", false);
		}

		return self;
	}
}
