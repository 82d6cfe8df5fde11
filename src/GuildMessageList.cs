/*
 * Holds one guild support message, parsed from a server dictionary: the attached present (code,
 * ID, count), the sender and whether it was accepted. Parse creates an instance and calls OnParse.
 * OnParse is public, so an existing instance can be refilled, and all keys are read on every call.
 */
using System.Collections.Generic;

public class GuildMessageList
{
	public bool m_bAcceptFlag { get; private set; }
	public int m_nPresentCd { get; private set; }
	public int m_nPresentId { get; private set; }
	public int m_nPresentCount { get; private set; }
	public long m_nUsrUserSupportMessageId { get; private set; }
	public long m_nFromUserId { get; private set; }
	public string m_strRegistDate { get; private set; }
	public string m_strUserName { get; private set; }

	public GuildMessageList(){}

	public void OnParse(Dictionary<string, object> dic)
	{
		m_nUsrUserSupportMessageId = DataGetter.GetDictData< long >( dic, "usr_user_support_message_id", false );
		m_nFromUserId = DataGetter.GetDictData< long >( dic, "from_user_id", false );
		m_nPresentCd = DataGetter.GetDictDataIntZ( dic, "present_cd" );
		m_nPresentId = DataGetter.GetDictDataIntZ( dic, "present_id" );
		m_nPresentCount = DataGetter.GetDictDataIntZ( dic, "present_count" );
		// Only an accept_flag of exactly 1 counts as accepted. The registration date below stays a
		// raw string.
		m_bAcceptFlag = ( DataGetter.GetDictDataIntZ( dic, "accept_flag" ) == 1 );
		m_strRegistDate = DataGetter.GetDictData< string >( dic, "regist_date", false );
		m_strUserName = DataGetter.GetDictData< string >( dic, "user_name", false );
	}

	public static GuildMessageList Parse(Dictionary<string, object> dic)
	{
		GuildMessageList self = new GuildMessageList();

		self.OnParse(dic);

		return self;
	}
}
