/*
 * Keeps a row or column of ICenterItem children laid out one cell apart and reacts when NGUI's
 * UICenterOnChild centers one of them. Init or ChangeSetting sets the mode and starts a coroutine
 * on MenuManager.Instance that builds or reuses the children and waits for each child's
 * m_isInitEnd. That coroutine then calls Reposition and sets m_isInitFinish. After that, centering
 * events update m_currentIndex, re-lay out the children and fire the callbacks. Update drives
 * auto-paging and, while the parent panel moves, passes each item its distance from the center in
 * cells for fading and scaling.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CenterRoot : UICenterOnChild
{
	public enum MovingObjectState
	{
		Normal,
		HideNeighborObject
	}

	[SerializeField]
	private int m_cellSize;

	[SerializeField]
	private ICenterItem[] m_iCenterItems;

	[SerializeField]
	private MovingObjectState m_movingState;

	[SerializeField]
	private ScrollListCreator.eOrientation m_orientation;

	[SerializeField]
	private bool m_scaleInCenterItem;

	[SerializeField]
	private bool m_fadeInCenterItem;

	[SerializeField]
	private bool m_isCenterPosDecide;

	private bool m_isLoop;

	private bool m_isAutoPaging;

	private int m_currentIndex;

	/// <summary>
	/// -1 means nothing has been reported yet, so the first centered item always counts as a
	/// change.
	/// </summary>
	private int m_previosIndex = -1;

	private float m_duration;

	private float m_time;

	private List<GameObject> m_childrenObjectList = new List<GameObject>();

	private List<ICenterItem> m_lCenterItems = new List<ICenterItem>();

	private OnCenterItemChangeCallback m_callback;

	private OnCenterItemChangeCallback m_callbackSetPageView;

	/// <summary>
	/// Forces one fade and scale pass after setup, even while the panel is still.
	/// </summary>
	private bool m_isFirst = true;

	private UIPanel m_parentPanel;

	/// <summary>
	/// Last panel position seen by IsMoving.
	/// </summary>
	private Vector3 m_parentPos;

	public bool m_isInitFinish { get; private set; }

	public OnCenterItemChangeCallback callback
	{
		set
		{
			m_callback = value;
		}
	}

	public OnCenterItemChangeCallback callbackSetPageView
	{
		set
		{
			m_callbackSetPageView = value;
		}
	}

	private void Update()
	{
		if (m_isAutoPaging)
		{
			AutoPaging();
		}
		// Auto-paging runs before this check, so it keeps ticking even when fade and scale are
		// off.
		if (!m_isInitFinish || (!m_fadeInCenterItem && !m_scaleInCenterItem))
		{
			return;
		}
		// The frame that first finds the panel applies no fade or scale. The pass starts on the
		// next frame.
		if (m_parentPanel == null)
		{
			m_parentPanel = base.transform.parent.gameObject.GetComponent<UIPanel>();
		}
		else if (IsMoving() || m_isFirst)
		{
			if (!m_isInitFinish)
			{
				return;
			}
			m_isFirst = false;
			for (int i = 0; i < m_lCenterItems.Count; i++)
			{
				if (m_fadeInCenterItem)
				{
					m_lCenterItems[i].OnFadeIn(GetDistanceFromCenterRate(i));
				}
				if (m_scaleInCenterItem)
				{
					m_lCenterItems[i].OnScaleIn(GetDistanceFromCenterRate(i));
				}
			}
		}
	}

	/// <summary>
	/// Reports true once per change. Each call stores the current panel position, so a second call
	/// in the same frame returns false.
	/// </summary>
	public bool IsMoving()
	{
		if (m_parentPanel == null)
		{
			m_parentPanel = base.transform.parent.gameObject.GetComponent<UIPanel>();
		}
		Vector3 parentPos = m_parentPos;
		Vector3 localPosition = (m_parentPos = m_parentPanel.transform.localPosition);
		return parentPos != localPosition;
	}

	/// <summary>
	/// Returns the absolute sum of the item and panel positions on the scroll axis, in cells. For
	/// example, an item at 200 and a panel at -150 with m_cellSize 100 gives 0.5. m_cellSize must
	/// be nonzero.
	/// </summary>
	private float GetDistanceFromCenterRate(int index)
	{
		if (m_parentPanel == null)
		{
			m_parentPanel = base.transform.parent.gameObject.GetComponent<UIPanel>();
		}
		float itemPos;
		float panelPos;
		if (m_orientation == ScrollListCreator.eOrientation.Vertical)
		{
			itemPos = m_lCenterItems[index].transform.GetPosY();
			panelPos = m_parentPanel.transform.GetPosY();
		}
		else
		{
			itemPos = m_lCenterItems[index].transform.GetPosX();
			panelPos = m_parentPanel.transform.GetPosX();
		}
		float distance = itemPos + panelPos;
		if (distance < 0f)
		{
			distance = 0f - distance;
		}
		return distance / (float)m_cellSize;
	}

	public void Init(List<ICenterItem.stCenterItem> list, bool isLoop, bool isAutoPaging, float duration = 5f, int index = 0)
	{
		m_isFirst = true;
		// The component is disabled while its state is reset and re-enabled at the end.
		base.enabled = false;
		m_isLoop = isLoop;
		m_isAutoPaging = isAutoPaging;
		m_duration = duration;
		m_currentIndex = index;
		m_previosIndex = -1;
		m_time = 0f;
		// Routes UICenterOnChild's center notification into OnChangeCenterCallback.
		onCenter = OnChangeCenterCallback;
		if (list != null)
		{
			MenuManager.Instance.StartCoroutine(CreateChildProc(list));
		}
		else
		{
			// With no list, nothing is built, so the component counts as ready at once.
			m_isInitFinish = true;
		}
		base.enabled = true;
	}

	public void RunCenterRoot(bool isLoop, bool isAutoPaging, float duration = 5f)
	{
		// Starts at Count, where Remove does nothing. Serialized m_iCenterItems are only unlinked
		// and kept, while all other children are destroyed.
		for (int i = m_lCenterItems.Count; i >= 0; i--)
		{
			if (i < m_lCenterItems.Count && m_iCenterItems.Contains(m_lCenterItems[i]))
			{
				m_childrenObjectList.RemoveAt(i);
				m_lCenterItems.RemoveAt(i);
			}
			else
			{
				Remove(i);
			}
		}
		for (int i = 0; i < m_iCenterItems.Length; i++)
		{
			m_childrenObjectList.Add(m_iCenterItems[i].gameObject);
			m_lCenterItems.Add(m_iCenterItems[i]);
		}
		// Passing a null list means ItemInit and Reposition are not run for these items.
		Init(null, isLoop, isAutoPaging, duration);
	}

	public void GoToIndex(int index, float springStrength = 10000f, System.Action callback = null)
	{
		MenuManager.Instance.StartCoroutine(DelayInit(index, springStrength, callback));
	}

	/// <summary>
	/// Indices outside the children list end the coroutine, and the callback is not invoked. A
	/// positive springStrength replaces the base value for one frame around CenterOn and is then
	/// restored. Zero or less centers at once with the current strength.
	/// </summary>
	private IEnumerator DelayInit(int index, float springStrength, System.Action callback = null)
	{
		if (m_childrenObjectList.Count <= index || 0 > index)
		{
			yield break;
		}
		if (springStrength > 0f)
		{
			float tmp = base.springStrength;
			base.springStrength = springStrength;
			yield return null;
			CenterOn(m_childrenObjectList[index].transform);
			yield return null;
			base.springStrength = tmp;
		}
		else
		{
			CenterOn(m_childrenObjectList[index].transform);
		}
		if (callback != null)
		{
			callback();
		}
	}

	private IEnumerator CreateChildProc(List<ICenterItem.stCenterItem> list)
	{
		m_isInitFinish = false;
		if (m_lCenterItems.Count < list.Count)
		{
			for (int i = 0; i < m_lCenterItems.Count; i++)
			{
				ItemInit(i, m_lCenterItems[i], list);
			}
			for (int j = m_lCenterItems.Count; j < list.Count; j++)
			{
				ICenterItem iCenterItem = Object.Instantiate(list[j].prefab) as ICenterItem;
				iCenterItem.transform.AttachParent(base.transform);
				m_lCenterItems.Add(iCenterItem);
				m_childrenObjectList.Add(iCenterItem.gameObject);
				ItemInit(j, iCenterItem, list);
				// Yields after every second new instance, spreading instantiation over frames.
				if ((j & 1) == 1)
				{
					yield return null;
				}
			}
		}
		else
		{
			// When there are enough items already, the surplus is destroyed from the end and the
			// rest are re-initialized with the new data.
			for (int i = m_lCenterItems.Count - 1; i >= list.Count; i--)
			{
				Remove(i);
			}
			for (int k = 0; k < m_lCenterItems.Count; k++)
			{
				ItemInit(k, m_lCenterItems[k], list);
			}
		}
		// Reposition runs only after every child reports m_isInitEnd.
		while (!IsChildInitFinish())
		{
			yield return null;
		}
		Reposition();
		m_isInitFinish = true;
	}

	private bool IsChildInitFinish()
	{
		for (int i = 0; i < m_lCenterItems.Count; i++)
		{
			if (!m_lCenterItems[i].m_isInitEnd)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Index 0 sits at the origin. Other items get m_cellSize times their cell offset on the axis
	/// (x when the orientation value is 0, y when Vertical). In loop mode the offset is taken from
	/// GetPosition relative to m_currentIndex. Each item takes its parent's layer.
	/// </summary>
	private void ItemInit(int index, ICenterItem item, List<ICenterItem.stCenterItem> list)
	{
		Vector3 itemPos = Vector3.zero;
		if (index > 0)
		{
			int position = (m_isLoop ? GetPosition(index, m_currentIndex, list.Count) : index);
			itemPos.x = (((int)m_orientation == 0) ? ((float)(m_cellSize * position)) : 0f);
			itemPos.y = ((m_orientation == ScrollListCreator.eOrientation.Vertical) ? ((float)(m_cellSize * position)) : 0f);
		}
		item.transform.SetPos(itemPos);
		item.gameObject.layer = item.transform.parent.gameObject.layer;
		item.SetFunc(list[index].func);
		MenuManager.Instance.StartCoroutine(item.Init2(index, list[index].param));
	}

	public int GetChildrenLength()
	{
		return m_lCenterItems.Count;
	}

	public T GetChild<T>(int idx) where T : ICenterItem
	{
		if (idx < 0 || m_lCenterItems.Count <= idx)
		{
			// An out-of-range index returns null. An in-range item of another type makes the cast
			// throw.
			return (T)null;
		}
		return (T)m_lCenterItems[idx];
	}

	/// <summary>
	/// Only loop mode moves children. Both modes then update neighbour visibility.
	/// </summary>
	public void Reposition()
	{
		if (m_isLoop)
		{
			MenuManager.Instance.StartCoroutine(RepositionChildrenProc());
		}
		else
		{
			ItemEnableChanged();
		}
	}

	private IEnumerator RepositionChildrenProc()
	{
		// When nothing is centered yet, the first child is centered so there is a base position.
		if ((Object)centeredObject == (Object)null && m_childrenObjectList.Count > 0)
		{
			CenterOn(m_childrenObjectList[0].transform);
		}
		Vector3 basePosition = default(Vector3);
		if ((Object)centeredObject != (Object)null)
		{
			basePosition = centeredObject.transform.localPosition;
		}
		for (int i = 0; i < m_childrenObjectList.Count; i++)
		{
			// With m_isCenterPosDecide, every child is placed from the centered position captured
			// before the loop. Otherwise each child reads the centered object's position again.
			if (m_isCenterPosDecide)
			{
				m_childrenObjectList[i].transform.localPosition = RepositionChild(m_childrenObjectList[i].transform, i, basePosition);
			}
			else
			{
				m_childrenObjectList[i].transform.localPosition = RepositionChild(m_childrenObjectList[i].transform, i);
			}
		}
		ItemEnableChanged();
		yield return null;
	}

	/// <summary>
	/// In HideNeighborObject mode, only the centered child and its two neighbours stay active,
	/// wrapping at both ends even without loop. With 5 children and center 0, children 4, 0 and 1
	/// are active. With one child, only it is active.
	/// </summary>
	private void ItemEnableChanged()
	{
		if (m_movingState != MovingObjectState.HideNeighborObject)
		{
			return;
		}
		int centerIndex = GetCenterIndex();
		int a;
		int b;
		if (centerIndex == 0)
		{
			a = GetChildrenLength() - 1;
			b = centerIndex + 1;
		}
		else if (centerIndex == GetChildrenLength() - 1)
		{
			a = centerIndex - 1;
			b = 0;
		}
		else
		{
			a = centerIndex - 1;
			b = centerIndex + 1;
		}
		for (int i = 0; i < m_childrenObjectList.Count; i++)
		{
			m_childrenObjectList[i].gameObject.SetActive(i == centerIndex || i == a || i == b);
		}
	}

	private Vector3 RepositionChild(Transform trans, int index)
	{
		if ((Object)centeredObject == (Object)null)
		{
			Recenter();
			if ((Object)centeredObject == (Object)null)
			{
				return Vector3.zero;
			}
		}
		int position = GetPosition(index, m_currentIndex, GetChildrenLength());
		float offset = m_cellSize * position;
		Vector3 localPosition = centeredObject.transform.localPosition;
		// This overload keeps the centered object's z. The other overload sets z to 0.
		localPosition.x = (((int)m_orientation == 0) ? (localPosition.x + offset) : 0f);
		localPosition.y = ((m_orientation == ScrollListCreator.eOrientation.Vertical) ? (localPosition.y + offset) : 0f);
		return localPosition;
	}

	private Vector3 RepositionChild(Transform trans, int index, Vector3 center_obj_pos)
	{
		if ((Object)centeredObject == (Object)null)
		{
			Recenter();
			if ((Object)centeredObject == (Object)null)
			{
				return Vector3.zero;
			}
		}
		int position = GetPosition(index, m_currentIndex, GetChildrenLength());
		float offset = m_cellSize * position;
		Vector3 result = default(Vector3);
		result.x = (((int)m_orientation == 0) ? (center_obj_pos.x + offset) : 0f);
		result.y = ((m_orientation == ScrollListCreator.eOrientation.Vertical) ? (center_obj_pos.y + offset) : 0f);
		return result;
	}

	public void Remove(int idx)
	{
		if (0 <= idx && m_childrenObjectList.Count > idx)
		{
			GameObject gameObject = m_childrenObjectList[idx];
			Object.Destroy(gameObject);
			// Removes the same GameObject from m_childrenObjectList and the item at the same index
			// from m_lCenterItems, so the two lists stay parallel.
			m_childrenObjectList.Remove(gameObject);
			m_lCenterItems.Remove(m_lCenterItems[idx]);
		}
	}

	public void RemoveAll()
	{
		for (int i = m_childrenObjectList.Count - 1; i >= 0; i--)
		{
			Remove(i);
		}
		m_childrenObjectList.Clear();
		m_lCenterItems.Clear();
		m_iCenterItems = null;
		m_currentIndex = 0;
		m_previosIndex = -1;
		m_isAutoPaging = false;
	}

	/// <summary>
	/// Turns an index into a signed cell offset from currentIndex, wrapped so items fall on both
	/// sides. With odd length 5 and current 0, index 4 gives 4, which is outside ±2, so it becomes
	/// -1. With even length 4, index 2 gives -2, because even lengths accept only offsets strictly
	/// inside ±half. Length 2 is never wrapped.
	/// </summary>
	private int GetPosition(int index, int currentIndex, int length)
	{
		bool isOddLength = length % 2 == 1;
		int offset = index - currentIndex;
		int halfLength = length >> 1;
		if (length == 2)
		{
			return offset;
		}
		if (isOddLength)
		{
			if (halfLength >= offset && -halfLength <= offset)
			{
				return offset;
			}
		}
		else if (halfLength > offset && -halfLength < offset)
		{
			return offset;
		}
		if (offset > 0)
		{
			offset -= length;
		}
		else
		{
			offset += length;
		}
		return offset;
	}

	private void OnCenterItemChanged()
	{
		Reposition();
		// Resets the auto-paging timer, so the next page change waits a full duration again.
		m_time = 0f;
		if (m_callback != null)
		{
			m_callback(m_currentIndex);
		}
		if (m_callbackSetPageView != null)
		{
			m_callbackSetPageView(m_currentIndex);
		}
		m_previosIndex = m_currentIndex;
	}

	private void AutoPaging()
	{
		// Once the timer expires, Next is requested every frame until a center change resets
		// m_time.
		if (m_time >= m_duration)
		{
			Next();
		}
		else
		{
			m_time += TimeManager.deltaTime;
		}
	}

	public void Next()
	{
		int nextIndex = m_currentIndex + 1;
		// Wraps from the last child to the first whatever m_isLoop is. Back wraps the other way.
		if (nextIndex == m_childrenObjectList.Count)
		{
			nextIndex = 0;
		}
		CenterOn(m_childrenObjectList[nextIndex].transform);
	}

	public void Back()
	{
		int prevIndex = m_currentIndex - 1;
		if (m_currentIndex == 0)
		{
			prevIndex = m_childrenObjectList.Count - 1;
		}
		CenterOn(m_childrenObjectList[prevIndex].transform);
	}

	public int GetCenterIndex()
	{
		if ((Object)centeredObject == (Object)null)
		{
			return 0;
		}
		return m_currentIndex;
	}

	public ICenterItem[] GetChildItem()
	{
		// Returns a copy of the items. GetChildrenGameObjecets returns the live list.
		return m_lCenterItems.ToArray();
	}

	public List<GameObject> GetChildrenGameObjecets()
	{
		return m_childrenObjectList;
	}

	private void OnChangeCenterCallback(GameObject centeredObject)
	{
		// Centering events are ignored while the children are being built.
		if (!((Object)centeredObject == (Object)null) && m_childrenObjectList.Count != 0 && m_isInitFinish)
		{
			m_currentIndex = m_childrenObjectList.IndexOf(centeredObject);
			if (m_currentIndex != m_previosIndex)
			{
				OnCenterItemChanged();
			}
		}
	}

	public void ChangeSetting(List<ICenterItem.stCenterItem> stList, bool isLoop, bool isAutoPaging, float duration = 5f)
	{
		m_isFirst = true;
		base.enabled = false;
		m_isLoop = isLoop;
		m_isAutoPaging = isAutoPaging;
		m_duration = duration;
		m_currentIndex = 0;
		m_previosIndex = -1;
		m_time = 0f;
		onCenter = OnChangeCenterCallback;
		if (stList != null)
		{
			MenuManager.Instance.StartCoroutine(ChangeChildProc(stList));
		}
		else
		{
			// A null list destroys all children and clears m_iCenterItems.
			RemoveAll();
			m_isInitFinish = true;
		}
		base.enabled = true;
	}

	/// <summary>
	/// Unlike CreateChildProc, the given items are reparented and appended as they are. Nothing is
	/// instantiated, and existing children are not removed.
	/// </summary>
	private IEnumerator ChangeChildProc(List<ICenterItem.stCenterItem> list)
	{
		m_isInitFinish = false;
		for (int i = 0; i < list.Count; i++)
		{
			ICenterItem iCenterItem = list[i].prefab;
			iCenterItem.transform.AttachParent(base.transform);
			m_lCenterItems.Add(iCenterItem);
			m_childrenObjectList.Add(iCenterItem.gameObject);
			ItemInit(i, iCenterItem, list);
		}
		while (!IsChildInitFinish())
		{
			yield return null;
		}
		Reposition();
		m_isInitFinish = true;
	}

	public void SetCurentIndex(int index)
	{
		// A negative index passes this check but is dropped by DelayInit.
		if (m_childrenObjectList.Count > index && m_currentIndex != index)
		{
			GoToIndex(index);
		}
	}
}
