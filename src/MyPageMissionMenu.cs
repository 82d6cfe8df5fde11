/*
 * Mission screen that loads every period's missions before it opens, shows one period at a time
 * and claims rewards on tap. PreActions fills m_MissionList, and OnEnable draws the current
 * period; the period buttons change m_MissionCd and redraw. Tapping a cleared, unclaimed mission
 * sends a receive request. On success, only that period's list is replaced with the server's reply
 * before redrawing.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ミッション画面（マイページのメニュー）。
/// ミッション一覧（デイリー・ウィークリー・マンスリー・イベント）を取得し、選んだ期間のミッションを並べる。
/// 達成済みで未受領のミッションをタップすると報酬を受け取る。
/// </summary>
public class MyPageMissionMenu : OokamiBaseMenu
{
	/// <summary>ミッションの期間（ミッション一覧の並び順）</summary>
	private enum eMissionCd
	{
		Daily = 0,
		Weekly,
		Monthly,
		Event,
	}

	/// <summary>
	/// The outer index is the eMissionCd value, so Daily is entry 0 and Event is entry 3. The enum
	/// order must match the order of the lists.
	/// </summary>
	private List<List<UserMissionData>> m_MissionList = new List<List<UserMissionData>>();	//!< 期間ごとのミッション
	private eMissionCd m_MissionCd = eMissionCd.Daily;										//!< 表示中の期間

	void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.MyPageMissionMenu);
		m_PreLoadList.Add(m_ScreenNo);
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		SetupTitleBar(OnClickReturn);
		CreateMissionList();
	}

	/// <summary>
	/// 遷移前にミッション一覧を取得する
	/// </summary>
	protected override void PreActions()
	{
		NetworkAPI_MissionList api = new NetworkAPI_MissionList();
		api.Run((result) =>
		{
			m_MissionList = api.GetUserMissionData();
			m_PreActionCallback(!api.IsError());
		});
	}

	public override string GetTitleBarText()
	{
		return TextGetter.Get("BiginerMission_Title_Side_NormalMission");
	}

	public void OnClickReturn()
	{
		OokamiSoundManager.PlaySeCancel();
		ScreenTransitions(SceneManager.eScreenState.MyPageMenu);
	}

	#region 期間の切り替え
	public void OnClickDaily()		{ ChangeMissionCd(eMissionCd.Daily); }
	public void OnClickWeekly()		{ ChangeMissionCd(eMissionCd.Weekly); }
	public void OnClickMonthly()	{ ChangeMissionCd(eMissionCd.Monthly); }
	public void OnClickEvent()		{ ChangeMissionCd(eMissionCd.Event); }

	private void ChangeMissionCd(eMissionCd cd)
	{
		OokamiSoundManager.PlaySeOk();
		m_MissionCd = cd;
		CreateMissionList();
	}
	#endregion

	// 表示中の期間のミッションを並べる（達成済み未受領 > 未達成 > 受領済み、表示順の降順）
	private void CreateMissionList()
	{
		// If fewer lists arrived than the chosen period needs (for example 2 lists while Monthly,
		// 2, is selected), nothing is redrawn and the old rows stay.
		if ((int)m_MissionCd >= m_MissionList.Count) return;
		List<UserMissionData> list = m_MissionList[(int)m_MissionCd];
		// Sorts the stored list in place, so the order is kept for later redraws.
		list.Sort((a, b) => a.Sort(0, b));
		CreateList(list, 1, OnTapMission);
	}

	// ミッションをタップ：達成済みで未受領なら報酬を受け取る
	private void OnTapMission(object param)
	{
		MissionListItem item = (MissionListItem)param;
		UserMissionData data = (UserMissionData)item.GetParameter();
		if (data.m_MissionStatus != (int)UserMissionData.eMissionStatus.ClearAndNonReceive) return;

		item.OnAccept();
		NetworkAPI_MissionReceiveReward api = new NetworkAPI_MissionReceiveReward();
		api.Run(data.m_UserMissionId, (int)m_MissionCd, false, (result) =>
		{
			if (api.IsError()) return;
			m_MissionList[(int)m_MissionCd] = api.GetUserMissionData((int)m_MissionCd);
			CreateMissionList();
		});
	}
}
