/*
 * Requests the moon shop list. GetMoonShopDataList later turns each entry of moon_shop_list in the
 * stored response into MoonShopData and gives an empty list on error.
 */
using System.Collections.Generic;

public class NetworkAPI_ShopMoonList : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl( "purchase/moonShopList" );
	}

	protected override void OnSuccess( ResponseData resData )
	{
	}

	protected override void OnError ( ResponseData resData )
	{
		base.OnError ( resData );
	}

	public List<MoonShopData> GetMoonShopDataList()
	{
		List<MoonShopData> retList = new List<MoonShopData>();
		if ( !IsError() ) {
			Dictionary<string, object>	result = m_baseResData.GetResult();

			List<object> list = result[ "moon_shop_list" ] as List<object>;
			
			foreach ( Dictionary<string, object>dict in list ) {
				retList.Add( new MoonShopData(dict) );
			}
		}
		return retList;
	}
}
