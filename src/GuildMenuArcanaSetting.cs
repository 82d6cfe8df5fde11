/*
 * Shows the arcana a guild corps slot can take, and when one is tapped, saves the corps arcana
 * lists to the server. SetTransferData stores the slot's unit id and type code. OnEnable reads
 * them into fields and starts CreateList, which builds grid items from CreateListData. Taps return
 * through OnCallbackGridItem: an icon tap opens unit details, a long tap opens the arcana detail
 * dialog, and a plain tap runs OnApiCallArcanaSetting. That method changes the one id list picked
 * by m_nTypeCd through arcanaSetting, resends the other two unchanged, and goes back to the arcana
 * list on success.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using System.Collections;
public class GuildMenuArcanaSetting
	: OokamiBaseMenu
{
	// ------------------------------------------------------
	// public structure
	// ------------------------------------------------------
	#region TransferData
	[StructLayout( LayoutKind.Sequential, Size = 1 )]
	public struct TransferData
	{
		/// <summary>
		/// type_cd picks which corps list this screen edits; values other than eArcanaType.Regular
		/// and Support edit the general arcana list.
		/// </summary>
		public TransferData( int usr_unit_id, int type_cd = 0 )
		{
			this.usr_unit_id = usr_unit_id;
			this.type_cd	 = type_cd;
		}
		public int usr_unit_id { get; private set; }
		public int type_cd { get; private set; }
	}
	#endregion

	#region ConstValue
	/// <summary>
	/// Key shared by SetTransferData, which stores the data, and OnEnable, which reads it back.
	/// </summary>
	private const string	TRANSFER_DATA_TAG = "GuildMenuArcanaSetting";
	#endregion

	#region SerializeField
	[SerializeField]
	private UILabel			m_lblArcanaTitleInfo = null;
	[SerializeField]
	private UILabel			m_lblArcanaLongTap = null;
	[SerializeField]
	private UILabel			m_lblListNone;
	#endregion SerializeField

	#region Value
	/// <summary>
	/// Id of the unit in the slot being replaced; -1 means an empty slot, so arcanaSetting appends
	/// the tapped unit instead of swapping it in.
	/// </summary>
	int						m_nSelectUsrUnitId = 0;
	int						m_nTypeCd = 0;
	#endregion Value

	#region transferData
	/// <summary>
	/// The caller must store data here before opening the screen, because OnEnable unboxes it as
	/// TransferData unless it returns from the details screen.
	/// </summary>
	public static void SetTransferData( TransferData data )
	{
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData( TRANSFER_DATA_TAG, data );
	}
	#endregion

	#region UINavigator callbacks
	void Awake()
	{
		SetScreenNo( SceneManager.eScreenState.GuildMenuArcanaSetting );
		m_PreLoadList.Add( m_ScreenNo );
		// Adds any extra screen numbers stored under the "PreLoad" tag; a null result adds
		// nothing.
		var preloadList = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData( "PreLoad", true ) as List<int>;
		if( preloadList != null ) {
			for( int i = 0; i < preloadList.Count; ++i ) {
				m_PreLoadList.Add( preloadList[i] );
			}
		}
	}
	private new void Start()
	{
		// Defers the extra bottom panel height until the list creator reports that its init has
		// finished.
		m_creator.SetInitFinishCallback(ScrollListInitiFinishCallback);
	}

	// Update is called once per frame
	void Update ()
	{
		CheckSelfDelete();
	}

	void OnEnable()
	{
		base.OnEnable();

		// title setup
		SetupTitleBar( OnClickReturn );
		
		// When coming back from the details screen, the existing list and fields are kept rather
		// than rebuilt from transfer data.
		if( IsPreviousScreenDetails() ) return;

		// Unboxing a null result to this struct throws, so data must have been stored under
		// TRANSFER_DATA_TAG.
		TransferData data = ( TransferData )SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData( TRANSFER_DATA_TAG, true );

		m_nSelectUsrUnitId = data.usr_unit_id;
		m_nTypeCd = data.type_cd;

		m_lblArcanaTitleInfo.text = TextGetter.Get("GUild_Menu_Arcana_List_Description");
		m_lblArcanaLongTap.text = TextGetter.Get("Guild_Menu_Arcana_Setting_LongTap");
		m_lblListNone.text = TextGetter.Get("Mystery_NoSetting");

		StartCoroutine( CreateList() );
	}
	#endregion UINavigator callbacks

	public override void PreviousInit()
	{
		// With a footer 100 high, AutoResize gets -100 and 140.
		int h = (int)SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
		m_creator.AutoResize(-h, h + 40);
	}

	#region ScrolListSetting
	private void ScrollListInitiFinishCallback()
	{
		this.AddLastContainerPanelHeight(130);
	}

	IEnumerator CreateList()
	{
		this.CreateList<GuildMenuGuildBattlePositionActivityGridItem.InitData>(CreateListData(), 1, OnCallbackGridItem, null);
		ChkNoItems(this.m_creator);

		// Yields once per frame until the creator finishes initialising, so the coroutine ends
		// only after the list is ready.
		while (this.m_creator.initFinish != true)
		{
			yield return null;
		}
	}

	private List<GuildMenuGuildBattlePositionActivityGridItem.InitData> CreateListData()
	{
		List<GuildMenuGuildBattlePositionActivityGridItem.InitData> list = new List<GuildMenuGuildBattlePositionActivityGridItem.InitData>();

		// Setting
		GuildCorpsData corpsData = GuildDataManager.GetGuildCorpsData();
		// Gathers the units set in all three corps lists, so a candidate counts as set no matter
		// which list holds it.
		List<UserUnitListData> crpsSet = corpsData.GetSettingArcanaUnitList();
		crpsSet.AddRange(corpsData.GetSettingRegularArcanaUnitList());
		crpsSet.AddRange(corpsData.GetSettingSupportArcanaUnitList());

		// Arcana
		List<UserUnitListData> arcanaSet = GuildDataManager.GetUseArcanaUnitList();

		// Arcana set in Corps
		for (int i = 0; i < arcanaSet.Count; i++)
		{
			UserUnitListData arcanaData = arcanaSet[i];
			bool isSetIn = false;

			// Remove Setting Arcana
			for (int n = crpsSet.Count - 1; 0 <= n; n--)
			{
				if (crpsSet[n].UserUnitId == arcanaData.UserUnitId)
				{
					crpsSet.RemoveAt(n);
					isSetIn = true;
					break;
				}
			}

			// Type check
			if (m_nTypeCd == (int)OokamiConst.eArcanaType.Regular)
			{
				// Use no regular type arcana.
				MasterArcana.Data mArcanaData = MasterArcana.Get(arcanaData.MstArcanaId.ToString());
				if (mArcanaData.IsRegularArcana() == false)
				{
					continue;
				}
			}
			else if (m_nTypeCd == (int)OokamiConst.eArcanaType.Support)
			{
				// Use no support type arcana.
				MasterArcana.Data mArcanaData = MasterArcana.Get(arcanaData.MstArcanaId.ToString());
				if (mArcanaData.IsSupportArcana() == false)
				{
					continue;
				}
			}

			// Each kept candidate uses the SettingIconThere layout, with isSetIn telling the item
			// whether it is already in the corps.
			list.Add(new GuildMenuGuildBattlePositionActivityGridItem.InitData(
				GuildMenuGuildBattlePositionActivityGridItem.eLayout.SettingIconThere,
				isSetIn,
				arcanaData));
		}

		return list;
	}

	private void OnCallbackGridItem(object param)
	{
		// Item
		GuildMenuGuildBattlePositionActivityGridItem item = param as GuildMenuGuildBattlePositionActivityGridItem;
		if (item == null)
		{
			return;
		}

		switch (item.GetTapState())
		{
			case GuildMenuGuildBattlePositionActivityGridItem.eTapState.Icon:
				OnTransitionsUnitDetail(item.GetUserUnitList());
				break;

			case GuildMenuGuildBattlePositionActivityGridItem.eTapState.ArcanaTap:
				// Tapping an arcana that is already set, or an empty slot, does nothing: no sound
				// and no API call.
				if (item.IsSettingIn() || item.IsEmptySlot())
				{
					return;
				}
				OokamiSoundManager.PlaySeOk(0f);
				this.OnApiCallArcanaSetting(item.GetUsrUnitId());
				break;

			case GuildMenuGuildBattlePositionActivityGridItem.eTapState.ArcanaLongTap:
				MasterArcana.Data arcanaData = item.GetArcanaData();
				int[] tmpList = null;
				// The corps unit type is passed to the detail dialog.
				OokamiConst.eUnitType unitType = 
					GuildDataManager.GetCorpsSettingInfo(ref tmpList);
				if (arcanaData != null)
				{
					OokamiSoundManager.PlaySeOk(0f);
					SingletonMonoBehaviour<MenuManager>.Instance.ShowArcanaDetailDialog(
						arcanaData.mst_arcana_id,
						layout: ArcanaDetailDialog.eLayout.Detail,
						unitType: unitType);
				}
				break;
		}
	}
	#endregion

	#region Setting Arcana
	/// <summary>
	/// Setting arcana in Corps
	/// </summary>
	/// <param name="usr_unit_id"></param>
	private void OnApiCallArcanaSetting(int usr_unit_id)
	{
		// Corps
		GuildCorpsData corpsData = GuildDataManager.GetGuildCorpsData();

		List<UserUnitListData> newList = corpsData.GetSettingArcanaUnitList();

		List<int> usrIds = null;
		List<int> regularIds = null;
		List<int> supportIds = null;
		// Only the list matching the screen's type code is edited; the other ids stay null here
		// and are filled in below.
		switch ((OokamiConst.eArcanaType)m_nTypeCd)
		{
			case OokamiConst.eArcanaType.Regular:
				regularIds = this.arcanaSetting(corpsData.GetSettingRegularArcanaUnitList(), usr_unit_id);
				break;

			case OokamiConst.eArcanaType.Support:
				supportIds = this.arcanaSetting(corpsData.GetSettingSupportArcanaUnitList(), usr_unit_id);
				break;

			default:
				usrIds = this.arcanaSetting(corpsData.GetSettingArcanaUnitList(), usr_unit_id);
				break;
		}

		// missing list Ids
		if (usrIds == null)
		{
			usrIds = new List<int>();
			List<UserUnitListData> usUnits = corpsData.GetSettingArcanaUnitList();
			for (int i = 0; i < usUnits.Count; i++)
			{
				usrIds.Add(usUnits[i].UserUnitId);
			}
		}

		if (regularIds == null)
		{
			regularIds = new List<int>();
			List<UserUnitListData> usUnits = corpsData.GetSettingRegularArcanaUnitList();
			for (int i = 0; i < usUnits.Count; i++)
			{
				regularIds.Add(usUnits[i].UserUnitId);
			}
		}

		if (supportIds == null)
		{
			supportIds = new List<int>();
			List<UserUnitListData> usUnits = corpsData.GetSettingSupportArcanaUnitList();
			for (int i = 0; i < usUnits.Count; i++)
			{
				supportIds.Add(usUnits[i].UserUnitId);
			}
		}

		NetworkAPI_GuildSettingArcana api = new NetworkAPI_GuildSettingArcana();
		api.Run(usrIds.ToArray(), regularIds.ToArray(), supportIds.ToArray(),
			(NetworkAPI_Base result) =>
			{
				// On error the screen stays as it is; on success it returns to the arcana list.
				if (result.IsError())
				{
					return;
				}

				ScreenTransitions(SceneManager.eScreenState.GuildMenuArcanaList, true);
			});
	}

	private List<int> arcanaSetting(List<UserUnitListData> set_unit_list, int usr_unit_id)
	{
		List<int> idList = new List<int>();
		for (int i = 0; i < set_unit_list.Count; i++)
		{
			idList.Add(set_unit_list[i].UserUnitId);
		}

		// Change unit, Selecting Arcana
		if (m_nSelectUsrUnitId != -1)
		{
			for (int i = 0; i < idList.Count; i++)
			{
				if (idList[i] == m_nSelectUsrUnitId)
				{
					idList[i] = usr_unit_id;
					break;
				}
			}
		}

		// In Empty Slot, Not Selecting Arcana
		if (m_nSelectUsrUnitId == -1)
		{
			idList.Add(usr_unit_id);
		}

		return idList;
	}
	#endregion

	#region button
	/// <summary>
	/// Goes back to the arcana list without calling the server.
	/// </summary>
	void OnClickReturn()
	{
		OokamiSoundManager.PlaySeOk(0f);
		this.ScreenTransitions(SceneManager.eScreenState.GuildMenuArcanaList, true);
	}
	#endregion button

	public override string GetTitleBarText()
	{
		return TextGetter.Get("Guild_Menu_Arcana_Setting_Title");
	}
}
