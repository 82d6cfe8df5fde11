/*
 * Fetches the guild battle rate-setting list from the battle API for the current player and parses
 * it on demand. Run starts the request with one callback for both outcomes. After completion,
 * GetRateSettingData returns null if the request failed, otherwise a new BattleRateSettingData
 * parsed from the stored response.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ギルドバトルレートセッティング情報を取得
/// </summary>
public class NetworkAPI_GuildBattleRateSetting : NetworkAPI_Base 
{
	// コンストラクタ
	public NetworkAPI_GuildBattleRateSetting()
	{
	}
	
	//アドレス取得
	override protected string GetURL()
	{
		return SystemManager.GetApiUrlBattle("battle/rateSettingList");
	}
	
	//成功時処理
	override protected void OnSuccess(ResponseData resData)
	{
		return ;
	}

	override protected void OnError(ResponseData resData)
	{
		base.OnError( resData );
	}
	
	
	/////////////////////////////////////////////////////////////////////////////////////
	//実行
	public void Run(System.Action<NetworkAPI_Base> onCallback)
	{
		//クエリー情報の設定
		Hashtable form = new Hashtable ();
		
		form ["usr_user_id"]  = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
		
		Run (form, true, onCallback, onCallback);
	}

	/// <summary>
	/// マッチングログ
	/// </summary>
	void ScheduleLog(MatchingData matchingData)
	{
		return ;
	}

	/// <summary>
	/// レートセッティングデータを取得
	/// </summary>
	public BattleRateSettingData GetRateSettingData()
	{
		if( IsError() )
		{
			return null;
		}

		// Reads the response kept by the base class, since OnSuccess stores nothing itself; each
		// call parses it again into a fresh object.
		var info = m_baseResData.GetResult();
		
		// 解析
		BattleRateSettingData data = new BattleRateSettingData();
		data.OnParse( info );

		return data;
	}
}
