/*
 * Shows one page of stamp buttons in a centered list. Init takes the InitData built by a setup
 * component, gives each stamp a button with its atlas and sprite, and hides the remaining buttons.
 * Each OnClickN handler passes the chosen stamp's sprite ID to the stored callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildChatCenterItem : ICenterItem
{
	public class InitData
	{
		public InitData( int index , List<MasterStamp.StampData> stamp_list , System.Action<uint> callback )
		{
			m_Index = index;
			m_StampList = stamp_list;
			m_Callback = callback;
		}
		public int m_Index { get ; private set; }
		public List<MasterStamp.StampData> m_StampList { get ; private set; }
		public System.Action<uint> m_Callback { get ; private set; }
	}

	#region コンポーネント
	[SerializeField]
	UIButton[] m_Button = new UIButton[CONST_STAMP_NUM];
	[SerializeField]
	UISprite[] m_Sprite = new UISprite[CONST_STAMP_NUM];
	#endregion

	#region 定数
	#endregion

	#region クラス変数
	/// <summary>
	/// Sizes the default button and sprite arrays. Slots are indexed by list position, so a page's
	/// stamp list must not be longer than the arrays.
	/// </summary>
	const int CONST_STAMP_NUM = 8;
	List<MasterStamp.StampData> m_StampList = null;
	System.Action<uint> m_Callback = null;
	#endregion



	#region 初期化
	protected override IEnumerator Init( int index , object obj )
	{
		InitData item = (InitData)obj;

		m_Callback = item.m_Callback;
		m_StampList = item.m_StampList;

		// Button i shows stamp i, so the list order is the on-screen order.
		for( var i=0; i<m_StampList.Count; ++i )
		{
			var stamp = m_StampList[i];
			m_Sprite[i].atlas = ResourceAtlas.GetAtlas( stamp.resourceKey );
			m_Button[i].normalSprite = stamp.sprite_name;
			m_Button[i].gameObject.SetActive( true );
		}
		// Slots past the last stamp are deactivated, so unused buttons show nothing.
		for( var i=m_StampList.Count; i<GuildDataManager.CONST_STAMP_SPACE_NUM; ++i )
		{
			m_Button[i].gameObject.SetActive( false );
		}

		yield return null;
	}
	#endregion

	#region 更新
	void OnClickStamp( int no )
	{
		OokamiSoundManager.PlaySeOk();
		if( m_Callback != null )
		{
			// no must be below m_StampList.Count, which holds as long as only the activated
			// buttons call their handlers.
			m_Callback( m_StampList[no].GetSpriteId() );
		}
	}

	public void OnClick0()
	{
		OnClickStamp( 0 );
	}
	public void OnClick1()
	{
		OnClickStamp( 1 );
	}
	public void OnClick2()
	{
		OnClickStamp( 2 );
	}
	public void OnClick3()
	{
		OnClickStamp( 3 );
	}
	public void OnClick4()
	{
		OnClickStamp( 4 );
	}
	public void OnClick5()
	{
		OnClickStamp( 5 );
	}
	public void OnClick6()
	{
		OnClickStamp( 6 );
	}
	public void OnClick7()
	{
		OnClickStamp( 7 );
	}
	#endregion
}
