/*
 * Shows one guild-battle unit in a single-battle view as an icon with its number, attribute, HP
 * and GP gauges, mana and position status. The object starts hidden in Awake and becomes visible
 * only through SetUnit, which stores the unit info and index and then fills every display part
 * through the other setters. UpdateDisp later re-reads the stored info to refresh the same parts,
 * but leaves the frame color and index untouched and does nothing before SetUnit has stored a
 * unit. Gauge, label and frame colors come from comparing the unit's guild with the player's
 * guild, read from the GuildBattleManager singleton.
 */
using UnityEngine;

/// <summary>
/// シングルバトル用ユニット画像
/// </summary>
public class SingleBattleInterfaceUnitIcon : MonoBehaviour
{
    /*=============================================
     * CONST
     *============================================*/
    private const long DUMMY_UNIT_ID = -1;												//!< ユニットエンプティ

    /*=============================================
     * PUBLIC
     *============================================*/
    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
        // 初期非表示
        gameObject.SetActive(false);
    }


    /// <summary>
    /// ユニットセット
    /// </summary>
    public void SetUnit(GuildBattleUnitInfo info, int index)
    {
        // エンプティ対策
        gameObject.SetActive(true);

        // ユニット情報セット
        m_unit = info;
        SetUnitIcon(info.m_uiAtlas, info.m_strSpriteName);

        // ステータスセット
        SetNo(info);
        SetAttribute(GuildDataManager.GetAttributeSpriteName(info.m_eUnitType));

        // HP・GPセット
        UpdateHpBar((float)info.m_nHp / (float)info.m_nMaxHp);
        // The numerator is cast to float so the ratio is not truncated by integer division, e.g.
        // 30 GP against a maximum of 120 gives 0.25.
        UpdateGpBar((float)info.m_BattleUnit.m_nGpPoint / GuildDataManager.GetMaxGp());

        // ManaのSeはコレとは別への集積機能で、スキルを使ったらそっちで鳴ってしまうので、一時的にアニメさせないように
        m_manaPoint.SetPlayAnim(false);
        // Refreshing while animation is off shows the starting value without playing, and
        // re-enabling right after lets later UpdateMana calls animate.
        UpdateMana(info.m_BattleUnit.m_nManaPoint);
        m_manaPoint.SetPlayAnim(true);

        // 位置情報セット
        UpdatePosition(info);

        // HPグラフカラー調整
        m_hpBar.foregroundWidget.color = GuildDataManager.GetUnitGaugeColor(info.m_nTrnGuildId, SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId());

        // indexセット
        m_index = index;

        // 縁を調整
        m_sprFrame.color = GuildDataManager.GetUnitLineColor(info.m_nTrnGuildId, info.m_nUsrUserId, SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId());
    }

    /// <summary>
    /// ユニット画像セット
    /// </summary>
    public void SetUnitIcon(UIAtlas atlas, string spriteName)
    {
        // Sprite設定
        m_unitIcon.atlas = atlas;
        m_unitIcon.spriteName = spriteName;
        // The button's normal sprite is kept equal to the icon sprite.
        m_btnIcon.normalSprite = spriteName;
        // Called after the sprite change so the button's stored default color is taken again.
        m_btnIcon.ResetDefaultColor();

        // リサイズ
        m_unitIcon.Rebuilding();
    }

    /// <summary>
    /// No セット
    /// </summary>
    public void SetNo(GuildBattleUnitInfo info)
    {
        m_sprNo.spriteName = GuildDataManager.GetNumberSpriteName(-1);
        m_lblNo.text = info.m_nNo.ToString();
        // The number label is colored by the unit's guild compared with the player's guild.
        m_lblNo.color = GuildDataManager.GetTeamColor(info.m_nTrnGuildId, SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId());
    }

    /// <summary>
    /// 属性セット
    /// </summary>
    public void SetAttribute(string spriteName, UIAtlas atlas = null)
    {
        // アトラス指定があれば差し替え
        if (atlas != null)
        {
            // With no atlas given, the current atlas is kept and only the sprite name changes.
            m_sprAttribute.atlas = atlas;
        }

        m_sprAttribute.spriteName = spriteName;
    }

    /// <summary>
    /// HPバー更新
    /// </summary>
    public void UpdateHpBar(float value)
    {
        // The slider value is a fraction, so callers pass current over maximum rather than a raw
        // amount.
        m_hpBar.value = value;
    }

    /// <summary>
    /// GPバー更新
    /// </summary>
    public void UpdateGpBar(float value)
    {
        m_gpBar.value = value;
    }

    /// <summary>
    /// Mana更新
    /// </summary>
    public void UpdateMana(int value)
    {
        m_manaPoint.Refresh(value);
    }

    /// <summary>
    /// 位置情報セット
    /// </summary>
    public void UpdatePosition(GuildBattleUnitInfo info)
    {
        string spriteName = GuildDataManager.GetGuildBattleStatusSpriteName(info.m_uBitStatus);
        // The area text is looked up from the manager by the unit's m_nThipNo.
        string strItemText = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMapThipAreaText(info.m_nThipNo);

        // 死亡なら強制差し替え
        if (info.IsDeath())
        {
            // Death overrides the sprite derived from m_uBitStatus, while the area text is still
            // shown.
            spriteName = "guildbattle_other_rentext12";
        }

        // MakePixelPerfect comes after this assignment so the sprite is resized to the new image.
        m_sprPositionType.spriteName = spriteName;

        // 死亡しているなら薄くする
        m_sprDeathFade.gameObject.SetActive(info.IsDeath());

        // リサイズ
        m_sprPositionType.MakePixelPerfect();

        m_lblPositionValue.text = strItemText;
    }

    /// <summary>
    /// インデックス取得
    /// </summary>
    public int GetIndex()
    {
        // Stays -1 until SetUnit has run.
        return m_index;
    }

    /// <summary>
    /// ユニット情報取得
    /// </summary>
    public GuildBattleUnitInfo GetUnitInfo()
    {
        // Null until SetUnit has run.
        return m_unit;
    }

    /// <summary>
    /// 最新ステータス更新
    /// </summary>
    public void UpdateDisp()
    {
        // エラー対策
        if (m_unit == null)
        {
            // A call before SetUnit leaves the object hidden and unchanged.
            return;
        }

        // ユニット情報反映
        SetUnitIcon(m_unit.m_uiAtlas, m_unit.m_strSpriteName);

        // ステータスセット
        SetNo(m_unit);
        SetAttribute(GuildDataManager.GetAttributeSpriteName(m_unit.m_eUnitType));

        // HP・GPセット
        UpdateHpBar((float)m_unit.m_nHp / (float)m_unit.m_nMaxHp);
        UpdateGpBar((float)m_unit.m_BattleUnit.m_nGpPoint / GuildDataManager.GetMaxGp());
        // Unlike in SetUnit, mana animation is not switched off here, so a changed value can
        // animate.
        UpdateMana(m_unit.m_BattleUnit.m_nManaPoint);

        // 位置情報セット
        UpdatePosition(m_unit);

        // HPグラフカラー調整
        m_hpBar.foregroundWidget.color = GuildDataManager.GetUnitGaugeColor(m_unit.m_nTrnGuildId, SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId());
    }

    /*=============================================
     * 変数
     *============================================*/
    [SerializeField] private DecorationUI m_unitIcon;									//!< ユニットアイコン
    [SerializeField] private UISprite m_sprNo;											//!< No 接頭辞
    [SerializeField] private UILabel m_lblNo;											//!< No 表示
    [SerializeField] private UISprite m_sprAttribute;									//!< Attribute アイコン
    [SerializeField] private UISlider m_hpBar;											//!< HPバー
    [SerializeField] private UISlider m_gpBar;											//!< GPバー
    [SerializeField] private SingleBattleUnitMana m_manaPoint;                          //!< マナ
    [SerializeField] private UISprite m_sprPositionType;								//!< 配置状況 アイコン
    [SerializeField] private UILabel m_lblPositionValue;								//!< 配置状況 表示
    [SerializeField] private UIButton m_btnIcon;                                        //!< アイコン(キャプチャ対策)
    [SerializeField] private UISprite m_sprFrame;                                       //!< アイコン縁
    /// <summary>
    /// Turned on and off in UpdatePosition by the unit's IsDeath result.
    /// </summary>
    [SerializeField] private UISprite m_sprDeathFade;                                   //!< 死亡要素をひとまとめに薄く表示するスプライト

    /// <summary>
    /// Set only by SetUnit and read again by UpdateDisp for every refresh.
    /// </summary>
    private GuildBattleUnitInfo m_unit;                                                 //!< 配置しているユニット情報
    /// <summary>
    /// -1 marks that no index has been assigned yet.
    /// </summary>
    private int m_index = -1;                                                           //!< インデックス
}
