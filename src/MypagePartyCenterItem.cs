/*
 * Centre-panel item for one party. Icon 0 shows the leader and icons 1 onward show the wall units
 * in array order, with each icon's taps routed back here. A tap maps the icon index back to its
 * unit and exposes that unit through GetSelectUnitData, and the long-tap flag through IsLongTap,
 * only while m_func runs; both are cleared right after.
 */
using System.Collections;
using UnityEngine;

public class MypagePartyCenterItem : ICenterItem
{
	//センターオブジェクトが持つアイテム
	[SerializeField]
	private UnitListGridItem[ 	] m_icons;

	//長押し可能
	private bool m_isLongTap;
	
	UserParty m_party;

	UserUnitListData m_SelectUserUnitData;

	//------------------------------------------------------------------------------------------
	// Mono
	//------------------------------------------------------------------------------------------
	
	//初期化
	protected override IEnumerator Init ( int index, object obj )
	{
		m_party = (UserParty)obj;

		UserUnitListData leaderUnit = m_party.GetLeaderUnit();
		m_icons[0].Init( 0, leaderUnit, true );

		m_icons[0].SetTapAction( OnClickTap, OnClickLongTap );
		
		UserUnitListData[] walls = m_party.GetWallUnitArray();
		
		for(int i = 0; i < walls.Length; i++)
		{
			 // Icon slots are offset by one because slot 0 holds the leader, so m_icons needs at
			 // least walls.Length + 1 entries.
			 int idx = i + 1;
			m_icons[idx].Init( idx, walls[i],true );
			m_icons[idx].SetTapAction( OnClickTap, OnClickLongTap );
		}
		
		yield return null;
	}

	//ボタンが長押しできるかどうか
	public bool IsLongTap()
	{
		return m_isLongTap;
	}
	
	public UserUnitListData GetSelectUnitData()
	{
		return m_SelectUserUnitData;
	}
	
	/// <summary>
	/// 単押し
	/// </summary>
	private void OnClickTap( object obj )
	{
		SendClick( obj );
	}

	/// <summary>
	/// 長押し
	/// </summary>
	private void OnClickLongTap( object obj )
	{
		// The flag is true only for the duration of SendClick, so m_func can ask IsLongTap to tell
		// a long press from a tap.
		m_isLongTap = true;
		SendClick( obj );
		m_isLongTap = false;
	}

	private void SendClick( object obj )
	{
		UnitListGridItem item = obj as UnitListGridItem;
		
		// Reverses the layout from Init: index 0 gives the leader, and index 2 gives walls[1].
		m_SelectUserUnitData = item.m_index == 0 ? m_party.GetLeaderUnit() : m_party.GetWallUnitArray()[ item.m_index - 1 ];
		
		m_func(this);
		
		// Cleared after the callback, so GetSelectUnitData returns null outside m_func.
		m_SelectUserUnitData = null;
	}
}
