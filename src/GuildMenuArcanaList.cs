/*
 * Shows the guild corps' arcana slots as a scrolling grid and lets the player open, change or
 * reset them. When the screen is enabled it sets up the title bar. Unless it is returning from a
 * details screen, it also fills the labels and starts CreateList, which builds the grid from
 * CreateListData and waits for the scroll creator to finish. Every grid tap goes to
 * OnCallbackGridItem, which opens unit detail, opens the arcana setting screen, asks to confirm a
 * reset, or shows an arcana detail dialog. A confirmed reset sends empty settings to the server
 * and rebuilds the grid on success.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildMenuArcanaList : OokamiBaseMenu
{
    [SerializeField]
    private UILabel m_lblArcanaTitleInfo = (UILabel)null;
    [SerializeField]
    private UILabel m_lblArcanaUseGame = (UILabel)null;

    private void Awake()
    {
        this.SetScreenNo(SceneManager.eScreenState.GuildMenuArcanaList);
        // The preload list starts with this screen's number and two fixed entries, and
        // OnTranstionsArcanaSetting passes a copy of it to the next screen.
        this.m_PreLoadList.Add(this.m_ScreenNo);
        this.m_PreLoadList.Add(2800);
        this.m_PreLoadList.Add(2802);
    }

    private void Start()
    {
        // Once the scroll creator finishes initializing, ScrollListInitiFinishCallback adds extra
        // height to the last container panel.
        this.m_creator.SetInitFinishCallback(new Action(this.ScrollListInitiFinishCallback));
    }

    private void Update()
    {
        this.CheckSelfDelete();
    }

    private new void OnEnable()
    {
        base.OnEnable();
        this.SetupTitleBar(new TitleBarPrefab.OnClickCallback(this.OnClickReturn), (TitleBarPrefab.OnClickCallback) null, 0.0f);
        // The title bar is set up on every enable, but when coming back from a details screen the
        // labels and grid are kept, so the list is not rebuilt.
        if (this.IsPreviousScreenDetails(null))
            return;
        this.m_lblArcanaTitleInfo.text = TextGetter.Get("GUild_Menu_Arcana_List_Description");
        this.m_lblArcanaUseGame.text = TextGetter.Get("Guild_Menu_Arcana_List_Use_Game");
        this.StartCoroutine(this.CreateList());
    }

    public override void PreviousInit()
    {
        int height = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
        // The footer height sets both arguments; for example, a footer 100 high gives
        // AutoResize(-100, 140).
        this.m_creator.AutoResize(-height, height + 40);
    }

    private void ScrollListInitiFinishCallback()
    {
        // This pads the end of the list by 130 so the last row is not cut off at the bottom.
        this.AddLastContainerPanelHeight(130, false);
    }

    private IEnumerator CreateList()
    {
        // Items come from CreateListData in its order, and each item's tap is routed to
        // OnCallbackGridItem; ChkNoItems then handles the case of an empty creator.
        this.CreateList<GuildMenuGuildBattlePositionActivityGridItem.InitData>(this.CreateListData(), 1, new Action<object>(this.OnCallbackGridItem), (Action<object>) null);
        this.ChkNoItems(this.m_creator, (GameObject)null);
        // This yields one frame at a time until the creator reports initFinish, so the setup
        // animation only starts on a finished list.
        while (!this.m_creator.initFinish)
            yield return (object)null;
        this.m_creator.SetSetupAnim(false, true);
    }

    private List<GuildMenuGuildBattlePositionActivityGridItem.InitData> CreateListData()
    {
        List<GuildMenuGuildBattlePositionActivityGridItem.InitData> commonItems = new List<GuildMenuGuildBattlePositionActivityGridItem.InitData>();
        List<GuildMenuGuildBattlePositionActivityGridItem.InitData> regularItems = new List<GuildMenuGuildBattlePositionActivityGridItem.InitData>();
        List<GuildMenuGuildBattlePositionActivityGridItem.InitData> supportItems = new List<GuildMenuGuildBattlePositionActivityGridItem.InitData>();
        List<GuildMenuGuildBattlePositionActivityGridItem.InitData> collection = new List<GuildMenuGuildBattlePositionActivityGridItem.InitData>();
        GuildCorpsData guildCorpsData = GuildDataManager.GetGuildCorpsData();
        List<UserUnitListData> settingArcanaUnitList = guildCorpsData.GetSettingArcanaUnitList();
        List<UserUnitListData> regularArcanaUnitList = guildCorpsData.GetSettingRegularArcanaUnitList();
        List<UserUnitListData> supportArcanaUnitList = guildCorpsData.GetSettingSupportArcanaUnitList();
        // Every slot with a unit is flagged true. Empty slots are then added, flagged false with a
        // null unit, until the section reaches its configured count. For example, one regular unit
        // with m_nRegularArcanaCount 3 gives one filled and two empty items; if the units already
        // meet or exceed the count, no padding is added.
        for (int index = 0; index < regularArcanaUnitList.Count; ++index)
            regularItems.Add(new GuildMenuGuildBattlePositionActivityGridItem.InitData(GuildMenuGuildBattlePositionActivityGridItem.eLayout.SettingIconNone, true, regularArcanaUnitList[index], -1, GuildMenuGuildBattlePositionActivityGridItem.eArcanaListType.Regular, -1));
        for (int count = regularItems.Count; count < guildCorpsData.m_nRegularArcanaCount; ++count)
            regularItems.Add(new GuildMenuGuildBattlePositionActivityGridItem.InitData(GuildMenuGuildBattlePositionActivityGridItem.eLayout.SettingIconNone, false, (UserUnitListData) null, -1, GuildMenuGuildBattlePositionActivityGridItem.eArcanaListType.Regular, -1));
        for (int index = 0; index < supportArcanaUnitList.Count; ++index)
            supportItems.Add(new GuildMenuGuildBattlePositionActivityGridItem.InitData(GuildMenuGuildBattlePositionActivityGridItem.eLayout.SettingIconNone, true, supportArcanaUnitList[index], -1, GuildMenuGuildBattlePositionActivityGridItem.eArcanaListType.Support, -1));
        for (int count = supportItems.Count; count < guildCorpsData.m_nSupportArcanaCount; ++count)
            supportItems.Add(new GuildMenuGuildBattlePositionActivityGridItem.InitData(GuildMenuGuildBattlePositionActivityGridItem.eLayout.SettingIconNone, false, (UserUnitListData) null, -1, GuildMenuGuildBattlePositionActivityGridItem.eArcanaListType.Support, -1));
        for (int index = 0; index < settingArcanaUnitList.Count; ++index)
            commonItems.Add(new GuildMenuGuildBattlePositionActivityGridItem.InitData(GuildMenuGuildBattlePositionActivityGridItem.eLayout.SettingIconNone, true, settingArcanaUnitList[index], -1, GuildMenuGuildBattlePositionActivityGridItem.eArcanaListType.Common, -1));
        for (int count = commonItems.Count; count < guildCorpsData.m_nArcanaCount; ++count)
            commonItems.Add(new GuildMenuGuildBattlePositionActivityGridItem.InitData(GuildMenuGuildBattlePositionActivityGridItem.eLayout.SettingIconNone, false, (UserUnitListData) null, -1, GuildMenuGuildBattlePositionActivityGridItem.eArcanaListType.Common, -1));
        // Exactly one reset button is added at the end of the common section, which makes it the
        // last item in the whole list.
        for (int index = 0; index < 1; ++index)
            commonItems.Add(new GuildMenuGuildBattlePositionActivityGridItem.InitData(GuildMenuGuildBattlePositionActivityGridItem.eLayout.SettingIconNone, false, (UserUnitListData) null, -1, GuildMenuGuildBattlePositionActivityGridItem.eArcanaListType.ResetButton, -1));
        // The final order is regular, then support, then common with the reset button.
        collection.AddRange(regularItems);
        collection.AddRange(supportItems);
        collection.AddRange(commonItems);
        return collection;
    }

    private void OnCallbackGridItem(object param)
    {
        GuildMenuGuildBattlePositionActivityGridItem itemActivity = param as GuildMenuGuildBattlePositionActivityGridItem;
        if ((UnityEngine.Object)itemActivity == (UnityEngine.Object)null)
            return;
        // Only three tap states are handled, and any other state does nothing.
        switch (itemActivity.GetTapState())
        {
            case GuildMenuGuildBattlePositionActivityGridItem.eTapState.Icon:
                this.OnTransitionsUnitDetail(itemActivity.GetUserUnitList());
                break;
            case GuildMenuGuildBattlePositionActivityGridItem.eTapState.ArcanaTap:
                OokamiSoundManager.PlaySeOk(0.0f);
                // The reset button uses the same ArcanaTap state as a normal slot, so its arcana
                // type is what tells the two apart.
                if (itemActivity.GetArcanaType() != GuildMenuGuildBattlePositionActivityGridItem.eArcanaListType.ResetButton)
                {
                    // The enum value is passed as an int and becomes the arcana type in the
                    // setting screen's transfer data.
                    this.OnTranstionsArcanaSetting(itemActivity.GetUsrUnitId(), (int) itemActivity.GetArcanaType());
                    break;
                }
                else
                {
                    // ResetArcana is passed as the dialog's callback, so nothing is sent until
                    // that callback runs.
                    SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(TextGetter.Get("Guild_Menu_Arcana_ResetDialogTitle"), TextGetter.Get("Guild_Menu_Arcana_ResetDialogText"), new Func<bool>(this.ResetArcana), BaseDialog.eTextAnchor.Center);
                    break;
                }
            case GuildMenuGuildBattlePositionActivityGridItem.eTapState.ArcanaLongTap:
                MasterArcana.Data arcanaData = itemActivity.GetArcanaData();
                int[] selectedUnitIds = (int[]) null;
                // selectedUnitIds is filled through ref, but only the returned unit type is used
                // here, for the detail dialog.
                OokamiConst.eUnitType corpsSettingInfo = GuildDataManager.GetCorpsSettingInfo(ref selectedUnitIds);
                // A slot with no arcana data ignores a long tap and plays no sound.
                if (arcanaData != null)
                {
                    OokamiSoundManager.PlaySeOk(0.0f);
                    MenuManager instance = SingletonMonoBehaviour<MenuManager>.Instance;
                    int mstArcanaId = arcanaData.mst_arcana_id;
                    OokamiConst.eUnitType unitType = corpsSettingInfo;
                    instance.ShowArcanaDetailDialog(mstArcanaId, ArcanaDetailDialog.eLayout.Detail, (DialogCallback) null, -1, unitType);
                    break;
                }
                else
                    break;
        }
    }

    protected void OnTranstionsArcanaSetting(int usr_unit_id, int arcana_type = 0)
    {
        // The list is copied so the next screen does not share this screen's list.
        List<int> intList = new List<int>((IEnumerable<int>) this.m_PreLoadList);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("PreLoad", (object) intList);
        GuildMenuArcanaSetting.SetTransferData(new GuildMenuArcanaSetting.TransferData(usr_unit_id, arcana_type));
        this.ScreenTransitions(SceneManager.eScreenState.GuildMenuArcanaSetting, true, false);
    }

    public override string GetTitleBarText()
    {
        return TextGetter.Get("Guild_Menu_Arcana_List_Title");
    }

    private void OnClickReturn()
    {
        OokamiSoundManager.PlaySeOk(0.0f);
        this.ScreenTransitions(SceneManager.eScreenState.GuildMenuCorpsOrganization, true, false);
    }

    private bool ResetArcana()
    {
        List<int> ON = new List<int>();
        // All three arrays are empty, so the setting is sent with no arcana in any of the three
        // arguments.
        new NetworkAPI_GuildSettingArcana().Run(ON.ToArray(), ON.ToArray(), ON.ToArray(), (Action<NetworkAPI_Base>) (result =>
        {
            // On error nothing more happens here, and the grid keeps showing the old slots.
            if (result.IsError())
                return;
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("Guild_Menu_Arcana_ResetDialogTitle"), TextGetter.Get("Guild_Menu_Arcana_ResetDialogEndText"), (Func<bool>) null, null, BaseDialog.eTextAnchor.Center, false);
            // After the end popup, the grid is rebuilt from the updated corps data.
            this.StartCoroutine(this.CreateList());
        }));
        // This returns true at once, without waiting for the network result.
        return true;
    }
}
