/*
 * Fills the panels of a unit detail screen: arcana, equipped core, status, header and skills. Most
 * panels get their data through the coroutine Init(index, obj), which checks the object's runtime
 * type and hands it to a typed Init; that Init writes master or user values into labels, sprites
 * and gauges. A user unit shows its own level, stats and skill levels, while bare master data is
 * shown at level 1 with zero experience. The core panel reads a Hashtable with core, unit, action
 * and slot entries, and its edit button either moves on at once or first asks to release the
 * equipped core through a network call. The header panel is called directly and remembers the
 * favourite toggle's starting value so callers can ask whether it changed.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Shows one arcana with its name, description, GP cost, use count, icon and type sprite, or a
/// not-found layout that hides the icon, the type sprite and the static objects.
/// </summary>
public class UnitDetailSubMenuArcana : ICenterItem {

    #region SerializeFieldName
    /// <summary>
    /// スキル名の左にあるスプライトに表示する画像
    /// </summary>
    private const string FORWARD_SKILL_SPRITE = "unit_other_forwardskill01";
    private const string SUPPORT_SKILL_SPRITE = "unit_other_supportskill01";

    /// <summary>
    /// Gap in pixels between the icon and the left edge of the name label. With a label 200 wide
    /// the icon is placed at x = -(100 + 32) = -132.
    /// </summary>
    private const int MARGIN_SPR_ARCANA = 32;
    
    [SerializeField]
    private UISprite m_sprArcanaStatus;
    [SerializeField]
    private ArcanaIcon m_arcanaIcon;
    [SerializeField]
    private UIWidget m_wdtArcanaType;
    [SerializeField]
    private UILabel m_lblArcanaName;
    [SerializeField]
    private UILabel m_lblArcanaDesc;
    [SerializeField]
    private UILabel m_lblUseGp;
    [SerializeField]
    private UILabel m_lblUseLimitCnt;
    [SerializeField]
    private UILabel m_lblHintArcana;
    /// <summary>
    /// Shown when an arcana is set and hidden by SetDefault, so the two paths must switch the same
    /// objects.
    /// </summary>
    [SerializeField]
    private GameObject[] m_goStaticObjects;

    #endregion

    /// <summary>
    /// The name label's authored Y. SetDefault moves the label to -90, and Init(data) reads this
    /// value to put it back.
    /// </summary>
    private float m_lblArcanaNamePosY;

    /// <summary>
    /// The Y is read here, while the label still sits at its authored place; if it were read after
    /// SetDefault had run, it would hold -90.
    /// </summary>
    void Awake()
    {
        OokamiUtil.SetLabelSS(m_lblHintArcana, TextGetter.Get("UnitDetailDesc03_Arcana"));
        m_lblArcanaNamePosY = m_lblArcanaName.transform.GetPosY();
    }

    /// <summary>
    /// Any other object, null included, gets the not-found layout. The coroutine ends on its first
    /// step, so the panel is filled within that same step.
    /// </summary>
    protected override IEnumerator Init(int index, object obj)
    {
        if (obj is UserUnitListData)
        {
            Init(obj as UserUnitListData);
        }
        else if(obj is MasterArcana.Data)
        {
            Init(obj as MasterArcana.Data);
        }
        else
        {
            SetDefault();
        }

        yield break;
    }

    public void Init(UserUnitListData unit)
    {
        // Looks up the unit's arcana, then looks it up again by its own id. A unit with no
        // matching arcana gets the not-found layout.
        var mstArcana = MasterArcana.Get(unit.MstArcanaId.ToString());

        Init(mstArcana == null ? null : MasterArcana.Get(mstArcana.mst_arcana_id.ToString()));
    }

    /// <summary>
    /// A null arcana goes to SetDefault, so a missing master record shows the not-found text and
    /// nothing is dereferenced.
    /// </summary>
    public void Init(MasterArcana.Data data)
    {
        if (data != null)
        {
            // Undoes the not-found layout that an earlier entry may have left on this panel.
            m_lblArcanaName.transform.SetPosY(m_lblArcanaNamePosY);
            m_arcanaIcon.gameObject.SetActive(true);
            m_sprArcanaStatus.gameObject.SetActive(true);
            foreach (var item in m_goStaticObjects)
            {
                item.SetActive(true);
            }
            // タイトル
            OokamiUtil.SetLabelM(m_lblArcanaName, data.arcana_name, UtilColor.YellowFont);
            // 説明
            OokamiUtil.SetLabelS(m_lblArcanaDesc, data.arcana_desc);
            OokamiUtil.SetLabelS(m_lblUseGp, data.use_gp.ToString());
            // Both arguments of the slash format get use_count, so the label shows the full count
            // on both sides; a count of 3 fills both slots with 3.
            OokamiUtil.SetLabelS(m_lblUseLimitCnt, string.Format(TextGetter.Get("Format_Slash"), data.use_count.ToString(), data.use_count.ToString()));

            m_arcanaIcon.OnSetup(data, ArcanaIcon.eLayout.All);
            // Puts the icon left of the name label, using half of the label's width plus the
            // margin; this assumes the label is centred on x = 0.
            m_arcanaIcon.transform.SetPosX(-(m_lblArcanaName.width / 2 + MARGIN_SPR_ARCANA));

            if (data.IsRegularArcana())
            {
                m_sprArcanaStatus.spriteName = FORWARD_SKILL_SPRITE;
            }
            else
            {
                m_sprArcanaStatus.spriteName = SUPPORT_SKILL_SPRITE;
            }
            // After the sprite name changes, the widget is resized to that sprite's atlas size, so
            // it does not keep the size of the sprite shown before.
            m_sprArcanaStatus.width = m_sprArcanaStatus.GetAtlasSprite().width;
            m_sprArcanaStatus.height = m_sprArcanaStatus.GetAtlasSprite().height;
        }
        else
        {
            SetDefault();
        }
    }

    /// <summary>
    /// The hint label is left alone because Awake sets it once. The name label moves to -90, and
    /// Init(data) restores it.
    /// </summary>
    private void SetDefault()
    {
        OokamiUtil.SetLabelM(m_lblArcanaName, TextGetter.Get("Quest_NotFoundArcana"));
        m_lblArcanaName.transform.SetPosY(-90);
        OokamiUtil.SetLabelS(m_lblArcanaDesc, string.Empty);
        OokamiUtil.SetLabelS(m_lblUseGp, string.Empty);
        OokamiUtil.SetLabelS(m_lblUseLimitCnt, string.Empty);
        m_arcanaIcon.gameObject.SetActive(false);
        m_sprArcanaStatus.gameObject.SetActive(false);
        foreach (var item in m_goStaticObjects)
        {
            item.SetActive(false);
        }
    }

}

/// <summary>
/// 変動するレイアウトの部分。インデックスごとに
/// インデックスの数値も、スクロールの操作に依存します。
/// (シーンのEditorでプロパティで指定してください)
/// </summary>
public class UnitDetailSubMenuCore : ICenterItem
{

    #region SerializeUnityProperties

    /// <summary>
    /// Draws the core details; Init passes the core here, and it may be null when the slot is
    /// empty.
    /// </summary>
    [SerializeField]
    private CoreDetailInitializer m_initializer;

    [SerializeField]
    private UILabel m_lblHintCore;


    #endregion

    #region FieldVariables
    private UserUnitListData m_baseUnit;
    private UserCoreData m_baseCore;
    private System.Action<int> m_transition;
    private int m_slotNo;
    /// <summary>
    /// Code returned by the yes/no popup. The success handler of the release call uses it to close
    /// that popup.
    /// </summary>
    private int m_popupCd;
    #endregion

    /// <summary>
    /// Waits one frame before reading the table. The core, unit and action entries are read with
    /// "as" and become null if missing or of another type. The slot entry is unboxed, so it must
    /// hold an int.
    /// </summary>
    protected override IEnumerator Init(int index, object obj)
    {
        yield return null;
        m_baseCore = ((Hashtable)obj)["core"] as UserCoreData;
        m_baseUnit = ((Hashtable)obj)["unit"] as UserUnitListData;
        m_transition = ((Hashtable)obj)["action"] as System.Action<int>;
        m_slotNo = (int)(((Hashtable)obj)["slot"]);
        Init(m_baseCore);
    }

    private void Init(UserCoreData data)
    {
        m_initializer.Init(data, true);
    }

    /// <summary>
    /// 編集ボタン
    /// </summary>
    public void OnClickIcon()
    {
        // No cores owned: a message only. A core in this slot: ask to release it first. Otherwise:
        // go straight to the transition.
        MyUserData myData = PlayerManager.Instance.GetMyData();
        if (myData.UserCoreList.Count == 0)
        {
            MenuManager.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("UnitDetailCore_NotHave"), null, null);
            return;
        }
        if (m_baseCore != null)
        {
            // Choosing yes runs CallbackReleaseCore; the popup code is kept so that callback can
            // close it after the server replies.
            m_popupCd = MenuManager.Instance.ShowPopupYesNoPlane(string.Empty, TextGetter.Get("UnitDetailCoreEquipMessage1"),CallbackReleaseCore);
            return;
        }
        Transition();
    }

    /// <summary>
    /// Sets the ExecInit transfer flag before calling the stored action with this panel's slot
    /// number. The action comes from Init, so Init must run before any click. The return value is
    /// not read by its callers.
    /// </summary>
    private bool Transition()
    {
        SceneManager.Instance.SetTransferData("ExecInit", true);
        m_transition(m_slotNo);
        return true;
    }

    /// <summary>
    /// Sends NetworkAPI_EquipCore with the unit id, 0 and the slot number. On success it
    /// transitions and then closes the confirm popup; the error handler does nothing. The method
    /// returns false at once, before any reply.
    /// </summary>
    private bool CallbackReleaseCore()
    {
        NetworkAPI_EquipCore api = new NetworkAPI_EquipCore();
        api.Run((res) =>
            {
                Transition();
                MenuManager.Instance.ClosePopup(m_popupCd);
            },
           (res) =>
            {
            }, m_baseUnit.UserUnitId, 0, m_slotNo);
        return false;
    }

}

/// <summary>
/// Shows a unit's type, attribute, temperament, cost, APS, attack count, attack range, level,
/// soul-up count, experience gauge and base stats.
/// </summary>
[System.Serializable]
public class UnitDetailSubMenuStatus : ICenterItem
{
    #region Defines

    /// <summary>
    /// Width of one range cell. Cells overlap by one pixel, so x extra cells add 17 each.
    /// </summary>
    private const int ATKRANGE_CELL_WDITH = 18;
    /// <summary>
    /// Heights indexed by the last digit of the range value, which covers indices 0 through 9. The
    /// inspector can override the table because it is serialized.
    /// </summary>
    [SerializeField]
    private int[] ATKRANGE_CELL_HEIGHT = new int[]{ 100, 23, 34, 45, 56, 67, 78, 89, 100, 100 };

    #endregion

    #region SerializeUnityProperties

    /// <summary>
    /// 射出タイプ
    /// </summary>
    [SerializeField]
    private UISprite m_sprShotType;

    /// <summary>
    /// 射出タイプのラベル
    /// </summary>
    [SerializeField]
    private UILabel m_lblShotType;

    /// <summary>
    /// 攻撃タイプ
    /// </summary>
    [SerializeField]
    private UISprite m_sprShotFireType;

    /// <summary>
    /// 攻撃タイプのラベル
    /// </summary>
    [SerializeField]
    private UILabel m_lblShotFireType;

    /// <summary>
    /// 性格
    /// </summary>
    [SerializeField]
    private UILabel m_lblBreedType;

    /// <summary>
    /// プリンセスのレベル
    /// </summary>
    [SerializeField]
    private UILabel m_lblLevel;

    /// <summary>
    /// 覚醒回数
    /// </summary>
    [SerializeField]
    private UILabel m_lblSoulUp;

    /// <summary>
    /// プリンセスの経験値ゲージ
    /// </summary>
    [SerializeField]
    private GageSetter m_gsExp;

    /// <summary>
    /// コスト
    /// </summary>
    [SerializeField]
    private UILabel m_lblCost;

    /// <summary>
    /// hp
    /// </summary>
    [SerializeField]
    private UILabel m_lblHp;

    /// <summary>
    /// atk
    /// </summary>
    [SerializeField]
    private UILabel m_lblAtk;

    /// <summary>
    /// def
    /// </summary>
    [SerializeField]
    private UILabel m_lblDef;

    /// <summary>
    /// cure
    /// </summary>
    [SerializeField]
    private UILabel m_lblCure;

    /// <summary>
    /// Aps
    /// </summary>
    [SerializeField]
    private UILabel m_lblAps;

    /// <summary>
    /// multi_Atk
    /// </summary>
    [SerializeField]
    private UILabel m_lblMultiAtk;

    /// <summary>
    /// アタックレンジ
    /// </summary>
    [SerializeField]
    private UISprite m_sprAtkRangeRed;
    
    #endregion

    #region IContainerItemOverrides

    /// <summary>
    /// Objects of any other type leave the panel as it was.
    /// </summary>
    protected override IEnumerator Init(int index, object obj)
    {
        if (obj is UserUnitListData)
        {
            Init(obj as UserUnitListData);
            yield break;
        }

        if (obj is MasterUnit.MasterUnitData)
        {
            Init(obj as MasterUnit.MasterUnitData);
            yield break;
        }

        yield break;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Stats come from DisplayStatusString with eCoreSelect.both. Level, soul-up count and
    /// experience come from the user's own unit.
    /// </summary>
    public void Init(UserUnitListData unit)
    {
        InitForMasterData(unit.MasterData);

        // 基礎パラメータ
        SetHp(unit.DisplayStatusString(OokamiConst.eStatusType.Hp, UserUnitListData.eCoreSelect.both));
        SetAtk(unit.DisplayStatusString(OokamiConst.eStatusType.Atk, UserUnitListData.eCoreSelect.both));
        SetDef(unit.DisplayStatusString(OokamiConst.eStatusType.Def, UserUnitListData.eCoreSelect.both));
        SetCure(unit.DisplayStatusString(OokamiConst.eStatusType.Cure, UserUnitListData.eCoreSelect.both));
        // レベル(3桁)
        SetSlashDivideValue(m_lblLevel, unit.Level, unit.LimitLevel, 3);
        // 覚醒回数(2桁)
        SetSlashDivideValue(m_lblSoulUp, unit.SoulUpCnt, unit.SoulUpCntMax, 2);

        // レベルゲージ
        SetExp(unit.Exp, unit.Level, unit.LimitLevel, unit.MasterData.unit_exp_table_cd);
    }

    /// <summary>
    /// Master data is shown as a fresh unit: level 1, soul-up count 1, experience 0 and the init_
    /// stats.
    /// </summary>
    public void Init(MasterUnit.MasterUnitData unit)
    {
        InitForMasterData(unit);

        // 基礎パラメータ
        SetHp(unit.init_hp.ToString());
        SetAtk(unit.init_atk.ToString());
        SetDef(unit.init_def.ToString());
        SetCure(unit.init_cure.ToString());
        // レベル(3桁)
        SetSlashDivideValue(m_lblLevel, 1, unit.unit_max_lv, 3);
        // 覚醒回数(2桁)
        SetSlashDivideValue(m_lblSoulUp, 1, unit.GetSoulUpCntMax(), 2);

        // レベルゲージ
        SetExp(0, 1, unit.unit_max_lv, unit.unit_exp_table_cd);
    }

    #endregion

    #region PrivateMethods

    /// <summary>
    /// 残りカウント表示
    /// </summary>
    /// <param name="lbl">現在値の表示ラベル</param>
    /// <param name="num">現在値</param>
    /// <param name="max">最大値</param>
    /// <param name="count">現在値の最大文字数</param>
    private void SetSlashDivideValue(UILabel lbl, int num, int max, int count)
    {
        // The right side is padded to count characters with a composite format built at run time;
        // with count 3 and a max of 80 it reads " 80". The left side comes from GetLimitOverText
        // with green as its colour.
        OokamiUtil.SetLabelS(lbl, OokamiUtil.GetLimitOverText(max, num, UtilColor.GreenFont) + "/" + string.Format("{0, " + count + "}", max));
    }

    /// <summary>
    /// hp表示
    /// </summary>
    private void SetHp(string hp)
    {
        OokamiUtil.SetLabelS(m_lblHp, hp);
    }

    /// <summary>
    /// attack表示
    /// </summary>
    private void SetAtk(string atk)
    {
        OokamiUtil.SetLabelS(m_lblAtk, atk);
    }

    /// <summary>
    /// defense表示
    /// </summary>
    private void SetDef(string def)
    {
        OokamiUtil.SetLabelS(m_lblDef, def);
    }

    /// <summary>
    /// 回復力の表示
    /// </summary>
    private void SetCure(string cure)
    {
        OokamiUtil.SetLabelS(m_lblCure, cure);
    }


    /// <summary>
    /// マスターデータを引数にして、ステータスを設定します
    /// </summary>
    /// <param name="master"></param>
    private void InitForMasterData(MasterUnit.MasterUnitData master)
    {
        OokamiUtil.SetLabelS(m_lblAps, master.GetDisplayApsString());
        OokamiUtil.SetLabelS(m_lblMultiAtk, master.unit_atk_count.ToString());
        OokamiUtil.SetLabelS(m_lblCost, master.unit_cost.ToString());
        SetShotType(master.unit_shot_type_cd);
        SetShotFireType(master.unit_shot_fire_cd);
        SetBreedType(master.unit_breed_cd);
        SetAtkRange(master.unit_range);
    }

    /// <summary>
    /// プリンセスの射出タイプ。スプライトとその名前
    /// </summary>
    private void SetShotType(int shotType)
    {
        // Expects the shot type to exist in MasterBulletType, because data is used without a null
        // check.
        MasterBulletType.MasterBulletTypeData data = MasterBulletType.Get(shotType.ToString());
        OokamiUtil.SetLabelS(m_lblShotType, data.name,UtilColor.Yellow);
        m_sprShotType.spriteName = data.spriteName;
    }

    /// <summary>
    /// プリンセスの性格
    /// </summary>
    private void SetBreedType(int breed)
    {
        MasterBreed.MasterBreedData data = MasterBreed.Get(breed.ToString());
        OokamiUtil.SetLabelS(m_lblBreedType, data.breed_name);
    }

    /// <summary>
    /// プリンセスの属性。スプライトとその名前
    /// </summary>
    private void SetShotFireType(int fireType)
    {
        OokamiUtil.SetLabelS(m_lblShotFireType, TextGetter.Get("ShotFireType_" + fireType));
        // The fire type is padded to two digits, so 3 becomes unit_icon_attacktype03.
        m_sprShotFireType.spriteName = "unit_icon_attacktype" + fireType.ToString("00");
    }

    /// <summary>
    /// 経験値ゲージの表示
    /// </summary>
    private void SetExp(int total, int level, int maxLevel, int tableCd)
    {
        // At or above the level cap the gauge is drawn full (1 of 1) with the max-level text.
        if (level >= maxLevel)
        {
            m_gsExp.Initialize(1, 1, TextGetter.Get("Header_ExpGageMaxLevel"));
        }
        else
        {
            MasterUnitExpTable.MasterUnitExpTableData data = MasterUnitExpTable.GetData(tableCd, level);
            // total - unit_level_exp is the experience gained within this level, and the gauge
            // runs up to unit_level_next_exp. With a level base of 100, a next value of 50 and a
            // total of 130, the gauge shows 30 of 50 and rest is 20.
            float rest = data.unit_level_next_exp - (total - data.unit_level_exp);
            m_gsExp.Initialize(total - data.unit_level_exp, data.unit_level_next_exp, string.Format(TextGetter.Get("Header_ExpGage"), rest));
        }
    }

    /// <summary>
    /// Reads the range as digits: hundreds for rangeTop, tens for x (capped at 4), units for y.
    /// Range 123 gives Y 0, width 52 and height 45. Range 245 gives Y -11, width 86 and height 67 +
    /// 11 = 78.
    /// </summary>
    private void SetAtkRange(int range)
    {
        int rangeTop = range / 100;
        int up = 0;
        if (rangeTop != 1)
        {
            up = 11;
            m_sprAtkRangeRed.transform.SetPosY(-11);
        }else{
        m_sprAtkRangeRed.transform.SetPosY(0);
        }


        int x = range % 100 / 10;
        if (x > 4)
        {
            x = 4;
        }
        int y = range % 10;

        // For rangeTop 3 the row is forced to 2 and the height shrinks by 11. Range 312 gives
        // width 35 and height 34 - 11 = 23, with the sprite at Y -11.
        if (rangeTop == 3)
        {
            y = 2;
            up = -11;
        }
        m_sprAtkRangeRed.width = ATKRANGE_CELL_WDITH + ATKRANGE_CELL_WDITH * x - x;
        m_sprAtkRangeRed.height = ATKRANGE_CELL_HEIGHT[y] + up;
    }
    #endregion



}


/// <summary>
/// プリンセスのステータス一番上にある部分。下に色変わった
/// </summary>
public class UnitDetailSubMenuTop : MonoBehaviour
{
    /// <summary>
    /// Records which Init ran last. IsChange uses it, and before any Init it holds the first
    /// member, MasterUnitDataInit.
    /// </summary>
    private enum eState
    {
        MasterUnitDataInit,
        UserUnitDataInit,
    }

    #region Field

    private eState m_state;

    #endregion

    #region Public Methods

    [SerializeField]
    private UIToggle m_tglFavorite;

    public void Init(UserUnitListData unit)
    {
        m_tglFavorite.gameObject.SetActive(true);

        // A Favorite value of 1 means on; any other value means off.
        m_tglFavorite.value = (unit.Favorite == 1);

        m_state = eState.UserUnitDataInit;

        // Snapshots the toggle after it is set, so IsChange compares against the loaded value and
        // not the prefab's value.
        m_whenInitValue = m_tglFavorite.value;

        SetData(unit.MasterData);
    }

    public void Init(MasterUnit.MasterUnitData master)
    {
        // The toggle is hidden and m_whenInitValue is left as it was; IsChange returns false in
        // this state anyway.
        m_tglFavorite.gameObject.SetActive(false);

        m_state = eState.MasterUnitDataInit;

        SetData(master);
    }

    private void SetData(MasterUnit.MasterUnitData master)
    {
        OokamiUtil.SetLabelM(m_lblUnitName, master.name);
        OokamiUtil.SetLabelS(m_lblUnitNo, master.book_no.ToString());

        m_rarityIcons.InitRarity(master.rarity);
    }

    /// <summary>
    /// Changes visibility only; the toggle's value and the snapshot stay as they were.
    /// </summary>
    public void SetEnableFavoriteBtn(bool val)
    {
        m_tglFavorite.gameObject.SetActive(val);
    }

    /// <summary>
    /// Returns true only when user data was loaded and the toggle now differs from its value at
    /// Init.
    /// </summary>
    public bool IsChange()
    {
        if (m_state == eState.MasterUnitDataInit) return false;
        return !(m_whenInitValue == m_tglFavorite.value);
    }
    #endregion

    #region UnityProperties

    /// <summary>
    /// ブックNo
    /// </summary>
    [SerializeField]
    private UILabel m_lblUnitNo;

    /// <summary>
    /// プリンセスの名前
    /// </summary>
    [SerializeField]
    private UILabel m_lblUnitName;

    /// <summary>
    /// レアリティのスプライトフォルダ
    /// </summary>
    [SerializeField]
    private RarityIcons m_rarityIcons;
    #endregion

    #region PrivateVariables
    private bool m_whenInitValue;
    #endregion
}

/// <summary>
/// Shows the leader skill and the ability with their levels, or placeholder text when the master
/// data has neither.
/// </summary>
public class UnitDetailSubMenuUnitSkill : ICenterItem
{
    [SerializeField]
    private UILabel m_lblLeaderSkillName;

    /// <summary>
    /// ユニットスキルのレベル
    /// </summary>
    [SerializeField]
    private UILabel m_lblLeaderSkillLevel;

    /// <summary>
    /// ユニットスキル発動までの必要カウント
    /// </summary>
    [SerializeField]
    private UILabel m_lblLeaderSkillCnt;

    /// <summary>
    /// ユニットスキル説明
    /// </summary>
    [SerializeField]
    private UILabel m_lblLeaderSkillDesc;


    /// <summary>
    /// ユニットスキルでいられるときの注意説明
    /// </summary>
    [SerializeField]
    private UILabel m_lblLeaderSkillHint;

    [SerializeField]
    private UILabel m_lblAbilityName;

    /// <summary>
    /// アビリティのレベル
    /// </summary>
    [SerializeField]
    private UILabel m_lblAbilityLevel;

    /// <summary>
    /// アビリティ説明
    /// </summary>
    [SerializeField]
    private UILabel m_lblAbilityDesc;

    /// <summary>
    /// Abilityでいられるときの注意説明
    /// </summary>
    [SerializeField]
    private UILabel m_lblAbilityHint;

    [SerializeField]
    private UILabel m_lblDescLeaderSkill;

    [SerializeField]
    private UILabel m_lblDescAbility;


    /// <summary>
    /// These description labels are fixed text and are set once here, not on each Init.
    /// </summary>
    void Awake()
    {
        OokamiUtil.SetLabelSS(m_lblDescLeaderSkill, TextGetter.Get("UnitDetailDesc01_LSkills"));
        OokamiUtil.SetLabelSS(m_lblDescAbility, TextGetter.Get("UnitDetailDesc02_Ability"));
    }

    protected override IEnumerator Init(int index, object obj)
    {
        if (obj is UserUnitListData)
        {
            Init(obj as UserUnitListData);
            yield break;
        }

        if (obj is MasterUnit.MasterUnitData)
        {
            Init(obj as MasterUnit.MasterUnitData);
            yield break;
        }

        yield break;
    }

    public void Init(UserUnitListData unit)
    {
        // Uses the unit's own levels: ActiveSkillLevel for the leader skill and PassiveSkillLevel
        // for the ability.
        SetLeaderSkill(MasterLeaderSkill.Get(unit.MasterData.mst_leader_skill_id.ToString()), unit.ActiveSkillLevel);
        SetAbility(MasterAbility.Get(unit.MasterData.mst_ability_id.ToString()), unit.PassiveSkillLevel);
    }

    public void Init(MasterUnit.MasterUnitData master)
    {
        SetLeaderSkill(MasterLeaderSkill.Get(master.mst_leader_skill_id.ToString()), 1);
        SetAbility(MasterAbility.Get(master.mst_ability_id.ToString()), 1);
    }

    private void SetLeaderSkill(MasterLeaderSkill.MasterLeaderSkillData leaderSkill, int level)
    {
        // With no leader skill the name shows the no-skill text, the description "-" and the level
        // and count are cleared. The hint label is not changed.
        if (leaderSkill == null)
        {
            OokamiUtil.SetLabelM(m_lblLeaderSkillName, TextGetter.Get("UnitDetailMessage_NoLeaderSkill"), UtilColor.CoconutsBrown);
            OokamiUtil.SetLabelS(m_lblLeaderSkillDesc, "-");
            OokamiUtil.SetLabelS(m_lblLeaderSkillLevel, string.Empty);
            OokamiUtil.SetLabelS(m_lblLeaderSkillCnt, string.Empty);
            return;
        }
        OokamiUtil.SetLabelM(m_lblLeaderSkillName, leaderSkill.leader_skill_name, UtilColor.CoconutsBrown);
        OokamiUtil.SetLabelS(m_lblLeaderSkillDesc, leaderSkill.leader_skill_desc);
        // Both numbers are right-aligned in three characters; level 5 of 10 reads "  5/ 10" after
        // the level label text.
        OokamiUtil.SetLabelS(m_lblLeaderSkillLevel, TextGetter.Get("Label_Level") + string.Format("{0, 3}", level) + "/" + string.Format("{0, 3}", leaderSkill.max_lv));
        // The needed shot count drops by subtract_shot_count for each level above 1. With 20
        // needed, 2 subtracted and level 4, the label shows 14; at level 1 it is need_shot_count
        // itself.
        OokamiUtil.SetLabelS(m_lblLeaderSkillCnt, string.Format(TextGetter.Get("Format_SkillShotCnt"), leaderSkill.need_shot_count - leaderSkill.subtract_shot_count * (level - 1)));
    }

    private void SetAbility(MasterAbility.MasterAbilityData ability, int level)
    {
        if (ability == null)
        {
            OokamiUtil.SetLabelM(m_lblAbilityName, TextGetter.Get("UnitDetailMessage_NoAbility"), UtilColor.CoconutsBrown);
            OokamiUtil.SetLabelS(m_lblAbilityDesc, "-");
            OokamiUtil.SetLabelS(m_lblAbilityLevel, string.Empty);
            return;
        }
        OokamiUtil.SetLabelM(m_lblAbilityName, ability.ability_name, UtilColor.CoconutsBrown);
        // The description text comes from GetDescription with the current level.
        OokamiUtil.SetLabelS(m_lblAbilityDesc, ability.GetDescription(level));
        OokamiUtil.SetLabelS(m_lblAbilityLevel, TextGetter.Get("Label_Level") + string.Format("{0, 3}", level) + "/" + string.Format("{0, 3}", ability.max_lv));
    }

}
