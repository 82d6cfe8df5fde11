/*
 * Builds a scroll list from one stListItem per row, each giving a prefab and the data for that
 * row. A coroutine on MenuManager creates or reuses one container per index and waits for each
 * container's Init in turn, then lays rows out, optionally returns the scroll to its saved start
 * and plays a staggered entry animation. m_items holds row i at index i and is shared by creation,
 * layout, removal and animation. Tap actions and animation settings should be set before StartInit
 * or ReInit, because they are applied to rows during creation. initFinish is false while a build
 * runs and true once it ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// スクロールリストの生成と管理
/// 渡された行データ（stListItem）ごとにコンテナを生成して初期化し、並べる
/// </summary>
public class ScrollListCreator : MonoBehaviour
{
	#region Define
	public enum eOrientation
	{
		Vertical,
		Horizontal,
	}

	/// <summary>1行分の生成データ</summary>
	public class stListItem
	{
		/// <summary>
		/// The prefab's name is also the reuse key: created containers take this name, and a row is
		/// reused only when the names match.
		/// </summary>
		public BaseListItemContainer prefab;
		public object data;
		public bool isLarge;

		/// <summary>行に並べるデータの一覧</summary>
		public ArrayList param
		{
			// Null when data is not an ArrayList.
			get { return data as ArrayList; }
		}

		public stListItem(BaseListItemContainer prefab, object param, bool isLarge)
		{
			this.prefab = prefab;
			this.data = param;
			this.isLarge = isLarge;
		}
	}
	#endregion

	#region Variable
	[SerializeField]
	private UIScrollView m_scrollView = null;
	[SerializeField]
	private UIPanel m_panel = null;
	[SerializeField]
	private eOrientation m_orientation = eOrientation.Vertical;

	/// <summary>生成が終わったか</summary>
	public bool initFinish = false;
	/// <summary>ResetPosで先頭に戻すか</summary>
	public bool resetEnabled = false;
	/// <summary>ReInitで作り直すか</summary>
	public bool clearEnabled = false;

	private List<BaseListItemContainer> m_items = new List<BaseListItemContainer>();
	private System.Action<object> m_tapAction = null;
	private System.Action<object> m_longTapAction = null;
	private System.Action m_initFinishCallback = null;
	private bool m_isSetupAnim = false;
	private bool m_isWaitScreenIn = false;
	private bool m_isPageProc = false;
	/// <summary>
	/// Kept so that a new build can stop one still running.
	/// </summary>
	private Coroutine m_createCoroutine = null;

	private Vector3 m_defaultPanelPos = Vector3.zero;
	private Vector2 m_defaultClipOffset = Vector2.zero;
	/// <summary>
	/// Lets Awake skip capturing the start position when SetDefalut was called earlier.
	/// </summary>
	private bool m_isSetDefault = false;
	#endregion

	void Awake()
	{
		if (!m_isSetDefault)
		{
			SetDefalut();
		}
	}

	#region Create
	/// <summary>
	/// 行データからリストを生成する
	/// </summary>
	public void StartInit(List<stListItem> list)
	{
		// Everything is destroyed first, so nothing is reused and no container gets the reinit
		// flag.
		ClearChildListAll();
		StartCreate(list, false);
	}

	/// <summary>
	/// 行データでリストを作り直す（生成済みの行は使い回す）
	/// </summary>
	public void ReInit(List<stListItem> list)
	{
		if (clearEnabled)
		{
			ClearChildListAll();
		}
		// If clearEnabled already cleared the rows, none are reused, so the reinit flag reaches no
		// container.
		StartCreate(list, true);
	}

	private void StartCreate(List<stListItem> list, bool reinit)
	{
		// 隠れているリスト（表示前の画面、表示していないタブ）も作るので、生成は常に動いているMenuManagerで進める
		if (m_createCoroutine != null)
		{
			MenuManager.Instance.StopCoroutine(m_createCoroutine);
		}
		initFinish = false;
		m_createCoroutine = MenuManager.Instance.StartCoroutine(CreateCoroutine(list, reinit));
	}

	private IEnumerator CreateCoroutine(List<stListItem> list, bool reinit)
	{
		// 余った行は破棄
		while (m_items.Count > list.Count)
		{
			Remove(m_items.Count - 1);
		}

		for (int i = 0; i < list.Count; ++i)
		{
			BaseListItemContainer container = null;
			// For example, old rows [A, B] and new rows [A, C]: row 0 is reused, row 1 gets a new
			// C and the old B is destroyed.
			bool isReuse = (i < m_items.Count && m_items[i] != null && m_items[i].name == list[i].prefab.name);
			if (isReuse)
			{
				container = m_items[i];
			}
			else
			{
				container = Instantiate(list[i].prefab) as BaseListItemContainer;
				container.name = list[i].prefab.name;
				container.transform.parent = transform;
				// Setting the parent keeps the world scale, so the local scale is reset to one
				// here.
				container.transform.localScale = Vector3.one;
				container.gameObject.SetActive(true);
				if (i < m_items.Count)
				{
					if (m_items[i] != null)
					{
						Destroy(m_items[i].gameObject);
					}
					m_items[i] = container;
				}
				else
				{
					m_items.Add(container);
				}
			}

			// Applied to reused rows too, so the latest settings reach every row.
			container.SetTapAction(m_tapAction, m_longTapAction);
			container.SetSetupAnim(m_isSetupAnim);
			container.SetInitEnd(false);
			// Waiting on each Init means rows are initialised one after another, never in
			// parallel.
			yield return MenuManager.Instance.StartCoroutine(container.Init(i, list[i].data, reinit && isReuse));
			// 生成中にリストが破棄された
			if (this == null || container == null)
			{
				yield break;
			}
			container.SetInitEnd(true);

			// ページ処理の場合は1フレームに1行ずつ生成する
			if (m_isPageProc)
			{
				// Laying out after each row lets the partly built list show correctly while rows
				// keep arriving.
				Reposition();
				yield return null;
			}
		}

		Reposition();
		ResetPos();

		m_createCoroutine = null;
		initFinish = true;

		// When waiting for the screen to come in, the animation is left to OnScreenInEnd.
		if (m_isSetupAnim && !m_isWaitScreenIn)
		{
			PlayAnim();
		}

		if (m_initFinishCallback != null)
		{
			m_initFinishCallback();
		}
	}

	private void PlayAnim()
	{
		float delay = 0.0f;
		for (int i = 0; i < m_items.Count; ++i)
		{
			// The delay grows only for rows that start an animation; three such rows get 0, 0.05
			// and 0.10 seconds.
			if (m_items[i].PlayAnim(delay))
			{
				delay += 0.05f;
			}
		}
	}
	#endregion

	#region Setting
	public void SetTapAction(System.Action<object> actionTap, System.Action<object> actionLongTap)
	{
		m_tapAction = actionTap;
		m_longTapAction = actionLongTap;
		// Also updates the rows that already exist.
		for (int i = 0; i < m_items.Count; ++i)
		{
			m_items[i].SetTapAction(m_tapAction, m_longTapAction);
		}
	}

	public void SetInitFinishCallback(System.Action callback)
	{
		m_initFinishCallback = callback;
	}

	/// <summary>
	/// 行の登場アニメーションの設定
	/// </summary>
	/// <param name="isSetupAnim">アニメーションするか</param>
	/// <param name="isWaitScreenIn">画面の登場が終わってから再生するか</param>
	public void SetSetupAnim(bool isSetupAnim, bool isWaitScreenIn = false)
	{
		m_isSetupAnim = isSetupAnim;
		m_isWaitScreenIn = isWaitScreenIn;
	}

	public bool IsSetupAnim()
	{
		return m_isSetupAnim;
	}

	/// <summary>ページ処理（1フレームに1行ずつの生成）の有効・無効</summary>
	public void SetPageProcEnabled(bool isEnabled)
	{
		m_isPageProc = isEnabled;
	}

	/// <summary>今のスクロール位置を先頭（戻り先）として覚える</summary>
	public void SetDefalut()
	{
		m_isSetDefault = true;
		if (m_panel != null)
		{
			// Without a panel the saved start stays at zero.
			m_defaultPanelPos = m_panel.transform.localPosition;
			m_defaultClipOffset = m_panel.clipOffset;
		}
	}

	/// <summary>スクロールのドラッグの有効・無効</summary>
	public void SetScrollViewEbabled2(bool isEnabled)
	{
		if (m_scrollView != null)
		{
			m_scrollView.enabled = isEnabled;
		}
	}

	/// <summary>
	/// 行の大きさが変わった後、並べ直してスクロールを有効にする
	/// </summary>
	public void SetScrollViewEnabled(float softness)
	{
		Reposition();
		if (m_panel != null)
		{
			// Only the vertical softness changes; the horizontal value is kept.
			m_panel.clipSoftness = new Vector2(m_panel.clipSoftness.x, softness);
		}
		if (m_scrollView != null)
		{
			m_scrollView.enabled = true;
			m_scrollView.UpdatePosition();
		}
	}

	/// <summary>
	/// 表示範囲を画面の高さに合わせる（上端はそのまま）
	/// </summary>
	/// <param name="offset">画面の高さに足す量</param>
	/// <param name="margin">画面の高さから引く量</param>
	public void AutoResize(float offset = 0.0f, float margin = 0.0f)
	{
		if (m_panel == null)
		{
			return;
		}
		Vector4 screen = SceneManager.Instance.m_CurrentScene.m_ScreenPos;
		Vector4 clip = m_panel.baseClipRegion;
		float top = clip.y + clip.w / 2.0f;
		// Keeps the top edge and sets the height from screen.y - screen.w; for a clip centred at 0
		// with height 400 (top 200), a difference of 1000 and a margin of 20 give height 980 and
		// centre -290. The height never goes below zero.
		clip.w = Mathf.Max(0.0f, (screen.y - screen.w) + offset - margin);
		clip.y = top - clip.w / 2.0f;
		m_panel.baseClipRegion = clip;
	}

	public void SetAlpha(float alpha)
	{
		// Unlike the other panel methods, these two do not check m_panel for null.
		m_panel.alpha = alpha;
	}

	public float GetAlpha()
	{
		return m_panel.alpha;
	}
	#endregion

	#region Get
	public List<BaseListItemContainer> GetListItems()
	{
		// Returns the live list, not a copy.
		return m_items;
	}

	public BaseListItemContainer GetListItem(int index)
	{
		return m_items[index];
	}

	public UIScrollView GetScrollView()
	{
		return m_scrollView;
	}
	#endregion

	#region Layout
	/// <summary>行を大きさ（GetCollSize）の順に詰めて並べる</summary>
	public void Reposition()
	{
		// Rows are packed end to end from 0; vertically, heights 100 and 60 put the row centres at
		// -50 and -130, and horizontal lists grow to the right. The other coordinates are kept.
		float pos = 0.0f;
		for (int i = 0; i < m_items.Count; ++i)
		{
			BaseListItemContainer item = m_items[i];
			Vector2 size = item.GetCollSize();
			if (m_orientation == eOrientation.Vertical)
			{
				item.transform.localPosition = new Vector3(item.transform.localPosition.x, pos - size.y / 2.0f, item.transform.localPosition.z);
				pos -= size.y;
			}
			else
			{
				item.transform.localPosition = new Vector3(pos + size.x / 2.0f, item.transform.localPosition.y, item.transform.localPosition.z);
				pos += size.x;
			}
		}
	}

	/// <summary>スクロール位置を先頭に戻す</summary>
	public void ResetPos()
	{
		if (!resetEnabled || m_panel == null)
		{
			return;
		}
		m_panel.transform.localPosition = m_defaultPanelPos;
		m_panel.clipOffset = m_defaultClipOffset;
	}

	public void Remove(int index)
	{
		// An index outside the list throws.
		BaseListItemContainer item = m_items[index];
		m_items.RemoveAt(index);
		if (item != null)
		{
			Destroy(item.gameObject);
		}
		Reposition();
	}

	public void ClearChildListAll()
	{
		for (int i = 0; i < m_items.Count; ++i)
		{
			if (m_items[i] != null)
			{
				// Destroy takes effect at the end of the frame, but the list is emptied at once.
				Destroy(m_items[i].gameObject);
			}
		}
		m_items.Clear();
		initFinish = false;
	}
	#endregion

	#region Screen
	/// <summary>画面の登場が終わった</summary>
	public void OnScreenInEnd()
	{
		// Plays only if the build has already finished by the time the screen is in.
		if (m_isSetupAnim && m_isWaitScreenIn && initFinish)
		{
			PlayAnim();
		}
	}

	/// <summary>画面の退場が終わった（次の登場に備えて先頭に戻す）</summary>
	public void OnScreenOutEnd()
	{
		ResetPos();
	}
	#endregion
}
