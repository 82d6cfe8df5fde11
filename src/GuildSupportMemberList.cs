/*
 * Parses one guild support member record from a server dictionary: level, achievement, corps
 * stats, leader unit, want code and send state. Unlike the other list types here, its fields are
 * public and writable, so callers can change them after Parse returns. Every key is read on every
 * call.
 */
using System.Collections.Generic;

public class GuildSupportMemberList
{
	public bool m_IsSend;
	public int m_nUserLv;
	public int m_nMstAchievementId;
	public int m_nCorpsHp;
	public int m_nCorpsAtk;
	public int m_nCorpsDef;
	public int m_nLeaderUnitId;
	public int m_nWantCd;
	public long m_nUsrUserId;			//送信者のusr_user_id
	public string m_strUserName;		//送信者の名前
	public string m_strUserComment;		//コメント
	public string m_strLastLogin;		//最終ログイン日時

	public GuildSupportMemberList(){}

	public static GuildSupportMemberList Parse(Dictionary<string, object> dic)
	{
		GuildSupportMemberList self = new GuildSupportMemberList();
		self.m_nUsrUserId			= DataGetter.GetDictData< long >( dic, "usr_user_id", false );
		self.m_strUserName			= DataGetter.GetDictData< string >( dic, "user_name", false );
		self.m_strUserComment		= DataGetter.GetDictData< string >( dic, "user_comment", false );
		self.m_nUserLv				= DataGetter.GetDictDataIntZ( dic, "user_lv" );
		self.m_nMstAchievementId	= DataGetter.GetDictDataIntZ( dic, "mst_achievement_id" );
		self.m_strLastLogin			= DataGetter.GetDictData< string >( dic, "user_last_login_date", false );
		self.m_nCorpsHp				= DataGetter.GetDictDataIntZ( dic, "corps_hp" );
		self.m_nCorpsAtk			= DataGetter.GetDictDataIntZ( dic, "corps_atk" );
		self.m_nCorpsDef			= DataGetter.GetDictDataIntZ( dic, "corps_def" );
		self.m_nLeaderUnitId		= DataGetter.GetDictDataIntZ( dic, "leader_unit_id" );
		// Only an is_send of exactly 1 yields true. want_cd is kept as a plain int, not the short
		// used by GuildBattleUnitList.
		self.m_IsSend				= ( DataGetter.GetDictDataIntZ( dic, "is_send" ) == 1 ) ? true : false;
		self.m_nWantCd				= DataGetter.GetDictDataIntZ( dic, "want_cd" );

		return self;
	}
}
