/*
 * Fills a star-completion popup from a QuestClassData. Up to three star conditions from the
 * quest's master data are listed with check icons, a gauge shows the fraction cleared, and the
 * reward's icon, name and count are shown. Init does the work in one pass, and SetStarSprite turns
 * the two counters Init builds into the gauge value. OnClickCenter closes the popup.
 */
using UnityEngine;

/// <summary>
/// スターコンプリートダイアログ
/// </summary>
public class StarCompleteDialog : SubDialog
{
    [SerializeField]
    private UISprite m_starComp;
    [SerializeField]
    private UISprite[] m_starIcon;
    [SerializeField]
    private UILabel[] m_starTitle;
    [SerializeField]
    private LoadIcon m_loadIcon;
    [SerializeField]
    private UILabel m_itemName;
    [SerializeField]
    private UILabel m_itemCount;

    /// <summary>
    /// Counted up in Init: m_starCnt for each cleared condition and m_starTotalCnt for each
    /// condition found in the star master.
    /// </summary>
    private int m_starCnt;
    private int m_starTotalCnt;


    /// <summary>
    /// ダイアログ生成
    /// </summary>
    /// <param name="param"></param>
    public override void Init(BaseDialog.stDialogEntity param)
    {
        object exParam = param.exParam;

        // exParam has to be a QuestClassData, and its master record supplies the three star ids.
        QuestClassData questClassData = exParam as QuestClassData;

        MasterQuestClass.MasterQuestClassData master = questClassData.MasterData;

        int cntStar = 0;

        // A star id with no master entry is skipped without using a slot, so later stars move up.
        // If star 1 is missing, star 2 fills slot 0.
        MasterStar.MasterStarData starMasterA = MasterStar.Get(master.mst_star_id1.ToString());

        if (starMasterA != null)
        {
            OokamiUtil.SetLabelM(m_starTitle[cntStar], starMasterA.star_desc);
            // Only a flag value of 1 counts as cleared; any other value shows the unchecked icon.
            if (questClassData.StarClearFlag1 == 1)
            {
                m_starCnt++;
                m_starIcon[cntStar].spriteName = "questresult_icon_checkon01";
            }
            else
            {
                m_starIcon[cntStar].spriteName = "questresult_icon_checkoff01";
            }
            cntStar++;
            m_starTotalCnt++;
        }

        MasterStar.MasterStarData starMasterB = MasterStar.Get(master.mst_star_id2.ToString());

        if (starMasterB != null)
        {
            OokamiUtil.SetLabelM(m_starTitle[cntStar], starMasterB.star_desc);
            if (questClassData.StarClearFlag2 == 1)
            {
                m_starCnt++;
                m_starIcon[cntStar].spriteName = "questresult_icon_checkon01";
            }
            else
            {
                m_starIcon[cntStar].spriteName = "questresult_icon_checkoff01";
            }
            cntStar++;
            m_starTotalCnt++;
        }

        MasterStar.MasterStarData starMasterC = MasterStar.Get(master.mst_star_id3.ToString());

        if (starMasterC != null)
        {
            OokamiUtil.SetLabelM(m_starTitle[cntStar], starMasterC.star_desc);
            if (questClassData.StarClearFlag3 == 1)
            {
                m_starCnt++;
                m_starIcon[cntStar].spriteName = "questresult_icon_checkon01";
            }
            else
            {
                m_starIcon[cntStar].spriteName = "questresult_icon_checkoff01";
            }
            cntStar++;
            m_starTotalCnt++;
        }

        SetStarSprite();

        // Slots after the last filled one are hidden. With two stars found, the icon and title in
        // slot 2 are hidden.
        for ( int i = cntStar; i < m_starIcon.Length; i++)
        {
            m_starIcon[i].gameObject.SetActive(false);
            m_starTitle[i].gameObject.SetActive(false);
        }

        int presentCode = questClassData.PresentCd;
        int presentId = questClassData.PresentId;
        int slotCd = questClassData.SlotCd;

        // The icon is set from code, id and slot even when the item lookup below fails.
        m_loadIcon.SetIconSprite(presentCode, presentId, slotCd);

        BaseItem userPresent = PlayerManager.Instance.GetItemToPresent(presentCode, presentId);
        // Without a matching item the error text is shown. Otherwise the name is shown in yellow,
        // with "×N" appended only when PresentCnt is above 1, so a count of 3 adds "×3".
        if (userPresent == null)
        {
            OokamiUtil.SetLabelM(m_itemName, TextGetter.Get("StarCompName_Error"));
        }
        else
        {
            OokamiUtil.SetLabelM(m_itemName, NGUIColorFormatUtil.ChangeColorToString(userPresent.name, UtilColor.YellowFont)+
                (questClassData.PresentCnt <= 1 ? string.Empty : "×"+ questClassData.PresentCnt)
                );
        }

    }

    /// <summary>
    /// スター達成率を更新する
    /// </summary>
    private void SetStarSprite()
    {
        // The fraction is rounded to tenths. 2 of 3 gives 6.67, which rounds to 7, so the fill is
        // 0.7. With no stars found the gauge keeps its current fill and no division by zero
        // happens.
        if (m_starTotalCnt != 0)
        {
            m_starComp.fillAmount = Mathf.Round((float)m_starCnt / (float)m_starTotalCnt * 10) / 10;
        }
    }

    /// <summary>
    /// センターボタンを押したとき
    /// </summary>
    public void OnClickCenter()
    {
        MenuManager.Instance.ClosePopup(code);
    }
}
