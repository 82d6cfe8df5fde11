/*
 * Base for one row of a scroll list. Init binds the index and the data, and Init2 wraps it for
 * callers outside the list creator, raising an init-done flag afterwards. Size queries fall back
 * from an explicitly set size to the row widget's size. The entry animation hooks return false
 * here, so rows without an animation count as not playing.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// スクロールリスト（ScrollListCreator）の1行の基底クラス
/// </summary>
public class BaseListItemContainer : MonoBehaviour
{
	/// <summary>タップ時・長押し時の通知</summary>
	protected System.Action<object> tapFunc = null;
	protected System.Action<object> longTapFunc = null;

	/// <summary>登場アニメーションの準備をするか</summary>
	protected bool m_isSetupAnim = false;
	/// <summary>初期化が終わったか</summary>
	protected bool m_isInitEnd = false;

	/// <summary>リスト内の番号</summary>
	protected int index = 0;
	/// <summary>表示するデータ</summary>
	protected object m_param = null;

	/// <summary>並べるときの大きさ（0ならGetPanelの大きさ）</summary>
	protected Vector2 collSize = Vector2.zero;

	/// <summary>
	/// 表示するデータで初期化する（ScrollListCreatorがコルーチンで呼ぶ）
	/// </summary>
	public virtual IEnumerator Init(int index, object param, bool reinit = false)
	{
		this.index = index;
		m_param = param;
		yield break;
	}

	/// <summary>
	/// ScrollListCreatorを通さずに初期化する
	/// </summary>
	public IEnumerator Init2(int index, object param, bool reinit, bool isSetupAnim)
	{
		m_isSetupAnim = isSetupAnim;
		m_isInitEnd = false;
		// Init runs as a nested coroutine, so m_isInitEnd turns true only after every wait in an
		// overriding Init has finished.
		yield return StartCoroutine(Init(index, param, reinit));
		m_isInitEnd = true;
	}

	public void SetTapAction(System.Action<object> tap, System.Action<object> longTap)
	{
		tapFunc = tap;
		longTapFunc = longTap;
	}

	public void SetSetupAnim(bool isSetupAnim)
	{
		m_isSetupAnim = isSetupAnim;
	}

	public void SetInitEnd(bool isInitEnd)
	{
		m_isInitEnd = isInitEnd;
	}

	/// <summary>子のアイテムをデータの無い状態に戻す</summary>
	public virtual void ChildInitDefalt()
	{
		// Resets every grid item under the row, inactive ones included.
		foreach (BaseGridItem item in GetComponentsInChildren<BaseGridItem>(true))
		{
			item.InitDefault();
		}
	}

	/// <summary>表示の有効・無効（スクロール範囲外で切る）</summary>
	public virtual void SetActive(bool isActive)
	{
		// Toggles only the direct children; the row object itself stays active.
		foreach (Transform child in transform)
		{
			child.gameObject.SetActive(isActive);
		}
	}

	/// <summary>行の大きさを持つウィジェット</summary>
	public virtual UIWidget GetPanel()
	{
		return GetComponent<UIWidget>();
	}

	/// <summary>並べるときの大きさ</summary>
	public Vector2 GetCollSize()
	{
		// Vector2.zero means no size was set. For example, with no set size and a 200×80 widget
		// this returns (200, 80), and with no widget it returns zero. Setting the size to exactly
		// zero also falls back to the widget.
		if (collSize == Vector2.zero)
		{
			UIWidget panel = GetPanel();
			return (panel == null) ? Vector2.zero : new Vector2(panel.width, panel.height);
		}
		return collSize;
	}

	public void SetCollSize(Vector2 size)
	{
		collSize = size;
	}

	public int GetPanelHeight()
	{
		UIWidget panel = GetPanel();
		return (panel == null) ? 0 : panel.height;
	}

	public void SetPanelHeight(int height)
	{
		UIWidget panel = GetPanel();
		if (panel != null)
		{
			panel.height = height;
		}
	}

	/// <summary>
	/// 登場アニメーションを再生する。再生しない場合はfalse
	/// </summary>
	public virtual bool PlayAnim(float delay)
	{
		return false;
	}

	public virtual bool IsAnimPlaying()
	{
		return false;
	}
}
