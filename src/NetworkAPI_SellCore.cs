/*
 * Sells the given cores on the server. On success it replaces the local core list and adds the
 * returned coin and princess coin totals to the player data.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_SellCore : NetworkAPI_Base
{

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl( "core/sellCore" );
	}

	protected override void OnSuccess( ResponseData resData )
	{
		Dictionary<string,object> result = resData.GetResult();
		MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		myData.SetUserCoreList( DataGetter.GetDictData<List<object>>( result, "core_list" ) );
		int sellCoin = DataGetter.GetDictData<int>( result, "total_sell_coin" );
		// Coins go through AdjustMaxCoins with the current value and the amount sold, while
		// princess coins are simply added.
		myData.SetCoin( OokamiConst.AdjustMaxCoins( myData.GetCoin(), sellCoin ) );

		int sellPrincessCoin = DataGetter.GetDictData<int>( result, "total_sell_princess_coin" );
		myData.SetPrincessCoin( myData.GetPrincessCoin() + sellPrincessCoin );
	}
	
	protected override void OnError( ResponseData resData )
	{
		base.OnError( resData );
	}
	
	public void Run( List<int> coreIdList, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError )
	{
		Hashtable	query	= new Hashtable();
		query[ "usr_user_id" ] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
		query[ "login_hash" ] = SingletonMonoBehaviour<PlayerManager>.Instance.GetLoginHash();
		string ids = string.Empty;
		// The ids are joined with commas and no trailing comma, so 4, 9 and 12 give "4,9,12". An
		// empty list sends an empty string.
		for( int i = 0; i < coreIdList.Count; i++ ){
			ids += coreIdList[i];
			if( i < coreIdList.Count - 1 ){
				ids += ",";
			}
		}
		query[ "usr_user_core_ids" ] = ids;
		Run( query, false, onSuccess, onError, true );
	}
}
