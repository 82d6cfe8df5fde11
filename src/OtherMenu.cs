/*
 * Builds the main "other" menu as a grid of buttons and sends each tap to a sub-screen, a web
 * page, a dialog or the community handler. OnEnable walks eKind from its first member up to Num
 * and asks IsEnabled, GetButtonText and GetBadgeText about each one. It then hands the entries to
 * CreateList with OnTapItem as the tap handler. OnTapItem maps the tapped entry's number back to
 * an eKind and calls the matching OnClick method, and plain screen changes go through
 * ScreenTransitionsMenu, which casts an eType straight to a screen state.
 */
using UnityEngine;
using System.Collections.Generic;

public class OtherMenu : OokamiBaseMenu
{
    /// <summary>
    /// Most members copy a SceneManager.eScreenState value so that ScreenTransitionsMenu can cast
    /// them back unchanged; Info, Help and Contact are plain numbers instead, so casting one of
    /// them yields whatever screen state has that number.
    /// </summary>
    public enum eType
    {
		Profile				= ( int )SceneManager.eScreenState.OtherProfileMenu,			// プロフィール
		Item                = ( int )SceneManager.eScreenState.OtherItemMenu,               // アイテム
		CharacterList       = ( int )SceneManager.eScreenState.OtherUnitBookMenu,           // 図鑑
		InputCode           = ( int )SceneManager.eScreenState.OtherInputCodeMenu,          // コード入力
		Setting             = ( int )SceneManager.eScreenState.OtherSettingMenu,			// 設定
		DataMigrationSetting= ( int )SceneManager.eScreenState.OtherIssuanceCodeMenu,		// データ引き継ぎ設定
		UserSearch          = ( int )SceneManager.eScreenState.OtherUserSearchMenu,         // ユーザー検索
        OtherEtc            = ( int )SceneManager.eScreenState.OtherEtcMenu,                // その他

		Info				= 1,			// Webview表示 お知らせ
		Help				= 2,			// Webview表示 ヘルプ
		Contact				= 3,			// Webview表示 問い合わせ
    };

	private void Awake()
	{
		SetScreenNo( SceneManager.eScreenState.OtherMenu );
		// Registers this screen and several of its sub-screens; OtherUserSearchMenu and
		// OtherEtcMenu are not added here.
		m_PreLoadList.Add( m_ScreenNo );
		m_PreLoadList.Add( ( int )SceneManager.eScreenState.OtherProfileMenu );				// プロフィール
		m_PreLoadList.Add( ( int )SceneManager.eScreenState.OtherItemMenu );				// アイテム
		m_PreLoadList.Add( ( int )SceneManager.eScreenState.OtherUnitBookMenu );			// 図鑑
		m_PreLoadList.Add( ( int )SceneManager.eScreenState.OtherInputCodeMenu );			// コード入力
		m_PreLoadList.Add( ( int )SceneManager.eScreenState.OtherSettingMenu );				// 設定
		m_PreLoadList.Add( ( int )SceneManager.eScreenState.OtherIssuanceCodeMenu );		// データ引き継ぎ設定
	}

	private void Start()
	{
		BaseMenuStart();
		OokamiUtil.SetLabelL( m_Labels[(int)eLabelKind.ScreenTitle], TextGetter.Get("OtherMenu_Title"), UtilColor.White );
	}

	/// <summary>
	/// Declaration order is the button order, and each member's integer is the id OnTapItem
	/// switches on; Num is only the loop bound in OnEnable. A new kind needs a case in
	/// GetButtonText, or its label is empty, and one in OnTapItem, or tapping it does nothing.
	/// </summary>
	private enum eKind
	{
		Profile,
		UserSearch,
		UnitBook,
		Setting,
		LobiChat,
		Item,
		Help,
		FourComa,
		DataDownload,
		DataMigration,
		News,
		OtherEtc,
		Num,
	}
	private enum eLabelKind
	{
		ScreenTitle,
	}

	private void OnEnable()
	{
		base.OnEnable();

		// Coming back from one of this menu's own sub-screens or from the web view keeps the list
		// where it was; arriving from any other screen resets the scroll position.
		switch ( ( SceneManager.eScreenState )SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo )
		{
		case SceneManager.eScreenState.OtherProfileMenu:
		case SceneManager.eScreenState.OtherItemMenu:
		case SceneManager.eScreenState.OtherUnitBookMenu:
		case SceneManager.eScreenState.OtherInputCodeMenu:
		case SceneManager.eScreenState.OtherSettingMenu:
		case SceneManager.eScreenState.OtherIssuanceCodeMenu:
		case SceneManager.eScreenState.OtherUserSearchMenu:
		case SceneManager.eScreenState.OtherEtcMenu:
		case SceneManager.eScreenState.WebViewMenu:
			break;

		default:
			m_creator.resetEnabled = true;
			m_creator.ResetPos();
			break;
		}

		m_creator.SetInitFinishCallback( new System.Action( this.OnInitFinishCallback ) );
		m_creator.SetSetupAnim(false, true );

		// Entries are rebuilt on every enable; a kind rejected by IsEnabled leaves no gap, and the
		// stored integer i is the eKind value that OnTapItem compares against.
		var itemDatas = new List<OtherMenuGridItem.InitData>();
		for ( int i = 0; i < ( int )eKind.Num; ++i )
		{
			eKind kind = ( eKind )i;

			if ( false == this.IsEnabled( kind ) )
			{
				continue;
			}

			itemDatas.Add( new OtherMenuGridItem.InitData( 
				i,
				GetButtonText( kind ),
				GetBadgeText( kind )
				) );
		}
		CreateList( itemDatas, 3, OnTapItem );
	}

	/// <summary>
	/// Every kind falls through to the default and is shown; a case returning false would drop that
	/// button from the grid.
	/// </summary>
	private bool IsEnabled( eKind kind )
	{
		switch ( kind )
		{
		default:
			return true;
		}
	}

	private string GetButtonText( eKind kind )
	{
		switch( kind )
		{
		case eKind.Profile:			return TextGetter.Get("Label_Btn_Profile");			//プロフィール
		case eKind.UserSearch:		return TextGetter.Get("Label_Btn_Friend");			//ユーザー検索
		case eKind.UnitBook:		return TextGetter.Get("Label_Btn_UnitBook");		//図鑑
		case eKind.Setting:			return TextGetter.Get("Label_Btn_Setting");			//設定
		case eKind.LobiChat:		return TextGetter.Get("Label_Btn_Lobi");			//ロビィチャット
		case eKind.Item:			return TextGetter.Get("Label_Btn_Item");			//アイテム
		case eKind.Help:			return TextGetter.Get("Label_Btn_Help");			//ヘルプ
		case eKind.FourComa:		return TextGetter.Get("Label_Btn_FourComa");		//４コマ
		case eKind.DataDownload:	return TextGetter.Get("Label_Btn_DataDownload");	//データダウンロード
		case eKind.DataMigration:	return TextGetter.Get("Label_Btn_DataMigration");	//データ引継ぎ
		case eKind.News:			return TextGetter.Get("Label_Btn_News");			//お知らせ
		case eKind.OtherEtc:		return TextGetter.Get("Label_Btn_OtherEtc");		//その他
		}
		return string.Empty;
	}
	/// <summary>
	/// Only Profile can carry a badge, and only while the player's achievement badge flag is set;
	/// every other kind, and Profile otherwise, gets an empty string.
	/// </summary>
	private string GetBadgeText( eKind kind )
	{
		switch ( kind )
		{
		case eKind.Profile:
			// 実績達成バッジの表示/非表示
			if (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().IsAchievementIconBadgeDisp())
			{
				return "!";
			}
			break;
		}

		return string.Empty;
	}

	/// <summary>
	/// An id with no case here, such as a kind added to eKind without a matching line, is silently
	/// ignored.
	/// </summary>
	private void OnTapItem( object param )
	{
		OtherMenuGridItem item = param as OtherMenuGridItem;
		int id = ( int )item.GetParameter();
		
		switch ( id )
		{
		case ( int )eKind.Profile:			OnClickProfile();				break;// プロフィール
		case ( int )eKind.UserSearch:		OnClickUserSearch();			break;// ユーザー検索
		case ( int )eKind.UnitBook:			OnClickCharacterList();			break;// 図鑑
		case ( int )eKind.Setting:			OnClickSetting();				break;// 設定
		case ( int )eKind.LobiChat:			OnClickLobiChat();				break;// ロビーチャット
		case ( int )eKind.Item:				OnClickItem();					break;// アイテム
		case ( int )eKind.Help:				OnClickHelp();					break;// ヘルプ
		case ( int )eKind.FourComa:			OnClickFourComa();				break;// ４コマ
		case ( int )eKind.DataDownload:		OnClickDataDownLoad();			break;// データダウンロード
		case ( int )eKind.DataMigration:	OnClickDataMigrationSetting();	break;// データ引継ぎ
		case ( int )eKind.News:				OnClickNews();					break;// お知らせ
		case ( int )eKind.OtherEtc:			OnClickOtherEtc();				break;// その他設定
		}
	}

	/// <summary>
	/// Worked example: a footer 100 high gives AutoResize(-100, 120), the second value being the
	/// footer height plus 20.
	/// </summary>
	public override void PreviousInit()
	{
		int footer = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
		m_creator.AutoResize( -footer, footer + 20 );
	}

	private void OnInitFinishCallback()
	{
		// Runs when the list creator calls back after its setup, adding 110 to the height of the
		// last container panel.
		this.AddLastContainerPanelHeight( 110 );
	}

	/// <summary>
	/// Confirm action of the download dialog: deletes downloaded data, then stores DataDownloadFlg
	/// = true before switching, so the flag is already in place when DataDownloadMenu is entered;
	/// returns true to the dialog.
	/// </summary>
	private bool DownloadDataDelete()
	{
		SingletonMonoBehaviour<DownloadManager>.Instance.DownloadDataDelete();

		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData( "DataDownloadFlg", true );

		this.ScreenTransitions( SceneManager.eScreenState.DataDownloadMenu, true );

		return true;
	}

	private void ScreenTransitionsMenu( eType type )
	{
		var transition = ( SceneManager.eScreenState )type;
		ScreenTransitions( transition, true );
	}

	private void OnClickProfile()				{ ScreenTransitionsMenu( eType.Profile );			}		// プロフィール
	private void OnClickUserSearch()			{ SingletonMonoBehaviour<MenuManager>.Instance.ShowFriendSearchSelectDialog(); }// ユーザー検索
	private void OnClickCharacterList()			{ ScreenTransitionsMenu( eType.CharacterList );		}		// 図鑑
	private void OnClickSetting()				{ ScreenTransitionsMenu( eType.Setting );			}		// 設定
	private void OnClickItem()					{ ScreenTransitionsMenu( eType.Item );				}		// アイテム
	/// <summary>
	/// Asks for confirmation first; only the confirm button runs DownloadDataDelete, and the cancel
	/// button is given no action (null).
	/// </summary>
	private void OnClickDataDownLoad()			{
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane(
			TextGetter.Get("OtherDownload_Title"),
			TextGetter.Get("OtherDownload_Message"),
			this.DownloadDataDelete,
			TextGetter.Get("OtherDownload_ButtonText"),
			null,
			TextGetter.Get( TextGetter.eTag.Common_Cancel ),
			BaseDialog.eTextAnchor.Center
			);
	}
	private void OnClickDataMigrationSetting()	{ ScreenTransitionsMenu( eType.DataMigrationSetting );	}		// データ引継ぎ
	private void OnClickInputCode()				{ ScreenTransitionsMenu( eType.InputCode );			}		// コード入力
	private void OnClickOtherEtc()				{ ScreenTransitionsMenu( eType.OtherEtc );			}		// その他設定

	private void OpenWebUrlMenu( string url, string rightBtn = "" )
	{
		ApplicationLayerManager.OpenUrlMenu(url, url, rightBtn);
	}

	/// <summary>
	/// Help, News and FourComa build their addresses with WebViewWindow.GetUrlWithParameter and
	/// differ only in page type and right button text; Help alone gets a right button label.
	/// </summary>
	private void OnClickHelp()					{ OpenWebUrlMenu( WebViewWindow.GetUrlWithParameter( OokamiPathMaker.eWebViewType.HelpIndex	),TextGetter.Get("WebView_RightBtn_InfoIndex" ));	}
	private void OnClickNews()					{ OpenWebUrlMenu( WebViewWindow.GetUrlWithParameter( OokamiPathMaker.eWebViewType.News		),string.Empty );				}
	private void OnClickLobiChat()				{ LobiSDKManager.officialCommunityHandler(); }
	private void OnClickFourComa()				{ OpenWebUrlMenu( WebViewWindow.GetUrlWithParameter( OokamiPathMaker.eWebViewType.FourComa	),string.Empty );				}
}
