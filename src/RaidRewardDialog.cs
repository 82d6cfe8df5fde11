/*
 * Shows a received raid reward as an icon built from the present code, ID and slot, and can play a
 * 2D effect under the animation root. On close it runs a close callback before closing the popup.
 * All inputs come from a Hashtable in exParam, and OnSetup from the plane dialog base runs last
 * with the same param.
 */
using UnityEngine;
using System;
using System.Collections;

// レイド報酬ダイアログ
public class RaidRewardDialog : PlaneDialog
{
	[SerializeField]
	private	DecorationUI	m_decWindow		= null;							// ウインドウ
	
	[SerializeField]
	private	LoadIcon		m_Thumbnail		= null;
	[SerializeField]
	private GameObject		m_rootAnimation	= null;
	
	/// <summary>
	/// Int present code, passed with the present ID and slot to build the thumbnail.
	/// </summary>
	private	int				m_nPresentCd;									// プレゼントの種類絵表す文字列
	
	// 処理が終わる前に呼び出したい処理
	private	Action			m_Callback;
	
	// 閉じた時に呼び出したい処理
	private	Action			m_CloseCallback;
	
	public override void Init( BaseDialog.stDialogEntity param )
	{
		System.Collections.Hashtable ht			= param.exParam as System.Collections.Hashtable;
		m_Callback			= ht[ "PreFinishCallback" ] as Action;
		m_CloseCallback		= ht[ "CloseCallback" ] as Action;
		
		// The effect is optional. Its number is unboxed as int and cast to the effect code, and
		// its completion handler does nothing.
		if( ht.ContainsKey( "EffectNumber" ) ) {
				EffectManager.e2DEffectCode	num = (EffectManager.e2DEffectCode)(int)ht[ "EffectNumber" ];
				SingletonMonoBehaviour<EffectManager>.Instance.UIEffectStart
				(
					m_rootAnimation,
					num,
					new Vector3( 0 , 0, 0 ),
					()=> { 
						
					},
					true
				);
			}
		
		// サムネイル生成
		m_nPresentCd	= (int)ht[ "PresentCd" ];
		// PresentId must be a boxed long and SlotCd a boxed int; other boxed types make these
		// casts throw.
		long	lPresentId		= (long)ht[ "PresentId" ];
		int		slotCd			= (int)ht[ "SlotCd" ];
		m_Thumbnail.SetIconSprite( m_nPresentCd, lPresentId, slotCd );
		m_Thumbnail.gameObject.SetActive( true );

		OnSetup (param);
	}
	
	// 閉じる
	public void OnClickClose()
	{
		OokamiSoundManager.PlaySeCancel();
		
		if (m_CloseCallback != null)
			m_CloseCallback ();
		
		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup( code );
	}
	
}
