/*
 * Shows one corps' fixed set of unit slots, held in a serialized IconListGridItem array, inside a
 * larger view such as a preset entry. Init configures every slot with the callbacks and with the
 * corps type cast from index. When an unlock rank is set, Init also moves the unlock marker onto
 * the slot just past the placeable ones. Callers then fill slots by index, and OnSetUnit also
 * rewrites that slot's status label for the stored corps type. Other methods show unit rows by
 * count, decorate every slot with arcana or arce icons, or clear and query the slots.
 */
using UnityEngine;
using System.Collections;

public class GuildMenuCorpsOrganizationCenterItem : ICenterItem
{

    /// <summary>
    /// Twenty slots is only the default size of the serialized slot array; every loop goes by
    /// m_iconLists.Length instead.
    /// </summary>
    private const int UNIT_MAX = 20;


    // Guild.D[90][その他][雑] ユニットセット初期数
    private const int CONST_UNITSET_INIT_NUM = 2;

    [SerializeField]
    private GameObject m_rootUnLock = null;

    [SerializeField]
    private UILabel m_lblUnlCockValue = null;

    [SerializeField]
    private UISprite m_sprRankIcon = null;

    [SerializeField]
    private GameObject[] m_objUnits = null;

    [SerializeField]
    private DragDoubleScrollView m_dragDoubleScroll = null;


    /// <summary>
    /// Corps index from Init, cast to eCorpsType by OnSetupText to choose the Hp, Atk or Def status
    /// string.
    /// </summary>
    private int m_nIndex = 0;

    [SerializeField]
    private IconListGridItem[] m_iconLists = new IconListGridItem[UNIT_MAX];



    /// <summary>
    /// The coroutine override only waits one frame; the real setup is the public Init overload.
    /// </summary>
    protected override IEnumerator Init(int index, object obj)
    {
        yield return null;
    }


    public void Init(int index, int unlock_rank, int placementMax, UserUnitListData[] unit_list, System.Action<IconListGridItem, UnitListGridItem, UnitListGridItem> onDrop, System.Action onDragDropStart, System.Action<GameObject> onDragDropRelease, System.Action<System.Object> onTap, System.Action<System.Object> onLongTap)
    {
        m_nIndex = index;

        // Hidden first, so it stays off when unlock_rank is 0 or no slot index equals
        // placementMax.
        m_rootUnLock.SetActive(false);
        for (int i = 0; i < m_iconLists.Length; ++i)
        {
            IconListGridItem item = m_iconLists[i];
            item.Init(i, placementMax, onDrop, onDragDropStart, onDragDropRelease, onTap, onLongTap, unlock_rank, (GuildDataManager.eCorpsType)index);

            // Example: placementMax 5 with a nonzero rank puts the marker on slot 5, right after
            // placeable slots 0 to 4, and shows the rank number.
            if (unlock_rank != 0 && i == placementMax)
            {
                m_rootUnLock.SetActive(true);
                m_rootUnLock.transform.AttachParent(item.gameObject);
                m_lblUnlCockValue.text = unlock_rank.ToString();
            }
        }

        GuildMemberData data = GuildDataManager.GetMyData();
        // Without own member data, grade 1 and parameter 0 are used.
        UpdateCombatPower(data != null ? data.m_nGradeCd : 1, (uint)(data != null ? data.m_nCorpsTotalParam : 0));
    }

    public void UpdateCombatPower(int grade_cd, uint total_param)
    {
        if (m_sprRankIcon == null)
        {
            return;
        }

        // Only the rank icon changes; the sprite name is looked up from the grade code.
        m_sprRankIcon.spriteName = GuildDataManager.GetGradeRankIconSpriteName(grade_cd);
    }

    public void OnSetup(int index, UserUnitListData data)
    {
        // Out-of-range indices are ignored without error.
        if (index < 0 || m_iconLists.Length <= index)
        {
            return;
        }

        m_iconLists[index].OnSetup(data);
    }

    public void OnSetUnit(int index, UnitListGridItem item)
    {
        if (index < 0 || m_iconLists.Length <= index)
        {
            return;
        }
        m_iconLists[index].SetUnit(item);
        // The label is refreshed after every unit change so it shows the new unit's status.
        OnSetupText(index);
    }

    public void OnSetUnit(int index, int user_unit_id)
    {
        if (index < 0 || m_iconLists.Length <= index)
        {
            return;
        }
        m_iconLists[index].SetUnit(user_unit_id);
        OnSetupText(index);
    }

    public void OnSetObjUnits(int unitNum, bool nextSet = true)
    {
        int activeNum = GuildDataManager.GetUnitSetNum(unitNum, nextSet);
        for (int i = 0; i < m_objUnits.Length; ++i)
        {
            // Example: with activeNum 1, rows 0 and 1 still stay on because of the minimum of 2,
            // and every later row is hidden.
            if (i < activeNum || i < CONST_UNITSET_INIT_NUM)
            {
                m_objUnits[i].SetActive(true);
                continue;
            }

            // Sub-scroll height movement is switched off only when row 2, the first row beyond the
            // minimum, gets hidden.
            if (m_dragDoubleScroll != null && i == CONST_UNITSET_INIT_NUM)
            {
                m_dragDoubleScroll.SetMoveHeightSubScroll(false);
            }

            m_objUnits[i].SetActive(false);
        }
    }

    public void OnActiveObjUnits(bool flg)
    {
        for (int i = 0; i < m_objUnits.Length; ++i)
        {
            m_objUnits[i].SetActive(flg);
        }
    }

    public void OnSetupText(int index)
    {
        // No bounds check here: index must be valid, and slots with no matching unit data keep
        // their label.
        UserUnitListData userdata = GuildDataManager.GetUserUnitData(m_iconLists[index].m_user_unit_id);
        if (userdata == null)
        {
            return;
        }

        string command = string.Empty;
        // Corps types other than Hp, Atk and Def produce an empty label string.
        switch ((GuildDataManager.eCorpsType)m_nIndex)
        {
            case GuildDataManager.eCorpsType.Hp:
                command += userdata.DisplayStatusString(OokamiConst.eStatusType.Hp);
                break;
            case GuildDataManager.eCorpsType.Atk:
                command += userdata.DisplayStatusString(OokamiConst.eStatusType.Atk);
                break;
            case GuildDataManager.eCorpsType.Def:
                command += userdata.DisplayStatusString(OokamiConst.eStatusType.Def);
                break;
        }


        ArrayList arrText = new ArrayList();
        arrText.Add(command);
        m_iconLists[index].SetUpdateLabelText(arrText);
    }

    /// <summary>
    /// Clear unit.
    /// </summary>
    public void AllClearUnit()
    {
        for (int i = 0; i < m_iconLists.Length; ++i)
        {
            m_iconLists[i].OnSetup(null);
        }
    }

    /// <summary>
    /// Clear.
    /// </summary>
    public void AllClear()
    {
        for (int i = 0; i < m_iconLists.Length; ++i)
        {
            m_iconLists[i].SetUpdateLabelText(null);
        }
    }


    /// <summary>
    /// ユーザーユニットID存在しているか
    /// </summary>
    /// <returns><c>true</c>, if usr unit identifier was existed, <c>false</c> otherwise.</returns>
    /// <param name="usr_unit_id">User unit identifier.</param>
    public bool ExistUsrUnitId(int usr_unit_id)
    {
        for (int i = 0; i < m_iconLists.Length; ++i)
        {
            IconListGridItem item = m_iconLists[i];

            if (item.m_user_unit_id == usr_unit_id)
            {
                return true;
            }
        }
        return false;
    }

    public void AttachArcanaIcon(ArcanaIcon prefab)
    {
        // Each slot gets its own new instance, with the same offset and 0.23 scale.
        Vector3 offset = new Vector3(-26.5f, 26.5f, 0);
        for (int i = 0; i < m_iconLists.Length; ++i)
        {
            ArcanaIcon icon = MenuManager.WrapToInstantiate(prefab) as ArcanaIcon;
            m_iconLists[i].AttachArcanaIcon(icon, offset, 0.23f);
        }
    }

    /// <summary>
    /// Arcanas the setting active.
    /// </summary>
    /// <param name="preset_no">Preset no.</param>
    public void ArcanaSettingActive(int preset_no)
    {
        for (int i = 0; i < m_iconLists.Length; ++i)
        {
            m_iconLists[i].UpdateArcanaSettingText(preset_no);
        }
    }

    public void ArceSettingActive(GameObject obj, string change_layer, int preset_no)
    {
        for (int i = 0; i < m_iconLists.Length; ++i)
        {
            // Only slots whose unit is set as arce, either in general or in the given preset, get
            // an icon.
            if (PlayerManager.Instance.IsArceSetting(m_iconLists[i].m_user_unit_id) || PlayerManager.Instance.IsArcePresetSetting(preset_no, m_iconLists[i].m_user_unit_id))
            {
                m_iconLists[i].AttachArceIcon(obj, 1f, 0f, 0f, change_layer, preset_no);
            }
        }
    }

    public IconListGridItem GetIcon(int index)
    {
        // Unchecked; an out-of-range index throws IndexOutOfRangeException.
        return m_iconLists[index];
    }
}
