/*
 * Makes a row of buttons act as exclusive tabs. A tap finds the tapped button's index and selects
 * it, which disables that tab, enables the others and passes the index to the registered callback.
 */
using UnityEngine;

/// <summary>
/// タブの並び。タップまたは SelectTab で一つを選択状態にし、その番号を SetOnClick の関数へ通知する。
/// </summary>
public class TabGroup : MonoBehaviour
{
	[SerializeField]
	private UIButton[] m_tabs;		// 選択中のタブは押せない状態で表示する

	private System.Action<int> m_onClick = null;

	void Awake()
	{
		for (int i = 0; i < m_tabs.Length; i++)
		{
			UIEventListener.Get(m_tabs[i].gameObject).onClick = OnClickTab;
		}
	}

	private void OnClickTab(GameObject tab)
	{
		for (int i = 0; i < m_tabs.Length; i++)
		{
			if (m_tabs[i].gameObject == tab)
			{
				SelectTab(i);
				return;
			}
		}
	}

	public void SetOnClick(System.Action<int> onClick)
	{
		m_onClick = onClick;
	}

	public void SelectTab(int index)
	{
		for (int i = 0; i < m_tabs.Length; i++)
		{
			// An index outside the array leaves every tab enabled but is still reported to the
			// callback.
			m_tabs[i].isEnabled = (i != index);
		}
		if (m_onClick != null)
		{
			m_onClick(index);
		}
	}
}
