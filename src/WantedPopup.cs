/*
 * Shows a list of wanted entries as a swipeable centered carousel with a dot pager, or a receive
 * prompt when the list is empty. Init sorts the entries, builds one carousel item per entry, and
 * waits in a coroutine for the carousel to finish initialising before jumping to the entry named
 * by the scene transfer id. SetWantedView fills the shared widgets for one entry and records
 * m_layout and m_userWantedData, which OnUpdate reads each frame to run the grey-out sequence for
 * a cleared result. Receiving goes through a network call and a flash effect, and the tap guard
 * stays set until that effect finishes. The count-up animation and the limit timer both read
 * m_userWantedData, so SetWantedView must run first.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

// Popup for wanted info
public class WantedPopup : SubDialog
{

	/// <summary>
	/// Upper limit on pager dots; SetPageView clamps indexes to this limit minus one.
	/// </summary>
	private const int PAGEVIEW_MAX_COUNT = 20;
	/// <summary>
	/// Number of star sprites, matched against m_nRarity in SetWantedView.
	/// </summary>
	private const int MAX_STAR_NUM = 4;

	/// <summary>
	/// Longest count-up time in seconds, reached at 30 or more achievements.
	/// </summary>
	private const float HUNTNUM_UPDATE_DURATION = 0.7f;

	/// <summary>
	/// Number of frames the carousel must stay still before the cancel button reappears.
	/// </summary>
	private const int WAIT_COUNT_APPEAR_CANCEL_BTN = 5;

	/// <summary>
	/// Dots sit CELL_SPAN_BASE apart, and the line between two dots sits half a span past the left
	/// one.
	/// </summary>
	private const int CELL_SPAN_BASE = 28; // The distance between the cells
	private const int MARGIN_BANNER_FRAME = 23;

	/// <summary>
	/// Which state SetWantedView draws; OnUpdate only acts on InOrderResult.
	/// </summary>
	public enum eLayout
	{
		NotOrder = 0,	// 不参加
		InOrder,		// 参加中
		InOrderResult,	// 参加結果表示
		OrderAchieved,  // 報酬受け取り済み

	}

	private enum eEffectMode
	{
		BEFORE = 0, // ワンテンポの作り
		CLOSE_MARK,	// 閉じるマークが消えるとき
		END,		// エフェクトが終了したとき
		NUM,	
	}

	private enum eEffect
	{
		CLOSE_MARK = 0,	    // 閉じるマークが消えるエフェクト
		WANTED_BG_GRAY,     // 背景がグレーアウトするエフェクト
		NUM,
	}

	/// <summary>
	/// Set only by SetWantedView and switched on every frame in OnUpdate.
	/// </summary>
	private eLayout					m_layout;
	/// <summary>
	/// Moves BEFORE to CLOSE_MARK when the grey-out starts and to END from the effect callback, so
	/// the grey-out runs once.
	/// </summary>
	private eEffectMode				m_effectMode;
	private UserWantedData			m_userWantedData;
	[SerializeField] private UIButton		m_btnCancel;
	[SerializeField] private UISprite		m_spBg;
	[SerializeField] private UITexture		m_texUnitBg;		//金のフレーム
	[SerializeField] private UITexture		m_texGrayUnitBg;		// 銀のフレーム
	[SerializeField] private UITexture		m_texUnit;
	[SerializeField] private UITexture		m_texGrayUnit;		// モンスターイラストのグレー
	[SerializeField] private UISprite[]		m_spStars = new UISprite[MAX_STAR_NUM];
	[SerializeField] private UILabel		m_lbDesc;
	[SerializeField] private UpdateLabel	m_updator;
	[SerializeField] private UILabel		m_lbHuntCnt;
	[SerializeField] private UILabel		m_lbNeedHuntCnt;
	[SerializeField] private UILabel		m_lbLmtTimeDesc;
	[SerializeField] private UISprite		m_spLmtTimeBg;
	[SerializeField] private UILabel		m_lbLmtTime;
	[SerializeField] private UILabel		m_lbPresent;
	[SerializeField] private UILabel		m_lbPresentDesc;
	[SerializeField] private UILabel		m_lbReceivedBtn;
	[SerializeField] private UIButton		m_btnReceived;
	[SerializeField] private UILabel		m_lbBottomBtn;
	[SerializeField] private UIButton 		m_btnBottom;
	[SerializeField] private TimerView		m_timerView;
	[SerializeField] private GameObject		m_objRootCountup;
	[SerializeField] private UILabel		m_lblCount;
	[SerializeField] private UILabel		m_lblCountHuntText;
	[SerializeField] private UILabel		m_lblCountHuntBodyText;

	[SerializeField] private ICenterItem	m_prefWantedPopup;
	[SerializeField] private CenterRoot		m_centerWantedPopup;
	[SerializeField] private GameObject		m_ScrollViewBtnRoot;

	/// <summary>
	/// Set while a receive request and its flash effect are in progress; clicks are ignored while
	/// it is set.
	/// </summary>
	private bool					m_TapGuardFlg = false;
	private HANDLE					m_countUpSe;
	private int						m_HuntCntStartValue = 0;
	private int						m_HuntCntEndValue = 0;

	// エフェクト
	private BaseUIEffectController[] m_Effect = new BaseUIEffectController[2];
	private BaseUIEffectController	m_EffectFlash = new BaseUIEffectController();

	private List<UserWantedData>	m_lWantedData = new List<UserWantedData>();

	private ResourceObj 			m_resObj = null;
	private ResourceObj 			m_resBgObj = null;

	private bool					m_bFlagCountUp = false;

	/// <summary>
	///	手配書一覧からの遷移だったらコールバックを呼ぶ 
	/// </summary>
	private System.Action 			m_callback;

	// ページ送り
	[SerializeField] private GameObject		m_goPagePrefab;
	[SerializeField] private GameObject		m_goPageLinePrefab;
	[SerializeField] private GameObject		m_goPageSelected;
	[SerializeField] private GameObject		m_goPageRoot;
	[SerializeField] private UIWidget		m_goPageFrameSprite;
	private List<GameObject>		m_goPageList = new List<GameObject>();
	private List<GameObject>		m_goPageLineList = new List<GameObject>();
	/// <summary>
	/// Total entry count; SetPageView takes the page index modulo this value, so it must be nonzero
	/// before SetPageView runs.
	/// </summary>
	private int						m_defaultCnt = 0;

	//バツ印を出すまでのカウント
	private int						m_nAppearCntCancelBtn = 0;

	//初期Index設定まで終わったか
	private bool 					m_isSetIndexFinish = false;

	public override void Init(BaseDialog.stDialogEntity param)
	{
		// A missing transfer value becomes 0, which is then compared against every entry's
		// m_nUserWantedId.
		var trnsWantedIdObj	= SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("TrnUserWantedId", true);
		ulong nTransWantedId = trnsWantedIdObj != null ? (ulong)trnsWantedIdObj : 0;
		// 付与中の手配書以外から呼ばれた場合、ボタン類を非表示にする
		bool isCenterWanted = false;
		m_isSetIndexFinish = false;
		int nStartWantedIndex = 0;
		
		Hashtable wantedData = param.exParam as Hashtable;
		// exParam must be a Hashtable with the keys wantedDataList, wantedListCallback and layout.
		m_lWantedData = wantedData["wantedDataList"] as List<UserWantedData>;
		m_callback = wantedData["wantedListCallback"] as System.Action;
		eLayout layout = (eLayout)(int)wantedData["layout"];
		bool isResultSave = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo() == (int)SceneManager.eScreenState.QuestResultScoreMenu;
		m_effectMode = eEffectMode.BEFORE;

		List<ICenterItem.stCenterItem> listCenterPopupItem = new List<ICenterItem.stCenterItem>();
		// With an empty list no id can match, so isCenterWanted stays false and the message popup
		// below is always shown.
		if(m_lWantedData.Count != 0)
		{
			//D0の件　ソートロジック切り替え
			m_lWantedData.Sort((a, b) => {
				int nWantedId = b.m_nRarity - a.m_nRarity;
				if (nWantedId == 0) {
					return (int)(a.m_nUserWantedId - b.m_nUserWantedId);
				} else {
					return nWantedId;
				}
			});
			for(int i = 0; i < m_lWantedData.Count; i++)
			{
				var prefParam = new Hashtable();
				prefParam["WantedListItem"] = m_lWantedData[i].m_WantedListItem;
				prefParam["WantedList"] = m_lWantedData;
				prefParam["ListCount"] = m_lWantedData.Count;

				// If several entries match, the last one wins as the start index.
				if (m_lWantedData[i].m_nUserWantedId == nTransWantedId)
				{
					isCenterWanted = true;
					nStartWantedIndex = i;
				}
				listCenterPopupItem.Add(new ICenterItem.stCenterItem(m_prefWantedPopup, prefParam, i, null));
			}
			m_lbBottomBtn.text = TextGetter.Get("Quest_WildHunt_DoHunting");
			CreatePageView(m_lWantedData.Count);
			SetPageView(0);
		}
		else
		{
			// With no entries only the layout from the parameters is drawn, with no entry data.
			SetWantedView(layout, null);
		}

		// Items are handed over in sorted order, so a carousel index equals an index into
		// m_lWantedData.
		m_centerWantedPopup.Init(listCenterPopupItem, true, false, 5f);
		m_centerWantedPopup.callback = WantedChangeCallback;
		m_centerWantedPopup.callbackSetPageView = WantedChangeSetPageView;
		// The next and back buttons are only shown when there is more than one entry to scroll to.
		m_ScrollViewBtnRoot.SetActive(m_lWantedData.Count > 1);

		//付与中の手配書以外から呼ばれた場合、指定の子が中央極まで移動してから表示する
		MenuManager.Instance.StartCoroutine(waitPopupInitFinish(nStartWantedIndex, isCenterWanted));

		callback = param.btnFunc;
		// 付与済み(増殖中)の手配書以外から呼ばれたとき、上段の手配書を押したとき
		if(isCenterWanted == false)
		{
			// Window and background are hidden here and stay hidden, because waitPopupInitFinish
			// later applies the same false value.
			window.gameObject.SetActive(isCenterWanted);
			bg.gameObject.SetActive(isCenterWanted);
			string message = TextGetter.Get("Quest_WildHunt2_TryWantedReceive");
			BaseDialog.stDialogEntity messageData =
			new BaseDialog.stDialogEntity
			{
				btnType = BaseDialog.eBtnType.OnlyOk,
				centerBtn = TextGetter.Get("Popup_Ok"),
				title = string.Empty,
				message = message,
				btnFunc = OnClickMessagePopup,
			};
			MenuManager.Instance.ShowPopup(
			MenuManager.eDialogType.Plane,
			messageData
			);
		}
	}


	/// <summary>
	/// Closes this dialog when the OK button of the message popup is pressed.
	/// </summary>
	private bool OnClickMessagePopup(int index)
	{
		OnClick((int)BTN.CLOSE);
		return true;
	}


	/// <summary>
	/// Polls once per frame, because GoToIndex needs the carousel items to exist before it can move
	/// to one.
	/// </summary>
	private IEnumerator waitPopupInitFinish(int index, bool visible)
	{
	    while (m_centerWantedPopup.m_isInitFinish == false)
		{
            yield return null;
        }
		// GoToIndexEndCallback marks the jump as done, which lets WantedChangeCallback start
		// playing swipe sounds.
		m_centerWantedPopup.GoToIndex(index, 10000, GoToIndexEndCallback);
		window.gameObject.SetActive(visible);
		bg.gameObject.SetActive(visible);
	}

	private void GoToIndexEndCallback()
	{
		m_isSetIndexFinish = true; 
	}

	/// <summary>
	/// Skips the sound during setup so the jump to the start index does not play a swipe sound.
	/// </summary>
	private void WantedChangeCallback(int idx)
	{
		if(m_centerWantedPopup.m_isInitFinish == false 
			|| m_isSetIndexFinish == false)
		{
			return;
		}

		OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Common_Swipe);
	}
	
	private void WantedChangeSetPageView(int idx)
	{
		SetPageView(idx);
	}
	
	protected override void OnUpdate()
	{
		if (AnimationFinish == false)
		{
			return;
		}
		
		// Hides the cancel button while the carousel moves, then counts frames once it stops. From
		// 5 the counter drops to -1 on the sixth still frame, and the button shows on the seventh.
		if (m_lWantedData.Count > 1 && m_btnCancel != null)
		{
			if (m_centerWantedPopup.IsMoving() == true)
			{
				// 移動が始まったら隠す
				m_nAppearCntCancelBtn = WAIT_COUNT_APPEAR_CANCEL_BTN;
				m_btnCancel.gameObject.SetActive(false);
			}
			else if (m_centerWantedPopup.IsMoving() == false)
			{
				// 移動が終わって待ち時間も終わっていたら出現させる
				if (m_nAppearCntCancelBtn < 0)
				{
					m_nAppearCntCancelBtn = 0;
					m_btnCancel.gameObject.SetActive(true);
				}
				else
				{
					m_nAppearCntCancelBtn--;
				}
			}
			
		}

		switch(m_layout)
		{
			case eLayout.InOrder:
				break;

			case eLayout.InOrderResult:
				// Nothing happens until the entry is cleared and the count-up root is hidden
				// again.
				if(m_userWantedData.m_nClearFlg == 0 || m_objRootCountup.activeSelf == true)
				{
					break;
				}
				
				// Entering CLOSE_MARK here keeps this block from running again on later frames.
				if(m_Effect[0] == null && m_effectMode == eEffectMode.BEFORE)
				{
					m_effectMode = eEffectMode.CLOSE_MARK;
					OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Garden_Powerup_Success_02);
					// 退室時に消えるはずのエフェクトだからSingletonのものでフラグをセット
					m_EffectFlash = SingletonMonoBehaviour<EffectManager>.Instance.UIEffectStart(
																	centerLayout, 
																	EffectManager.e2DEffectCode.WildhuntWantedClose,
																	pos: Vector3.zero,
																	_callBack: () => {
																						m_effectMode = eEffectMode.END;
																						m_btnBottom.gameObject.SetActive(true);
																						return; });

					m_texUnit.gameObject.SetActive(false);
					m_texGrayUnit.gameObject.SetActive(true);
					m_texUnitBg.gameObject.SetActive(false);
					m_texGrayUnitBg.gameObject.SetActive(true);
					for (int i=0; i<m_spStars.Length; i++) {
						// Yellow stars become their second yellow sprite and every other star
						// becomes the second red sprite.
						m_spStars[i].spriteName = (m_spStars[i].spriteName == "questlist_other_staryellow01") ? "questlist_other_staryellow02" : "questlist_other_starred02";
					}
					m_spLmtTimeBg.spriteName = "question_other_timeframe03";
					// 43/255 is a dark grey used for the text and outlines of the greyed entry;
					// only the description text turns white.
					m_lbPresent.color = new Color(43f / 255f, 43f / 255f, 43f / 255f);
					m_lbPresent.effectColor = new Color(43f / 255f, 43f / 255f, 43f / 255f);
					m_lbLmtTimeDesc.color = new Color(43f / 255f, 43f / 255f, 43f / 255f);
					m_lbDesc.color = new Color(255f / 255f, 255f / 255f, 255f / 255f);
					m_lbDesc.effectColor = new Color(43f / 255f, 43f / 255f, 43f / 255f);
					m_lbNeedHuntCnt.color = new Color(43f / 255f, 43f / 255f, 43f / 255f);
					m_lbNeedHuntCnt.effectColor = new Color(43f / 255f, 43f / 255f, 43f / 255f);
					m_lbHuntCnt.color = new Color(43f / 255f, 43f / 255f, 43f / 255f);
					m_lbHuntCnt.effectColor = new Color(43f / 255f, 43f / 255f, 43f / 255f);
					m_lbPresentDesc.color = new Color(43f / 255f, 43f / 255f, 43f / 255f);
					m_lbPresentDesc.effectColor = new Color(43f / 255f, 43f / 255f, 43f / 255f);
				}
				else if(m_effectMode == eEffectMode.END)
				{

				}

				break;

			case eLayout.NotOrder:
				break;

			case eLayout.OrderAchieved:
				break;

			default:
				break;

		}
		
	}

	public void OnClickClose()
	{
		// The cancel sound plays even when the tap guard then blocks the close.
		OokamiSoundManager.PlaySeCancel(0.0f);
		if(m_TapGuardFlg)
		{
			return;
		}
		OnClick((int)BTN.CLOSE);
	}

	public void OnClickReceive()
	{
		OokamiSoundManager.PlaySeOk(0.0f);
		if(m_TapGuardFlg)
		{
			return;
		}
		// Set before the request so that repeated taps cannot send it twice; both the success path
		// and the failure path clear it again.
		m_TapGuardFlg = true;
		NetworkAPI_HuntWantedReceive api = new NetworkAPI_HuntWantedReceive();

		api.Run(
			//---------------------------------------------------------
			// 手配書受け取り成功
			(NetworkAPI_Base result) => {
				NetworkAPI_HuntWantedReceive apiHunt = result as NetworkAPI_HuntWantedReceive;
				// ワンテンポ開けてから情報を更新する

				// 退室時に消えるはずのエフェクトだからSingletonのものでフラグをセット
				m_EffectFlash = SingletonMonoBehaviour<EffectManager>.Instance.UIEffectStart(
																centerLayout, 											// 座標
																EffectManager.e2DEffectCode.WildhuntWantedFlash,		// エフェクトコード
																pos: Vector3.zero,														// 相対座標
																_callBack: () => {
																						m_TapGuardFlg = false;
																						// Shows the first entry returned by the request as
																						// InOrder, then tells the list screen through
																						// m_callback if one was given.
																						SetWantedView(eLayout.InOrder, apiHunt.GetHuntWantedData()[0]);
																						if(m_callback != null)
																						{
																							m_callback();
																						}
																						return; });
				
			},
			//---------------------------------------------------------
			//手配書受け取り失敗
			(NetworkAPI_Base result) => {
				m_TapGuardFlg = false;
				return; });
	}
	public void OnClickBottom()
	{
		OokamiSoundManager.PlaySeOk(0.0f);
		// Relabels a get-item button as close before OnClick, so the next press of this button
		// reads as close.
		if(m_lbBottomBtn.text == TextGetter.Get("Quest_WildHunt_LblButtonGetItem"))
		{
			m_lbBottomBtn.text = TextGetter.Get("Quest_WildHunt_LblButtonClose");
		}
		OnClick((int)BTN.OK);
	}

	public void OnClickNext()
	{
		m_centerWantedPopup.Next();
	}
	public void OnClickBack()
	{
		m_centerWantedPopup.Back();
	}
	/// <summary>
	/// Left empty so the dialog keeps its own size.
	/// </summary>
	public override void SetSize(Vector2 size)
	{
	}

	//--------------------------------------------------
	// ウィンドウ表示切替制御
	private void SetWantedView(eLayout layout, UserWantedData data, bool bResult = false)
	{
		m_layout = layout;
		//infoListのデータを表示する
		m_lbReceivedBtn.text = TextGetter.Get("Quest_WildHunt_BtnWantedReceive");
		if (layout != eLayout.NotOrder) {
			m_userWantedData = data;
			// The cancel button is hidden only for a result view.
			m_btnCancel.gameObject.SetActive(layout != eLayout.InOrderResult);
			for (int i=0; i<m_spStars.Length; i++) {
				// Stars below the rarity are yellow and the rest red; rarity 2 gives stars 0 and 1
				// yellow and stars 2 and 3 red.
				m_spStars[i].spriteName = (data.m_nRarity > i) ? "questlist_other_staryellow01" : "questlist_other_starred01";
				m_spStars[i].gameObject.SetActive(true);
			}
			m_lbDesc.text = data.m_strWantedMessage;
			// 処理中の場合、前回の情報を使う
			int nHuntCnt = (data.m_nBeforeAchievementCount == 0) ? data.m_nAchievementCount : data.m_nBeforeAchievementCount;
			m_lbHuntCnt.text = nHuntCnt.ToString();
			m_lbNeedHuntCnt.text = "/" + data.m_nClearAchievementCount.ToString() + TextGetter.Get("Quest_WildHunt_LblNum");
			m_lbLmtTimeDesc.text = TextGetter.Get("Quest_WildHunt_LblRemain");
			// The end time must match OokamiConst.FORMAT_DATEPARAM, or ParseExact throws; the
			// HH:mm text set here is then replaced by LimitTimeUpdate.
			DateTime endTime = DateTime.ParseExact(data.m_strEndTime, OokamiConst.FORMAT_DATEPARAM, null);
			string strendTime = endTime.Hour.ToString("00") + ":" + endTime.Minute.ToString("00");
			m_lbLmtTime.text = strendTime;
			m_lbPresent.text = TextGetter.Get("Quest_WildHunt_Reward");
			var item = SingletonMonoBehaviour<PlayerManager>.Instance.GetItemToPresent(data.m_nPresentCd, data.m_nPresentId);
			m_lbPresentDesc.text = item.name + " × " + data.m_nPresentCount.ToString();
			m_lbHuntCnt.gameObject.SetActive(true);
			m_lbNeedHuntCnt.gameObject.SetActive(true);
			m_lbLmtTimeDesc.gameObject.SetActive(true);
			m_spLmtTimeBg.gameObject.SetActive(true);
			m_lbLmtTime.gameObject.SetActive(true);
			m_lbPresent.gameObject.SetActive(true);
			m_lbPresentDesc.gameObject.SetActive(true);
			m_lbReceivedBtn.gameObject.SetActive(false);
			m_btnReceived.gameObject.SetActive(false);
			m_objRootCountup.SetActive(bResult);
			//ユニットにグレーかゴールドをセット
			m_texUnit.gameObject.SetActive(true);
			m_texGrayUnit.gameObject.SetActive(false);
			m_texUnitBg.gameObject.SetActive(true);
			m_texGrayUnitBg.gameObject.SetActive(false);
			//　一応、初期化は入れておく
			m_lbBottomBtn.text = bResult == false ? TextGetter.Get("Quest_WildHunt_DoHunting") : TextGetter.Get("Quest_WildHunt_LblButtonClose");
			m_lbBottomBtn.text = (data.m_nClearFlg == 1) ? TextGetter.Get("Quest_WildHunt_LblButtonGetItem") : m_lbBottomBtn.text ;
			// A cleared result hides the bottom button until the close-mark effect in OnUpdate
			// shows it again.
			m_btnBottom.gameObject.SetActive(!(layout == eLayout.InOrderResult && m_userWantedData.m_nClearFlg == 1));

			LimitTimeUpdate(data.m_nClearFlg);

		} else {
			// Receive layout: stars and numbers are hidden, and only the receive button and the
			// cancel button stay visible.
			m_btnCancel.gameObject.SetActive(true);
			for (int i=0; i<m_spStars.Length; i++) {
				m_spStars[i].gameObject.SetActive(false);
			}

			m_lbDesc.text = TextGetter.Get("Quest_WildHunt_TryWantedReceive");
			m_lbReceivedBtn.text = TextGetter.Get("Quest_WildHunt_BtnWantedReceive");
			m_btnCancel.gameObject.SetActive(layout != eLayout.InOrderResult);
			// 数値隠す
			m_lbHuntCnt.gameObject.SetActive(false);
			m_lbNeedHuntCnt.gameObject.SetActive(false);
			m_lbLmtTimeDesc.gameObject.SetActive(false);
			m_spLmtTimeBg.gameObject.SetActive(false);
			m_lbLmtTime.gameObject.SetActive(false);
			m_lbPresent.gameObject.SetActive(false);
			m_lbPresentDesc.gameObject.SetActive(false);
			m_lbReceivedBtn.gameObject.SetActive(true);
			m_btnReceived.gameObject.SetActive(true);
			m_objRootCountup.SetActive(false);
			m_lbBottomBtn.text = TextGetter.Get("Dialog_Btn");
			m_btnBottom.gameObject.SetActive(false);
		}
	}

	private void HuntCntUpdate()
	{
		// 参加中かつ未達成で参加が終了したときはアニメーションでカウントアップさせる
		if (m_userWantedData.m_nBeforeAchievementCount != m_userWantedData.m_nAchievementCount &&
			m_userWantedData.m_nAchievementCount != 0 &&		// 未達成の場合はキャンセル時にすぐWanted一覧の方に画面戻るから更新しない
			SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo() == (int)SceneManager.eScreenState.QuestResultScoreMenu) {
			m_lblCount.text = string.Empty;
			m_lbHuntCnt.gameObject.SetActive(false);
			MenuManager.Instance.StartCoroutine(WaitObjectCoroutine());
		} else {
			m_objRootCountup.SetActive(false);
			m_lbHuntCnt.gameObject.SetActive(true);
		}

	}

	private void OnUpdateLabel(int val)
	{
		// Called on each updater tick, formatting the value with thousands separators.
		m_lblCount.text = OokamiUtil.NumberToString1000Separator(val);
	}

	/// <summary>
	/// Stops the loop sound, then shows the final count for one second before switching back to the
	/// plain label.
	/// </summary>
	private void EndUpdate()
	{
		StopCountUpSe();
		m_updator.Pause();
		m_lblCount.text = OokamiUtil.NumberToString1000Separator(m_userWantedData.m_nAchievementCount);
		StartCoroutine(DeleteCountObjectCoroutine());
	}

	private void PlayCountUpSe()
	{
		// Stops any sound still playing on the stored handle, then starts a looping count sound
		// only when there is something to count.
		StopCountUpSe();
		if (OokamiSoundManager.IsPlayingSe(m_countUpSe) == false && (m_userWantedData.m_nAchievementCount != 0)) {
			m_countUpSe = OokamiSoundManager.PlaySe(eSeId.Quest_Score_Count, isLoop:true);
		}
	}

	private void StopCountUpSe()
	{
		// Only calls OokamiSoundManager.AllRemoveSe while the stored handle is still playing.
		if (OokamiSoundManager.IsPlayingSe(m_countUpSe)) {
			OokamiSoundManager.AllRemoveSe();
		}
	}

	private void LimitTimeUpdate(int nClear = 0)
	{
		DateTime endTime = DateTime.ParseExact(m_userWantedData.m_strEndTime, OokamiConst.FORMAT_DATEPARAM, null);
		// The remaining time is measured against server time, not the device clock.
		TimeSpan deadLineTime = endTime - NetworkAPI.GetServerTime();

		// Not cleared with time left starts a per-second countdown; cleared shows nothing; expired
		// shows the time-up text. 90 minutes left shows 01:30, and since Hours is only the hour
		// part, 25 hours shows 01:00.
		if (deadLineTime.TotalSeconds > 0 && nClear == 0 ) {
			m_timerView.StartTimer(
				(float)deadLineTime.TotalSeconds,
				updateInterval: 1f,
				onUpdate: (timespan) =>
				{
					string strendTime = timespan.Hours.ToString("00") + ":" + timespan.Minutes.ToString("00");
					m_lbLmtTime.text = strendTime;
				},
				onFinish: () =>
				{
					m_lbLmtTime.text = TextGetter.Get("Quest_WildHunt_Timeup");
				},
				isPause: true);
		} else if(nClear == 1) {
			m_lbLmtTime.text = string.Empty;
		} else
		{
			m_lbLmtTime.text = TextGetter.Get("Quest_WildHunt_Timeup");
		}
	}

	private IEnumerator DeleteCountObjectCoroutine()
	{
		yield return new WaitForSeconds(1f);

		m_objRootCountup.SetActive(false);
		m_lbHuntCnt.gameObject.SetActive(true);
	}

	/// <summary>
	/// Waits for the dialog animation, plus half a second, so the count-up is seen.
	/// </summary>
	private IEnumerator WaitObjectCoroutine()
	{
		while (AnimationFinish == false) {
			yield return null;
		}
		yield return new WaitForSeconds(0.5f);

		if(m_lWantedData.Count != 0)
		{
			// The starting text comes from the first list entry, while the updater itself runs
			// from m_userWantedData.
			m_lblCount.text = m_lWantedData[0].m_nBeforeAchievementCount.ToString();
		}
		// Scales the time with the count, capped at 30: a count of 15 gives 0.7 × 0.5 = 0.35 s, 30
		// or more gives 0.7 s, and a count of 0 uses 0.1 s.
		float duration = HUNTNUM_UPDATE_DURATION * (Mathf.Min(m_userWantedData.m_nAchievementCount, 30) / 30f);
		m_updator.InitAndUpdate(m_userWantedData.m_nBeforeAchievementCount, m_userWantedData.m_nAchievementCount, (m_userWantedData.m_nAchievementCount != 0) ? duration : 0.1f, OnUpdateLabel, EndUpdate);
		PlayCountUpSe();
	}

	//--------------------------------------------------
	//演出関係
	/// <summary>
	/// エフェクトを入れていく
	/// </summary>
	/// <param name="nEffectType"></param>
	public void EffectStart(int nEffectType)
	{
		// The int must be a valid eEffect value; 0 starts the close mark and 1 starts the
		// grey-out, both on this object, and other values do nothing.
		switch((eEffect)nEffectType)
		{
			case eEffect.CLOSE_MARK:
				m_Effect[0] = SingletonMonoBehaviour<EffectManager>.Instance.UIEffectStart(
														gameObject, 			// 座標
														EffectManager.e2DEffectCode.WildhuntWantedClose,		// エフェクトコード
														pos: Vector3.zero,														// 相対座標
														_callBack: null); 											// コールバック
				break;

			// 背景グレー
			case eEffect.WANTED_BG_GRAY:
				m_Effect[1] = SingletonMonoBehaviour<EffectManager>.Instance.UIEffectStart(
														gameObject, 			// 座標
														EffectManager.e2DEffectCode.WildhuntWantedGrayOut,		// エフェクトコード
														pos: Vector3.zero,														// 相対座標
														_callBack: null); 											// コールバック
				break;

			default:
				break;
		}
	}


	/// <summary>
	/// エフェクトの後始末
	/// </summary>
	private void EffectEnd()
	{
		// Walks every eEffect slot, and EffectDestroy skips the empty ones.
		for(int i = 0; i < (int)eEffect.NUM; i++)
		{
			EffectDestroy(m_Effect[i]);
			
		}
	}
	
	//Controllerからゲームオブジェクトを消す
	private void EffectDestroy(BaseUIEffectController controller)
	{
		if(controller != null)
		{
			// The object is deactivated first because Destroy only takes effect later in the
			// frame.
			controller.gameObject.SetActive(false);
			Destroy(controller.gameObject);
		}

	}

	/// <summary>
	/// ページャーの作成
	/// </summary>
	private void CreatePageView(int length)
	{
		// "総数"を個数
		m_defaultCnt = length;

		// Clears the dots of any earlier call before new ones are built.
		RemovePageView();
		
		for(int i=0; i < length; i++)
		{
			// Draws at most PAGEVIEW_MAX_COUNT dots even when length is larger.
			if(i == PAGEVIEW_MAX_COUNT)
			{
				break;
			}

			// 横線の作成
			if (i != 0)
			{
				GameObject goPageLineObj = Instantiate(m_goPageLinePrefab) as GameObject;
				m_goPageLineList.Add(goPageLineObj);
				goPageLineObj.transform.AttachParent(m_goPageRoot.transform);
				// For i = 2 the line sits at 28 × 1 + 14 = 42, halfway between dots at 28 and 56.
				goPageLineObj.transform.SetPosX(CELL_SPAN_BASE * (i-1) + 14);
				goPageLineObj.SetActive(true);
			}
		
			// オブジェクトを作成
			GameObject goPageObj = Instantiate(m_goPagePrefab) as GameObject;
			m_goPageLineList.Add(goPageObj);
			goPageObj.transform.AttachParent(m_goPageRoot.transform);
			goPageObj.transform.SetPosX(CELL_SPAN_BASE * i);
			goPageObj.SetActive(true);
		}

		// コンテンツの座標を中心に調整
		m_goPageRoot.transform.SetPosX(m_goPageFrameSprite.transform.GetPosX() - m_goPageFrameSprite.width / 2 + MARGIN_BANNER_FRAME);
	}
	
	/// <summary>
	/// ページの切り替えをする
	/// </summary>
	private void SetPageView(int index)
	{
		// 20件以上の場合
		if(index >= PAGEVIEW_MAX_COUNT)
		{
			// Any index past the last dot stays on dot 19.
			index = PAGEVIEW_MAX_COUNT - 1;
		}

		// 現在地を現す
		int nCnt = index % m_defaultCnt;
		// With 5 entries and index 3 the marker goes to 28 × 3 = 84.
		m_goPageSelected.transform.SetPosX(CELL_SPAN_BASE * nCnt);
		m_goPageSelected.SetActive(true);
	}

	/// <summary>
	/// ページャーのすべてを破棄する
	/// </summary>
	private void RemovePageView()
	{
		// ローテーションの部分
		foreach ( GameObject obj in m_goPageList)
		{
			Destroy(obj);
		}

		// 横線
		foreach ( GameObject goLine in m_goPageLineList)
		{
			Destroy(goLine);
		}

		// Clears the lists so a later call does not destroy the same objects twice.
		m_goPageList.Clear();
		m_goPageLineList.Clear();
	}
}
