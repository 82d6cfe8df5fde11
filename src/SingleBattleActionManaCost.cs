/*
 * Shows an action's mana cost as a row of icons by enabling the first N of m_manaIcons. N comes
 * from SingleBattleConst.GetUseManaCost for the serialized action and object codes. The inspector
 * values are applied once, on the first enable, and SetManaCost can replace them and redraw at any
 * time.
 */
using UnityEngine;

/// <summary>
/// マナコストの表示編集クラス.
/// </summary>
public class SingleBattleActionManaCost : MonoBehaviour
{
    /// <summary>
    /// ActionCD.
    /// </summary>
    [SerializeField]
    private GuildBattleConst.eActCd m_eActCd;

    /// <summary>
    /// ObjectCD
    /// </summary>
    [SerializeField]
    private GuildBattleConst.eObjectCd m_eObjectCd;

    /// <summary>
    /// アイコンのリスト.
    /// </summary>
    [SerializeField]
    private UISprite[] m_manaIcons = null;

    /// <summary>
    /// 生成済みかどうか.
    /// </summary>
    private bool m_isCreate = false;


    //===================================================================
    /// <summary>
    /// 開始時処理.
    /// </summary>
    //===================================================================
    void Start()
    {
    }
    //===================================================================
    /// <summary>
    /// 変更時処理.
    /// </summary>
    //===================================================================
    void Update()
    {
    }
    //===================================================================
    /// <summary>
    /// 表示時処理.
    /// </summary>
    //===================================================================
    void OnEnable()
    {
        // Only the first enable draws. After that, the display changes only through SetManaCost.
        if (m_isCreate == true) {
            return;
        }
        ChangeManaCost();
        m_isCreate = true;
    }
    //===================================================================
    /// <summary>
    /// マナコストを変更する.
    /// </summary>
    //===================================================================
    private void ChangeManaCost()
    {
        int nManaCost = SingleBattleConst.GetUseManaCost(m_eActCd, 0, m_eObjectCd);
        // Icons past the cost are disabled. For example, a cost of 2 with 5 icons enables indices
        // 0 and 1. A cost of zero or below hides every icon, and a cost above the array length
        // shows them all.
        for (int i = 0; i < m_manaIcons.Length; ++i) {
            m_manaIcons[i].enabled = (i < nManaCost);
        }
    }

    // 外部向け.

    //===================================================================
    /// <summary>
    /// マナコストをセットする.
    /// </summary>
    //===================================================================
    public void SetManaCost( GuildBattleConst.eActCd actCd, GuildBattleConst.eObjectCd objectCd)
    {
        m_eActCd = actCd;
        m_eObjectCd = objectCd;
        ChangeManaCost();
    }
}
