/*
 * Creates a guild with a name, policy, join method and level limit. It then loads the returned
 * guild data into GuildDataManager and marks the player as the guild's master.
 */
using UnityEngine;
using System.Collections;

public class NetworkAPI_GuildCreate : NetworkAPI_Base
{
	protected override string GetURL(){
		return SystemManager.GetApiUrl("guild/create");
	}
	
	/// <summary>
	/// The response is parsed into GuildDataManager before the player's member code is set to
	/// Master.
	/// </summary>
	protected override void OnSuccess(ResponseData resData){
		// データ書き換え
		GuildDataManager.ParseResponceData(resData.GetResult());
		
		// 自分の所属ギルド状態更新
		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetGuildMemberCd(GuildDataManager.eGuildState.Master);
	}
	
	protected override void OnError(ResponseData resData){
		base.OnError(resData);
	}

	/// <summary>
	/// ギルドの作成
	/// </summary>
	/// <param name="guild_name">ギルド名</param>
	/// <param name="policy_cd">方針</param>
	/// <param name="join_process_cd">加入方法</param>
	/// <param name="lvlimit_cd">レベル制限</param>
	/// <param name="onCallback"></param>
	public void Run( string guild_name, int policy_cd, int join_process_cd, int lvlimit_cd, System.Action<NetworkAPI_Base> onCallback ) {
		// Every numeric setting is sent as a string, and lvlimit_cd goes out under the key
		// guild_lv_limit.
		Hashtable data = new Hashtable();
		data["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString(); // サーバーに投げるユーザーID
		data["guild_name"]  = guild_name;
		data["policy_cd"]   = policy_cd.ToString();
		data["join_process_cd"]   = join_process_cd.ToString();
		data["guild_lv_limit"]   = lvlimit_cd.ToString();
		
		// The same callback receives both success and error, so it has to check IsError itself.
		Run(data
		    , true
		    , onCallback
		    , onCallback
		    , true					// withConsumerCode
		    , string.Empty			// consumerCode
		    , null	// RTH計算
		    , null	// rthSaveCallBack
		    , true	// withResDataConvert
		    , false
		    , false
		    );
	}
}
