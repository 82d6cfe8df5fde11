/*
 * Loads stamp groups from the "stamp" array of a JSON object; each group holds its own id-keyed
 * set of visible StampData. While groups are built, every distinct atlas resource key is recorded
 * in the static s_dicAtlasInfo, which GetRquestData later turns into download requests. onParse
 * must create that static map before any GroupData is constructed. onClear drops the map and
 * empties each group.
 */
using UnityEngine;
using MiniJSON;
using System.Collections.Generic;
using System.Linq;
//==========================================================================
// スタンプマスタ
//==========================================================================
public class MasterStamp : MasterBase<MasterStamp, MasterStamp.GroupData>
{
	/// <summary>
	/// GetSpriteId and GetAtlasId use this prefix's length to cut the leading text off a name
	/// before parsing its numeric tail.
	/// </summary>
	public static readonly string CHAT_STAMP_TAG = "guild_stamp_";

	public class StampData
	{
		public StampData(Dictionary<string, object> dic)
		{
			show_flag = 1 == DataGetter.GetDictData<int>(dic, "show_flag");
			mst_stamp_id = DataGetter.GetDictData<int>(dic, "mst_stamp_id"); // スタンプマスターのIDです
			sort_no		 = DataGetter.GetDictData<int>(dic, "sort_no");
			atlas_name	 = DataGetter.GetDictData<string>(dic, "atlas_name");  // アトラス名です。スタンプのダウンロードに使います
			sprite_name	 = DataGetter.GetDictData<string>(dic, "sprite_name"); // アトラス上の座標のスプライト名です。スタンプの描画に使います
			// Must come after atlas_name is assigned, since GetAtlasId parses atlas_name to derive
			// the resource key.
			resourceKey = ResourceAtlas.MakeGuildStampUKey(GetAtlasId());
		}

		// プロパティ
		public bool show_flag {get;private set;}
		public int mst_stamp_id {get;private set;}
		public int sort_no {get;private set;}
		public ulong resourceKey{get;private set;}
		public string atlas_name {get;private set;}
		public string sprite_name {get;private set;}
		
		/// <summary>
		/// Drops as many leading characters as CHAT_STAMP_TAG has, without checking that they match
		/// it, and parses the rest as uint; e.g. "guild_stamp_7" yields 7. A name shorter than the
		/// tag, or one with a non-numeric tail, throws.
		/// </summary>
		public uint GetSpriteId()
		{
			int head_len = MasterStamp.CHAT_STAMP_TAG.Length;
			return uint.Parse(sprite_name.Substring(head_len, sprite_name.Length - head_len));
		}
		
		public uint GetAtlasId()
		{
			int head_len = MasterStamp.CHAT_STAMP_TAG.Length;
			return uint.Parse(atlas_name.Substring(head_len, atlas_name.Length - head_len));
		}
	}

	public class GroupData
	{
		/// <summary>
		/// Builds a StampData for each entry in stamp_list and sorts them by ascending sort_no.
		/// List.Sort is unstable, so entries with equal sort_no have no fixed order. Only stamps
		/// with show_flag set are kept. Each kept stamp is added by mst_stamp_id, which throws on a
		/// repeated id. Its atlas is registered in the static map only the first time its
		/// resourceKey appears.
		/// </summary>
		public GroupData(Dictionary<string, object> dic)
		{
			this.mst_stamp_group_id = DataGetter.GetDictData<int>(dic, "mst_stamp_group_id"); // スタンプグループのIDです
			this.atlas_name = DataGetter.GetDictData<string>(dic, "atlas_name");  // アトラス名です。スタンプのダウンロードに使います
			this.sprite_name = DataGetter.GetDictData<string>(dic, "sprite_name"); // アトラス上の座標のスプライト名です。スタンプの描画に使います
			this.m_Dic = new Dictionary<int, StampData>();

			List<object> data_list = dic["stamp_list"] as List<object>;
			List<StampData> tmp_data_list = new List<StampData>();
			for(int ii = 0; ii < data_list.Count; ++ii)
			{
				tmp_data_list.Add(new StampData(data_list[ii] as Dictionary<string, object>));
			}
			tmp_data_list.Sort((StampData a, StampData b) =>
			{
				return a.sort_no - b.sort_no;
			});

			for(int ii = 0; ii < tmp_data_list.Count; ++ii)
			{
				StampData data = tmp_data_list[ii]; 
				if(data.show_flag == false)
				{
					continue;
				}
				m_Dic.Add(data.mst_stamp_id, data);
				if(s_dicAtlasInfo.ContainsKey(data.resourceKey) == false)
				{
					s_dicAtlasInfo.Add(data.resourceKey, data.atlas_name);
				}
			}
		}

		// プロパティ
		public int mst_stamp_group_id {get;private set;}
		public string atlas_name {get;private set;}
		public string sprite_name {get;private set;}

		// メソッド
		public void Clear()
		{
			if(m_Dic != null)
			{
				m_Dic.Clear();
				m_Dic = null;
			}
		}

		/// <summary>
		/// Returns null rather than throwing when key is not a visible stamp of this group.
		/// </summary>
		public StampData Get(int key)
		{
			StampData ret;
			if(!m_Dic.TryGetValue(key, out ret))
			{
				return null;
			}
			return ret;
		}

		public int GetCount()
		{
			return m_Dic.Count;
		}

		public StampData[] ToArray()
		{
			return m_Dic.Values.ToArray();
		}

		// フィールド
		Dictionary<int, StampData> m_Dic;
	}

	public MasterStamp() {}

	protected override string makeFullPath(string fileName)
	{

		return OokamiPathMaker.GetMasterDataPath() + fileName;
	}

	/// <summary>
	/// Discards the shared atlas map first, then empties each group's stamp map.
	/// </summary>
	protected override void onClear()
	{
		if(s_dicAtlasInfo != null)
		{
			s_dicAtlasInfo.Clear();
			s_dicAtlasInfo = null;
		}
		GroupData[] datas = ToArray();
		if(datas != null)
		{
			for(int ii = 0; ii < datas.Length; ++ii)
			{
				datas[ii].Clear();
			}
		}
	}
	
	protected override bool onParse(string json)
	{
		// Recreated before any GroupData is built, because the GroupData constructor writes atlas
		// entries into it.
		s_dicAtlasInfo = new Dictionary<ulong, string>();
		Dictionary<string, object> data_list = Json.Deserialize(json) as Dictionary<string, object>;


		List<object> jlist = data_list["stamp"] as List<object>;
		for(int ii = 0; ii < jlist.Count; ++ii)
		{			
			Dictionary<string, object> data = jlist[ii] as Dictionary<string, object>;
			GroupData stamp = new GroupData(data);
			
			m_Dic.Add(stamp.mst_stamp_group_id.ToString(), stamp);
		}

		return true;
	}

	/// <summary>
	/// Returns null if no parse has run or after onClear. Otherwise returns one request per
	/// distinct atlas resource key gathered during parsing.
	/// </summary>
	public static List<ResourceRequestData> GetRquestData()
	{
		if(s_dicAtlasInfo == null)
		{
			return null;
		}
		
		List<ResourceRequestData> ret = new List<ResourceRequestData>();
		foreach(KeyValuePair<ulong, string> pair in s_dicAtlasInfo)
		{
			ret.Add(ResourceAtlas.MakeGuildStampRequestData(pair.Key, pair.Value));
		}
		
		return ret;
	}
	
	private static Dictionary<ulong, string> s_dicAtlasInfo;
}
