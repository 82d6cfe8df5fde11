/*
 * Wraps one owned accessory built from a response dictionary. SetEquipData reads the ids and the
 * equip flag and looks up the master record by id. The constructor then copies that record's
 * rarity into the sortable base.
 */
using System.Collections.Generic;

public class UserAccessoryData : Sortable<UserAccessoryData>
{
	public int m_UsrUserEquipId { get; private set; }
	public int m_UsrUserId { get; private set; }
	public bool m_IsEquip { get; private set; }

	public MasterAccessory.MasterAccessoryData m_Mastar { get; private set; }

	public UserAccessoryData()
	{
	}

	public UserAccessoryData(Dictionary<string, object> data)
	{
		SetEquipData(data);
		// Needs m_Mastar set by SetEquipData; if it is null this throws NullReferenceException.
		this.Rarity = m_Mastar.rarity;
	}

	public void SetEquipData(Dictionary<string, object> resData)
	{
		// The ids arrive as long and are narrowed to int.
		m_UsrUserEquipId = (int)DataGetter.GetDictData<long>(resData, "usr_user_accessory_id");
		m_UsrUserId = (int)DataGetter.GetDictData<long>(resData, "usr_user_id");
		int masterId = (int)DataGetter.GetDictData<long>(resData, "mst_accessory_id");
		// Only a value of exactly 1 counts as equipped.
		m_IsEquip = DataGetter.GetDictData<int>(resData, "equip_flag") == 1 ? true : false;
        m_Mastar = MasterAccessory.Get(masterId.ToString());
	}
    /// <summary>
    /// Ignores both arguments and returns 0 for every pair.
    /// </summary>
    public override int Sort(int result, UserAccessoryData data)
    {
	    return 0;
    }
}
