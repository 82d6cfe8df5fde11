/*
 * Drives the party editing screen. A CenterRoot carousel shows one PartyEditCenterItem page for
 * each of the CNT_PARTY_LENGTH parties, next to a scrolling unit list that can be sorted, filtered
 * and dragged from. CreateCenterItem clones each player party into m_partyCloneList and wires the
 * page callbacks, and OnChangeCenterItem makes the centered clone the current m_party. Most edits
 * end in SetEnableIcons, which greys out list icons whose unit, master unit or class the party
 * already holds. Leaving through the return button, the footer, another menu or the detail screen
 * validates every page with IsCurrectParties, sends them with NetworkAPI_DeckUpdate and copies
 * them into the player data on success. The tutorial region steps through overlay panels, driven
 * by m_TutorialIndex and gated by isTap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnitPartyEditMenu : OokamiBaseMenu
{
	/// <summary>
	/// Carousel of edit pages. CreateCenterItem builds its items and m_partyCloneList in the same
	/// loop, and the code reads both with the same index.
	/// </summary>
	[SerializeField]CenterRoot m_root;
	[SerializeField]ICenterItem m_prefab;
	/// <summary>
	/// Drop target shown while a unit of the current party other than its leader is dragged; a drop
	/// on it calls RemoveUnit.
	/// </summary>
	[SerializeField]UnitPartyTrashUnit m_trash;
	[SerializeField]GameObject m_arrow;

	[SerializeField]
	SlayerTypeIcon m_prefabSlayerTypeIcon;

	[SerializeField]
	GameObject m_ObjScrollButton;
	[SerializeField]
	UILabel[] m_btnLabel = new UILabel[2];

	public enum eBtnLabel
	{
		Multiselect	= 0,
		Sort		= 1,
		Num			= 2,
	}

	bool m_IsInitList;
	bool m_isDragging;
	bool m_finishPreAction;
	/// <summary>
	/// Set while a touch is held inside the vertical flick band. Cleared when a drag clone appears
	/// or the touch ends; see IsFlcikCheck.
	/// </summary>
	bool m_IsFlickCheck;
	/// <summary>
	/// Index of the party page in use. OnChangeCenterItem writes it, and so does the "Index"
	/// transfer data in OnEnable.
	/// </summary>
	int m_index;
	/// <summary>
	/// Sort index last applied. ScrollListInitCallback pushes it to every icon, and
	/// FilterDialogDelegate re-sorts with it.
	/// </summary>
	int m_lastSortNum;

	UserParty m_party;
	IconListGridItem m_draggingIcon;
	FilterSortDialog m_FilterDialog;
	bool[] m_filterIndexArray;
	/// <summary>
	/// Last filter selection that produced a non-empty list. While it is non-null,
	/// SetPartyCoroutine rebuilds the list through FilterDialogDelegate so the filter is applied
	/// again.
	/// </summary>
	bool[] m_filterArraySub;

	/// <summary>
	/// Popup handle from ShowPopup, closed at the end of FilterDialogDelegate.
	/// </summary>
	int m_sortPopupCode;
	/// <summary>
	/// Drag component of the icon that opened the detail screen; OnEnable re-enables it on return
	/// and drops the reference.
	/// </summary>
	UnitListDragDropItem m_dragItem;

	[SerializeField]
	GameObject m_objSelectUnit;	// カードを選択リスト

	/// <summary>
	/// Unit list currently shown, after sort and filter. FilterDialogDelegate restores it from a
	/// copy when a filter matches nothing.
	/// </summary>
	List<UserUnitListData> m_lastUnitListData;
	/// <summary>
	/// Working copies of the player's parties. Edits stay here until a successful deck update
	/// writes the pages' parties back through MyUserData.SetParty.
	/// </summary>
	List<UserParty> m_partyCloneList = new List<UserParty>();

	void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.UnitPartyEditMenu);
		// The detail screen is preloaded together with this one.
		m_PreLoadList.Add(m_ScreenNo);
		m_PreLoadList.Add ((int)SceneManager.eScreenState.UnitDetailMenu);
		m_creator.SetInitFinishCallback(ScrollListInitCallback); //リストの生成を監視させてもらう
	}

	void Start ()
	{
		m_creator.SetDefalut();
		float height = Configuration.DisplayToGame (Screen.height);
		float ratio = height / 100.0f;

		// Moves the scroll button and carousel by -150 times how far the game-unit screen height
		// exceeds Configuration.HEIGHT. At exactly that height the shift is zero; a screen 10%
		// taller adds -15 to each Y.
		if( m_ObjScrollButton != null ){
			m_ObjScrollButton.transform.SetPosY ( m_ObjScrollButton.transform.GetPosY () + ( (-150.0f) * ( Configuration.DisplayToGame (Screen.height) / Configuration.HEIGHT - 1.0f) ) );
			m_root.transform.SetPosY ( m_root.transform.GetPosY () + ( (-150.0f) * ( Configuration.DisplayToGame (Screen.height) / Configuration.HEIGHT - 1.0f) ) );
		}
	}
	void OnEnable()
	{
		base.OnEnable();
		SetLabels();
		m_IsFlickCheck = false;

		//チュートリアルなら
		if(SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial) {
			m_OverlayCollider.SetActive(true);
			Invoke("SetUpTutorial",0.5f);
		}
		SingletonMonoBehaviour <UpdateIconLabelManager>.Instance.Reset(true);

		float headerHeight = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().GetHeight();
		SetupTitleBar(OnClickReturn, OnClickTitleRightButton, headerHeight);
		// Back from the detail screen: restore the drag component stored by
		// TransitionUnitDetailMenu.
		if(m_dragItem != null)
		{
			m_dragItem.enabled = true;
			m_dragItem = null;
		}
		SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().SetTransitionsCheckDelegate(FooterTransitionDelegate);

		// "PartyData" is set by TransitionUnitDetailMenu. The returned party is copied into
		// m_party, and its leader, wall and bullet slots are pointed again, by user unit id, at
		// the units in the current player data. This block uses m_index as it stands before
		// "Index" is read further down.
		object ret = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData ("PartyData");
		if (ret != null) {
			m_party.Overwrite (ret as UserParty);
			
			MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData ();
			
			if (m_party.GetLeaderUnit () != null) {
				m_party.SetLeader (myData.GetUnit (m_party.GetLeaderUnit ().UserUnitId));
			}

			UserUnitListData[] wallUnitData = m_party.GetWallUnitArray ();
			// Empty wall slots are set to null explicitly, so a slot empty in the returned party
			// ends empty here too.
			for (int i = 0; i < OokamiConst.CNT_PARTY_WALL_LENGTH; i++) {
				UserUnitListData unitData = wallUnitData [i];
				if (unitData != null) {
					m_party.SetWallUnit (myData.GetUnit (unitData.UserUnitId), i);
				} else {
					m_party.SetWallUnit (null, i);
				}
			}

			List<UserUnitListData> bulletListData = m_party.GetBulletUnitList ();
			UserUnitListData[] bulletUnitData = m_party.GetBulletUnitArray ();
			// Runs up to UserMaxShot. A filled slot is replaced only when the bullet list holds
			// the same user unit id; otherwise that slot is left untouched.
			for (int i = 0; i < myData.UserMaxShot; i++) {
				if (bulletUnitData [i] != null) {
					foreach (UserUnitListData unitData in bulletListData) {
						if (unitData.UserUnitId == bulletUnitData [i].UserUnitId) {
							m_party.SetBulletUnit (myData.GetUnit (unitData.UserUnitId), i, true);
							break;
						}
					}
				} else {
					m_party.SetBulletUnit (null, i, true);
				}
			}
			// SetParty swaps in the clone with the same party index, then the page at m_index is
			// bound to the updated party and callbacks.
			SetParty (m_party);
			PartyEditCenterItem editItem = m_root.GetChild<PartyEditCenterItem> (m_index);
			UnitPartyEditUnit editUnit = editItem.GetEditUnit ();
			editUnit.InitParty (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData (),
				m_party,
				SetActiveIcons,
				OnPartyChanged,
				OnSelectWallUnit);
			OnChangeCenterItem (m_index);
			SlayerIconUpdate (IsSelectWall ());
		}

		// The "Index" transfer data overrides both m_index and m_party before the carousel is
		// centered on that page.
		object index = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData ("Index");
		if (index != null) {
			m_index = (int)index;
			m_party = m_partyCloneList [m_index];
		}
		m_root.GoToIndex (m_index, 10000.0f, null);
	}
	void OnDisable()
	{
		// Clears the footer hook, so leaving the screen stops FooterTransitionDelegate from
		// running this screen's validation.
		if (SingletonMonoBehaviour<SceneManager>.isInstance)
			SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().SetTransitionsCheckDelegate(null);
	}
	void Update()
    {
        base.CheckSelfDelete();
		// Left and right flicks page the carousel. Upward flicks switch to the non-wall layout
		// only from the wall layout, and downward flicks do the reverse. Flicks are ignored during
		// the tutorial.
		if(IsFlcikCheck() == true && !SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial)
		{
			TouchInput.eFlickDir flick = InputManager.GetFlickDir(0);
			switch (flick)
			{
			case TouchInput.eFlickDir.Left:
				OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Common_Swipe);
				m_root.Next();
				break;
			case TouchInput.eFlickDir.Right:
				OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Common_Swipe);
				m_root.Back();
				break;
			case TouchInput.eFlickDir.LeftUp:
			case TouchInput.eFlickDir.Up:
			case TouchInput.eFlickDir.RightUp:
				if (this.GetSelectUnitPartyEditUnit().IsWall())
				{
					OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Common_Swipe);
					ChangeLayout (false, false);
				}
				break;
			case TouchInput.eFlickDir.LeftDown:
			case TouchInput.eFlickDir.Down:
			case TouchInput.eFlickDir.RightDown:
				if (!this.GetSelectUnitPartyEditUnit().IsWall())
				{
					OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Common_Swipe);
					ChangeLayout (true, false);
				}
				break;
			default:
				break;
			}
		}

		// A clone icon exists while a list or party icon is being dragged. The first frame records
		// it and shows the trash only for a party member that is not the leader. When the clone is
		// gone, the trash is hidden a frame later and the drag state is reset.
		if (UnitListDragDropItem.GetCloneIcon() != null)
		{
			if (m_draggingIcon == null && !m_isDragging)
			{
				m_draggingIcon = UnitListDragDropItem.GetCloneIcon().GetComponent<IconListGridItem>();
				if ((m_party.GetLeaderUnit() != null && m_draggingIcon.m_user_unit_id != m_party.GetLeaderUnit().UserUnitId) ||
					m_party.GetLeaderUnit() == null)
				{
					if (m_party != null && m_party.ContainsUserUnitId(m_draggingIcon.m_user_unit_id))
					{
						m_isDragging = true;
						StartCoroutine(SettingTrashObject(true));
					}
				}
			}
		}
		else
		{
			if (m_trash.gameObject.activeInHierarchy)
			{
				StartCoroutine(SettingTrashObject(false));
				m_draggingIcon = null;
			}
			m_isDragging = false;
		}
	}
	protected override void PreActions ()
	{
		// The first init builds the carousel pages and hooks page changes and trash drops.
		// PreActionProc runs on MenuManager's coroutine host in every case.
		if (m_isInit)
		{
			m_creator.SetSetupAnim(false);
			m_root.Init(CreateCenterItem(), true, false, 5.0f);
			m_root.callback = OnChangeCenterItem;
			m_trash.SetOnTrashListener(RemoveUnit);
		}
		MenuManager.Instance.StartCoroutine(PreActionProc());
	}

	void ScrollListInitCallback()
	{
		// Registered in Awake, so this runs each time m_creator finishes building the list. It
		// reapplies m_lastSortNum to the unit icons and to the bullet icons of the page at
		// m_index, then refreshes the slayer icons.
		var list = m_creator.GetListItems ();

		//実際に生成されたアイテムの数分ソートを掛け直す形にする
		for(int item = 0;item<list.Count;item++)
		{
			var container = list[item] as GridListItemContainer;

			BaseGridItem[] gridItems = container.GetItems();

			foreach(var g in gridItems)
			{
				var icon = g as UnitListGridItem;

                if ( icon == null ){
                    continue;
                }
				icon.SetIconParamArray(m_lastSortNum);
			}
		}

		//バレットキャラを更新
		UnitPartyEditUnit partyedit = m_root.GetChild<PartyEditCenterItem>(m_index).GetEditUnit ();
		var buls = partyedit.m_shot.m_shotUnits;
		for (int j = 0; j < buls.Length; j++)
		{
			var i = buls[j].GetGridItem ();
			i.SetIconParamArray(m_lastSortNum);
		}
		SlayerIconUpdate (IsSelectWall ());
		MenuManager.Instance.CloseIndicator ();
	}

	IEnumerator PreActionProc()
	{
		// Waits for the carousel before reading "State": 1 selects the wall layout, and any other
		// int selects the other layout. During the tutorial every page's wall units are hidden, up
		// to index CNT_PARTY_WALL_LENGTH inclusive. m_PreActionCallback(true) then reports the
		// screen ready.
		while(!m_root.m_isInitFinish)
		{
			yield return null;
		}
		object iswallobj = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("State");
		if (iswallobj != null)
		{
			bool isWall = ((int)iswallobj == 1) ? true : false;
			ChangeLayout(isWall, true);
		}
		if(SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial) {
			for(int p = 0; p<OokamiConst.CNT_PARTY_LENGTH;p++) {
				for(int u = 0; u<OokamiConst.CNT_PARTY_WALL_LENGTH+1;u++) {
					m_root.GetChild<PartyEditCenterItem>(p).GetEditUnit().m_wall.m_wallUnits[u].SetActive(false);
				}
			}
		}
		m_PreActionCallback(true);
	}

	void FooterTransitionDelegate(System.Action<bool> callback)
	{
		// Footer navigation goes through the same validation and deck update, and the callback
		// gets true only when the update succeeded.
		OnTransitionProc(callback);
	}
	PartyEditCenterItem GetCenterItem(int idx)
	{
		return m_root.GetChild<PartyEditCenterItem>(idx);
	}
	List<UserUnitListData> GetUnitList()
	{
		MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		List<UserUnitListData> list = myData.UnitList;
		return list;
	}
	void SetEnableIcons()
	{
		// Does nothing until a party is selected.
		if (m_party != null)
		{
			MenuManager.Instance.StartCoroutine(SetEnableIconsCotoutine());
		}
	}
	void SetLabels(){
		OokamiUtil.SetLabelS (m_btnLabel[ (int)eBtnLabel.Multiselect ], TextGetter.Get ("Unit_Party_Btn_Label_PluralSelect"), UtilColor.White);
		OokamiUtil.SetLabelS (m_btnLabel[ (int)eBtnLabel.Sort ], TextGetter.Get ("Unit_Party_Btn_Label_Narrowing"), UtilColor.White);
	}
	IEnumerator SetEnableIconsCotoutine()
	{
		// Waits for the list, then checks only the first GetEnableNum items of each row. An icon
		// is disabled when the party holds the same user unit, the same master unit id or the same
		// unit class. For example, a different copy of a unit already in the party is disabled by
		// the master unit id check.
		while(!m_creator.initFinish)
		{
			yield return null;
		}
		var d = m_party.CreateMstUnitIdDic();
		var containers = m_creator.GetListItems();
		for (int i = 0; i < containers.Count; i++)
		{
			var container = containers[i] as GridItemUnitListHorizontal;
			BaseGridItem[] items = container.GetItems();
			for (int j = 0; j < container.GetEnableNum(); j++)
			{
				var icon = items[j] as IconListGridItem;
				var data = icon.GetParameter() as UserUnitListData;
				if (m_party.ContainsUserUnitId(data.UserUnitId))
				{
					icon.SetEnableIcon(false);
				}
				else if (m_party.ContainsMstUnitId(data.UnitId))
				{
					icon.SetEnableIcon(false);
				}
				else if (m_party.ContainsUnitClassId(data.MasterData.unit_class_id))
				{
					icon.SetEnableIcon(false);
				}
				else
				{
					icon.SetEnableIcon(true);
				}
			}
		}
		d.Clear();
		d = null;
	}

	public void SlayerIconUpdate(bool isWall) {
		// The first pass instantiates one slayer type icon per grid item at offset (35,35) with
		// 0.3. Later passes only update it, and both show it when the layout is not wall.
		Vector3 vec = new Vector3(35,35,0);
		var containers = m_creator.GetListItems ();
		for (int i = 0; i < containers.Count; i++)
		{
			BaseGridItem[] items = ((GridListItemContainer)containers[i]).GetItems();

			for(int j=0; j<items.Length; j++) {
				var icon = items[j] as UnitListGridItem;
				if(icon.IsAttachSlayerTypeIcon() == false) {
					SlayerTypeIcon newIcon = Instantiate(m_prefabSlayerTypeIcon) as SlayerTypeIcon;
					icon.AttachSlayerTypeIcon(newIcon, vec, 0.3f, !isWall);
				}
				else
				{
					icon.UpdateSlayerTypeIcon(!isWall);
				}
			}
		}
	}

	public List<ICenterItem.stCenterItem> CreateCenterItem()
	{
		// Clearing first keeps the clone list in step with the pages if the carousel is built
		// again. Each page gets a clone of party i and the callbacks it reports edits through.
		m_partyCloneList.Clear();
		List<ICenterItem.stCenterItem> items = new List<ICenterItem.stCenterItem>();
		MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		for (int i = 0; i < OokamiConst.CNT_PARTY_LENGTH; i++)
		{
			UserParty party = myData.GetParty(i).Clone();
			Hashtable hash = new Hashtable();
			hash["party"] = party;
			hash["action"] = new System.Action<bool>(OnCenterItemChangeCallback);
            hash["detail"] = new System.Action<object>(GoToDetail);
			hash["callback"] = new System.Action<int, bool>(SetActiveIcons);
			hash["changed"] = new System.Action (OnPartyChanged);
			hash["autoedit"] = new System.Action (OnAutoEditEnd);
			hash ["selectUnit"] = new System.Action<UnitPartyWallUnit> (OnSelectWallUnit);
			hash ["setunit"] = new System.Action (CallbackSetUnit);
			m_partyCloneList.Add(party);
			items.Add(new ICenterItem.stCenterItem(m_prefab, hash));
		}
		return items;
	}
	void SetActiveIcons(int usrUserId, bool val)
	{
		// Both arguments are ignored; every icon is recomputed from m_party.
		SetEnableIcons();
	}
	void OnCenterItemChangeCallback(bool toWall)
	{
		RefreshTitleBar();
	}

	bool IsSelectWall()
	{
		var editUnit = GetSelectUnitPartyEditUnit();
		return editUnit.IsWall();
	}

	UnitPartyEditUnit GetSelectUnitPartyEditUnit()
	{
		// Uses the carousel's own center index, which can differ from m_index while a page change
		// has not been reported yet.
		return GetCenterItem(m_root.GetCenterIndex()).GetEditUnit();
	}

	void ChangeLayout(bool toWall , bool immediate= false)
    {
		// Applied to every page, so paging the carousel keeps the same layout; slayer icons follow
		// the target layout.
		for (int i = 0; i < m_root.GetChildrenLength(); i++)
		{
			var editUnit = GetCenterItem(i).GetEditUnit();
			editUnit.ChangeLayout(toWall , immediate );
		}
		SlayerIconUpdate (toWall);
	}
	void RemoveUnit(UserUnitListData obj)
	{
		// Acts on m_party and the centered page. It finds the slot holding the same user unit id,
		// removes the unit from both the view and the party, re-enables list icons and recomputes
		// that section's cost. A unit of any other party type only plays the sound.
		UserParty.ePartyType type = m_party.GetType(obj);
		UnitPartyEditUnit editUnit = GetSelectUnitPartyEditUnit();
		if (type == UserParty.ePartyType.Wall)
		{
			for (int i = 0; i < OokamiConst.CNT_PARTY_WALL_LENGTH; i++)
			{
				UserUnitListData unit = m_party.GetWallUnitArray()[i];
				if (unit == null)
				{
					continue;
				}
				if (obj.UserUnitId == unit.UserUnitId)
				{
					editUnit.RemoveUnit(UnitPartyEditUnit.ePartyType.Wall, i);
					m_party.RemoveUnit(unit);
					SetActiveIcons(unit.UserUnitId, true);
					break;
				}
			}
			editUnit.m_wall.UpdateCost();
		}
		else if (type == UserParty.ePartyType.Bullet)
		{
			for (int i = 0; i < OokamiConst.CNT_PARTY_BULLET_LENGTH; i++)
			{
				UserUnitListData unit = m_party.GetBulletUnitArray()[i];
				if (unit == null)
				{
					continue;
				}
				if (obj.UserUnitId == unit.UserUnitId)
				{
					editUnit.RemoveUnit(UnitPartyEditUnit.ePartyType.Shot, i);
					m_party.RemoveBulletUnit(unit);
					SetActiveIcons(unit.UserUnitId, true);
					break;
				}
			}
			editUnit.m_shot.UpdateCost();
		}
		OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Unit_Composition);

	}
	IEnumerator RemoveProc(UserUnitListData data)
	{
		yield return null;
		m_party.RemoveUnit(data);
	}

	protected override void CompleteScreenInHandler(OnComplete _callback)
	{
		// SetPartyCoroutine waits a frame and then builds the unit list.
		base.CompleteScreenInHandler(_callback);
		StartCoroutine(SetPartyCoroutine());
	}

	IEnumerator SetPartyCoroutine()
	{
		yield return null;

         MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
         // The tutorial uses sort 3 and a filter of 29 entries, all true. Otherwise the sort index
         // stored under key 2322 and the saved filter array are used.
         if (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial == true) {
             //看板娘にしか使ってないのでプレイヤーマネージャーを叩く必要はなし
             m_lastSortNum = 3;
             m_filterIndexArray = new bool[29];
             for (int i = 0; i < m_filterIndexArray.Length; ++i) {
                 m_filterIndexArray[i] = true;
             }
         }else {
             //前回の設定値を保存
             SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetSortAscendDescend(2322);
             m_lastSortNum = myData.GetSortIndex(2322);
             m_filterIndexArray = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().FilterIndexArray;
         }

         // Once a filter has been applied, it is reapplied without saving and without resetting
         // the scroll position; otherwise only a sort is applied.
         if (m_filterArraySub != null) {
			 FilterDialogDelegate(29, false, false);
         }
         else { 
             OnCreateList(m_lastSortNum);
         }
        
	}
	void OnChangeCenterItem(int idx)
	{
		// Carousel callback: make the page's clone current, refresh icons and cost label, and
		// spread this page's layout to every page at once.
		m_party = m_partyCloneList[idx];
		m_index = idx;
		SetEnableIcons();

		UnitPartyEditUnit editUnit = m_root.GetChild<PartyEditCenterItem>(idx).GetEditUnit();

		editUnit.MaxCostLabelUpdate ();
		ChangeLayout(editUnit.IsWall(), true);
	}
	void SetParty(UserParty party)
	{
		// Matches on UserParty.index rather than list position; with no match the list is
		// unchanged.
		for (int i = 0; i < m_partyCloneList.Count; i++)
		{
			if (m_partyCloneList[i].index == party.index)
			{
				m_partyCloneList[i] = party;
				break;
			}
		}
	}

	void OnAutoEditEnd()
	{
		SetEnableIcons();
	}
	IEnumerator SettingTrashObject(bool val)
	{
		// Showing is immediate, while hiding waits one frame, so the trash stays active for the
		// frame the clone disappears.
		if (!val)
		{
			yield return null;
		}
		m_trash.SetActive(val);
	}

	/// <summary>
	/// パーティ編集画面で現在表示しているパーティのリストを取得
	/// </summary>
	/// <returns></returns>
	List<UserParty> GetEditPartyList()
	{
		// Reads each page's own m_party, so it returns what the pages hold, in page order.
		List<UserParty> res = new List<UserParty>();
		for (int i = 0; i < m_root.GetChildrenLength(); i++)
		{
			PartyEditCenterItem centerItem = GetCenterItem(i);
			UnitPartyEditUnit editUnit = centerItem.GetEditUnit();
			res.Add(editUnit.m_party);
		}
		return res;
	}

	bool IsFlcikCheck()
	{
		// A held touch is converted to game units with the screen center as origin. The flag is
		// set when y lies in [-200, 310]: a touch at the center gives y = 0 and qualifies. The
		// touch-down and touch-up branches run only when IsTouch(0) is false.
		if (InputManager.IsTouch(0))
		{
			Vector2 pos = InputManager.GetTouchPos(0);
			pos = new Vector2(Configuration.DisplayToGame(pos.x - (Screen.width >> 1)), Configuration.DisplayToGame(pos.y - (Screen.height >> 1)));
			m_IsFlickCheck = pos.y >= -200.0f && pos.y <= 310.0f;
		}
		else if (InputManager.IsTouchDown(0))
		{
			if (m_IsFlickCheck && UnitListDragDropItem.GetCloneIcon() != null)
			{
				m_IsFlickCheck = false;
			}
		}
		else if (InputManager.IsTouchUp(0))
		{
			// A flick counts only if the touch began inside the band, no popup is open and the
			// centered page is not moving.
			bool ret = m_IsFlickCheck && !SingletonMonoBehaviour<MenuManager>.Instance.IsPopupOpen && !GetSelectUnitPartyEditUnit().m_isMoving;
			m_IsFlickCheck = false;
			if (ret)
			{
				return InputManager.IsFlick(0);
			}
		}
		return false;
	}

	/// <summary>
	/// パーティ変更を検知
	/// </summary>
	void OnPartyChanged()
	{
		// Reported by a page after any party change.
		SetEnableIcons();
	}

	public void NetworkApiDeckUpdateWrapper(System.Action<NetworkAPI_Base> action)
	{
		// On an error the code picks a text key by suffix, and the popup's OK button moves the
		// carousel to the failing page. The same action receives both success and error results,
		// and the deck number sent is the current party's PartyNo.
		List<UserParty> parties = GetEditPartyList();
		int index = 0;
		int errorCode = IsCurrectParties(parties, ref index);
		if (errorCode != 0)
		{
			string message = TextGetter.Get("PopupMessage_PartyEditError" + errorCode);
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, message, () =>
			{
				m_root.GoToIndex(index);
				return true;
			}, null);
			return;
		}
		new NetworkAPI_DeckUpdate().Run(parties, m_party.PartyNo, action, action);
	}

	#region OnClickMethod
	public void OnClickReturn()
	{
		// On success OnNetworkDeckUpdateCallback saves the parties and returns to UnitPartyMenu.
		NetworkApiDeckUpdateWrapper ( OnNetworkDeckUpdateCallback );
	}

	public void OnClickNext()
	{
		OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Common_Swipe);
		m_root.Next();
	}

	public void OnClickBack()
	{
		OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Common_Swipe);
		m_root.Back();
	}

	void OnClickTitleRightButton()
	{
		OokamiSoundManager.PlaySeOk();

		bool toWall = !GetSelectUnitPartyEditUnit().IsWall();
		ChangeLayout(toWall);
	}
	#endregion

    /// <summary>
    /// パーティ編集：エラーチェック
    /// </summary>
    /// <param name="list"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    private int IsCurrectParties( List<UserParty> list , ref int index ){
        MyUserData userData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
        // Returns the first failure in page order: 1 for no leader, 2 for no bullets, then 3 and 4
        // when the wall or shot cost exceeds the player's maximum. index names the failing page;
        // for example, page 2 without a leader gives 1 with index 2. When every page passes, it
        // returns 0 and index is the last page.
        for (int j = 0; j < list.Count; j++)
        {
            index = j;
            UserParty userParty = list[j];
            if (userParty.GetLeaderUnit() == null)
            {
                return 1;
            }
            if (userParty.GetBulletUnitList().Count == 0)
            {
                return 2;
            }
            if (userParty.GetCost(UserParty.ePartyType.Wall) > userData.UserWallMaxCost)
            {
                return 3;
            }
            if (userParty.GetCost(UserParty.ePartyType.Bullet) > userData.UserShotMaxCost)
            {
                return 4;
            }
        }
        return 0;
    }



    public void OnNetworkDeckUpdateCallback( NetworkAPI_Base api )
	{
		// On error the screen stays as it is. On success the pages' parties are written into the
		// player data by position, and CurrentDeckNo becomes the current party's index plus one.
		if( api.IsError() ){
			return;
		}

		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("Return", true);

		List<UserParty> parties = GetEditPartyList();
		if (parties != null)
		{
			MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
			for (int i = 0; i < parties.Count; i++)
			{
				myData.SetParty(i, parties[i]);
			}
		}
		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().CurrentDeckNo = m_party.index + 1;
		
		m_filterIndexArray = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().FilterIndexArray;
		ScreenTransitions(SceneManager.eScreenState.UnitPartyMenu);
	}
	public void OnNetworkDeckUpdateCallbackToDetail( NetworkAPI_Base api  )
	{
		// Same saving as OnNetworkDeckUpdateCallback but without a screen change, for the footer
		// and detail paths.
		if( api.IsError() ){
			return;
		}

		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("Return", true);

		List<UserParty> parties = GetEditPartyList();
		if (parties != null)
		{
			MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
			for (int i = 0; i < parties.Count; i++)
			{
				myData.SetParty(i, parties[i]);
			}
		}
		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().CurrentDeckNo = m_party.index + 1;

		m_filterIndexArray = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().FilterIndexArray;
	}

	public void GoToDetail(object param)
	{
		TransitionUnitDetailMenu((UnitListGridItem)param);
	}

	void OnTransitionProc(System.Action<bool> callback)
	{
        List<UserParty> parties = GetEditPartyList();
        int index = 0;
        int errorCode = IsCurrectParties(parties, ref index);

        // Validated here and again inside the wrapper. On a validation error the callback is never
        // called, so the pending transition does not happen.
        if ( errorCode == 0 ) {

            //デッキ更新
            NetworkApiDeckUpdateWrapper((api_result) => {
				// The header is shown again whether the update succeeded or failed.
				SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().Show();
				OnNetworkDeckUpdateCallbackToDetail(api_result);
				callback(!api_result.IsError());
			});
        } else {
            string message = TextGetter.Get("PopupMessage_PartyEditError" + errorCode);
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, message, () =>
            {
				m_root.GoToIndex(index);
				return true;
            }, null);
        }


    }
	public override void OtherMenuCallScreenTransitions(int oldScreen, int newScreen, bool isHidden)
	{
		// Other menus leave through the same save, and the screen changes only if it succeeded.
		OnTransitions((SceneManager.eScreenState)newScreen, isHidden);
	}

	void OnTransitions(SceneManager.eScreenState newScene, bool isHidden = true){
		OnTransitionProc((bool result) =>
		{
			if (result)
			{
				ScreenTransitions(newScene, isHidden);
			}
		});
	}

    public void OnClickSortDialog(){
        OokamiSoundManager.PlaySeOk();

        BaseDialog.stDialogEntity param = new BaseDialog.stDialogEntity();
        param.title = TextGetter.Get("Title_UnitSort");
		param.message = string.Empty;
        param.btnFunc = SortInit;
        // The dialog opens on the current sort; SortInit handles the choice.
        param.exParam = m_lastSortNum;
        m_sortPopupCode = SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.SortUnit, param);
    }

    /// <summary>
    /// センタリング先頭固定用
    /// </summary>
    bool SortInit(int i){
		// Values below 14 are sort orders and reset the scroll position. With a filter active, the
		// saved filter is reloaded and FilterDialogDelegate(0, ...) closes the sort popup before
		// the list is rebuilt. A value of 14 opens the filter dialog. It always returns true.
		if (i < 14) {
			m_creator.resetEnabled = true;
			m_creator.ResetPos();
			if (m_filterArraySub != null) {
				m_lastSortNum = i;
				m_filterIndexArray = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData ().FilterIndexArray;
				FilterDialogDelegate (0, true, true);
				OnCreateList (i, true);
			} else {
				OnCreateList (i, true);
			}
			StartCoroutine(SortWaitProc());
		}else if( i == 14 ){
            OnClickFilterDialog();
        }
        return true;
    }
	void OnCreateList(int no , bool isSave = false)
	{
		// Sorts the full unit list, builds the grid with the default row width and hides the
		// indicator.
		m_lastSortNum = no;
		m_lastUnitListData = Sort(no, isSave);

		CreateList(m_lastUnitListData, OokamiConst.DEFAULT_UNIT_LIST_HORIZONTAL_NUM, null, GoToDetail);

		SingletonMonoBehaviour<MenuManager>.Instance.ShowIndicator(false);
	}
	List<UserUnitListData> Sort(int index, bool isSave, List<UserUnitListData> unitList = null)
	{
		if (unitList == null)
		{
			unitList = GetUnitList();
		}
		// All sorting goes through MyUserData with this screen's id; a null list means the
		// player's full unit list.
		return SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetSortedUnitList(index, SceneManager.eScreenState.UnitPartyEditMenu, unitList, isSave,true,true);
	}
	IEnumerator SortWaitProc()
	{
		// The list is rebuilt asynchronously, so icon states are refreshed only after m_creator
		// reports it is done.
		while(!m_creator.initFinish)
		{
			yield return null;
		}
		SetEnableIcons();
	}
	public void OnClickFilterDialog()
	{
		OokamiSoundManager.PlaySeOk();
		// The dialog gets a copy, so toggling in it does not change the stored filter until it is
		// applied.
		bool[] selected = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().FilterIndexArray.Clone() as bool[];
		m_FilterDialog = SingletonMonoBehaviour<MenuManager>.Instance.ShowFilterSortUnitDialog((idx) => FilterDialogDelegate(idx), selected);
	}
	/// <summary>
	/// Only i == 29 applies a filter. Any other value just drops the dialog reference and closes
	/// the sort popup.
	/// </summary>
	public bool FilterDialogDelegate(int i, bool isSave = true , bool isResetPos = true)
	{
		if (i == 29)
		{
			bool[] selected = null;
			// Falls back to the full unit list, then keeps a copy of it for the empty-result case.
			if (m_lastUnitListData == null)
			{
				m_lastUnitListData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UnitList;
			}
			List<UserUnitListData> backupData = new List<UserUnitListData>(m_lastUnitListData);
			if(m_FilterDialog != null){
				// The open dialog's selection takes priority; without a dialog the last applied
				// filter is reused.
				selected = m_FilterDialog.GetSelectedIndex();
			}else{
				selected = m_filterArraySub;
			}
			bool[] backupFilter = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().FilterIndexArray.Clone() as bool[];
			// The selection is stored before GetFilterSortUnitList is called, and backupFilter
			// allows it to be put back.
			SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().FilterIndexArray = selected;
			m_lastUnitListData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetFilterSortUnitList(selected);
			m_lastUnitListData = Sort(m_lastSortNum, isSave, m_lastUnitListData);

			//再度パーティ編集に移動した時のキャラクターが消えてしまう不具合修正のため
			if (m_lastUnitListData.Count != 0) {
				GridListItemContainer firstItem = m_creator.GetListItem (m_creator.GetListItems ().Count - 1) as GridListItemContainer;
				BaseGridItem[] items = firstItem.GetItems ();
				foreach (var item in items) {
					item.gameObject.SetActive (true);
				}

				// The filter is kept only when it matches at least one unit; m_filterArraySub then
				// marks it for reapplying.
				m_filterIndexArray = selected;
				SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData ().FilterIndexArray = m_filterIndexArray;
				m_filterArraySub = selected;
				m_creator.resetEnabled = isResetPos;
				m_creator.ResetPos ();
				CreateList (m_lastUnitListData, OokamiConst.DEFAULT_UNIT_LIST_HORIZONTAL_NUM, null, GoToDetail);
				StartCoroutine (SortWaitProc ());
			} else {
				// No match: the previous list and filter are restored and an error popup is shown,
				// leaving the grid as it was.
				m_lastUnitListData = backupData;
				SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().FilterIndexArray = backupFilter;
				OokamiSoundManager.PlaySeOneShot( eSeId.Common2_Pop_Up_Error );
				SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane( string.Empty, TextGetter.Get("PopupMessage_Error") );
			}
		}
		// Every call ends by dropping the dialog reference and closing the sort popup.
		m_FilterDialog = null;
		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(m_sortPopupCode);

		return true;
	}

	public void OnSelectWallUnit(UnitPartyWallUnit unit)
	{
		// Selecting a wall unit recomputes every icon; the unit id is not used there.
		SetActiveIcons(unit.m_param.UserUnitId, false);
	}

	public void TransitionUnitDetailMenu( UnitListGridItem data )
	{
		// Ignored during the tutorial or without an icon. Invalid parties show the same error
		// popup as the other exits.
		if(SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial || data == null)
		{
			return;
		}
		bool ret = true;
		List<UserParty> parties = GetEditPartyList();
        int index = 0;
		int errorCode = IsCurrectParties( parties , ref index );
		if ( errorCode != 0 ) {
			ret = false;
			string message = TextGetter.Get( "PopupMessage_PartyEditError" + errorCode );
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, message, () =>
			{
				m_root.GoToIndex(index);
				return true;
			}, null);
			return;
		}


		// The response saves the parties, opens the detail screen and stores m_party as
		// "PartyData", which OnEnable reads on return. m_dragItem is stored right away, before the
		// response arrives.
		NetworkApiDeckUpdateWrapper(
			( api_result ) => {

				OnNetworkDeckUpdateCallbackToDetail( api_result );
				OnTransitionsUnitDetail( data.m_param );
				SingletonMonoBehaviour <SceneManager>.Instance.SetTransferData( "PartyData", m_party );
			} );

		m_dragItem = data.GetComponent<UnitListDragDropItem>();
	}

	public override string GetTitleBarText()
	{
		// The title follows the centered page's layout.
		if(IsSelectWall())
			return TextGetter.Get("Title_WallSelect");
		else
			return TextGetter.Get("Title_ShotSelect");
	}

	public override string GetTitleBarRightButtonText()
	{
		if(IsSelectWall())
		{
			return TextGetter.Get("Unit_TitleBarSide_Slayer");
		}
		else
		{
			return TextGetter.Get("Unit_TitleBarSide_Knights");
		}
	}
	protected override void CompleteScreenOutHandler(OnComplete _callback)
	{
		base.CompleteScreenOutHandler(_callback);
	}

	#region チュートリアル

	public enum eTutorialIndex
	{
		/// <summary>
		/// Values match m_TutorialIndex and the positions in m_TutorialObject.
		/// </summary>
		PartyEditTutorial01		= 0,
		PartyEditTutorial02		= 1,
		PartyEditTutorial03		= 2,
		PartyEditTutorial04		= 3,
		PartyEditTutorial05		= 4,
		PartyEditTutorial06		= 5,
		PartyEditTutorial07		= 6,
		PartyEditTutorial08		= 7,
		PartyEditTutorialEnd	= 8,
	}

	[SerializeField]
	GameObject m_Tutorial;

	[SerializeField]
    GameObject[] m_TutorialObject;

	[SerializeField]
	//	チュートリアル中のメッセージを一括管理
	UILabel[] m_TutorialMessage;


	[SerializeField]
    GameObject m_Overlay;
	[SerializeField]
    GameObject m_OverlayCollider;

	/// <summary>
	/// Serialized, so the tutorial starts at the value set in the inspector.
	/// </summary>
	[SerializeField]
	// 現在のチュートリアルインデックス
	int m_TutorialIndex;

	[SerializeField]
	GameObject m_TutorialDragObject;		// ドラッグ説明呼び出し用
	[SerializeField]
	GameObject m_TutorialDragMessageObject;	// フリック時に読んでるが判明した選択カード部分に表示するメッセ用枠
	[SerializeField]
	GameObject m_TutorialDragTopObjects;	// ドラッグ説明部を位置修正させるため
	[SerializeField]
	GameObject m_TutorialDragSelectUnitObjects;	// カードを選択リストを位置修正させるため

	[SerializeField]
	GameObject m_TutorialTapObject;	// おまかせ編成の説明を特定の位置にづらすため

	// チュートリアルのメッセージウィンドゥずらずら文節追加のためダイアログデータ追加
	public GameObject[] m_MessageDialog;

	/// <summary>
	/// Tap gate. It is set by the zoom-in completion handlers, or at once when the step's message
	/// dialog cannot animate. StepNextTutorial and OnClickTutorial do nothing while it is false.
	/// </summary>
	bool isTap;

	[SerializeField]
	GameObject m_TutorialParentMessage;

	public void StepTutorial()
	{
		LoadTutorial(m_TutorialIndex);
	}
	public void StepNextTutorial()
	{
        if( isTap == false ){
            return;
        }
		m_TutorialIndex++;
		LoadTutorial (m_TutorialIndex);
	}
	public void SetUpTutorial()
	{
		// Called by Invoke from OnEnable.
		m_Tutorial.SetActive(true);
		LoadTutorial(m_TutorialIndex);
		SingletonMonoBehaviour<TrackingManager>.Instance.PartyTrackEventPartyMakeEnd1();
	}

	public void OnClickTutorial()
	{
		// Taps are ignored until the unit list is built.
		if(!m_creator.initFinish)
		{
			return;
		}
		if(isTap == false)
		{
			return;
		}
		CallbackNextTutorial();
	}

	public void LoadTutorial( int index )
	{
		// Only the panel at index is shown and all others are hidden. Step 0 zooms the shared
		// parent message, and other steps zoom their own dialog.
		for(int i=0;i<m_TutorialObject.Length;i++) {
             if( m_TutorialObject[i] == null ){
                 continue;
             }

			if(i==index) {
                m_TutorialObject[i].SetActive(true);
                isTap = false;
                if (i == 0) {
					Util.ZoomIn(m_TutorialParentMessage, this.gameObject);
                }else {
					Util.HeightZoomIn(m_MessageDialog[i], this.gameObject);
                }
                //	メッセージウィンドゥ開くアニメーションが裏の描画に対応できていない場合Tapがつらないため保険として
                if( m_MessageDialog[i] == null || m_MessageDialog[i].activeSelf == false || m_MessageDialog[i].GetComponent <UISprite>() == null ){
                    //	表示できない勢いの状態なら
                    isTap = true;
                }

                // Without a label the step shows no text. The key comes from the format string
                // with the index as two digits, so index 3 inserts "03".
                if( m_TutorialMessage[i] == null ){
                    continue;
                }

                string strFormat = string.Empty;
                string strMessage = string.Empty;
                strFormat = TextGetter.Get( "Format_TutorialPartyEdit_Message" );
                strMessage = TextGetter.Get( string.Format( strFormat , index.ToString("00") ) );
                OokamiUtil.SetLabelTutorial( m_TutorialMessage[i] , strMessage , UtilColor.BrownFont );
            }else{
				m_TutorialObject[i].SetActive(false);
			}
		}
	}

	public void HideTutorial()
	{
		for(int i=0;i<m_TutorialObject.Length;i++) {
            if( m_TutorialObject[i] == null ){
                continue;
            }
			m_TutorialObject[i].SetActive(false);
		}
	}


	/// <summary>
	/// チュートリアル の ボタンを押したとき 
	/// </summary>
	public void CallbackNextTutorial()
	{
		// Steps 1, 5 and 6 do not advance here. Step 1 waits for CallbackSetUnit after a unit is
		// placed, step 5 waits for the auto-edit flow, and step 6 leaves for MyPageMenu. Step 0
		// also hides the overlay and disables list scrolling.
		switch( m_TutorialIndex )
		{
		case (int)eTutorialIndex.PartyEditTutorial01:		//ようこそ
            m_TutorialIndex++;
            m_Overlay.SetActive(false);
            LoadTutorial(m_TutorialIndex);
            m_creator.GetScrollView().enabled = false;

			break;

		case (int)eTutorialIndex.PartyEditTutorial02:		//選ぶ画面の紹介
			// 「ドラッグして編成してね」
			m_TutorialDragMessageObject.SetActive(false);
			m_TutorialDragObject.SetActive(true);
			m_OverlayCollider.SetActive(false);

			//ドラッグ前説を上にずらす・元々のずれを修正
			float diffTop = (-130.0f)  * ( Configuration.DisplayToGame (Screen.height) / Configuration.HEIGHT - 1.0f);
			float diffTopAdd = (-180.0f ) * ( Configuration.DisplayToGame (Screen.height) / Configuration.HEIGHT - 1.0f);
			m_TutorialDragTopObjects.transform.SetPosY ( m_TutorialDragTopObjects.transform.GetPosY () + diffTop + diffTopAdd );

			// カードを選択リストを下にずらす
			m_TutorialDragSelectUnitObjects.transform.SetPosY ( m_TutorialDragSelectUnitObjects.transform.GetPosY () - ( ( -720.0f ) - m_objSelectUnit.transform.GetPosY () ) );
			break;
		
		case (int)eTutorialIndex.PartyEditTutorial05:
            // Anchors the hint on the first page's auto-edit button, 70 units higher.
            UnitPartyEditUnit editUnit = m_root.GetChildItem ()[0].GetComponent<UnitPartyEditUnit> ();
			// おまかせ編成説明文のオブジェクトを上にちょこっとずらす 
			m_TutorialTapObject.transform.SetWorldPosY ( editUnit.GetBtnAutoWorldPosY() );
			m_TutorialTapObject.transform.SetPosY ( m_TutorialTapObject.transform.GetPosY () + 70.0f );

            m_TutorialIndex++;
			LoadTutorial(m_TutorialIndex);
			break;

		case (int)eTutorialIndex.PartyEditTutorial06:
			break;

        case (int)eTutorialIndex.PartyEditTutorial07:
            ScreenTransitions(SceneManager.eScreenState.MyPageMenu);
            break;

        default:
            m_TutorialIndex++;
			LoadTutorial(m_TutorialIndex);
			break;
		}
	}

    void CallbackSetUnit() {
        // Sent by a page as "setunit" when a unit is placed. It advances the step and blocks input
        // again.
        m_TutorialIndex++;
        LoadTutorial(m_TutorialIndex);
		m_OverlayCollider.SetActive(true);
    }

	public bool CallbackTutorialEditUnit()
	{
		// Completion callback for OnClickAutoSet; it always returns true.
		EndAutoEditTutorial();
		return true;
	}

	public void OnClickAutoEdit()
	{
		HideTutorial();
		// The tutorial auto-edits only the first page, and "TutorialNextEditUnit" is set before
		// the auto set starts.
		PartyEditCenterItem centerItem = m_root.GetChild<PartyEditCenterItem>(0);
		UnitPartyEditUnit editUnit = centerItem.GetEditUnit();
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("TutorialNextEditUnit", 1);

		editUnit.OnClickAutoSet(CallbackTutorialEditUnit);
	}

	IEnumerator TutorialAutoEditProc(UnitPartyEditUnit unit)
	{
		// Waits a second with the indicator up before sending the deck.
		MenuManager.Instance.ShowIndicator(false);
		yield return new WaitForSeconds(1.0f);
		AutoEditEnd();
	}

	public void OnClickMultiSelect(){
		GetSelectUnitPartyEditUnit().OnClickMultiSelect ();
	}

	void AutoEditEnd()
	{
		List<UserParty> parties = GetEditPartyList();
		NetworkAPI_DeckUpdate api = new NetworkAPI_DeckUpdate();
		// Sends every page with deck number 1 and no validation. Success shows a result popup
		// whose OK ends the step, and an error calls Retry on the request.
		api.Run(parties, 1, (o) => {
			MenuManager.Instance.ShowPopupOneBtnPlane( TextGetter.Get("PopupTitle_AutoEdit"),
				TextGetter.Get("Message_AutoEditResult"),
				() => {
					EndAutoEditTutorial();
					return true;
				},
				TextGetter.Get(TextGetter.eTag.Common_Ok));
		}, (o) => {
			o.Retry();
		});
	}

	void EndAutoEditTutorial()
	{
		// Advances the step, records the tutorial state as UnitPartyEnd, sends the tracking token
		// and closes the indicator at once.
		m_TutorialIndex++;
		LoadTutorial(m_TutorialIndex);
		SingletonMonoBehaviour<TutorialManager>.Instance.TutorialIndexUpdate(TutorialManager.eTutorialState.UnitPartyEnd, null, null);
		SingletonMonoBehaviour<AdjustManager>.Instance.SendToken(AdjustManager.eTrackingPoint.Z0170_PartyMake);
		MenuManager.Instance.CloseIndicatorImmediate ();
	}

	void ZoomInComplete()
	{
		// Opens the tap gate once the message zoom-in finishes.
		isTap = true;
	}
	void HeightZoomInComplete()
	{
		isTap = true;
	}
	#endregion
}
