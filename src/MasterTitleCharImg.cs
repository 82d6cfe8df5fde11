/*
 * Loads entries made of a unit class id, an x/y position, a direction code, a depth and a wait
 * time from a JSON array. Each entry is keyed by its 1-based position in the array rather than by
 * any id.
 */
using UnityEngine;
using MiniJSON;
using System.Collections.Generic;

public class MasterTitleCharImg : MasterBase<MasterTitleCharImg, MasterTitleCharImg.MasterTitleCharImgData>
{
	public class MasterTitleCharImgData
	{
		public MasterTitleCharImgData( int n_UnitClassId, float pos_x, float pos_y, int nDirectionCd, int nDepth, float fWaitTimeSeconds )
		{
			m_nUnitClassId = n_UnitClassId;
			m_fPosX = pos_x;
			m_fPosY = pos_y;
			m_nDirectionCd = nDirectionCd;
			m_nDepth = nDepth;
			m_fWaitTimeSeconds = fWaitTimeSeconds;
		}

		public int m_nUnitClassId { get; private set; }
		public float m_fPosX { get; private set; }
		public float m_fPosY { get; private set; }
		public int m_nDirectionCd { get; private set; }
		public int m_nDepth {get; private set; }
		public float m_fWaitTimeSeconds {get; private set; }

		/// <summary>
		/// Integer fields go through DataGetter.GetDictDataIntZ, while the floats use
		/// GetDictData&lt;float&gt;. The JSON keys differ from the m_-prefixed property names.
		/// </summary>
		public static MasterTitleCharImgData GenerateMasterTitleCharImgData(Dictionary<string, object> dic)
		{
			return new MasterTitleCharImgData(
				DataGetter.GetDictDataIntZ(dic, "unit_class_id"),
				DataGetter.GetDictData<float>(dic, "pos_x"),
				DataGetter.GetDictData<float>(dic, "pos_y"),
				DataGetter.GetDictDataIntZ(dic, "direction_cd"),
				DataGetter.GetDictDataIntZ(dic, "depth"),
				DataGetter.GetDictData<float>(dic, "wait_time_seconds")
			);
		}
	}

	public MasterTitleCharImg() {}

	protected override string makeFullPath(string fileName)
	{
		return OokamiPathMaker.GetMasterDataPath() + fileName;
	}
	
	protected override bool onParse(string json)
	{
		List<object> jlist = Json.Deserialize(json) as List<object>;

		for(int i = 0; i < jlist.Count; ++i)
		{			
			Dictionary<string, object> data = jlist [i] as Dictionary<string, object>;
			MasterTitleCharImgData titleCharImageData = MasterTitleCharImgData.GenerateMasterTitleCharImgData (data);
			
			// Keys are array positions starting at 1, so the first element is "1" and the third is
			// "3"; reordering the JSON changes every key.
			m_Dic.Add( (i+1).ToString() , titleCharImageData);
		}
		
		return true;
	}

}
