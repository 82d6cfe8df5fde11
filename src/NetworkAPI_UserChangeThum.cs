/*
 * Sends the player's user id and a chosen mst_unit_id to the user/changeThum endpoint. OnSuccess
 * ignores the reply.
 */
using System.Collections;

public class NetworkAPI_UserChangeThum : NetworkAPI_Base
{
	public NetworkAPI_UserChangeThum(){}

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("user/changeThum");
	}
	
	protected override void OnSuccess(ResponseData resData)
	{
		
	}
	
    protected override void OnError(ResponseData resData)
    {
        base.OnError( resData );
    }

	/// <summary>
	/// onCallback is registered for both outcomes, so it must itself tell success from failure.
	/// </summary>
	public void Run(int mst_unit_id , System.Action<NetworkAPI_Base> onCallback)
	{
		Hashtable hash = new Hashtable();
		
		//----------------------------
		// パラメータセット
		//----------------------------
		hash["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
		hash["mst_unit_id"] = mst_unit_id;
		
		// 通信開始
		Run(hash, false, onCallback, onCallback);
	}
}
