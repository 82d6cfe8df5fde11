/*
 * Plays the quest-result reveal of everything gained, in five categories (reward, unit, material,
 * food, item), each shown in its own BaseResultContainer. Init reads QuestResultData from transfer
 * data, builds display data and stacks the non-empty containers vertically. The reveal is a step
 * loop. Setting m_run makes Update call Create, which picks the current container and starts its
 * animation. The container's OnEnd runs OnAnimationEndProc, which advances m_listIndex. CheckState
 * then moves to the next category when the current one is used up, auto-scrolls when needed and
 * sets m_run again. When nothing is left, the Next button appears and m_finish lets OnClickNext
 * leave the screen. A result with no entries skips straight to the star-complete screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestResultRewardMenu : OokamiBaseMenu
{
	#region PrivateEnum
	/// <summary>
	/// The categories play in this order; CheckState moves from Item to Finish.
	/// </summary>
	private enum eState
	{
		Reward,
		Unit,
		Material,
		Food,
		Item,
		Finish,
		Wait,
	}
	#endregion

	#region SerializeField
	[SerializeField]
	private GameObject m_rootObject;
	[SerializeField]
	private GameObject m_movingObject;
	[SerializeField]
	private BaseResultContainer m_rewardContainer;
	[SerializeField]
	private BaseResultContainer m_unitContainer;
	[SerializeField]
	private BaseResultContainer m_materialContainer;
	[SerializeField]
	private BaseResultContainer m_foodContainer;
	[SerializeField]
	private BaseResultContainer m_itemContainer;
	[SerializeField]
	private Transform m_widget;
	[SerializeField]
	private GameObject m_Btn;
	[SerializeField]
	private UIPanel m_panel;
	[SerializeField]
	private UIScrollView m_scrollView;
	[SerializeField]
	private UIButton m_SkipBtn;

	#endregion

	#region PrivateVariable
	private bool m_Stop = true;
	private eState m_state;
	/// <summary>
	/// Position of the next entry within the current category; reset to 0 whenever CheckState moves
	/// on.
	/// </summary>
	private int m_listIndex;
	private int m_listMax;

	//MoveData
	private QuestResultData m_data;
	private GameObject[] m_rewardIcons;
	private GameObject[] m_unitIcons;
	private GameObject[] m_materialIcons;
	private GameObject[] m_foodIcons;
	private GameObject[] m_itemIcons;

	/// <summary>
	/// The raw entries for each category. Init builds the matching display lists below from them,
	/// in the same order and count.
	/// </summary>
	private List<stResultReward> m_rewardList= new List<stResultReward>();
	private List<stResultReward> m_unitList		= new List<stResultReward>();
	private List<stResultReward> m_materialList		= new List<stResultReward>();
	private List<stResultReward> m_foodList		= new List<stResultReward>();
	private List<stResultReward> m_itemList		= new List<stResultReward>();

	private List<BaseResultContainer.stData> m_reawrdDataList = new List<BaseResultContainer.stData>();
	private List<BaseResultContainer.stData> m_unitDataList = new List<BaseResultContainer.stData>();
	private List<BaseResultContainer.stData> m_materialDataList = new List<BaseResultContainer.stData>();
	private List<BaseResultContainer.stData> m_foodDataList = new List<BaseResultContainer.stData>();
	private List<BaseResultContainer.stData> m_itemDataList = new List<BaseResultContainer.stData>();

	/// <summary>
	/// True while a category has entries still to play; CheckState clears each one as it leaves
	/// that category.
	/// </summary>
	private bool m_isReward;
	private bool m_isUnit;
	private bool m_isMaterial;
	private bool m_isFood;
	private bool m_isItem;

	private bool m_IsInit;
	/// <summary>
	/// A request flag polled by Update; each time it is set, exactly one Create call runs.
	/// </summary>
	private bool m_run;
	/// <summary>
	/// Gates OnClickNext; set when no container is left to animate.
	/// </summary>
	private bool m_finish;
	private bool m_isSkip;
	/// <summary>
	/// Set once ScrollAuto has run; the scroll view is re-enabled at the end only if it is true.
	/// </summary>
	private bool m_isScrollable;
	private float m_scrollSize;

	/// <summary>
	/// Set by EndScroll when the iTween move completes; ScrollAuto waits on it.
	/// </summary>
	private bool tmpAnimend = false;

	private bool m_isPlaySeFirst = true;
	#endregion

	#region Init
	private void Init()
	{
		//スクロール領域計算
		Vector4 screenPos = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.m_ScreenPos;
		// Visible height for the reveal, measured from the scroll view down to the screen bottom
		// plus the footer height. Example: view y -200, screenPos.y 480 and w -480 give 760;
		// adding a 90 footer gives 850.
		m_scrollSize = m_scrollView.transform.localPosition.y + (screenPos.y - screenPos.w);
		m_scrollSize += SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();	//footer部分を除く

		//ドラッグ領域変更
		float drag =  m_scrollSize - m_panel.baseClipRegion.w;
		m_panel.baseClipRegion = new Vector4(0, -(drag / 2) + m_panel.baseClipRegion.y, 640.0f, m_scrollSize);
		m_isPlaySeFirst = true;

		//演出情報取得
		m_data = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("ResultData", false) as QuestResultData;
		// Without result data there is nothing to show, so the footer comes back and the screen
		// goes to My Page.
		if(m_data == null) {
			SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().Show();
			ScreenTransitions( SceneManager.eScreenState.MyPageMenu);
			return;
		}

		//取得物リスト取得
		m_rewardList.AddRange(m_data.m_getRewardData);
		m_unitList.AddRange(m_data.m_getUnitData);
		m_itemList.AddRange(m_data.m_getItemData);
		m_foodList.AddRange(m_data.m_getFoodData);
		m_materialList.AddRange(m_data.m_getMaterialData);


		// All five containers report to the same handler, which drives the next step of the
		// reveal.
		m_rewardContainer.OnEnd		   = OnAnimationEnd;
		m_unitContainer.OnEnd		   = OnAnimationEnd;
		m_materialContainer.OnEnd	   = OnAnimationEnd;
		m_foodContainer.OnEnd		   = OnAnimationEnd;
		m_itemContainer.OnEnd		   = OnAnimationEnd;

		//リストがすべて0だったらスキップ
		if(m_rewardList.Count == 0 && m_unitList.Count == 0 && m_materialList.Count == 0 && m_foodList.Count == 0 && m_itemList.Count == 0) {
			m_PreActionCallback(false);
			SetInfoMySelf();
			SetPreLoadList();
			m_rootObject.SetActive(false);
			base.InitializeEnable();

			SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ResultData", m_data);
			OokamiSoundManager.PlaySeOk();
			ScreenTransitions(SceneManager.eScreenState.QuestResultStarCompleteMenu);
			return;
		}

		// Running y offset. Each shown container after the first is placed at it, then the offset
		// drops by that container's height plus 30. Example: reward height 200 puts units at -230;
		// unit height 150 puts materials at -410.
		int height = 0;	//表示されるたびにずれる

		if(m_rewardList.Count == 0) {
			m_rewardContainer.gameObject.SetActive(false);
			m_isReward = false;
		}
		else {
			foreach(var data in m_rewardList) {
				m_reawrdDataList.Add(GenerateData(data.id, (data.newFlag == 1), data.count, data));
			}
			m_isReward = true;
			Prepare(m_rewardContainer, m_rewardList.Count, Tmp, m_reawrdDataList);
			height -= (m_rewardContainer.GetHeight() + 30);
			SetPlaySeFirst(ref m_rewardContainer);
		}

		if(m_unitList.Count == 0) {
			m_unitContainer.gameObject.SetActive(false);
			m_isUnit = false;
		}
		else {
			foreach(var data in m_unitList) {
				m_unitDataList.Add(GenerateData(data.id, (data.newFlag == 1), data.count, data));
			}
			m_isUnit = true;

			var pos = m_unitContainer.transform.localPosition;
			m_unitContainer.transform.localPosition = new Vector3(pos.x, height, pos.z);
			Prepare(m_unitContainer, m_unitList.Count, Tmp, m_unitDataList);
			height -= (m_unitContainer.GetHeight() + 30);
			SetPlaySeFirst(ref m_unitContainer);
		}

		if(m_materialList.Count == 0) {
			m_materialContainer.gameObject.SetActive(false);
			m_isMaterial = false;
		}
		else {
			foreach(var data in m_materialList) {
				m_materialDataList.Add(GenerateData(data.id, (data.newFlag == 1), data.count, data));
			}
			m_isMaterial = true;

			var pos = m_materialContainer.transform.localPosition;
			m_materialContainer.transform.localPosition = new Vector3(pos.x, height, pos.z);
			Prepare(m_materialContainer, m_materialList.Count, Tmp, m_materialDataList);
			height -= (m_materialContainer.GetHeight() + 30);
			SetPlaySeFirst(ref m_materialContainer);
		}

		if(m_foodList.Count == 0) 
		{
			m_foodContainer.gameObject.SetActive(false);
			m_isFood = false;
		}
		else 
		{
			foreach(var data in m_foodList) 
			{
				m_foodDataList.Add(GenerateData(data.id, (data.newFlag == 1), data.count, data));
			}
			m_isFood = true;

			var pos = m_foodContainer.transform.localPosition;
			m_foodContainer.transform.localPosition = new Vector3(pos.x, height, pos.z);
			Prepare(m_foodContainer, m_foodList.Count, Tmp, m_foodDataList);
			height -= (m_foodContainer.GetHeight() + 30);
			SetPlaySeFirst(ref m_foodContainer);
		}

		if(m_itemList.Count == 0) 
		{
			m_itemContainer.gameObject.SetActive(false);
			m_isItem = false;
		}
		else 
		{
			foreach(var data in m_itemList) 
			{
				m_itemDataList.Add(GenerateData(data.id, (data.newFlag == 1), data.count, data));
			}
			m_isItem = true;

			var pos = m_itemContainer.transform.localPosition;
			m_itemContainer.transform.localPosition = new Vector3(pos.x, height, pos.z);
			Prepare(m_itemContainer, m_itemList.Count, Tmp, m_itemDataList);
			height -= (m_itemContainer.GetHeight() + 30);
			SetPlaySeFirst(ref m_itemContainer);
		}

		// Places m_widget at the final offset, below the last container shown.
		m_widget.transform.localPosition = new Vector3(0, height, 0);
		//スクロール止めとく
		m_scrollView.enabled = false;
		//とりあえずスクロールビューを動かしておく。
		m_scrollView.UpdatePosition();
		// Lets Update act; the first step starts only when OnSetRunFlg sets m_run after screen-in.
		m_IsInit = true;
		m_SkipBtn.gameObject.SetActive(true);

	}
		
	public void Prepare(
		BaseResultContainer container, int num, System.Action<object> func,
		List<BaseResultContainer.stData> dataList)
	{
		container.SetNum(num);
		container.SetList(dataList);
		container.SetLongTapListener(func);
	}

	void Tmp(object obj)
	{
		//遷移したかったけどやめました
	}

	void EnableIconTapAction()
	{
		if(m_isReward) m_rewardContainer.EnableTapAction();
		if(m_isUnit) m_unitContainer.EnableTapAction();
		if(m_isMaterial) m_materialContainer.EnableTapAction();
		if(m_isFood) m_foodContainer.EnableTapAction();
		if(m_isItem) m_itemContainer.EnableTapAction();
	}
	#endregion

	void Awake()
	{
		SetInfoMySelf();
		SetPreLoadList();
	}

	void OnEnable()
	{
		base.OnEnable();

		// Init sets m_IsInit only on the path that starts the reveal, so later enables do not
		// rebuild the lists.
		if(!m_IsInit) {
			Init();
		}
	}

	// Use this for initialization
	void Start()
	{

	}

	/// <summary>
	/// Runs as a coroutine so the one-second pauses and scrolling can finish before the next step.
	/// </summary>
	private void OnAnimationEnd()
	{
		StartCoroutine(OnAnimationEndProc());
	}
	/// <summary>
	/// After the index advances, CheckState runs to completion. If the category changed, it
	/// measures how far the next container's bottom reaches past the visible height and scrolls by
	/// that much. Example: container y -600, height 300, size 800 gives 600+300+30-800 = 130.
	/// </summary>
	public IEnumerator OnAnimationEndProc()
	{
		++m_listIndex;

		//アニメ終わる前にステイートが変わっていたら
		var preState = m_state;
		yield return StartCoroutine(CheckState());
		if(preState != m_state) {
			//次のコンテナ
			var container = GetContainer();
			if(container != null) {
				//現在のスクロール値
				float size = -container.transform.GetPosY() + container.GetHeight() + 30 - m_scrollSize;

				if(size > 0) {

					yield return StartCoroutine(ScrollAuto(size));
				}
			}
		}
		m_run = true;

	}

	/// <summary>
	/// 自動でスクロールさせる
	/// </summary>
	/// <returns>The auto.</returns>
	/// <param name="posY">Position y.</param>
	private IEnumerator ScrollAuto(float posY)
	{
		tmpAnimend = false;

		Hashtable ht = new Hashtable();
		var y = Mathf.Abs(posY);
		ht["y"] = y + 5;
		ht["time"] = 0.5f;
		ht["isLocal"] = true;
		ht["oncomplete"] = "EndScroll";
		ht["oncompletetarget"] = this.gameObject;
		ht["easetype"] = iTween.EaseType.easeInOutQuad;

		//上移動
		iTween.MoveTo(m_movingObject, ht);
		m_isScrollable = true;

		if(m_isSkip) yield break;

		while (!tmpAnimend) yield return null;
	}

	void EndScroll()
	{
		tmpAnimend = true;
	}


	/// <summary>
	/// Checks the categories as a cascade: an empty or used-up category moves the state on and
	/// resets the index. Control then falls into the next check, so several empty categories are
	/// passed in one call. The one-second pause happens only after a category that played entries.
	/// Example: 2 rewards, no units, 3 materials; after reward 2 it waits, then passes Unit and
	/// stops at Material.
	/// </summary>
	private IEnumerator CheckState()
	{

		if(m_state == eState.Reward) {
			if(!m_isReward || m_listIndex == m_rewardList.Count) {
				m_state = eState.Unit;
				m_isReward = false;

				if(m_listIndex == m_rewardList.Count && m_listIndex != 0) {
					if(!m_isSkip) {
						yield return new WaitForSeconds(1.0f);
					}
					m_Stop = true;
				}
				m_listIndex = 0;
			}
			else {
				yield break;
			}
		}

		if(m_state == eState.Unit) {
			if(!m_isUnit || m_listIndex == m_unitList.Count) {
				m_state = eState.Material;
				m_isUnit = false;

				if(m_listIndex == m_unitList.Count && m_listIndex != 0) {
					if(!m_isSkip) {
						yield return new WaitForSeconds(1.0f);
					}
					m_Stop = true;
				}
				m_listIndex = 0;
			}
			else {
				yield break;
			}
		}

		if(m_state == eState.Material) {
			if(!m_isMaterial || m_listIndex == m_materialList.Count) {
				m_state = eState.Food;
				m_isMaterial = false;

				if(m_listIndex == m_materialList.Count && m_listIndex != 0) {
					if(!m_isSkip) {
						yield return new WaitForSeconds(1.0f);
					}
					m_Stop = true;
				}
				m_listIndex = 0;
			}
			else {
				yield break;
			}
		}

		if(m_state == eState.Food) {
			if(!m_isFood || m_listIndex == m_foodList.Count) {
				m_state = eState.Item;
				m_isFood = false;

				if(m_listIndex == m_foodList.Count && m_listIndex != 0) {
					if(!m_isSkip) {
						yield return new WaitForSeconds(1.0f);
					}
					m_Stop = true;
				}
				m_listIndex = 0;
			}
			else {
				yield break;
			}
		}
		if(m_state == eState.Item) {
			if(!m_isItem || m_listIndex == m_itemList.Count) {
				m_state = eState.Finish;
				m_isItem = false;
				if(m_listIndex == m_itemList.Count && m_listIndex != 0) {
					if(!m_isSkip) {
						yield return new WaitForSeconds(1.0f);
					}
					m_Stop = true;
				}
				m_listIndex = 0;
				// Scrolling is allowed afterwards only if an auto-scroll happened during the
				// reveal.
				m_scrollView.enabled = m_isScrollable;
			}
			else {
				yield break;
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
		CheckSelfDelete();

		if(m_IsInit && m_run) {
			m_run = false;
			Create();
		}
	}

	/// <summary>
	/// A null container or a failed Get ends the sequence the same way: the Next button is shown
	/// and the Skip button hidden.
	/// </summary>
	private void Create()
	{
		var container = GetContainer();
		if(container == null) {
			m_Btn.SetActive(true);
			m_SkipBtn.gameObject.SetActive(false);
			m_finish = true;
			return;
		}
		BaseResultContainer.stData data;
		if(Get(out data)) {
			container.AnimtionStart();
		}
		else {
			m_Btn.SetActive(true);
			m_SkipBtn.gameObject.SetActive(false);
			m_finish = true;
		}
	}

	/// <summary>
	/// 次のリストを取得
	/// </summary>
	/// <returns><c>true</c>, if get was nexted, <c>false</c> otherwise.</returns>
	public bool Get(out BaseResultContainer.stData data)
	{
		switch(m_state) {
			case eState.Reward:
				data = m_reawrdDataList[m_listIndex];
				return true;

			case eState.Unit:
				data = m_unitDataList[m_listIndex];
				return true;

			case eState.Material:
				data = m_materialDataList[m_listIndex];
				return true;

			case eState.Food:
				data = m_foodDataList[m_listIndex];
				return true;

			case eState.Item:
				data = m_itemDataList[m_listIndex];
				return true;
			default:
				data = new BaseResultContainer.stData();
				return false;
		}
	}

	/// <summary>
	/// Moves the state past categories whose display lists are used up, calling itself until one
	/// has entries. Running out at Item ends the reveal and returns null.
	/// </summary>
	private BaseResultContainer GetContainer()
	{
		switch(m_state) {
			case eState.Reward:
				if(m_reawrdDataList.Count <= m_listIndex) {
					m_state = eState.Unit;
					return GetContainer();
				}
				return m_rewardContainer;
			case eState.Unit:
				if(m_unitDataList.Count <= m_listIndex) {
					m_state = eState.Material;
					return GetContainer();
				}
				return m_unitContainer;
			case eState.Material:
				if(m_materialDataList.Count <= m_listIndex) {
					m_state = eState.Food;
					return GetContainer();
				}
				return m_materialContainer;
			case eState.Food:
				if(m_foodDataList.Count <= m_listIndex) {
					m_state = eState.Item;
					return GetContainer();
				}
				return m_foodContainer;
			case eState.Item:
				if(m_itemDataList.Count <= m_listIndex) {
					m_Btn.SetActive(true);
					m_SkipBtn.gameObject.SetActive(false);
					m_finish = true;
					return null;
				}else{
					return m_itemContainer;
				}
		}

		return null;
	}

	private void SetInfoMySelf()
	{
		SetScreenNo(SceneManager.eScreenState.QuestResultRewardMenu);
		m_PreLoadList.Add(m_ScreenNo);
	}

	/// <summary>
	/// 事前ロードしておくシーン番号をリストに詰めるメソッド.
	/// </summary>
	private void SetPreLoadList()
	{
	}

	/// <summary>
	/// 表示データ生成
	/// </summary>
	/// <returns>The data.</returns>
	private BaseResultContainer.stData GenerateData(int id, bool isNew, int num, stResultReward param)
	{
		var data = new BaseResultContainer.stData {
			mst_id = param.id.ToString(),
			num = param.count,
			isNew = (param.newFlag == 1),
			data = param
		};

		return data;
	}

	/// <summary>
	/// Calls Skip on all five containers, including hidden ones.
	/// </summary>
	private void SkipAnimation()
	{
		m_rewardContainer.Skip();
		m_unitContainer.Skip();
		m_materialContainer.Skip();
		m_foodContainer.Skip();
		m_itemContainer.Skip();
	}

	/// <summary>
	/// SE有効可の初めの一回だけ
	/// </summary>
	/// <param name="container">Container.</param>
	private void SetPlaySeFirst(ref BaseResultContainer container)
	{
		container.SetPlaySeSkipFirst(m_isPlaySeFirst);
		m_isPlaySeFirst = false;
	}

	/// <summary>
	/// クッエストリザルトで次へボタンが押された時の処理.
	/// BaseMenuのScreenTransitionsメソッドを使って遷移させる.
	/// </summary>
	public void OnClickNext()
	{
		if(m_finish) {
			OokamiSoundManager.PlaySeOk();
			//あるかどうか調べないと、QuestResultMenuだけじゃTransitions関数は送れんっていわれて、リザルトで固まったりするのよ。
			if(QuestResultTransition.IsResultFinish(m_ScreenNo, m_data) == false || SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial)
			{
				ScreenTransitions(QuestResultTransition.GoToNext(m_ScreenNo, m_data));
			}
			else
			{
				ApplicationLayerManager.Open(m_data.m_applicationLayerObject);
			}
		}

	}

	/// <summary>
	/// スキップボタンをクリックしたとき
	/// </summary>
	public void OnClickSkip()
	{
		m_isSkip = true;
		m_SkipBtn.gameObject.SetActive(false);

		SkipAnimation();
	}

	/// <summary>
	/// After the screen-in finishes, it notifies every container and starts the reveal 0.3 s later
	/// through m_run.
	/// </summary>
	protected override void CompleteScreenInHandler(BaseMenu.OnComplete _callback)
	{
		base.CompleteScreenInHandler(_callback);

		m_rewardContainer.OnScreenIn();
		m_unitContainer.OnScreenIn();
		m_foodContainer.OnScreenIn();
		m_materialContainer.OnScreenIn();
		m_itemContainer.OnScreenIn();

		StartCoroutine(OnSetRunFlg());
	}
	IEnumerator OnSetRunFlg()
	{
		yield return new WaitForSeconds(0.3f);
		m_run = true;
	}

	/// <summary>
	/// Stops further steps and passes the unit, a return screen and a copy of the preload list to
	/// the unit detail screen.
	/// </summary>
	void GoToUnitDetail(object obj)
	{
		m_run = false;
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("UnitDetail", ((UnitListGridItem)obj).m_param);
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ReturnBack", m_ScreenNo);
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("PreLoad", new List<int>(m_PreLoadList));
		ScreenTransitions(SceneManager.eScreenState.UnitDetailMenu);
	}

}
