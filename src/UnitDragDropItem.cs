////////////////////////////////////////////////////////////////////////////////
/// @file UnitDragDropItem.cs
///	@brief ユニットドラップ用の処理.
////////////////////////////////////////////////////////////////////////////////
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///	ユニットドラップ用の処理.
/// </summary>
public class UnitDragDropItem : UIDragDropItem
{
	/// <summary>
	/// The original icon.
	/// </summary>
	public static GameObject  originalIcon;

	[SerializeField] GameObject m_receiver;
	/// <summary>
	/// The name of the function.
	/// </summary>
	[SerializeField] string m_funcName;

	/// <summary>
	/// Raises the drag drop release event.
	/// </summary>
	/// <param name="surface">Surface.</param>
	protected override void OnDragDropRelease( GameObject surface )
	{
		// ドロップ先に部隊スロットのオブジェクトであるか
		if ( surface != null )
		{
			//////比較して、当たっていればの変更
			UnitPartyWallUnit dropTarget1 = surface.GetComponent<UnitPartyWallUnit>();
			// Only party wall or bullet slots count as drop targets. Any other surface, or none,
			// re-enables the original icon that drag start dimmed.
			UnitPartyBulletUnit dropTarget2 = surface.GetComponent<UnitPartyBulletUnit>();

			if ( dropTarget1 != null || dropTarget2 != null )
			{
				// アイコン拡張部分を取得
				UnitListGridItem iconListGridItem = GetComponent<UnitListGridItem>();
				if( iconListGridItem == null ){
					iconListGridItem.m_icon.color = new Color(1.0f, 1.0f, 1.0f);
					originalIcon.GetComponent< UnitListGridItem >().SetEnableIcon( true );
				} else {
					// 既にそのリストにセットされているオブジェクトを灰色表示
					iconListGridItem.m_icon.color = new Color(0.5f, 0.5f, 0.5f);
				}
				runFunc(false);
				// 多少の待ち時間（速すぎるとドラッグドロップが完成しないバグの関係上）
				StartCoroutine(DestroyProc());
			} else {
				//部隊リスト以外の場合は、ドロップ前の場所に戻す。
				GetComponent< UnitListGridItem >().m_icon.color = new Color(1.0f, 1.0f, 1.0f);
				originalIcon.GetComponent< UnitListGridItem >().SetEnableIcon( true );
				runFunc(false);
				// 多少の待ち時間（速すぎるとドラッグドロップが完成しないバグの関係上）
				StartCoroutine(DestroyProc());
			}
		} else {
			//部隊リスト以外の場合は、ドロップ前の場所に戻す。
			GetComponent< UnitListGridItem >().m_icon.color = new Color(1.0f, 1.0f, 1.0f);
			originalIcon.GetComponent< UnitListGridItem >().SetEnableIcon( true );
			runFunc(false);
			// 多少の待ち時間（速すぎるとドラッグドロップが完成しないバグの関係上）
			StartCoroutine(DestroyProc());
		}
		base.OnDragDropRelease(surface);
	}

	/// <summary>
	/// Dests the proc.
	/// </summary>
	/// <returns>The proc.</returns>
	private IEnumerator DestroyProc()
	{
		// The first step runs inside StartCoroutine, so base.OnDragDropRelease still runs before
		// this object is destroyed one frame later.
		yield return null;
		NGUITools.Destroy(gameObject);
	}

	/// <summary>
	/// Raises the press event.
	/// </summary>
	/// <param name="press">If set to <c>true</c> press.</param>
	private void OnPress( bool press )
	{
		base.OnPress( press );
		if( press ) {
			//どのアイコンに触れたのかを記録。
			originalIcon = UICamera.currentTouch.current;
		}
	}

	/// <summary>
	/// Raises the drag drop start event.
	/// </summary>
	protected override void OnDragDropStart()
	{
		// ルートが変更。
		transform.parent = transform.parent.parent.parent.parent;
		// ドラッグ時の色を変更
		originalIcon.GetComponent<UnitListGridItem>().SetEnableIcon( false );
		// Depth 10 draws the dragged sprite over widgets of lower depth.
		GetComponent<UISprite>().depth = 10;
		
		// The dragged object loses its "level" child.
		Transform level = UICamera.currentTouch.dragged.transform.FindChild( "level" );
		if( level != null )
		{
			GameObject.Destroy( level.gameObject as GameObject );
		}
		runFunc(true);
		base.OnDragDropStart();
	}

	/// <summary>
	/// Sets the eanble.
	/// </summary>
	/// <param name="val">If set to <c>true</c> flg.</param>
	public void SetEanble(bool val) {
		// A BoxCollider is required. Disabling stops both touches and dragging.
		GetComponent<BoxCollider>().enabled = val;
		enabled = val;
	}

	/// <summary>
	/// ドラッグ開始か、解除された時の処理
	/// </summary>
	/// <param name="val">true = ドラッグ開始　false = ドラッグ解除</param>
	public void runFunc( bool val )
	{
		if( m_receiver == null )
		{
			return;
		}
		// m_funcName gets true on drag start and false on release. Nothing is sent without a
		// receiver.
		m_receiver.SendMessage( m_funcName , val );
	}
}
