/*
 * Runs the screen where the player assigns owned units to the slots of three corps (Hp, Atk, Def)
 * and confirms the result with the server. On a fresh entry, OnEnable reads the corps type and
 * title stored by SetTransferData and takes a snapshot of every corps' slots and totals. After
 * screen-in, a coroutine sorts and builds the unit grid, and OnInitFinishCallback decorates the
 * items once the list creator finishes. Taps write straight into GuildDataManager, and every exit
 * through OnTransitions writes the snapshot back, so edits persist only through OnClickOk.
 * OnClickOk sends a request only when some slot differs from the ids read on entry, then shows
 * before and after totals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildMenuCorpsMultiUnitSelect : OokamiBaseMenu
{
	/// <summary>
	/// Carries the corps to edit (cast to eCorpsType) and the title bar text. It is stored under
	/// this screen's key and read by OnEnable on a fresh entry.
	/// </summary>
	public class TransferData
	{
		public int m_nSelectType { get; private set; }
		public string m_strTitleName { get; private set; }

		public TransferData(int type, string name)
		{
			this.m_nSelectType = type;
			this.m_strTitleName = name;
		}
	}

	private const int ICON_BADGE_MAX = 20;
	/// <summary>
	/// Gap added below half the parameter background's height when OnEnable places m_objRootParam.
	/// </summary>
	private const float CONST_SPACE = 15f;
	/// <summary>
	/// The same key is also written out as a literal in SetTransferData, OnEnable and the three
	/// header button handlers.
	/// </summary>
	private const string TRANSFER_DATA_TAG = "GuildMenuCorpsMultiUnitSelect";

	[SerializeField]
	private UILabel m_lblUnitNum;
	[SerializeField]
	private UILabel m_lblCost;
	[SerializeField]
	private UILabel m_lblParameter;
	[SerializeField]
	private UILabel m_lblBtnLife;
	[SerializeField]
	private UILabel m_lblBtnAtk;
	[SerializeField]
	private UILabel m_lblBtnDef;
	/// <summary>
	/// OnActiveUnitIcon uses one badge per unit in the current corps, taking them in order, so this
	/// array needs at least as many entries as a corps has slots.
	/// </summary>
	[SerializeField]
	private IconBadge[] m_iconBadges = new IconBadge[GuildDataManager.GetCorpsReleaseMax()];
	[SerializeField]
	private GameObject m_objRootParam;
	[SerializeField]
	private UISprite m_sprParamText;
	[SerializeField]
	private UISprite m_sprParamBg;
	[SerializeField]
	private GameObject m_rootSelectedPlacement;
	[SerializeField]
	private GameObject m_rootIconBadge;
	[SerializeField]
	private GameObject m_prefabSelected;
	[SerializeField]
	private GameObject m_rootHeader;
	[SerializeField]
	private ArcanaIcon m_prefabArcanaIcon;
	[SerializeField]
	private UIButton m_btnLife;
	[SerializeField]
	private UIButton m_btnAtk;
	[SerializeField]
	private UIButton m_btnDef;
	[SerializeField]
	private ScrollSpriteRenderer m_ArceIcon;

	/// <summary>
	/// Index of the corps being edited. It is cast to eCorpsType and also used directly to index
	/// m_nTmpParamter.
	/// </summary>
	private int m_nCorpsType;
	private string m_strTitleBarText;
	/// <summary>
	/// Total per corps as of the last snapshot. UpdateInfo and ShowSetupCompleateDialog show these
	/// as the "before" values.
	/// </summary>
	private int[] m_nTmpParamter = new int[(int)GuildDataManager.eCorpsType.Num];
	/// <summary>
	/// Snapshot of every corps' slots. OnTransitions writes it back into GuildDataManager before
	/// leaving, so unconfirmed edits are discarded. It is refreshed on a fresh entry and after a
	/// completed setup.
	/// </summary>
	private int[,] m_TmpUserUnitIds = new int[(int)GuildDataManager.eCorpsType.Num, GuildDataManager.GetCorpsReleaseMax()];
	/// <summary>
	/// Per-slot ids are re-read on OnEnable, except on the return from unit detail. OnClickOk
	/// compares against them to decide whether the server needs a request.
	/// </summary>
	private int[] m_TmpHpCorpsIds = new int[GuildDataManager.GetCorpsReleaseMax()];
	private int[] m_TmpAtkCorpsIds = new int[GuildDataManager.GetCorpsReleaseMax()];
	private int[] m_TmpDefCorpsIds = new int[GuildDataManager.GetCorpsReleaseMax()];
	/// <summary>
	/// Sort index loaded in Awake and replaced whenever the user picks a sort. It is also passed to
	/// each item by ScrollListInitDispData.
	/// </summary>
	private int m_lastSortNum;
	private SelectedMarker m_SelectedMaker;

	/// <summary>
	/// Set when re-entering from unit detail. OnCreateList clears it on first use and builds the
	/// list without resetting the scroll position.
	/// </summary>
	private bool isPrevDetail;
	/// <summary>
	/// Set by SortInitCallback and cleared by the next OnCreateList, which then keeps the scroll
	/// position.
	/// </summary>
	private bool isSort;

	protected FilterSortDialog m_FilterDialog;
	protected bool[] m_filterIndexArray;
	/// <summary>
	/// Last applied filter, used by FilterDialogDelegate when no filter dialog is open.
	/// </summary>
	protected bool[] m_filterArraySub;
	/// <summary>
	/// List produced by the last filter. FilterDialogDelegate copies it before refiltering so it
	/// can be restored when the new filter matches nothing.
	/// </summary>
	protected List<UserUnitListData> m_lastUnitListData;
	/// <summary>
	/// Code returned by ShowPopup in OnClickSort. FilterDialogDelegate uses it to close that popup.
	/// </summary>
	protected int m_sortPopupCode;
	/// <summary>
	/// Container list captured by the first OnCreateList. It stays null until then, so the badge
	/// and selection refreshes see no items before the list exists.
	/// </summary>
	protected List<BaseListItemContainer> m_TmpSelectedItemList;

	/// <summary>
	/// Must be called before a fresh transition to this screen, because OnEnable reads the stored
	/// data without a null check.
	/// </summary>
	public static void SetTransferData(GuildMenuCorpsMultiUnitSelect.TransferData data)
	{
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("GuildMenuCorpsMultiUnitSelect", data);
	}

	private void Awake()
	{
		// Registers this screen and 2802 in the preload list. OnLongTapIcon passes that list on to
		// unit detail.
		this.SetScreenNo(SceneManager.eScreenState.GuildMenuCorpsMultiUnitSelect);
		this.m_PreLoadList.Add(this.m_ScreenNo);
		this.m_PreLoadList.Add(2802);

		// Loads this screen's sort direction and its last sort index from player data.
		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetSortAscendDescend(this.m_ScreenNo);
		this.m_lastSortNum = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetSortIndex(this.m_ScreenNo);
	}

	private void Start()
	{
		// The callback is set before SetDefalut so that OnInitFinishCallback runs when the list
		// creator finishes building.
		this.m_creator.SetInitFinishCallback(new Action(this.OnInitFinishCallback));
		this.m_creator.SetDefalut();
	}

	public override void PreviousInit()
	{
		// Sizes the list creator from the height of the current scene's footer.
		int num = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
		this.m_creator.AutoResize(-num, num + 100);
	}

	private void Update()
	{
		this.CheckSelfDelete();
	}

	private void OnDisable()
	{
		// Checks isInstance first so that disabling never calls Instance when no manager exists.
		// This Reset(false) pairs with the Reset(true) in OnEnable.
		if (SingletonMonoBehaviour<UpdateIconLabelManager>.isInstance)
		{
			SingletonMonoBehaviour<UpdateIconLabelManager>.Instance.Reset(false);
		}
	}

	private void OnEnable()
	{
		base.OnEnable();

		if (!base.IsPreviousScreenDetails(null))
		{
			for (int num = 0; num < GuildDataManager.GetCorpsReleaseMax(); num++)
			{
				this.m_TmpHpCorpsIds[num] = GuildDataManager.GetUserUnitIdToCorpsHp(num);
				this.m_TmpAtkCorpsIds[num] = GuildDataManager.GetUserUnitIdToCorpsAtk(num);
				this.m_TmpDefCorpsIds[num] = GuildDataManager.GetUserUnitIdToCorpsDef(num);
			}
		}

		SingletonMonoBehaviour<UpdateIconLabelManager>.Instance.Reset(true);

		// Returning from unit detail keeps m_nCorpsType, the title and both snapshots from before.
		// The sort coroutine starts here because CompleteScreenInHandler skips it in this case.
		if (base.IsPreviousScreenDetails(null))
		{
			base.SetupTitleBar(new TitleBarPrefab.OnClickCallback(this.OnClickReturn), new TitleBarPrefab.OnClickCallback(this.OnClickSort), 0f);
			this.m_creator.gameObject.SetActive(true);
			this.isPrevDetail = true;
			StartCoroutine(this.SortInitCoroutine());
		}
		else
		{
			// Fresh entry: clears badges and selection frames left from an earlier visit before
			// the new corps type is read.
			this.AllDetach();

			GuildMenuCorpsMultiUnitSelect.TransferData data = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("GuildMenuCorpsMultiUnitSelect") as GuildMenuCorpsMultiUnitSelect.TransferData;
			this.m_nCorpsType = data.m_nSelectType;
			this.m_strTitleBarText = data.m_strTitleName;
			base.SetupTitleBar(new TitleBarPrefab.OnClickCallback(this.OnClickReturn), new TitleBarPrefab.OnClickCallback(this.OnClickSort), 0f);

			// The snapshot must come before ChangeHeaderBtn and UpdateInfo, because they compare
			// the current totals against m_nTmpParamter.
			this.OnUpdateTmpUserUnitIds();
			this.ChangeHeaderBtn((GuildDataManager.eCorpsType)this.m_nCorpsType);

			this.UpdateInfo();

			// Example: a background 60 high gives value = 30 + 15 = 45, so the Y position is
			// -(screen Y + own Y - 45).
			float value = this.m_sprParamBg.height / 2f + CONST_SPACE;
			this.m_objRootParam.transform.SetPosY(-(SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.m_ScreenPos.y + this.transform.GetPosY() - value));
		}
	}

	protected override void CompleteScreenOutHandler(BaseMenu.OnComplete _callback)
	{
		base.CompleteScreenOutHandler(_callback);

		// Hides the list while the screen is out; SortInitCoroutine shows it again after
		// rebuilding.
		this.m_creator.gameObject.SetActive(false);
	}

	protected override void CompleteScreenInHandler(BaseMenu.OnComplete _callback)
	{
		base.CompleteScreenInHandler(_callback);

		// On a fresh entry the list is built only after screen-in completes.
		if (!base.IsPreviousScreenDetails(null))
		{
			StartCoroutine(this.SortInitCoroutine());
		}
	}

	private IEnumerator SortInitCoroutine()
	{
		// Waits one frame, then builds with isSave false. OnCreateList therefore receives
		// isResetMaxContainerNum true.
		yield return null;

		this.SortInit(m_lastSortNum, false);
		m_creator.gameObject.SetActive(true);
	}

	private GuildDataManager.eCorpsType GetCorpsType()
	{
		return (GuildDataManager.eCorpsType)this.m_nCorpsType;
	}

	private void OnInitFinishCallback()
	{
		// Adds 70 to the last container panel's height. For each grid item it attaches an arcana
		// icon once, and an arce icon for units with an arce setting. The IsAttach checks keep
		// repeated calls from ChangeUnitList from adding duplicates.
		base.AddLastContainerPanelHeight(70, false);

		Vector3 pos = new Vector3(-35f, 35f, 0f);
		List<BaseListItemContainer> ls = this.m_creator.GetListItems();
		for (int i = 0; i < ls.Count; i++)
		{
			BaseGridItem[] items = ((GridListItemContainer)ls[i]).GetItems();
			for (int j = 0; j < items.Length; j++)
			{
				UnitListGridItem unitlist = items[j] as UnitListGridItem;
				if (!unitlist.IsAttachArcanaIcon())
				{
					ArcanaIcon icon = UnityEngine.Object.Instantiate(this.m_prefabArcanaIcon) as ArcanaIcon;
					unitlist.AttachArcanaIcon(icon, pos, 0.3f);
				}
				if (!unitlist.IsAttachArceIcon() && SingletonMonoBehaviour<PlayerManager>.Instance.IsArceSetting(unitlist.m_user_unit_id))
				{
					unitlist.AttachArceIcon(this.m_ArceIcon.gameObject, 1.3f, 170f, 0f, string.Empty, -1);
				}
			}
		}

		// Both coroutines wait for initFinish themselves, so they can start before the list is
		// ready.
		StartCoroutine(OnPartyIconActiveOff());
		StartCoroutine(OnActiveUnitIcon());
		ScrollListInitDispData();
	}

	/** リストの表示順に種火アイコンを割り当てる */
	private void ScrollListInitDispData()
	{
		// Passes m_lastSortNum to every unit item and skips entries that are not UnitListGridItem.
		List<BaseListItemContainer> ls = this.m_creator.GetListItems();
		for (int i = 0; i < ls.Count; i++)
		{
			GridListItemContainer ctn = ls[i] as GridListItemContainer;
			BaseGridItem[] items = ctn.GetItems();
			for (int j = 0; j < items.Length; j++)
			{
				UnitListGridItem item = items[j] as UnitListGridItem;
				if (item == null)
				{
					continue;
				}

				item.SetIconParamArray(m_lastSortNum);
			}
		}
	}

	/** 全アイコンを削除 */
	private void AllDetach()
	{
		// LIFE/ATK/DEFのセットアイコンを削除
		for (int i = 0; i < m_iconBadges.Length; ++i)
		{
			// Hides each badge and re-parents it under m_rootIconBadge, so no badge stays attached
			// to a list item.
			m_iconBadges[i].SetDispEnable(false);
			m_iconBadges[i].AttachParent(m_rootIconBadge.transform, false);
		}
		// 枠を大きくしたラベル背景を非表示
		RefreshUnitListSelected();
	}

	/** 説明文などの更新 */
	private void UpdateInfo()
	{
		// Refreshes the cost text, the total line ("before→after") and the unit count for the
		// current corps.
		GuildDataManager.eCorpsType eType = this.GetCorpsType();

		// 費用
		this.m_lblCost.text = GuildDataManager.GetCorpsCostText(eType);

		// 合計値のテキスト変更.
		int nValue = 0;
		switch (eType)
		{
		case GuildDataManager.eCorpsType.Hp: nValue = GuildDataManager.GetTotalCorpsHp(); m_sprParamText.spriteName = "common_other_rentext01"; break;
		case GuildDataManager.eCorpsType.Atk: nValue = GuildDataManager.GetTotalCorpsAtk(); m_sprParamText.spriteName = "common_other_rentext02"; break;
		case GuildDataManager.eCorpsType.Def: nValue = GuildDataManager.GetTotalCorpsDef(); m_sprParamText.spriteName = "common_other_rentext03"; break;
		}
		// The new total is coloured against the snapshot. For example, with a snapshot of 100, a
		// total of 90 gives Red, 120 gives OrangeFont and 100 gives White.
		UnityEngine.Color color = (nValue - m_nTmpParamter[this.m_nCorpsType]) < 0 ? UtilColor.Red : UtilColor.OrangeFont;
		color = (nValue - m_nTmpParamter[this.m_nCorpsType]) == 0 ? UtilColor.White : color;
		this.m_lblParameter.text = this.m_nTmpParamter[this.m_nCorpsType] + "→";
		this.m_lblParameter.text += NGUIColorFormatUtil.ChangeColorToString(nValue.ToString(), color);
		this.m_sprParamText.MakePixelPerfect();
		// Shows the set count for this corps over the player's UserMaxCorps, for example "3 / 5".
		OokamiUtil.SetLabelS(this.m_lblUnitNum, GuildDataManager.GetSetCorpsCount(eType) + " / " + SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserMaxCorps);
	}

	/**  編成中アイコンを非表示 */
	private IEnumerator OnPartyIconActiveOff()
	{
		// Polls once per frame until the list creator has finished, then hides the party marker on
		// every unit item.
		while (this.m_creator.initFinish == false)
		{
			yield return null;
		}

		List<BaseListItemContainer> items = this.m_creator.GetListItems();
		for (int i = 0; i < items.Count; i++)
		{
			BaseGridItem[] ary = ((GridListItemContainer)items[i]).GetItems();
			for (int j = 0; j < ary.Length; j++)
			{
				UnitListGridItem ctn = ary[j] as UnitListGridItem;
				if (ctn != null)
				{
					ctn.SetActiveItemParty(false);
				}
			}
		}
	}

	/** LIFE/ATK/DEFのどれかにセットされているユニットアイコンを表示 */
	private IEnumerator OnActiveUnitIcon(bool isSelectIconRefresh = true)
	{
		{
			// Hides every badge before waiting, so stale badges vanish at once even while the list
			// is still building.
			int i = 0;
			while (i < this.m_iconBadges.Length)
			{
				this.m_iconBadges[i].SetDispEnable(false);
				++i;
			}
		}
		while (this.m_creator.initFinish == false)
		{
			yield return null;
		}

		// OnTapIcon passes false and skips this reset. Selection frames are then only added on top
		// of the existing ones.
		if (isSelectIconRefresh)
		{
			// 選択枠を外す
			RefreshUnitListSelected();
		}

		int nIconIdx = 0;
		GuildDataManager.eCorpsType eCorpsType = (GuildDataManager.eCorpsType)this.m_nCorpsType;
		// True when the current corps has no empty slot. Every unassigned unit is then greyed out.
		bool isAssignDisable = (GuildDataManager.GetUserUnitEmptyIndex(eCorpsType) == -1);
		List<BaseListItemContainer> items = this.m_TmpSelectedItemList;
		{
			int i = 0;
			while (i < items.Count)
			{
				BaseGridItem[] ary = ((GridListItemContainer)items[i]).GetItems();
				for (int j = 0; j < ary.Length; j++)
				{
					UnitListGridItem ctn = ary[j] as UnitListGridItem;
					if (ctn == null)
					{
						continue;
					}
					ctn.SetEnableIcon(true);

					int type = 0;
					int index = 0;
					// A unit in the current corps gets the next badge, showing its slot number
					// plus one (slot 0 shows 1), and a frame. A unit in another corps is greyed
					// and framed with that corps. An unassigned unit is greyed if the corps is
					// full, if CanBeUsedCorps fails, or if the cost check fails.
					if (GuildDataManager.SearchUserUnitCorps(ref type, ref index, ctn.m_user_unit_id))
					{
						if (this.m_nCorpsType == type)
						{
							IconBadge badge = this.m_iconBadges[nIconIdx];
							badge.SetDispEnable(true);
							badge.SetValue(index + 1, false);
							badge.AttachParent(ctn.transform, false);
							// 選択枠を付ける
							SetUnitListSelected(type, ctn, false);
							++nIconIdx;
						}
						else
						{
							ctn.SetEnableIcon(false, true);
							SetUnitListSelected(type, ctn, true);
						}
					}
					else if (isAssignDisable || !GuildDataManager.CanBeUsedCorps(ctn.m_user_unit_id) || GuildDataManager.IsCorpsCostOver(eCorpsType, ctn.m_user_unit_id, false))
					{
						// プレイヤーレベルの制約または費用オーバーで使えない
						ctn.SetEnableIcon(false, true);
					}

					// The update label shows the stat that matches the current corps. Units with
					// no data keep their icon state but get no label.
					UserUnitListData data = GuildDataManager.GetUserUnitData(ctn.m_user_unit_id);
					if (data == null)
					{
						continue;
					}

					string label = string.Empty;
					switch (eCorpsType)
					{
					case GuildDataManager.eCorpsType.Hp: label = TextGetter.Get("Unit_UpdateLabelTag_HP") + data.DisplayStatusString(OokamiConst.eStatusType.Hp, UserUnitListData.eCoreSelect.both); break;
					case GuildDataManager.eCorpsType.Atk: label = TextGetter.Get("Unit_UpdateLabelTag_Atk") + data.DisplayStatusString(OokamiConst.eStatusType.Atk, UserUnitListData.eCoreSelect.both); break;
					case GuildDataManager.eCorpsType.Def: label = TextGetter.Get("Unit_UpdateLabelTag_Def") + data.DisplayStatusString(OokamiConst.eStatusType.Def, UserUnitListData.eCoreSelect.both); break;
					}
					ArrayList texts = new ArrayList();
					texts.Add(label);
					ctn.SetUpdateLabelText(texts);
				}
				++i;
			}
		}
	}

	/** 現在のセット状態を記憶する */
	private void OnUpdateTmpUserUnitIds()
	{
		// Copies every slot of every corps into m_TmpUserUnitIds and records each corps' total in
		// m_nTmpParamter. The first array allocation is replaced by each call's return value.
		int[] userUnitIds = new int[GuildDataManager.GetCorpsReleaseMax()];
		for (int index = 0; index < (int)GuildDataManager.eCorpsType.Num; index++)
		{
			userUnitIds = GuildDataManager.GetUserUnitIdToCorps((GuildDataManager.eCorpsType)index);
			for (int num = 0; num < GuildDataManager.GetCorpsReleaseMax(); num++)
			{
				this.m_TmpUserUnitIds[index, num] = userUnitIds[num];
			}

			switch ((GuildDataManager.eCorpsType)index)
			{
			case GuildDataManager.eCorpsType.Hp: this.m_nTmpParamter[index] = GuildDataManager.GetTotalCorpsHp(); break;
			case GuildDataManager.eCorpsType.Atk: this.m_nTmpParamter[index] = GuildDataManager.GetTotalCorpsAtk(); break;
			case GuildDataManager.eCorpsType.Def: this.m_nTmpParamter[index] = GuildDataManager.GetTotalCorpsDef(); break;
			}
		}
	}

	/// <summary>
	/// Button callback from the sort dialog. It marks the rebuild as a sort so the scroll position
	/// is kept, and saves the choice.
	/// </summary>
	private bool SortInitCallback(int sort_no)
	{
		isSort = true;
		m_lastSortNum = sort_no;
		SortInit(sort_no, true);
		return true;
	}

	private void SortInit(int sort_no, bool isSave)
	{
		// Values below 14 sort and rebuild the list. Exactly 14 opens the filter dialog instead.
		// Larger values do nothing.
		if (sort_no < 14)
		{
			 GuildDataManager.SetCorpsSortNo(sort_no);
			 List<UserUnitListData> list = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetSortedUnitList(sort_no, SceneManager.eScreenState.GuildMenuCorpsMultiUnitSelect, null, isSave, true, true);

			 // A user-picked sort (isSave true) passes false, so the maximum container count is
			 // not reset.
			 this.OnCreateList(list, !isSave);
		}
		else if (sort_no == 14)
		{
			OokamiSoundManager.PlaySeOk();
			
			// Passes a clone so the dialog cannot change the stored filter before it is confirmed.
			bool[] currentLastSelectIndex = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().FilterIndexArray.Clone() as bool[];
			m_FilterDialog = SingletonMonoBehaviour<MenuManager>.Instance.ShowFilterSortUnitDialog(i => FilterDialogDelegate(i), currentLastSelectIndex);
		}
	}

	public virtual bool FilterDialogDelegate(int i, bool isSave = true, bool isResetPos = true)
	{
		// Only 29 applies a filter. Every value, including 29, then clears m_FilterDialog and
		// closes the sort popup.
		if (i == 29)
		{
			bool[] filterIndexArray = null;
			if (m_lastUnitListData == null)
				m_lastUnitListData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UnitList;
			// Copy kept for rollback if the new filter matches no units.
			List<UserUnitListData> lastUnitList = new List<UserUnitListData>(m_lastUnitListData);
			
			if (m_FilterDialog != null)
			{
				filterIndexArray = m_FilterDialog.GetSelectedIndex();
			}
			else
			{
				filterIndexArray = m_filterArraySub; //in case of coming back from detail
			}

			// The previous filter is saved so the empty-result branch can put it back.
			bool[] prevFilter = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().FilterIndexArray.Clone() as bool[];
			SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().FilterIndexArray = filterIndexArray;
			m_lastUnitListData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetSortedUnitList(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetSortIndex(2818), SceneManager.eScreenState.GuildMenuCorpsMultiUnitSelect, null, isSave, true, true);
			// A non-empty result re-activates the last container's items, stores the filter,
			// resets the position and rebuilds. An empty result restores the old list and filter
			// and shows an error popup.
			if (m_lastUnitListData.Count != 0)
			{
				GridListItemContainer ctn = m_creator.GetListItem(m_creator.GetListItems().Count - 1) as GridListItemContainer;
				foreach (BaseGridItem item in ctn.GetItems())
				{
					item.gameObject.SetActive(true);
				}
				m_filterIndexArray = filterIndexArray;
				SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().FilterIndexArray = m_filterIndexArray;
				m_filterArraySub = filterIndexArray;
				m_creator.resetEnabled = isResetPos;
				m_creator.ResetPos();
				// 一旦全消ししてからListを生成
				AllDetach();
				OnCreateList(m_lastUnitListData, !isSave);
			}
			else
			{
				m_lastUnitListData = lastUnitList;
				SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().FilterIndexArray = prevFilter;
				OokamiSoundManager.PlaySeOneShot(eSeId.Common2_Pop_Up_Error);
				SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("PopupMessage_Error"));
			}
		}
		m_FilterDialog = null;
		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(m_sortPopupCode);
		return true;
	}

	private void OnCreateList(List<UserUnitListData> unitList, bool isResetMaxContainerNum)
	{
		// Listのセットアップアニメーション調整
		if (isPrevDetail)
		{
			isPrevDetail = false;
			m_creator.SetSetupAnim(false, true);
			m_creator.resetEnabled = false;
		}
		else if (isSort)
		{
			isSort = false;
			m_creator.SetSetupAnim(true, isResetMaxContainerNum);
			m_creator.resetEnabled = false;
		}
		else
		{
			m_creator.SetSetupAnim(true, isResetMaxContainerNum);
			m_creator.resetEnabled = true;
			m_creator.ResetPos();
		}
		this.CreateList(unitList, OokamiConst.CNT_GRID_LENGTH_NORMAL, new Action<object>(this.OnTapIcon), new Action<object>(this.OnLongTapIcon));

		// 選択枠情報取得.
		if(m_TmpSelectedItemList == null)
			m_TmpSelectedItemList = m_creator.GetListItems();
		// 選択枠を付ける
		RefreshUnitListSelected();
	}

	/** アイコンタッチ時のコールバック */
	private void OnTapIcon(object obj)
	{
		// Tapping toggles a unit in the current corps. A unit in another corps is ignored. A unit
		// already in this corps keeps userUnitId 0, which is written to its slot and so removes
		// it. An unassigned unit must pass the cost and usability checks, have an empty slot and
		// pass the cost check with true before its id is written.
		UnitListGridItem data = obj as UnitListGridItem;
		GuildDataManager.eCorpsType eCorpsType = (GuildDataManager.eCorpsType)this.m_nCorpsType;

		int type = 0;
		int index = 0;
		int userUnitId = 0;
		// Example: a unit in Hp slot 2 tapped while editing Hp returns type Hp and index 2, which
		// leads to SetUserUnitId(Hp, 2, 0).
		if (GuildDataManager.SearchUserUnitCorps(ref type, ref index, data.m_user_unit_id))
		{
			if ((int)eCorpsType != type)
			{
				return;
			}
		}
		else
		{
			if (GuildDataManager.IsCorpsCostOver(this.GetCorpsType(), data.m_user_unit_id, false) || !GuildDataManager.CanBeUsedCorps(data.m_user_unit_id))
			{
				// プレイヤーレベルの制約または費用オーバーで使えない
				return;
			}
			index = GuildDataManager.GetUserUnitEmptyIndex(eCorpsType);
			if (index == -1)
			{
				// 編成上限.
				return;
			}
			if (GuildDataManager.IsCorpsCostOver(this.GetCorpsType(), data.m_user_unit_id, true))
			{
				return;
			}
			userUnitId = data.m_user_unit_id;
		}
		GuildDataManager.SetUserUnitId(eCorpsType, index, userUnitId);

		this.UpdateInfo();
		// Passes false so the existing selection frames are not cleared before redrawing.
		StartCoroutine(OnActiveUnitIcon(false));
	}

	/** アイコン長押し時にユニット詳細へ遷移する */
	private void OnLongTapIcon(object obj)
	{
		// Opens unit detail for the held unit. It calls ScreenTransitions directly rather than
		// OnTransitions, so the unconfirmed edits survive. On return, OnEnable takes the detail
		// path.
		OokamiSoundManager.PlaySeTap();
		UserUnitListData unitListData = ((UnitListGridItem)obj).m_param;
		if (unitListData == null)
		{
			return;
		}

		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ReturnBack", this.m_ScreenNo);
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("UnitDetail", unitListData);
		List<int> screenList = new List<int>(this.m_PreLoadList);
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("PreLoad", screenList);
		this.ScreenTransitions(SceneManager.eScreenState.UnitDetailMenu, true);
	}

	public override void OtherMenuCallScreenTransitions(int oldScreen, int newScreen, bool isHidden)
	{
		// Transitions started by other menus also go through OnTransitions, so they discard
		// unconfirmed edits as well.
		OnTransitions((SceneManager.eScreenState)newScreen, isHidden);
	}

	/** 次のScreenに遷移 */
	private void OnTransitions(SceneManager.eScreenState newScene, bool isHidden = true)
	{
		// 戻るを選択したときは前回の編成情報に差し替える
		for (int i = 0; i < (int)GuildDataManager.eCorpsType.Num; i++)
		{
			for (int j = 0; j < GuildDataManager.GetCorpsReleaseMax(); j++)
			{
				GuildDataManager.SetUserUnitId((GuildDataManager.eCorpsType)i, j, m_TmpUserUnitIds[i, j]);
			}
		}

		this.ScreenTransitions(newScene, isHidden);
	}

	/** 戻るボタン押下 */
	public void OnClickReturn()
	{
		OokamiSoundManager.PlaySeCancel();
		OnTransitions(SceneManager.eScreenState.GuildMenuCorpsOrganization);
	}

	/** ソート ボタン押下 */
	public void OnClickSort()
	{
		OokamiSoundManager.PlaySeOk();

		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		entity.title = TextGetter.Get("Guild_Corps_SortBtn");
		entity.message = string.Empty;
		// Opens the sort dialog with the current corps sort number. Choosing a sort calls
		// SortInitCallback.
		entity.btnFunc = SortInitCallback;
		entity.exParam = GuildDataManager.GetCorpsSortNo();

		// ソートダイアログ生成.
		m_sortPopupCode = SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.SortUnit, entity);
	}

	/** 解除 ボタン押下 */
	public void OnClickClear()
	{
		OokamiSoundManager.PlaySeCancel();
		GuildDataManager.eCorpsType eCorpsType = (GuildDataManager.eCorpsType)this.m_nCorpsType;

		// Empties only the current corps. The change is not saved until OK, and leaving restores
		// the snapshot.
		for (int num = 0; num < GuildDataManager.GetCorpsReleaseMax(); num++)
		{
			GuildDataManager.SetUserUnitId(eCorpsType, num, 0);
		}

		StartCoroutine(OnActiveUnitIcon());
		this.UpdateInfo();
	}

	/** 編成する ボタン押下 */
	public void OnClickOk()
	{
		OokamiSoundManager.PlaySeOk();

		// At least one Hp unit is required. The Atk and Def corps may be empty.
		if (GuildDataManager.GetSetCorpsCount(GuildDataManager.eCorpsType.Hp) <= 0)
		{
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("Guild_CorpName_Hp") + TextGetter.Get("Guild_Corps_UnitSettingCaution"), null);
			return;
		}
		bool isUpdata = false;
		// Compares every slot of the three corps with the ids read on entry. One difference is
		// enough to send the request.
		for (int num = 0; num < GuildDataManager.GetCorpsReleaseMax(); num++)
		{
			if ((m_TmpHpCorpsIds[num] != GuildDataManager.GetUserUnitIdToCorpsHp(num))
				|| (m_TmpAtkCorpsIds[num] != GuildDataManager.GetUserUnitIdToCorpsAtk(num))
				|| (m_TmpDefCorpsIds[num] != GuildDataManager.GetUserUnitIdToCorpsDef(num)))
			{
				isUpdata = true;
				break;
			}
		}

		// Runs for all three corps before the request, whether or not a request is sent. The arce
		// id lists read from GetGuildCorpsData are passed with the request.
		GuildDataManager.RemoveArceArray(GuildDataManager.eCorpsType.Hp);
		GuildDataManager.RemoveArceArray(GuildDataManager.eCorpsType.Atk);
		GuildDataManager.RemoveArceArray(GuildDataManager.eCorpsType.Def);
		if (isUpdata)
		{
			NetworkAPI_GuildSettingCorps networkAPI_GuildSettingCorps = new NetworkAPI_GuildSettingCorps();
			networkAPI_GuildSettingCorps.Run(
				GuildDataManager.GetUserUnitIdToCorps(GuildDataManager.eCorpsType.Hp),
				GuildDataManager.GetUserUnitIdToCorps(GuildDataManager.eCorpsType.Atk),
				GuildDataManager.GetUserUnitIdToCorps(GuildDataManager.eCorpsType.Def),
				GuildDataManager.GetGuildCorpsData().m_lSetHpArceUnitIds,
				GuildDataManager.GetGuildCorpsData().m_lSetAtkArceUnitIds,
				GuildDataManager.GetGuildCorpsData().m_lSetDefArceUnitIds,
				delegate (NetworkAPI_Base result)
				{
					// The completion dialog is shown only when the request succeeds. On error this
					// screen does nothing further.
					if (!result.IsError())
					{
						ShowSetupCompleateDialog();
					}
				});
		}
		else
		{
			this.ShowSetupCompleateDialog();
		}
	}

	/** 部隊を切り替えた時のボタン色の変更 */
	private void ChangeHeaderBtn(GuildDataManager.eCorpsType corpsType)
	{
		Color colMain = new Color32(53, 71, 9, 255); // ボタンをタッチした時の文字色
		Color colSub = new Color32(203, 140, 37, 255); // タッチされていないボタンの文字色

		// Resets all three buttons. The selected corps' button gets the setting02 sprite and is
		// disabled with colSub; the other two use setting01 and stay enabled with colMain.
		this.m_btnLife.SetState(UIButtonColor.State.Normal, true);
		this.m_btnAtk.SetState(UIButtonColor.State.Normal, true);
		this.m_btnDef.SetState(UIButtonColor.State.Normal, true);

		switch (corpsType)
		{
		case GuildDataManager.eCorpsType.Hp:
			this.m_btnLife.normalSprite = "common_btn_setting02";
			this.m_btnAtk.normalSprite = "common_btn_setting01";
			this.m_btnDef.normalSprite = "common_btn_setting01";
			this.m_btnLife.SetEnable(this.m_lblBtnLife, false, colSub);
			this.m_btnAtk.SetEnable(this.m_lblBtnAtk, true, colMain);
			this.m_btnDef.SetEnable(this.m_lblBtnDef, true, colMain);
			break;
		case GuildDataManager.eCorpsType.Atk:
			this.m_btnLife.normalSprite = "common_btn_setting01";
			this.m_btnAtk.normalSprite = "common_btn_setting02";
			this.m_btnDef.normalSprite = "common_btn_setting01";
			this.m_btnLife.SetEnable(this.m_lblBtnLife, true, colMain);
			this.m_btnAtk.SetEnable(this.m_lblBtnAtk, false, colSub);
			this.m_btnDef.SetEnable(this.m_lblBtnDef, true, colMain);
			break;
		case GuildDataManager.eCorpsType.Def:
			this.m_btnLife.normalSprite = "common_btn_setting01";
			this.m_btnAtk.normalSprite = "common_btn_setting01";
			this.m_btnDef.normalSprite = "common_btn_setting02";
			this.m_btnLife.SetEnable(this.m_lblBtnLife, true, colMain);
			this.m_btnAtk.SetEnable(this.m_lblBtnAtk, true, colMain);
			this.m_btnDef.SetEnable(this.m_lblBtnDef, false, colSub);
			break;
		}
		this.UpdateInfo();
	}

	/** LIFEナイツ ボタン押下 */
	public void OnClickLifeKights()
	{
		OokamiSoundManager.PlaySeTap();
		GuildMenuCorpsMultiUnitSelect.TransferData data = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("GuildMenuCorpsMultiUnitSelect", true) as GuildMenuCorpsMultiUnitSelect.TransferData;
		// Switches corps without retaking the snapshot. Edits across all three corps therefore
		// build up and are confirmed or discarded together.
		this.m_nCorpsType = (int)GuildDataManager.eCorpsType.Hp;

		ChangeUnitList(m_nCorpsType);
	}

	/** ATKナイツ ボタン押下 */
	public void OnClickAttackKights()
	{
		OokamiSoundManager.PlaySeTap();
		GuildMenuCorpsMultiUnitSelect.TransferData data = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("GuildMenuCorpsMultiUnitSelect", true) as GuildMenuCorpsMultiUnitSelect.TransferData;
		this.m_nCorpsType = (int)GuildDataManager.eCorpsType.Atk;

		ChangeUnitList(m_nCorpsType);
	}

	/** DEFナイツ ボタン押下 */
	public void OnClickSheledKights()
	{
		OokamiSoundManager.PlaySeTap();
		GuildMenuCorpsMultiUnitSelect.TransferData data = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("GuildMenuCorpsMultiUnitSelect", true) as GuildMenuCorpsMultiUnitSelect.TransferData;
		this.m_nCorpsType = (int)GuildDataManager.eCorpsType.Def;

		ChangeUnitList(m_nCorpsType);
	}


	/** Unitリストを切り替える */
	private void ChangeUnitList(int nCorpsType)
	{
		ChangeHeaderBtn((GuildDataManager.eCorpsType)nCorpsType);

		// Re-runs the icon attachment, which skips icons already attached, along with the
		// sort-parameter and party-marker refresh. It then redraws badges and frames for the new
		// corps.
		this.OnInitFinishCallback();
		StartCoroutine(OnActiveUnitIcon());
	}

	/** 編成完了ポップアップ */
	private void ShowSetupCompleateDialog()
	{
		// Keeps the old totals before the snapshot is refreshed. Refreshing it means the
		// OnTransitions call in the popup callback writes back the confirmed state.
		int[] parameterArray = new int[3] { m_nTmpParamter[0], m_nTmpParamter[1], m_nTmpParamter[2] };
		OnUpdateTmpUserUnitIds(); // 現在値更新
		int[] afterParameterArray = new int[3] { GuildDataManager.GetTotalCorpsHp(), GuildDataManager.GetTotalCorpsAtk(), GuildDataManager.GetTotalCorpsDef() };

		// 文字列作成
		string strText = TextGetter.Get("Guild_CorpsOrganization_Btn_Label_PluralSelect") + TextGetter.Get("Guild_Corps_UnitSetting_Completion");
		// Indexed by corps number, so the key order must match Hp, Atk, Def.
		string[] textArray = new string[(int)GuildDataManager.eCorpsType.Num] { "Guild_Corps_UnitSetting_Hp", "Guild_Corps_UnitSetting_Atk", "Guild_Corps_UnitSetting_Def" };
		for (int num = 0; num < (int)GuildDataManager.eCorpsType.Num; ++num)
		{
			UnityEngine.Color color = (afterParameterArray[num] - parameterArray[num]) < 0 ? UtilColor.Red : UtilColor.OrangeFont;
			color = (afterParameterArray[num] - parameterArray[num]) == 0 ? UtilColor.White : color;
			// Each line is the formatted old value followed by the new value, coloured as in
			// UpdateInfo. A newline separates the lines, with none after the last.
			strText += string.Format(TextGetter.Get(textArray[num]), parameterArray[num]);
			strText += NGUIColorFormatUtil.ChangeColorToString(afterParameterArray[num].ToString(), color);
			strText += (num < (int)GuildDataManager.eCorpsType.Num - 1) ? "\n" : string.Empty;
		}
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("Guild_Corps_UnitSetting_CollectiveSetting"), strText,
			delegate
			{
				// Closing the popup returns to the corps organization screen.
				this.OnTransitions(SceneManager.eScreenState.GuildMenuCorpsOrganization);
				return true;
			}, TextGetter.Get("Popup_Ok"));
	}

	/** ヘッダータイトルの取得 */
	public override string GetTitleBarText()
	{
		// Set from the transfer data on a fresh entry. A return from detail keeps the earlier
		// value.
		return this.m_strTitleBarText;
	}

	/** ヘッダー右ボタンのテキストを返す */
	public override string GetTitleBarRightButtonText()
	{
		return TextGetter.Get("Unit_TitleBarSide_ChangeDisp");
	}

	/** リスト選択枠をセット */
	private void SetUnitListSelected(int nType, UnitListGridItem item, bool bSwitch = true)
	{
		// bSwitch is passed straight to SetLblSelected. OnActiveUnitIcon passes true for units in
		// another corps and false for units in the current one.
		if (item != null)
		{
			if(bSwitch){
				item.SetLblSelected((GuildDataManager.eCorpsType)nType, true);
			}else{
				item.SetLblSelected((GuildDataManager.eCorpsType)nType, false);
			}	
		}
	}

	/** リストの選択を解除 */
	private void RefreshUnitListSelected()
	{
		// リストが生成前は処理しない.
		List<BaseListItemContainer> items = m_TmpSelectedItemList;
		if(items == null)
			return;

		for (int j = 0; j < items.Count; ++j)
		{
			BaseGridItem[] ary = ((GridListItemContainer)items[j]).GetItems();
			for (int i = 0; i < ary.Length; ++i)
			{
				UnitListGridItem ctn = ary[i] as UnitListGridItem;
				if (ctn == null)
				{
					continue;
				}
				// Re-enables every icon and calls SetLblSelected(Hp, false) on every item.
				// OnActiveUnitIcon then greys and frames the items again from current data.
				ctn.SetEnableIcon(true);

				ctn.SetLblSelected(GuildDataManager.eCorpsType.Hp, false);
			}
		}
	}
}
