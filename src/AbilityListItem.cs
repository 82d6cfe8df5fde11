/*
 * Fills one row of the ability list from a stAbilityList entry: unit name and icon, passive
 * ability name, description and level, a leader ribbon or slot number, and up to two core
 * abilities. The row height follows the rendered description labels. SetItemPos adds a running
 * offset from each label, and that offset shifts each core block; at the end it is subtracted from
 * the widget height, the collider height and the divider line position. The list dialog calls
 * SetDepth and RemoveLine once the list is built.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アビリティリストアイテム
/// </summary>
public class AbilityListItem : BaseListItemContainer
{
    /// <summary>
    /// This is the row height before any core blocks. COLUMN_HEIGHT is added to it for each core
    /// block shown, and the divider line moves down by the same amount.
    /// </summary>
    public const  int DEFAULT_WIDGET_HEIGHT = 166;
    public const  int DEFAULT_LINE_POS      = -79;
    public const  int DESC_ONELINE_HEIGHT   = 18;
    public const  int COLUMN_HEIGHT         = 70;

    public int[] m_listPos = new int[]{ -79, -149, -219 };

    /// <summary> 背景＆ナンバー </summary>
    [SerializeField]
    private UISprite m_title = null;

    /// <summary> ユニットアイコン </summary>
    [SerializeField]
    private LoadIcon m_unitIcon = null;

    /// <summary> ライン </summary>
    [SerializeField]
    private UISprite m_line = null;

    /// <summary> ユニット名 </summary>
    [SerializeField]
    private UILabel m_unitName = null;
    /// <summary> アビリティ名 </summary>
    [SerializeField]
    private UILabel m_abilityName = null;
    /// <summary> アビリティ説明 </summary>
    [SerializeField]
    private UILabel m_abilityDescription = null;

    /// <summary> レベル現在値 </summary>
    [SerializeField]
    private UILabel m_levelNow = null;
    /// <summary> レベル最大値 </summary>
    [SerializeField]
    private UILabel m_levelMax = null;

    /// <summary> collider </summary>
    [SerializeField]
    private BoxCollider m_Collider = null;

    /// <summary> ウィジェット </summary>
    [SerializeField]
    private UIWidget m_Widget = null;

    [SerializeField]
    private Transform m_trsWidget = null;

    [SerializeField]
    private UIPanel m_uiPanel = null;

    [SerializeField]
    private GameObject m_leaderRibbon = null;

    /// <summary>
    /// These are display slots for core abilities, filled from index 0 upward. When both cores
    /// qualify, at least two elements are needed.
    /// </summary>
    [SerializeField]
    private stCoreSkillDispData[] m_coreSkills = null;

    [System.Serializable]
    public struct stCoreSkillDispData
    {
        public GameObject coreRoot;
		[SerializeField] private UILabel m_coreName;
        [SerializeField] private UILabel m_coreDesc;

        public UILabel coreDesc { get { return m_coreDesc; } }

        public void Init( MasterAbility.MasterAbilityData abilityData )
        {
            OokamiUtil.SetLabelS( m_coreName, abilityData.ability_name, UtilColor.YellowFont );
            // Core descriptions are always drawn at level 1, unlike the passive description, which
            // uses the unit's skill level.
            OokamiUtil.SetLabelS( m_coreDesc, abilityData.GetDescription(1), UtilColor.White );
        }

    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="index">リスト要素番号</param>
    /// <param name="param">データ格納クラスのオブジェクト</param>
    public override IEnumerator Init( int index, object param, bool flg )
    {
        var data = (stAbilityList)param;

        // まずは固定値を入れておく
        m_abilityDescription.text = string.Empty;
        // The label is prefilled with 28 full-width spaces, so when the ability master is missing
        // the height measured below comes from this placeholder and not from leftover text.
        for( int i = 0; i < 28; ++i )
        {
            m_abilityDescription.text += "　";
        }

        // ユニット名
        OokamiUtil.SetLabelS( m_unitName, data.m_data.name );
        // アビリティ名
        var abilityData = MasterAbility.Get( data.m_data.mst_ability_id.ToString() );
        if( abilityData != null )
        {
            // アビリティ名
            OokamiUtil.SetLabelS( m_abilityName, abilityData.ability_name, UtilColor.YellowFont );
            // アビリティ説明
            OokamiUtil.SetLabelS( m_abilityDescription, abilityData.GetDescription( data.m_unit.PassiveSkillLevel ), UtilColor.White ); 
        }

        // ウィジェットの高さ調整
        int widgetHeight = DEFAULT_WIDGET_HEIGHT;
        // subValue collects 36 plus the bottom y of each measured description label. The final
        // height is widgetHeight - subValue, so a lower label edge makes the row taller. For
        // example, if the bottom y is -54, subValue becomes -18 and the height becomes 166 + 18 =
        // 184.
        int subValue = 0;

        // 説明文の高さを計算
        SetItemPos( m_abilityDescription, null, ref subValue, ref widgetHeight );

        // レベル表示
        var ma = MasterAbility.Get( data.m_unit.PassiveSkillId.ToString() );
        // The level text uses the master record of PassiveSkillId for the maximum level, and the
        // unit's PassiveSkillLevel for the current value.
        OokamiUtil.SetLabelS( m_levelNow, OokamiUtil.GetLimitOverText( ma.max_lv, data.m_unit.PassiveSkillLevel, UtilColor.Green ) ); 
        OokamiUtil.SetLabelS( m_levelMax, ma.max_lv.ToString(), UtilColor.White );

        // 番号設定
        string spriteName = string.Empty;
        // Slot 0 is the leader and shows the ribbon. Other slots build the sprite name from the
        // index, so index 2 gives "unit_other_unit02".
        if( data.m_index == 0 )
        {
            spriteName = "unit_other_leader01";
            m_leaderRibbon.SetActive( true );
        }
        else
        {
            spriteName = "unit_other_unit0" + data.m_index;
        }

        m_title.spriteName = spriteName;

        var unitMaster = data.m_data;
        m_unitIcon.SetIconSprite
        (
            1,
            ( uint )unitMaster.resource_id,
            unitMaster.atlas_name,
            unitMaster.sprite_name,
            unitMaster.unit_shot_type_cd,
            unitMaster.rarity
        );

        int coreAbilityCnt = 0;
        // A core counts only when it exists and its SlotCd is 1. If Core1 does not qualify, Core2
        // takes display slot 0.
        if( data.m_unit.Core1 != null && data.m_unit.Core1.SlotCd == 1 )
        {
            var abilityMaster = MasterAbility.Get( data.m_unit.Core1.SlotId.ToString() );
            m_coreSkills[ coreAbilityCnt ].Init( abilityMaster );
            SetItemPos( m_coreSkills[ coreAbilityCnt ].coreDesc, m_coreSkills[ coreAbilityCnt ].coreRoot, ref subValue, ref widgetHeight );
            coreAbilityCnt++;
        }

        if( data.m_unit.Core2 != null && data.m_unit.Core2.SlotCd == 1 )
        {
            var abilityMaster = MasterAbility.Get( data.m_unit.Core2.SlotId.ToString() );
            m_coreSkills[ coreAbilityCnt ].Init( abilityMaster );
            SetItemPos( m_coreSkills[ coreAbilityCnt ].coreDesc, m_coreSkills[ coreAbilityCnt ].coreRoot, ref subValue, ref widgetHeight );
            coreAbilityCnt++;
        }

        // Display slots beyond the number of qualifying cores are hidden.
        SetActiveCoreRoot( coreAbilityCnt );

        m_Widget.height = widgetHeight - subValue;
        collSize.y      = widgetHeight - subValue;

        // The line moves down 70 for each core block and then by the accumulated offset. For one
        // core with subValue -18, the line sits at -79 - 70 - 18 = -167.
        m_line.transform.SetPosY( DEFAULT_LINE_POS - COLUMN_HEIGHT * coreAbilityCnt + subValue );

        yield break;
    }

    /// <summary>
    /// Measures a description label and adds its height term to subValue. When a block root is
    /// given, it first shifts that root by the offset accumulated so far and grows the row by one
    /// column.
    /// </summary>
    private void SetItemPos( UILabel descLabel, GameObject obj, ref int subValue, ref int widgetHeight )
    {
        // 説明文の行数を取得
        int oneLineCount = ( int )descLabel.drawingDimensions.y;
        // X行の高さを取得
        int XLineDescHeight = 36 + oneLineCount;

        // A core block is shifted by the growth of every label above it before its own label is
        // added, so the first core block moves by the main description's offset.
        if( obj != null )
        {
            obj.transform.AddPosY( subValue );
            widgetHeight += COLUMN_HEIGHT;
        }

        // 切った値を足しこんで行く
        subValue += XLineDescHeight;
    }
            
    private void SetActiveCoreRoot( int cnt )
    {
        for( int i = 0; i < m_coreSkills.Length; ++i )
        {
            bool bActive = cnt > i;
            m_coreSkills[ i ].coreRoot.SetActive( bActive );
        }
    }

    // ブランクアイテム向けの設定なし
    public override void SetActive( bool val )
    {
    }
    
    // 深度更新
    public void SetDepth( int depth )
    {
        // The panel sits one above the given depth. The dialog passes its own depth plus one, so
        // each row ends up two above the dialog.
        m_uiPanel.depth = depth + 1;
    }

    public void RemoveLine()
    {
        // The dialog calls this only for the last row, so no divider is drawn under the final
        // entry.
        m_line.gameObject.SetActive( false );
    }
}
