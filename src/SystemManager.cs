/*
 * Builds server addresses by appending an API or page path to fixed base URLs, with separate bases
 * for regular, battle, web page and download requests; Mode always reports Product.
 */
using UnityEngine;

public static class SystemManager
{

	public static OokamiConst.eSystemMode Mode
	{
		get { return OokamiConst.eSystemMode.Product; }
	}

	public static string ApiURL
	{
		get { return OokamiConst.URL_BASE; }
	}

	public static string ApiBattleURL
	{
		get { return OokamiConst.BATTLE_URL_BASE; }
	}

	public static string WebPageURL
	{
		get { return OokamiConst.WEB_URL_BASE; }
	}

	public static string ApiDownloadURL
	{
		get { return OokamiConst.URL_DOWNLOAD; }
	}

	/// <summary>
	/// No separator is inserted, so the base or api must supply the slash.
	/// </summary>
	public static string GetApiUrl( string api )
	{

		return ApiURL + api;
	}

	public static string GetApiUrlBattle( string api )
	{

		return ApiBattleURL + api;
	}

	public static string GetWebPageUrl( string page )
	{

		return WebPageURL + page;
	}

	// ゲームデータ用
	public static string GetDownloadApiUrl( string api )
	{

		return ApiDownloadURL + api;
	}
}
