/*
 * Holds one gathering structure's item effect, gather flag and time, reward list and race text, on
 * top of the shared level fields.
 */
using System;
using System.Collections.Generic;

public class CollectObjectData : GardenObjectData
{
	public int m_GardenCd;
	public int m_UserGardenId;

	public int m_ItemEffectCd;
	public string m_ItemMessage;
	public bool m_GatherFlag;
	public DateTime m_GatherTime;
	public List<RewardItemData> m_RewardItemList;

	public string m_UpperRace;
}
