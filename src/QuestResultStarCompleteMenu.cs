/*
 * Runs the result screen that reveals newly earned stage stars and, when every star is earned,
 * plays a completion effect and a popup. PreActions reads the "ResultData" transfer data. With no
 * data, or with no newly earned star, it calls Skip, and OnEnable then moves straight on to the
 * next screen. Otherwise it fills up to three star rows and the reward label, with stars earned
 * before the quest already checked and counted in m_starCnt out of m_starTotalCnt. After the
 * screen has come in, RunStarComplete checks each newly earned star in turn and updates the fill
 * gauge, then ShowComplete picks between the completion sequence and enabling the next button.
 * m_tapEnable keeps OnClickNext inert until that point.
 */
using UnityEngine;
using System.Collections;

public class QuestResultStarCompleteMenu : OokamiBaseMenu {

	//関連UI
	[SerializeField]
	private UILabel[]        m_starLabels;
	[SerializeField]
	private UISprite[]       m_starIcons;
	[SerializeField]
	private UISprite		 m_starComp;
	[SerializeField]
	private GameObject       m_rootObject;
	[SerializeField]
	private LoadIcon		 m_loadIcon;
	[SerializeField]
	private UILabel			 m_compItemName;
	[SerializeField]
	private GameObject		 m_Btn;

	/// <summary>
	/// Checked stars so far and non-empty star slots; together they drive the gauge fill and the
	/// completion test in ShowComplete.
	/// </summary>
	private int   m_starCnt;
	private int   m_starTotalCnt;
	private const float STAR_DELAY = 0.2f;
	private QuestResultData m_data;
	private bool m_tapEnable;
	private bool m_isSkip;

	public void Init() {
		m_isInit = true;

		InitStarCompItem();
	}

	/// <summary>
	/// 強制・暗転状態
	/// </summary>
	private void Skip() {
		// OnEnable reads this flag, so calling Skip before the screen is enabled makes it move
		// straight on to the next screen.
		m_isSkip = true;
		m_rootObject.SetActive(false);
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private void InitStar() {
		// Both counters are reset because PreActions reaches this method twice, once directly and
		// once through Init and InitStarCompItem; without the reset the counts would double.
		m_starCnt = 0;
		m_starTotalCnt = 0;
		InitStar(m_data.m_mstStarId[0], 0, m_data.m_beforeStarFlag[0], ref m_starCnt, ref m_starTotalCnt);
		InitStar(m_data.m_mstStarId[1], 1, m_data.m_beforeStarFlag[1], ref m_starCnt, ref m_starTotalCnt);
		InitStar(m_data.m_mstStarId[2], 2, m_data.m_beforeStarFlag[2], ref m_starCnt, ref m_starTotalCnt);

		SetStarSprite();
	}

	private void SetStarSprite() {
		// Rounds the fill to one decimal, e.g. 1 of 3 gives 3.33 → 3 → 0.3 and 2 of 3 gives 6.67 →
		// 7 → 0.7. A zero total leaves the fill untouched instead of dividing by zero.
		if (m_starTotalCnt != 0)
			m_starComp.fillAmount = Mathf.Round(((float)m_starCnt / m_starTotalCnt) * 10.0f) / 10.0f;
	}

	/// <summary>
	/// ステージ星獲得演出アニメーション
	/// </summary>
	private bool CheckGetStar() {
		bool isRun = false;
		for (int i = 0; m_data.m_mstStarId.Length > i; ++i) {
			// A star counts as newly earned only when its slot has an id, it was not cleared
			// before the quest (0) and it is cleared after it (1). QuestResultTransition uses the
			// same test to decide whether to open this screen.
			if (m_data.m_mstStarId[i] != 0 && m_data.m_afterStarFlag[i] == 1 && m_data.m_beforeStarFlag[i] == 0) {
				isRun = true;
				break;
			}
		}
		return isRun;
	}
	
	/// <summary>
	/// ステージ星獲得報酬
	/// </summary>
	private void InitStarCompItem() {
		m_loadIcon.SetIconSprite(m_data.m_presentCd, m_data.m_presentId, m_data.m_SlotCd);

		var item = SingletonMonoBehaviour<PlayerManager>.Instance.GetItemToPresent(m_data.m_presentCd, m_data.m_presentId);

		if (item != null) {
			// The item name is shown in yellow, and a "×count" suffix is added only for counts
			// above 1, e.g. 3 gives "name×3" while 1 gives just the name.
			OokamiUtil.SetLabelM(m_compItemName, NGUIColorFormatUtil.ChangeColorToString(item.name, UtilColor.YellowFont) + ((m_data.m_presentCount <= 1) ? string.Empty : "×" + m_data.m_presentCount));
		} else {
			// Used when the present code and id do not resolve to an item.
			OokamiUtil.SetLabelM(m_compItemName, TextGetter.Get("StarCompName_Error"));
		}

		InitStar();
	}

	private void InitStar(int id, int idx, int cleared, ref int cnt, ref int total) {
		// An id of 0 marks an empty slot: its label and icon are hidden and it is left out of the
		// total, so two filled slots give a total of 2.
		if (id == 0) {
			m_starLabels[idx].gameObject.SetActive(false);
			m_starIcons[idx].gameObject.SetActive(false);
			return;
		}

		m_starLabels[idx].gameObject.SetActive(true);
		m_starIcons[idx].gameObject.SetActive(true);

		total += 1;

		// The description comes from the star master, looked up by the id as a string.
		OokamiUtil.SetLabelM(m_starLabels[idx], MasterBase<MasterStar, MasterStar.MasterStarData>.Get(id.ToString()).star_desc);
		 
		SetClearSprite(m_starIcons[idx], cleared == 1, ref cnt);
	}

	private void SetClearSprite(UISprite sprite, bool flg, ref int cnt) {
		if (flg) {
			sprite.spriteName = "questresult_icon_checkon01";
			// Only a checked star increments the counter passed by reference, which here is
			// m_starCnt.
			cnt += 1;
		} else {
			sprite.spriteName = "questresult_icon_checkoff01";
		}
	}

	/// <summary>
	/// ステージ星獲得演出アニメーション
	/// </summary>
	private IEnumerator RunStarComplete() {

		// Newly earned stars were drawn unchecked at init because their before flag is 0. Each one
		// now waits STAR_DELAY, is checked without the loop waiting on that, and then the loop
		// waits for its effect.
		for (int i = 0; m_data.m_mstStarId.Length > i; ++i) {
			if (m_data.m_mstStarId[i] != 0 && m_data.m_beforeStarFlag[i] == 0 && m_data.m_afterStarFlag[i] == 1) {
				yield return new WaitForSeconds(STAR_DELAY);
				StartCoroutine(InitStarWaitForSeconds(m_starIcons[i], true));
				yield return StartCoroutine(RunStarAnimation(m_starIcons[i].gameObject));
			}
		}
		
		ShowComplete();
	}
	
	private IEnumerator InitStarWaitForSeconds(UISprite sprite, bool flg) {
		// The check sprite and m_starCnt change at once. The gauge only refreshes after a further
		// STAR_DELAY, while the star effect is still playing.
		SetClearSprite(sprite, flg, ref m_starCnt);
		yield return new WaitForSeconds(STAR_DELAY);
		SetStarSprite();
	}

	/// <summary>
	/// ステージ星獲得演出アニメーション
	/// </summary>
	private IEnumerator RunStarAnimation(GameObject obj) {
		SingletonMonoBehaviour<EffectManager>.Instance.UIEffectStart(obj, EffectManager.e2DEffectCode.StarCompSingle, new Vector3(0, 0, 0), () => {});
		// The wait is a fixed 0.3 seconds; it does not wait for the effect to end, because the
		// effect's callback is empty.
		yield return new WaitForSeconds(0.3f);
	}

	/// <summary>
	/// 星報酬プレゼント演出
	/// </summary>
	private void ShowComplete() {
		// ステージ星獲得なし
		if (m_starCnt == 0) {
			m_Btn.SetActive(true);
			m_tapEnable = true;
			return;
		}

		// ステージ星コンプエフェクト
		if (m_starCnt == m_starTotalCnt) {
			StartCoroutine(ShowCompleteProc());
		} else {
			m_Btn.SetActive(true);
			m_tapEnable = true;
		}
	}

	private IEnumerator ShowCompleteProc() {
		bool flg = false;
		SingletonMonoBehaviour<EffectManager>.Instance.UIEffectStart(m_starComp.gameObject, EffectManager.e2DEffectCode.StarCompAll, new Vector3(0, 0, 0), () => { flg = true; });
		// Polls every frame until the StarCompAll effect calls back. Only then is the popup shown.
		while (!flg) {
			yield return null;
		}

		// ポップ表示
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("Quest_ResultStarComplete"), TextGetter.Get("Quest_ResultStarCompleteMessage"), () => {
			// The next button and taps are enabled only from the popup's button handler.
			m_tapEnable = true;
			m_Btn.SetActive(true);
			return true;
		});
	}
	#region OverRide_OokamiBaseMenu
	private void Awake() {
		m_isInit = false;

		SetInfoMySelf();
		SetPreLoadList();
	}

	private void OnEnable() {
		base.OnEnable();
		// Moves on without showing anything when PreActions has already called Skip for this
		// screen.
		if (m_isSkip) {
			GoNextScreen();
		}
	}

	private void Start() {
	}

	private void Update() {
		CheckSelfDelete();
	}

	/// <summary>
	/// データセット前処理
	/// </summary>
	protected override void PreActions() {

		m_data = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("ResultData", true) as QuestResultData;

		// Both the missing-data path and the no-new-star path skip the screen. m_PreActionCallback
		// below still runs on every path.
		if (m_data == null) {
			Skip();
		} else {
			//星獲得演出
			if (CheckGetStar()) {
				InitStar();
				Init();
			} else {
				//星獲得なし
				Skip();
			}
		}

		//前処理呼び出し
		m_PreActionCallback(true);
	}

	/// <summary>
	/// 自情報セット
	/// </summary>
	private void SetInfoMySelf()
	{
		SetScreenNo(SceneManager.eScreenState.QuestResultStarCompleteMenu);
		m_PreLoadList.Add(m_ScreenNo);
	}

	/// <summary>
	/// 次画面への自動遷移を行わない場合の必要読み込みデータセット
	/// </summary>
	private void SetPreLoadList()
	{
		m_PreLoadList.Add((int)SceneManager.eScreenState.QuestListMenu);
	}

	public void OnClickNext() {
		if (m_tapEnable) {
			GoNextScreen();
		}
	}

	private void GoNextScreen() {
		OokamiSoundManager.PlaySeOk();
		
		// Asks whether any result screen follows this one. Tutorial players always take the normal
		// GoToNext route, even when the result flow is over.
		bool isFinishStory = QuestResultTransition.IsResultFinish(m_ScreenNo, m_data);
		
		//正常遷移
		if (!isFinishStory || SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial)
		{
			ScreenTransitions(QuestResultTransition.GoToNext(m_ScreenNo, m_data));
		}
		//エピローグ 演出
		else
		{
			// The completion gauge object is hidden before the application layer opens, but only
			// when that layer targets QuestRaidMainMenu.
			if (m_data.m_applicationLayerObject.IsApplicationLayer() && m_data.m_applicationLayerObject.ScreenState == SceneManager.eScreenState.QuestRaidMainMenu) {
				m_starComp.gameObject.SetActive(false);
			}
			ApplicationLayerManager.Open(m_data.m_applicationLayerObject);
		}
	}
	
	/// <summary>
	/// 前画面Objオフ演出コールバック
	/// </summary>
	protected override void CompleteScreenOutHandler(BaseMenu.OnComplete _callback)
	{
		SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().Show();
		base.CompleteScreenOutHandler(_callback);
	}
	
	/// <summary>
	/// 画面オブジェクトオン演出コールバック
	/// </summary>
	protected override void CompleteScreenInHandler(BaseMenu.OnComplete _callback)
	{
		base.CompleteScreenInHandler(_callback);
		// The star sequence starts only after the base screen-in handler has run.
		StartCoroutine(RunStarComplete());
	}
	#endregion
}
