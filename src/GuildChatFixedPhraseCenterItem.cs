/*
 * Shows one page of fixed-phrase buttons. Init applies the panel depth passed in by the setup
 * component, writes each phrase's message onto a button and hides unused buttons. The OnClickN
 * handlers forward the chosen phrase's master ID to the callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildChatFixedPhraseCenterItem : ICenterItem
{
	public class InitData
	{
		/// <summary>
		/// depth becomes the UIPanel depth for this page. The setup component passes its parent's
		/// depth plus one, so the page draws above the parent.
		/// </summary>
		public InitData( int depth , List<MasterBattleFixedPhrase.Data> fixed_phrase_list , System.Action<uint> callback )
		{
            m_nDepth = depth;
			m_Callback = callback;
			m_lFixedPhrase = fixed_phrase_list;
		}
		public int m_nDepth { get ; private set; }
		public List<MasterBattleFixedPhrase.Data> m_lFixedPhrase { get ; private set; }	// 定型文リスト
		public System.Action<uint> m_Callback { get ; private set; }
	}

	#region コンポーネント
	[SerializeField]
	private UIPanel		m_uiPanel;
	[SerializeField]
	private UILabel[]	m_lblText	= new UILabel[CONST_ITEM_MAX];		// 定型文ボタンテキスト
	[SerializeField]
	private UIButton[]	m_Button	= new UIButton[CONST_ITEM_MAX];		// 定型文ボタンテキストの部分ボタン部分
	#endregion

	#region 定数
    /// <summary>
    /// The setup component also uses this as the page size when it splits phrases into pages, so a
    /// page never holds more phrases than there are buttons and labels.
    /// </summary>
    public const int	CONST_ITEM_MAX = 8;								// 定型文最大数(保持する最大数、表示数は変動)
	#endregion

	#region クラス変数
	private List<MasterBattleFixedPhrase.Data> m_lFixedPhrase = null;
	private System.Action<uint> m_Callback = null;
	#endregion

	#region 初期化
	protected override IEnumerator Init( int index , object obj )
	{
		var item = (InitData)obj;
		m_uiPanel.depth = item.m_nDepth;
		
		m_Callback		= item.m_Callback;
		m_lFixedPhrase	= item.m_lFixedPhrase;

		// Phrase i goes to button i and label i. The list holds at most CONST_ITEM_MAX entries.
		for( var i=0; i < m_lFixedPhrase.Count; ++i )
		{
			var	data	= m_lFixedPhrase[ i ];

			m_Button[i].gameObject.SetActive( true );
			m_lblText[i].text	= data.message;
		}

		for( var i=m_lFixedPhrase.Count; i < CONST_ITEM_MAX; ++i )
		{
			m_Button[i].gameObject.SetActive( false );
		}

		yield return null;
	}
	#endregion

	#region 更新
    // ================================================================================================================
    /**
	 * 定型句ボタン押下時の処理
	 * @param idx ボタン番号
	 */
    private void OnClickButton( int idx )
    {
        OokamiSoundManager.PlaySeOk();
		// コールバック関数を呼び出す
		if( m_Callback != null )
		{
			// The phrase ID is cast to uint so it fits the uint callback that the stamp pages also
			// use.
			m_Callback( (uint)m_lFixedPhrase[ idx ].mst_phrase_id );
		}
    }
	#endregion

	// ================================================================================================================
	// ボタンイベント(8つ分、読み込んだ数だけ表示)
	public void OnClick0()	{ OnClickButton( 0 );	}
	public void OnClick1()	{ OnClickButton( 1 );	}
	public void OnClick2()	{ OnClickButton( 2 );	}
	public void OnClick3()	{ OnClickButton( 3 );	}
	public void OnClick4()	{ OnClickButton( 4 );	}
	public void OnClick5()	{ OnClickButton( 5 );	}
	public void OnClick6()	{ OnClickButton( 6 );	}
	public void OnClick7()	{ OnClickButton( 7 );	}
	// ================================================================================================================
}
