/*
 * Runs the gacha selection screen: fetches the gacha list from the server, sorts it, fills the
 * m_Root carousel, and keeps m_SelectIndex and the description label in step with the centered
 * item. A draw reported by an item's callback moves to the multi-result or the single-detail
 * screen, and m_ExecGacha keeps the selection across that round trip. During the tutorial the list
 * comes from the tutorial API, and a step-by-step overlay gated by isTap ends in a tutorial draw
 * with its own effect. gachaList is shared by the fetch, CreateList and the center callback;
 * OnDisable clears it so the next enable fetches again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GachaMenu : OokamiBaseMenu
{
    [SerializeField]
    private CenterRoot m_Root = null;

    [SerializeField]
    private GachaCenterItem m_Prefab = null;

	[SerializeField]
	private UILabel m_CenterDescLabel;

	[SerializeField]
	private GameObject m_StaticButtons;
	[SerializeField]
	private GameObject m_InfoUI;
	[SerializeField]
	private GameObject m_ArrowObject;
	
	[SerializeField]
	GameObject m_Tutorial;
	[SerializeField]
	GameObject[] m_TutorialObject;
    [SerializeField]
    GameObject[] m_TutorialTarget;
	[SerializeField]
    UILabel[] m_TutorialMessage;
	[SerializeField]
	BoxCollider m_TutorialGachaExe;
	
	/// <summary>
	/// Index into m_TutorialObject, m_MessageDialog and m_TutorialMessage together; its values
	/// follow eTutorialIndex.
	/// </summary>
	public int m_TutorialIndex = 0;
	public bool m_IsTutorialWait = false;
	/// <summary>
	/// Set in CreateList to the entry whose m_MstGachaId is 99, and read by the tutorial draw
	/// success path and StartEffect; it stays null if no entry matches.
	/// </summary>
	UserGachaData m_tutorialGachaData;

    public GameObject[] m_MessageDialog;

	/// <summary>
	/// Gates tutorial taps: LoadTutorial clears it when a step opens, and it is set again by a
	/// zoom-complete handler or at once when the step has no usable dialog sprite.
	/// </summary>
	bool isTap = false;
	
	[SerializeField]
	GameObject m_TutorialParentMessage;
	
	/// <summary>
	/// Index of the centered carousel item, used for the description label and the web view
	/// lookups.
	/// </summary>
	int m_SelectIndex = 0;
	/// <summary>
	/// Set when a draw is made, so the next ScreenIn keeps m_SelectIndex instead of resetting it to
	/// 0.
	/// </summary>
	bool m_ExecGacha = false;
	/// <summary>
	/// False until CompleteScreenInHandler finishes, so the swipe sound stays silent during the
	/// initial centering.
	/// </summary>
	bool m_isCompleteScreenIn = false;


    /// <summary>
    /// Null until a list API call succeeds; the list is sorted by m_SortNum, highest first.
    /// </summary>
    private List<UserGachaData> gachaList;

    void Awake()
    {
        SetScreenNo(SceneManager.eScreenState.GachaMenu);

		m_PreLoadList.Add( m_ScreenNo );

		// Difference between the current and the native screen position; its y shifts the static
		// buttons and the arrow, and half its w places the info UI.
		Vector4 offsetPos = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.m_ScreenPos - SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.m_NativeScreenPos;
		m_StaticButtons.transform.SetPos( new Vector3( 0, offsetPos.y, 0 ) );
		m_InfoUI.transform.SetPos( new Vector3( 0, offsetPos.w/2f, 0 ) );
		m_ArrowObject.transform.AddPosY( -offsetPos.y );
		
		m_PreLoadList.Add( 2402 );
    }

    void Start()
    {
        m_Root.callback = OnCenterItemChangeCallback;
    }

    private void Update()
    {
        // A left flick calls Next and a right flick calls Back; flicks are ignored during the
        // tutorial or while a popup is open.
        if (InputManager.IsFlick(0) && !SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial
        && !SingletonMonoBehaviour<MenuManager>.Instance.IsPopupOpen)
        {
            TouchInput.eFlickDir dir = InputManager.GetFlickDir(0);

            switch (dir)
            {
                case TouchInput.eFlickDir.Left:
                    m_Root.Next();
                    break;
                case TouchInput.eFlickDir.Right:
                    m_Root.Back();
                    break;
            }
        }
    }

    void OnEnable()
    {
        m_isCompleteScreenIn = false;
        base.OnEnable();

        // A non-null list here means PreActions has already fetched it, because OnDisable nulls
        // it, so only the centering is left to do.
        if (gachaList != null)
        {
            MenuManager.Instance.StartCoroutine(OnCenter());
        }
        else
        {
            SendGachaListApi(false);
			TutorialManager tutorialManager = SingletonMonoBehaviour<TutorialManager>.Instance;
			m_Tutorial.SetActive(false);		
			if( tutorialManager.IsTutorial )
			{
				m_Tutorial.SetActive(true);
				// Only tutorial states below 9 restart at the first step; otherwise the current
				// m_TutorialIndex is kept.
				if( tutorialManager.m_TutorialStateIndex < 9 )
				{
					m_TutorialIndex = (int) eTutorialIndex.GachaTutorial01;
				}
		        m_IsTutorialWait = true;
				// Calls StepTutorial by name after 0.3 seconds.
				this.Invoke("StepTutorial", 0.3f);		
			}
        }

		SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicatorImmediate();

        FooterView footerView = SceneManager.Instance.m_CurrentScene.GetFooter();
		if(footerView != null)
        {
			footerView.HidePopup();
		}
    }

    void OnDisable()
    {
        if (gachaList != null)
        {
            gachaList.Clear();
            gachaList = null;
        }
        // The cast holds because CreateList builds every child from m_Prefab; each is released
        // before RemoveAll empties the root.
        ICenterItem[] rows = m_Root.GetChildItem();
        if (rows != null)
        {
            for (int i = 0; i < rows.Length; i++)
            {
                ((GachaCenterItem)rows[i]).Release();
            }
        }
        m_Root.RemoveAll();
    }


    #region 通信
    protected override void PreActions()
    {
        SendGachaListApi(true);
    }

    private void SendGachaListApi(bool isPreActionCall)
    {
        if (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial)
        {
            NetworkAPI_TutorialGachaList api = new NetworkAPI_TutorialGachaList();
            // On success the list is sorted descending, so sort numbers 1, 5, 3 become 5, 3, 1 and
            // index 0 holds the highest.
            api.Run(delegate(NetworkAPI_Base base_api)
            {
                bool isError = base_api.IsError();

                if (isError == false)
                {
                    gachaList = api.GetList();

                    gachaList.Sort(delegate(UserGachaData a, UserGachaData b)
                    {
                        return b.m_SortNum.CompareTo(a.m_SortNum);
                    });

                    SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(CreateList());
                }

                // In the pre-action path the result is reported even on error, so the caller is
                // never left waiting.
                if (isPreActionCall)
                {
                    SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(PrePollingInitProc(isError));
                }

                // Only the tutorial branch reads the "GachaId" transfer data; if no entry has that
                // id, or the data is absent, m_SelectIndex is left unchanged.
                object userData1 = SceneManager.Instance.GetTransferData("GachaId", true);
                if (userData1 != null && gachaList != null)
                {
                    int gachaId = (int)userData1;
                    for (int i = 0; i < gachaList.Count; i++)
                    {
                        UserGachaData gachaData = gachaList[i];
                        if (gachaData.m_MstGachaId == gachaId)
                        {
                            m_SelectIndex = i;
                            break;
                        }
                    }
                }
            });
        }
        else
        {
            NetworkAPI_GachaList api = new NetworkAPI_GachaList();
            api.Run(delegate(NetworkAPI_Base base_api)
            {
                bool isError = base_api.IsError();

                if (isError == false)
                {
                    gachaList = api.GetList();

                    gachaList.Sort(delegate(UserGachaData a, UserGachaData b)
                    {
                        return b.m_SortNum.CompareTo(a.m_SortNum);
                    });

                    SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(CreateList());
                }

                if (isPreActionCall)
                {
                    SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(PrePollingInitProc(isError));
                }
            });
        }

    }

    /// <summary>
    /// Reports failure at once on error; otherwise waits frame by frame for m_Root to finish
    /// initializing before reporting success.
    /// </summary>
    private IEnumerator PrePollingInitProc(bool isError)
    {
        if (isError)
        {
            m_PreActionCallback(false);
            yield break;
        }

        while (m_Root.m_isInitFinish == false)
        {
            yield return null;
        }
        m_PreActionCallback(true);
    }

    #endregion

    /// <summary>
    /// リスト生成
    /// </summary>
    /// <returns></returns>
    private IEnumerator CreateList()
    {
        List<ICenterItem.stCenterItem> children = new List<ICenterItem.stCenterItem>();

        // Each entry gets OnCallback as its draw callback, and each item carries its list index.
        for (int i = 0; i < gachaList.Count; ++i)
        {
            gachaList[i].m_callback = OnCallback;
            ICenterItem.stCenterItem item = new ICenterItem.stCenterItem(m_Prefab, gachaList[i], i, null);
            children.Add(item);

            if ( gachaList[i].m_MstGachaId == 99 )
            {
                m_tutorialGachaData = gachaList[i];
            }
        }

		// The label starts with the first, highest-sorted entry; the entry at index 0 is read
		// here, so the list needs at least one item.
		OokamiUtil.SetLabelSForDialog( m_CenterDescLabel, gachaList[0].m_Desc );		
        m_Root.Init(children, true, false, 5);

		yield return null;
    }

    /// <summary>
    /// Waits for m_Root to finish initializing, then centers the carousel on m_SelectIndex.
    /// </summary>
    private IEnumerator OnCenter()
    {
        //初期化まち
        while (m_Root.m_isInitFinish == false)
        {
            yield return null;
        }
        m_Root.GoToIndex(m_SelectIndex, 10000);
    }

    /// <summary>
    /// Receives the new center index from m_Root, stores it and shows that entry's description.
    /// </summary>
    void OnCenterItemChangeCallback(int idx)
    {
        if (m_isCompleteScreenIn)
        {
            OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Common_Swipe, 0f);
        }
        m_SelectIndex = idx;
		OokamiUtil.SetLabelSForDialog( m_CenterDescLabel, gachaList[idx].m_Desc );
    }

    public void OnClickPrevBtn()
    {
        // Makes the same call as a left flick.
        m_Root.Next();
    }

    public void OnClickNextBtn()
    {
        // Makes the same call as a right flick.
        m_Root.Back();
    }

    public void OnClickShop()
    {
        OokamiSoundManager.PlaySeOk();
        MoveShop();
    }

    public void MoveShop()
    {
        ScreenTransitions(SceneManager.eScreenState.ShopMoonMenu);
    }

    public void OnClickPossibillity()
    {
        OokamiSoundManager.PlaySeOk();
    }

    /// <summary>
    /// おすすめ度
    /// </summary>
    public void OnClickRecommend()
    {
        OokamiSoundManager.PlaySeOk();
        // Takes the centered child's UserGachaData and passes its master id as the only URL
        // parameter.
        var uGachaData = m_Root.GetChild<GachaCenterItem>(m_SelectIndex).GetParameter() as UserGachaData;
        string url = WebViewWindow.GetUrlWithParameter(OokamiPathMaker.eWebViewType.GachaRecommend,
            new string[] {
                uGachaData.m_MstGachaId.ToString()
            }
        );

        ApplicationLayerManager.OpenUrlFullWithCloseBar(url, CallbackWebView);
    }

    /// <summary>
    /// 排出率
    /// </summary>
    public void OnClickPossillity()
    {
        OokamiSoundManager.PlaySeOk();
        var uGachaData = m_Root.GetChild<GachaCenterItem>(m_SelectIndex).GetParameter() as UserGachaData;
        string url = WebViewWindow.GetUrlWithParameter(OokamiPathMaker.eWebViewType.GachaRate,
            new string[] {
                uGachaData.m_MstGachaId.ToString()
            }
        );

        ApplicationLayerManager.OpenUrlFullWithCloseBar(url, CallbackWebView);
    }
    /// <summary>
    /// Closes the web view when the page navigates to "/gacha_close"; other paths are ignored.
    /// </summary>
    private void CallbackWebView(WebMediatorMessage message)
    {
        if (message.path == "/gacha_close")
        {
            OokamiSoundManager.PlaySeOk();
            MenuManager.Instance.CloseWeb();
        }
    }

    /// <summary>
    /// A count above 1 opens the multi-result screen; otherwise the first unit in GachaManager's
    /// list is shown in the detail screen, which returns to GachaMenu.
    /// </summary>
    void OnCallback(int count)
    {
        m_ExecGacha = true;
        if (count > 1)
        {
            ScreenTransitions(SceneManager.eScreenState.GachaResultMenu);
        }
        else
        {
            GachaResultDetailMenu.SetScreenItem(GachaManager.GetUnitList[0], m_PreLoadList, SceneManager.eScreenState.GachaMenu);
            ScreenTransitions(SceneManager.eScreenState.GachaResultDetailMenu);
        }
    }

	public override void ScreenIn( OnComplete _callback )
    {
        // Without a draw, re-entering the screen starts at the first item; after a draw, the
        // centered item is kept.
        if (m_ExecGacha == false)
        {
            m_SelectIndex = 0;
        }
        m_ExecGacha = false;
		base.ScreenIn( _callback );
	}

    protected override void CompleteScreenInHandler(OnComplete _callback)
    {
        base.CompleteScreenInHandler(_callback);
        // With no bonus message the header and footer buttons come back at once; otherwise they
        // come back only when the popup is dismissed, and the message is cleared so it shows once.
        if (string.IsNullOrEmpty(GachaManager.BonusMessage))
        {
			if( SingletonMonoBehaviour<MenuManager>.Instance.IsPopupOpen )
			{
				SingletonMonoBehaviour<MenuManager>.Instance.CloseTapGuard();
			}
			SceneManager.Instance.m_CurrentScene.GetFooter().EnableButtons(true);
        	SceneManager.Instance.m_CurrentScene.GetHeader().EnableButtons(true);
	    }
        else
        {
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, GachaManager.BonusMessage,
                delegate()
                {
                    if (SingletonMonoBehaviour<MenuManager>.Instance.IsPopupOpen)
                    {
                        SingletonMonoBehaviour<MenuManager>.Instance.CloseTapGuard();
                    }
                    SceneManager.Instance.m_CurrentScene.GetFooter().EnableButtons(true);
                    SceneManager.Instance.m_CurrentScene.GetHeader().EnableButtons(true);
                    return true;
                }
            );
            GachaManager.BonusMessage = null;
        }

        m_isCompleteScreenIn = true;
	}

    public override void ScreenOut( OnComplete _callback )
    {
        // The same reset as in ScreenIn, applied on the way out.
        if ( m_ExecGacha == false )
        {
            m_SelectIndex = 0;
        }
        base.ScreenOut( _callback );
    }
	
	
    public void StepTutorial()
    {
        LoadTutorial(m_TutorialIndex);
    }
    /// <summary>
    /// Advances only once isTap allows it.
    /// </summary>
    public void StepNextTutorial()
    {
        if (!isTap)
        {
            return;
        }
        m_TutorialIndex++;
        LoadTutorial(m_TutorialIndex);
    }
    /// <summary>
    /// Shows only the step at index and hides every other step object; step 0 zooms the parent
    /// message and later steps zoom their own dialog.
    /// </summary>
    public void LoadTutorial(int index)
    {
        for (int i = 0; i < m_TutorialObject.Length; i++)
        {
            if (m_TutorialObject[i] == null)
            {
                continue;
            }
            if (i == index)
            {
                m_TutorialObject[i].SetActive(true);
                isTap = false;
                if (i == 0)
                {
                    Util.ZoomIn(m_TutorialParentMessage, gameObject);
                }
                else
                {
                    Util.HeightZoomIn(m_MessageDialog[i], this.gameObject);
                }

                // With no dialog, an inactive dialog, or a dialog without a UISprite, no zoom
                // completion is waited for, so taps are allowed at once.
                if (m_MessageDialog[i] == null || m_MessageDialog[i].activeSelf == false || m_MessageDialog[i].GetComponent<UISprite>() == null)
                {
                    isTap = true;
                }

                // Step GachaTutorial03 plays the advice-point sound; every other step plays the
                // advice-window sound.
                if (i == (int) eTutorialIndex.GachaTutorial03)
                {
                    OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Common_advice_point, 0f);
                }
                else
                {
                    OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Common_advice_window, 0f);
                }

                if (m_TutorialMessage[i] == null)
                {
                    continue;
                }
                string stateMessage = string.Empty;
                string messageText = string.Empty;
                stateMessage = TextGetter.Get("Format_TutorialGacha_Message");
                // The text key comes from the format string with the index zero-padded, so index 2
                // is inserted as "02".
                messageText = TextGetter.Get(string.Format(stateMessage, index.ToString("00")));
                OokamiUtil.SetLabelTutorial( m_TutorialMessage[i], messageText, UtilColor.BrownFont);
            }
            else
            {
                m_TutorialObject[i].SetActive(false);
            }
        }
    }
    public void HideTutorial()
    {
        for (int i = 0; i < m_TutorialObject.Length; i++)
        {
            if (m_TutorialObject[i] == null)
            {
                continue;
            }
            m_TutorialObject[i].SetActive(false);
        }
    }
    public void CallbackNextTutorial()
    {
        // Step GachaTutorial03 does not advance on a tap; every other step moves to the next
        // index.
        switch ((eTutorialIndex)m_TutorialIndex)
        {
            case eTutorialIndex.GachaTutorial03: break;

            default:
                m_TutorialIndex++;
                LoadTutorial(m_TutorialIndex);
                break;
        }
    }
    public void OnClickTutorial()
    {
        if (!isTap)
        {
            return;
        }

		CallbackNextTutorial();
    }
    public void OnClickTutorialGacha()
    {
		// Disabling the collider blocks repeat taps while the request runs; the error handler
		// turns it back on.
		m_TutorialGachaExe.enabled = false;
		HANDLE handle = OokamiSoundManager.PlaySe( eSeId.MyPage_Gacha_Play, 0.2f, 0.2f, true );
		// The looping draw sound's handle is stored as transfer data under "GachaSeHandle" for use
		// after the screen changes.
		SceneManager.Instance.SetTransferData( "GachaSeHandle", handle );

        // ガチャ実行
		NetworkAPI_TutorialGachaExec api = new NetworkAPI_TutorialGachaExec();
		Hashtable dic = new Hashtable();
		dic["usr_user_id"] = PlayerManager.Instance.GetMyData().UserId;
        api.Run(dic, true, OnSuccessTutorialGachaExec, OnErrorTutorialGachaExec, true, string.Empty);
		
        // The tutorial state advances right after the request is sent, without waiting for its
        // response.
        SingletonMonoBehaviour<TutorialManager>.Instance.TutorialIndexUpdate(TutorialManager.eTutorialState.FirstGachaExec, null, null);
        //ADJUST
        AdjustManager.Instance.SendToken( AdjustManager.eTrackingPoint.Z0120_LotDone );
    }
	
	//ガチャ成功時コールバック
	private void OnSuccessTutorialGachaExec(NetworkAPI_Base api)
	{
		OokamiSoundManager.StopBGM(0.2f);
		// A single entry maps the tutorial gacha's currency code to its currency id.
		Dictionary<int, int> work = new Dictionary<int, int>();
		work.Add(m_tutorialGachaData.m_CurrencyCd, m_tutorialGachaData.m_CurrencyId);
		GachaManager.GachaEffSwordData = work;
		
		//ガチャ成功時の演出
		StartCoroutine(StartEffect());
	}
	
	//ガチャ演出
	private IEnumerator StartEffect()
	{
    	// Waits until the network indicator is hidden before starting the effect.
    	while (MenuManager.Instance.IsShowIndicator())
        {
	        yield return null;
		}

        //１件ガチャはいきなり結果に
        if (m_tutorialGachaData.m_GachaCountN == 0)
        {
	        SingletonMonoBehaviour<EffectManager>.Instance.EffectStart(
	            SingletonMonoBehaviour<SceneManager>.Instance.GetEffectBase(),
	            EffectManager.eEffectCode.UnitGacha
	        );
			yield return null;
	        
			//１件詳細表示
	        GachaResultDetailMenu.SetScreenItem(GachaManager.GetUnitList[0], m_PreLoadList, SceneManager.eScreenState.UnitDetailMenu);
	        ScreenTransitions(SceneManager.eScreenState.GachaResultDetailMenu);
		}
        else
        {
		    SingletonMonoBehaviour<EffectManager>.Instance.EffectStart(
		        SingletonMonoBehaviour<SceneManager>.Instance.GetEffectBase(),
		        EffectManager.eEffectCode.UnitGachaN
		    );
		}
		yield return null;
	}
	
	//ガチャ失敗時コールバック
	private void OnErrorTutorialGachaExec(NetworkAPI_Base api)
	{
		m_TutorialGachaExe.enabled = true;
	}

    /// <summary>
    /// Its values 0 to 3 are used directly as tutorial array indices.
    /// </summary>
    public enum eTutorialIndex
    {
		GachaTutorial01,
		GachaTutorial02,
		GachaTutorial03,
		GachaTutorialEnd,
	}
    
	
    /// <summary>
    /// Re-enables tutorial taps when the zoom finishes.
    /// </summary>
    private void ZoomInComplete()
    {
        isTap = true;
    }
    private void HeightZoomInComplete()
    {
        isTap = true;
    }
}
