/*
 * Shows the name and remaining minutes of the boost item in effect and clears that item when its
 * time runs out. Each enable pauses the timer view, fills the labels from the player's
 * showUsingItemData, and restarts a countdown from its end time measured against server time. When
 * the countdown ends, the item is cleared and RanstarItemBoost switches to its inactive display.
 * Tapping opens a dialog with the last seconds value the timer reported.
 */
using UnityEngine;
using System;
using System.Timers;

public class ShowUsingItemInfo : MonoBehaviour {
    private MyUserData m_MyData;
    private DateTime m_EndDate;
	float m_fSecTime;

	[SerializeField]
	private UILabel m_ItemNameLbl;
	[SerializeField]
	private UILabel m_UsingLbl;
	[SerializeField]
	private UILabel m_TimeLimitLbl;

	[SerializeField]
	private TimerView m_timerView;

	[SerializeField]
	private RanstarItemBoost m_ranstarItemBoost;

	void OnEnable(){
		Init ();
	}

	void Update () {
	}

	void Init(){
		m_timerView.Pause ();

        m_MyData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		OokamiUtil.SetLabelS (m_ItemNameLbl, m_MyData.showUsingItemData.m_ItemName, UtilColor.Black);
		OokamiUtil.SetLabelSS (m_UsingLbl, string.Format(TextGetter.Get ("ShowUsingItem_Using")) , UtilColor.Yellow);

		m_EndDate = m_MyData.showUsingItemData.m_EndTime; 
		MinTimer ();
	}

	void MinTimer(){
		DateTime serverTime = NetworkAPI.GetServerTime ();
		// Measured against server time: an end time 330 seconds after server time gives sec = 330.
		float sec = (float)(m_MyData.showUsingItemData.m_EndTime - serverTime).TotalSeconds ;

		// An item already past its end time is cleared at once, and no timer starts.
		if(sec < 0){
			SingletonMonoBehaviour<PlayerManager> .Instance.GetMyData().showUsingItemData = null;
			m_ranstarItemBoost.SetRanstarBoostInfo ();
			return;
		}

		m_timerView.StartTimer (sec, 1f, delegate(TimeSpan ts)
			{
				int minutes = (int)ts.TotalMinutes;
				m_fSecTime = (float)ts.TotalSeconds;

				SetTimeLimitLabel(minutes);

			},
			delegate()
			{
				SingletonMonoBehaviour<PlayerManager> .Instance.GetMyData().showUsingItemData = null;
				m_ranstarItemBoost.SetRanstarBoostInfo ();
			},
			true
		);

		// The label is shown at once with minutes truncated, so 330 seconds gives 5; each timer
		// tick then updates it.
		SetTimeLimitLabel((int)(sec/60.0f));
	}

	private void OnClick()
	{
		OokamiSoundManager.PlaySeOk ();
		SingletonMonoBehaviour<MenuManager>.Instance.ShowUsingItemDialog(
			m_fSecTime,
			SingletonMonoBehaviour<PlayerManager> .Instance.GetMyData().showUsingItemData
			, TextGetter.Get("Dialog_Btn"), null
		);
	}
	private void SetTimeLimitLabel(int Minutes){
		OokamiUtil.SetLabelSS (m_TimeLimitLbl, string.Format(TextGetter.Get("ShowUsingItem_TimeLimitMinutes"), Minutes));
	}
}
