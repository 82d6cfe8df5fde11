/*
 * Shows the continue screen: a moon background that can be toggled and a scrolling list of gained
 * items. ListInit hides the scroll panel by setting its alpha to 0, turns off the setup animation
 * and hands the item data to the static CreateList. CreateList groups the items into rows and then
 * either starts or rebuilds the ScrollListCreator. Because m_isInit is passed by ref, the first
 * call starts the list and every later call rebuilds it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class SingleBattleContinue : MonoBehaviour {

	[SerializeField]
	private UISprite m_MoonBackground;			// 月背景
	[SerializeField]
	private UIPanel m_panel;
	[SerializeField]
	private GridListItemContainer m_prefab;
	[SerializeField]
	private ScrollListCreator m_creator;
	[SerializeField]
	private UIScrollView m_ScrollView;
	[SerializeField]
	private UIPanel m_ScrollViewPanel;
	[SerializeField]
	private UIScrollBar m_ScrollBar;
	[SerializeField]
	private UISprite m_foreground;
	[SerializeField]
	private UISprite m_background;

	/// <summary>
	/// Starts true so that the first ListInit calls StartInit; CreateList sets it to false after
	/// that call.
	/// </summary>
	bool m_isInit = true;

	public void ActiveMoonBackground(bool active)
	{
		m_MoonBackground.gameObject.SetActive(active);
	}

	public int GetPanelDepth()
	{
		return m_panel.depth;
	}



	/// <summary>
	/// リストの初期化
	/// </summary>
	public void ListInit(List<SingleBattleGetItemGridItem.InitData> initData)
	{
		m_ScrollViewPanel.alpha = 0f;
		m_creator.SetSetupAnim(false,true);
		// A column count of 1 puts each item in its own row.
		CreateList<SingleBattleGetItemGridItem.InitData>(m_creator, m_prefab, ref m_isInit, initData, 1);
	}


	/// <summary>
	/// リストの作成
	/// </summary>
	public static void CreateList<T>(ScrollListCreator creator, BaseListItemContainer prefab, ref bool isInit, List<T> dataList, int culumn, System.Action<object> actionTap = null, System.Action<object> actionLongTap = null)
	{
		List<ScrollListCreator.stListItem> list = new List<ScrollListCreator.stListItem>();
		ScrollListCreator.stListItem itemData = null;
		for (int i = 0; i < dataList.Count; i++)
		{
			// A new row starts each time the index is a multiple of culumn. For example, 5 items
			// with culumn 2 start rows at i = 0, 2 and 4, giving [0,1], [2,3], [4]. An empty
			// dataList gives an empty list, and a culumn of 0 throws DivideByZeroException on the
			// modulo.
			if (i % culumn == 0)
			{
				itemData = new ScrollListCreator.stListItem(prefab, new System.Collections.ArrayList(), isLarge : false);
				list.Add(itemData);
			}
			((ArrayList)itemData.param).Add(dataList[i]);
		}

		if (isInit)
		{
			// Tap actions are registered only on the first init; on later calls any actions passed
			// in are ignored.
			if(actionTap != null || actionLongTap != null)
			{
				creator.SetTapAction(actionTap,actionLongTap);
			}
			creator.StartInit(list);
			isInit = false;
		}
		else
		{
			creator.ReInit(list);
		}
	}
}
