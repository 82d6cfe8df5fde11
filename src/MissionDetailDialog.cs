/*
 * Shows a mission's detail popup. Init first unpacks the mission values from the dialog entity's
 * Hashtable. It then fills the labels, moves the layout down when the description wraps, and shows
 * the reward's name, count and icon. Both click handlers play a sound, run the stored callback and
 * close the popup by its code, so Init must run before either of them.
 */
using System.Collections;
using UnityEngine;

public class MissionDetailDialog : SubDialog
{
    [SerializeField] UILabel m_lblNo;
    [SerializeField] DecorationUI m_uiDecoBG;
    [SerializeField] UILabel m_MissionDesc;
    [SerializeField] UILabel m_PresentName;
    [SerializeField] UILabel m_PresentCountName;
    [SerializeField] UILabel m_GetToProgressValue;
    [SerializeField] LoadIcon m_LoadIcon;
    [SerializeField] Transform m_CenterPos;
    [SerializeField] Transform m_BottomPos;
    [SerializeField] UISprite m_SpriteEntryBtn;
    [SerializeField] UIButton m_EntryBtn;
    [SerializeField] GameObject m_PresentObj;
    [SerializeField] GameObject m_RootObj;
    [SerializeField] UILabel m_lblMissionTitle;
    [SerializeField] UILabel m_lblPresentTitle;
    [SerializeField] UILabel m_lblGetToProgressTitle;

    Vector3 m_CenterSetPos;
    Vector3 m_BottomSetPos;
    Vector3 m_EntryBtnSetPos;
    Vector3 m_PresentCountSetPos;
    Vector3 m_RootObjSetPos;

    [SerializeField]
    DecorationUI decorationUI;

    int missionDescBeforeHeight;

    string m_desc;
    string m_endTime;
    int m_MstAchievementId; 
    int m_ConditionCount;
    int m_ProgressCount;
    int m_PresentId;
    int m_PresentCd;
    int m_PresentCount;
    bool m_isSelectAchieve;

    System.Action m_callback;

    public override void Init(stDialogEntity param)
    {
        this.HashParse(param);   

        // The height is read before the description is assigned at the next step, so it serves as
        // the one-line baseline for the ratio below.
        missionDescBeforeHeight = this.lbTitle.height;

        m_CenterSetPos = this.m_CenterPos.localPosition;
        m_BottomSetPos = this.m_BottomPos.localPosition;
        m_EntryBtnSetPos = this.m_EntryBtn.gameObject.transform.localPosition;
        
        m_lblNo.text = TextGetter.Get("Mission_DetailDialog_Title");
        this.lbTitle.text = this.m_desc;

        m_lblMissionTitle.text = TextGetter.Get("Mission_DetailDialog_EndTime");
        m_MissionDesc.text = this.m_endTime;

        m_lblPresentTitle.text = TextGetter.Get("Mission_DetailDialog_Reward");

        // Integer division counts how many baseline heights the wrapped description now takes. For
        // example, a baseline of 20 and a new height of 60 give 3. That moves the center, bottom
        // and button 45 down and grows the window by 30.
        int descDiv = this.lbTitle.height / missionDescBeforeHeight;
        if (descDiv != 1)
        {
            m_CenterSetPos.y += -15 * descDiv;
            m_CenterPos.localPosition = m_CenterSetPos;

            m_BottomSetPos.y += -15 * descDiv;
            m_BottomPos.localPosition = m_BottomSetPos;

            m_EntryBtnSetPos.y += -15 * descDiv;
            m_EntryBtn.gameObject.transform.localPosition = m_EntryBtnSetPos;

            window.height += 10 * descDiv;

            float pos = m_RootObj.transform.localPosition.y;
            // m_RootObjSetPos starts as a zero vector and only its y is set, so the root ends at x
            // 0, z 0 and y equal to its current y plus 5 per line.
            m_RootObjSetPos.y += pos + 5 * descDiv;
            m_RootObj.transform.localPosition = m_RootObjSetPos;

            decorationUI.Rebuilding();
        }

        // This 15 is added whether or not the description wrapped, and the decoration is rebuilt
        // afterwards so it matches the final window height.
        window.height += 15;
        decorationUI.Rebuilding();

        m_lblGetToProgressTitle.text = TextGetter.Get("Mission_DetailDialog_Progress");
        this.m_GetToProgressValue.text = m_ProgressCount + "/" + m_ConditionCount;
        // The reward is looked up by its code and id. If nothing is found, the name label keeps
        // its previous text, but the count label is still placed beside it.
        BaseItem item = SingletonMonoBehaviour<PlayerManager>.Instance.GetItemToPresent(m_PresentCd, m_PresentId);
        if (item != null)
        {
            m_PresentName.text = item.name;           
        }

        m_PresentCountName.text = "×" + m_PresentCount;

        // 入手した武器・防具・装飾品名の横
        float posX = m_PresentName.gameObject.transform.localPosition.x;
        // The count label starts 10 units past the name's x plus its width, so a longer name
        // pushes the count further right.
        posX += m_PresentName.width + 10;
        m_PresentCountSetPos.x = posX;
        m_PresentCountSetPos.y = m_PresentName.gameObject.transform.localPosition.y;
        m_PresentCountName.gameObject.transform.localPosition = m_PresentCountSetPos;

        //　入手した武器・防具・装飾品のアイコン
        m_LoadIcon.SetIconSprite(m_PresentCd, m_PresentId);

        // The entry button is re-enabled with its "on" sprite for both the sprite and the normal
        // state.
        this.m_EntryBtn.enabled = true;
        this.m_SpriteEntryBtn.spriteName = "common_btn_ssizeon01";
        this.m_EntryBtn.normalSprite = "common_btn_ssizeon01";
        base.lbCenter.text = TextGetter.Get("OK");
    }

    /// <summary>ハッシュの解析を行う</summary>
    private void HashParse(stDialogEntity param)
    {
        // Each key must be present with exactly the cast type. A missing int key or a value of
        // another type makes the cast throw, and a non-Hashtable exParam leaves _exParams null.
        System.Collections.Hashtable _exParams = param.exParam as System.Collections.Hashtable;

        this.m_desc = (string)_exParams["desc"];
        this.m_endTime = (string)_exParams["endTime"];
        this.m_ConditionCount = (int)_exParams["conditionCount"];
        this.m_ProgressCount = (int)_exParams["progressCount"];
        this.m_PresentId = (int)_exParams["present_id"];
        this.m_PresentCd= (int)_exParams["present_cd"];
        this.m_PresentCount = (int)_exParams["present_count"];
        this.m_callback = (System.Action)_exParams["callback"];
    }

    /// <summary>閉じる</summary>
    public void OnClickClose()
    {
        OokamiSoundManager.PlaySeCancel();
        // The callback runs before the popup closes. It is never checked for null.
        m_callback();
        MenuManager.Instance.ClosePopup(this.code);
    }

    /// <summary>エントリー</summary>
    public void OnClickEntry()
    {
        OokamiSoundManager.PlaySeOk();
        m_callback();
        MenuManager.Instance.ClosePopup(this.code);
	}
}
