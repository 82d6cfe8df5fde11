/*
 * Shows the guild's corps presets as a scrolling list and turns taps on a row or on the preset
 * detail dialog into dialogs, popups and network requests. CreateListCoroutine builds the list
 * from GuildDataManager's preset list, splitting off the preset numbered 99 into a separate top
 * object. Row taps go through tapCallback, and detail-dialog taps go through DialogCallback.
 * m_nOpenPresetDetailNum remembers which preset's detail is open. That index and a scroll position
 * travel through SceneManager transfer data, so OnEnable can reopen the same dialog when the
 * player returns from the unit detail screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// メニュー一覧
/// </summary>
public class GuildMenuCorpsPreset : OokamiBaseMenu
{
    /// <summary>
    /// Extra height handed to AddLastContainerPanelHeight once the scroll list has finished
    /// initialising.
    /// </summary>
    private const int CONST_ADD_LASTITEM_PANEL = 105;
    
    /// <summary>
    /// Prefab passed to CreateListAddObjTop as the list's top object; its first item is later
    /// activated and initialised with the summary of the preset numbered 99.
    /// </summary>
    [SerializeField]
    GridListItemContainer	    m_prefabItemFrontLine;		/// プレハブ定義

    /// <summary>
    /// Index of the preset whose detail dialog tapCorpsDetail last opened. DialogCallback saves it
    /// as ReturnPresetIndex before leaving for unit detail, and ArcanaCloseCallback reopens the
    /// dialog with it.
    /// </summary>
    int m_nOpenPresetDetailNum;
    // Use this for initialization
    void Awake() 
    {
        // SetScreenNo has to run before the next line, because that line adds m_ScreenNo to the
        // preload list.
        SetScreenNo(SceneManager.eScreenState.GuildMenuCorpsPreset);
        m_PreLoadList.Add(m_ScreenNo);
        // The organization screen is preloaded because OnClickReturn transitions to it.
        m_PreLoadList.Add((int)SceneManager.eScreenState.GuildMenuCorpsOrganization);
    }

    void Start()
    {
    }

    void OnEnable()
    {
        base.OnEnable();

        // The title bar's return action is OnClickReturn, so backing out of this screen leads to
        // the organization screen.
        SetupTitleBar(OnClickReturn);

		// Returning from unit detail reopens the preset detail dialog that launched it. Both
		// values read here are written in DialogCallback's Detail case just before the transition.
		if ( SingletonMonoBehaviour< SceneManager >.Instance.m_OldScreenNo == (int)SceneManager.eScreenState.UnitDetailMenu  ) {
			// The cast to int throws if "ReturnPresetIndex" was never set, so every path into
			// the unit detail from this screen must store both keys first.
			int nPresetIndex = ( int )SingletonMonoBehaviour< SceneManager >.Instance.GetTransferData( "ReturnPresetIndex" , true ) ;
			float fScrollPosY= ( float )SingletonMonoBehaviour< SceneManager >.Instance.GetTransferData( "ReturnScrollBarPoint" , true ) ;
			// tapCorpsDetail rebuilds the dialog from the current preset data, so edits made
			// elsewhere in the meantime show up. The scroll position is restored through
			// ShowCorpsPresetDialog.
			tapCorpsDetail( nPresetIndex , fScrollPosY ) ;
		}

		// 編成変更からの戻りは、常に通常布陣へ
		if( SingletonMonoBehaviour< SceneManager >.Instance.m_OldScreenNo == (int)SceneManager.eScreenState.GuildMenuCorpsOrganization 
			&& SingletonMonoBehaviour< SceneManager >.Instance.IsTransferDataEnabled( "IsCorpsChangePreset") == true )
		{
			// tapChangeCorps writes IsCorpsChangePreset when a change is confirmed. The
			// IsTransferDataEnabled check above guards this cast, so it only runs when the key
			// exists.
			bool bIsSuccess = ( bool ) SingletonMonoBehaviour< SceneManager >.Instance.GetTransferData( "IsCorpsChangePreset" , true ) ;
		}
    }

    void Update()
    {
        CheckSelfDelete();
    }

    void ScrollListInitiFinishCallback()
    {
        // PreActions registers this as the list's init-finish callback, so the padding is added
        // only after the grid has built its containers.
        AddLastContainerPanelHeight(CONST_ADD_LASTITEM_PANEL);
    }

    /// <summary>
    /// 開く前の準備。同期処理＋非同期処理
    /// (キャンセルした場合は、OnBackKeyが呼ばれるので、初期状態に戻します)
    /// </summary>
    public override void PreviousInit()
    {
        // The list is resized from the footer's height. For a footer of 120 the call becomes
        // AutoResize(-120, 150).
        var heights = SceneManager.Instance.m_CurrentScene.GetFooter().GetHeight();
        m_creator.AutoResize(-heights, heights + 30);
    }

    protected override void PreActions()
    {
        // The callback is registered before the coroutine starts building, so it is in place
        // before the list build begins.
        m_creator.SetInitFinishCallback(ScrollListInitiFinishCallback);
        // The coroutine runs on the SceneManager instance rather than on this menu. Under Unity's
        // rules it therefore keeps running even if this menu's GameObject is deactivated.
        SceneManager.Instance.StartCoroutine(CreateListCoroutine());
        // Preparation is reported as done immediately, without waiting for the coroutine; the list
        // keeps building over the following frames.
        m_PreActionCallback(true);
    }

    //----------------------------------------------------------------------------------
    // 内部でのみ使用する関数
    //----------------------------------------------------------------------------------
    void ItemUpdate(NetworkAPI_Base api = null)
    {
        // Unlike CreateListCoroutine, this passes the whole preset list, including preset number
        // 99, and adds no top object.
        GuildCorpsPresetList preset = GuildDataManager.GetGuildCorpsPresetList();

        base.CreateList<GuildCorpsData>(preset.m_guildCorpsList, 1, this.tapCallback);
    }
    /// <summary>
    /// Splits the presets and builds the list with a top object, then waits for the list to finish
    /// and fills that top object. For presets numbered 1, 2, 3 and 99, the list gets three rows and
    /// the top item receives Init(3, preset 99).
    /// </summary>
    System.Collections.IEnumerator CreateListCoroutine()
    {
        GuildCorpsPresetList presetList = GuildDataManager.GetGuildCorpsPresetList();
        List<GuildCorpsData> presetData = new List<GuildCorpsData>();
        List<GuildCorpsData> tempDataList = new List<GuildCorpsData>();
        for (int ii = 0; ii < presetList.m_guildCorpsList.Count; ++ii)
        {
            // The preset numbered 99 is kept out of the row list and goes only to the top object.
            if (presetList.m_guildCorpsList[ii].m_nPresetNo == 99)
            {
                presetData.Add(presetList.m_guildCorpsList[ii]);
            }
            else
            {
                tempDataList.Add(presetList.m_guildCorpsList[ii]);
            }
        }
        base.CreateListAddObjTop<GuildCorpsData>(tempDataList, m_prefabItemFrontLine, 1, this.tapCallback);
        // Waits one frame at a time until the list creator reports init finished, so the top
        // container exists before GetListItem reads it.
        while (!m_creator.initFinish)
        {
            yield return null;
        }
        // List item 0 is the top object added by CreateListAddObjTop.
        GridListItemContainer objTop = m_creator.GetListItem(0) as GridListItemContainer;
        if (objTop != null)
        {
            GuildMenuCorpsPresetListGridItem item = objTop.GetItems()[0] as GuildMenuCorpsPresetListGridItem;
            if (item != null)
            {
                item.gameObject.SetActive(true);
                // The first argument is the count of ordinary presets. presetData[0] requires that
                // at least one preset is numbered 99.
                item.Init(tempDataList.Count, presetData[0]);
            }
        }
    }

    /// <summary>
    /// Handles taps on a list row. GetClickButtonItem tells which button on the row was pressed.
    /// </summary>
    void tapCallback( object param )
    {
        GuildMenuCorpsPresetListGridItem item = param as GuildMenuCorpsPresetListGridItem;

        GuildCorpsData guildCorps = item.GetParameter() as GuildCorpsData;
        switch (item.GetClickButtonItem())
        {
            case GuildMenuCorpsPresetListGridItem.eTapState.Detail:
                {
                    tapCorpsDetail(item);
                }
                break;
            case GuildMenuCorpsPresetListGridItem.eTapState.Regist:
                {
                    tapRegistCorps(item);
                }
                break;
            case GuildMenuCorpsPresetListGridItem.eTapState.Change:
                {
                    tapChangeCorps(item);
                }
                break;
            case GuildMenuCorpsPresetListGridItem.eTapState.NameChange:
                {
                    // NameChange and CommentChange both go to the same tapChangeName overload and
                    // differ only in the prompt text. Either way the entered text is compared with
                    // m_strCorpsName and sent through NetworkAPI_ChangePresetName.
                    tapChangeName(guildCorps, item.m_index, TextGetter.Get("PopupMessage_PresetCorpsNameEdit"));
                }
                break;
            case GuildMenuCorpsPresetListGridItem.eTapState.CommentChange:
                {
                    tapChangeName(guildCorps, item.m_index, TextGetter.Get("PopupMessage_PresetCorpsFrontlineComment"));
                }
                break;
        }
    }

    /// <summary>
    /// Handles buttons pressed inside the preset detail dialog opened by tapCorpsDetail.
    /// </summary>
    void DialogCallback(object param)
    {
        GuildCorpsPresetDialog item = param as GuildCorpsPresetDialog;
        switch (item.GetBtnType())
        {
            case GuildCorpsPresetDialog.ePreCallbackType.NameChange:
                {
                    tapChangeName(item);
                }
                break;
            case GuildCorpsPresetDialog.ePreCallbackType.Detail:
                {
                    UserUnitListData unitData = item.GetUserUnitData();
                    // The preset index and the dialog's scroll position are saved before leaving,
                    // so OnEnable can reopen the same dialog at the same place on return.
                    SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ReturnPresetIndex", m_nOpenPresetDetailNum);
                    SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ReturnScrollBarPoint", item.GetScrollBarPoint());
					OnTransitionsUnitDetail( unitData ) ;
                }
                break;
            case GuildCorpsPresetDialog.ePreCallbackType.Arcana:
                {
                    MasterArcana.Data arcanaData = item.GetArcanaData();
                    // The arcana detail opens over the preset dialog, and its result callback
                    // always returns true. The unit type comes from the dialog's preset status
                    // info.
                    SingletonMonoBehaviour<MenuManager>.Instance.ShowArcanaDetailDialog(
                                arcanaData.mst_arcana_id, ArcanaDetailDialog.eLayout.Detail, (result) =>
                                {
                                    return true;}, -1, (OokamiConst.eUnitType)item.GetPresetStatusInfo().m_nUnitType);
                }
                break;
        }
    }

    /// <summary>
    /// Polls every frame until MenuManager reports no popup open, then reopens the detail of
    /// m_nOpenPresetDetailNum at the given scroll position.
    /// </summary>
    IEnumerator ArcanaCloseCallback(float bar_point)
    {
        while (SingletonMonoBehaviour<MenuManager>.Instance.IsPopupOpen)
        {
            yield return null;
        }
        tapCorpsDetail(m_nOpenPresetDetailNum, bar_point);
    }
    
    void tapCorpsDetail(GuildMenuCorpsPresetListGridItem item)
    {
        // Opening from a list row always starts the dialog scrolled to 0.
        tapCorpsDetail(item.m_index, 0);
    }

    void tapCorpsDetail(int index, float bar_point = 0)
    {
        // Stored first, so that DialogCallback and ArcanaCloseCallback refer to this preset while
        // the dialog is open.
        m_nOpenPresetDetailNum = index;

        GuildCorpsData data = GuildDataManager.GetGuildCorpsPresetList().GetGuildCorpsData(index);
        // The total parameter is converted to a grade code. Preset number 99 shows the name from
        // its text key instead of its stored m_strCorpsName.
        GuildCorpsPresetDialog.PresetStatusInfo param = new GuildCorpsPresetDialog.PresetStatusInfo(data.m_nUnitShotType, MasterGrade.GetTotalParamToGradeCd(data.m_nCorpsTotalParam), data.m_nCorpsHp, data.m_nCorpsAtk, data.m_nCorpsDef, data.m_nPresetNo == 99 ? TextGetter.Get("SingleBattle_PresetSelectMenu_LendingCorpName") : data.m_strCorpsName);
        List<UserUnitListData> unitList;
        List<GuildMenuGuildBattlePositionActivityGridItem.InitData> arcanaDataList = new List<GuildMenuGuildBattlePositionActivityGridItem.InitData>();
        // ■布陣アルカナ
        unitList = data.GetSettingRegularArcanaUnitList();
        // Fills exactly m_nRegularArcanaCount slots, leaving null where the preset has fewer
        // units. For a count of 3 and one set unit, the slots are [unit, null, null].
        for (int nIdx = 0; nIdx < GuildDataManager.GetGuildCorpsData().m_nRegularArcanaCount; nIdx++)
        {
            UserUnitListData userUnitListData = null;
            if (nIdx < unitList.Count)
            {
                userUnitListData = unitList[nIdx];
            }
            GuildMenuGuildBattlePositionActivityGridItem.InitData initData =
                new GuildMenuGuildBattlePositionActivityGridItem.InitData(
                    GuildMenuGuildBattlePositionActivityGridItem.eLayout.SettingIconNone,
                    false,
                    userUnitListData,
                    index,
                    GuildMenuGuildBattlePositionActivityGridItem.eArcanaListType.Regular,
                    -1);
            arcanaDataList.Add(initData);
        }
        // ■援護アルカナ
        unitList = data.GetSettingSupportArcanaUnitList();
        for (int nIdx = 0; nIdx < GuildDataManager.GetGuildCorpsData().m_nSupportArcanaCount; nIdx++)
        {
            UserUnitListData userUnitListData = null;
            if (nIdx < unitList.Count)
            {
                userUnitListData = unitList[nIdx];
            }
            GuildMenuGuildBattlePositionActivityGridItem.InitData initData =
                new GuildMenuGuildBattlePositionActivityGridItem.InitData(
                    GuildMenuGuildBattlePositionActivityGridItem.eLayout.SettingIconNone,
                    false,
                    userUnitListData,
                    index,
                    GuildMenuGuildBattlePositionActivityGridItem.eArcanaListType.Support,
                    -1);
            arcanaDataList.Add(initData);
        }
        unitList = data.GetSettingArcanaUnitList();
        for (int nIdx = 0; nIdx < GuildDataManager.GetGuildCorpsData().m_nArcanaCount; nIdx++)
        {
            UserUnitListData userUnitListData = null;
            if (nIdx < unitList.Count)
            {
                userUnitListData = unitList[nIdx];
            }
            GuildMenuGuildBattlePositionActivityGridItem.InitData initData =
                new GuildMenuGuildBattlePositionActivityGridItem.InitData(
                    GuildMenuGuildBattlePositionActivityGridItem.eLayout.SettingIconNone,
                    false,
                    userUnitListData,
                    index,
                    GuildMenuGuildBattlePositionActivityGridItem.eArcanaListType.Common,
                    -1);
            arcanaDataList.Add(initData);
        }

        List<GuildMenuCorpsPresetCorpGridItem.InitData> corpsDataList = new List<GuildMenuCorpsPresetCorpGridItem.InitData>();
        // ii runs from 0 to 2 and is cast to eCorpsType. The switch covers Hp, Atk and Def, and
        // any value that matches none of them leaves unitData null.
        for (int ii = 0; ii < 3; ++ii)
        {
            UserUnitListData[] unitData = null;
            switch ((GuildDataManager.eCorpsType)ii)
            {
                case GuildDataManager.eCorpsType.Hp:
                    {
                        unitData = GuildDataManager.GetUserUnitDataCorps(data.m_strHpUserUnitIds);
                    }
                    break;
                case GuildDataManager.eCorpsType.Atk:
                    {
                        unitData = GuildDataManager.GetUserUnitDataCorps(data.m_strAtkUserUnitIds);
                    }
                    break;
                case GuildDataManager.eCorpsType.Def:
                    {
                        unitData = GuildDataManager.GetUserUnitDataCorps(data.m_strDefUserUnitIds);
                    }
                    break;
            }
            GuildMenuCorpsPresetCorpGridItem.InitData initData = 
                new GuildMenuCorpsPresetCorpGridItem.InitData(unitData, (GuildDataManager.eCorpsType)ii, index, -1, -1, -1);
            corpsDataList.Add(initData);
        }
        // bar_point is passed along so the dialog can restore its scroll position.
        SingletonMonoBehaviour<MenuManager>.Instance.ShowCorpsPresetDialog(
            index, param, arcanaDataList, corpsDataList , DialogCallback, bar_point);
    }

    //----------------------------------------------------------------------------------
    /// <summary>
    /// 編成名変更
    /// </summary>
    /// <param name="item"></param>
    void tapChangeName(GuildCorpsPresetDialog item)
    {
        // The preset is looked up by the dialog's index. An empty input shows an error popup, an
        // unchanged name closes without a request, and any other name is sent to the server.
        GuildCorpsData corps_data = GuildDataManager.GetGuildCorpsPresetList().GetGuildCorpsData(item.GetIndex());
        SingletonMonoBehaviour<MenuManager>.Instance.ShowInputPopup(string.Empty, string.Empty, TextGetter.Get("PopupMessage_PresetCorpsNameEdit"), corps_data.m_strCorpsName, TextGetter.Get(TextGetter.eTag.Common_Ok),
                                                                     (text) => {
                                                                         if (string.IsNullOrEmpty(text))
                                                                         {
                                                                             SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("PopupMessage_PresetCorpsNameSettingError"), null, null, BaseDialog.eTextAnchor.Center, false);
                                                                         }
                                                                         else
                                                                         {
                                                                             if (corps_data.m_strCorpsName == text)
                                                                             {
                                                                                 return true;
                                                                             }
                                                                             NetworkAPI_ChangePresetName request = new NetworkAPI_ChangePresetName();
                                                                             request.Run(corps_data.m_nPresetNo, text,
                                                                                 api => {
                                                                                     // After the response, the name is read back from
                                                                                     // GuildDataManager rather than from the typed text,
                                                                                     // so the dialog shows the stored value.
                                                                                     item.NameChange(GuildDataManager.GetGuildCorpsPresetList().GetGuildCorpsData(item.GetIndex()).m_strCorpsName);

                                                                                     // The dialog's index is also used as the list item
                                                                                     // index to find the row to refresh.
                                                                                     GridListItemContainer objTop = m_creator.GetListItem(item.GetIndex()) as GridListItemContainer;
                                                                                     GuildMenuCorpsPresetListGridItem updateItem = objTop.GetItems()[0] as GuildMenuCorpsPresetListGridItem;
                                                                                     // The row is refreshed from the preset looked up by
                                                                                     // number.
                                                                                     updateItem.ItemUpdate(GuildDataManager.GetGuildCorpsPresetList().GetGuildCorpsDataPresetNo(corps_data.m_nPresetNo), item.GetIndex());
                                                                                 });
                                                                         }
                                                                         return true;
                                                                     }, OokamiConst.CNT_STRING_LENGTH_PARTY, true, OokamiUtil.eInputOption.RemoveAll, (result) => {// キャンセルは何もしない
                                                                                 return false;
                                                                     });
    }
    /// <summary>
    /// Overload used by list rows. Only the row at index is refreshed after the request, since no
    /// detail dialog is involved.
    /// </summary>
    void tapChangeName(GuildCorpsData data , int index , string dialogText)
    {
        GuildCorpsData corps_data = data;
        SingletonMonoBehaviour<MenuManager>.Instance.ShowInputPopup(string.Empty, string.Empty, dialogText , corps_data.m_strCorpsName, TextGetter.Get(TextGetter.eTag.Common_Ok),
                                                                     (text) => {
                                                                         if (string.IsNullOrEmpty(text))
                                                                         {
                                                                             SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("PopupMessage_PresetCorpsNameSettingError"), null, null, BaseDialog.eTextAnchor.Center, false);
                                                                         }
                                                                         else
                                                                         {
                                                                             if (corps_data.m_strCorpsName == text)
                                                                             {
                                                                                 // Returning true here closes the input without
                                                                                 // sending a request when the text matches the
                                                                                 // current name.
                                                                                 return true;
                                                                             }
                                                                             NetworkAPI_ChangePresetName request = new NetworkAPI_ChangePresetName();
                                                                             request.Run(corps_data.m_nPresetNo, text,
                                                                                 api => {
                                                                                     GridListItemContainer objTop = m_creator.GetListItem(index) as GridListItemContainer;
                                                                                     GuildMenuCorpsPresetListGridItem updateItem = objTop.GetItems()[0] as GuildMenuCorpsPresetListGridItem;
                                                                                     updateItem.ItemUpdate(GuildDataManager.GetGuildCorpsPresetList().GetGuildCorpsDataPresetNo(corps_data.m_nPresetNo), index);
                                                                                 });
                                                                         }
                                                                         return true;
                                                                     }, OokamiConst.CNT_STRING_LENGTH_PARTY, true, OokamiUtil.eInputOption.RemoveAll, (result) => {// キャンセルは何もしない
                                                                                 return false;
                                                                     });
    }

    /// <summary>
    /// 布陣選択ボタン
    /// </summary>
    /// <param name="item"></param>
    void tapRegistCorps(GuildMenuCorpsPresetListGridItem item)
    {
        // Asks for confirmation before anything is sent. Yes sends the register request for this
        // preset number, and No just closes.
        GuildCorpsData data = item.GetParameter() as GuildCorpsData;

        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane("", TextGetter.Get("Guild_Corps_Preset_Regist_Confirmation"),
            () => {
                NetworkAPI_GuildRegistPreset api = new NetworkAPI_GuildRegistPreset();
                api.Run(data.m_nPresetNo , (api_base)=>{
                    GuildCorpsPresetList preset = GuildDataManager.GetGuildCorpsPresetList();
                    // On the response, the preset is looked up again by number and the row is
                    // redrawn with its current data.
                    item.ItemUpdate(preset.GetGuildCorpsDataPresetNo(data.m_nPresetNo), item.m_index);
                });
                return true;
            },TextGetter.Get(TextGetter.eTag.Common_Yes), () => {
                return true;
            }, TextGetter.Get(TextGetter.eTag.Common_No));
    }

    /// <summary>
    /// 編成変更ボタン
    /// </summary>
    /// <param name="item"></param>
    void tapChangeCorps(GuildMenuCorpsPresetListGridItem item)
    {
        GuildCorpsData data = item.GetParameter() as GuildCorpsData;

        // Only the HP corps is checked. If every entry it resolves to is null, for example [null,
        // null, null], the error popup is shown and no request is made.
        UserUnitListData[] userData = GuildDataManager.GetUserUnitDataCorps(data.m_strHpUserUnitIds);
        bool isDataUse = false;
        foreach (UserUnitListData user in userData)
        {
            if (user != null)
            {
                isDataUse = true;
                break;
            }
        }

        if (isDataUse == false)
        {
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("GuildCorpsPreset_Change_Error_Title"), TextGetter.Get("GuildCorpsPreset_Change_Error_Message"));
            return;
        }

        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane(string.Empty, TextGetter.Get("Guild_Corps_Preset_Change_Confirmation"),
            () =>
            {
                NetworkAPI_GuildChangePreset api = new NetworkAPI_GuildChangePreset();
                // Run is given no callback, and the transfer flag below is set right away rather
                // than after a response.
                api.Run(data.m_nPresetNo, null);
                // OnEnable reads this flag when the player comes back from the organization
                // screen.
                SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("IsCorpsChangePreset", true);
                return true;
            }, TextGetter.Get(TextGetter.eTag.Common_Yes), () =>
            {
                return true;
            }, TextGetter.Get(TextGetter.eTag.Common_No));
    }

    /// <summary>
    /// ○Xボタンが押された場合
    /// </summary>
    public void OnClickReturn()
    {
        // This is the same target that Awake preloads.
        ScreenTransitions(SceneManager.eScreenState.GuildMenuCorpsOrganization);
    }

    public override string GetTitleBarText()
    {
        // The title is read through TextGetter from this text key.
        return TextGetter.Get("Guild_CorpsPreset_Title");
    }

}
