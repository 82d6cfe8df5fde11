/*
 * Base for one cell in a scroll list row. Init binds a data object and shows the cell, InitDefault
 * clears the data and hides it, and taps pass the cell itself to the callbacks set on it.
 * Per-frame work goes in OnUpdate, which the shared Update calls.
 */
using UnityEngine;

/// <summary>
/// スクロールリストの1行（コンテナ）に並ぶアイテムの基底クラス
/// </summary>
public class BaseGridItem : MonoBehaviour
{
	/// <summary>タップ時・長押し時の通知（引数は自身）</summary>
	protected System.Action<object> tapFunc = null;
	/// <summary>
	/// Both callbacks receive the item itself, so handlers read its data through GetParameter.
	/// </summary>
	protected System.Action<object> longTapFunc = null;

	/// <summary>親コンテナのリスト内の番号</summary>
	private int m_parentContainerIndex = 0;

	/// <summary>表示中のデータ</summary>
	private object m_param = null;

	/// <summary>追加パラメータ</summary>
	protected System.Collections.Generic.Dictionary<int, object> m_exParameter = new System.Collections.Generic.Dictionary<int, object>();

	/// <summary>アイコンの画像（無効時は暗くする）</summary>
	[SerializeField]
	public UISprite m_icon = null;

	/// <summary>NEWマーク</summary>
	[SerializeField]
	protected GameObject m_newMark = null;

	/// <summary>新規入手か（SetNew で NEWマークに反映）</summary>
	protected bool m_isNew = false;

	/// <summary>
	/// Update only forwards. A subclass that declares its own Update would hide this one, so
	/// per-frame work should override OnUpdate instead.
	/// </summary>
	protected void Update()
	{
		OnUpdate();
	}

	/// <summary>毎フレームの更新</summary>
	protected virtual void OnUpdate()
	{
	}

	public void SetTapAction(System.Action<object> tap, System.Action<object> longTap)
	{
		tapFunc = tap;
		longTapFunc = longTap;
	}

	/// <summary>m_isNew を NEWマークの表示に反映する</summary>
	protected void SetNew()
	{
		if (m_newMark != null)
		{
			m_newMark.SetActive(m_isNew);
		}
	}

	public void SetParentContainerIndex(int index)
	{
		m_parentContainerIndex = index;
	}

	public int GetParentContainerIndex()
	{
		return m_parentContainerIndex;
	}

	/// <summary>
	/// 表示するデータで初期化する
	/// </summary>
	/// <param name="index">コンテナ内の番号</param>
	/// <param name="param">表示するデータ</param>
	/// <param name="reinit">再初期化か</param>
	public virtual void Init(int index, object param, bool reinit = false)
	{
		// Activating here makes a cell hidden by InitDefault reappear once data is bound.
		// Overrides keep that only if they call the base method.
		m_param = param;
		gameObject.SetActive(true);
	}

	/// <summary>データの無い状態に戻す</summary>
	public virtual void InitDefault()
	{
		m_param = null;
		gameObject.SetActive(false);
	}

	public virtual void OnTapItem()
	{
		if (tapFunc != null)
		{
			tapFunc(this);
		}
	}

	public virtual void OnLongTapItem()
	{
		if (longTapFunc != null)
		{
			longTapFunc(this);
		}
	}

	/// <summary>表示中のデータ</summary>
	public virtual object GetParameter()
	{
		return m_param;
	}

	/// <summary>追加パラメータを設定する</summary>
	public virtual void SetExParameter(int num, object data)
	{
		// Assigning by key overwrites any earlier value stored under the same number instead of
		// throwing.
		m_exParameter[num] = data;
	}

	/// <summary>アイコンのタップ判定の有効・無効</summary>
	public virtual void SetEnableIcon(bool flg)
	{
		// Toggles every collider under the item, inactive ones included, not only the icon's.
		foreach (Collider col in GetComponentsInChildren<Collider>(true))
		{
			col.enabled = flg;
		}
	}

	/// <summary>アイコン</summary>
	public virtual LoadIcon GetLoadIcon()
	{
		return GetComponentInChildren<LoadIcon>(true);
	}
}
