/*
 * Animates one unit's experience gauge on a quest result. Init rewinds to the experience the unit
 * had before the quest, and repeated UpdateValue calls with the running amount gained then move
 * the bar, the remaining-experience label and the level text. A level crossing only sets a flag,
 * and AllEnd later either plays the level-up effect for it or marks isFinish. A unit already at
 * its limit level is shown full at once by SetMax; m_expTable stays empty then, so UpdateValue
 * does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// クエストリザルトでうるユーザーユニットの経験値ゲージ
/// </summary>
public class UserGetExpGauge : MonoBehaviour
{
    /// <summary>使用プログレスバー</summary> 
    [SerializeField]
    private UIProgressBar m_progressBar;

    /// <summary>次の経験値ラベル</summary>
    [SerializeField]
    private UILabel m_expLabel;

    /// <summary>レベルラベル</summary>
    [SerializeField]
    private UILabel m_lvLabel;

    /// <summary>レベルアップ時演出時に表示作るオブジェクト</summary>
    [SerializeField]
    private GameObject m_lvupRoot;

    /// <summary>次のレベルまで</summary>
    [SerializeField]
    private GameObject m_nextUnit;

    /// <summary>使用ユーザーユニット情報</summary>
    private UserUnitListData m_unit;

    /// <summary>次のレベルまでの残り</summary>
    private int m_toNext;

    /// <summary> レベルアップカウント </summary>
    private int m_levelUpCnt;

    /// <summary>レベルアップで使う</summary>
    private BaseUIEffectController m_TmpEffect;

    /// <summary>演出回数 </summary>
    public int EffectCnt { get; private set; }

    /// <summary>最大レベルか</summary>
    private int m_maxLevel;

    /// <summary>キャラの今のレベル</summary>
    private int m_unitLevel;

    /// <summary>レベルアップしたか</summary>
    private bool m_isLevelUp = false;

    /// <summary>終了したか</summary>
    public bool isFinish = false;

    /// <summary>獲得経験値</summary>
    private int m_gettingExp;

    /// <summary>キャラのユニット経験値テーブル</summary>
    private Dictionary<int, MasterUnitExpTable.MasterUnitExpTableData> m_expTable = new Dictionary<int, MasterUnitExpTable.MasterUnitExpTableData>();

    public UserUnitListData unit
    {
        get
        {
            return m_unit;
        }
    }

    public void Init(UserUnitListData unit, int getExp)
    {
        if (m_lvupRoot == null)
        {
            m_lvupRoot = SingletonMonoBehaviour<SceneManager>.Instance.GetEffectBase();
        }

        m_unit = unit;
        int unitLv = m_unit.Level;
        // Subtracts the gain to get the experience held before the quest, and the level is looked
        // up from that.
        m_gettingExp = m_unit.Exp - getExp;
        m_unitLevel = MasterUnitExpTable.GetLevel(m_unit.MasterData.unit_exp_table_cd, m_gettingExp);
        // A unit already at its limit before the quest is shown as maxed, and the table stays
        // empty.
        if (m_unit.LimitLevel <= m_unitLevel)
        {
            SetMax();
            return;
        }

        // Tracks the highest table level reached so far, so UpdateValue can detect the next level
        // crossing.
        m_levelUpCnt = m_unitLevel;

        // Loads rows from the pre-quest level up to the current level inclusive, e.g. level 5
        // rising to 7 gives keys 5, 6 and 7.
        for (int i = m_unitLevel; i <= unitLv; ++i )
        {
            m_expTable.Add(i, MasterUnitExpTable.GetData(m_unit.MasterData.unit_exp_table_cd, i));
        }

        InitProgressBar(m_gettingExp, m_expTable[m_unitLevel].unit_level_exp, m_expTable[m_unitLevel].unit_level_next_exp);
    }

    private void InitProgressBar(int currentExp, int minExp, int maxExp)
    {
        int max = maxExp;
        int current = currentExp - minExp;
        // Fraction of the current level's span, e.g. experience 150 with level start 100 and span
        // 200 gives 50 / 200 = 0.25.
        float value = (float)current / (float)max;
        m_progressBar.value = value;
    }

    private void SetMax()
    {
        isFinish = true;
        OokamiUtil.SetLabelS(m_expLabel, TextGetter.Get("Header_ExpGageMaxLevel"));
        m_nextUnit.SetActive(false);
        m_progressBar.value = 1;
        SetLevelText(OokamiUtil.GetLimitOverText(m_unit.LimitLevel, m_unitLevel, UtilColor.Green));
    }

    private void SetLevelText(string currentLevel)
    {
        OokamiUtil.SetLabelS(m_lvLabel, currentLevel + "/" + m_unit.LimitLevel);
    }

    /// <summary>
    /// 追加経験値で値を更新する
    /// </summary>
    /// <param name="exp">追加経験値</param>
    public void UpdateValue(int exp)
    {

        // Nothing is updated when the unit was already at its limit before the quest.
        if (m_expTable.Count == 0)
        {
            return;
        }

        // exp is the running total added so far, not a step, so the level is recomputed from the
        // pre-quest experience each call.
        int nowExp = m_gettingExp + exp;
        int lv = MasterUnitExpTable.GetLevel(m_unit.MasterData.unit_exp_table_cd, nowExp);
        MasterUnitExpTable.MasterUnitExpTableData tmp = MasterUnitExpTable.GetData(m_unit.MasterData.unit_exp_table_cd, lv);

        // Once the tracked level has reached the limit, the gauge switches to its full state and
        // stops updating.
        if (m_levelUpCnt >= m_unit.LimitLevel)
        {
            SetMax();
            return;
        }

        //  Expラベルを更新
        UpdateExpLabel(tmp, exp);

        // レベルアップ処理を走らせる
        if (m_levelUpCnt < tmp.unit_lv)
        {
            // Only one level is added per call, and m_isLevelUp defers the effect to AllEnd.
            m_unitLevel++;
            m_levelUpCnt = tmp.unit_lv;
            m_isLevelUp = true;
            SetLevelText(OokamiUtil.GetLimitOverText(m_unit.LimitLevel, m_unitLevel, UtilColor.Green));
        }

        InitProgressBar(nowExp, tmp.unit_level_exp, tmp.unit_level_next_exp);
    }

    private void UpdateExpLabel(MasterUnitExpTable.MasterUnitExpTableData tbl, int exp)
    {
        // Remaining experience is level start plus span minus current, e.g. 100 + 200 - 150 = 150;
        // a unit whose level equals its limit shows 0.
        int maxExp = tbl.unit_level_exp + tbl.unit_level_next_exp;
        int currentExp = m_gettingExp + exp;

        if (m_unit.Level == m_unit.LimitLevel)
        {
            maxExp = 0;
        }
        else
        {
            maxExp = maxExp - currentExp;
        }

        OokamiUtil.SetLabelS(m_expLabel, maxExp.ToString());
    }

    /// <summary>
    /// レベルアップ演出
    /// </summary>
    private void LevelUp()
    {
        // レベルアップエフェクト
        m_TmpEffect = SingletonMonoBehaviour<EffectManager>.Instance.UIEffectStart
        (
            gameObject,
            EffectManager.e2DEffectCode.UnitLevelup,
            new Vector3(0.0f, 0.0f, 0.0f),
            () => { m_TmpEffect.gameObject.SetActive(false); },
            true
        );

        // 全レベルアップ処理したかのカウント
        ++EffectCnt;
        SetLevelText(OokamiUtil.GetLimitOverText(m_unit.LimitLevel, m_unitLevel, UtilColor.Green));
    }

    public void AllEnd()
    {
        // With a pending level-up the effect plays and isFinish is left unset; otherwise the gauge
        // is marked finished.
        if(m_isLevelUp)
        {
            LevelUp();
            return;
        }

        isFinish = true;
    }
}
