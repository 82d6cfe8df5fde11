/*
 * Asks the server to change a guild member's job. Run records the requested job code and sends the
 * caller's user id, the target user id and the job code as strings. On success the result is
 * passed to GuildDataManager so local guild data reflects the change.
 */
using System.Collections;

public class NetworkAPI_GuildChangeJob : NetworkAPI_Base
{
	public int m_nSendJobCd { get; private set; }

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("guild/changeJob");
	}

	protected override void OnSuccess(ResponseData resData)
	{
		GuildDataManager.ParseResponceData(resData.GetResult());
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}

	/// <summary>
	/// 変更要求
	/// </summary>
	/// <param name="target_usr_user_id"></param>
	/// <param name="guild_job_cd"></param>
	/// <param name="onCallback"></param>
	public void Run(int target_usr_user_id, int guild_job_cd, System.Action<NetworkAPI_Base> onCallback)
	{
		m_nSendJobCd = guild_job_cd;

		Hashtable param = new Hashtable();
		param["usr_user_id"] = PlayerManager.Instance.GetMyData().UserId.ToString();
		param["target_usr_user_id"] = target_usr_user_id.ToString();
		param["guild_job_cd"] = guild_job_cd.ToString();

		// One callback is passed for both success and error, so the caller must check the outcome
		// itself.
		Run(param, true, onCallback, onCallback);
	}
}
