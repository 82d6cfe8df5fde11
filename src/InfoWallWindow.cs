using UnityEngine;

/// <summary>
/// クエスト中にリーダー・城壁ユニットをタップした時の情報ウィンドウ
/// </summary>
public class InfoWallWindow : MonoBehaviour
{
	[SerializeField]
	private UILabel m_Name;
	[SerializeField]
	private UILabel m_Level;
	[SerializeField]
	private UILabel m_Hp;

	/// <summary>
	/// 表示. number is 0 for the leader and wall number + 1 for a wall.
	/// </summary>
	public void Setup(int number, UnitBase unit)
	{
		m_Name.text = unit.UnitData.Data.UnitName;
		m_Level.text = "Lv." + unit.UnitData.Data.Level;
		// HpRest is the damage taken.
		int hp = (int)unit.GetHp();
		m_Hp.text = Mathf.Max(0, hp - unit.HpRest) + "/" + hp;
	}
}
