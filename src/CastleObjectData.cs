/*
 * Holds a castle's guild name, hit points, defence, cost bonus and contributor list, on top of the
 * shared level fields.
 */
using System.Collections.Generic;

public class CastleObjectData : GardenObjectData
{
	public int m_GardenCd;
	public int m_UserGardenId;

	public string m_GuildName;
	public int m_CastleHp;
	public int m_CastleDef;
	public int m_CostBonus;
	public List<GuildMemberData> m_ContributionList;
}
