/*
 * Builds and keeps the garden's gathering structures and its castle from server response
 * dictionaries. SetGardenData rebuilds a map keyed by garden code, and SetCastleData replaces the
 * single castle object; both add any levelup_count to a running total. LevelupCount and
 * IsCollectUpdate can be read once: each getter returns the stored value and resets it.
 * CheckCollectTime marks structures whose gather time has passed and raises the flag for the next
 * IsCollectUpdate read.
 */
using System;
using System.Collections.Generic;

public class UserGardenData
{
	/// <summary>
	/// Keyed by garden_cd and replaced as a whole on each SetGardenData call.
	/// </summary>
	private Dictionary<int, CollectObjectData> m_GardenObjectData;
	private CastleObjectData m_CastleData;
	/// <summary>
	/// Adds up across garden and castle parses until LevelupCount is read.
	/// </summary>
	private int m_LevelupCount;

	private bool m_IsCollectUpdate;

	public int LevelupCount
	{
		get
		{
			// Example: garden items reporting 1 and 2 plus a castle reporting 1 give 4 on the
			// first read, then 0 until new data arrives.
			int count = m_LevelupCount;
			m_LevelupCount = 0;
			return count;
		}
	}
	public bool IsCollectUpdate
	{
		get
		{
			// Reads true once after CheckCollectTime raises the flag, then false until it raises
			// it again.
			bool isUpdate = m_IsCollectUpdate;
			m_IsCollectUpdate = false;
			return isUpdate;
		}
	}

	public UserGardenData(Dictionary<string, object> data)
	{
		SetGardenData(data);
		SetCastleData(data);
	}

	/// <summary>
	/// Garden runs before castle, so one response's levelup counts add together until the count is
	/// read.
	/// </summary>
	public void UpdateGardenData(Dictionary<string, object> data)
	{
		SetGardenData(data);
		SetCastleData(data);
	}

	/// <summary>
	/// The castle object is left as it was.
	/// </summary>
	public void UpdateGardenOnlyData(Dictionary<string, object> data)
	{
		SetGardenData(data);
	}

	/// <summary>
	/// The garden map is left as it was.
	/// </summary>
	public void UpdateCastleData(Dictionary<string, object> data)
	{
		SetCastleData(data);
	}

	public void SetGardenData(Dictionary<string, object> data)
	{
		// A fresh map on each call: a structure missing from this response disappears, and objects
		// handed out earlier stay as they were.
		m_GardenObjectData = new Dictionary<int, CollectObjectData>();
		List<object> list;
		// Either key name is accepted; garden_list wins when both exist.
		if (data.ContainsKey("garden_list"))
		{
			list = DataGetter.GetDictData<List<object>>(data, "garden_list");
		}
		else
		{
			list = DataGetter.GetDictData<List<object>>(data, "garden_data");
		}
		// The foreach casts each element to Dictionary<string, object> and throws
		// InvalidCastException for any other type.
		foreach (Dictionary<string, object> item in list)
		{
			CollectObjectData co = new CollectObjectData();
			co.m_UserGardenId = DataGetter.GetDictData<int>(item, "usr_user_garden_id");
			co.m_GardenCd = DataGetter.GetDictData<int>(item, "garden_cd");
			co.m_Lv = DataGetter.GetDictData<int>(item, "garden_lv");
			co.m_TotalExp = DataGetter.GetDictData<int>(item, "garden_build");
			co.m_NeedExp = DataGetter.GetDictData<int>(item, "garden_nextlv_build");
			co.m_MaxNeedExp = DataGetter.GetDictData<int>(item, "garden_total_build");
			co.m_NextLvMessage = DataGetter.GetDictData<string>(item, "garden_nextlv_message");
			// Any nonzero value counts as max level.
			co.m_MaxLvFlag = DataGetter.GetDictData<long>(item, "garden_maxlv_flag") == 0L ? false : true;
			co.m_ItemEffectCd = DataGetter.GetDictData<int>(item, "item_effect_cd");
			co.m_ItemMessage = DataGetter.GetDictData<string>(item, "item_message");
			co.m_GatherFlag = DataGetter.GetDictData<long>(item, "gather_flag") == 0L ? false : true;
			string str = DataGetter.GetDictData<string>(item, "gather_time");
			// DateTime.Parse throws on a null or malformed string. The parse then stops with the
			// new map only partly filled.
			co.m_GatherTime = DateTime.Parse(str);

			co.m_Name = GetStructureName(co.m_GardenCd);

			// Added rather than assigned, so counts from several items and from the castle sum up.
			if (item.ContainsKey("levelup_count"))
			{
				m_LevelupCount += DataGetter.GetDictData<int>(item, "levelup_count");
			}

			// Codes other than Cafe, Farm and Factory leave m_UpperRace null.
			switch (co.m_GardenCd)
			{
				case (int)eElementName.Cafe:
					co.m_UpperRace = TextGetter.Get("GardenPowerUp_UpperRaceCafe");
					break;
				case (int)eElementName.Farm:
					co.m_UpperRace = TextGetter.Get("GardenPowerUp_UpperRaceFarm");
					break;
				case (int)eElementName.Factory:
					co.m_UpperRace = TextGetter.Get("GardenPowerUp_UpperRaceFactory");
					break;
			}

			// Starts empty; nothing in this class fills it.
			co.m_RewardItemList = new List<RewardItemData>();

			// If garden_cd repeats, the later item wins.
			if (m_GardenObjectData.ContainsKey(co.m_GardenCd))
			{
				m_GardenObjectData[co.m_GardenCd] = co;
			}
			else
			{
				m_GardenObjectData.Add(co.m_GardenCd, co);
			}
		}
	}

	public void SetCastleData(Dictionary<string, object> data)
	{
		Dictionary<string, object> castleData;
		// castle_list wins when both keys exist; each holds one dictionary, not a list.
		if (data.ContainsKey("castle_list"))
		{
			castleData = DataGetter.GetDictData<Dictionary<string, object>>(data, "castle_list");
		}
		else
		{
			castleData = DataGetter.GetDictData<Dictionary<string, object>>(data, "castle_data");
		}

		CastleObjectData co = new CastleObjectData();
		co.m_GuildName = DataGetter.GetDictData<string>(castleData, "guild_name");
		co.m_Lv = DataGetter.GetDictData<int>(castleData, "castle_lv");
		co.m_TotalExp = DataGetter.GetDictData<int>(castleData, "castle_build");
		co.m_NeedExp = DataGetter.GetDictData<int>(castleData, "castle_nextlv_build");
		co.m_MaxNeedExp = DataGetter.GetDictData<int>(castleData, "castle_total_build");
		co.m_NextLvMessage = DataGetter.GetDictData<string>(castleData, "castle_nextlv_message");
		// Read as int here, while the garden max-level flag is read as long.
		co.m_MaxLvFlag = DataGetter.GetDictData<int>(castleData, "castle_maxlv_flag") == 0 ? false : true;
		co.m_CastleHp = DataGetter.GetDictData<int>(castleData, "castle_hp");
		co.m_CastleDef = DataGetter.GetDictData<int>(castleData, "castle_def");
		co.m_CostBonus = DataGetter.GetDictData<int>(castleData, "cost_bonus");

		co.m_Name = GetStructureName((int)eElementName.Castle);

		if (castleData.ContainsKey("levelup_count"))
		{
			m_LevelupCount += DataGetter.GetDictData<int>(castleData, "levelup_count");
		}

		co.m_ContributionList = new List<GuildMemberData>();
		List<object> conList = DataGetter.GetDictData<List<object>>(castleData, "contribution_list");
		// Each contribution entry becomes a GuildMemberData, kept in response order.
		foreach (Dictionary<string, object> item in conList)
		{
			GuildMemberData cd = new GuildMemberData(item);
			co.m_ContributionList.Add(cd);
		}

		// Assigned last, so a throw above leaves the previous castle object in place.
		m_CastleData = co;
	}

	private string GetStructureName(int code)
	{
		// An unknown code returns an empty string.
		string name = string.Empty;
		switch(code)
		{
			case (int)eElementName.Cafe: name = TextGetter.Get("StructureName_Cafe"); break;
			case (int)eElementName.Farm: name = TextGetter.Get("StructureName_Farm"); break;
			case (int)eElementName.Factory: name = TextGetter.Get("StructureName_Factory"); break;
			case (int)eElementName.Castle: name = TextGetter.Get("StructureName_Castle"); break;
		}
		return name;
	}

	public CollectObjectData GetGardenObjectData(int param)
	{
		CollectObjectData name = null;
		// Only the three gathering codes are looked up; Castle and any other code return null. The
		// indexer throws KeyNotFoundException if the last response had no such structure.
		switch (param)
		{
			case (int)eElementName.Cafe:
			case (int)eElementName.Farm:
			case (int)eElementName.Factory:
				name = m_GardenObjectData[param];
				break;
		}
		return name;
	}

	public CastleObjectData GetCastleObjectData()
	{
		return m_CastleData;
	}
	public void CheckCollectTime()
	{
		foreach (KeyValuePair<int, CollectObjectData> data in m_GardenObjectData)
		{
			CollectObjectData co = data.Value;
			// Structures that are already ready are skipped, so the flag is raised only on a
			// change.
			if (co.m_GatherFlag)
			{
				continue;
			}

			// Compared with local DateTime.Now, so the parsed gather time is treated as local
			// time.
			if (co.m_GatherTime < DateTime.Now)
			{
				// The stored object is changed in place, so callers holding it from
				// GetGardenObjectData see the new flag.
				co.m_GatherFlag = true;
				m_IsCollectUpdate = true;
			}
		}
	}
	/// <summary>
	/// Values match the garden_cd codes in responses and drive the switches above.
	/// </summary>
	public enum eElementName
	{
		None = 0,
		Cafe = 1,
		Farm = 2,
		Factory = 3,
		Castle = 4,
	}
}
