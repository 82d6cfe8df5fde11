/*
 * Shows one page of recently used stamps, with room for fifteen buttons. Init gives each stamp a
 * button with its atlas and sprite and hides the rest. OnClick0 to OnClick14 pass the chosen
 * stamp's sprite ID to the callback from InitData.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildChatStampHistoryCenterItem : ICenterItem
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
	/// Sizes the default button and sprite arrays. The OnClickN handlers cover indices 0 to 14 to
	/// match.
	/// </summary>
	const int CONST_STAMP_NUM = 15;
	List<MasterStamp.StampData> m_StampList = null;
	System.Action<uint> m_Callback = null;
	#endregion



	#region 初期化
	protected override IEnumerator Init( int index , object obj )
	{
		InitData item = (InitData)obj;

		m_Callback = item.m_Callback;
		m_StampList = item.m_StampList;

		// Button i shows stamp i, so the history order built by the setup component is the
		// on-screen order.
		for( var i=0; i<m_StampList.Count; ++i )
		{
			var stamp = m_StampList[i];
			m_Sprite[i].atlas = ResourceAtlas.GetAtlas( stamp.resourceKey );
			m_Button[i].normalSprite = stamp.sprite_name;
			m_Button[i].gameObject.SetActive( true );
		}
		// Remaining slots up to the history capacity are deactivated, so only used stamps appear.
		for( var i=m_StampList.Count; i<GuildDataManager.CONST_STAMPHISTORY_SPACE_NUM; ++i )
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
			// Sends the sprite ID, the same ID that GuildChatSetupStampHistoryComponent compares
			// history keys against.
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
	public void OnClick8()
	{
		OnClickStamp( 8 );
	}
	public void OnClick9()
	{
		OnClickStamp( 9 );
	}
	public void OnClick10()
	{
		OnClickStamp( 10 );
	}
	public void OnClick11()
	{
		OnClickStamp( 11 );
	}
	public void OnClick12()
	{
		OnClickStamp( 12 );
	}
	public void OnClick13()
	{
		OnClickStamp( 13 );
	}
	public void OnClick14()
	{
		OnClickStamp( 14 );
	}
	#endregion
}
