/// <summary>
/// Holds a unit's three master ids, which only this class can set.
/// </summary>
public class DataUnitDetail
{
	//mst_unit_id
	public int mst_unit_id { get; private set; }
	//mst_ability_id
	public int mst_ability_id { get; private set; }
	//mst_leader_skill_id
	public int mst_leader_skill_id { get; private set; }
}
