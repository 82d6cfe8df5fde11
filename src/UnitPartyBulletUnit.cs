/*
 * One support-unit slot in party editing, wrapping the IconListGridItem on the same object.
 * InitDragDropFunc wires drag-and-drop and long tap into it, Init hands it the unit, and SetActive
 * switches input on or off.
 */
using UnityEngine;
using System;

/// <summary>
/// 部隊編成の支援ユニット（弾）一枠。同じオブジェクトの IconListGridItem がアイコンとドロップを受け持ち、
/// ドロップ時の判定と入れ替えは ShotWidgets 側のコールバックが行う。
/// </summary>
[RequireComponent(typeof(IconListGridItem))]
public class UnitPartyBulletUnit : MonoBehaviour
{
	[SerializeField] private BoxCollider m_col;

	/// <summary>【編集】支援ユニットユーザー情報</summary>
	public UserUnitListData m_param;
	public int m_index;

	private Func<int, int, int> m_funcSetChecker;
	private Action<UnitPartyBulletUnit> m_funcSetListener;
	private Action<UnitPartyBulletUnit, UnitPartyBulletUnit> m_funcReplaceListener;

	/// <summary>
	/// Fetched with GetComponent on every access. RequireComponent keeps the component present.
	/// </summary>
	private IconListGridItem m_unitGridItem
	{
		get { return GetComponent<IconListGridItem>(); }
	}

	/// <summary>
	/// The grid item receives this slot's m_index together with the player's UserMaxShot, and
	/// OnLongTap as its long-tap handler.
	/// </summary>
	public void InitDragDropFunc(Action<IconListGridItem, UnitListGridItem, UnitListGridItem> onDrop, Action onDragDropStart, Action<GameObject> onDragDropRelease)
	{
		// 解放済みの支援枠数より後ろはロック表示
		m_unitGridItem.Init(m_index, SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserMaxShot, onDrop, onDragDropStart, onDragDropRelease, null, OnLongTap);
	}

	public void Init(UserUnitListData data)
	{
		m_param = data;
		m_unitGridItem.OnSetup(data);
	}

	public IconListGridItem GetGridItem()
	{
		return m_unitGridItem;
	}

	public void SetActive(bool val)
	{
		// Disables the collider and the grid item component but leaves the object visible.
		m_col.enabled = val;
		m_unitGridItem.enabled = val;
	}

	public void SetFunc(Func<int, int, int> SetChecker, Action<UnitPartyBulletUnit> SetListener, Action<UnitPartyBulletUnit, UnitPartyBulletUnit> ReplaceListener)
	{
		m_funcSetChecker = SetChecker;
		m_funcSetListener = SetListener;
		m_funcReplaceListener = ReplaceListener;
	}

	/// <summary>
	/// Requires the current menu to be a UnitPartyEditMenu and obj to be a UnitListGridItem. Either
	/// cast throws otherwise.
	/// </summary>
	private void OnLongTap(object obj)
	{
		// 部隊編成画面からのみ使われる
		var currentMenu = SceneManager.Instance.m_CurrentScene.GetCurrentMenu();
		((UnitPartyEditMenu)(object)currentMenu).TransitionUnitDetailMenu((UnitListGridItem)obj);
	}
}
