/*
 * Base class for raid damage-list dialogs. It builds a scrolling list of damage entries from the
 * boss info that a subclass supplies, and restores the scroll bar position once the list is built.
 * Taps are reported by handing the dialog itself to a user callback. Subclasses must set
 * m_BossInfo and m_nIndex before calling Init here. SetDepth also lifts the list panel one depth
 * above the dialog once the list creator has finished.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

// レイドダメージリストダイアログ親クラス
public class RaidDefeatBaseDialog : SubDialog
{
	[SerializeField]
	protected	BaseListItemContainer	m_ContainerPrefab	= null ;		// ゲスト一覧
	[SerializeField]
	protected	ScrollListCreator		m_creator			= null;
	[SerializeField]
	protected	UIScrollView			m_ScrollView		= null;
	[SerializeField]
	protected	UIPanel					m_ScrollViewPanel	= null;
	[SerializeField]
	protected	UIScrollBar				m_ScrollBar			= null;

	protected	int						m_nIndex;									// このダイアログの識別ID.複数有る時の識別用

	// 引数一部変わった形のコールバックに対応できるように
	private Action<object>				m_UserCallback;
	
	// タップしたイベント
	private BaseGridItem				m_tapItem;
	
	// いつも使う情報
	protected	RaidBossInfo			m_BossInfo;
	protected	bool					m_isGetRewardAfter;

	/// <summary>
	/// Passed by reference to MenuManager.CreateList on each list build.
	/// </summary>
	private bool						m_isInit	= true;
	
	// スクロールバー位置設定
	public override void Init( BaseDialog.stDialogEntity param )
	{
		// exParam must be a Hashtable holding a boxed float under ScrollBarPoint; the cast throws
		// otherwise.
		System.Collections.Hashtable ht = param.exParam as System.Collections.Hashtable;
		float barPoint		= (float)ht[ "ScrollBarPoint" ];
		m_UserCallback		= ht[ "UserCallback" ] as Action<object>;
		
		// The saved bar position is applied in the creator's init-finish callback, that is, only
		// after the list has been built.
		m_creator.SetInitFinishCallback(
			() => {
				m_ScrollBar.value = barPoint;
			}
		);
		m_creator.SetSetupAnim( false, true );
		
		OnCreateList(m_BossInfo.m_RaidDamageList);
	}
	
	// リスト生成
	public void OnCreateList( List<RaidDamageList> damage_list ){
		// Updates the boss info with the new list first, then rebuilds the list with OnClickUser
		// as the tap handler.
		m_BossInfo.RaidDamageListUpdate( damage_list );
		
		MenuManager.CreateList<RaidDamageList>( m_creator, m_ContainerPrefab, ref m_isInit, damage_list, 1, OnClickUser);
	}
	
	//スクロールバー位置取得
	public float GetBarPoint(){
		return m_ScrollBar.value;
	}

	// ダイアログの識別ＩＤ取得
	public int GetIndex()
	{
		return m_nIndex;
	}
	
	// ScrollListCreator取得
	public ScrollListCreator GetCreator()
	{
		return m_creator;
	}
	
	public BaseGridItem GetBaseGridItem(){
		return m_tapItem;
	}
	
	// レイドボス情報取得
	public RaidBossInfo GetRaidBossInfo()
	{
		return m_BossInfo;
	}
	
	// 既に報酬をもらっているか
	public bool IsGetRewardAfter()
	{
		return m_isGetRewardAfter;
	}
	
	// カラム押下
	public void OnClickUser( object param ){
		OokamiSoundManager.PlaySeOk();
		
		// Stores the tapped item before the callback runs, so the receiver, which is given this
		// dialog, can read it through GetBaseGridItem.
		m_tapItem = param as BaseGridItem;
		
		// コールバックに自身の参照を入れたい
		if( m_UserCallback != null ) {
			m_UserCallback( this );
		}
	}
	
	// 閉じる
	public void OnClickClose(){
		OokamiSoundManager.PlaySeCancel();
		
		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup( code );
	}
	
	public override int SetDepth( int index, BasePopup.ePopupKind kind = BasePopup.ePopupKind.Normal )
	{
		int setDepth = base.SetDepth( index, kind );
		
		// The coroutine runs on the MenuManager instance, not on this dialog, and receives the
		// base depth plus one. For example, a base depth of 10 gives the list panel 11.
		SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine( OnSetupDepth( setDepth + 1 ) );
		return setDepth;
	}
	
	private IEnumerator OnSetupDepth( int depth )
	{
		// Waits frame by frame until the creator has built its list, then repositions it.
		while( m_creator.initFinish == false )
		{
			yield return null;
		}
		
		m_creator.Reposition();
		m_creator.GetScrollView().UpdatePosition();
		
		if( m_ScrollView.enabled )
		{
			// Sets a soft clip edge of 10 on Y, but only while the scroll view is enabled.
			m_ScrollViewPanel.clipSoftness = new Vector2( 0, 10 );
		}
		
		m_ScrollViewPanel.depth = depth;
		
		yield return null;
	}
}
