//=======================================================
//  Card ギルド
//-------------------------------------------------------
// ギルド防衛隊設定 
//-------------------------------------------------------
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NetworkAPI_GuildSettingCorps : NetworkAPI_Base
{
	//========================================================
	//--------------------------------------------------------
	public NetworkAPI_GuildSettingCorps()
	{}

	//--------------------------------------------------------
	protected override string GetURL()
	{
		// Requests go to the "guild/settingCorps" endpoint.
		return SystemManager.GetApiUrl( "guild/settingCorps" );
	}

	//--------------------------------------------------------
	protected override void OnSuccess( ResponseData resData )
	{
		// A successful reply is handed straight to GuildDataManager.ParseCorpsData, so the stored
		// corps data is refreshed from the server's result rather than from the values sent.
		Dictionary<string, object> resResult = resData.GetResult();

		// ギルド防衛隊設定.
		GuildDataManager.ParseCorpsData( resResult );
	}

	//--------------------------------------------------------
	protected override void OnError( ResponseData resData )
	{
		base.OnError( resData );
	}

	//========================================================
	public void Run( int[] hp_user_unit_ids, int[] atk_user_unit_ids, int[] def_user_unit_ids, int[] hp_user_leader_ids, int[] atk_user_leader_ids, int[] def_user_leader_ids, Action<NetworkAPI_Base> onCallback )
	{
		//----------------------------------------------------
		//POST
		//----------------------------------------------------
		string hp_user_unit_id_csv  = "";
		string atk_user_unit_id_csv = "";
		string def_user_unit_id_csv = "";

		string hp_user_angel_id_csv  = "";
		string atk_user_angel_id_csv  = "";
		string def_user_angel_id_csv  = "";

		// Every unit CSV has exactly GetCorpsReleaseMax() entries, each followed by a comma, so
		// each unit array must be at least that long. Values of 0 or below are sent as "0"; with a
		// max of 3, hp {5,0,-1} gives "5,0,0,".
		for( int i = 0; i < GuildDataManager.GetCorpsReleaseMax(); i++ )
		{
			hp_user_unit_id_csv  = hp_user_unit_id_csv  + ( hp_user_unit_ids[i]  >  0 ? hp_user_unit_ids[i].ToString()  : "0" ) + ",";
			atk_user_unit_id_csv = atk_user_unit_id_csv + ( atk_user_unit_ids[i] >  0 ? atk_user_unit_ids[i].ToString() : "0" ) + ",";
			def_user_unit_id_csv = def_user_unit_id_csv + ( def_user_unit_ids[i] >  0 ? def_user_unit_ids[i].ToString() : "0" ) + ",";
		}

		// Leader CSVs are cut after the last nonzero entry, so trailing empty slots are not sent;
		// for example, {0,7,0} gives a count of 2 and "0,7,". A null or all-zero array gives an
		// empty string.
		int settingHpAngelCount = GetSettingArceCount(hp_user_leader_ids);
		for( int i = 0; i < settingHpAngelCount; i++ )
		{
			hp_user_angel_id_csv  = hp_user_angel_id_csv  + ( hp_user_leader_ids[i] >  0 ? hp_user_leader_ids[i].ToString() : "0" ) + ",";
		}

		int settingAtkAngelCount = GetSettingArceCount(atk_user_leader_ids);
		for( int i = 0; i < settingAtkAngelCount; i++ )
		{
			atk_user_angel_id_csv  = atk_user_angel_id_csv  + ( atk_user_leader_ids[i] >  0 ? atk_user_leader_ids[i].ToString() : "0" ) + ",";
		}

		int settingDefAngelCount = GetSettingArceCount(def_user_leader_ids);
		for( int i = 0; i < settingDefAngelCount; i++ )
		{
			def_user_angel_id_csv  = def_user_angel_id_csv  + ( def_user_leader_ids[i] >  0 ? def_user_leader_ids[i].ToString() : "0" ) + ",";
		}

		Hashtable param = new Hashtable();
		param[ "usr_user_id"		 ] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
		param[ "hp_user_unit_ids"  ] = hp_user_unit_id_csv;
		param[ "atk_user_unit_ids" ] = atk_user_unit_id_csv;
		param[ "def_user_unit_ids" ] = def_user_unit_id_csv;
		param[ "hp_leader_unit_ids" ] = hp_user_angel_id_csv;
		param[ "atk_leader_unit_ids" ] = atk_user_angel_id_csv;
		param[ "def_leader_unit_ids" ] = def_user_angel_id_csv;
		// Shows the indicator and passes the same callback for success and failure.
		Run( param, true, onCallback, onCallback );
	}

	// 防衛隊編成数を取得.
	public int GetSettingArceCount(int[] user_leader_ids)
	{
		// The count is the index of the last nonzero element plus one, so zeros before it are
		// still counted. Negative ids count as set here, even though Run sends them as "0".
		int settingAngelCount = 0;

		if( user_leader_ids != null )
		{
			for( int i = 0; i < user_leader_ids.Length; i++)
			{
				if( user_leader_ids[i] != 0)
					settingAngelCount = i + 1;
			}
		}
		return settingAngelCount;
	}
}
