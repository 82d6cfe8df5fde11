/*
 * Targets the purchase check endpoint. Success does nothing extra, and error handling is left
 * entirely to the base class.
 */
using UnityEngine;

/// <summary>
/// NetworkAPI_CheckPurchase：購入チェック用APIコール
/// </summary>
public class NetworkAPI_CheckPurchase : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("purchase/check");
	}
	protected override void OnSuccess(ResponseData resData)
	{
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}
}
