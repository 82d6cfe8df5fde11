/*
 * Drives one row in the achievement list. A Param pairs an achievement master record with the
 * player's optional progress result, Init stores it, and Setup paints the title, first description
 * line, new icon, ribbon and progress text from it. The row counts as selected when its
 * achievement id equals the one on the player's own data, and SetSelected then recolors the title
 * and toggles the ribbon. OnEnable reapplies that look from the toggle's stored value. Taps and
 * long taps play a sound and hand the row itself to the grid's callbacks.
 */
using UnityEngine;
using System;

public class SetAchievementItem : BaseGridItem {

	private enum eBtnMode{
		NoReleased,	// 未解放
		Released,	// 解放済み
	}

	#region User Value
	/// <summary>
	/// 各ボタンのエリア間の設定をするUserValue
	/// </summary>
	public class Param{
		/// <summary>
		/// 未取得分
		/// </summary>
		/// <param name="data">アチーブメントマスターデータ.</param>
		/// <param name="result">通信結果データ.</param>
		public Param(MasterAchievement.AchievementData data, NetworkAPI_UserUserAchievement.ResultData result){
			// A null result means the player has no record for this achievement, so it is neither
			// obtained nor released and every count and id stays zero. Because the release flag is
			// false, Setup never shows the new icon for it.
			if( result == null ){
				m_isReadFlag = false;
				m_isGet = false;
				m_nUsrUserAchievementId = 0;
				m_ReleaseFlg = false;
				m_ConditionCount = 0;
				m_ProgressCount = 0;
				m_PresentId = 0;
				m_PresentCd = 0;
				m_PresentSlotCd = 0;
				m_PresentCount = 0;
				m_DisplayGroup = 0;
			}else{
				m_isReadFlag = result.m_bReadFlag;
				m_isGet = true;
				m_nUsrUserAchievementId = result.m_nUsrUserAchievementId;
				m_ReleaseFlg = result.m_ReleaseFlg;
				m_ConditionCount = result.m_ConditionCount;
				m_ProgressCount = result.m_ProgressCount;
				m_PresentId = result.m_PresentId;
				m_PresentCd = result.m_PresentCd;
				m_PresentSlotCd = result.m_PresentSlotCd;
				m_PresentCount = result.m_PresentCount;
				m_DisplayGroup = result.m_DisplayGroup;
			}
			m_Achievement = data;
		}
		public bool m_isReadFlag{get; private set;}	// new表示非表示の判定
		public bool m_isGet{get; private set;}		// active判定
		public int m_nUsrUserAchievementId{get; private set;}
		public MasterAchievement.AchievementData m_Achievement{get; private set;}
		public bool m_ReleaseFlg{get; private set;}
		public int m_ConditionCount{get; private set;}
		public int m_ProgressCount{get; private set;}
		public int m_PresentId{get; private set;}
		public int m_PresentCd{get; private set;}
		public int m_PresentSlotCd{get; private set;}
		public int m_PresentCount{get; private set;}
		public int m_DisplayGroup{get; private set;}
	}
	#endregion

	#region Public Value
	#endregion

	#region Private Value
	[SerializeField]
	private UILabel m_BtnLabel;
	
	[SerializeField]
	private GameObject m_NewIcon;

	[SerializeField]
	private BoxCollider m_Collider;

	[SerializeField]
	private UIToggle m_btnToggle;

	[SerializeField]
	private UIButton m_uiButton;

	[SerializeField]
	private UISprite m_background;

	[SerializeField]
	private UILabel m_Mission;

	[SerializeField]
	private UILabel m_GetToProgress;

	[SerializeField]
	private GameObject m_EquipmentRibbon;

	private Param m_param = null;
	#endregion

	#region Unity Event
	// Use this for initialization
	void Start () {
		// Start runs Setup too, so a row never given a Param gets its button disabled, while one
		// already initialised is simply repainted.
		Setup();
	}

	void OnEnable(){
		// Reuses the toggle's current value so that a row re-enabled by the grid keeps its
		// selected look.
		SetSelected(m_btnToggle.value);
	}
	#endregion

	#region Public Action Events
	public override void Init(int index, object param, bool reinit=false)
	{
		m_param = (Param)param;
		Setup();
	}
	public override void InitDefault()
	{
	}

	public override void OnLongTapItem()
	{
		OokamiSoundManager.PlaySeOk();
		if(longTapFunc!=null) {
			longTapFunc(this);
		}
	}
	public override void OnTapItem()
	{
		OokamiSoundManager.PlaySeOk();
		if(tapFunc!=null) {
			tapFunc(this);
		}
	}
	#endregion
	/// <summary>
	/// 表示が確定している状態から、フラグを確認して見た目だけを変化させる
	/// </summary>
	public void SetupUpdate(){
		Setup();
	}
	#region Private Action Events

	/// <summary>
	/// 実体をセットアップする。
	/// </summary>
	private void Setup(){
		bool enableFlg = true;

		// 未入力
		if( m_param == null ){
			// Without data only the button is disabled; labels, icon and ribbon keep whatever they
			// last showed.
			m_uiButton.isEnabled = false;
			return;
		}

		// newアイコンは未読かつリリースされているときに有効に
		m_NewIcon.SetActive( !(m_param.m_isReadFlag==true)	&& m_param.m_ReleaseFlg==enableFlg );
		// ボタン押下を有効に
		m_uiButton.isEnabled = true;

		// タイトル設定
		OokamiUtil.SetLabelOutlineLL( m_BtnLabel, (m_param.m_ReleaseFlg)? m_param.m_Achievement.name : TextGetter.Get("ProfileMenu_NotReleaseAchievementItemTitle"), UtilColor.White, new Color32(53,71,9,255));

		// 説明文を設定
		int nIndex = m_param.m_Achievement.description.IndexOf("\n");
		// Only the first line of the description is shown: "Clear 10 quests\nReward" gives "Clear
		// 10 quests". Text with no newline is shown whole.
		string next = string.Empty;
		if( nIndex == -1 ){
			next = m_param.m_Achievement.description;
		}else{
			next = m_param.m_Achievement.description.Substring(0, nIndex);
		}
		OokamiUtil.SetLabelS( m_Mission, next, UtilColor.White );

		// ボタンのステートを決定
		bool isSelected = m_param.m_Achievement.mst_id == SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().MstAchievementId;

		// A selected but unreleased row leaves the progress label untouched here. The trailing
		// SetSelected still applies the gold title and the ribbon.
		if( isSelected==true ){
			if( m_param.m_ReleaseFlg==enableFlg ){
				// タイトル
				OokamiUtil.SetLabelOutlineLL( m_BtnLabel, m_param.m_Achievement.name, UtilColor.White, new Color32(0xDA,0xB4,0x70,0xff));
				// リボン
				m_EquipmentRibbon.SetActive(true);
				// ステータス表示
				OokamiUtil.SetLabelS( m_GetToProgress, TextGetter.Get("PopupTitle_Release"), new Color32(60,232,76,255) );
			}
		}else{
			m_EquipmentRibbon.SetActive(false);

			// 解除状態にあわせてステータス表示
			if( m_param.m_ReleaseFlg == true ){
				// 解除済み
				OokamiUtil.SetLabelS( m_GetToProgress, TextGetter.Get("PopupTitle_Release"), new Color32(60,232,76,255) );
			}else{
				// 未取得、条件未達成
				if( m_param.m_ConditionCount.ToString().Length >= 6 ){
					// Condition counts of six or more digits, 100000 and above, show only the
					// progress number. Smaller ones show both, so progress 3 of 10 gives "3/10".
					OokamiUtil.SetLabelS( m_GetToProgress, m_param.m_ProgressCount.ToString(), UtilColor.White );
				}else{
					OokamiUtil.SetLabelS( m_GetToProgress, (m_param.m_ProgressCount.ToString() + "/" + m_param.m_ConditionCount.ToString()).ToString(), UtilColor.White );
				}
			}
		}

		// Runs last, so its title color and ribbon state override what the branches above set.
		SetSelected(isSelected);
	}

	/// <summary>
	/// 選択状態をセットして色を変える
	/// </summary>
	/// <param name="isSelected">If set to <c>true</c> is selected.</param>
	public void SetSelected( bool isSelected ){
		// A selected row shows the achievement name with the gold outline even if the achievement
		// is unreleased. Unselected rows fall back to the placeholder title when unreleased.
		if( m_param != null ){
			m_btnToggle.value = isSelected;
			m_EquipmentRibbon.SetActive(isSelected);
			if( isSelected ){
				OokamiUtil.SetLabelOutlineLL( m_BtnLabel, m_param.m_Achievement.name, UtilColor.White, new Color32(0xDA,0xB4,0x70,0xff));
			}else{
				OokamiUtil.SetLabelOutlineLL( m_BtnLabel, (m_param.m_ReleaseFlg)? m_param.m_Achievement.name : TextGetter.Get("ProfileMenu_NotReleaseAchievementItemTitle"), UtilColor.White, new Color32(53,71,9,255));
			}
		}
	}

	/// <summary>
	/// アチーブメントのマスターデータinidを返す
	/// </summary>
	/// <returns></returns>
	public int GetMstId(){
		// Gives 0 when no Param or master record is attached.
		return (m_param != null && m_param.m_Achievement != null )? m_param.m_Achievement.mst_id : 0;
	}
	/// <summary>
	/// 付けているパラメータを返す
	/// </summary>
	/// <returns>The parameter.</returns>
	public override object GetParameter(){
		return this.m_param;
	}
	#endregion

}
