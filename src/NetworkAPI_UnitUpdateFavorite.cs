/*
 * Sends one unit's user unit id with the current user id to unit/updateFavorite to change its
 * favorite (lock) state. OnSuccess does nothing, and errors go to the base handler.
 */
using System.Collections;

/// <summary>
/// ユニットのお気に入りを更新する(ロックをかける)
/// </summary>
public class NetworkAPI_UnitUpdateFavorite : NetworkAPI_Base
{
	#region Public
		public int m_beforeCnt = 0;
	#endregion

	#region Public Methods

	public void Run(int uid, System.Action<NetworkAPI_Base> onSuccessCallback)
	{
		Hashtable hash = new Hashtable();
		hash["usr_user_id"] = PlayerManager.Instance.GetMyData().UserId;
		hash["usr_user_unit_id"] = uid;

		// No error callback is given, so failures are handled only by OnError, which passes them
		// to the base.
		Run(
			hash, 
			false, 
			onSuccessCallback, 
			null);
	}

	#endregion

	#region Funcions

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("unit/updateFavorite");
	}

	protected override void OnSuccess(ResponseData resData)
	{
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}
	#endregion
}
