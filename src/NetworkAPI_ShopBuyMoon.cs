/*
 * Handles the purchase/buyMoon reply: on success it stores the user's moon total and the amount
 * added, exposes them through read-only properties, and updates the shop tab badge count.
 */
using System.Collections.Generic;

public class NetworkAPI_ShopBuyMoon : NetworkAPI_Base
{
	private int m_UserMoon;
	
	private int m_AddMoon;

    //=================================================
    // 抽象関数実装
    //=================================================
    protected override string GetURL()
    {
		return SystemManager.GetApiUrl("purchase/buyMoon");
    }

    protected override void OnSuccess(ResponseData resData)
    {
        Dictionary<string, object> dict = resData.GetResult();

		
		m_UserMoon = DataGetter.GetDictData<int>(dict, "user_moon", false);
		m_AddMoon = DataGetter.GetDictData<int>(dict, "add_moon", false);
		
		// ショップのタブバッジ用は必ず行う
		if(dict.ContainsKey("shop_badge_count"))
		{
			// The badge count is set only when the reply has this key, so a reply without it
			// leaves the current count unchanged.
			PlayerManager.Instance.GetMyData().SetShopTabBadgeCount( DataGetter.GetDictDataIntZ(dict, "shop_badge_count") );
		}

    }

    protected override void OnError(ResponseData resData)
    {
        base.OnError(resData);
    }
	
	/// <summary>
	/// Both values stay zero until a successful reply has been handled.
	/// </summary>
	public int UserMoon{get{ return m_UserMoon;}}
	public int AddMoon{get{ return m_AddMoon;}}
}
