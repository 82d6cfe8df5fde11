/*
 * Shows today's normal login bonus alongside an upcoming special bonus, both taken from a
 * LoginBonusData passed in exParam. Init sets up the center button and callback, then fills the
 * normal bonus name and message. It also shows the special bonus's day count and name, and loads
 * an icon for each bonus. The center button reports button 0 without playing a sound.
 */
using UnityEngine;

/// <summary>
/// 毎日ログインボーナスダイアログクラス
/// </summary>
public class LoginBonusNormalDialog : SubDialog {

    [SerializeField]
    private UILabel m_NormalBonusName;
    [SerializeField]
    private LoadIcon m_NormalBonusIcon;
    [SerializeField]
    private UILabel m_NormalBonusGetMessage;
    [SerializeField]
    private UILabel m_AfterDays;
    [SerializeField]
    private UILabel m_SpecialBonusName;
    [SerializeField]
    private LoadIcon m_SpecialBonusIcon;

    private LoginBonusData m_UserLoginBonus;

    void OnEnable() {

    }

    /// <summary>
    /// ダイアログ表示処理
    /// </summary>
    /// <param name="param"></param>
    override public void Init(stDialogEntity param) {
        
        OokamiUtil.SetLabelM(lbCenter, param.centerBtn, UtilColor.White);
        btnCenter.SetEnable(lbCenter, true, UtilColor.GreenOutLine);  
        SetBtnType(param.btnType);

        lbCenter.text = param.centerBtn;
        callback = param.btnFunc;        
        // Both m_NormalBonus and m_SpecialBonus must be present in the passed data, because each
        // is read directly below.
        m_UserLoginBonus = param.exParam as LoginBonusData;

        OokamiUtil.SetLabelL(m_NormalBonusName, m_UserLoginBonus.m_NormalBonus.m_LoginBonusItemName, UtilColor.White);
        OokamiUtil.SetLabelM(m_NormalBonusGetMessage, m_UserLoginBonus.m_NormalBonus.m_Message, UtilColor.White);
        // The day count is shown as a bare number; any surrounding wording comes from the prefab
        // rather than this code.
        OokamiUtil.SetLabelM(m_AfterDays, m_UserLoginBonus.m_SpecialBonus.m_AfterDays.ToString(),UtilColor.White);
        OokamiUtil.SetLabelL(m_SpecialBonusName, m_UserLoginBonus.m_SpecialBonus.m_LoginBonusItemName, UtilColor.White);

        LoginBonusData.BonusData normal_bonus = m_UserLoginBonus.m_NormalBonus;
        m_NormalBonusIcon.SetIconSprite(normal_bonus.m_PresentCd, normal_bonus.m_PresentId, normal_bonus.m_SlotCd);

        LoginBonusData.BonusData special_bonus = m_UserLoginBonus.m_SpecialBonus;
        // The special icon is resolved the same way as the normal one, from present code, id and
        // slot code.
        m_SpecialBonusIcon.SetIconSprite(special_bonus.m_PresentCd, special_bonus.m_PresentId, special_bonus.m_SlotCd);
    }

	public override void SetSize(Vector2 size){}

    /// <summary>
    /// No sound effect is played here, unlike the other confirming dialogs.
    /// </summary>
    public void OnClickCenter() { OnClick(0); }
}
