/*
 * Cancels the player's join request to one guild and lets the caller read back the guilds returned
 * in the response. Run sends the user ID and guild ID with one callback for both outcomes. After
 * that, GetData builds a list by parsing each guild_list entry of the stored response with
 * GuildData.Parse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ギルド参加申請解除
/// </summary>
public class NetworkAPI_GuildCancelJoinRequest : NetworkAPI_Base 
{
	// コンストラクタ
	public NetworkAPI_GuildCancelJoinRequest()
	{
	}
	
	//アドレス取得
	override protected string GetURL()
	{
		return SystemManager.GetApiUrl("guild/cancelJoinRequest");
	}
	
	//成功時処理
	override protected void OnSuccess(ResponseData resData)
	{
	}
	override protected void OnError(ResponseData resData)
	{
		base.OnError( resData );
	}
	
	
	/////////////////////////////////////////////////////////////////////////////////////
	//実行
	public void Run(int trn_guild_id, System.Action<NetworkAPI_Base> onCallback)
	{
		//クエリー情報の設定
		Hashtable form = new Hashtable ();
		
		form ["usr_user_id"   ] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
		form ["trn_guild_id"] = trn_guild_id;
		
		Run (form, true, onCallback, onCallback, true);
	}

	/// <summary>
	///  ギルドデータを取得 ※参加申請しているギルドのみ
	/// </summary>
	/// <returns></returns>
	public List<GuildData> GetData()
	{
		// An empty list, never null, is returned on error or when guild_list is absent, so callers
		// can iterate the result without a null check.
		List<GuildData> list = new List<GuildData>();
		
		if( IsError() )
		{
			return list;
		}
		
		var resDict = m_baseResData.GetResult();
		
		if( !resDict.ContainsKey("guild_list") )
		{
			return list;
		}

		var guildListobjec = resDict["guild_list"] as List<object>;
		foreach ( Dictionary<string, object> guildModel in guildListobjec )
		{
			list.Add( GuildData.Parse( guildModel ) );
		}

		return list;
	}
}
