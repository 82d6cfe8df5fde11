/*
 * Runs a story scenario screen and then moves on to a next screen. On each enable, Init reads the
 * "StoryDebugMode", "NextScene", "ScenarioID" and "StoryType" transfer data. Without a scenario id
 * it goes straight to m_state, which defaults to QuestMenu. Otherwise it loads the "story"
 * scenario master and sends tutorial tracking tokens; LoadScenario then waits for the data, hides
 * the header and footer, and hands the scenario rows to the ScenarioEditor. The editor's end
 * listener, the skip button and each load failure all transition to m_state. Subclasses override
 * SetCallBackParam, SetInfoMySelf, SetPreLoadList and OnScenarioEnd to supply a callback, a
 * tutorial flag, a screen number or a different ending.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestStoryMenu : OokamiBaseMenu 
{
	public delegate void ExtraCallback(int extParam);

	#region enum
	public enum eStoryType {
		Other,
		Prologue,		//プロローグ
		Epilogue,		//エピローグ
		Tutorial,		//チュートリアル
	}
	#endregion

	#region SerializeField
	[SerializeField]
	private GameObject		m_topLatout;
	[SerializeField]
	private GameObject		m_bottomLatout;
	[SerializeField]
	protected ScenarioEditor m_editor;
	[SerializeField]
	private GameObject m_debugBtn;
	#endregion

	#region Variable
	[SerializeField]
	protected int m_scenarioId;

	protected eStoryType m_type = eStoryType.Other;

	/// <summary>
	/// This is the destination whenever the "NextScene" transfer data is absent.
	/// </summary>
	protected SceneManager.eScreenState m_state = SceneManager.eScreenState.QuestMenu;
	#endregion

	#region public
	protected ExtraCallback m_ExtCallback = null;
	protected bool					m_IsTutorial = false;
	#endregion

	#region MonoBehaviour
	private void Awake()
	{
		SetInfoMySelf();
		SetPreLoadList();

		// Wired once in Awake, so the editor's scenario end always calls the virtual
		// OnScenarioEnd.
		m_editor.OnScenarioEndListener = OnScenarioEnd;
	}

	private void OnEnable()
	{
		base.OnEnable();
		//独自パラメータのセット
		SetCallBackParam();

		//初期化
		Init(m_ExtCallback);
	}

	private void Start () {
	}
	
	private void Update () {
		CheckSelfDelete();
	}

	private void OnDisable() {
	}

	private void OnDestroy() {
		// Frees the story master that Init creates, when the screen is destroyed.
		MasterBase<MasterStoryScenario, List<MasterStoryScenario.MasterStoryScenarioData>>.Release();
	}
#endregion

	#region virtual Function
	protected virtual void SetCallBackParam(){
		m_ExtCallback = null;
		m_IsTutorial = false;
	}
	
	/// <summary>
	/// 自情報セット
	/// </summary>
	protected virtual void SetInfoMySelf()
	{
		// Unlike the result screens, this base version does not call SetScreenNo before
		// registering m_ScreenNo.
		m_PreLoadList.Add(m_ScreenNo);
	}

	/// <summary>
	/// スクリプトリストセット
	/// </summary>
	protected virtual void SetPreLoadList()
	{}
	#endregion

	#region Callback
	public void OnClickSkip() {
		ScreenTransitions(m_state);
	}
	#endregion

	#region Function
	protected void Init(ExtraCallback _callback = null) {
		// The debug button stays visible only when "StoryDebugMode" transfer data is present; the
		// null check allows layouts without that button.
		if (SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("StoryDebugMode", true) == null) {
			if (m_debugBtn != null) {
				m_debugBtn.SetActive(false);
			}
		}

		object nextScene = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("NextScene", true);
		if (nextScene != null)
		{
			// The stored object must unbox as an int before it is cast to the screen enum;
			// "StoryType" and "ScenarioID" below follow the same rule.
			m_state = (SceneManager.eScreenState)(int)nextScene;
		}

		object scenario_id = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("ScenarioID", true);
		if (scenario_id == null){
			// With no scenario id, the top layout is hidden and the screen leaves at once, without
			// loading the master.
			m_topLatout.SetActive(false);
			ScreenTransitions(m_state);
			return;
		}

		object type = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("StoryType", true);
		if (type != null) {
			m_type = (eStoryType)(int)type;
		}
			
		m_ExtCallback = _callback;
		
		m_scenarioId = (int)scenario_id;
		
		MasterBase<MasterStoryScenario, List<MasterStoryScenario.MasterStoryScenarioData>>.Create("story", false);
		
		StoryStartAdjustTracking();

		StartCoroutine(LoadScenario());
	}

	private List<MasterStoryScenario.MasterStoryScenarioData> m_dataList = null;
	private System.Collections.IEnumerator LoadScenario() {

		// Polls once per frame and checks for an error after each frame; an error leaves for
		// m_state.
		while (!MasterBase<MasterStoryScenario, List<MasterStoryScenario.MasterStoryScenarioData>>.IsEnableData()) {
			yield return null;

			if (MasterBase<MasterStoryScenario, List<MasterStoryScenario.MasterStoryScenarioData>>.IsError()) {
				ScreenTransitions(m_state);
				yield break;
			}
		}

		m_dataList = MasterBase<MasterStoryScenario, List<MasterStoryScenario.MasterStoryScenarioData>>.Get( m_scenarioId.ToString() );
		
		// An unknown or empty scenario id also leaves for m_state.
		if ( m_dataList == null || m_dataList.Count == 0 ) {
			ScreenTransitions( m_state );
			yield break;
		}

		//シーン読み込み中に表示されてしまうので、一時的に非表示にする。BaseSceneへ移行する時に表示する。
		if (SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader() != null)
			SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().Hide();
		if (SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter() != null)
			SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().Hide();

		// Waits until the editor has taken in the scenario rows, along with the callback and the
		// tutorial flag.
		yield return StartCoroutine(m_editor.SetScenario(m_dataList, m_ExtCallback, m_IsTutorial, true));

		StartCoroutine(WaitLoadBackground());
	}

	/// <summary>
	/// 上の文字群のグラビティ取得
	/// </summary>
	/// <returns>The top gravity.</returns>
	public Vector3 GetTopGravity() {
		// The top offset uses the y component of the clipping size; the bottom offset below uses
		// w.
		return new Vector3(0f, SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().y, 0f);
	}

	/// <summary>
	/// 下の文字群のグラビティ取得
	/// </summary>
	/// <returns>The bottom gravity.</returns>
	public Vector3 GetBottomGravity() {
		return new Vector3(0f, SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().w, 0f);
	}

	protected virtual void OnScenarioEnd() {
		ScreenTransitions(m_state);
	}

	/// <summary>
	/// チュートリアルストーリー開始アドジャス計測
	/// </summary>
	void StoryStartAdjustTracking() {
		// Tokens are sent only during the tutorial, only for prologues and epilogues, and only for
		// the listed tutorial states; Other sends nothing.
		if (!SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial) return;

		if (m_type == eStoryType.Tutorial) return;
		
		switch ( m_type ) {
			// プロローグ
			case eStoryType.Prologue:
				switch ((TutorialManager.eTutorialState)SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex)
				{
					// 期間限定クエスト 1
					case TutorialManager.eTutorialState.FirstQuestStart:
						SingletonMonoBehaviour<AdjustManager>.Instance.SendToken(AdjustManager.eTrackingPoint.Z0080_Story01_OP_Start);
						break;
					// 期間限定クエスト 2
					case TutorialManager.eTutorialState.SecondQuestStart:
						SingletonMonoBehaviour<AdjustManager>.Instance.SendToken(AdjustManager.eTrackingPoint.Z0130_Story02_OP_Start);
						break;
					// クエスト 1
					case TutorialManager.eTutorialState.ThirdQuestStart:
						SingletonMonoBehaviour<AdjustManager>.Instance.SendToken(AdjustManager.eTrackingPoint.Z0180_Story03_OP_Start);
						break;
				}
				break;
			// エピローグ
			case eStoryType.Epilogue:
				switch ((TutorialManager.eTutorialState)SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex)
				{
						// 期間限定クエスト 1
					case TutorialManager.eTutorialState.FirstQuestEnd:
						SingletonMonoBehaviour<AdjustManager>.Instance.SendToken(AdjustManager.eTrackingPoint.Z0100_Story01_EP_Start);
						break;
						// 期間限定クエスト 2
					case TutorialManager.eTutorialState.SecondQuestEnd:
						SingletonMonoBehaviour<AdjustManager>.Instance.SendToken(AdjustManager.eTrackingPoint.Z0150_Story02_EP_Start);
						break;
						// クエスト 1
					case TutorialManager.eTutorialState.ThirdQuestEnd:
						SingletonMonoBehaviour<AdjustManager>.Instance.SendToken(AdjustManager.eTrackingPoint.Z0210_Story03_EP_Start);
						break;
				}
				break;
		}
	}

	public System.Collections.IEnumerator WaitLoadBackground () {

		// Finishes only when the editor is no longer loading, its background load has finished and
		// its load has ended.
		while (m_editor.LoadingBG ||
		       !m_editor.FinishLoadBG ||
		       !m_editor.LoadEnd) {
			yield return null;
		}
	}

	private void DebugSuccess(NetworkAPI_Base api) {
		SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
		QuestResultData quest = ((NetworkAPI_QuestResult)api).GetResultData();
		// Stores the debug result as "ResultData" and enters the result chain at the score screen.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ResultData", quest);
		ScreenTransitions(SceneManager.eScreenState.QuestResultScoreMenu);
	}

	private void DebugError(NetworkAPI_Base api) {
		SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
		OokamiSoundManager.PlaySeOneShot(eSeId.Common2_Pop_Up_Error);
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("PopupTitle_ErrorConnect"), api.responce.m_resCodeMsg,
		                                                                  delegate(){
			// The retry shows the indicator again and reruns the failed request through its retry
			// data.
			SingletonMonoBehaviour<MenuManager>.Instance.ShowIndicator(false);
			api.m_retryData.Run(api);
			return true;
		}, TextGetter.Get("PopupBtn_ErrorRetry"));
	}

	public void DebugMode() {
		ScreenTransitions(SceneManager.eScreenState.DebugStoryMenu);
	}

	#endregion
}
