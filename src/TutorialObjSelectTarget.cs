/*
 * Offers a skip-or-continue choice on a tutorial page and stops the parent TutorialObj from
 * advancing on any other tap. While neither button has been pressed, Update clears
 * TutorialObj.isTap every frame, which also overrides the zoom-in completion that would set it.
 * Each button sets isTap just before calling into TutorialObj, so its tap check passes. The labels
 * use the text for "Skip" and "Yes", falling back to their existing text when that is empty.
 */
using UnityEngine;


public class TutorialObjSelectTarget : MonoBehaviour {

    [SerializeField]TutorialObj m_TutorialObj;
    [SerializeField]UILabel m_LeftLabel;
    [SerializeField]UILabel m_RightLabel;

    private bool isTapButton;
	// Use this for initialization
	void Start () {
        string sts1 = TextGetter.Get("Skip");
        if (sts1 == string.Empty || sts1 == null)
        {
            sts1 = m_LeftLabel.text;
        }
        OokamiUtil.SetLabelOutlineM(m_LeftLabel, sts1, UtilColor.White, UtilColor.GreenOutLine);

        string sts2 = TextGetter.Get("Yes");
        if (sts2 == string.Empty || sts2 == null)
        {
            sts2 = m_RightLabel.text;
        }
        OokamiUtil.SetLabelOutlineM(m_RightLabel, sts2, UtilColor.White, UtilColor.GreenOutLine);
    }
	
	// Update is called once per frame
	void Update () {
        if (!isTapButton)
            m_TutorialObj.isTap = false;
    }

    /// <summary>
    /// アクティブになったら
    /// </summary>
    void OnEnable() {
        isTapButton = false;
        m_TutorialObj.isTap = false;
    }

    /// <summary>
    /// TutorialObj.OnClickTutorial()を呼ぶ
    /// </summary>
    public void OnClickYes() {
        isTapButton = true;
        m_TutorialObj.isTap = true;
        m_TutorialObj.OnClickTutorial();
    }

    /// <summary>
    /// TutorialObj.EndTutorial(bool)を呼ぶ
    /// </summary>
    public void OnClickNo()
    {
        isTapButton = true;
        m_TutorialObj.isTap = true;
        // Passing true runs the skip callback instead of the completion callback.
        m_TutorialObj.EndTutorial(true);
    }
}
