/*
 * Sizes a horizontal row of small unit cells to the list it is given, then runs the base
 * initialisation and hides the cells beyond the list's count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class GridItemSmallUnitListHorizontal : GridListItemContainer
{
	#region 変数

	private int m_nEnableNum = 0;

	#endregion

	#region プロパティ

	public int GetEnableNum()
	{
		return m_nEnableNum;
	}

	#endregion

	public override IEnumerator Init( int index, object param, bool reinit = false )
	{
		BaseGridItem[] items = GetItems();
		ArrayList list = param as ArrayList;
		int last_idx = list.Count-1;

		// The width is the last used cell's x position plus 40; with three entries, items[2] sets
		// it.
		collSize.x = items[last_idx].transform.GetPosX() + 40;
		bg.width   = (int)collSize.x;
		m_nEnableNum = list.Count;

		yield return MenuManager.Instance.StartCoroutine( base.Init( index,param,reinit ) );

		for ( int i=0; i<items.Length; i++ ) {
			// Cells with an index up to last_idx stay active and the rest are hidden.
			items[i].gameObject.SetActive( ( i <= last_idx ) );
		}
	}
}
