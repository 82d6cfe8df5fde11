/*
 * Runs the result screen that shows quest experience being added to each unit of the current
 * party. Init runs on every enable: it reads "ResultData" and fills the leader and wall slots with
 * icons, gauges, level labels and next-exp labels. Once the screen has come in, the UpdateLabel
 * component counts from 0 to m_unitExp over 1.5 seconds and feeds each value to every occupied
 * gauge and to the total label. OnEndUpdate settles the gauges, stops the count sound and plays
 * the level-up sound. Update turns on the next button after UpdateLabel is disabled; a tap before
 * that shortens the count, and a tap after it routes through QuestResultTransition.
 */
using UnityEngine;

[RequireComponent(typeof(UpdateLabel))]
public class QuestResultUnitExpMenu : OokamiBaseMenu {

	#region EnumStruct
	private enum eState
	{
		Running,
		Skip,
		Finish
	}
	#endregion
	
	#region Variable
	private const float EXP_UPDATE_DURATION = 1.5f;
	
	[SerializeField]
	private UnitListGridItem[]	m_icons;
	[SerializeField]
	private UserGetExpGauge[]    m_gauges;
	[SerializeField]
	private UILabel[]            m_levels;
	[SerializeField]
	private UILabel[]            m_exps;
	[SerializeField]
	private UILabel              m_totalExpLabel;
	[SerializeField]
	private GameObject			 m_Btn;

	/// <summary>
	/// Slot 0 holds the leader and slot i holds wall unit i-1, hence one more entry than the wall
	/// length.
	/// </summary>
	private UserUnitListData[] m_unitArray = new UserUnitListData[(int)OokamiConst.CNT_PARTY_WALL_LENGTH + 1];
	
	private QuestResultData m_data;
	private UpdateLabel m_updateLabel;
	private UserParty m_party;
	private bool m_isFinish;
	private bool m_animationRunning;
	private bool m_enableGoToNext;
	private bool m_isPlayLevelUpSe;
	private HANDLE   m_countUpSe;

	#endregion

	#region MonoBehaviour
	private void Awake() {
		m_updateLabel = GetComponent<UpdateLabel>();
		
		SetInfoMySelf();
		SetPreLoadList();
	}
	
	private void Update() {
		// Checked every frame. Once OnEndUpdate has disabled UpdateLabel, the button and the next
		// tap stay enabled.
		if (!m_animationRunning && !m_updateLabel.enabled) {
			m_Btn.SetActive(true);
			m_enableGoToNext = true;
		}

		// The count sound stops only when every gauge in m_gauges reports isFinish; any unfinished
		// gauge returns early.
		for (int i = 0, max = m_gauges.Length; max > i; ++i) {
			if (!m_gauges[i].isFinish) {
				return;
			}
		}

		StopCountUpSe();
	}
	
	private void OnEnable() {
		Init();
	}
	#endregion
	
	#region Function
	private void Init() {
		object result = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData( "ResultData", true );
		m_data = result as QuestResultData;
		
		MyUserData userData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		
		m_party = userData.GetPartyFormNo( userData.CurrentDeckNo );
		
		for ( int i = 0; i < m_icons.Length; i++ ) {
			if ( i == 0 ) {
				m_unitArray[i] = m_party.GetLeaderUnit();
			}
			else {
				m_unitArray[i] = m_party.GetWallUnitArray()[i - 1];
			}

			// An empty slot hides only its gauge; the icon and the labels for that slot are not
			// touched.
			if ( m_unitArray[i] == null ) {
				m_gauges[i].gameObject.SetActive(false);
			}
			else {
				m_icons[i].Init(0, m_unitArray[i]);
				
				// Every gauge receives the same total exp, because the whole quest reward is
				// applied to each unit.
				m_gauges[i].Init( m_unitArray[i], m_data.m_unitExp );
				
				OokamiUtil.SetLabelS(m_levels[i], OokamiUtil.GetLimitOverText( m_unitArray[i].LimitLevel, m_unitArray[i].Level, UtilColor.Green ) + "/" + m_unitArray[i].LimitLevel );
				OokamiUtil.SetLabelS(m_exps[i], m_unitArray[i].GetNextExp().ToString() );
			}
		}
	}

	private void LevelUpSe() {
		// The flag is only ever set, so the level-up sound plays at most once while this component
		// lives.
		if (m_isPlayLevelUpSe) return;

		m_isPlayLevelUpSe = true;
		OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Powerup_Levelup);
	}

	private void PlayCountUpSe() {
		// A new count sound starts only when the previous handle has stopped, which avoids
		// overlapping loops.
		if (!OokamiSoundManager.IsPlayingSe(m_countUpSe)) {
			m_countUpSe = OokamiSoundManager.PlaySe(eSeId.Quest_Score_Count);
		}
	}

	private void StopCountUpSe() {
		if (OokamiSoundManager.IsPlayingSe(m_countUpSe)) {
			// This removes all sound effects, not just the count sound.
			OokamiSoundManager.AllRemoveSe();
		}
	}

	#endregion
	
	#region Callback
	public void OnClickDisplay() {
		if (!m_enableGoToNext) {
			m_updateLabel.Pause();
			
			// A tap during the count restarts it one below the total with zero duration, e.g. 499
			// to 500 for 500 exp, instead of waiting out 1.5 seconds.
			m_updateLabel.InitAndUpdate(m_data.m_unitExp - 1, m_data.m_unitExp, 0f, OnUpdateLabel, OnEndUpdate);
		} else {
			OokamiSoundManager.PlaySeOk();
			
			bool isFinishStory = QuestResultTransition.IsResultFinish(m_ScreenNo, m_data);
			
			if (!isFinishStory || SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial) {
				ScreenTransitions(QuestResultTransition.GoToNext(m_ScreenNo, m_data));
			}
			// エピローグ
			else
			{
				ApplicationLayerManager.Open(m_data.m_applicationLayerObject);
			}
			
		}
	}
	
	private void OnUpdateLabel( int val ) {
		
		for (int i = 0; i < m_icons.Length; i++) {
			if (m_unitArray[i] == null) continue;
			
			m_gauges[i].UpdateValue(val);
		}
		
		OokamiUtil.SetLabelS(m_totalExpLabel, val.ToString() );
	}
	
	private void OnEndUpdate() {
		StopCountUpSe();

		OokamiUtil.SetLabelS(m_totalExpLabel, m_data.m_unitExp.ToString() );
		
		m_animationRunning = false;
		
		//アニメーション停止
		m_updateLabel.enabled = false;
		
		//ゲージアニメーションを停止させる(Oneshotアニメのため)
		for (int i = 0; i < 6; i++) {
			if (m_gauges[i].unit == null) continue;
			
			m_gauges[i].AllEnd();
		}
		
		// The level-up sound plays when the result lists any unit that levelled up.
		if ( m_data.m_levelUpUnitList.Count != 0 ) {
			LevelUpSe();
		}
	}

	#endregion

	#region OverRide_OokamiBaseMenu
	/// <summary>
	/// 自情報セット
	/// </summary>
	private void SetInfoMySelf()
	{
		SetScreenNo(SceneManager.eScreenState.QuestResultUnitExpMenu);
		m_PreLoadList.Add(m_ScreenNo);
	}
	
	/// <summary>
	/// 次画面への自動遷移を行わない場合の必要読み込みデータセット
	/// </summary>
	private void SetPreLoadList()
	{
		m_PreLoadList.Add((int)SceneManager.eScreenState.QuestResultRewardMenu);
	}
	
	/// <summary>
	/// 画面オブジェクトオン演出コールバック
	/// </summary>
	protected override void CompleteScreenInHandler(BaseMenu.OnComplete _callback)
	{
		// The count starts after the screen has come in, together with the looping count sound,
		// before the base handler runs.
		m_updateLabel.InitAndUpdate(0, m_data.m_unitExp, EXP_UPDATE_DURATION, OnUpdateLabel, OnEndUpdate);

		PlayCountUpSe();

		base.CompleteScreenInHandler(_callback);
	}
	
	protected override void CompleteScreenOutHandler(BaseMenu.OnComplete _callback)
	{
		m_party.Refresh();
		base.CompleteScreenOutHandler(_callback);
	}

	public override string GetTitleBarText()
	{
		return string.Empty;
	}
	
	public override string GetTitleBarRightButtonText()
	{
		return string.Empty;
	}
	#endregion
}
