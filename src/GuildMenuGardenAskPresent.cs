/*
 * Lists guild members who asked for a present and lets the player choose recipients one by one or
 * all at once. The batch goes to the server only when the player leaves the screen. PreActions
 * fetches the support list, and its callback drops members already marked as sent. Each pick moves
 * a member out of m_MemberList into m_SendDataList and rebuilds the list without resetting the
 * scroll. Every exit path, whether return, filter or another menu, goes through OnTransitions,
 * which posts all pending pairs in one NetworkAPI_GuildSendPresent call before changing screens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// [Ookami] ぎるど園(愛でる) お願いプレゼントメニュー
/// </summary>
public class GuildMenuGardenAskPresent : OokamiBaseMenu
{
	[SerializeField]	GuildMenuGardenAskPresentCenterItem	m_CenterItem		= null;
	[SerializeField]	BaseListItemContainer	m_prefabAllPresent	= null;
	/// <summary>
	/// Members who can still be picked; filled by OnCallbackApiSupportList and reduced by
	/// AddSendData.
	/// </summary>
	List<GuildSupportMemberList>		m_MemberList		= null;			//愛でているメンバーリスト
	bool m_IsFilterAll = true;

    //プレゼント送信先リスト
    List<PresentData> m_SendDataList = new List<PresentData>();

	[SerializeField]	IconBadge	m_badgeToMemberNotFound	= null;
	[SerializeField]	UILabel		m_lblToMemberNotFound	= null;
	[SerializeField]	UISprite	m_sprToMemberNotFound	= null;

    /// <summary>
    /// Pairs a recipient id with the want code from the same row; OnTransitions splits these back
    /// into parallel arrays for the API.
    /// </summary>
    struct PresentData
    {
        public long usr_user_id;
        public int want_cd;
        public PresentData(long _usr_user_id, int _want_cd)
        {
            this.usr_user_id = _usr_user_id;
            this.want_cd = _want_cd;
        }
    }

    #region Unity functions
    void Awake()
    {
        //画面セット
        SetScreenNo(SceneManager.eScreenState.GuildMenuGardenAskPresent);
        m_PreLoadList.Add(m_ScreenNo);
        m_PreLoadList.Add((int)SceneManager.eScreenState.GuildMenuGardenSupport);
    }

	void Start()
	{
        // Runs on MenuManager, so loading the center item does not depend on this object staying
        // active.
        SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine( m_CenterItem.Init( 4, 923 ) );

		OokamiUtil.SetLabelL (m_lblToMemberNotFound, TextGetter.Get("Guild_Present_ToMemberNotFound"), UtilColor.White);
		m_lblToMemberNotFound.fontSize = 32;
		m_badgeToMemberNotFound.SetLabel(m_lblToMemberNotFound);
		m_badgeToMemberNotFound.SetSprite(m_sprToMemberNotFound);
	}

	void Update()
	{
		CheckSelfDelete();
	}

	void OnEnable()
	{
        base.OnEnable();

		//タイトルバー初期化
        SetupTitleBar(OnClickReturn, null);

		// Pending sends are cleared on every enable so a previous visit's picks are not posted
		// again; m_MemberList is reused from the last support list callback.
		m_SendDataList.Clear();
		SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine( CreateMemberList() );
	}
    #endregion

	public override void PreviousInit()
	{
		int bottom = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
		m_creator.AutoResize (-bottom, bottom + 15);
	}

    protected override void PreActions()
    {
        // Registered before the request so that ScrollListInitCallback runs each time the creator
        // finishes building.
        m_creator.SetInitFinishCallback(ScrollListInitCallback);

        // サーバー通信(メンバーリスト取得)
        NetworkAPI_GuildSupportList api = new NetworkAPI_GuildSupportList();
        api.Run(OnCallbackApiSupportList);
    }

    /// <summary>
    /// Transitions started by other menus still post pending presents first.
    /// </summary>
    public override void OtherMenuCallScreenTransitions(int oldScreen, int newScreen, bool isHidden)
    {
        OnTransitions((SceneManager.eScreenState)newScreen, isHidden);
    }

    protected override void CompleteScreenInHandler(OnComplete _callback)
    {
        base.CompleteScreenInHandler(_callback);
        m_creator.gameObject.SetActive(true);
    }

    protected override void CompleteScreenOutHandler(OnComplete _callback)
    {
        base.CompleteScreenOutHandler(_callback);
        m_creator.gameObject.SetActive(false);
    }

    //リストスクロール初期化時のCallback
    void ScrollListInitCallback()
    {
        List<BaseListItemContainer> list = GetListData();
        // Container 0 is the "give to all" row. It is shown only when there are more than 2
        // containers: with one member there are 2 and the row is hidden, with two members there
        // are 3 and it shows.
        list[0].gameObject.SetActive(list.Count > 2);

        GridListItemContainer container = list[0] as GridListItemContainer;
        if (container != null)
        {
            // The label is changed only if container 0 is a grid whose first item is the
            // all-present type.
            GuildMenuGardenReachPresentAllPresentListGridItem item = container.GetItems()[0] as GuildMenuGardenReachPresentAllPresentListGridItem;
            if (item != null)
            {
                item.SetButtonText(TextGetter.Get("Guild_PresentAllGive"));
            }
        }
    }

    /// <summary>
    /// [サーバー通信]ギルド園愛でるメニュー
    /// </summary>
    void OnCallbackApiSupportList(NetworkAPI_Base api_base)
    {
        if (api_base.IsError())
        {
            // On failure m_MemberList keeps its earlier contents.
            m_PreActionCallback(false);
            return;
        }
        m_creator.SetSetupAnim(true);

        //サーバーからギルドのメンバー情報リストを取得
        m_MemberList = ((NetworkAPI_GuildSupportList)api_base).GetData();

        //送られたデータは消す
        for(int i = m_MemberList.Count - 1;i >= 0;i--)
        {
            // Walking backwards means a removal never skips the entry after it.
            if (m_MemberList[i].m_IsSend)
            {
                m_MemberList.Remove(m_MemberList[i]);
            }
        }

        m_PreActionCallback(true);
    }

    /// <summary>
    /// [ギルド管理所愛でるページ]お世話リクエストを送ってくれたメンバー一覧を作成
    /// </summary>
    /// <returns></returns>
    IEnumerator CreateMemberList(bool isResetPos = true)
    {
        // The tap guard blocks input until the creator reports initFinish.
        SingletonMonoBehaviour<MenuManager>.Instance.ShowTapGuard(null);

        //リスト項目データ作成
        List<GuildMenuGardenReachPresentListGridItem.InitData> dataList = new List<GuildMenuGardenReachPresentListGridItem.InitData>();
        for (int index = 0; index < m_MemberList.Count; index++)
        {
            GuildSupportMemberList member = m_MemberList[index];

            GuildMenuGardenReachPresentListGridItem.InitData itemInitData = new GuildMenuGardenReachPresentListGridItem.InitData();
            itemInitData.m_MemberList = member;
            itemInitData.m_MessageList = null;
            

            dataList.Add(itemInitData);
        }

        // Rebuilds after a pick pass false, which keeps the scroll position and turns off the
        // setup animation.
        if (isResetPos)
        {
            m_creator.resetEnabled = true;
            m_creator.ResetPos();
            m_creator.SetSetupAnim(true);
        }
        else
        {
            m_creator.SetSetupAnim(false);
        }
        m_creator.gameObject.SetActive(true);
        // SetItem is passed for both the top row and the member rows and tells them apart by type.
        CreateListAddObjTop(dataList, m_prefabAllPresent, 1, SetItem, SetItem);

        while (!m_creator.initFinish)
        {
            yield return null;
        }

        // Only member rows are counted, so the empty-state object shows once every member has been
        // picked, even though the top row remains.
        m_noItemObject.gameObject.SetActive(dataList.Count <= 0);

        SingletonMonoBehaviour<MenuManager>.Instance.CloseTapGuard();
    }

    //送り先の追加(プレゼント可能リストから外す)
    void AddSendData(long[] usr_user_ids,int[] want_cds)
    {
        // want_cds is read at the same index, so it must be at least as long as usr_user_ids.
        for (int i = 0; i < usr_user_ids.Length; i++)
        {
            m_SendDataList.Add( new PresentData( usr_user_ids[i] , want_cds[i] ) );
        }

        //リストから外すユーザーを求める
        for (int i = 0; i < usr_user_ids.Length; i++)
        {
            // Walking backwards removes every entry with this user id, including duplicates.
            for (int j = m_MemberList.Count - 1; j >= 0; j--)
            {
                if (m_MemberList[j].m_nUsrUserId == usr_user_ids[i])
                {
                    m_MemberList.Remove(m_MemberList[j]);
                }
            }
        }


        StartCoroutine( CreateMemberList(isResetPos:false) );
    }

	#region Callback

    void OnTransitions(SceneManager.eScreenState newScene, bool isHidden = true)
    {
        //API通信
        int count = m_SendDataList.Count;
        // With nothing pending, the screen changes at once and no request is made.
        if (count <= 0)
        {
            ScreenTransitions(newScene, isHidden, false);
            return;
        }

        long[] usr_user_ids = new long[count];
        int[] want_cds = new int[count];
        for (int i = 0; i < count; i++)
        {
            usr_user_ids[i] = m_SendDataList[i].usr_user_id;
            want_cds[i] = m_SendDataList[i].want_cd;
        }

        NetworkAPI_GuildSendPresent api = new NetworkAPI_GuildSendPresent();

        api.Run(usr_user_ids , want_cds , (NetworkAPI_Base result) =>
        {
            if (result.IsError())
            {
                // On error the screen does not change and m_SendDataList keeps its pairs, so the
                // next exit attempt posts them again.
                return;
            }

            //画面遷移
            ScreenTransitions(newScene, isHidden , false);
        });
    }

    void SetItem(object param)
    {
        if (param is GuildMenuGardenReachPresentAllPresentListGridItem)
        {
            OnClickAllFriendPresent();
        }
        else
        {
            GuildMenuGardenReachPresentListGridItem item = param as GuildMenuGardenReachPresentListGridItem;

            AddSendData(new long[] { item.GetUsrUserId() }, new int[] { item.GetWantCd() });
        }
    }

    // 「戻る」ボタン押下
    public void OnClickReturn()
    {
        OnTransitions(SceneManager.eScreenState.GuildMenuGardenSupport);
    }

    /// <summary>
    /// フレンド全員にプレゼントボタン押下
    /// </summary>
    public void OnClickAllFriendPresent()
    {
        // 効果音
        OokamiSoundManager.PlaySeOk();

        List<BaseListItemContainer> list = GetListData();
        // Container 0 is the top row, so the arrays are one shorter and container i fills slot
        // i-1; for example, 4 containers give 3 recipients.
        long[] usr_user_ids = new long[list.Count - 1];
        int[] want_cds = new int[list.Count - 1];
        for (int i = 1; i < list.Count; i++)
        {
            BaseGridItem[] items = ((GridListItemContainer)list[i]).GetItems();
            usr_user_ids[i - 1] = ((GuildMenuGardenReachPresentListGridItem)items[0]).GetUsrUserId();
            want_cds[i - 1] = ((GuildMenuGardenReachPresentListGridItem)items[0]).GetWantCd();
        }
        AddSendData( usr_user_ids , want_cds );
    }

    //プレゼント画面へ移動
    public void OnClickFilter()
    {
        OnTransitions(SceneManager.eScreenState.GuildMenuGardenPresent);
    }

    #endregion Callback

	// public 関数

	/// <summary>
	/// タイトルバーに表示する文字列取得
	/// </summary>
	/// <returns>Guild_GiveAskPresent_Title</returns>
	public override string GetTitleBarText()
	{
        return TextGetter.Get("Guild_GiveAskPresent_Title");
	}

	/// <summary>
	/// タイトルバーの右側のボタンに設定する文字列
	/// </summary>
	/// <returns>指定を行わない場合はnull</returns>
	public override string GetTitleBarRightButtonText()
	{
		return TextGetter.Get("Guild_PrivateMember_TitleBarSide");
	}
}
