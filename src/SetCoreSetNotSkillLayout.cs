/*
 * Shows one core without skill information. Init keeps the core, writes its name in yellow and its
 * HP, attack, defense and cure in white, sets up the core icon and copies the favorite flag.
 * Nothing is shown until Init runs.
 */
using UnityEngine;

public class SetCoreSetNotSkillLayout : SubDialog
{
    private UserUnitListData m_unitData;

    private UserCoreData m_coreData;

    private DialogCallbackEx equipCoreCompleteCallback;

    private DialogCallback returnCallback;

    private bool m_isEquip;

    private bool m_isFavoConnect;

    private bool m_isFavorite;

    [SerializeField]
    public UILabel m_name;

    [SerializeField]
    public CoreListGridItem m_coreIcon;

    [SerializeField]
    public UILabel m_hp;

    [SerializeField]
    public UILabel m_atk;

    [SerializeField]
    public UILabel m_def;

    [SerializeField]
    public UILabel m_cure;

    public void Init(UserCoreData item)
    {
        m_coreData = item;

        // Both item and its MasterData are dereferenced directly here, so neither may be null.
        OokamiUtil.SetLabelM(m_name, m_coreData.MasterData.name, UtilColor.Yellow);
        OokamiUtil.SetLabelS(m_hp, m_coreData.CoreHp.ToString(), UtilColor.White);
        OokamiUtil.SetLabelS(m_atk, m_coreData.CoreAtk.ToString(), UtilColor.White);
        OokamiUtil.SetLabelS(m_def, m_coreData.CoreDef.ToString(), UtilColor.White);
        OokamiUtil.SetLabelS(m_cure, m_coreData.CoreCure.ToString(), UtilColor.White);

        m_coreIcon.Init(0, m_coreData, false);

        // This is a copy of a bool taken when Init runs, so later changes to the core's Favorite
        // do not reach it.
        m_isFavorite = m_coreData.Favorite;
    }

    private void Start()
    {

    }
}
