/*
 * Builds a submenu of entries for contact, terms, privacy policy, credits, code input and return
 * to title. OnEnable sets the title bar and resets the list position unless returning from one of
 * the listed sub screens. It then makes one grid item per eKind that IsEnabled allows, carrying
 * that kind's integer as the item parameter. OnTapItem turns the parameter back into eKind and
 * calls a handler, which plays the OK sound and either opens a web view or changes screen.
 * GetButtonText, IsEnabled and OnTapItem all switch on eKind, so a new kind needs a case in each.
 */
using UnityEngine;
using System.Collections.Generic;

public class OtherEtcMenu : OokamiBaseMenu
{

	private void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.OtherEtcMenu);
		m_PreLoadList.Add( m_ScreenNo );
		m_PreLoadList.Add(2600); // footer
		m_PreLoadList.Add(2605); // 赤Btn_Short_128x64
	}

	private void OnEnable()
	{
		base.OnEnable();
    	// ヘッダーの設定
		SetupTitleBar(OnClickReturn);

		// Coming back from these screens keeps the list where it was; any other previous screen
		// resets its position.
		switch((SceneManager.eScreenState)SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo)
		{
		case SceneManager.eScreenState.OtherProfileMenu:
		case SceneManager.eScreenState.OtherItemMenu:
		case SceneManager.eScreenState.OtherUnitBookMenu:
		case SceneManager.eScreenState.OtherInputCodeMenu:
		case SceneManager.eScreenState.OtherSettingMenu:
		case SceneManager.eScreenState.OtherIssuanceCodeMenu:
		case SceneManager.eScreenState.WebViewMenu:
		case SceneManager.eScreenState.OtherUserSearchMenu:
			break;
		default:
			m_creator.resetEnabled = true;
			m_creator.ResetPos();
			break;
		}
		// コンテナを使用するので、親のコンテナの設定をオーバーライドする
		m_creator.SetInitFinishCallback(OnInitFinishCallback);
		m_creator.SetSetupAnim(false, true);

		var list = new List<OtherEtcMenuGridItem.InitData>();
		// Loops up to the Num sentinel, which never becomes an item. Each item carries its kind
		// value, not its row index, so hiding CodeInput does not shift how later rows dispatch.
		for( int i = 0; i < (int)eKind.Num; i++ ){
			var kind = (eKind)i;
			if( !IsEnabled(kind) )	continue;
			list.Add( new OtherEtcMenuGridItem.InitData(i, GetButtonText(kind)) );
		}
		CreateList<OtherEtcMenuGridItem.InitData>(list, 1, OnTapItem);
	}

	public override void PreviousInit()
	{
		// Resize
		int footerH = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
		// Worked example: with a footer height of 100, AutoResize gets -100 and 120.
		m_creator.AutoResize( -footerH,footerH+20) ;
	}

	public override string GetTitleBarText()
	{
		return TextGetter.Get("OtherEtcMenu_Title");
	}
	

	public void OnClickReturn()
	{
		OokamiSoundManager.PlaySeCancel();
		ScreenTransitions(SceneManager.eScreenState.OtherMenu);;
	}

	private void OnInitFinishCallback()
	{
		// Runs after the list is built (registered in OnEnable) and adds 110 to the last container
		// panel's height.
		AddLastContainerPanelHeight(110, false);
	}

	private enum eKind
	{
		Contact = 0,				// お問合わせ
		Agreement,					// 利用規約
		PrivacyPolicy,				// プライバシーポリシー
		CodeInput,					// コード入力
		GotoTitle,					// タイトルに戻る
		Credit,						// クレジット

		/// <summary>
		/// Count sentinel; it must stay last for the loop in OnEnable.
		/// </summary>
		Num,
	}

	private string GetButtonText(eKind kind)
	{
		switch (kind)
		{
		case eKind.Contact:			return TextGetter.Get(TextGetter.eTag.WebView_Title_MentionContact);
		case eKind.Agreement:		return TextGetter.Get(TextGetter.eTag.WebView_Title_MentionAgreement);
		case eKind.PrivacyPolicy:	return TextGetter.Get("Label_Btn_PrivacyPolicy");
		case eKind.CodeInput:		return TextGetter.Get("Label_Btn_CodeInput");
		case eKind.GotoTitle:		return TextGetter.Get("Label_Btn_GotoTitle");
		case eKind.Credit:			return TextGetter.Get("Label_Btn_Credit");
		default: break;
		}
		// A kind with no case gets an empty label.
		return string.Empty;
	}

	private void OnTapItem(object param)
	{
		OtherEtcMenuGridItem item = (OtherEtcMenuGridItem)param;
		// The parameter is the integer given to InitData in OnEnable, i.e. the eKind value.
		int itemNo = (int)item.GetParameter();

		switch((eKind)itemNo)
		{
		case eKind.Contact:			OnClickContact();		break;	// お問い合わせ
		case eKind.Agreement:		OnClickAgreement();		break;	// 利用規約
		case eKind.PrivacyPolicy:	OnClickPrivacy();		break;	// プライバシーポリシー
		case eKind.CodeInput:		OnClickCodeInput();		break;	// コード入力
		case eKind.GotoTitle:		OnClickReturnTitle();	break;	// タイトルに戻る
		case eKind.Credit:			OnClickCredit();		break;	// クレジット
		}
	}

	// タイトルに戻る
	private void OnClickReturnTitle()
	{
		OokamiSoundManager.PlaySeOk();
		ScreenTransitions(SceneManager.eScreenState.TitleMainMenu);
	}
	
	// URLメニュー開く
	private void OpenWebUrlMenu(string url, string rightBtn = "")
	{
		// WebViewMenuを開く
		ApplicationLayerManager.OpenUrlMenu( url, url, rightBtn );
	}

	// お問い合わせ
	private void OnClickContact()
	{
		OokamiSoundManager.PlaySeOk();
		// The contact page URL is built with one extra parameter, "2".
		string addr = WebViewWindow.GetUrlWithParameter( OokamiPathMaker.eWebViewType.MentionContact , new string[]{ "2" });
		OpenWebUrlMenu( addr );
	}

	// 利用規約
	private void OnClickAgreement()
	{
		OokamiSoundManager.PlaySeOk();
		OpenWebUrlMenu( WebViewWindow.GetUrlWithParameter( OokamiPathMaker.eWebViewType.MentionAgreement ) );
	}

	// プライバシーポリシー
	private void OnClickPrivacy()
	{
		OokamiSoundManager.PlaySeOk();
		OpenWebUrlMenu( WebViewWindow.GetUrlWithParameter( OokamiPathMaker.eWebViewType.ContractPrivacy ) );
	}

	// クレジット
	private void OnClickCredit()
	{
		OokamiSoundManager.PlaySeOk();
		OpenWebUrlMenu( WebViewWindow.GetUrlWithParameter( OokamiPathMaker.eWebViewType.ContractCredit ) );
	}

	// コード入力
	void OnClickCodeInput()
	{
		OokamiSoundManager.PlaySeOk();
		ScreenTransitions(SceneManager.eScreenState.OtherInputCodeMenu);
	}

	private bool IsEnabled(eKind kind)
	{
		switch (kind)
		{
		// The code input entry appears only when IsVisibleFlg returns true; every other kind is
		// always listed.
		case eKind.CodeInput:	return SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().IsVisibleFlg();
		default: break;
		}
		return true;
	}
}
