/*
 * Sends one guild map setting (object_cd, thip_no and mst_skin_id) for the current user. On
 * success it hands the whole response result to GuildDataManager.ParseResponceData instead of
 * updating local state from the arguments.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// ギルドマップ設定API
/// </summary>
public class NetworkAPI_GuildSettingGuildMap : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("guild/settingGuildMap");
	}

	protected override void OnSuccess( ResponseData resData )
	{
        GuildDataManager.ParseResponceData(resData.GetResult());
    }
	protected override void OnError( ResponseData resData )
	{
		base.OnError(resData);
	}

    public void Run(
        int object_cd,
        int thip_no,
        int mst_skin_id,
        Action<NetworkAPI_Base> onCallback)
    {
		Hashtable param = new Hashtable();
		param["usr_user_id"] = PlayerManager.Instance.GetMyData().UserId.ToString();
		// Numeric arguments are sent as strings, so an object_cd of 3 goes out as "3".
		param["object_cd"] = object_cd.ToString();
		param["thip_no"] = thip_no.ToString();
		param["mst_skin_id"] = mst_skin_id.ToString();
		Run(param, true, onCallback, onCallback);
    }
}
