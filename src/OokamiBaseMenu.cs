/*
 * Serves as a base class for menu screens. It fills a ScrollListCreator with rows made from data
 * lists and shows an empty-list object once the creator has finished. It slides the title bar root
 * and menu root in or out with an iTween value tween. It attaches a shared title bar taken from
 * MenuManager. It moves to detail and profile screens by storing transfer data on SceneManager,
 * including a copy of this menu's preload list. Profile dialogs follow a fixed order: the request
 * stores a layout and close callback, and the network success handler later reads them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OokamiBaseMenu : BaseMenu
{
    #region SerializedMember
    [SerializeField]
    protected UILabel[] m_Labels;
    [SerializeField]
    protected ScrollListCreator m_creator;
    [SerializeField]
    protected BaseListItemContainer prefabItems;
    [SerializeField]
    private GameObject m_objAttachTitleBar = null;
    [SerializeField]
    protected GameObject m_noItemObject;
    [SerializeField]
    private GameObject m_rootTitleBar = null;
    [SerializeField]
    private GameObject m_rootMenuObj = null;
    #endregion //SerializedMember
    #region PrivateMember
    /// <summary>
    /// Only the first list build after this is true calls SetTapAction and StartInit; later builds
    /// call ReInit, so tap actions passed then are not applied.
    /// </summary>
    protected bool m_isInit = true;

    private TitleBarPrefab m_TitleBar = null;
	/// <summary>
	/// Start position and travel distance for the slide animation. They are set by ScreenInSlide,
	/// ScreenOutSlide and PlayScreenAnim before the tween starts, and read on every
	/// UpdateScreenAnim step.
	/// </summary>
	private float m_fAnimMoveValueForTitleBar = 0.0f;
	private float m_fAnimStartPosXForTitleBar = 0.0f;
	protected Vector3 m_vAnimMoveValueForMenuObject = Vector3.zero;
	protected Vector3 m_vAnimStartPosForMenuObject = Vector3.zero;
    #endregion //PrivateMember

    /// <summary>
    /// Kept between SendUserProfile and OnSuccessUserProfile, so the dialog uses the values from
    /// the most recent request.
    /// </summary>
    private UserProfileDialog.eButtonLayout m_layout = UserProfileDialog.eButtonLayout.NoSetting;
    private System.Action<int, int> m_closeUserProfileDialog = null;
    
    #region MonoBehavir
    // Use this for initialization
    void Start()
    {
    }

    void OnEnable()
    {
        base.OnEnable();
        MenuManager.Instance.UpdateHeaderView();
    }
    #endregion //MonoBehabior

    /// <summary>
    /// The coroutine is started on MenuManager's instance, so its lifetime follows that object
    /// rather than this menu.
    /// </summary>
    public YieldInstruction ChkNoItems(ScrollListCreator creator, GameObject noItems=null)
    {
        return MenuManager.Instance.StartCoroutine(IsNothingScrollItem(creator, noItems));
    }

    /// <summary>
    /// Falls back to m_noItemObject when no object is given, and does nothing if neither exists. It
    /// polls every frame until the creator reports initFinish, then shows the object only when the
    /// list is empty.
    /// </summary>
    IEnumerator IsNothingScrollItem(ScrollListCreator creator, GameObject noItems)
    {
        if (noItems == null)
        {
            if (m_noItemObject == null)
            {
                yield break;
            }

            noItems = m_noItemObject;
        }

        while (!creator.initFinish)
        {
            yield return null;
        }

        List<BaseListItemContainer> items = creator.GetListItems();
        noItems.SetActive(items.Count == 0);
    }

    public override void MenuStartInitialize()
    {
        // Null entries in the serialized array are skipped; every other label gets a 1,1 shadow.
        foreach(UILabel label in m_Labels)
        {
            if (label == null)
            {
                continue;
            }
            OokamiUtil.SetLabelOutLine(label, UILabel.Effect.Shadow, UtilColor.Shadow, 1, 1);
        }
    }

    /// <summary>
    /// Groups dataList into rows of culumn entries, each row one container built from prefabItems.
    /// For example, 5 items with culumn 2 give rows [0,1], [2,3], [4]. An empty list produces no
    /// rows.
    /// </summary>
    protected void CreateList<T>(List<T> dataList, int culumn = 1, System.Action<object> actionTap = null, System.Action<object> actionLongTap = null)
    {
        List<ScrollListCreator.stListItem> itemList = new List<ScrollListCreator.stListItem>();
        
        ScrollListCreator.stListItem item = null;
        for(int i = 0; i < dataList.Count; ++i)
        {
            if (i % culumn == 0)
            {
                item = new ScrollListCreator.stListItem(prefabItems, new System.Collections.ArrayList(), false);
                itemList.Add(item);
            }
            item.param.Add(dataList[i]);
        }
        if (m_isInit)
        {
            if (actionTap != null || actionLongTap != null)
            {
                m_creator.SetTapAction(actionTap, actionLongTap);
            }
            m_creator.StartInit(itemList);
            m_isInit = false;
        }
        else
        {
            m_creator.ReInit(itemList);
        }
    }
    /// <summary>
    /// Walks dataList from the end. A positive create_max_count keeps only the last that many
    /// entries; for Count 5 and max 3, indices 4, 3 and 2 are used. A max larger than Count, or -1,
    /// uses all entries.
    /// </summary>
    protected void CreateListReverse<T>(List<T> dataList, int culumn,int create_max_count=-1, System.Action<object> actionTap = null, System.Action<object> actionLongTap = null)
    {
        List<ScrollListCreator.stListItem> itemList = new List<ScrollListCreator.stListItem>();

        ScrollListCreator.stListItem item = null;
        int start_create_idx = 0;
        if(create_max_count != -1)
        {
            if(dataList.Count >= create_max_count)
            {
                start_create_idx = dataList.Count - create_max_count;
            }
        }

        for (int i = dataList.Count - 1; i >= start_create_idx ; i--)
        {
            // A row starts at each index divisible by culumn, and also for the first entry. So
            // Count 4 and culumn 2 give rows [3], [2,1], [0], while Count 5 gives [4,3], [2,1],
            // [0].
            if (i % culumn == 0 || item == null)
            {
                item = new ScrollListCreator.stListItem(prefabItems, new System.Collections.ArrayList(), false);
                itemList.Add(item);
            }
            item.param.Add(dataList[i]);
        }
        if (m_isInit)
        {
            if (actionTap != null || actionLongTap != null)
            {
                m_creator.SetTapAction(actionTap, actionLongTap);
            }
            m_creator.StartInit(itemList);
            m_isInit = false;
        }
        else
        {
            m_creator.ReInit(itemList);
        }
    }

    protected void CreateListAddObjTop<T>(List<T> dataList, BaseListItemContainer addObj, int culumn, System.Action<object> actionTap = null, System.Action<object> actionLongTap = null)
    {
        _CreateListAddObjTop(dataList, addObj, null, culumn, actionTap, actionLongTap);
    }

    protected void CreateListAddObj<T>(List<T> dataList, BaseListItemContainer addObj, int culumn, System.Action<object> actionTap = null, System.Action<object> actionLongTap = null)
    {
        _CreateListAddObjTop(dataList, null, addObj, culumn, actionTap, actionLongTap);
    }

    protected void CreateListAddObjTopAndBottom<T>(List<T> dataList, BaseListItemContainer addObjTop, BaseListItemContainer addObjBottom, int culumn, System.Action<object> actionTap = null, System.Action<object> actionLongTap = null)
    {
        _CreateListAddObjTop(dataList, addObjTop, addObjBottom, culumn, actionTap, actionLongTap);
    }
    

    /// <summary>
    /// Builds the same rows as CreateList. The optional top and bottom containers each become a row
    /// of their own with an empty param list: the top one before the data rows, the bottom one
    /// after them.
    /// </summary>
    private void _CreateListAddObjTop<T>(List<T> dataList, BaseListItemContainer addObjTop, BaseListItemContainer addObjBottom, int culumn, System.Action<object> actionTap = null, System.Action<object> actionLongTap = null)
    {
        List<ScrollListCreator.stListItem> itemList = new List<ScrollListCreator.stListItem>();
        if (addObjTop != null)
        {
            itemList.Add(new ScrollListCreator.stListItem(addObjTop, new System.Collections.ArrayList(), false));
        }

        ScrollListCreator.stListItem item = null;
        for (int i = 0; i < dataList.Count; ++i)
        {
            if (i % culumn == 0)
            {
                item = new ScrollListCreator.stListItem(prefabItems, new System.Collections.ArrayList(), false);
                itemList.Add(item);
            }
            item.param.Add(dataList[i]);
        }

        if (addObjBottom != null)
        {
            itemList.Add(new ScrollListCreator.stListItem(addObjBottom, new System.Collections.ArrayList(), false));
        }

        if (m_isInit)
        {
            if (actionTap != null || actionLongTap != null)
            {
                m_creator.SetTapAction(actionTap, actionLongTap);
            }
            m_creator.StartInit(itemList);
            m_isInit = false;
        }
        else
        {
            m_creator.ReInit(itemList);
        }
    }

    protected List<BaseListItemContainer> GetListData()
    {
        return m_creator.GetListItems();
    }

    /// <summary>
    /// Clears the rows first and then resets the scroll position.
    /// </summary>
    protected void ClearChildListAll()
    {
        m_creator.ClearChildListAll();
        m_creator.ResetPos();
    }


    /// <summary>
    /// コンテナのパネルの高さを足す
    /// isAll==でtrueにすると要素数0でも加算してくれます
    /// </summary>
    /// <param name="height"></param>
    /// <param name="isAll"></param>
    protected void AddLastContainerPanelHeight(int height , bool isAll = false)
    {
        // The new height is based on the first item's height, not on the last item's own height.
        // By default at least two items are needed. With isAll one item is enough, and since the
        // first item is then also the last, it grows by height.
        List<BaseListItemContainer> itemList = GetListData();
        if (itemList != null && itemList.Count > (isAll ? 0 : 1))
        {
            int index = itemList.Count - 1;
            int systemheight = itemList[0].GetPanelHeight();

            itemList[index].SetPanelHeight(systemheight + height);
        }
    }

    public override void ScreenIn(OnComplete _callback)
    {
        // Screens slide in from the right unless a subclass calls ScreenInSlide itself.
        ScreenInSlide(true, _callback);
    }

    protected void ScreenInSlide(bool isFromRightToLeft, OnComplete _callback)
    {
        // The slide needs both roots assigned; otherwise the base class's screen-in is used.
        if (m_rootTitleBar != null && m_rootMenuObj != null)
        {
            // The menu root is placed one screen width to the side it enters from, then travels
            // one width back the other way over 0.25 s.
            m_rootMenuObj.transform.SetPosX(isFromRightToLeft ? Configuration.WIDTH : -Configuration.WIDTH);
            m_vAnimStartPosForMenuObject = m_rootMenuObj.transform.GetPos();
            m_vAnimMoveValueForMenuObject.x = isFromRightToLeft ? -Configuration.WIDTH : Configuration.WIDTH;
            m_vAnimMoveValueForMenuObject.y = 0.0f;
            m_vAnimMoveValueForMenuObject.z = 0.0f;
            PlayScreenAnim(true, 0.25f, _callback);
        }
        else
        {
            base.ScreenIn(_callback);
        }
    }

    public override void ScreenOut(OnComplete _callback)
    {
        ScreenOutSlide(true, _callback);
    }

    protected void ScreenOutSlide(bool isRightMove, OnComplete _callback)
    {
        if (m_rootTitleBar != null && m_rootMenuObj != null)
        {
            m_vAnimStartPosForMenuObject = m_rootMenuObj.transform.GetPos();
            // The travel is measured from the root's current x, so it ends at plus or minus one
            // screen width wherever the root started. For example, starting at x 0 with
            // isRightMove true, it moves by +WIDTH.
            m_vAnimMoveValueForMenuObject.x = (isRightMove ? Configuration.WIDTH : -Configuration.WIDTH) - m_vAnimStartPosForMenuObject.x;
            m_vAnimMoveValueForMenuObject.y = 0.0f;
            m_vAnimMoveValueForMenuObject.z = 0.0f;
            PlayScreenAnim(false, 0.2f, _callback);
        }
        else
        {
            base.ScreenOut(_callback);
        }
    }

    protected override void CompleteScreenInHandler(OnComplete _callback)
    {
        // The base handler runs first, then the creator is notified that the screen has finished
        // moving.
        base.CompleteScreenInHandler(_callback);
        if (m_creator != null)
        {
            m_creator.OnScreenInEnd();
        }
    }

    protected override void CompleteScreenOutHandler(OnComplete _callback)
    {
        base.CompleteScreenOutHandler(_callback);
        if (m_creator != null)
        {
            m_creator.OnScreenOutEnd();
        }
    }

	protected void PlayScreenAnim(bool isScreenIn, float time, OnComplete _callback)
	{
        // Puts this object back at m_DefaultPos so only the two roots move during the slide.
        transform.SetPos(m_DefaultPos);
		if(isScreenIn)
		{
			// On entry the title bar moves from one width left of the default x to the default x.
			// On exit it moves from its current x to -WIDTH.
			m_fAnimStartPosXForTitleBar = m_DefaultPos.x - Configuration.WIDTH;
			m_fAnimMoveValueForTitleBar = Configuration.WIDTH;
			m_rootTitleBar.transform.SetPosX(m_fAnimStartPosXForTitleBar);
		}
		else
		{
			m_fAnimStartPosXForTitleBar = m_rootTitleBar.transform.GetPosX();
			m_fAnimMoveValueForTitleBar = -Configuration.WIDTH - m_fAnimStartPosXForTitleBar;
		}

        Hashtable hashVal = new Hashtable();
		hashVal.Add("from", 0.0f);
		hashVal.Add("to", 1.0f);
		hashVal.Add("time", time);
		// iTween calls these handlers by name on this GameObject, so renaming UpdateScreenAnim or
		// either complete handler stops the calls from arriving. The callback reaches the complete
		// handler as its parameter.
		hashVal.Add("onupdate", "UpdateScreenAnim");
		hashVal.Add("oncomplete", (isScreenIn ? "CompleteScreenInHandler" : "CompleteScreenOutHandler"));
        hashVal.Add("oncompleteparams", _callback);
		hashVal.Add("oncompletetarget", gameObject);
		hashVal.Add("easetype", iTween.EaseType.linear);
	
		// Stops any running tween on this object first, so a slide in and a slide out never drive
		// the roots at the same time.
		iTween.Stop(gameObject);
		iTween.ValueTo(gameObject, hashVal);
    }

    /// <summary>
    /// fRate goes linearly from 0 to 1; at 0.5 each root is halfway along its travel.
    /// </summary>
    private void UpdateScreenAnim(float fRate)
    {
        m_rootTitleBar.transform.SetPosX(m_fAnimStartPosXForTitleBar + (m_fAnimMoveValueForTitleBar * fRate));
        m_rootMenuObj.transform.SetPos(m_vAnimStartPosForMenuObject + (m_vAnimMoveValueForMenuObject * fRate));
    }

    protected GameObject GetAttachTitleBarObj()
    {
        // When no attach object is set, the title bar is parented to this menu's own GameObject,
        // and that choice is cached.
        if (m_objAttachTitleBar == null)
        {
            m_objAttachTitleBar = gameObject;
        }
        return m_objAttachTitleBar;
    }

    /// <summary>
    /// The title bar is fetched from MenuManager and placed only once. Its y is the scene's screen
    /// y minus this menu's y, plus offsetY. Returns false when MenuManager has no title bar to
    /// give. Later calls only repeat Setup and reactivate it.
    /// </summary>
    protected bool SetupTitleBar(TitleBarPrefab.OnClickCallback onClickReturn, TitleBarPrefab.OnClickCallback onClickRightButton = null, float offsetY = 0)
    {
        if (m_TitleBar == null)
        {
            m_TitleBar = MenuManager.Instance.GetTitleBar();
            if (m_TitleBar == null)
            {
                return false;
            }

            m_TitleBar.transform.AttachParent(GetAttachTitleBarObj());
            Vector4 pos = SceneManager.Instance.m_CurrentScene.m_ScreenPos;
            pos.y -= transform.GetPosY() - offsetY;
            pos.z = 0.0f;
            m_TitleBar.transform.SetPos(pos);
        }
        m_TitleBar.Setup(this, onClickReturn, onClickRightButton);
        m_TitleBar.gameObject.SetActive(true);
        return true;
    }

    protected void SetTitleBarPos(Vector3 pos)
    {
        if (m_TitleBar != null)
        {
            m_TitleBar.transform.SetPos(pos);
        }
    }

    protected Vector3 GetTitleBarPos()
    {
        return (m_TitleBar == null) ? Vector3.zero : m_TitleBar.transform.GetPos();
    }

    protected void RefreshTitleBar()
    {
        if (m_TitleBar != null)
        {
            m_TitleBar.Refresh(this);
        }
    }

    public override void DetachTitlebar()
	{
		if(m_TitleBar != null)
		{
			m_TitleBar.Detach();
		}
		// Clearing the reference makes the next SetupTitleBar fetch and place a title bar again.
		m_TitleBar = null;
    }

	/// <summary>
	/// Default title bar values, empty or false; subclasses override them.
	/// </summary>
	public virtual string GetTitleBarText()
	{
        return string.Empty;
    }

	public virtual string GetTitleBarRightButtonText()
	{
        return string.Empty;
	}

	public virtual string GetTitleBarRightButtonOverlaySpriteName()
	{
        return string.Empty;
    }

	public virtual string GetTitleBarRightButtonBadgeLabel()
	{
        return string.Empty;
	}

	public virtual bool IsTitleBarRightButtonBadge()
	{
        return false;
    }

	public bool OnTransitionsGuildMenuGuildProfile(long trn_guild_id, GuildBattleConst.eBattleKind battle_kind = GuildBattleConst.eBattleKind.None)
    {
        // The transfer data records this screen number, so the profile screen knows which screen
        // it came from.
        GuildMenuGuildProfile.SetTransferData(new GuildMenuGuildProfile.TransferData(m_ScreenNo, trn_guild_id, battle_kind));

        // 事前読み込みクラス名リスト確保
        List<int> preLoadList = new List<int>(m_PreLoadList);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("PreLoad", preLoadList);

        ScreenTransitions(SceneManager.eScreenState.GuildMenuGuildProfile, true, false);
        return true;
    }

    /// <summary>
    /// Does not change screen. It stores transfer data, the layout and the close callback, then
    /// requests the profile; the dialog opens only when the request succeeds.
    /// </summary>
    protected bool OnTransitionsUserProfile(long usr_user_id,  System.Action<int, int> callback = null)
    {
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("TargetUserID", (object)usr_user_id);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ReturnBack", (object)m_ScreenNo);

        List<int> preLoadList = new List<int>(m_PreLoadList);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("PreLoad", preLoadList);

        m_layout = UserProfileDialog.eButtonLayout.OtherUser;
        m_closeUserProfileDialog = callback;
        SendUserProfile(System.Convert.ToInt64(usr_user_id));
        return true;
    }


    private void SendUserProfile(long targetUserId)
    {
        NetworkAPI_UserProfile api = new NetworkAPI_UserProfile();
        api.Run(targetUserId, OnSuccessUserProfile, OnErrorUserProfile);
    }

    private void OnSuccessUserProfile(NetworkAPI_Base api)
    {
        // m_layout and m_closeUserProfileDialog hold whatever the latest OnTransitions call
        // stored.
        UserDetailData other_user_data = ((NetworkAPI_UserProfile)api).GetUserData();

        MenuManager.Instance.ShowUserProfileDialog((int)m_layout, other_user_data, equipCoreSelectCallback, m_closeUserProfileDialog);
    }

    /// <summary>
    /// Nothing happens on failure, so no dialog opens and the stored callback is not called.
    /// </summary>
    void OnErrorUserProfile(NetworkAPI_Base api)
    {
    }

    bool equipCoreSelectCallback(object param)
    {
        return true;
    }

    bool ResetListCallback(int num)
    {
        return true;
    }

    /// <summary>
    /// Looks the unit up by its id as a string. When there is no such master data it returns false
    /// without any transition. Unlike the overload below, it also sets the "UnitBook" flag.
    /// </summary>
    protected bool OnTransitionsUnitDetail(int mst_unit_id, SceneManager.eScreenState screen = SceneManager.eScreenState.UnitDetailMenu)
    {
        MasterUnit.MasterUnitData mst_unit_data = MasterUnit.Get(mst_unit_id.ToString());
        if (mst_unit_data == null)
        {
            return false;
        }

        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ReturnBack", (object)m_ScreenNo);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("UnitDetail", mst_unit_data);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("UnitBook", (object)true);
        // 事前読み込みクラス名リスト確保
        List<int> preLoadList = new List<int>(m_PreLoadList);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("PreLoad", preLoadList);

        ScreenTransitions(screen, true, false);
        return true;
    }

    protected bool OnTransitionsUnitDetail(UserUnitListData unit)
    {
        if (unit == null)
        {
            return false;
        }

        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ReturnBack", (object)m_ScreenNo);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("UnitDetail", unit);
        // 事前読み込みクラス名リスト確保
        List<int> preLoadList = new List<int>(m_PreLoadList);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("PreLoad", preLoadList);

        ScreenTransitions(SceneManager.eScreenState.UnitDetailMenu, true, false);
        return true;
    }

   
    protected bool OnTransitionsMaterialDetail(UserMaterialData material)
    {
        if (material == null)
        {
            return false;
        }

        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ReturnBack", (object)m_ScreenNo);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("MaterialDetail", material);
        // 事前読み込みクラス名リスト確保
        List<int> preLoadList = new List<int>(m_PreLoadList);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("PreLoad", preLoadList);

        ScreenTransitions(SceneManager.eScreenState.DepotMaterialDetailMenu, true, false);
        return true;
    }

    protected bool OnTransitionsGuildMenuProfile(GuildMemberData data, System.Action<int,int> callback)
    {        
        // 事前読み込みクラス名リスト確保
        List<int> preLoadList = new List<int>(m_PreLoadList);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("PreLoad", preLoadList);

        // A kind is computed only when the current screen is GuildMenuGuildProfile; everywhere
        // else it stays NoSetting.
        UserProfileDialog.eKind kind = UserProfileDialog.eKind.NoSetting;

        switch ((SceneManager.eScreenState)m_ScreenNo)
        {
            case SceneManager.eScreenState.GuildMenuGuildProfile:
                kind = UserProfileDialog.GetLayout(GuildDataManager.GetGuildState(), (GuildDataManager.eGuildState)data.m_nGuildMemberCd);
                break;
        }

        UserProfileDialog.SetTransferData(kind, (SceneManager.eScreenState)m_ScreenNo, data);

        m_layout = UserProfileDialog.eButtonLayout.GuildMember;
        m_closeUserProfileDialog = callback;
        SendUserProfile(System.Convert.ToInt64(data.m_nUsrUserId));
        return true;
    }

    public void GoToApplicaitonLayerTransition(SceneManager.eScreenState screen)
    {
        ScreenTransitions(screen, true, false);
    }

    /// <summary>
    /// A previous screen listed in exclusion_nos gives false before the list of detail and profile
    /// screens is checked. Otherwise it returns true only for the ten screens in the switch.
    /// </summary>
    public bool IsPreviousScreenDetails(int [] exclusion_nos = null)
    {
        if(exclusion_nos != null)
        {
            for(int i=0;i<exclusion_nos.Length;i++)
            {
                if(exclusion_nos[i] == SceneManager.Instance.m_OldScreenNo)
                {
                    return false;//戻らない
                }
            }
        }

        switch ((SceneManager.eScreenState)SceneManager.Instance.m_OldScreenNo)
        {
             case SceneManager.eScreenState.GardenMaterialDetailMenu:
             case SceneManager.eScreenState.GardenGuildMemberProfileMenu:
             case SceneManager.eScreenState.GardenEnhancementDetailMenu:
             case SceneManager.eScreenState.GardenUnitDetailMenu:
             case SceneManager.eScreenState.DepotEnhancementDetailMenu:
             case SceneManager.eScreenState.DepotCoreAccessoryDetailMenu:
             case SceneManager.eScreenState.UnitDetailMenu:
             case SceneManager.eScreenState.UnitFoodDetailMenu:
             case SceneManager.eScreenState.GuildMenuGuildProfile:
             case SceneManager.eScreenState.GardenAccessoryDetailMenu:
                return true;
        }
        return false;
    }

    protected GameObject GetRootTitleBar()
    {
        return m_rootTitleBar;
    }

    protected GameObject GetRootMenuObj()
    {
        return m_rootMenuObj;
    }

    /// <summary>
    /// Appends in order and keeps duplicates; a null list leaves m_PreLoadList unchanged.
    /// </summary>
    protected void AddPreLoadList(List<int> preLoadList)
    {
        if (preLoadList == null)
        {
            return;
        }

        for (int i = 0; i < preLoadList.Count; i++)
        {
            m_PreLoadList.Add(preLoadList[i]);
        }
    }

}
