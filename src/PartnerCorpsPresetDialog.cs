/*
 * Shows a corps preset: name, HP, attack, defence, rank, comment, attribute and grade icons, a
 * friend-relation badge and a scroll list with one arcana row. Init takes a PresetStatusInfo, the
 * arcana list, a callback and a scroll bar position from a Hashtable, then builds the list through
 * MenuManager.CreateList. Item taps, long taps and the name button record which action happened
 * and pass the dialog itself to the callback, which reads the result through the getters. Icon
 * taps and long taps also close the popup. SetDepth starts a coroutine that waits for the list
 * build before fixing its layout and panel depth.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PartnerCorpsPresetDialog : SubDialog
{
    /// <summary>
    /// Sprite names for the friend badge, chosen in Init by the relation code.
    /// </summary>
    private const string CONST_STRING_NAME_FRIEND = "common_other_usermark13";

    private const string CONST_STRING_NAME_FOLLOW = "common_other_usermark11";

    private const string CONST_STRING_NAME_FOLLOWER = "common_other_usermark12";

    // プリセットリストのプレハブ
    [SerializeField]
    private GuildMenuCorpsPresetListDialogGridItem[] m_prefabArray;
    
    // Dialogの親
    [SerializeField]
    private BaseListItemContainer m_ContainerPrefab;

    [SerializeField]
    private ScrollListCreator m_creator;

    [SerializeField]
    private UIScrollView m_ScrollView;

    [SerializeField]
    private UIPanel m_ScrollViewPanel;

    [SerializeField]
    private UIScrollBar m_ScrollBar;

    /// <summary>
    /// Indexed by eLabel, so the array needs an entry for each value below Num.
    /// </summary>
    [SerializeField]
    private UILabel[] m_Labels = new UILabel[(int)eLabel.Num];

    [SerializeField]
    private UISprite m_sprUnitType;

    [SerializeField]
    private UISprite m_sprGrade;

    [SerializeField]
    private UISprite m_sprFriendStatus;     //!< フレンドの状態

    [SerializeField]
    private UILabel m_lblFriendStatus;      //!< フレンドのステータス表示ラベル

    /// <summary>
    /// Passed by ref to MenuManager.CreateList so that call can update it.
    /// </summary>
    private bool m_isInit = true;

    private int m_nIndex;

    private UserUnitListData m_UserUnitData;

    private MasterUnit.MasterUnitData m_MasterUnitData;

    private MasterArcana.Data m_ArcanaData;

    /// <summary>
    /// Last action recorded before the callback runs; callers read it through GetBtnType.
    /// </summary>
    private ePreCallbackType m_eType;

    /// <summary>
    /// Preset passed in, returned unchanged by GetPresetStatusInfo; NameChange updates only the
    /// label, not this object.
    /// </summary>
    private PresetStatusInfo m_info;
    private System.Action<object> m_Callback;

    private List<GuildMenuGuildBattlePositionActivityGridItem.InitData> m_ArcanaDataList;
    private List<GuildMenuCorpsPresetCorpGridItem.InitData> m_CorpDataList;

    private int m_nUserUnitType;
    
    private enum eLabel
    {
        CorpsName,
        CorpsHp,
        CorpsAtk,
        CorpsDef,
        CorpsRank,
        UserComment,
        Num
    }

    //! Dialog後のCallback種類
    public enum ePreCallbackType
    {
        NameChange,
        Detail,
        Arcana,
    }

    /// <summary>
    /// Snapshot of the values shown in the dialog; every setter is private, so values are fixed at
    /// construction.
    /// </summary>
    public class PresetStatusInfo
    {
        public PresetStatusInfo(int unit_type, int grade, int hp, int atk, int def, int rank, string comment, string name, int friendCd = 0)
        {
            m_nUnitType = unit_type;
            m_nCorpsGrade = grade;
            m_nCorpsHp = hp;
            m_nCorpsAtk = atk;
            m_nCorpsDef = def;
            m_nCorpsRank = rank;
            m_strUserComment = comment;
            m_strCorpsName = name;
            m_nFriendCd      = friendCd;
        }
        public int m_nUnitType { get; private set; }
        public int m_nCorpsGrade { get; private set; }
        public int m_nCorpsHp { get; private set; }
        public int m_nCorpsAtk { get; private set; }
        public int m_nCorpsDef { get; private set; }
        public int m_nCorpsRank { get; private set; }
        public string m_strUserComment { get; private set; }
        public string m_strCorpsName { get; private set; }
        public int m_nFriendCd { get; private set; }
    }

    public override void Init(BaseDialog.stDialogEntity param)
    {
        // PresetInfo and ScrollBarPoint are required: the field reads below throw when PresetInfo
        // is missing, and ScrollBarPoint must be a boxed float. Callback may be absent and stay
        // null.
        Hashtable exData = param.exParam as Hashtable;
        m_info                = exData["PresetInfo"] as PresetStatusInfo;
        m_ArcanaDataList      = exData["ArcanaDataList"] as List<GuildMenuGuildBattlePositionActivityGridItem.InitData>;
        m_Callback            = exData["Callback"] as System.Action<object>;

        SetText(eLabel.CorpsName, m_info.m_strCorpsName);
        SetText(eLabel.CorpsHp, m_info.m_nCorpsHp.ToString());
        SetText(eLabel.CorpsAtk, m_info.m_nCorpsAtk.ToString());
        SetText(eLabel.CorpsDef, m_info.m_nCorpsDef.ToString());
        SetText(eLabel.CorpsRank, m_info.m_nCorpsRank.ToString());
        SetText(eLabel.UserComment, m_info.m_strUserComment);
        
        m_nUserUnitType = m_info.m_nUnitType;
        m_sprUnitType.spriteName = GuildDataManager.GetAttributeBigSpriteName((OokamiConst.eUnitType)m_info.m_nUnitType);

        m_sprGrade.spriteName = GuildDataManager.GetGradeRankIconSpriteName(m_info.m_nCorpsGrade);

        // The scroll bar value is applied only through the creator's init-finish callback, once
        // the list build has finished.
        float bar_point = (float)exData["ScrollBarPoint"];
        m_creator.SetInitFinishCallback(() =>
        {
            m_ScrollBar.value = bar_point;
        });
        m_creator.SetSetupAnim(false, true);

        // フレンドステータス表示
        m_sprFriendStatus.gameObject.SetActive(true);
        m_lblFriendStatus.gameObject.SetActive(true);
        switch ( m_info.m_nFriendCd )
        {
            case (int)MyUserData.FriendType.Friend:        // フレンド
                m_sprFriendStatus.spriteName = CONST_STRING_NAME_FRIEND;
                m_lblFriendStatus.text = TextGetter.Get("SingleBattle_PartnerSelectDialog_Friend");
                break;
            case (int)MyUserData.FriendType.Follow:            // 自分がフォロー
                m_sprFriendStatus.spriteName = CONST_STRING_NAME_FOLLOW;
                m_lblFriendStatus.text = TextGetter.Get("SingleBattle_PartnerSelectDialog_Follow");
                break;
            case (int)MyUserData.FriendType.Follower:      // 相手からフォロー
                m_sprFriendStatus.spriteName = CONST_STRING_NAME_FOLLOWER;
                m_lblFriendStatus.text = TextGetter.Get("SingleBattle_PartnerSelectDialog_Follower");
                break;
            default:
                m_sprFriendStatus.gameObject.SetActive(false);
                m_lblFriendStatus.gameObject.SetActive(false);
                break;
        }

        OnCreateList();
    }

    private void SetText(eLabel ekind, string text)
    {
        m_Labels[(int)ekind].text = text;
    }
    
    /// <summary>
    /// The list holds a single row, the arcana set prefab with the stored arcana list; item taps
    /// and long taps come back to OnTapGridItem and OnLongTapGridItem.
    /// </summary>
    public void OnCreateList()
    {
        // リストの登録
        List<GuildMenuCorpsPresetListGridItemContainer.InitData> settingGridDataList = new List<GuildMenuCorpsPresetListGridItemContainer.InitData>();

        // アルカナ情報
        settingGridDataList.Add(new GuildMenuCorpsPresetListGridItemContainer.InitData(GetPrefab(GuildCorpsPresetDialog.ePrefabKind.SetArcana), new GuildMenuCorpsPresetSetArcanaListGridItem.InitData(m_ArcanaDataList), GuildCorpsPresetDialog.ePrefabKind.SetArcana));

        MenuManager.CreateList(m_creator, m_ContainerPrefab, ref m_isInit, settingGridDataList, settingGridDataList.Count, OnTapGridItem, OnLongTapGridItem);

    }

    private GuildMenuCorpsPresetListDialogGridItem GetPrefab(GuildCorpsPresetDialog.ePrefabKind kind)
    {
        // Indexed by GuildCorpsPresetDialog.ePrefabKind, so the array needs a slot for each kind
        // used.
        return m_prefabArray[(int)kind];
    }

    private void OnTapGridItem(object param)
    {
        // Any param that is not this grid item type becomes null through the as cast, and the
        // switch then throws.
        var guildMenuGuildBattlePositionActivityGridItem = param as GuildMenuGuildBattlePositionActivityGridItem;

        switch (guildMenuGuildBattlePositionActivityGridItem.GetTapState())
        {
            // Icon tap: looks up master unit data by the unit id as a string, reports Detail, then
            // closes the popup after the callback.
            case GuildMenuGuildBattlePositionActivityGridItem.eTapState.Icon:
                m_MasterUnitData = MasterUnit.Get(guildMenuGuildBattlePositionActivityGridItem.GetUserUnitList().UnitId.ToString());
                m_eType = ePreCallbackType.Detail;
                if (m_Callback != null)
                {
                    m_Callback(this);
                }
                MenuManager.Instance.ClosePopup(code);
                break;

            // Arcana taps and long taps are handled alike: nothing happens without arcana data,
            // and otherwise Arcana is reported while the popup stays open.
            case GuildMenuGuildBattlePositionActivityGridItem.eTapState.ArcanaTap:
            case GuildMenuGuildBattlePositionActivityGridItem.eTapState.ArcanaLongTap:
                var arcanaData = guildMenuGuildBattlePositionActivityGridItem.GetArcanaData();
                if (arcanaData == null)
                {
                    return;
                }

                m_ArcanaData = arcanaData;
                m_eType = ePreCallbackType.Arcana;
                if (m_Callback != null)
                {
                    m_Callback(this);
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// A long tap reports Detail with the param as UserUnitListData, null for any other type, and
    /// closes the popup; it sets m_UserUnitData, while an icon tap sets m_MasterUnitData.
    /// </summary>
    private void OnLongTapGridItem(object param)
    {
        m_UserUnitData = param as UserUnitListData;
        m_eType = ePreCallbackType.Detail;
        if (m_Callback != null)
        {
            m_Callback(this);
        }
        MenuManager.Instance.ClosePopup(code);
    }

    public override int SetDepth(int index, ePopupKind kind = ePopupKind.Normal)
    {
        // The list panel's depth is one above the offset the base returns, and is applied once the
        // list is built.
        int offset = base.SetDepth(index, kind);
        MenuManager.Instance.StartCoroutine(OnSetupDepth(offset + 1));
        return offset;
    }

    /// <summary>
    /// Waits for the creator, then repositions the items and updates the scroll view; soft clipping
    /// of 20 is applied only while the scroll view is enabled.
    /// </summary>
    private IEnumerator OnSetupDepth(int depth)
    {
        while (!m_creator.initFinish)
        {
            yield return null;
        }
        m_creator.Reposition();
        m_creator.GetScrollView().UpdatePosition ();
        if (m_ScrollView.enabled)
        {
            m_ScrollViewPanel.clipSoftness = new Vector2(0, 20);
        }
        m_ScrollViewPanel.depth = depth;
        yield return null;
    }

    /// <summary>
    /// Reports NameChange and leaves the popup open, so the callback can call NameChange with the
    /// new name.
    /// </summary>
    public void OnClickChangeName()
    {
        OokamiSoundManager.PlaySeOk();
        m_eType = ePreCallbackType.NameChange;
        if (m_Callback != null)
        {
            m_Callback(this);
        }
    }

    public void OnClickClose()
    {
        OokamiSoundManager.PlaySeCancel();
        MenuManager.Instance.ClosePopup(code);
    }

    public void NameChange(string name)
    {
        SetText(eLabel.CorpsName, name);
    }

    public int GetIndex()
    {
        return m_nIndex;
    }

    public ePreCallbackType GetBtnType()
    {
        return m_eType;
    }

    public UserUnitListData GetUserUnitData()
    {
        return m_UserUnitData;
    }
    public MasterArcana.Data GetArcanaData()
    {
        return m_ArcanaData;
    }

    /// <summary>
    /// Current scroll bar value, the same kind of value Init reads from ScrollBarPoint.
    /// </summary>
    public float GetScrollBarPoint()
    {
        return m_ScrollBar.value;
    }

    public PresetStatusInfo GetPresetStatusInfo()
    {
        return m_info;
    }

    /// <summary>
    /// Set only by an icon tap.
    /// </summary>
    public MasterUnit.MasterUnitData GetMasterUnitData()
    {
        return m_MasterUnitData;
    }

    /// <summary>
    /// Reads m_UserUnitData, which only a long tap sets.
    /// </summary>
    public int GetMasterUnitId()
    {
        return m_UserUnitData.UnitId;
    }
}
