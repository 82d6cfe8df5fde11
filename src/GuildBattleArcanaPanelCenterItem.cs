/*
 * Fills one page of up to four arcana buttons from its part of the arcana list and remembers its
 * page index. The owner can switch button effects for the whole page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アルカナパネルの1ページ（最大4つのアルカナボタン）
/// </summary>
public class GuildBattleArcanaPanelCenterItem : ICenterItem
{
	public class InitData
	{
		public InitData(List<GuildBattleArcanaList> arcana_list, Action<GuildBattleArcanaPanelButton.CallbackInfo> callback, GuildBattleUnitInfo info)
		{
			m_ArcanaList = arcana_list;
			m_Callback = callback;
			m_Info = info;
		}
		public List<GuildBattleArcanaList>						m_ArcanaList	{ get; private set; }
		public Action<GuildBattleArcanaPanelButton.CallbackInfo>	m_Callback		{ get; private set; }
		public GuildBattleUnitInfo								m_Info			{ get; private set; }	// シングルバトルのみ
	}

	[SerializeField] private GuildBattleArcanaPanelButton[] m_Buttons = new GuildBattleArcanaPanelButton[4];

	private int m_nIndex;

	protected override IEnumerator Init(int index, object param)
	{
		InitData data = (InitData)param;
		m_nIndex = index;
		// 余ったボタンは隠す
		for (int i = 0; i < m_Buttons.Length; ++i)
		{
			// A list of two shows buttons 0 and 1 and hides 2 and 3; entries beyond the button
			// count are not shown.
			bool is_use = i < data.m_ArcanaList.Count;
			m_Buttons[i].gameObject.SetActive(is_use);
			if (is_use)
			{
				m_Buttons[i].Setup(data.m_ArcanaList[i], data.m_Callback, data.m_Info);
			}
		}
		// Setup is synchronous, so the coroutine finishes on its first step.
		yield break;
	}

	public int GetIndex()
	{
		return m_nIndex;
	}

	/// <summary>
	/// 選択中のページだけボタンの状態演出を出す
	/// </summary>
	public void SetEffectEnabled(bool is_enabled)
	{
		for (int i = 0; i < m_Buttons.Length; ++i)
		{
			// Applied to every button, hidden ones included.
			m_Buttons[i].SetBtnEffectEnabledForce(is_enabled);
		}
	}
}
