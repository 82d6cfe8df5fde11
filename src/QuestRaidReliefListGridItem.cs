/*
 * One row of the raid search list. Init takes an InitData: a null RaidBossList turns the row into
 * a guidance row, and otherwise the row shows the boss name, level, user name, HP text and gauge,
 * with Own or Relief chosen from the list's own-raid flag. While a boss is shown, Update
 * recomputes the remaining time each frame as the seconds from the list minus the real time since
 * Init. The status button and the tap both pass this row to their callbacks.
 */
using System;
using UnityEngine;

/// <summary>
/// レイド検索の1行：討伐対象のボス（自分の/救援）か、ボスがいないときの案内
/// </summary>
public class QuestRaidReliefListGridItem : BaseGridItem
{
	public enum eListType
	{
		None,		// 討伐対象がいない（案内）
		Own,		// 自分が見つけたボス
		Relief,		// 救援のボス
	}

	public class InitData
	{
		public InitData(string text_img, string induction_img_text, string induction_img_back, RaidBossList raid_boss_list, Action<object> callback)
		{
			m_strTextImg = text_img;
			m_strInductionImgText = induction_img_text;
			m_strInductionImgBack = induction_img_back;
			m_RaidBossList = raid_boss_list;
			m_Callback = callback;
		}
		public string			m_strTextImg			{ get; private set; }
		public string			m_strInductionImgText	{ get; private set; }
		public string			m_strInductionImgBack	{ get; private set; }
		public RaidBossList		m_RaidBossList			{ get; private set; }		// 案内のときは null
		public Action<object>	m_Callback				{ get; private set; }		// 状況ボタン
	}

	[SerializeField] private GameObject	m_rootBoss;
	[SerializeField] private GameObject	m_rootInduction;
	[SerializeField] private UILabel	m_lblRaidName;
	[SerializeField] private UILabel	m_lblRaidLv;
	[SerializeField] private UILabel	m_lblUserName;
	[SerializeField] private UILabel	m_lblHp;
	[SerializeField] private UILabel	m_lblTime;
	[SerializeField] private UISlider	m_sldHp;
	[SerializeField] private UISprite	m_sprHpBar;

	private InitData	m_InitData;
	private eListType	m_eListType;
	private float		m_fInitTime;

	public override void Init(int index, object param, bool reinit = false)
	{
		m_InitData = (InitData)param;
		RaidBossList boss = m_InitData.m_RaidBossList;
		// A null list gives None; otherwise m_isOwnRaid chooses Own or Relief.
		m_eListType = (boss == null) ? eListType.None : (boss.m_isOwnRaid ? eListType.Own : eListType.Relief);
		// The countdown is measured from this moment, so reinitialising a row restarts it against
		// the same received seconds.
		m_fInitTime = TimeManager.realtimeSinceStartup;

		m_rootInduction.SetActive(boss == null);
		m_rootBoss.SetActive(boss != null);
		if (boss == null)
		{
			return;
		}
		m_lblRaidName.text = boss.m_strRaidName;
		m_lblRaidLv.text = boss.m_nRaidLv.ToString();
		m_lblUserName.text = boss.m_strUserName;
		m_lblHp.text = QuestRaidDataManager.GetHpBarHpMaxText(boss.m_nRaidHp, boss.m_nRaidHpMax);
		m_sldHp.value = QuestRaidDataManager.GetHpGauge(boss.m_nRaidHp, boss.m_nRaidHpMax, ref m_sprHpBar);
		UpdateTime();
	}

	void Update()
	{
		if (m_InitData != null && m_InitData.m_RaidBossList != null)
		{
			UpdateTime();
		}
	}

	// 残り時間（raid_time は一覧を受け取った時の残り秒）
	private int GetRemainTime()
	{
		// For example, 3725 seconds received and 25 seconds since Init leave 3700.
		return m_InitData.m_RaidBossList.m_timeRaidEnd - (int)(TimeManager.realtimeSinceStartup - m_fInitTime);
	}

	private void UpdateTime()
	{
		int remain = Math.Max(0, GetRemainTime());
		// The clamped remainder is split into minutes and seconds, so 3700 becomes 61 and 40; past
		// the end the row shows 0 and 0.
		m_lblTime.text = QuestRaidDataManager.GetTimerText(remain / 60, remain % 60);
	}

	/// <summary>
	/// 討伐の制限時間が過ぎたか
	/// </summary>
	public bool GetEndTime()
	{
		// This uses the unclamped remainder, and a guidance row never counts as ended.
		return m_InitData.m_RaidBossList != null && GetRemainTime() <= 0;
	}

	public eListType GetListType()				{ return m_eListType; }
	public RaidBossList GetRaidBossList()		{ return m_InitData.m_RaidBossList; }

	/// <summary>
	/// 状況ボタン
	/// </summary>
	public void OnClickStatus()
	{
		if (m_InitData.m_Callback != null)
		{
			m_InitData.m_Callback(this);
		}
	}

	public override void OnTapItem()
	{
		if (tapFunc != null)
		{
			tapFunc(this);
		}
	}

	public override object GetParameter()
	{
		// Returns null for a guidance row.
		return m_InitData.m_RaidBossList;
	}
}
