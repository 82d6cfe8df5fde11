/*
 * Holds one inbox message read from a server dictionary: sender and recipient, title and body, the
 * attached reward with its state flags, and optional link data. The constructor turns the integer
 * flags into booleans and the registration date into a date-only string. OnAccept later updates
 * the read and accepted flags according to the message kind.
 */
using System.Collections.Generic;
using System;

public class UserMessageData
{
    /// <summary>
    ///  メッセージコード
    /// (1:運営からのメッセージ、2:報酬受取のみ、3:ユーザー間メッセージ)
    /// </summary>
    public enum eMessageCd
    {
        /// <summary>運営からのメッセージ</summary>
        OperaterMessage = 1,
        /// <summary>報酬受取のみ</summary>
        Present,
        /// <summary>ユーザー間メッセージ</summary>
        UserMessage,
    };

	/// <summary>プレゼントを貰ったかどうか</summary>
	public bool m_PresentAcceptFlg { get; private set; }
	/// <summary>メッセージ開封済みかどうか</summary>
	public bool m_UserMessageReadFlg { get; private set; }

	/// <summary>メッセージ記録ID(ユーザーメッセージデータを使う場合)</summary>
	public int m_UserMessageId {get; private set;}
	/// <summary>送り主のユーザーID</summary>
	public int m_FromUserId {get; private set;}
	/// <summary>送り先のユーザーID</summary>
	public int m_ToUserId {get; private set;}
	/// <summary>メッセージマスタデータ(enum参照) プレゼントを受け取る</summary>
	public int m_UserMessageCd {get; private set;}
	/// <summary>プレゼントマスタデータ</summary>
	public int m_PresentCd {get; private set;}
	/// <summary>報酬マスタID(メダル等でも参照) プレゼントを受け取る</summary>
	public int m_PresentId {get; private set;}
	/// <summary>報酬数量　プレゼントを受け取る</summary>
	public int m_PresentCount {get; private set;}

	/// <summary>プレゼントマスタデータ 月石の場合の単価</summary>
	public int m_MoonUnitPrice {get; private set;}

	/// <summary>送信者のリーダーユニットid</summary>
	public int m_LeaderUnitId {get; private set;}
	/// <summary>送信者のリーダーユニット段階番号</summary>
	public int m_SlotCd {get; private set;}
	/// <summary>送信者名</summary>
	public string m_UserName {get; private set;}
	/// <summary>メッセージタイトル</summary>
	public string m_UserMessageTitle {get; private set;}
	/// <summary>メッセージ詳細</summary>
	public string m_UserMessage {get; private set;}
	/// <summary>メッセージ作成日時(報酬対象がない場合 何日前かを確認のため)</summary>
	public string m_RegistData {get; private set;}
	/// <summary>Web画面URL</summary>
	public string m_Url {get; private set;}
	/// <summary>リンク先のデータ抽出に使われるであろう文字列</summary>
	public string m_Key {get; private set;}

	public UserMessageData(Dictionary<string, object> data)
	{
		m_UserMessageId			= DataGetter.GetDictDataIntZ(data, "usr_user_message_id");
		m_FromUserId			= DataGetter.GetDictDataIntZ(data, "from_user_id");
		// Without to_user_id, the recipient is taken to be the sender's id.
		if(data.ContainsKey("to_user_id"))	{m_ToUserId		= DataGetter.GetDictDataIntZ(data, "to_user_id");}
		else			{m_ToUserId				= m_FromUserId;}
		m_UserMessageCd			= DataGetter.GetDictDataIntZ(data, "user_message_cd");
		m_UserMessageTitle		= DataGetter.GetDictData<string>(data, "user_message_title");
		m_UserMessage			= DataGetter.GetDictData<string>(data, "user_message");
		m_PresentCd				= DataGetter.GetDictDataIntZ(data, "present_cd");
		m_PresentId				= DataGetter.GetDictDataIntZ(data, "present_id");		
		m_PresentCount			= DataGetter.GetDictDataIntZ(data, "present_count");		
		m_MoonUnitPrice			= DataGetter.GetDictDataIntZ(data, "moon_unit_price");		
		// Only the value 1 becomes true; any other number gives false.
		m_PresentAcceptFlg		= (DataGetter.GetDictDataIntZ(data, "present_accept_flag") == 1) ? true : false;	
		m_UserMessageReadFlg	= (DataGetter.GetDictDataIntZ(data, "user_message_read_flag") == 1) ? true : false;		
		// DateTime.Parse uses the current culture and throws on text it cannot read. The time part
		// is dropped, and the '/' in the format is output as the culture's date separator.
		m_RegistData			= DateTime.Parse(DataGetter.GetDictData<string>(data, "regist_date")).ToString("yyyy/MM/dd");
		m_UserName				= DataGetter.GetDictData<string>(data, "user_name");		
		m_LeaderUnitId			= DataGetter.GetDictDataIntZ(data, "leader_unit_id");		
		
		//これは保証がないでござるの巻
		if(data.ContainsKey("url")) m_Url					= DataGetter.GetDictData<string>(data, "url");
		if(data.ContainsKey("key")) m_Key					= DataGetter.GetDictData<string>(data, "key");
		if(data.ContainsKey("slot_cd"))	m_SlotCd				= DataGetter.GetDictDataIntZ(data, "slot_cd");

	}

	/// <summary>
	/// 開封・受取した応じて処理内容が変わっているので都合良さげにしてみた
	/// </summary>
	public void OnAccept()
	{
		// The raw code is cast without a range check, so any integer reaches the switch.
		switch((eMessageCd)m_UserMessageCd)
		{
		//問い合わせ回答 及び ユーザー間メッセージ
		case eMessageCd.OperaterMessage:	//問い合わせ回答
		// Codes 1 and 3 only mark the message read, leaving the reward flag as it was.
		case eMessageCd.UserMessage:		//ユーザー間メッセージ
			m_UserMessageReadFlg = true;	//受取というか開封済みになる
			break;
		//報酬のみ=閉じる行為
		default:
			// Every other code, Present (2) and unknown values alike, counts as closing the
			// message, so it is marked both read and reward-accepted.
			m_UserMessageReadFlg = true;
			m_PresentAcceptFlg   = true;
			break;
		}
	}
};
