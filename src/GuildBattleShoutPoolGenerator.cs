//==============================================
// ギルド戦用ポップアップ表示管理
//==============================================
using UnityEngine;
using System.Collections.Generic;

public class GuildBattleShoutPoolGenerator : PoolGenerator {
	private long m_lLastChatId;
	
	public void Init()
	{
		m_lLastChatId = 0;
	}
  	public void OnRecive(List<GuildActivityChatList> list)
  	{
		// The first call after Init only records the newest chat id, so chats already present are
		// not shown.
		if( m_lLastChatId == 0 ){
			m_lLastChatId = list[list.Count-1].m_TrnGuildChatId;
			return;
		}		
	
		for( int i=0; i<list.Count; i++ )
		{
			GuildActivityChatList chat = list[i];
			if(chat.m_ShoutFlag == false) continue;		// シャウト以外無視
			
			if(chat.m_UsrUserId == SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyUsrUserId()) continue;		// 自身が投稿した分は表示しない

			Play(chat);
		}
		m_lLastChatId = list[list.Count-1].m_TrnGuildChatId;
	}

	void Play( GuildActivityChatList chat )
	{
		// 表示位置を決める
		Vector3 pos = new Vector3();
		// Integer Random.Range excludes its maximum, so x is -250 to 200 in steps of 50 and y is
		// -250 to 240 in steps of 70.
		pos.x = UnityEngine.Random.Range(-5, 5) * 50;
		pos.y = UnityEngine.Random.Range(-5, 3) * 70 + 100;
		pos.z = 0.0f;
		
		// Reuses a pooled object; the position and the chat's message and user id go to the shout
		// component.
		PoolObject ef = GetUseObject();
		ef.StartUse( new GuildBattleShoutPoolComponent.InitData(chat.m_strMessage, chat.m_UsrUserId),pos );
	}
}
