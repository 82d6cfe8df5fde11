/*
 * Opens the official community on Android. It asks the package manager for the community app's
 * launch intent. If one is returned, it starts a VIEW intent on the app's URI for the configured
 * category. Otherwise it opens the web page for the game top ID in the browser. Both targets carry
 * the scheme as backScheme.
 */
using UnityEngine;

public class LobiSDKManager 
{
	private static string scheme		= "okami-hime:";
	private static string gameTopId		= "YOUR_LOBI_GAME_TOP_ID";

	private static string categoryId	= "YOUR_LOBI_CATEGORY_ID";

	private static void OpenOfficialCommunity_android () 
	{
		using (var unityClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) 
		{
			using (var currentActivity = unityClass.GetStatic<AndroidJavaObject> ("currentActivity")) 
			{
				using (var pm = currentActivity.Call<AndroidJavaObject> ("getPackageManager")) 
				{
					AndroidJavaObject intent = null;
					try 
					{
						// A thrown exception is swallowed and leaves intent null, so a failed
						// lookup falls back to the web page.
						intent = pm.Call<AndroidJavaObject> ("getLaunchIntentForPackage", "com.kayac.nakamap");
					} 
					catch (System.Exception) 
					{
					}

					if (intent == null) 
					{
						Application.OpenURL ("https://web.lobi.co/game/" + gameTopId + "?backScheme=" + scheme);
					} 
					else 
					{
						// The launch intent only serves as a check that the app is installed, so
						// it is disposed and a new VIEW intent is built in its place.
						intent.Dispose ();
						using (var intentObject = new AndroidJavaObject ("android.content.Intent")) 
						{
							using (var uriClass = new AndroidJavaClass ("android.net.Uri")) 
							{
								intentObject.Call<AndroidJavaObject> ("setAction", "android.intent.action.VIEW");
								intentObject.Call<AndroidJavaObject> ("setData", uriClass.CallStatic<AndroidJavaObject> ("parse", "lobi://public_groups_tree?category=" + categoryId + "&backScheme=" + scheme));
								currentActivity.Call ("startActivity", intentObject);
							}
						}
					}
				}
			}
		}
	}


	/// <summary>
	/// 仮の公式コミュニティ誘導処理
	/// </summary>
	public static void officialCommunityHandler()
	{
		// The only path in this class is the Android one.
		OpenOfficialCommunity_android ();
	}
	

}
