/*
 * Holds one material the user owns, built either from a response dictionary or from a master
 * record alone. Both constructors copy the master's rarity into Sortable's Rarity after the data
 * is set.
 */
using System.Collections.Generic;

public class UserMaterialData : Sortable<UserMaterialData>
{
	public int m_UsrUserAccessoriesId
	{
		get;
		private set;
	}

	public int m_UsrUserId
	{
		get;
		private set;
	}

	public int m_UserMaterialCount
	{
		get;
		private set;
	}

	public MasterMaterial.MasterMaterialData m_Mastar
	{
		get;
		private set;
	}

	public UserMaterialData()
	{
	}

	public UserMaterialData(Dictionary<string, object> data)
	{
		SetMaterialData(data);
		// Rarity is read only after SetMaterialData, because m_Mastar is filled there.
		Rarity = m_Mastar.rarity;
	}

	public UserMaterialData(MasterMaterial.MasterMaterialData data)
	{
		SetMaterialData(data);
		Rarity = m_Mastar.rarity;
	}

	public void SetMaterialData(Dictionary<string, object> resData)
	{
		// The "usr_user_material_id" value is stored in m_UsrUserAccessoriesId.
		m_UsrUserAccessoriesId = DataGetter.GetDictData<int>(resData, "usr_user_material_id", false);
		m_UsrUserId = DataGetter.GetDictData<int>(resData, "usr_user_id", false);
		m_UserMaterialCount = DataGetter.GetDictData<int>(resData, "user_material_count", false);
		int dictData = DataGetter.GetDictData<int>(resData, "mst_material_id", false);
		// The master material is fetched by its id converted to a string key.
		m_Mastar = MasterBase<MasterMaterial, MasterMaterial.MasterMaterialData>.Get(dictData.ToString());
	}

	public void SetMaterialData(MasterMaterial.MasterMaterialData data)
	{
		// All user fields are reset to 0, so only m_Mastar carries data.
		m_UsrUserAccessoriesId = 0;
		m_UsrUserId = 0;
		m_UserMaterialCount = 0;
		m_Mastar = data;
	}

	public override int Sort(int result, UserMaterialData data)
	{
		return 0;
	}
}
