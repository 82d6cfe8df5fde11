/*
 * Shows the player's cores in a sorted grid so one can be equipped to a unit slot. Awake registers
 * the screen and preload ids and wires tap handlers. OnEnable reads the transfer data left by the
 * previous screen ("FromUnitDetail", "PreLoad2", "CoreSelect", "unitSlotNo"), builds the list,
 * refreshes the count label and enables icons a frame later. Tapping a core writes the unit and
 * slot back into transfer data and opens the equip dialog. On completion, m_bFromDetailFlag picks
 * whether to return to unit detail or unit selection. The dummy-core helpers instead fill the
 * player's core list with 50 random entries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnitCoreEquipSelectCore : OokamiBaseMenu
{
	protected bool m_isReset = false;

	[SerializeField] protected UILabel m_unitNum;
	[SerializeField] protected UILabel m_lblNoItemObject;
	[SerializeField] protected GameObject m_bottomLayout;

	/// <summary>
	/// Unit and slot read from transfer data in OnEnableProc; TapSelectItem passes them on to the
	/// equip dialog. m_nSlotNo keeps its previous value when no "unitSlotNo" entry is present.
	/// </summary>
	private UserUnitListData m_selectedUnit = null;
	private int m_nSlotNo = 0;
	private bool m_bFromDetailFlag = false;

	private enum eLabelKind
	{
		PleaseSelectCoreEquip,
		NoItemObject
	}

	/// <summary>
	/// Sort index passed to the sort dialog as its initial choice; read in OnEnable and updated by
	/// SortInit and Sort(int, bool, list).
	/// </summary>
	protected int lastSortNum;

	protected Dictionary<string, object> createDummyCore( int index )
	{
		Dictionary<string, object> core = new Dictionary<string, object>();
		// Keys match the fields of a user core entry. The integer Random.Range excludes its upper
		// bound, so mst_core_id is 1 or 2, stats fall in 0..999 and slot_cd is 0, 1 or 2.
		core.Add("usr_user_core_id", index);
		core.Add("mst_core_id", Random.Range(1, 3));
		core.Add("core_hp", Random.Range(0, 1000));
		core.Add("core_atk", Random.Range(0, 1000));
		core.Add("core_def", Random.Range(0, 1000));
		core.Add("core_cure", Random.Range(0, 1000));
		core.Add("slot_cd", Random.Range(0, 3));
		// Must follow the slot_cd entry, because the skill id is chosen from the table that
		// slot_cd selects.
		core.Add( "slot_id", GetDummySkillId( (int)core["slot_cd"] ) );
		core.Add("user_core_favorite_flag", 0);
		core.Add("equip_flag", 0);
		return core;
	}

	public int GetDummySkillId( int slotCd )
	{
		// Slot code 1 picks an ability, 2 a leader skill and 3 an arcana; any other code yields 0.
		// The index runs from 0 to count minus two: with 5 entries it is 0..3.
		switch( slotCd )
		{
			// リーダースキル
			case 2:
				MasterLeaderSkill.MasterLeaderSkillData[] leaderSkills = MasterBase<MasterLeaderSkill, MasterLeaderSkill.MasterLeaderSkillData>.ToArray();
				return leaderSkills[ Random.Range( 0, MasterBase<MasterLeaderSkill, MasterLeaderSkill.MasterLeaderSkillData>.GetCount() - 1 ) ].mst_leader_skill_id;
			// アビリティ
			case 1:
				MasterAbility.MasterAbilityData[] abilityList = MasterBase<MasterAbility, MasterAbility.MasterAbilityData>.ToArray();
				return abilityList[Random.Range(0, MasterBase<MasterAbility, MasterAbility.MasterAbilityData>.GetCount() - 1)].mst_ability_id;
			// 秘策
			case 3:
				MasterArcana.Data[] arcanaList = MasterBase<MasterArcana, MasterArcana.Data>.ToArray();
				return arcanaList[ Random.Range( 0, MasterBase<MasterArcana, MasterArcana.Data>.GetCount() - 1 ) ].mst_arcana_id;
			default:
				return 0;
		}
	}

	protected void createDummyCoreList()
	{
		List<object> coreList = new List<object>();
		// Ids run 1..50, and the resulting list is handed whole to SetUserCoreList.
		for( int i = 1; i <= 50; i++ )
		{
			coreList.Add(createDummyCore(i));
		}
		MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		myData.SetUserCoreList(coreList);
	}

	void Awake()
	{
		SetInfoMySelf();
		SetPreLoad();
		SetTapAction();
		SetPreLoad();
	}

	protected virtual void SetInfoMySelf()
	{
		SetScreenNo(SceneManager.eScreenState.UnitCoreEquipSelectCore);
		m_PreLoadList.Add(m_ScreenNo);
	}

	protected virtual void SetPreLoad()
	{
		m_PreLoadList.Add(2300);
	}

	void SetPreload2()
	{
		// If the flag is missing or false, the screen treats itself as opened from unit selection
		// and adds no extra preload ids.
		object transferObj = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("FromUnitDetail", true);
		if (transferObj == null || !(bool)transferObj)
		{
			m_bFromDetailFlag = false;
			return;
		}

		m_bFromDetailFlag = true;
		List<int> preLoadList = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("PreLoad2", false) as List<int>;
		if (preLoadList != null && preLoadList.Count != 0)
		{
			m_PreLoadList.AddRange(preLoadList);
		}
	}

	/// <summary>
	/// Sets the three transfer keys that SetPreload2 and OnEnableProc read when this screen is
	/// enabled.
	/// </summary>
	public static void PrepareFromDetail(UserUnitListData unit, int slotNo)
	{
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("FromUnitDetail", true);
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("CoreSelect", unit);
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("unitSlotNo", slotNo);
	}

	protected virtual void SetTapAction()
	{
		m_creator.SetTapAction( this.TapSelectItem, this.GoToDetail );
	}

	void Start()
	{
		m_creator.SetSetupAnim( true, true );	
		// After the grid finishes building, the callback adds 20 units of height to the last
		// container panel.
		m_creator.SetInitFinishCallback( ScrollListInitCallback );
		SetNoItemObject();

		//===Localize===//
		OokamiUtil.SetLabelM(m_Labels[(int)eLabelKind.PleaseSelectCoreEquip], TextGetter.Get("Depot_Label_PleaseSelectCoreEquip"));
		m_Labels[(int)eLabelKind.PleaseSelectCoreEquip].fontSize = 18;
	}

	protected void OnEnable()
	{
		// Runs before base.OnEnable so that m_bFromDetailFlag and the extra preload ids are
		// already set.
		SetPreload2();
		base.OnEnable();

		// Applies the stored sort direction for this screen before reading the saved sort index
		// into lastSortNum.
		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetSortAscendDescend(this.m_ScreenNo);
		this.lastSortNum = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetSortCoreIndex(this.m_ScreenNo);
		SetupTitleBar( OnClickReturn, OnClickSort);

		this.CreateInitList();

		OnEnableProc();

		SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().Show();
		SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().Show();
	}

	protected void SetNoItemObject()
	{
		//===Localize===//
		OokamiUtil.SetLabelM(m_lblNoItemObject, TextGetter.Get("Depot_Label_NoCoreMessage"));
		m_lblNoItemObject.fontSize = 30;
	}

	protected void ScrollListInit()
	{
		this.CreateList(this.GetCoreList(), OokamiConst.CNT_GRID_LENGTH_NORMAL);
	}

	protected List<UserCoreData> GetCoreList()
	{
		return this.Sort();
	}

	protected List<UserCoreData> Sort()
	{
		List<UserCoreData> core_list = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserCoreList;
		
		// List.Sort reorders in place, so whatever list UserCoreList returns is reordered by key 0
		// and returned as the same object.
		core_list.Sort(delegate(UserCoreData a, UserCoreData b) {return a.Sort(0, b);});
		return core_list;
	}

	protected void ScrollListInitCallback()
	{
		AddLastContainerPanelHeight(20, false);
	}

	public override void PreviousInit()
	{
		// With a footer height of 100, AutoResize gets -100 and 140.
		int value = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
		m_creator.AutoResize(-value, value + 40);
	}

	public void CreateInitList()
	{
		m_creator.resetEnabled = true;
		// Passing true lets the sort choice be saved; the icon refresh waits one frame so the grid
		// items exist.
		ScrollListInit(true);
		UpdateUnitNum();
		ChkNoItems(m_creator);
		StartCoroutine(StartCoroutineUpdateIconEnable());
	}

	public virtual void OnClickReturn()
	{
		OokamiSoundManager.PlaySeCancel();
		m_isReset = false;

		if (m_bFromDetailFlag)
		{
			// The completion callback and the return button send the player back to the same
			// screen.
			ScreenTransitions(SceneManager.eScreenState.UnitDetailMenu, true, false);
		}
		else
		{
			ScreenTransitions(SceneManager.eScreenState.UnitCoreEquipSelectUnit, true, false);
		}
	}

	public virtual void TapSelectItem(object param)
	{
		// Transfer data is written before the dialog opens so the next screen receives the unit,
		// the slot and the equip flag.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("CoreSelect", m_selectedUnit);
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("unitSlotNo", m_nSlotNo);
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("CoreEquip", true);
		SingletonMonoBehaviour<MenuManager>.Instance.ShowEquipCoreDialog((CoreListGridItem)param, equipCoreCompleteCallback, OnReturnCallback);
	}

	bool equipCoreCompleteCallback(object param)
	{
		m_isReset = false;
		if (m_bFromDetailFlag)
		{
			SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("FromEquipCoreDialog", true);
			ScreenTransitions(SceneManager.eScreenState.UnitDetailMenu, true, false);
		}
		else
		{
			ScreenTransitions(SceneManager.eScreenState.UnitCoreEquipSelectUnit, true, false);
		}
		return true;
	}

	public void GoToDetail(object param)
	{
		// Same dialog with no completion callback, so it can only be closed through
		// OnReturnCallback.
		SingletonMonoBehaviour<MenuManager>.Instance.ShowEquipCoreDialog((CoreListGridItem)param, null, OnReturnCallback);
	}

	bool OnReturnCallback(int num)
	{
		// Rebuilds the list after the dialog closes, with the first setup-animation flag off.
		m_creator.SetSetupAnim( false, true );
		CreateInitList();
		return true;
	}

	public override void ScreenIn(BaseMenu.OnComplete _callback)
	{
		base.ScreenIn(_callback);
	}

	public override string GetTitleBarText()
	{
		return TextGetter.Get("Title_CoreEquip");
	}

	protected virtual void OnEnableProc()
	{
		m_selectedUnit = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("CoreSelect", true) as UserUnitListData;

		// The slot number is only overwritten when an entry exists.
		object slot = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("unitSlotNo", true);
		if (slot != null)
		{
			m_nSlotNo = (int)slot;
		}

		///////////////
		//クリッピング
		float bottomSize = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().y - SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().w;
		m_bottomLayout.transform.localPosition = new Vector3(0f, -1f * bottomSize, 0f);
	}

	public virtual void OnClickExpand()
	{
		OokamiSoundManager.PlaySeOk();

		MyUserData userData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		string cost = SingletonMonoBehaviour<PlayerManager>.Instance.GetCostMessage();
		string message;
		// The currency code only chooses between the plural and singular message text; both
		// include the cost and the current core maximum.
		if (SingletonMonoBehaviour<PlayerManager>.Instance.GetCurrentCd() == OokamiConst.eCurrencyCd.OrbAndMoon)
		{
			message = string.Format(TextGetter.Get("PopUpMessage_Core_Plural"), cost, userData.GetCoreMax());
		}
		else
		{
			message = string.Format(TextGetter.Get("PopUpMessage_Core"), cost, userData.GetCoreMax());
		}
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(
			TextGetter.Get("PopupTitle_ExpandUnit"),
			message,
			() =>
			{
				// The confirm action sends the expand request only when IsConsumeOrbAndMoon is
				// true. Otherwise it offers the shop, and in both cases it returns true.
				if (!SingletonMonoBehaviour<PlayerManager>.Instance.IsConsumeOrbAndMoon())
				{
					SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupMoveMoonShop();
					return true;
				}
				this.RunExpandAPI();
				return true;
			});
	}

	void RunExpandAPI()
	{
		SingletonMonoBehaviour<PlayerManager>.Instance.SendExtendUserCore(this.OnSuccessCallback);
	}

	void OnSuccessCallback()
	{
		// 現在所持ユニット数を表示するよ！
		UpdateUnitNum();
	}

	protected void UpdateUnitNum()
	{
		// Renders as owned/maximum, for example "12/50".
		OokamiUtil.SetLabelS( m_unitNum, SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserCoreList.Count + "/" + SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetCoreMax() );
	}

	protected IEnumerator StartCoroutineUpdateIconEnable()
	{
		yield return null;
		UpdateIconEnable();
	}

	void UpdateIconEnable()
	{
		List<BaseListItemContainer> containers = m_creator.GetListItems();
		foreach (BaseListItemContainer container in containers)
		{
			BaseGridItem[] items = ( (GridListItemContainer)container ).GetItems();
			// The foreach casts each grid item to CoreListGridItem, so other item types in the
			// grid would throw. Items with no core data are skipped.
			foreach (CoreListGridItem item in items)
			{
				if (item.m_param == null) continue;
				// Resets each icon to enabled before applying the result of GetIconEnable.
				item.SetEnableIcon( true );
				item.SetEnableIcon( GetIconEnable(item.m_param), true );
			}
		}
	}

	/// <summary>
	/// Subclasses override this to disable cores; here any non-null core is enabled.
	/// </summary>
	protected virtual bool GetIconEnable(UserCoreData core)
	{
		if( core == null ) return false;		
		return true;
	}

	protected void SortCallback()
	{
		coroutineListInit();
	}
	private IEnumerator coroutineListInit()
	{
		yield return null;
		ScrollListInit( true );
	}

	public void OnClickSort()
	{
		OokamiSoundManager.PlaySeOk();
		BaseDialog.stDialogEntity param = new BaseDialog.stDialogEntity();
		param.title = TextGetter.Get("Title_CoreSort");
		param.message = string.Empty;
		param.btnFunc = new DialogCallback(this.SortInit);
		param.exParam = this.lastSortNum;
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(
			MenuManager.eDialogType.SortCore,
			param,
			0f,
			0f,
			BaseDialog.eTextAnchor.Center,
			0 );
	}

	public bool SortInit(int i)
	{
		// Stores the chosen index, then rebuilds the grid with the setup animation on and the sort
		// saved.
		this.lastSortNum = i;
		m_creator.SetSetupAnim( true, true );
		ScrollListInit( true );
		SortCallback();
		return true;
	}
	
	protected List<UserCoreData> Sort(int index, bool isSave, List<UserCoreData> list = null)
	{
		this.lastSortNum = index;
		if (list == null)
		{
			// Without a list argument, sorts the full core list from _getCoreList.
			list = this._getCoreList();
		}
		// Sorting is delegated to the user data, keyed by this screen's id; isSave is passed
		// through unchanged.
		return SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetSortedCoreList(index, (SceneManager.eScreenState)m_ScreenNo, list, isSave);
	}

	protected virtual List<UserCoreData> _getCoreList()
	{
		return SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserCoreList;
	}

	public override string GetTitleBarRightButtonText()
	{
		return TextGetter.Get("Unit_TitleBarSide_ChangeDisp");
	}

	protected virtual List<UserCoreData> GetCoreList(bool isSave)
	{
		return this.Sort(this.lastSortNum, isSave, null);
	}

	protected void ScrollListInit(bool isSave)
	{
		this.CreateList(this.GetCoreList(isSave), OokamiConst.CNT_GRID_LENGTH_NORMAL);
		StartCoroutine(ListInitCallback());
	}

	IEnumerator ListInitCallback()
	{
		while( !m_creator.initFinish ) yield return null;

		UpdateIconEnable();
		StartCoroutine(UpdateIconSelect());
	}

	/// <summary>
	/// Hook for subclasses; here it only waits one frame.
	/// </summary>
	public virtual IEnumerator UpdateIconSelect()
	{
		yield return null;
	}
}
