/*
 * Shows the player's owned food items as a scroll grid, with a capacity label, per-type counts and
 * an expand action; the trade-in screen derives from it. On enable it sets up the title bar and,
 * unless the previous screen was a detail screen, rebuilds the grid. To build the grid, the
 * player's food list is copied and sorted, and each entry is wrapped in a Hashtable for the base
 * list builder. Tapping an item stores return and item data for the detail screen and switches to
 * it. Most steps are virtual, so subclasses can swap the screen number, tap handlers and layout.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ユニットリストメニュークラス
/// </summary>
public class UnitFoodListMenu : OokamiBaseMenu
{

	//================================================================================
	// variables
	//================================================================================
	const float			DURATION              = 0.2f;
	protected UserUnitListData	m_baseUnit;
	[SerializeField]
	protected UILabel	m_unitNum;

	[SerializeField]
	GameObject			m_bottomLayout;

	[SerializeField]
	protected UILabel[]	m_foodTypeNum;

	protected bool m_moveDetail;				// 詳細に飛んだか

	Vector3 m_toPos;						// 滑らかに移動するための座標
	Vector3 m_fromPos;


	//================================================================================
	// function
	//================================================================================

	protected List<ScrollListCreator.stListItem> dataList = new List<ScrollListCreator.stListItem>();
	protected int lastSortNum = 10;

	void Awake()
	{
		SetInfoMySelf();
		SetPreLoad();
	}


	void OnEnable()
	{
		base.OnEnable();

		OnSetupTitleBar();

		// Coming back from a detail screen skips the rebuild, leaving the list as it was and only
		// calling BackDetail, which does nothing here.
		if (IsPreviousScreenDetails())
		{
			BackDetail();
			return;
		}

		SetTapAction();
		m_creator.SetSetupAnim(true);

		SetPageProcEnabled();
		CreateList();
		OokamiUtil.SetLabelS(m_unitNum, SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetEnhancementMax().ToString());
		OnEnableProc();
	}

	protected virtual void BackDetail()
	{
	}

	protected virtual void SetPageProcEnabled()
	{
		m_creator.SetPageProcEnabled(true);
	}

	protected virtual void OnSetupTitleBar()
	{
		SetupTitleBar(OnClickReturn);
	}

	public virtual List<UserFoodData> GetFoodList()
	{
		return Sort();
	}

	protected virtual void OnEnableProc(){
		// The bottom bar's y position is set to minus the difference between the clipping size's y
		// and w components.
		m_bottomLayout.transform.localPosition = new Vector3(0, -(SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().y-  SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().w), 0);
		ChkNoItems(m_creator);
	}


	void Start()
	{
			m_creator.SetInitFinishCallback(ScrollListInitCallback);
	}

	void Update()
	{
		CheckSelfDelete();
	}

	void OnDisable()
	{

	}

	void ScrollListInitCallback()
	{
		AddLastContainerPanelHeight(10);
	}

	public override void PreviousInit()
	{
		int footerHeight = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
		// The scroll area is resized using the footer height, with 80 added below; the trade-in
		// subclass uses 140 instead.
		m_creator.AutoResize(-footerHeight, footerHeight + 80);
	}

	#region UIイベント

	/// <summary>
	///  リストを作成
	/// </summary>
	public void CreateList()
	{
		SetTapAction();
		// Only this exact screen reads the BaseUnit transfer data; a subclass with another screen
		// number leaves m_baseUnit unchanged.
		if(m_ScreenNo == (int)SceneManager.eScreenState.UnitFoodListMenu) {
			m_baseUnit = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("BaseUnit", false) as UserUnitListData;
		}
		m_creator.resetEnabled = true;
		m_creator.ResetPos();
		ScrollListInit();
		OokamiUtil.SetLabelS(m_unitNum, SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetEnhancementMax().ToString());
		UpdateItemCount();
	}

	/// <summary>
	/// 戻る
	/// </summary>
	public virtual void OnClickReturn()
	{
		OokamiSoundManager.PlaySeCancel();
		ScreenTransitions(SceneManager.eScreenState.UnitMenu);
	}
	void UpdateItemCount()
	{
		if (m_foodTypeNum == null || m_foodTypeNum.Length < 3) return;
		Dictionary<int, int> dic = new Dictionary<int, int>();
		var foodList = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetFoodSingleList();
		foreach(var item in foodList)
		{
			// Counts owned foods per enhancement code, e.g. codes 1, 1 and 3 make the three labels
			// show 2, 0 and 1.
			if (dic.ContainsKey(item.MasterData.enhancement_cd) == false) dic.Add(item.MasterData.enhancement_cd, 0);
			dic[item.MasterData.enhancement_cd] += 1;
		}

		int val;
		// UnitEnhancementType.Growth
		if (dic.TryGetValue(1,out val) == false) val = 0;
		SetNeedCount(m_foodTypeNum[0], val);
		// UnitEnhancementType.Soul
		if (dic.TryGetValue(2, out val) == false) val = 0;
		SetNeedCount(m_foodTypeNum[1], val);
		// UnitEnhancementType.Tactics
		if (dic.TryGetValue(3, out val) == false) val = 0;
		SetNeedCount(m_foodTypeNum[2], val);
		// UnitEnhancementType.Its
		if (dic.TryGetValue(4, out val) == false) val = 0;
		if (m_foodTypeNum.Length > 3) SetNeedCount(m_foodTypeNum[3], val);
	}

	void SetNeedCount(UILabel lbl, int count)
	{
		OokamiUtil.SetLabelS(lbl, string.Format(TextGetter.Get("Format_NeedCount"), count));
	}

	public virtual void OnClickExpand()
	{
		OokamiSoundManager.PlaySeOk();
		var user = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		var costText = SingletonMonoBehaviour<PlayerManager>.Instance.GetCostMessage();
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(TextGetter.Get("PopupTitle_ExpandUnit"), string.Format(TextGetter.Get("PopupMessage_ExpandEnhancement"), costText, user.GetEnhancementMax()),

			() => {
				// When IsConsumeOrbAndMoon returns false, the moon shop popup is shown instead of
				// sending the expand request; both paths return true.
				if(SingletonMonoBehaviour<PlayerManager>.Instance.IsConsumeOrbAndMoon() == false)
				{
					SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupMoveMoonShop();
					return true;
				}
				RunExpandAPI();
				return true;
			});
	}

	void RunExpandAPI()
	{
		SingletonMonoBehaviour<PlayerManager>.Instance.SendExtendUserEnhancement(OnSuccessCallback);
	}

	void OnSuccessCallback()
	{
		OokamiUtil.SetLabelS(m_unitNum, SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetEnhancementMax().ToString());
	}

	/// <summary>
	/// 並び替え
	/// </summary>
	protected virtual List<UserFoodData> Sort()
	{
		List<UserFoodData> returnData = new List<UserFoodData>();
		// Copying into a new list means the sort never reorders the list held by the player data.
		returnData.AddRange(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetFoodSingleList());
		// The comparison is delegated to UserFoodData.Sort, which receives the SortNo difference
		// (b minus a) and the other item.
		returnData.Sort((a, b) => a.Sort(b.SortNo - a.SortNo,b));

		return returnData;
	}

	protected void ScrollListInit()
	{
		List<Hashtable> items = new List<Hashtable>();
		var foodList = GetFoodList();
		foreach( var info in foodList)
		{
			Hashtable param = new Hashtable();
			// Each grid entry gets the base unit (possibly null), the food data, and a countlabel
			// flag set to true.
			param["unit"] = m_baseUnit;
			param["param"] = info;
			param["countlabel"] = true;
			items.Add(param);
		}
		CreateList(items, OokamiConst.CNT_GRID_LENGTH_NORMAL);
		UpdateItemCount();
	}

	/// <summary>
	/// 装飾詳細のためのパラメータセット
	/// </summary>
	private void PrepareFoodDetail()
	{
		// UnitFoodDetailMenu reads ReturnBack on enable as its return screen; the preload list is
		// handed over under PreLoad.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ReturnBack", m_ScreenNo);
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("PreLoad", m_PreLoadList);
	}

	/// <summary>
	/// ユニット詳細画面に戻る
	/// </summary>
	public void GoToDetail(System.Object param)
	{
		m_moveDetail = true;

		PrepareFoodDetail();
		// The parameter has to be a FoodListGridItem, because the detail screen casts it to that
		// type to reach the food data.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("EnhancementDetail", param);

		GoToDetailProc();
	}

	public virtual void GoToDetailProc()
	{
		ScreenTransitions(SceneManager.eScreenState.UnitFoodDetailMenu);
	}

	#endregion

	protected virtual void SetInfoMySelf()
	{
		SetScreenNo(SceneManager.eScreenState.UnitFoodListMenu);
		m_PreLoadList.Add(m_ScreenNo);
	}

	protected virtual void SetPreLoad()
	{
		m_PreLoadList.Add((int)SceneManager.eScreenState.UnitMenu);
	}

	protected virtual void SetTapAction()
	{
		// Both tap handlers open the detail screen; the trade-in subclass replaces the first one
		// with item selection.
		m_creator.SetTapAction(GoToDetail, GoToDetail);
	}

	public override string GetTitleBarText()
	{
		return TextGetter.Get("Unit_TitleBarText_PowerUpFoodList");
	}
}
