/*
 * Wraps one world entry from server data: the world id and master record, the areas that have
 * master data, optional message and banner fields, and a clear status code. HasNew, IsClear and
 * IsComplete each test one value of that code, so at most one of them is true.
 */
using System.Collections.Generic;

/// <summary>
/// World data built from one entry of the server's world_list: the world master, its areas, the
/// notice message, the banner and the clear state.
/// </summary>
public class QuestWorldData
{
	// このワールドにあるエリアのリスト
	public List<QuestAreaData> m_areaList;
	// 新着 = 1、クリア = 2、完全クリア = 3
	private int m_nWorldClearStatusCd;

	public QuestWorldData(Dictionary<string, object> data)
	{
		MstWorldId = DataGetter.GetDictData<int>(data, "mst_world_id", false);
		// Looks up the master by the string form of the id, for example 12 becomes "12".
		MasterData = MasterWorld.Get(MstWorldId.ToString());

		m_areaList = new List<QuestAreaData>();
		// Without "area_list" the list stays empty rather than null.
		if (data.ContainsKey("area_list"))
		{
			foreach (Dictionary<string, object> eachArea in data["area_list"] as List<object>)
			{
				QuestAreaData area = new QuestAreaData(eachArea);
				// マスターデータの無いエリアは入れない
				if (area.MasterData != null)
				{
					m_areaList.Add(area);
				}
			}
		}

		// Each optional key that is absent leaves its property null.
		if (data.ContainsKey("message"))
		{
			Message = DataGetter.GetDictData<string>(data, "message", false);
		}
		if (data.ContainsKey("banner_image_path"))
		{
			BannerImagePath = DataGetter.GetDictData<string>(data, "banner_image_path", false);
		}
		if (data.ContainsKey("banner_image_action"))
		{
			BannerImageAction = DataGetter.GetDictData<string>(data, "banner_image_action", false);
		}
		// A missing status gives 0, for which all three status checks return false.
		m_nWorldClearStatusCd = data.ContainsKey("world_clear_status_cd") ? DataGetter.GetDictDataIntZ(data, "world_clear_status_cd") : 0;
	}

	public int MstWorldId { get; private set; }
	public MasterWorld.MasterWorldData MasterData { get; private set; }
	// 開催中のイベントのメッセージ
	public string Message { get; private set; }
	public string BannerImagePath { get; private set; }
	public string BannerImageAction { get; private set; }

	public bool HasNew()
	{
		return m_nWorldClearStatusCd == 1;
	}

	public bool IsClear()
	{
		return m_nWorldClearStatusCd == 2;
	}

	public bool IsComplete()
	{
		return m_nWorldClearStatusCd == 3;
	}
}
