/*
 * Base for popups that MenuManager shows by code. Show stores the code and activates the object,
 * and Close marks it as closing and destroys it. SetDepth places the popup's panels in a depth
 * band chosen by kind and stacking index.
 */
using UnityEngine;

/// <summary>
/// ポップアップの基底クラス
/// MenuManagerが番号（code）を振って表示・管理する
/// </summary>
public class BasePopup : MonoBehaviour
{
	/// <summary>ポップアップの種類（表示の深さの帯が変わる）</summary>
	public enum ePopupKind
	{
		Normal = 0,		// 通常のダイアログ
		Popup,			// ダイアログの上に出すもの
	}

	/// <summary>種類ごとの深さの開始値と、1枚ごとの幅</summary>
	private const int DEPTH_BASE_NORMAL = 1000;
	/// <summary>
	/// Popups start at 3000, above normal dialogs starting at 1000. Each stacking index reserves 20
	/// depths for that popup's panels.
	/// </summary>
	private const int DEPTH_BASE_POPUP = 3000;
	private const int DEPTH_STEP = 20;

	/// <summary>MenuManagerが振った番号</summary>
	public int code = 0;

	/// <summary>中のスクロール等のパネル（ダイアログの深さより上に置く）</summary>
	[SerializeField]
	protected UIPanel[] childPanel = null;

	/// <summary>SetDepthで決まったダイアログの深さ</summary>
	public int Depth { get; protected set; }

	/// <summary>閉じる途中か</summary>
	protected bool closeFlg = false;
	/// <summary>開閉アニメーション中か・終わったか</summary>
	protected bool AnimationRunning = false;
	public bool AnimationFinish = false;
	/// <summary>アニメーションの経過時間と長さ</summary>
	protected float time = 0.0f;
	protected float duration = 0.2f;

	/// <summary>表示中（閉じる途中でない）か</summary>
	public bool IsOpen
	{
		// Destroy takes effect only at the end of the frame, so activeSelf can still be true after
		// Close. closeFlg makes IsOpen false right away.
		get { return gameObject.activeSelf && !closeFlg; }
	}

	/// <summary>表示する</summary>
	public virtual void Show(int code)
	{
		this.code = code;
		closeFlg = false;
		gameObject.SetActive(true);
	}

	/// <summary>閉じる</summary>
	public virtual void Close()
	{
		closeFlg = true;
		Destroy(gameObject);
	}

	/// <summary>
	/// 表示順（何枚目か）からパネルの深さを設定し、使った最後の深さを返す
	/// </summary>
	public virtual int SetDepth(int index, ePopupKind kind = ePopupKind.Normal)
	{
		// For example, a Normal popup at index 2 gets 1000 + 2 × 20 = 1040. With three panels they
		// get 1040, 1041 and 1042, and 1042 is returned.
		int depth = ((kind == ePopupKind.Popup) ? DEPTH_BASE_POPUP : DEPTH_BASE_NORMAL) + index * DEPTH_STEP;
		Depth = depth;
		UIPanel[] panels = GetComponentsInChildren<UIPanel>(true);
		for (int i = 0; i < panels.Length; ++i)
		{
			panels[i].depth = depth + i;
		}
		// Mathf.Max keeps the return value at the base depth when no panel is found.
		return depth + Mathf.Max(0, panels.Length - 1);
	}
}
