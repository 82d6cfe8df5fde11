/*
 * Holds a fixed table of four shot types keyed by the strings "1" to "4", filled once by the
 * static constructor. Get returns the entry, or null for an unknown key, and GetCount reports the
 * table size.
 */
using System.Collections.Generic;

public class MasterBulletType
{
	public class MasterBulletTypeData
	{
		public int cd { get; private set; }

		public string name { get; private set; }

		public string spriteName { get; private set; }

		public MasterBulletTypeData(int cd, string spriteName)
		{
			this.cd = cd;
			name = TextGetter.Get("ShotType_" + cd);
			// For example, the code "strike" becomes "unit_icon_strike01".
			this.spriteName = "unit_icon_" + spriteName + "01";
		}
	}

	private static Dictionary<string, MasterBulletTypeData> m_Dic = new Dictionary<string, MasterBulletTypeData>();

	public static MasterBulletTypeData Get(string id)
	{
		if (!m_Dic.ContainsKey(id))
		{
			return null;
		}
		return m_Dic[id];
	}

	public static int GetCount()
	{
		return m_Dic.Count;
	}

	static MasterBulletType()
	{
		m_Dic.Add("1", new MasterBulletTypeData(1, "strike"));
		m_Dic.Add("2", new MasterBulletTypeData(2, "technical"));
		m_Dic.Add("3", new MasterBulletTypeData(3, "range"));
		m_Dic.Add("4", new MasterBulletTypeData(4, "heal"));
	}

	public MasterBulletType()
	{
	}
}
