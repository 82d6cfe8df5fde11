/*
 * Handles the buy item response by passing the whole result to the player data's update. When
 * shop_badge_count is present, it also sets the shop tab badge count from it.
 */
using System.Collections.Generic;

public class NetworkAPI_ShopBuyItem : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl( "shop/buyItem" );
	}

	protected override void OnSuccess( ResponseData resData )
	{
		Dictionary<string, object>	result = resData.GetResult();
		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().OnUpDateData( result );
		if ( result.ContainsKey ( "shop_badge_count" ) ) {
			SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetShopTabBadgeCount( DataGetter.GetDictDataIntZ( result, "shop_badge_count" ) );
		}
	}

	protected override void OnError ( ResponseData resData )
	{
		base.OnError ( resData );
	}
}
