// Stand-in for the device's app store (in-app purchase). A purchase asks the store to charge the player for a
// product; no store is reachable here, so every purchase ends unpaid (onFailed) unless a test has set
// paidForTest, in which case the store answers paid with a receipt for that product.
using System;
using UnityEngine;

public static class AppStore
{
	/// <summary>Set only by a test: the next purchases are paid.</summary>
	public static bool paidForTest = false;

	public static void Purchase( string productId, Action<string> onPaid, Action<string> onFailed )
	{
		if( !paidForTest ) {
			Debug.Log( "AppStore: purchase of " + productId + " not paid" );
			if( onFailed != null ) onFailed( "unpaid" );
			return;
		}
		string receipt = MiniJSON.Json.Serialize( new System.Collections.Generic.Dictionary<string, object> {
			{ "product_id", productId },
			{ "transaction_id", Guid.NewGuid().ToString( "N" ) },
		} );
		if( onPaid != null ) onPaid( receipt );
	}
}
