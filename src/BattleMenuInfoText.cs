/*
 * Holds one battle-menu notice read from a dictionary, with a remaining display count and a time
 * window that starts when the object is constructed. The caller calls UseInfoText each time the
 * notice is shown, then IsRetrySetQueue to decide whether to queue it again.
 */
using UnityEngine;
using System.Collections.Generic;

//戦闘メニュー画面のお知らせ情報
public class BattleMenuInfoText
{
	// コンストラクタ
	public BattleMenuInfoText( Dictionary<string, object> dic ) {
		m_nCount		= DataGetter.GetDictDataIntZ( dic, "message_count" );
		m_nSec			= DataGetter.GetDictDataIntZ( dic, "message_time" );	
		m_strMessage	= DataGetter.GetDictData<string>( dic, "info_message" );
		// With no message_limit_time key the window equals the display seconds, e.g. message_time
		// 5 means expiry 5 seconds after construction.
		if( dic.ContainsKey( "message_limit_time" ) )	m_fLimitSec = ( float )DataGetter.GetDictDataIntZ( dic, "message_limit_time" );
		else											m_fLimitSec = m_nSec;
		m_fStartTime	= Time.realtimeSinceStartup;
	}

	// 残り表示回数
	public int m_nCount
	{
		get;
		private set;
	}

	// 表示秒数
	public int m_nSec
	{
		get;
		private set;
	}

	// メッセージ本文
	public string m_strMessage
	{
		get;
		private set;
	}

	// メッセージが残る制限時間
	public float m_fLimitSec
	{
		get;
		private set;
	}

	// 開始時間
	public float m_fStartTime
	{
		get;
		private set;
	}

	// 使用した時
	public void UseInfoText() {
		m_nCount--;
	}

	// 再度設定するかの判断
	public bool IsRetrySetQueue() {
		// Requeue only while both time remains and the count is above zero.
		if( !IsLimitTime() && m_nCount > 0 ) return true;
		else return false;
	}

	// 制限時間を過ぎたかの判断
	public bool IsLimitTime() {
		// Strictly less than the limit means still valid; reaching exactly the limit counts as
		// expired.
		if( ( Time.realtimeSinceStartup - m_fStartTime ) < m_fLimitSec ) return false;
		return true;
	}
}
