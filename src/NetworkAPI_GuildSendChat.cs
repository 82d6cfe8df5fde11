//==============================================================
//  Card
//--------------------------------------------------------------
//  ギルドチャットメッセージ送信.
//--------------------------------------------------------------
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//##############################################################
public class NetworkAPI_GuildSendChat : NetworkAPI_Base
{
	/// <summary>
	/// Holds no state of its own; everything it reads back comes from the response data kept by
	/// NetworkAPI_Base after Run completes.
	/// </summary>
	public NetworkAPI_GuildSendChat()
	{}

	//============================================================
	//------------------------------------------------------------
	protected override string GetURL()
	{
		// Requests go to the "guild/sendChat" endpoint, resolved to a full address by
		// SystemManager.GetApiUrl.
		return SystemManager.GetApiUrl( "guild/sendChat" );
	}

	//------------------------------------------------------------
	protected override void OnSuccess( ResponseData resData )
	{}

	//------------------------------------------------------------
	protected override void OnError( ResponseData resData )
	{
		// OnSuccess does nothing here, so the reply is only read later through
		// GetActivityUserList, GetActivityChatList and GetLastGuildChatId.
		base.OnError( resData );
	}

	//============================================================
	public void Run( string message, long last_guild_chat_id, Action<NetworkAPI_Base> onCallback,long trn_guild_id=0,long trn_guild_id2=0 )
	{
		// Sends a normal message by fixing shout_flag to false, then forwards to the next
		// overload, which turns the indicator on.
		Run( message, last_guild_chat_id, false, onCallback, trn_guild_id, trn_guild_id2 );
	}

	/// <summary>
	/// Fixes isShowIndicator to true and passes the optional guild ids on unchanged.
	/// </summary>
	public void Run( string message, long last_guild_chat_id, bool shout_flag, Action<NetworkAPI_Base> onCallback,long trn_guild_id=0,long trn_guild_id2=0 )
	{
		Run( message, last_guild_chat_id, shout_flag, true, onCallback, trn_guild_id, trn_guild_id2 );
	}

	public void Run( string message, long last_guild_chat_id, bool shout_flag, bool isShowIndicator, Action<NetworkAPI_Base> onCallback = null,long trn_guild_id=0,long trn_guild_id2=0 )
	{
		//POST
		Hashtable param = new Hashtable();
		// The user id and last_guild_chat_id are sent as strings, while shout_flag below is sent
		// as the integer 1 or 0.
		param[ "usr_user_id" ] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
		param[ "message" ] = message;
		param[ "last_guild_chat_id" ] = last_guild_chat_id.ToString();
		param["shout_flag"] = (shout_flag ? 1 : 0);
		// On either guild battle screen, the guild ids come from GuildBattleManager rather than
		// from the caller, so a chat sent there is tied to the battle's guilds.
		if( SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo() == (int)SceneManager.eScreenState.GuildBattleMenu            // ギルド総力戦 - 戦闘画面.
		 || SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo() == (int)SceneManager.eScreenState.GuildBattleLogMenu            // ギルド総力戦 - ログ画面.
		) {
			param[ "trn_guild_id"] = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId();
			// The enemy guild id is sent as the second id only when the battle code is 11 or 7;
			// any other code sends 0.
			if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleCd() == 11
			 || SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleCd() == 7
			) {
				param[ "trn_guild_id_2"] = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetEnemyGuildId();
			}
			else {
				param["trn_guild_id_2"] = 0;
			}
		}
		// A nonzero trn_guild_id from the caller overrides both ids set above, even on a battle
		// screen, and trn_guild_id2 is written even when it is 0; for example, passing 5 and 0
		// sends trn_guild_id=5 and trn_guild_id_2=0.
		if(trn_guild_id != 0) {
			param[ "trn_guild_id"] = trn_guild_id;
			param[ "trn_guild_id_2"] = trn_guild_id2;
		}

		// The same callback is passed for both success and failure, so the callback must check
		// IsError itself.
		Run( param, isShowIndicator, onCallback, onCallback, true, "guild_sendChat" );
	}

	//============================================================
	public List<GuildActivityUserList> GetActivityUserList()
	{
		// Returns null both on error and when the reply has no "user_list", so callers cannot tell
		// these cases apart.
		if( IsError() )return null;

		//レスポンスparse.
		Dictionary<string, object> rootDict = m_baseResData.GetResult();
		if( rootDict.ContainsKey( "user_list" ) == false ){ return null;}

		// ギルドチャットユーザーリスト.
		List<GuildActivityUserList> result = new List<GuildActivityUserList>();
		List<object> user_list = rootDict[ "user_list" ] as List<object>;
		// Each element is cast to a dictionary; an element of another type throws, and a
		// "user_list" value that is not a List<object> becomes null and makes the foreach throw.
		foreach( Dictionary<string, object> entry in user_list )
		{
			result.Add( GuildActivityUserList.Parse( entry ) );
		}
		return result;
	}

	//============================================================
	public List<GuildActivityChatList> GetActivityChatList()
	{
		if( IsError() )return null;

		//レスポンスparse.
		Dictionary<string, object> rootDict = m_baseResData.GetResult();
		// The chat entries are read from the key "chat_lsit"; if that key is absent the method
		// returns null, the same as on error.
		if( rootDict.ContainsKey( "chat_lsit" ) == false ){ return null;}

		// ギルドチャットリスト.
		List<GuildActivityChatList> result = new List<GuildActivityChatList>();
		List<object> chat_list = rootDict[ "chat_lsit" ] as List<object>;
		foreach( Dictionary<string, object> entry in chat_list )
		{
			result.Add( GuildActivityChatList.Parse( entry ) );
		}
		return result;
	}

	//============================================================
	public long GetLastGuildChatId()
	{
		// Returns 0 on error; otherwise DataGetter reads "last_guild_chat_id" as a long, ready to
		// be passed back into the next Run call.
		if( IsError() )return 0;

		Dictionary<string, object> rootDict = m_baseResData.GetResult();
		return DataGetter.GetDictData<long>( rootDict, "last_guild_chat_id" );
	}
}

//##############################################################
// End of File
//##############################################################
