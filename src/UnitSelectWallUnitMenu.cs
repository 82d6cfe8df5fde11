/*
 * Lets the player pick a unit for one wall slot of a party. Prepare stores the slot index, the
 * unit already in the slot and the party as scene transfer data, and OnEnableProc reads them back.
 * Once the list creator has finished, ScrollListInitProc greys out every unit that IsEnableIcon
 * rejects. Tapping an allowed unit writes it into the party slot, hands the party back as
 * "PartyData" and returns to the party edit screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnitSelectWallUnitMenu : UnitListMenu
{
	private UserUnitListData m_unit = null;
	private Dictionary<UnitListGridItem,GameObject> m_selectedIcon = new Dictionary<UnitListGridItem, GameObject>();
	private List<UnitListGridItem> m_unitList = new List<UnitListGridItem>();
	private UserParty m_party = null;
	private int m_index;
	private string m_indexString;

	void OnDisable()
	{
	}

	protected override void ScrollListInitCallback()
	{
		List<BaseListItemContainer> items = GetListData();
		if(items!=null)
		{
			for (int i = 0; i < items.Count; i++) 
			{ 
				BaseListItemContainer item = items[i]; 
				Vector2 collSize = item.GetCollSize(); 
				// Each panel is made 20 units taller than its collider, so a 180-tall collider
				// gives a 200-tall panel.
				item.SetPanelHeight((int)collSize.y + 20); 
			}
		}
	}

	public override void PreviousInit ()
	{
		int footerHeight = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
		m_creator.AutoResize( 0, 30 + 0); 
	}

	/// <summary>
	/// Prepare must run before this screen is enabled. OnEnableProc unboxes "WallUnitIndex" with an
	/// int cast, and that cast throws if the key holds null.
	/// </summary>
	public static void Prepare(int index, UserUnitListData selectedUnit, UserParty party)
	{
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("WallUnitIndex", index);
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("SelectedUnit", selectedUnit);
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("Party", party);
	}

	protected override void OnEnableProc()
	{
		PlayerManager.Instance.GetMyData().SetSortAscendDescend(m_ScreenNo);
		lastSortNum = PlayerManager.Instance.GetMyData().GetSortIndex(m_ScreenNo);

		var header = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader(); 
		header.Show();
			
		m_bottomLayout.transform.localPosition = new Vector3(0.0f, -(SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().y - SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().w));
		m_index = (int)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("WallUnitIndex");
		SetupTitleBar(OnClickReturn, OnClickSort, 0f);
		m_unit = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("SelectedUnit") as UserUnitListData;
		m_party = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("Party") as UserParty;

		StartCoroutine(ScrollListInitProc());
	}

	private IEnumerator ScrollListInitProc()
	{
		SingletonMonoBehaviour<MenuManager>.Instance.ShowIndicator(false);

		// Grid icons only exist once the creator has finished building the list, so this waits one
		// frame at a time until then.
		while (!m_creator.initFinish)
		{
			yield return null;
		}

		m_unitList.Clear();		

		var items = m_creator.GetListItems();

		for( var i = 0; i < items.Count; i++ )
		{
			var gridItems = ((GridListItemContainer)items[i]).GetItems();

			for (int j = 0; j < gridItems.Length; j++) 
			{ 
				// Grid rows can have empty slots, and those are skipped.
				if (gridItems[j] == null) continue; 

				var grid = ((UnitListGridItem)gridItems[j]); 
				var unit = grid.GetParameter() as UserUnitListData;
				if( unit != null ){
					// Only icons that carry a unit are greyed or enabled; the rest keep their
					// state.
					grid.SetEnableIcon(IsEnableIcon(unit), true);
				}

			}
		}
		SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
	}
	
	
	/// <summary>
	/// A unit is selectable when it is the unit already in this slot. It is also selectable when it
	/// is not in the party, shares no master id or class with a party member, and swapping it in
	/// keeps the wall cost within the player's maximum. For example, a wall cost of 40, a current
	/// slot unit costing 10, a candidate costing 15 and a maximum of 45 give 40 - 10 + 15 = 45,
	/// which is allowed; a candidate costing 16 is not.
	/// </summary>
	private bool IsEnableIcon(UserUnitListData unit)
	{
		var nowPartyCost = m_party.GetCost(UserParty.ePartyType.Wall);
		// An empty slot has no cost to take away before the candidate's cost is added.
		var unitCost = m_unit == null ? 0 : m_unit.MasterData.unit_cost;
		var unitNextCost = unit.MasterData.unit_cost;
		return (m_unit != null && unit.UserUnitId == m_unit.UserUnitId) || 
			(!m_party.ContainsUserUnitId(unit.UserUnitId) &&
				nowPartyCost - unitCost + unitNextCost <= SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserWallMaxCost && 
				!m_party.ContainsMstUnitId(unit.UnitId) &&
				!m_party.ContainsUnitClassId(unit.MasterData.unit_class_id));
	}
	
	
	protected override List<UserUnitListData> GetUnitList( bool isSave )
	{
		var data = new List<UserUnitListData>( SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UnitList );
		
		var list = new Dictionary<UserUnitListData, List<UserUnitListData>>();
		var keys = new Dictionary<int, UserUnitListData>();
		
		foreach( UserUnitListData user in data )
		{
			if( !keys.ContainsKey( user.MasterData.unit_class_id ) )
			{
				list.Add( user, new List<UserUnitListData>() );
				keys.Add( user.MasterData.unit_class_id , user );
			}
			else
			{
				list[keys[user.MasterData.unit_class_id]].Add( user );
			}
		}
		
		var result = new List<UserUnitListData>();
		foreach( KeyValuePair<UserUnitListData, List<UserUnitListData>> _mySelf in list )
		{
			// 他に重複ユニットがいない場合スキップ
			if( _mySelf.Value.Count == 0 ) continue;
			
			// 自分を追加
			result.Add( _mySelf.Key );
			
			foreach( UserUnitListData _user in _mySelf.Value ){
				result.Add( _user );
			}
		}
		// The list shown is a sorted copy of the player's whole unit list, ordered by the saved
		// sort index.
		return Sort( lastSortNum, isSave, new List<UserUnitListData>(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UnitList), true  ); 
	}


	protected override void SetInfoMySelf()
	{
		SetScreenNo( SceneManager.eScreenState.UnitSelectWallUnitMenu );
		m_PreLoadList.Add( (int)m_ScreenNo );
	}
	
	protected override void SetPreLoad()
	{
		m_PreLoadList.Add( (int)SceneManager.eScreenState.MainMenuFooterMenu );
	}
	
	protected override void SetTapAction()
	{
		m_creator.SetTapAction( TapSelectItem, GoToDetail );
	}
	
	public override void OnClickReturn()
	{
		OokamiSoundManager.PlaySeCancel();
		
		var header = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader(); 
		header.Hide();

		ScreenTransitions(SceneManager.eScreenState.UnitPartyEditMenu, true);
	}
	
	public void TapSelectItem( object param )
	{
		UserUnitListData unit = ((UnitListGridItem)param).m_param;
		// This repeats the check used for greying, so a greyed unit is never placed even if its
		// tap arrives here.
		if(!IsEnableIcon(unit))
		{
			return;
		}	

		m_party.SetWallUnit(unit, m_index);

		// The edited party is passed back under "PartyData" for the party edit screen to read.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("PartyData", m_party);
		var header = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader(); 
		header.Hide();
		ScreenTransitions(SceneManager.eScreenState.UnitPartyEditMenu, true);
	}	
	
	private List<UnitListGridItem> GetRareUnitList()
	{
		var result = new List<UnitListGridItem> ();
		
		foreach (UnitListGridItem item in m_selectedIcon.Keys) 
		{
			if( item.m_param.Rarity >= 3 )
			{
				result.Add(item);
			}
		}
		
		return result;
	}

	public override string GetTitleBarText()
	{
		string wallText;
		// m_index is zero-based, so index 2 shows "3". An index of -1 gives 0 and uses the leader
		// text instead.
		int wallNum = m_index+1;
		if (wallNum == 0) {
			wallText = TextGetter.Get("Text_Leader");
		} else {
			wallText = TextGetter.Get("Text_Unit") + wallNum;
		}
		wallText += TextGetter.Get("Text_Select");

		return wallText;
	}

}
