/*
 * Shows one dot per page, centered on the root, and moves a shared selection marker onto the
 * current dot. InitPageView is a coroutine: it destroys the old dots, builds new ones with blank
 * badges, waits one frame, then selects the index and sets InitFinish. Callers can poll
 * InitFinish, or fetch the dots to set their badges.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ページ数分の点を並べ、選択中のページに印を付けるページビュー（ガチャ画面で使用）
/// </summary>
public class PageView : MonoBehaviour
{
	/// <summary>
	/// ページの点一つ。バッジ画像を載せられる
	/// </summary>
	public class PageViewItem : MonoBehaviour
	{
		[SerializeField]
		private UITexture m_Badge;

		public void SetTex(Texture2D tex)
		{
			m_Badge.mainTexture = tex;
			m_Badge.gameObject.SetActive(tex != null);
		}
	}

	private const int CELL_SPAN = 28;	// 点の間隔

	[SerializeField]
	private PageViewItem m_PagePrefab;
	[SerializeField]
	private GameObject m_PageRoot;
	[SerializeField]
	private GameObject m_PageSelected;

	private List<PageViewItem> m_PageList = new List<PageViewItem>();

	public bool InitFinish { get; private set; }

	/// <summary>
	/// count 個の点を中央揃えで並べ、index を選択状態にする
	/// </summary>
	public IEnumerator InitPageView(int count, int index)
	{
		InitFinish = false;
		foreach (PageViewItem node in m_PageList)
		{
			Destroy(node.gameObject);
		}
		m_PageList.Clear();

		for (int i = 0; i < count; i++)
		{
			PageViewItem item = Instantiate(m_PagePrefab) as PageViewItem;
			item.transform.parent = m_PageRoot.transform;
			item.transform.localScale = Vector3.one;
			// Centers the row. With 3 dots the x values are -28, 0 and 28; with 4 they are -42,
			// -14, 14 and 42.
			item.transform.localPosition = new Vector3(CELL_SPAN * i - CELL_SPAN * (count - 1) / 2.0f, 0f, 0f);
			item.gameObject.SetActive(true);
			item.SetTex(null);
			m_PageList.Add(item);
		}
		yield return null;

		SetIndex(index);
		InitFinish = true;
	}

	public void SetIndex(int index)
	{
		// An out-of-range index, which includes any index when there are no dots, leaves the
		// marker where it was.
		if (index < 0 || index >= m_PageList.Count)
		{
			return;
		}
		m_PageSelected.transform.parent = m_PageRoot.transform;
		m_PageSelected.transform.localPosition = m_PageList[index].transform.localPosition;
		m_PageSelected.SetActive(true);
	}

	public List<PageViewItem> GetPageViewList()
	{
		return m_PageList;
	}
}
