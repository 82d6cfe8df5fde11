/*
 * Shows one login bonus from a LoginBonusData passed in exParam. Init styles and enables the
 * center button, applies the button type and stores the callback. It then fills the name, message,
 * icon and title from the normal bonus. The center button plays the cancel sound and reports
 * button 0.
 */
using UnityEngine;

/// <summary>
/// 毎日ログインボーナスダイアログクラス
/// </summary>
public class LoginBonusEventDialog : SubDialog {

    [SerializeField]
    private UILabel m_NormalBonusName;
    [SerializeField]
    private LoadIcon m_NormalBonusIcon;
    [SerializeField]
    private UILabel m_NormalBonusGetMessage;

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

        // This writes the raw button text again after SetLabelM has styled the label.
        lbCenter.text = param.centerBtn;
        callback = param.btnFunc;        
        // exParam must be a LoginBonusData with m_NormalBonus set, because the lines below read it
        // without a null check.
        m_UserLoginBonus = param.exParam as LoginBonusData;

        OokamiUtil.SetLabelL(m_NormalBonusName, m_UserLoginBonus.m_NormalBonus.m_LoginBonusItemName, UtilColor.White);
        OokamiUtil.SetLabelM(m_NormalBonusGetMessage, m_UserLoginBonus.m_NormalBonus.m_Message, UtilColor.White);
        LoginBonusData.BonusData normal_bonus = m_UserLoginBonus.m_NormalBonus;
        // The icon is chosen from the bonus's present code, present id and slot code together.
        m_NormalBonusIcon.SetIconSprite(normal_bonus.m_PresentCd, normal_bonus.m_PresentId, normal_bonus.m_SlotCd);
        lbTitle.text = normal_bonus.m_LoginBonusTitle;
    }

	public override void SetSize(Vector2 size){}

    public void OnClickCenter() {
        // The cancel sound is played even though this is the dialog's only confirming button.
        OokamiSoundManager.PlaySeCancel();
        OnClick(0);
    }
}
