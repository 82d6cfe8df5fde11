using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ベルゼ設定
/// </summary>
public class NuboboData
{
	/// <summary>
	/// ベルゼID
	/// </summary>
	public int m_nuboboId;

	/// <summary>
	/// 大きさ
	/// </summary>
	public Vector3 m_scale = Vector3.one;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="nuboboData"></param>
	public NuboboData(Dictionary<string, object> nuboboData)
	{
		// Scale is read as whole numbers, so a value of 2 gives a scale of (2,2,2) with no
		// fractional sizes possible.
		m_nuboboId = DataGetter.GetDictData<int>(nuboboData, "enemy_id");
		int scaleX = DataGetter.GetDictData<int>(nuboboData, "scale_x");
		int scaleY = DataGetter.GetDictData<int>(nuboboData, "scale_y");
		int scaleZ = DataGetter.GetDictData<int>(nuboboData, "scale_z");
		// Missing scale keys would yield whatever GetDictData returns for int, possibly a zero
		// scale.
		m_scale = new Vector3(scaleX, scaleY, scaleZ);
	}
}
