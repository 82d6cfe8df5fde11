/*
 * Requests the shop list. OnSuccess stores nothing, so callers read the entries and the banner
 * afterwards through the getters, which parse the response kept in m_baseResData.
 */
using System.Collections.Generic;

public class NetworkAPI_ShopItemList : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl( "shop/shopList" );
	}

	protected override void OnSuccess( ResponseData resData )
	{
	}

	protected override void OnError ( ResponseData resData )
	{
		base.OnError ( resData );
	}

	public List<ShopListData> GetShopListData()
	{
		List<ShopListData>	retList	= new List<ShopListData>();
		// Returns an empty list on error, and shop_list is read by indexer, so it must be present.
		// Entries where IsNoahPass is true are dropped while GetOfferFlag is false. App driver
		// entries are dropped when ShopPlusBtnImg is empty.
		if ( !IsError() ) {
			Dictionary<string, object>	result = m_baseResData.GetResult();
			
			List<object> list = result[ "shop_list" ] as List<object>;
			
			foreach ( Dictionary<string, object>dict in list ) {
				var list_item = new ShopListData( dict );
				if ( list_item.IsNoahPass() &&
				         	! NoahUnity.Noah.Instance.GetOfferFlag() ) {
				}
                else {
                    if (list_item.IsAppDriver() && string.IsNullOrEmpty(list_item.ShopPlusBtnImg)) {
                        continue;
                    }
                    else {
                        retList.Add(list_item);
                    }
				}
			}
		}
		return retList;
	}

	public void GetShopBannerData( out string url, out string appLayer )
	{
		Dictionary<string, object>	result = m_baseResData.GetResult();
		
		// Both outs are null on error or when shop_banner_data is absent.
		if ( !IsError() &&
			 result.ContainsKey( "shop_banner_data" ) ) {
			Dictionary<string, object> dicBannerData = DataGetter.GetDictData<Dictionary<string, object>>( result, "shop_banner_data" );
			url		 = DataGetter.GetDictData<string>( dicBannerData, "banner_image_path" );
			appLayer = DataGetter.GetDictData<string>( dicBannerData, "banner_image_action" );
		}
		else{
			url		 = null;
			appLayer = null;
		}
	}

}
