/*
 * Shows quest counters in the header. UpdateParams stores a target value for each eKindQuestIcon.
 * Every frame, Update moves a float shown value toward each target and writes it to that kind's
 * label, so numbers count up instead of jumping. ChangeLayout switches between the normal and the
 * boss layout objects.
 */
using UnityEngine;

/// <summary>
/// クエスト中のヘッダー：スコア・コンボ・敵数・コイン・素材・宝箱の表示
/// </summary>
public class QuestHeader : MonoBehaviour
{
	public enum eLayout
	{
		Default,	// 通常
		Boss,		// ボス戦
	}

	public enum eKindQuestIcon
	{
		AddScore,		// スコア加算（TotalScoreに足す）
		TotalScore,		// スコア
		ComboCnt,		// コンボ数
		LivesEnemy,		// 倒した敵数
		TotalEnemys,	// 敵の総数
		TotalCoin,		// コイン
		TotalMaterials,	// 素材
		TotalTreasure,	// 宝箱
		Max,
	}

	// 秒間のカウントアップ速度（差分の割合）
	private const float COUNT_UP_RATE = 8.0f;

	[SerializeField]
	private UILabel[] m_Labels = new UILabel[(int)eKindQuestIcon.Max];	// eKindQuestIcon順（AddScoreは未使用）
	[SerializeField]
	private GameObject[] m_LayoutObjs = new GameObject[2];			// eLayout順
	[SerializeField]
	private Transform m_ParentCombo;
	[SerializeField]
	private GameObject m_ScoreCombo;
	[SerializeField]
	private UILabel m_ComboValue;
	[SerializeField]
	private UILabel m_AttackDamage;
	[SerializeField]
	private Transform m_Treasures;
	[SerializeField]
	public QuestScoreBreak m_ScoreBreak;

	private int[] m_Values = new int[(int)eKindQuestIcon.Max];		// 表示する値
	private float[] m_Shown = new float[(int)eKindQuestIcon.Max];	// 表示中の値（カウントアップ用）

	public Transform ParentCombo { get { return m_ParentCombo; } }
	public GameObject ScoreCombo { get { return m_ScoreCombo; } }
	public Vector3 TreasuresPos { get { return m_Treasures.localPosition; } }

	public Vector3 TreasuresWorldPos()
	{
		return m_Treasures.position;
	}

	/// <summary>
	/// 値の更新. AddScore adds to TotalScore. isDirect shows the value at once; otherwise the label
	/// counts up to it (pickups).
	/// </summary>
	public void UpdateParams(eKindQuestIcon kind, int value, bool isDirect)
	{
		if (kind == eKindQuestIcon.AddScore)
		{
			kind = eKindQuestIcon.TotalScore;
			// AddScore becomes an addition to the stored TotalScore target, so 500 plus 30 gives
			// 530. The AddScore slot itself stays 0, so Update never animates it.
			value += m_Values[(int)kind];
		}
		m_Values[(int)kind] = value;
		if (isDirect)
		{
			m_Shown[(int)kind] = value;
			SetLabel(kind);
		}
	}

	public void UpdateAttackDamage(int value)
	{
		m_AttackDamage.text = OokamiUtil.NumberToString1000Separator(value);
	}

	public void SetComboValue(float bonus)
	{
		m_ComboValue.text = "x" + bonus.ToString("0.0");
	}

	public void ChangeLayout(eLayout layout)
	{
		for (int i = 0; i < m_LayoutObjs.Length; i++)
		{
			// Only the object at the layout's index stays active; every other one is hidden.
			m_LayoutObjs[i].SetActive(i == (int)layout);
		}
	}

	void Update()
	{
		for (int i = 0; i < m_Values.Length; i++)
		{
			// The comparison uses the truncated shown value, so a count-up that lands a fraction
			// above the target (100.4 for 100) stops there.
			if ((int)m_Shown[i] == m_Values[i])
			{
				continue;
			}
			float diff = m_Values[i] - m_Shown[i];
			// Each frame covers a share of the remaining gap equal to 8 times deltaTime, capped at
			// the whole gap. At 60 fps a gap of 100 moves about 13.3.
			float step = diff * Mathf.Min(1.0f, COUNT_UP_RATE * Time.deltaTime);
			// 最低1ずつ進める
			m_Shown[i] = (Mathf.Abs(step) < 1.0f) ? m_Shown[i] + Mathf.Sign(diff) : m_Shown[i] + step;
			SetLabel((eKindQuestIcon)i);
		}
	}

	private void SetLabel(eKindQuestIcon kind)
	{
		UILabel label = m_Labels[(int)kind];
		if (label != null)
		{
			label.text = ((int)m_Shown[(int)kind]).ToString();
		}
	}
}
