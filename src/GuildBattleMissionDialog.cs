/*
 * Shows the guild battle lesson missions tier by tier and lets the player start a mission or claim
 * a tier reward. Init reads its inputs from a Hashtable and requests nine picture tips. Once they
 * arrive, LoadComplete calls MissionSetup, which picks the tier from the given mission number,
 * fills the banners and dims or lights them from the stored progress value. The tab, mission and
 * reward handlers all read that shared progress value and m_eState, and open confirm or error
 * popups; a confirmed start hands the mission value to the caller's callback. The reward handler
 * runs a network call guarded by a busy flag, and OnDestroy releases the loaded pictures.
 */
using System.Collections.Generic;
using UnityEngine;
public class GuildBattleMissionDialog : PlaneDialog
{
	/// <summary>
	/// Used only to size m_sprRewardItems, so the loop in SetupReward runs once per slot, four
	/// times with the default size.
	/// </summary>
	private enum eReward
	{
		Get = 0,
		OrbNum,
		SmallOrb,
		LargeOrb,
		Num,
	}
	/// <summary>
	/// Tab indices into m_btnButtons; Num sizes the array, and SetupButton compares each loop index
	/// against one of these values to find the selected tab.
	/// </summary>
	public enum eButton
	{
		Elementary = 0,
		Intermediate,
		
		Num,
	}
	/// <summary>
	/// Slots shared by m_uiTextures and m_btnTexTriigers, so one index addresses a banner and its
	/// click trigger together; Reward is the tier reward banner.
	/// </summary>
	public enum eTexture
	{
		Title = 0,
		First,
		Second,
		Third,
		Reward,
		
		Num,
	}
	/// <summary>
	/// Indices into m_lblLables for the two tab captions and the three unlock hints.
	/// </summary>
	private enum eLabel
	{
		Elementary = 0,
		Intermediate,
		NextOpen,
		SecondOpen,
		ThirdOpen,
		Num,
	}
	
	/// <summary>
	/// Each value is the first mission number of its tier, so dividing by
	/// CONST_CLASS_MAX_MISSION_NUM in MissionSetup maps them to quotients 0, 1 and 2.
	/// </summary>
	public enum eMissionType
	{
		Elementary = 0,
		Intermediate = 3,
		Senior = 6
	}
	
	
	/// <summary>
	/// Divisor that turns a mission number into its tier: numbers 0 to 2 give 0, and 3 to 5 give 1.
	/// </summary>
	private const int CONST_CLASS_MAX_MISSION_NUM		= 3;					// 1課題に定義された課題の数
	private const int CONST_INIT_RESOURCE_NUM			= 50;					// レゴリアのリソース数初期(練習編1>中級1、なので)
	
	/// <summary>
	/// Tab sprites: the selected tab, an unselected tab, and the grayed intermediate tab shown
	/// while it is locked.
	/// </summary>
	private const string CONST_BTN_SPRITE_NAME_SELECT	= "common_btn_setting02";
	private const string CONST_BTN_SPRITE_NAME_NOSELECT	= "common_btn_setting01";
	private const string CONST_BTN_SPRITE_NAME_GRAY		= "common_btn_settingoff01";
	
	
	// UI
	[SerializeField]
	private UIButton[]			m_btnButtons		= new UIButton[(int)eButton.Num];		// ボタン
	[SerializeField]
	private UILabel[]			m_lblLables			= new UILabel[(int)eLabel.Num];			// ラベル
	[SerializeField]
	private UIEventTrigger[]	m_btnTexTriigers	= new UIEventTrigger[(int)eTexture.Num];// Tex
	[SerializeField]
	private UITexture[]			m_uiTextures		= new UITexture[(int)eTexture.Num];		// 番号Tex
	[SerializeField]
	private UISprite[]			m_sprRewardItems	= new UISprite[(int)eReward.Num];		// 報酬
	
	// Anim
	[SerializeField]
	private GameObject			m_LockIcon		= null;
	[SerializeField]
	private GameObject			m_NewFirst		= null;
	[SerializeField]
	private GameObject			m_NewSecond		= null;
	[SerializeField]
	private GameObject			m_NewThird		= null;
	[SerializeField]
	private GameObject			m_ClearStamp	= null;
	[SerializeField]
	private ScallDownAnimation	m_ClearAnim		= null;
	[SerializeField]
	private OrbAnimation		m_OrbAnimOne	= null;
	[SerializeField]
	private OrbAnimation		m_OrbAnimTwo	= null;
	
	// new用のパネルDepth用扱い辛いのでセットで(;;)
	[SerializeField]
	private FlashAnimationObject m_NewAnimFirst;	
	[SerializeField]
	private FlashAnimationObject m_NewAnimSecond;	
	[SerializeField]
	private FlashAnimationObject m_NewAnimThird;	
	
	
	/// <summary>
	/// While true, OnClickReward returns at once; it is cleared by the clear animation callback or
	/// by CheckErrorPopUpOpen.
	/// </summary>
	private bool	m_isRewardApiRun						= false;	// Reward 受信中
	/// <summary>
	/// Shared progress value read by every handler, compared against thresholds from 10 to 140, and
	/// overwritten after a claimed reward or a guild info reload.
	/// </summary>
	private int		m_nProgress								= 0;		// プログレス課題の状態を表す
	/// <summary>
	/// Mission number from the caller; LoadComplete passes it to MissionSetup to choose the
	/// starting tier.
	/// </summary>
	private int		m_nOldMissionNum						= 0;		// 元の選択してた課題
	/// <summary>
	/// Receives the chosen eMissionList value as an int when the player confirms a start.
	/// </summary>
	private System.Action<int>	m_Callback					= null;		// コールバック関数

	/// <summary>
	/// Current tier, written by MissionSetup and read by the mission and reward handlers to choose
	/// their thresholds.
	/// </summary>
	private eMissionType	m_eState						= eMissionType.Elementary;	// この課題の状態
	
	/// <summary>
	/// Pictures handed to LoadComplete, indexed by position; stays null until that callback runs.
	/// </summary>
	List<ResourceObj>		m_ResList						= null;		// リソースリスト
	/// <summary>
	/// Invoked by DialogComplate once the opening animation has finished.
	/// </summary>
	System.Action			m_finishMissionCallback			= null;		// ミッション完了まで開いたらやるアクション
	
	/// <summary>
	/// 初期化処理.
	/// </summary>
	/// <param name="param">Parameter.</param>
	public override void Init(stDialogEntity param)
	{
		// The (int) unboxing throws if Progress or MissionNum is missing or not a boxed int, while
		// the as casts simply leave a callback null, which later calls check for.
		System.Collections.Hashtable tbl = param.exParam as System.Collections.Hashtable;
		m_nProgress					= (int)tbl["Progress"];
		m_Callback					= tbl["Callback"] as System.Action<int>;
		m_nOldMissionNum			= (int)tbl["MissionNum"];
		m_finishMissionCallback		= tbl["FinishMissionCallback"] as System.Action;
		
		// Starts with the busy flag cleared so the first reward tap is not ignored.
		m_isRewardApiRun 			= false;	// これはいる
		
		// 課題のサイバー本部画像をダウンロード
		List<TutorialManager.eTutorialTips> tutorial_list = new List<TutorialManager.eTutorialTips>();
		// The order of these nine tips fixes positions 0 to 8 that MissionSetup passes to
		// SetPictureBanner, as far as the loaded list keeps request order.
		tutorial_list.Add(TutorialManager.eTutorialTips.tutorial_other_guildbannerforward01);
		tutorial_list.Add(TutorialManager.eTutorialTips.tutorial_other_guildbannersupport01);
		tutorial_list.Add(TutorialManager.eTutorialTips.tutorial_other_guildlessonforward01);
		tutorial_list.Add(TutorialManager.eTutorialTips.tutorial_other_guildlessonforward02);
		tutorial_list.Add(TutorialManager.eTutorialTips.tutorial_other_guildlessonforward03);
		tutorial_list.Add(TutorialManager.eTutorialTips.tutorial_other_guildlessonsupport01);
		tutorial_list.Add(TutorialManager.eTutorialTips.tutorial_other_guildlessonsupport02);
		tutorial_list.Add(TutorialManager.eTutorialTips.tutorial_other_guildlessonsupport03);
		tutorial_list.Add(TutorialManager.eTutorialTips.tutorial_other_guildtitle01);
		
		List<ResourceRequestData> data_list = new List<ResourceRequestData>();
		foreach( TutorialManager.eTutorialTips tip in tutorial_list ){
			data_list.Add( ResourceDetail.MakePictureTipsRequestData((uint)tip, tip.ToString()) );
		}
		// Banners and tier state are set in the LoadComplete callback, not here; the tab captions
		// below are filled right away.
		ResourceDetail.Load(data_list, LoadComplete);
		
		SetLabel((int)eLabel.Elementary,		TextGetter.Get("Guild_Battle_Mission_Support"));
		SetLabel((int)eLabel.Intermediate,	TextGetter.Get("Guild_Battle_Mission_Regura"));
		
		// 課題遷移前の画面情報を保護
		SceneManager.Instance.SetTransferData("GuildBattleLessonOnEndReturnScreen", SceneManager.Instance.m_CurrentScene.GetCurrentScreenNo());
		
		// ダイアログが終了するの待って、Callbackを起こす
		MenuManager.Instance.StartCoroutine(DialogComplate());
	}
	
	void OnDestroy()
	{
		// If loading never completed there is nothing to release; otherwise each non-null entry is
		// released once.
		if( m_ResList == null ){
			return;
		}
		// リリース
		foreach( ResourceObj obj in m_ResList ){
			if( obj != null ){
				obj.Release();
			}
		}
	}
	
	// ダイアログが閉じるまでまってから、コールバック起こす
	System.Collections.IEnumerator DialogComplate()
	{
		// 閉じるまで待つ
		while( !AnimationFinish ){
			// Polls once per frame until the base dialog reports its opening animation finished;
			// the coroutine is hosted on MenuManager, so it depends on that object staying active
			// rather than on this dialog.
			yield return null;
		}
		// コールバック起こす
		if( m_finishMissionCallback != null ){
			m_finishMissionCallback();
		}
		
		// Refreshes the three new-marker panel depths once the dialog is fully open.
		UpdateNewAnimDepth();
	}
	
	// ! リソース読み込み完了
	private void LoadComplete(List<ResourceObj> objs)
	{
		// The list must be stored before MissionSetup, because SetPictureBanner reads it, and so
		// OnDestroy can release it later.
		m_ResList	= objs;
		MissionSetup(m_nOldMissionNum);
	}
	
	// ! リソース番号を指定して指定したm_uiTextures[]番号にバナーをセットする
	private void SetPictureBanner(int texture_number, int res_num)
	{
		// res_num is a position in m_ResList; a failed load hides the banner, otherwise the first
		// asset of the resource is shown as a Texture2D.
		ResourceObj res = m_ResList[res_num];
		if( res.IsError() )
		{
			m_uiTextures[texture_number].enabled = false;
			return;
		}
		m_uiTextures[texture_number].enabled = true;
		m_uiTextures[texture_number].mainTexture = (Texture2D)( res.GetRes(0) );
	}
	
	// 課題のグループ別の設定
	private void MissionSetup( int old_mission_num = 0 )
	{
		// Integer division picks the tier: for example 4 / 3 = 1 selects intermediate, while a
		// quotient of 2 reaches default, which changes nothing. Each tier sets the tab and five
		// banners, then the new markers, unlock hints, banner brightness, reward and clear stamp
		// from m_nProgress.
		switch( old_mission_num/CONST_CLASS_MAX_MISSION_NUM )
		{
		case 0:		// この課題は練習編です
			{
				m_eState	= eMissionType.Elementary;
				
				SetupButton((int)eButton.Elementary);
				SetPictureBanner((int)eTexture.Title,		8);
				SetPictureBanner((int)eTexture.First,		5);
				SetPictureBanner((int)eTexture.Second,		6);
				SetPictureBanner((int)eTexture.Third,		7);
				SetPictureBanner((int)eTexture.Reward,		1);
				
				// Runs after SetupButton, so the gray sprite overrides the unselected sprite
				// SetupButton just gave the intermediate tab; the lock stays up until progress
				// reaches 60.
				if( m_nProgress < 60 ){
					m_LockIcon.SetActive(true);
					SetLabel((int)eLabel.NextOpen, TextGetter.Get("Guild_Battle_Mission_Regura_Open"));
					// 中級ボタンを暗くする
					m_btnButtons[(int)eButton.Intermediate].SetState( UIButtonColor.State.Normal, true );
					m_btnButtons[(int)eButton.Intermediate].normalSprite = CONST_BTN_SPRITE_NAME_GRAY;
				}
				

				// Any progress value not matching a case reaches default: every mission lit,
				// reward dimmed and the clear stamp shown.
				switch( (GuildBattleConst.eMissoinProgress)m_nProgress ){
				// Only the first mission is lit and marked new, and both unlock hints are shown.
				case GuildBattleConst.eMissoinProgress.NoneClear:
					// 1980 : 1つ目のミッションのみ
					m_NewFirst.gameObject.SetActive(true);
					m_NewSecond.gameObject.SetActive(false);
					m_NewThird.gameObject.SetActive(false);
					SetLabel((int)eLabel.SecondOpen,TextGetter.Get("Guild_Battle_Mission_Lesson02_Open"));
					SetLabel((int)eLabel.ThirdOpen,	TextGetter.Get("Guild_Battle_Mission_Lesson03_Open"));
					GetLabel((int)eLabel.SecondOpen).gameObject.SetActive(true);
					GetLabel((int)eLabel.ThirdOpen).gameObject.SetActive(true);
					SetupTexture((int)eTexture.First,	true);
					SetupTexture((int)eTexture.Second,	false);
					SetupTexture((int)eTexture.Third,	false);
					SetupReward(true);
					
					m_ClearStamp.SetActive(false);
					break;
				// The second mission is now lit and marked new; only the third mission's hint
				// remains.
				case GuildBattleConst.eMissoinProgress.ElementaryFirstClear:
					m_NewFirst.gameObject.SetActive(false);
					m_NewSecond.gameObject.SetActive(true);
					m_NewThird.gameObject.SetActive(false);
					SetLabel((int)eLabel.ThirdOpen,	TextGetter.Get("Guild_Battle_Mission_Lesson03_Open"));
					GetLabel((int)eLabel.SecondOpen).gameObject.SetActive(false);
					GetLabel((int)eLabel.ThirdOpen).gameObject.SetActive(true);
					SetupTexture((int)eTexture.First,	true);
					SetupTexture((int)eTexture.Second,	true);
					SetupTexture((int)eTexture.Third,	false);
					SetupReward(true);
					
					m_ClearStamp.SetActive(false);
					break;
				// All three missions are lit with the reward still bright; this case alone marks
				// the third as new, and the next case differs only in hiding that marker.
				case GuildBattleConst.eMissoinProgress.ElementarySecondClear:
					m_NewFirst.gameObject.SetActive(false);
					m_NewSecond.gameObject.SetActive(false);
					m_NewThird.gameObject.SetActive(true);
					GetLabel((int)eLabel.SecondOpen).gameObject.SetActive(false);
					GetLabel((int)eLabel.ThirdOpen).gameObject.SetActive(false);
					SetupTexture((int)eTexture.First,	true);
					SetupTexture((int)eTexture.Second,	true);
					SetupTexture((int)eTexture.Third,	true);
					SetupReward(true);
					
					m_ClearStamp.SetActive(false);
					break;
					
					
				case GuildBattleConst.eMissoinProgress.ElementaryThirdClear:
					m_NewFirst.gameObject.SetActive(false);
					m_NewSecond.gameObject.SetActive(false);
					m_NewThird.gameObject.SetActive(false);
					GetLabel((int)eLabel.SecondOpen).gameObject.SetActive(false);
					GetLabel((int)eLabel.ThirdOpen).gameObject.SetActive(false);
					SetupTexture((int)eTexture.First,	true);
					SetupTexture((int)eTexture.Second,	true);
					SetupTexture((int)eTexture.Third,	true);
					SetupReward(true);
					
					m_ClearStamp.SetActive(false);
					break;
				default:
					m_NewFirst.gameObject.SetActive(false);
					m_NewSecond.gameObject.SetActive(false);
					m_NewThird.gameObject.SetActive(false);
					GetLabel((int)eLabel.SecondOpen).gameObject.SetActive(false);
					GetLabel((int)eLabel.ThirdOpen).gameObject.SetActive(false);
					SetupTexture((int)eTexture.First,	true);
					SetupTexture((int)eTexture.Second,	true);
					SetupTexture((int)eTexture.Third,	true);
					SetupReward(false);
					m_ClearStamp.SetActive(true);
					break;
				}
				break;
			}
			
			
		case 1:		// この課題は中級編です
			{
				// Same layout as the elementary tier but with banners 2 to 4 and reward banner 0;
				// the lock icon and grayed tab are not touched here.
				m_eState	= eMissionType.Intermediate;
				SetupButton((int)eButton.Intermediate);
				SetPictureBanner((int)eTexture.Title,		8);
				SetPictureBanner((int)eTexture.First,		2);
				SetPictureBanner((int)eTexture.Second,		3);
				SetPictureBanner((int)eTexture.Third,		4);
				SetPictureBanner((int)eTexture.Reward,		0);
				
				// Mirrors the elementary progress switch using the intermediate progress values
				// and the Lesson05 and Lesson06 hint texts.
				switch( (GuildBattleConst.eMissoinProgress)m_nProgress ){
				case GuildBattleConst.eMissoinProgress.Intermediate:
					// 1980 : 1つ目のミッションのみ
					m_NewFirst.gameObject.SetActive(true);
					m_NewSecond.gameObject.SetActive(false);
					m_NewThird.gameObject.SetActive(false);
					SetLabel((int)eLabel.SecondOpen,TextGetter.Get("Guild_Battle_Mission_Lesson05_Open"));
					SetLabel((int)eLabel.ThirdOpen,	TextGetter.Get("Guild_Battle_Mission_Lesson06_Open"));
					GetLabel((int)eLabel.SecondOpen).gameObject.SetActive(true);
					GetLabel((int)eLabel.ThirdOpen).gameObject.SetActive(true);
					SetupTexture((int)eTexture.First,	true);
					SetupTexture((int)eTexture.Second,	false);
					SetupTexture((int)eTexture.Third,	false);
					SetupReward(true);
					
					m_ClearStamp.SetActive(false);
					break;
				case GuildBattleConst.eMissoinProgress.IntermeiateFirstClear:
					m_NewFirst.gameObject.SetActive(false);
					m_NewSecond.gameObject.SetActive(true);
					m_NewThird.gameObject.SetActive(false);
					SetLabel((int)eLabel.ThirdOpen,	TextGetter.Get("Guild_Battle_Mission_Lesson06_Open"));
					GetLabel((int)eLabel.SecondOpen).gameObject.SetActive(false);
					GetLabel((int)eLabel.ThirdOpen).gameObject.SetActive(true);
					SetupTexture((int)eTexture.First,	true);
					SetupTexture((int)eTexture.Second,	true);
					SetupTexture((int)eTexture.Third,	false);
					SetupReward(true);
					
					m_ClearStamp.SetActive(false);
					break;
				case GuildBattleConst.eMissoinProgress.IntermeiateSecondClear:
					m_NewFirst.gameObject.SetActive(false);
					m_NewSecond.gameObject.SetActive(false);
					m_NewThird.gameObject.SetActive(true);
					GetLabel((int)eLabel.SecondOpen).gameObject.SetActive(false);
					GetLabel((int)eLabel.ThirdOpen).gameObject.SetActive(false);
					SetupTexture((int)eTexture.First,	true);
					SetupTexture((int)eTexture.Second,	true);
					SetupTexture((int)eTexture.Third,	true);
					SetupReward(true);
					
					m_ClearStamp.SetActive(false);
					break;
					
					
				case GuildBattleConst.eMissoinProgress.IntermeiateThirdClear:
					m_NewFirst.gameObject.SetActive(false);
					m_NewSecond.gameObject.SetActive(false);
					m_NewThird.gameObject.SetActive(false);
					GetLabel((int)eLabel.SecondOpen).gameObject.SetActive(false);
					GetLabel((int)eLabel.ThirdOpen).gameObject.SetActive(false);
					SetupTexture((int)eTexture.First,	true);
					SetupTexture((int)eTexture.Second,	true);
					SetupTexture((int)eTexture.Third,	true);
					SetupReward(true);
					
					m_ClearStamp.SetActive(false);
					break;
				default:
					m_NewFirst.gameObject.SetActive(false);
					m_NewSecond.gameObject.SetActive(false);
					m_NewThird.gameObject.SetActive(false);
					GetLabel((int)eLabel.SecondOpen).gameObject.SetActive(false);
					GetLabel((int)eLabel.ThirdOpen).gameObject.SetActive(false);
					SetupTexture((int)eTexture.First,	true);
					SetupTexture((int)eTexture.Second,	true);
					SetupTexture((int)eTexture.Third,	true);
					SetupReward(false);
					m_ClearStamp.SetActive(true);
					break;
				}
				break;
			}
			
			default:
				break;
		}
				
	}
	// タブ
	private void SetupButton( int category )
	{
		// SetState resets each button to Normal first. The selected tab then shows the select
		// sprite and is disabled so it cannot be pressed again, and every other tab is re-enabled
		// with the unselected sprite.
		for(int i = 0; i < m_btnButtons.Length; i++ ){
			m_btnButtons[i].SetState( UIButtonColor.State.Normal, true );
			m_btnButtons[i].normalSprite = (category == i ? CONST_BTN_SPRITE_NAME_SELECT : CONST_BTN_SPRITE_NAME_NOSELECT);
			m_btnButtons[i].enabled = (category == i ? false : true );
		}
	}
	// Texを暗くする
	private void SetupTexture( int category, bool is_enable )
	{
		// 明るくする処理
		if( is_enable == true ){
			// Lit banners are white and clickable; dimmed ones are gray and their trigger is
			// disabled, so a locked mission cannot be tapped.
			m_uiTextures[category].color				= UtilColor.White;
		}
		// 暗くする処理
		if( is_enable == false ){
			m_uiTextures[category].color				= UtilColor.Gray;
		}
		m_btnTexTriigers[category].enabled				= is_enable;
	}
	/// <summary>
	/// Recolors each reward sprite and starts or stops both orb animations once per sprite in the
	/// loop, then matches the reward banner color; the reward banner trigger is disabled in both
	/// cases.
	/// </summary>
	private void SetupReward( bool is_enable )
	{
		for(int i = 0; i < m_sprRewardItems.Length; i++){
			// 明るくする処理
			if( is_enable == true ){
				m_sprRewardItems[i].color = UtilColor.White;
				m_OrbAnimOne.StartAnim();
				m_OrbAnimTwo.StartAnim();
			}
			// 暗くする処理
			if( is_enable == false ){
				m_sprRewardItems[i].color = UtilColor.Gray;
				m_OrbAnimOne.StopAnim();
				m_OrbAnimTwo.StopAnim();
			}
		}
		// リソースTexも同じに
		if( is_enable == true ){
			m_uiTextures[(int)eTexture.Reward].color	= UtilColor.White;
		}
		if( is_enable == false ){
			m_uiTextures[(int)eTexture.Reward].color	= UtilColor.Gray;
		}
		
		m_btnTexTriigers[(int)eTexture.Reward].enabled	= false;
	}
	// Labelセッター
	private void SetLabel( int num, string str )
	{
		// No bounds check; num must be an eLabel index inside the serialized array.
		m_lblLables[num].text							= str;
	}
	// Lableゲッター
	private UILabel GetLabel( int num )
	{
		// Used to show or hide a hint label's GameObject.
		return m_lblLables[num];
	}
	
	//
	// Button
	//
	// 練習編
	public void OnClickElementary()
	{
		// Always returns to the elementary tier, because MissionSetup defaults to mission number
		// 0.
		OokamiSoundManager.PlaySeTap();
		MissionSetup();
	}
	// 中級
	public void OnClickIntermediate()
	{
		// Below 60 the tab stays locked: a cancel sound and a one-button notice instead of
		// switching.
		if( m_nProgress < 60 )
		{
			OokamiSoundManager.PlaySeCancel();
			MenuManager.Instance.ShowPopupOneBtnPlane(
				string.Empty,
				TextGetter.Get("GuildBattleMisison_RegularMission"),
				null,
				null,
				BaseDialog.eTextAnchor.Center
			);
			UpdateNewAnimDepth();
			return;
		}
		
		OokamiSoundManager.PlaySeTap();
		// 3 is the first intermediate mission number, so MissionSetup computes tier 1.
		MissionSetup(3);
	}
	
	// 上級
	public void OnClickSenior()
	{
		// Gated on progress 110, the same threshold OnClickFirst uses for the senior tier.
		if( m_nProgress < 110 )
		{
			OokamiSoundManager.PlaySeCancel();
			MenuManager.Instance.ShowPopupOneBtnPlane(
				string.Empty,
				TextGetter.Get(""),
				null,
				null,
				BaseDialog.eTextAnchor.Center
			);
			UpdateNewAnimDepth();
			return;
		}
		
		OokamiSoundManager.PlaySeTap();
		MissionSetup((int)( eMissionType.Senior ));
	}
	
	// Elementary First Mission
	public void OnClickFirst()
	{
		// The tier picks the minimum progress for the first mission: 10, 60 or 110. Progress at or
		// above it opens a start confirmation; for example, 60 in the elementary tier passes
		// because 60 >= 10. Progress below it shows an error. The default branch keeps
		// ElementaryFirst with threshold 110.
		GuildBattleConst.eMissionList	mission_num				= GuildBattleConst.eMissionList.ElementaryFirst;	// 挑戦する課題(ExceRequest用に使う)
		int					mission_progress		= 0;			// プログレス上の課題
		
		switch( m_eState ){
		case eMissionType.Elementary:
			mission_progress						= 10;
			mission_num								= GuildBattleConst.eMissionList.ElementaryFirst;	// 挑戦する課題(ExceRequest用に使う)
			break;
		case eMissionType.Intermediate:
			mission_progress						= 60;
			mission_num								= GuildBattleConst.eMissionList.IntermediateFirst;	// 挑戦する課題(ExceRequest用に使う)
			break;
		case eMissionType.Senior:
			mission_progress						= 110;
			mission_num								= GuildBattleConst.eMissionList.SeniorFirst;		// 挑戦する課題(ExceRequest用に使う)
			break;
		default:
			mission_progress						= 110;
			break;
		}
		
		// プログレスのチェック
		if( m_nProgress >= mission_progress )
		{
			OokamiSoundManager.PlaySeOk();
			// 問題なし
			MenuManager.Instance.ShowPopupTwoBtnPlane(
				string.Empty,
				TextGetter.Get("GuildBattleMission_Start"),
				() =>
				{
					if( m_Callback != null ){
						// The caller receives the mission value captured by this lambda before
						// this dialog closes itself with its own code.
						m_Callback( (int)mission_num );
					}
					
					MenuManager.Instance.ClosePopup(code);
					return true;
				},
				TextGetter.Get("Dialog_DefaultBtn_Right"),
				() =>
				{
					return true;
				},
				TextGetter.Get("Dialog_DefaultBtn_Left"),
				BaseDialog.eTextAnchor.Center
			);
			// Each popup opened in these handlers is followed by a depth refresh of the new
			// markers.
			UpdateNewAnimDepth();
		}
		// プログレスを追い越している場合は、エラーを表示する
		else
		{
			OokamiSoundManager.PlaySeCancel();
			MenuManager.Instance.ShowPopupOneBtnPlane(
				string.Empty,
				TextGetter.Get("Guild_Battle_Mission_Start_Error"),
				null,
				null,
				BaseDialog.eTextAnchor.Center
			);
			UpdateNewAnimDepth();
		}
	}
	
	// Elementary Second Mission
	public void OnClickSecond()
	{
		// Same flow as OnClickFirst with thresholds 20, 70 and 120 and a tier-specific error text;
		// no sound is played on the success path.
		GuildBattleConst.eMissionList	mission_num				= GuildBattleConst.eMissionList.ElementaryFirst;	// 挑戦する課題(ExceRequest用に使う)
		int				mission_progress = 0;			// プログレス上の課題
		string			temp_str					= string.Empty;
		
		switch( m_eState ){
		case eMissionType.Elementary:
			mission_progress						= 20;
			mission_num								= GuildBattleConst.eMissionList.ElementarySecond;	// 挑戦する課題(ExceRequest用に使う)
			temp_str								= TextGetter.Get("Guild_Battle_Mission_Start_Error_Elementary_Second");
			break;
		case eMissionType.Intermediate:
			mission_progress						= 70;
			mission_num								= GuildBattleConst.eMissionList.IntermediateSecond;	// 挑戦する課題(ExceRequest用に使う)
			temp_str								= TextGetter.Get("Guild_Battle_Mission_Start_Error_Intermediate_Second");
			break;
		case eMissionType.Senior:
			mission_progress						= 120;
			mission_num								= GuildBattleConst.eMissionList.SeniorSecond;		// 挑戦する課題(ExceRequest用に使う)
			temp_str								= TextGetter.Get("Guild_Battle_Mission_Start_Error");
			break;
		default:
			mission_progress						= 120;
			temp_str								= TextGetter.Get("Guild_Battle_Mission_Start_Error");
			break;
		}
		
		// プログレスのチェック
		if( m_nProgress >= mission_progress )
		{
			// 問題なし
			MenuManager.Instance.ShowPopupTwoBtnPlane(
				string.Empty,
				TextGetter.Get("GuildBattleMission_Start"),
				() =>
				{
					if( m_Callback != null ){
						m_Callback( (int)mission_num );
					}
					
					MenuManager.Instance.ClosePopup(code);
					return true;
				},
				TextGetter.Get("Dialog_DefaultBtn_Right"),
				() =>
				{
					return true;
				},
				TextGetter.Get("Dialog_DefaultBtn_Left"),
				BaseDialog.eTextAnchor.Center
			);
			UpdateNewAnimDepth();
		}
		// プログレスを追い越している場合は、エラーを表示する
		else
		{
			OokamiSoundManager.PlaySeCancel();
			MenuManager.Instance.ShowPopupOneBtnPlane(
				string.Empty,
				temp_str,
				null,
				null,
				BaseDialog.eTextAnchor.Center
			);
			UpdateNewAnimDepth();
		}
	}
	
	// Level3 Mission
	public void OnClickThird()
	{
		// Same flow as OnClickFirst with thresholds 30, 80 and 130 and a tier-specific error text.
		GuildBattleConst.eMissionList mission_num				= GuildBattleConst.eMissionList.ElementaryFirst;	// 挑戦する課題(ExceRequest用に使う)
		int				mission_progress							= 0;			// プログレス上の課題
		string			temp_str										= string.Empty;
		
		switch( m_eState ){
		case eMissionType.Elementary:
			mission_progress											= 30;
			mission_num													= GuildBattleConst.eMissionList.ElementaryThird;	// 挑戦する課題(ExceRequest用に使う)
			temp_str													= TextGetter.Get("Guild_Battle_Mission_Start_Error_Elementary_Third");
			break;
		case eMissionType.Intermediate:
			mission_progress											= 80;
			mission_num													= GuildBattleConst.eMissionList.IntermediateThird;	// 挑戦する課題(ExceRequest用に使う)
			temp_str													= TextGetter.Get("Guild_Battle_Mission_Start_Error_Intermediate_Third");
			break;
		case eMissionType.Senior:
			mission_progress											= 130;
			mission_num													= GuildBattleConst.eMissionList.SeniorThird;		// 挑戦する課題(ExceRequest用に使う)
			temp_str													= TextGetter.Get("Guild_Battle_Mission_Start_Error");
			break;
		default:
			mission_progress											= 130;
			temp_str													= TextGetter.Get("Guild_Battle_Mission_Start_Error");
			break;
		}
		
		// プログレスのチェック
		if( m_nProgress >= mission_progress )
		{
			// 問題なし
			MenuManager.Instance.ShowPopupTwoBtnPlane(
				string.Empty,
				TextGetter.Get("GuildBattleMission_Start"),
				() =>
				{
					if( m_Callback != null ){
						m_Callback( (int)mission_num );
					}
					
					MenuManager.Instance.ClosePopup(code);
					return true;
				},
				TextGetter.Get("Dialog_DefaultBtn_Right"),
				() =>
				{
					return true;
				},
				TextGetter.Get("Dialog_DefaultBtn_Left"),
				BaseDialog.eTextAnchor.Center
			);
			UpdateNewAnimDepth();
		}
		// プログレスを追い越している場合は、エラーを表示する
		else
		{
			OokamiSoundManager.PlaySeCancel();
			MenuManager.Instance.ShowPopupOneBtnPlane(
				string.Empty,
				temp_str,
				null,
				null,
				BaseDialog.eTextAnchor.Center
			);
			UpdateNewAnimDepth();
		}
	}
	
	// 報酬受け取る
	public void OnClickReward()
	{
		// 受取中は、API終了までなにもできないように		Touchブロックだと、接続が完了している等の場合は問題がある
		if( m_isRewardApiRun == true ){
			return;
		}
		
		// A reward is claimable only when progress equals the tier's value exactly: 40, 90 or 140.
		// In the elementary tier, 40 starts the request, 30 shows the not-cleared text and 50
		// shows the already-received text.
		GuildBattleConst.eMissoinProgress	mission_can_reward		= GuildBattleConst.eMissoinProgress.GetElementaryReward;	// 報酬受けとり可能プログレス
		int						mission_progress		= 0;			// プログレス上の課題
		string					temp_str				= string.Empty;
		
		switch( m_eState ){
		case eMissionType.Elementary:
			mission_progress						= 40;
			mission_can_reward						= GuildBattleConst.eMissoinProgress.GetElementaryReward;			// 報酬受けとり可能プログレス
			temp_str								= TextGetter.Get("Guild_Battle_Mission_Reward_Error_NoneClear_Elementary");
			break;
		case eMissionType.Intermediate:
			mission_progress						= 90;
			mission_can_reward						= GuildBattleConst.eMissoinProgress.GetIntermediateReward;			// 報酬受けとり可能プログレス
			temp_str								= TextGetter.Get("Guild_Battle_Mission_Reward_Error_NoneClear_Intermediate");
			break;
		case eMissionType.Senior:
			mission_progress						= 140;
			mission_can_reward						= GuildBattleConst.eMissoinProgress.GetSeniorReward;				// 報酬受けとり可能プログレス
			temp_str								= TextGetter.Get("Guild_Battle_Mission_Reward_Error_NoneClear");
			break;
		default:
			mission_progress						= 40;
			mission_can_reward						= GuildBattleConst.eMissoinProgress.GetElementaryReward;
			temp_str								= TextGetter.Get("Guild_Battle_Mission_Reward_Error_NoneClear");
			break;
		}
		
		// プログレスのチェック
		if( m_nProgress == mission_progress )
		{
			OokamiSoundManager.PlaySeOk();
			// 問題なし
			m_isRewardApiRun = true;
			// The busy flag is set just before the request, so repeated taps return early until
			// the animation or the error path clears it.
			NetworkAPI_TutorialGuildBattle	api		= new NetworkAPI_TutorialGuildBattle();
			api.Run((GuildBattleConst.eMissoinProgress)mission_can_reward,
					( NetworkAPI_Base api_base ) => {
						// リワードをもらったプログレス上の課題に代入
						m_nProgress					= (int)mission_can_reward;
						SetupReward( false );							// リワードを暗くする
						m_ClearAnim.PlayAnim( () => {
							// The flag is cleared only after the clear animation ends, so taps
							// during the animation are ignored.
							m_isRewardApiRun		= false;
							
							// 処理を挟み込む　報酬を受け取ったのを知らせる
							NetworkAPI_TutorialGuildBattle	apis			= api_base as NetworkAPI_TutorialGuildBattle;
							MissionRewardList	reward					= apis.GetRewardList();
	
							// No popup and no guild info reload happen when the reward list is
							// null or its present code is 0.
							if( reward != null && reward.present_cd != 0 ){
								BaseItem		item				= SingletonMonoBehaviour<PlayerManager>.Instance.GetItemToPresent( reward.present_cd, reward.present_id );
								
								MenuManager.Instance.ShowPopupOneBtnPlane(
									string.Empty,
									string.Format(TextGetter.Get("GuildBattleMission_Reward_Text"), item.name, reward.present_count),
									() =>
									{
										NetworkAPI_GuildInfo	info	= new NetworkAPI_GuildInfo();
										// Reloading guild info refreshes progress through
										// BtnReLoad once the player closes the reward notice.
										info.Run(BtnReLoad);
										
										return true;
									},
									null,
									BaseDialog.eTextAnchor.Center
								);
								UpdateNewAnimDepth();
							}
						});
					},
					( NetworkAPI_Base api_base )=> {
						// エラー
						int idx = api_base.GetErrorPopupIndex();
						StartCoroutine( CheckErrorPopUpOpen(idx) );
					});
		}
		// プログレスを追い越している場合は、エラーを表示する
		else if( m_nProgress < mission_progress )
		{
			OokamiSoundManager.PlaySeCancel();
			MenuManager.Instance.ShowPopupOneBtnPlane(
				string.Empty,
				temp_str,
				null,
				null,
				BaseDialog.eTextAnchor.Center
			);
			UpdateNewAnimDepth();
		}
		// 既に受け取っている
		else
		{
			OokamiSoundManager.PlaySeCancel();
			MenuManager.Instance.ShowPopupOneBtnPlane(
				string.Empty,
				TextGetter.Get("Guild_Battle_Mission_Reward_Error_GotReward"),
				null,
				null,
				BaseDialog.eTextAnchor.Center
			);
			UpdateNewAnimDepth();
		}
	}
	
	// レスポンスの失敗が起きた場合、エラー表示が終わるまでボタンは押せなくしとく
	private System.Collections.IEnumerator CheckErrorPopUpOpen( int index )
	{
		// Checked once per frame; while the popup at index still exists, reward taps remain
		// blocked.
		while( SingletonMonoBehaviour<MenuManager>.Instance.GetPopupInstance( index ) ){
			yield return null;
		}
		// リワードが受け取れるように
		m_isRewardApiRun 						= false;
	}
	
	// 他にリワードを貰っていた場合は、報酬をクリアにする
	private void BtnReLoad( NetworkAPI_Base api )
	{
		// Takes progress from the guild data rather than the locally set value and unlocks the
		// intermediate tab only at 60 or more; it does not rerun MissionSetup, so the banners keep
		// their current state.
		m_nProgress 						= GuildDataManager.GetMissionProgress();

		// 中級の報酬が暗い場合は明るくする
		if( m_nProgress >= 60 ){
			m_LockIcon.SetActive(false);
			m_btnButtons[(int)eButton.Intermediate].SetState( UIButtonColor.State.Normal, true );
			m_btnButtons[(int)eButton.Intermediate].normalSprite = CONST_BTN_SPRITE_NAME_NOSELECT;
		}
	}
	
	// 閉じる
	public void OnClickClose()
	{
		OokamiSoundManager.PlaySeCancel();
		// Closes through MenuManager with this dialog's code without calling m_Callback.
		MenuManager.Instance.ClosePopup(code);
	}
	// new用のパネルDepth更新
	private void UpdateNewAnimDepth(){
		// Recomputes the panel depth of each of the three new-marker animations; called after
		// every popup opens and after the dialog finishes opening.
		m_NewAnimFirst.UpdataPanelDepth();
		m_NewAnimSecond.UpdataPanelDepth();
		m_NewAnimThird.UpdataPanelDepth();
	}
}
