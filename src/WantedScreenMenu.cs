/*
 * Shows the wanted popup when this screen is activated and leaves the screen once that popup has
 * closed. OnEnable asks the server for the wanted list through CallWantedPopUp and opens the popup
 * with a layout chosen by whether the list is empty, keeping its dialog code. Update polls that
 * code every frame: it marks the check as started once the popup exists and finishes it when the
 * popup is gone. On finishing it stays on this screen after the shop or after a map transition,
 * returns to the previous screen, or reopens a web page when the previous screen was the web view.
 * Start reads the return URL, the back screen and the title button text from the scene transfer
 * data.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class WantedScreenMenu : OokamiBaseMenu
{
    private int m_nCheckWantedPopupCode = 0;		// WantedPopupコード確認
    private bool m_bCheckEnd = false;						// チェック終了
    private bool m_bCheckStart = false;             // チェック開始
	private string m_ReturnUrl = string.Empty;
	private int m_oldBackScreen = 0;
    private string m_oldTitleRightText = string.Empty;
    private bool m_isMapTransitions = false;

    void Awake()
    {
        SetScreenNo(SceneManager.eScreenState.MyPageWantedScreenMenu);
        m_PreLoadList.Add(m_ScreenNo);
    }

    private void Start()
    {
        SceneManager.Instance.GetDispArea(m_PrefabAnchor);
        MenuManager.Instance.UpdateHeaderView();

		if ( SceneManager.Instance.IsTransferDataEnabled( "WantedScreenReturnUrl" ) ) {
			m_ReturnUrl = (string)SceneManager.Instance.GetTransferData( "WantedScreenReturnUrl", true );
		}
        if (SceneManager.Instance.IsTransferDataEnabled("WantedBackScreen"))
        {
            m_oldBackScreen = (int)SceneManager.Instance.GetTransferData("WantedBackScreen", true);
        }
        else
        {
            // With no back screen in the transfer data, the wild hunt map is used.
            m_oldBackScreen = (int)SceneManager.eScreenState.QuestWildHuntMapMenu;
        }
        if (SceneManager.Instance.IsTransferDataEnabled("WantedTitleRightButtonText"))
        {
            m_oldTitleRightText = (string)SceneManager.Instance.GetTransferData("WantedTitleRightButtonText", true);
        }
		else {
			m_oldTitleRightText = string.Empty;
		}
    }

    // 更新
    void Update()
    {
        CheckSelfDelete();

        // 終了していたら処理終了
        if (m_bCheckEnd) { return; }

        // チェック開始
        if (CheckAliveWantedPopUp()) { m_bCheckStart = true; }

        // チェック終了
        if (m_bCheckStart && !m_bCheckEnd && !CheckAliveWantedPopUp())
		{
            m_bCheckEnd = true;

            if (SceneManager.Instance.m_OldScreenNo == (int)SceneManager.eScreenState.ShopMainMenu) {
                return;
            }

            if (m_isMapTransitions) {
                return;
            }

			// Web画面以外からのアクセスの場合には、ひとつ前の場所に戻る
			if ( SceneManager.Instance.m_OldScreenNo != (int)SceneManager.eScreenState.WebViewMenu ) {
				ScreenTransitions( ( SceneManager.eScreenState )SceneManager.Instance.m_OldScreenNo,true,false ); 
				return;
			}

			// Web画面からのアクセスの場合には、お知らせ情報のページを表示する
			if ( !string.IsNullOrEmpty( m_ReturnUrl ) && m_ReturnUrl != string.Empty ) {
				// With a stored return URL it opens that URL first; without one the info index
				// page is used for both URLs.
				ApplicationLayerManager.OpenUrlMenu(
					m_ReturnUrl,
					WebViewWindow.GetUrlWithParameter( OokamiPathMaker.eWebViewType.InfoIndex, "3" ),
                    m_oldTitleRightText,
					null,
					null,
					m_oldBackScreen );
			} else {
				ApplicationLayerManager.OpenUrlMenu(
					WebViewWindow.GetUrlWithParameter( OokamiPathMaker.eWebViewType.InfoIndex, "3" ),
                    WebViewWindow.GetUrlWithParameter( OokamiPathMaker.eWebViewType.InfoIndex, "3" ),
                    m_oldTitleRightText,
					null,
					null,
					m_oldBackScreen );
			}
        }
    }

    // アクティブになった時
    private void OnEnable()
    {
        base.OnEnable();
        CallWantedPopUp();

        // Clearing both flags lets every activation run one new show-and-close check.
        m_bCheckStart = false;
        m_bCheckEnd = false;
    }

    void OnDesable()
    {
        if (SingletonMonoBehaviour<UpdateIconLabelManager>.isInstance)
        {
            UpdateIconLabelManager.Instance.Reset(false);
        }
    }

    // 賞金首一覧取得
    private void CallWantedPopUp()
    {
        // Reset on each request, so only a map transition chosen in the current popup stops Update
        // from navigating.
        m_isMapTransitions = false;

        NetworkAPI_HuntWantedList api = new NetworkAPI_HuntWantedList();
        api.Run((result) =>
        {
            NetworkAPI_HuntWantedList api_result = (result as NetworkAPI_HuntWantedList);
            WantedPopup.eLayout layoutIndex = WantedPopup.eLayout.InOrder;
            // An empty wanted list switches the popup to the NotOrder layout.
            if (api_result.GetHuntWantedData().Count == 0)
            {
                layoutIndex = WantedPopup.eLayout.NotOrder;
            }
            m_nCheckWantedPopupCode = MenuManager.Instance.ShowPopupWantedPopup(layoutIndex, api_result.GetHuntWantedData(), () =>
            {
                return true;
            }, () =>
            {
                // The map transition sets m_isMapTransitions so that Update, seeing the popup
                // close, does not navigate a second time.
                ScreenTransitions(SceneManager.eScreenState.QuestWildHuntMapMenu, true, false);
                m_isMapTransitions = true;
                return true;
            }, null);
        }, (result) =>
        {
            return;
        });
    }

    private bool CheckAliveWantedPopUp()
    {
        if (MenuManager.Instance.CheckDialogPrefab(m_nCheckWantedPopupCode))
        {
            return true;
        }

        return false;
    }
}
