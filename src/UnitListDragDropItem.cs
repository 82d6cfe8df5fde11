/*
 * Runs NGUI drag and drop for unit list icons, with the state shared through static fields, so
 * only one drag is tracked at once. A press records the touched object's grid item as the
 * original. Drag start moves the dragged object under a scene panel, resets its scale, hides the
 * original and records the dragged object's item as the clone. Release shows the original again,
 * passes it the drop surface and clears the clone. A coroutine can switch dragging off for a set
 * time.
 */
using System.Collections;

using UnityEngine;

public class UnitListDragDropItem : UIDragDropItem
{
    /// <summary>
	/// ドラッグ＆ドロップ準備完了状態にするまでの長押し時間
	/// </summary>
	public float m_pressAndHoldDelay = 0.2f;
	/// <summary>
	/// ドラッグ開始際に保持したオリジナル側のアイテム
	/// </summary>
	static UnitListGridItem		s_OriginalIcon = null;
	/// <summary>
	/// ドラッグ開始時に生成したドラッグ用のアイテム
	/// </summary>
	static UnitListGridItem		s_CloneIcon = null;

	private void Awake()
	{
		// Copies the inspector value into the base class hold delay in Awake, so it is in place
		// before the first press.
		pressAndHoldDelay = m_pressAndHoldDelay;
	}

	/// <summary>
	/// ドラッグ開始時に保持したオリジナル側のアイテム取得
	/// </summary>
	public static UnitListGridItem GetOriginalIcon()
	{
		return s_OriginalIcon;
	}
	/// <summary>
	/// ドラッグ開始時に保持したオリジナル側のアイテム参照をnullにする
	/// </summary>
	public static void SetOriginalIconNull()
	{
		s_OriginalIcon = null;
	}
	/// <summary>
	/// ドラッグ用の隣に生成されたクローンアイテム取得
	/// </summary>
	public static UnitListGridItem GetCloneIcon()
	{
		return s_CloneIcon;
	}
	/// <summary>
	/// ドラッグ用のクローンアイテム参照をnullにする
	/// </summary>
	static void SetCloneIconNull()
	{
		s_CloneIcon = null;
	}
	
	/// <summary>
	/// アイテムタップ時処理
	/// </summary>
	private void OnPress(bool press)
	{
		base.OnPress( press );
		if ( press )
		{
			// オリジナル側のアイテム保持
			s_OriginalIcon = UICamera.currentTouch.current.GetComponent<UnitListGridItem>();
		}
	}
	
	/// <summary>
	/// ドラッグ＆ドロップ終了時
	/// </summary>
	protected override void OnDragDropRelease( GameObject surface )
	{
		base.OnDragDropRelease( surface );
		
		// オリジナルアイコンの描画を有効にする
		if ( null != s_OriginalIcon ) {
			s_OriginalIcon.SetEnableIcon( true );
			s_OriginalIcon.OnDragDropRelease( surface );
		}
		// ドラッグ用クローンアイテム参照クリア
		s_CloneIcon = null;
	}
	
	/// <summary>
	/// ドラッグ＆ドロップ開始時
	/// </summary>
	protected override void OnDragDropStart()
	{
		base.OnDragDropStart();
		
		// 親の変更
		transform.parent = GetParent();
		// スケールの初期化
		ClassExtension.SetScale( transform, Vector3.one );
		
		// オリジナルアイコンの描画を無効にする
		if ( null != s_OriginalIcon ) {
			s_OriginalIcon.SetEnableIcon( false );

			s_OriginalIcon.OnDragDropStart();
		}
		// ドラッグ用クローンアイテム参照格納
		s_CloneIcon = GetComponent<UnitListGridItem>();
	}
		
	/// <summary>
	/// 自身の親のトランスフォーム取得
	/// </summary>
	/// <returns>The parent.</returns>
	private Transform GetParent()
	{
		// Looks for MainCamera/Anchor/BasePanel; if the camera, Anchor or BasePanel is missing, it
		// falls back to the nearest UIRoot above the current parent.
		if( SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.m_MainCamera == null )
		{
			return NGUITools.FindInParents<UIRoot>( transform.parent ).transform;
		}

		Transform anchor = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.m_MainCamera.transform.FindChild( "Anchor" );
		if( anchor == null )
		{
			return NGUITools.FindInParents<UIRoot>( transform.parent ).transform;
		}
		anchor = anchor.transform.FindChild( "BasePanel" );
		if( anchor == null )
		{
			return NGUITools.FindInParents<UIRoot>( transform.parent ).transform;
		}
		return anchor.transform;
	}

	/// <summary>
	/// ドラッグ＆ドロップ有効状態のディレイ
	/// </summary>
	/// <param name="time"></param>
	public void OnStartDragDisableProc(float time)
	{
		// The coroutine runs on the MenuManager instance rather than on this component.
		SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(OnDragDisableProc(time));
	}
	
	/// <summary>
	/// ドラッグ＆ドロップ有効状態のディレイしているコルーチン
	/// </summary>
	/// <param name="time"></param>
	private IEnumerator OnDragDisableProc(float time)
	{
		// Saves the old state so it is restored, not forced to true; an item that was already
		// disabled is still disabled after the wait.
		bool tmp = enabled;
		enabled = false;
		yield return new WaitForSeconds(time);
		enabled = tmp;
	}
}
