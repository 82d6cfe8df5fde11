/*
 * Sends the guild's three arcana unit lists to the server and, once the request succeeds, writes
 * the same lists into GuildDataManager. Run stores the caller's arrays in fields before sending,
 * so OnSuccess applies them without reading anything from the response. Each list is added to the
 * request as CSV only when it is non-null and non-empty.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// ギルドアルカナ設定API
/// </summary>
public class NetworkAPI_GuildSettingArcana : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("guild/settingArcana");
	}

	/// <summary>
	/// References to the arrays given to the latest Run. OnSuccess applies them as they stand, even
	/// null or empty ones that Run left out of the request.
	/// </summary>
	int[] m_lSetArcanaUnitIds;
	int[] m_lSetRegularArcanaUnitIds;
	int[] m_lSetSupportArcanaUnitIds;

	protected override void OnSuccess( ResponseData resData )
	{
		// A response flagged as an error leaves the guild settings held in GuildDataManager
		// unchanged.
		if (IsError()) return;

		GuildDataManager.UpdateSettingArcanaUnitIds(m_lSetArcanaUnitIds);
		GuildDataManager.UpdateSettingRegularArcanaUnitIds(m_lSetRegularArcanaUnitIds);
		GuildDataManager.UpdateSettingSupportArcanaUnitIds(m_lSetSupportArcanaUnitIds);
	}
	protected override void OnError( ResponseData resData )
	{
		base.OnError(resData);
	}

	public void Run(
		int[] set_arcana_unit_ids,
		int[] set_regular_arcana_unit_ids,
		int[] set_support_arcana_unit_ids,
		Action<NetworkAPI_Base> onCallback)
	{
		Hashtable param = new Hashtable();
		param["usr_user_id"] = PlayerManager.Instance.GetMyData().UserId.ToString();

		m_lSetArcanaUnitIds = set_arcana_unit_ids;
		m_lSetRegularArcanaUnitIds = set_regular_arcana_unit_ids;
		m_lSetSupportArcanaUnitIds = set_support_arcana_unit_ids;

		if (set_arcana_unit_ids != null && set_arcana_unit_ids.Length > 0)
		{
			param["set_arcana_unit_ids"] = Util.IntArrayToCsv(set_arcana_unit_ids);
		}
		if (set_regular_arcana_unit_ids != null && set_regular_arcana_unit_ids.Length > 0)
		{
			// The regular list is sent under the key set_front_arcana_unit_ids.
			param["set_front_arcana_unit_ids"] = Util.IntArrayToCsv(set_regular_arcana_unit_ids);
		}
		if (set_support_arcana_unit_ids != null && set_support_arcana_unit_ids.Length > 0)
		{
			param["set_support_arcana_unit_ids"] = Util.IntArrayToCsv(set_support_arcana_unit_ids);
		}

		// The same callback is passed for success and failure, so the caller must check the result
		// itself.
		Run(param, true, onCallback, onCallback);
	}
}
