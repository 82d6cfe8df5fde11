/*
 * Lets the player pick one want code from the display-enabled master list and saves it to the
 * server when leaving the screen. OnEnable builds the list, reads the guild's current want code
 * into both fields, and starts ChangeSelect, which waits for the list to finish building and then
 * activates only the item matching the current pick. Each tap updates m_nNowSelectWantCd, shows a
 * confirmation popup and reruns the highlight. Leaving through the return button or another menu's
 * transition goes through OnTransitions, which calls the server only when the pick differs from
 * the value read at enable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuildMenuGardenMaterialSelect : OokamiBaseMenu
{
	/// <summary>
	/// Holds the want code read from GuildDataManager when the screen was enabled; OnTransitions
	/// compares against it to decide whether a server call is needed.
	/// </summary>
	private int m_nTmpSelectWantCd = 0;		//!< 編集中
	/// <summary>
	/// Current pick, changed by each tap and sent to the server on leaving.
	/// </summary>
	private int m_nNowSelectWantCd = 0;		//!< 決定済み

	public GuildMenuGardenMaterialSelect() : base()
    {
    }

    // Use this for initialization
    void Awake()
    {
        // Set state for scene!
        SetScreenNo(SceneManager.eScreenState.GuildMenuGardenMaterialSelect);
        m_PreLoadList.Add(m_ScreenNo);
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        CheckSelfDelete();
    }

    void OnEnable()
	{
		base.OnEnable();
        SetupTitleBar(OnClickReturn);

		// リスト化して表示する
		List<MasterWantCd.Data> toArrayDispEnabled = new List<MasterWantCd.Data>(MasterWantCd.ToArrayDispEnabled());
		CreateList<MasterWantCd.Data>(toArrayDispEnabled,
												1,
												OnTapSelect
			);

		// Both fields start equal, so leaving without tapping transitions at once with no network
		// call.
		m_nNowSelectWantCd = GuildDataManager.GetWantCd();
		m_nTmpSelectWantCd = m_nNowSelectWantCd;

		StartCoroutine( ChangeSelect() );
	}

	public override void PreviousInit()
	{
		int nFooterHeight = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
        // Example: a 100-pixel footer gives AutoResize(-100, 115).
        m_creator.AutoResize( -nFooterHeight, nFooterHeight + 15 );
    }

	public override void OtherMenuCallScreenTransitions (int oldScreen, int newScreen, bool isHidden)
	{
        this.OnTransitions((SceneManager.eScreenState)newScreen, isHidden);
    }

    private void OnTransitions(SceneManager.eScreenState newScene, bool isHidden = true)
    {
        if ( m_nTmpSelectWantCd == m_nNowSelectWantCd )
        {
            ScreenTransitions(newScene, isHidden, false);
            return;
		}

		// 欲しい物をサーバーに登録
		NetworkAPI_GuildRegistWantCd api = new NetworkAPI_GuildRegistWantCd();
		// On error the callback returns without transitioning, so the player stays on this screen
		// with the unsaved pick; GuildDataManager is updated only after the server accepts the new
		// code.
		api.Run(	m_nNowSelectWantCd , 
			delegate(NetworkAPI_Base base_api)
			{
				// エラー表示されるのでエラー時に無効化はさせない↓
				if (base_api.IsError())
					return;

				// サーバーの反映が成功したら、自分の情報も書き換える
				GuildDataManager.SetWantCd(m_nNowSelectWantCd);
				
				ScreenTransitions(newScene, isHidden, false);
			}
		);
	}
	
	//================================================================================
	//		実行中
	//================================================================================
	private IEnumerator ChangeSelect()
	{
		// List items do not exist until the creator finishes building, so the highlight waits one
		// frame at a time.
		while(!m_creator.initFinish)
		{
			yield return null;
		}

		// コンテナからアイテムを取得して、選択項目を色付けする
		List<BaseListItemContainer> base_containers = GetListData();
		
		for ( int i = 0 ; i < base_containers.Count ; ++i )
		{
			GridListItemContainer contanier = base_containers[i] as GridListItemContainer;
			// Only the first item of each container is checked against the current pick.
			GuildMenuGardenMaterialSelectListGridItem item = contanier.GetItems()[ 0 ] as GuildMenuGardenMaterialSelectListGridItem;
			item.SetActive( item.GetWantCd() == m_nNowSelectWantCd );
		}
	}
		
	private void OnTapSelect( object param )
	{
		GuildMenuGardenMaterialSelectListGridItem data = param as GuildMenuGardenMaterialSelectListGridItem;
		// Only the in-memory selection changes here; nothing is saved until the screen is left.
		m_nNowSelectWantCd = data.GetWantCd();
		
		// 選んだものを表示する
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane( ( TextGetter.Get( "Guild_Want" ) + TextGetter.Get( "Guild_Setting" ) ), string.Format( TextGetter.Get( "Guild_Want_Gift" ) , data.GetPresentName() ) ,
			                                                               null, null, BaseDialog.eTextAnchor.Center, false );

		// 選択項目を更新する
		StartCoroutine( ChangeSelect() );
	}
	
	//================================================================================
	//		戻るボタン
	//================================================================================
	public void OnClickReturn()
	{
		OnTransitions( SceneManager.eScreenState.GuildMenuGardenSupport, true );
    }

    // タイトルバーに渡す文字を設定
    public override string GetTitleBarText()
    {
        return (TextGetter.Get("Guild_Want") + TextGetter.Get("Guild_Setting"));
    }
}
