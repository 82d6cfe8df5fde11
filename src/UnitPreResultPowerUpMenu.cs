/*
 * Shows a unit's power-up result: before and after stats, an experience gauge that counts up level
 * by level, level-up and skill level-up effects, and a princess coin popup. PreActions reads the
 * transfer data and calls Init, then starts the enhance effect, whose callback starts the first
 * count-up. Each count-up ends in OnEndUpdateLabel, which either applies one level and chains
 * another count-up through OnEndProc, or calls FinishPowerUp. A tap during the animation jumps
 * straight to the final values through SkipUpdateLabel and SkipProc. A tap after the animation has
 * ended goes back to the power-up menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static OokamiConst;

public class UnitPreResultPowerUpMenu : OokamiBaseMenu 
{

    #region [UnitPreResultPowerUpMenu] Class
    /// <summary>
    /// Gains from the power-up added so far on top of the "before" values. UpdateLabels shows
    /// before + these gains.
    /// </summary>
    public struct EachParam
    {
        public int m_level;
        public float m_hp;
        public float m_atk;
        public float m_def;
        public float m_cure;
        public int m_skillLevel;

        /// <summary>
        /// Adds one level and that level's per-level gains. It is called once for each level
        /// crossed during the animation. m_skillLevel is left unchanged here.
        /// </summary>
        public void Update(PowerUpParam param)
        {
            m_level++;
            m_hp += param.each_level_up_hp;
            m_atk += param.each_level_up_atk;
            m_def += param.each_level_up_def;
            m_cure += param.each_level_up_cure;
        }

        /// <summary>
        /// Replaces the running totals with the whole after-minus-before difference, so a skip
        /// shows the final gains whatever count the animation had reached.
        /// </summary>
        public void ForceUpdate(PowerUpParam param)
        {
            m_level = param.after.Level - param.before.Level;
            m_hp = param.after.Hp - param.before.Hp;
            m_atk = param.after.Atk - param.before.Atk;
            m_def = param.after.Def - param.before.Def;
            m_cure = param.after.Cure - param.before.Cure;
            m_skillLevel = param.after.PassiveSkillLevel - param.before.PassiveSkillLevel;
        }
    }

    [System.Serializable]
    public class StatusLabels
    {
        public UILabel m_lv;
        public UILabel m_hp;
        public UILabel m_atk;
        public UILabel m_def;
        public UILabel m_cure;
        public UILabel m_skillLv;
        public UILabel m_leaderLv;
        public UILabel m_soulUpCnt;
    }
    #endregion

    #region [UnitPreResultPowerUpMenu] Data
    [SerializeField]
    private UITexture m_tex;

    [SerializeField]
    private StatusLabels m_beforeStatus;

    [SerializeField]
    private StatusLabels m_afterStatus;

    [SerializeField]
    private UILabel m_skillName;

    [SerializeField]
    private UILabel m_maxLevel;

    [SerializeField]
    private UILabel m_expVal;

    [SerializeField]
    private IconListGridItem m_icon;

    [SerializeField]
    private UILabel m_unitName;

    [SerializeField]
    private UpdateLabel m_updator;

    [SerializeField]
    private GameObject m_BtnReturn;


    private PowerUpParam m_param;
    private UserUnitListData m_baseData;
    [SerializeField]
    private UIProgressBar m_progressBar;

    [SerializeField]
    private GageSetter m_gageSetter;

    private int m_exp;


    private EachParam m_eachParam;
    private bool m_nextlevel;
    private float m_resultPer;
    private float m_currentPer;
    private BaseUIEffectController m_TmpEffect;
    private MasterUnitExpTable.MasterUnitExpTableData m_levelTable = null;

    /// <summary>
    /// Set once the final state is shown. From then on a tap returns instead of skipping.
    /// </summary>
    private bool m_animationAllEnd = false;
    private bool m_runnableAnimation;
    private bool m_startAnimation = false;

    /// <summary>
    /// Set on the first tap during the animation. OnEndProc then stops chaining further count-ups.
    /// </summary>
    private bool m_skipping = false;
    /// <summary>
    /// Exp added by the first count-up. It is capped at what the current level still needs, or is 0
    /// when the unit is already at its limit level.
    /// </summary>
    private int m_tmpEndVal = 0;
    /// <summary>
    /// Exp already inside the current level when the first count-up starts. OnEndUpdateLabel resets
    /// it to 0, so later levels count from an empty bar.
    /// </summary>
    private int m_startVal = 0;

    private bool m_getPrico;
    private int m_princessCoin;

    private int m_rank;

    private bool isNextTutorial = false;

    [SerializeField]
    private GameObject m_rankObj;

    [SerializeField]
    private UISprite m_rankSprite;

    [SerializeField]
    private GameObject m_objTutorial;

    [SerializeField]
    private GameObject m_objTutorialField;

    [SerializeField]
    private UILabel m_lblTutorialMessage;

    private int m_TutorialIndex;

    private bool m_isAlreadyVoice = false;
    private HANDLE voiceHandle;

    /// <summary>
    /// Exp from the power-up that the count-ups have not shown yet. It drops by each level's share
    /// after every level-up.
    /// </summary>
    private int m_addVal;
    #endregion


    private HANDLE m_countUpSe = HANDLE.NULL;

    /// <summary>
    /// Last value reported by the updater, which is the exp counted so far in the running count-up.
    /// </summary>
    private int m_ExpVal;

    #region [UnitPreResultPowerUpMenu] Unity Function
    /// <summary>
    /// Builds the preload list: this screen, 2301, and the list handed over as "PreLoad2" with 2315
    /// removed.
    /// </summary>
    private void Awake()
    {
        SetScreenNo(SceneManager.eScreenState.UnitPreResultPowerUpMenu);
        this.m_PreLoadList.Add(this.m_ScreenNo);
        this.m_PreLoadList.Add(2301);
        var transferData = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("PreLoad2", false) as List<int>;
        if ((object) transferData != null)
        {
            transferData.Remove(2315);
            this.m_PreLoadList.AddRange((IEnumerable<int>) transferData);
        }
    }


    private void OnEnable()
    {
        base.OnEnable();
        // A tutorial index handed over by the previous screen shows the tutorial overlay.
        // FinishPowerUp and SkipProc advance the message when the index is 8.
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("Tutorial_Index"))
        {
            this.m_TutorialIndex = (int) SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("Tutorial_Index", true);
            this.m_objTutorial.SetActive(true);
        }
        // Remembered so that OnClickReturn can pass "IsUnitPowerUpTutorialBack" on to the power-up
        // menu.
        if (SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("IsUnitPowerUpTutorialNext", true) != null)
            isNextTutorial = true;
        SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();

        // Paired with the release in OnDisable.
        OokamiSoundManager.LoadResource(eSoundGroup.Quest);
    }


    private void Start()
    {
    }


    private void Update()
    {
        this.CheckSelfDelete();
    }


    private void OnDisable()
    {
        OokamiSoundManager.ReleaseResource(eSoundGroup.Quest);
    }


    /// <summary>
    /// Returns early while the handle is still playing, so repeated calls do not stack a second
    /// count sound.
    /// </summary>
    private void PlayCountUpSe()
    {
        if (OokamiSoundManager.IsPlayingSe(m_countUpSe))
            return;

        m_countUpSe = OokamiSoundManager.PlaySe(eSeId.Quest_Score_Count, 0, 0, true);
    }


    /// <summary>
    /// Does nothing unless the count sound is playing. With the default true it removes every SE,
    /// and with false it stops only the count sound.
    /// </summary>
    private void StopCountUpSe(bool isAllRemove = true)
    {
        if (OokamiSoundManager.IsPlayingSe(m_countUpSe) == false)
            return;

        if (isAllRemove == false)
            OokamiSoundManager.StopSe(m_countUpSe);
        else
            OokamiSoundManager.AllRemoveSe();
    }
    #endregion

    #region [UnitPreResultPowerUpMenu] Intrinsic Function
    /// <summary>
    /// Clears the after labels, reads the power-up result, fills the before column and sets up the
    /// gauge. PreActions must set m_rank before calling this.
    /// </summary>
    public void Init()
    {
        //#キャラレベル
        OokamiUtil.SetLabelS(m_afterStatus.m_lv, "");
        OokamiUtil.SetLabelS(m_afterStatus.m_hp, "");
        OokamiUtil.SetLabelS(m_afterStatus.m_atk, "");
        OokamiUtil.SetLabelS(m_afterStatus.m_def, "");
        OokamiUtil.SetLabelS(m_afterStatus.m_cure, "");
        OokamiUtil.SetLabelS(m_afterStatus.m_skillLv, "");

        SetupTitleBar(OnTapScreen, null); 

        // パワーアップで取得する経験値
        m_param = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("PowerUpResult", true) as PowerUpParam;
        m_baseData = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("BaseUnit", true) as UserUnitListData;

        m_getPrico = (bool)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("GetPrico", true);

        m_princessCoin = (int)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("GetPricoCount", true);


        // ベースになるキャラ情報から経験値テーブルを取得
        m_levelTable = MasterUnitExpTable.GetData(m_baseData.MasterData.unit_exp_table_cd, m_baseData.Level);

        // Rank 1 centres the rank object and hides the sprite. Any other rank moves it to x=85 and
        // shows sprite "unit_other_success0" + rank, so rank 2 gives "unit_other_success02".
        if(m_rank == 1)
        {
            m_rankObj.transform.SetPosX(0);
            m_rankSprite.enabled = false;
        }
        else
        {
            m_rankObj.transform.SetPosX(85);
            m_rankSprite.enabled = true;
            m_rankSprite.spriteName = "unit_other_success0" + m_rank;
        }

        // Copies the unit's current core ids into both the before and after results.
        if (m_baseData.Core1 != null)
            m_param.before.userCoreId1 = m_param.after.userCoreId1 = m_baseData.Core1.UserCoreId;
        if (m_baseData.Core2 != null)
            m_param.before.userCoreId2 = m_param.after.userCoreId2 = m_baseData.Core2.UserCoreId;

        // ベースになるキャラの経験値にリザルトの経験値をプラスする
        m_exp = m_baseData.Exp + m_param.add_exp;
        // Example: base Exp 120 and a level table starting at 100 give a start value of 20.
        m_startVal = m_baseData.Exp - m_levelTable.unit_level_exp;
        m_addVal = m_param.add_exp;

        OokamiUtil.SetLabelM(m_unitName, m_baseData.UnitName, UtilColor.CoconutsBrown);
        OokamiUtil.SetLabelS(m_beforeStatus.m_lv, TextGetter.Get("Label_Level") + OokamiUtil.GetLimitOverText(m_baseData.LimitLevel, m_baseData.Level, UtilColor.GreenFont));
        OokamiUtil.SetLabelS(this.m_maxLevel, string.Format(TextGetter.Get("Format_LevelMax"), m_baseData.LimitLevel.ToString()));
        OokamiUtil.SetLabelS(m_beforeStatus.m_hp, m_baseData.DisplayStatusString(eStatusType.Hp, UserUnitListData.eCoreSelect.both));
        OokamiUtil.SetLabelS(m_beforeStatus.m_atk, m_baseData.DisplayStatusString(eStatusType.Atk, UserUnitListData.eCoreSelect.both));
        OokamiUtil.SetLabelS(m_beforeStatus.m_def, m_baseData.DisplayStatusString(eStatusType.Def, UserUnitListData.eCoreSelect.both));
        OokamiUtil.SetLabelS(m_beforeStatus.m_cure, m_baseData.DisplayStatusString(eStatusType.Cure, UserUnitListData.eCoreSelect.both));
        OokamiUtil.SetLabelS(m_beforeStatus.m_skillLv, TextGetter.Get("Label_Level") + m_baseData.PassiveSkillLevel.ToString());

        m_icon.Init(0, m_baseData, false);

        MasterAbility.MasterAbilityData masterAbility = MasterAbility.Get(m_baseData.MasterData.mst_ability_id.ToString());
        OokamiUtil.SetLabelS(this.m_skillName, masterAbility.ability_name);

        // Fraction of the current level's band reached after adding the exp. It is 1 when the
        // table's level equals the limit level. It is clamped at 0 just below.
        m_currentPer = (m_levelTable.unit_lv == m_baseData.LimitLevel) ? 1 : ((float) m_exp - m_levelTable.unit_level_exp) / m_levelTable.unit_level_next_exp;

        if (m_currentPer < 0)
            m_currentPer = 0;

        if(m_baseData.Level >= m_baseData.LimitLevel)
            m_gageSetter.Initialize(1, 1, TextGetter.Get("Header_ExpGageMaxLevel"));
        else
            m_gageSetter.Initialize(m_exp - m_levelTable.unit_level_exp,
                m_levelTable.unit_level_next_exp, (m_levelTable.unit_level_next_exp - (m_baseData.Exp - m_levelTable.unit_level_exp)).ToString());

        // Example: base Exp 120, band 100 to 150 and add_exp 80 give m_exp 200. Since 200 ≥ 150,
        // the first count-up ends at 50 − 20 = 30. With add_exp 10 it would end at 10.
        m_tmpEndVal = (m_exp >= m_levelTable.unit_level_exp + m_levelTable.unit_level_next_exp) ? m_levelTable.unit_level_next_exp - (m_baseData.Exp - m_levelTable.unit_level_exp) : m_addVal;

        SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();
        m_isAlreadyVoice = false;
    }


    /// <summary>
    /// Gauge callback from the updater. It shows m_startVal + val out of the level's next exp, plus
    /// the exp still needed. At the limit level it does nothing.
    /// </summary>
    private void OnUpdateLabel(int val)
    {
        if (m_baseData.Level >= m_baseData.LimitLevel) return;

        m_ExpVal = val;

        m_gageSetter.Initialize(m_startVal + val, m_levelTable.unit_level_next_exp,
            (m_levelTable.unit_level_next_exp - (m_startVal + val)).ToString());
    }

    /// <summary>
    /// Runs when a count-up ends. It decides whether a level was crossed, then chains the next
    /// level or finishes.
    /// </summary>
    private void OnEndUpdateLabel()
    {
        m_updator.Pause();
        StopCountUpSe(false);

        // Continuing the example: 100 + 30 + 20 = 150 reaches the threshold 100 + 50, so the unit
        // levels up.
        int tmpExp = m_levelTable.unit_level_exp + m_ExpVal + m_startVal;
        int tmpLevelExp = m_levelTable.unit_level_exp + m_levelTable.unit_level_next_exp;
        m_startVal = 0;

        if (m_param.before.Level < m_baseData.LimitLevel && tmpExp >= tmpLevelExp)
        {
            m_eachParam.Update(m_param);
            UpdateLabels(m_param);
            // Level and Exp on the base data are advanced, so the next table lookup and the next
            // tmpExp are based on the new level.
            m_baseData.Level++;
            m_baseData.Exp += m_ExpVal;
            m_levelTable = MasterUnitExpTable.GetData(m_baseData.MasterData.unit_exp_table_cd, m_baseData.Level);
            // Example: 80 − 30 leaves 50 exp for the next level's count-up.
            m_addVal -= m_ExpVal;
            // Another count-up is allowed only while the new table's level is below the limit
            // level.
            StartCoroutine(OnEndProc(m_levelTable.unit_lv < m_baseData.LimitLevel));
        }
        else
        {
            FinishPowerUp();
        }
        m_ExpVal = 0;

        // The level-up voice plays at most once per screen, and only for units whose master data
        // sets is_other_voice.
        if (m_isAlreadyVoice == false)
        {
            m_isAlreadyVoice = true;
            if (m_baseData.MasterData.is_other_voice == true)
            {
                VoiceManager.PlayVoice(m_baseData.MasterData.mst_id, OokamiConst.eVoiceGroup.VoiceLevelUp, ref voiceHandle, true);
            }
        }
    }



    /// <summary>
    /// Plays the level-up effect, then fills the gauge and finishes, or starts a count-up for the
    /// next level. It returns early if a skip began during the effect, because SkipProc then takes
    /// over.
    /// </summary>
    private IEnumerator OnEndProc(bool isNext = true)
    {
        //レベルアップエフェクト

        yield return StartCoroutine(this.LevelUpEffectProc());


        //Skip this function.
        if (this.m_skipping) yield break;
        // No further level is allowed. The bar shows max when the final level reaches the limit,
        // and is otherwise empty.
        if (isNext == false)
        {
            if (this.m_param.after.Level >= this.m_baseData.LimitLevel)
            {
                this.m_gageSetter.Initialize(1, 1, TextGetter.Get("Header_ExpGageMaxLevel"));
            }
            else
                this.m_gageSetter.Initialize(0, 1, "0");

            yield return new WaitForSeconds(1f);

            FinishPowerUp();

            yield break;
        }
        
        // The bar is shown full for the level just gained before the next count-up starts.
        m_gageSetter.Initialize(1, 1, TextGetter.Get("Header_ExpGageMaxLevel"));

        if (m_addVal == 0)
        {
            yield return new WaitForSeconds(1f);

            FinishPowerUp();
            
            yield break;
            
        }

        // The next count-up covers the smaller of the new level's band and the remaining exp.
        // Example: band 60 and remaining 50 give 50.
        int endValue = (m_levelTable.unit_level_next_exp > m_addVal) ? m_addVal : m_levelTable.unit_level_next_exp;

        PlayCountUpSe();

        this.m_updator.InitAndUpdate(0, endValue, 1f, OnUpdateLabel, OnEndUpdateLabel);
    }

    /// <summary>
    /// Final step of the animated path. A skill level change plays its effect, which opens the coin
    /// popup at its end. Otherwise the popup opens at once. It then enables the return button and
    /// writes the after values to the base unit.
    /// </summary>
    private void FinishPowerUp()
    {
        if (this.m_param.after.Level >= this.m_baseData.LimitLevel)
        {
            this.m_gageSetter.Initialize(1, 1, TextGetter.Get("Header_ExpGageMaxLevel"));
        }
        if (m_param.before.PassiveSkillLevel != m_param.after.PassiveSkillLevel)
            StartCoroutine(AbilityLevelUpEffectProc());
        else
            ShowPrico();

        if (m_TutorialIndex == 8)
            UnitPowerUpTutorialNext();

        m_animationAllEnd = true;
        m_BtnReturn.SetActive(true);
        UpdateBaseUnitData();
        StartCoroutine(VoiceRemove());
    }

    /// <summary>
    /// Polls once per frame until every SE has stopped, then removes them all.
    /// </summary>
    IEnumerator VoiceRemove()
    {
        var isAllStopVoice = false;
        while(!isAllStopVoice)
        {
            yield return null;
            isAllStopVoice = SoundManager.IsAllStopSe();
        }
        SoundManager.AllRemoveSe();
    }
    /// <summary>
    /// 終了
    /// </summary>
    private void UpdateBaseUnitData()
    {
        // Pauses the updater so that no later callback can run after the final values have been
        // written.
        m_updator.Pause();
        m_baseData.Level = m_param.after.Level;
        m_baseData.Exp = m_exp;
        m_baseData.Atk = m_param.after.Atk;
        m_baseData.Def = m_param.after.Def;
        m_baseData.Cure = m_param.after.Cure;
        m_baseData.Hp = m_param.after.Hp;
        m_baseData.PassiveSkillLevel = m_param.after.PassiveSkillLevel;
    }

    /// <summary>
    /// Jumps to the final result. The level is looked up from the total exp m_exp, and the effect
    /// plays only if that level is above the level the animation had reached.
    /// </summary>
    private void SkipUpdateLabel()
    {
        m_updator.Pause();
        StopCountUpSe();

        int exp = m_exp;
        int tmpLv = m_baseData.Level;

        m_levelTable = MasterUnitExpTable.GetData(m_baseData.MasterData.unit_exp_table_cd, MasterUnitExpTable.GetLevel(m_baseData.MasterData.unit_exp_table_cd, exp));

        StartCoroutine(SkipProc(tmpLv < m_levelTable.unit_lv, exp));
    }

    /// <summary>
    /// Applies the whole after-minus-before gain at once and sets the gauge for the final exp. It
    /// then plays any level-up and skill effects in sequence before marking the animation as ended.
    /// </summary>
    private IEnumerator SkipProc(bool isLevelUp, int exp)
    {
        this.m_eachParam.ForceUpdate(this.m_param);

        if (this.m_param.before.Level != this.m_param.after.Level) UpdateLabels(this.m_param);
        if (this.m_param.after.Level >= this.m_baseData.LimitLevel)
        {
            this.m_gageSetter.Initialize(1, 1, TextGetter.Get("Header_ExpGageMaxLevel"));
        }
        else
        {
            this.m_gageSetter.Initialize(exp - this.m_levelTable.unit_level_exp, this.m_levelTable.unit_level_next_exp,
                (this.m_levelTable.unit_level_next_exp - (exp - this.m_levelTable.unit_level_exp)).ToString());
        }

        if (isLevelUp)
        {
            yield return StartCoroutine(this.LevelUpEffectProc());
        }
        if (this.m_param.before.PassiveSkillLevel != this.m_param.after.PassiveSkillLevel)
        {
            yield return StartCoroutine(this.AbilityLevelUpEffectProc());
        }

        if (this.m_TutorialIndex == 8)
            this.UnitPowerUpTutorialNext();

        m_animationAllEnd = true;
        
    }



    /// <summary>
    /// Writes the after values into the base unit when the screen leaves, so leaving mid-animation
    /// still keeps the result.
    /// </summary>
    protected override void CompleteScreenOutHandler(OnComplete _callback)
    {
        this.m_baseData.Exp = this.m_exp;
        this.m_baseData.Level = this.m_param.after.Level;
        this.m_baseData.PassiveSkillLevel = this.m_param.after.PassiveSkillLevel;
        this.m_baseData.Hp = this.m_param.after.Hp;
        this.m_baseData.Atk = this.m_param.after.Atk;
        this.m_baseData.Def = this.m_param.after.Def;
        this.m_baseData.Cure = this.m_param.after.Cure;

        base.CompleteScreenOutHandler(_callback);

        StopCountUpSe();

        UpdateBaseUnitData();
    }


    /// <summary>
    /// Stops only the count sound, replaces any effect still showing with the unit level-up effect,
    /// and waits until that effect's finish callback runs.
    /// </summary>
    private IEnumerator LevelUpEffectProc()
    {
        StopCountUpSe(false);
        var isFinish = false;
        if (this.m_TmpEffect != null)
        {
            Destroy(this.m_TmpEffect.gameObject);
            this.m_TmpEffect = null;
        }

        this.m_TmpEffect = SingletonMonoBehaviour<EffectManager>.Instance.UIEffectStart(SingletonMonoBehaviour<SceneManager>.Instance.GetUIEffectBase(), EffectManager.e2DEffectCode.UnitLevelup2, new Vector3(0, 0, 0), () =>
        {
            isFinish = true;
            Destroy(this.m_TmpEffect.gameObject);
        }, true);
        OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Powerup_Levelup);
        while (!isFinish)
        {
            yield return null;
        }
    }


    /// <summary>
    /// Same wait pattern with the skill level-up effect. It sets the skill label to the after level
    /// and opens the coin popup after the effect ends.
    /// </summary>
    private IEnumerator AbilityLevelUpEffectProc()
    {
        var isFinish = false;
        if (this.m_TmpEffect != null)
        {
            Destroy(this.m_TmpEffect.gameObject);
            this.m_TmpEffect = null;
        }

        this.m_TmpEffect = SingletonMonoBehaviour<EffectManager>.Instance.UIEffectStart(SingletonMonoBehaviour<SceneManager>.Instance.GetUIEffectBase(), EffectManager.e2DEffectCode.AbilityLevelUp, new Vector3(0, 0, 0), () =>
        {
            isFinish = true;
            Destroy(this.m_TmpEffect.gameObject);
        }, true);
        OokamiUtil.SetLabelS(this.m_afterStatus.m_skillLv, TextGetter.Get("Label_ArrowRight") + NGUIColorFormatUtil.ChangeColorToString(m_param.after.PassiveSkillLevel.ToString(), UtilColor.OrangeFont));
        while (!isFinish)
        {
            yield return null;
        }
        ShowPrico();
    }
    
    /// <summary>
    /// Opens the popup only when the result handed over "GetPrico" as true, and formats it with the
    /// coin count.
    /// </summary>
    private void ShowPrico()
    {
        //プリコ取得しましたポップ
        if (m_getPrico)
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, string.Format(TextGetter.Get("PopupMessage_EnhancementGetPincessCoin"), m_princessCoin), null, null);
    }
    #endregion


    // Stick OnClick or Tap
    #region UnitPreResultPowerUpMenu Stick OnClick or Tap Event for inspector
    public void OnTapScreen() 
    {
        // The first tap during the animation starts a skip. Taps while skipping are ignored. Once
        // everything has ended, a tap returns.
        if (m_animationAllEnd)
            OnClickReturn();
        else if(!m_skipping)
        {
            m_skipping = true;
            SkipUpdateLabel();
        }
    }
    #endregion

    #region [UnitPreResultPowerUpMenu] Loading Data
    /// <summary>
    /// Reads the effect list, the rank and the base unit, runs Init, then starts the enhance
    /// effect. The effect's completion callback starts the first count-up.
    /// </summary>
    protected override void PreActions()
    {
        SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicatorImmediate();

        List<object> effectList = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("EffectList", true) as List<object>;

        m_rank = (int)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("SuccessRank", true);

        m_baseData = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("BaseUnit", false) as UserUnitListData;
        Init();

        // レベルアップやレアリティなどによる演出を待機

        if(m_baseData.LimitLevel == m_baseData.Level)
        {
            // At the limit level the first count-up runs from 0 to 0, so it ends at once and goes
            // straight to OnEndUpdateLabel.
            m_tmpEndVal = 0;
        }

        SingletonMonoBehaviour<EffectManager>.Instance.EffectStart(
            SingletonMonoBehaviour<SceneManager>.Instance.GetEffectBase(),
            EffectManager.eEffectCode.CompositeEnhance,
            m_baseData,
            effectList,
            () => { StartCoroutine(StartAnimation()); },
            m_rank
        );

        base.PreActions();
    }

    /// <summary>
    /// Waits until no popup is open, then runs the first count-up over one second from 0 to
    /// m_tmpEndVal.
    /// </summary>
    IEnumerator StartAnimation()
    {
        while (SingletonMonoBehaviour<MenuManager>.Instance.IsPopupOpen)
        {
            yield return null;
        }
        PlayCountUpSe();
        m_updator.InitAndUpdate(0, m_tmpEndVal, 1f, OnUpdateLabel, OnEndUpdateLabel);
    }

    #endregion


    #region [UnitPreResultPowerUpMenu] Support Function
    /// <summary>
    /// Each after label shows the before value plus the accumulated gains. Float gains are cast to
    /// int, so 12.7 shows as 12. The param argument is not read.
    /// </summary>
    private void UpdateLabels(PowerUpParam param)
    {
        OokamiUtil.SetLabelS(m_afterStatus.m_lv, TextGetter.Get("Label_ArrowRight") + NGUIColorFormatUtil.ChangeColorToString((m_param.before.Level + m_eachParam.m_level).ToString(), UtilColor.OrangeFont));
        OokamiUtil.SetLabelS(m_afterStatus.m_hp, TextGetter.Get("Label_ArrowRight") + NGUIColorFormatUtil.ChangeColorToString((m_param.before.GetStatus(eStatusType.Hp) + (int)m_eachParam.m_hp).ToString(), UtilColor.OrangeFont));
        OokamiUtil.SetLabelS(m_afterStatus.m_atk, TextGetter.Get("Label_ArrowRight") + NGUIColorFormatUtil.ChangeColorToString((m_param.before.GetStatus(eStatusType.Atk) + (int)m_eachParam.m_atk).ToString(), UtilColor.OrangeFont));
        OokamiUtil.SetLabelS(m_afterStatus.m_def, TextGetter.Get("Label_ArrowRight") + NGUIColorFormatUtil.ChangeColorToString((m_param.before.GetStatus(eStatusType.Def) + (int)m_eachParam.m_def).ToString(), UtilColor.OrangeFont));
        OokamiUtil.SetLabelS(m_afterStatus.m_cure, TextGetter.Get("Label_ArrowRight") + NGUIColorFormatUtil.ChangeColorToString((m_param.before.GetStatus(eStatusType.Cure) + (int)m_eachParam.m_cure).ToString(), UtilColor.OrangeFont));
    }

    #endregion

	public override string GetTitleBarText()
	{
		return TextGetter.Get("Unit_TitleBarText_PowerUpResult");
	}
    #region [UnitPreResultPowerUpMenu] Button OnClick Event for inspector
    /// <summary>
    /// Flags the return to the power-up menu, and flags the tutorial return too when this screen
    /// came from that tutorial step.
    /// </summary>
    public void OnClickReturn()
    {
        if (isNextTutorial)
            SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("IsUnitPowerUpTutorialBack", 1);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("IsPowerUpResultReturn", 1);
        OokamiSoundManager.PlaySeCancel(0f);
        ScreenTransitions(SceneManager.eScreenState.UnitPowerUpMenu, true);
    }

    public void OnClickTutorial()
    {
        // Before the animation ends, the tutorial overlay behaves like a tap on the screen.
        if (!m_animationAllEnd)
        {
            OnTapScreen();
            return;
        }
        m_objTutorial.SetActive(false);
        SingletonMonoBehaviour<TutorialManager>.Instance.SaveTutorial(256u);	// ユニット強化チュートリアル（UnitMenuと同じ）
    }

    private void UnitPowerUpTutorialNext()
    {
        this.m_TutorialIndex = this.m_TutorialIndex + 1;
        string key = TextGetter.Get("Format_TutorialUnitPowerUp_Message");

        // Example: index 8 becomes 9, and the format key is filled with "09" to get the message
        // key.
        m_lblTutorialMessage.text = TextGetter.Get(string.Format(key, m_TutorialIndex.ToString("00")));
        m_objTutorialField.SetActive(true);
    }
    #endregion

}
