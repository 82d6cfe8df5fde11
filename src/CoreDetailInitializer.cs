/*
 * Fills one core detail panel from a UserCoreData. Init writes the icon, name, four stats and the
 * skill widgets, and a null core routes to SetDefault, which blanks or dashes the same widgets.
 * The panel can be shown for a core, then for no core, then for a core again. So each widget that
 * Init shows or hides is set the other way in SetDefault, and no stale state carries over. Stat
 * numbers pass through GetString, which puts a plus sign in front of positive values.
 */
using UnityEngine;

/// <summary>
/// Core詳細初期化
/// </summary>
public class CoreDetailInitializer : MonoBehaviour
{
	[SerializeField]	private LoadIcon m_liCoreIcon;		    // Coreアイコン
	[SerializeField]	private UILabel m_lblCoreName;		    // Core名
	[SerializeField]	private UILabel m_lblHp;		        // HP値
	[SerializeField]	private UILabel m_lblAtk;		        // 攻撃値
	[SerializeField]	private UILabel m_lblDef;		        // 守備値
	[SerializeField]	private UILabel m_lblCure;		        // 治癒値
	[SerializeField]	private UILabel m_lblSkillName;		    // スキル名
	[SerializeField]	private GameObject m_objSkillTypeRoot;	// スキルタイプ発動条件Root
    [SerializeField]    private UILabel m_lblSkillType;         // スキルタイプ発動条件
    [SerializeField]	private UISprite m_sprSkillIcon;	    // スキルアイコン
	[SerializeField]	private UILabel m_lblSkillNeedShot;	    // スキル必要撃破数
	[SerializeField]	private UILabel m_lblSkillDesc;		    // スキル詳細
	[SerializeField]	private UISprite m_sprSkillBg;		    // スキルアイコン背景

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(UserCoreData coreData, bool whiteOnly = true)
	{
		// コアデータが空の場合はデフォルト
		if ( coreData == null )
		{
			// Returns right after the defaults so that no member of the null coreData is read.
			SetDefault();
			return;
		}
		
		// Coreアイコン
		m_liCoreIcon.SetIconSprite(16, (uint)coreData.MasterData.resource_id, coreData.MasterData.atlas_name, coreData.GetIconSpriteName());
		// SlotCd is read again below for the background color, the skill type row and the shot
		// count, so the frame and those parts agree on the slot.
		m_liCoreIcon.ChangeCoreFrame( coreData.SlotCd, coreData.MasterData.rarity );

        // コア名
        OokamiUtil.SetLabelM( m_lblCoreName, coreData.MasterData.name, UtilColor.YellowFont );

        // ステータス
        OokamiUtil.SetLabelS(m_lblHp, UserUnitListData.WithColorTagString(GetString(coreData.CoreHp), (whiteOnly ? 0 : coreData.CoreHp)));
        // Each stat, HP above included, is shown as GetString's signed text. When whiteOnly is
        // true, the second argument to WithColorTagString is 0 instead of the stat. For example,
        // CoreAtk of -3 still shows as -3 but is passed 0.
        OokamiUtil.SetLabelS(m_lblAtk, UserUnitListData.WithColorTagString(GetString(coreData.CoreAtk), (whiteOnly ? 0 : coreData.CoreAtk)));
        OokamiUtil.SetLabelS(m_lblDef, UserUnitListData.WithColorTagString(GetString(coreData.CoreDef), (whiteOnly ? 0 : coreData.CoreDef)));
        OokamiUtil.SetLabelS(m_lblCure, UserUnitListData.WithColorTagString(GetString(coreData.CoreCure), (whiteOnly ? 0 : coreData.CoreCure)));
		
		// スキルアイコン背景
		m_sprSkillBg.enabled = true;
		m_sprSkillBg.color = MasterCore.GetSkillTypeBgColor( coreData.SlotCd );
		
		// スキルタイプ発動条件
		if ( coreData.SlotCd == 0 )
		{
			// Slot code 0 hides the whole skill type row, and any other code shows it, undoing
			// SetDefault's hide.
			m_objSkillTypeRoot.SetActive( false );
		}
		else
		{
			m_objSkillTypeRoot.SetActive( true );
		}
		
		// スキル名
		OokamiUtil.SetLabelM( m_lblSkillName, coreData.GetSkillName(), UtilColor.BrownFont );
		
		// スキルアイコン
		coreData.ChangeSkillIcon(m_sprSkillIcon);

		// スキルタイプ発動条件 ※動的にStringを取得
		OokamiUtil.SetLabelS( m_lblSkillType, coreData.GetSkillTypeString() );
		
		// スキル必要撃破数 ※動的にStringを取得
		if ( coreData.SlotCd == 2 )
		{	
			// Only slot code 2 shows a needed count; a count of 3 fills the first placeholder of
			// Format_SkillShotCnt with 3. For other codes the label is turned off again, since an
			// earlier call may have enabled it.
			m_lblSkillNeedShot.enabled = true;
			OokamiUtil.SetLabelS( m_lblSkillNeedShot, string.Format(TextGetter.Get( "Format_SkillShotCnt" ), coreData.GetSkillNeedShotCount()) );
		}
		else
		{
			m_lblSkillNeedShot.enabled = false;
		}

		// スキル詳細 ※動的にStringを取得
		OokamiUtil.SetLabelS( m_lblSkillDesc, coreData.GetSkillDesc() );
	}
	
	
	/// <summary>
	/// Coreデータが無い場合のデフォルト表示
	/// </summary>
    private void SetDefault()
	{
		// Shows placeholders rather than hiding the panel: the name gets the no-core text, the
		// skill name and type get a dash, and the stats and description are emptied.
		m_liCoreIcon.SetDefault();
		
		// コア名
        OokamiUtil.SetLabelM( m_lblCoreName, TextGetter.Get( "UnitDetailMessage_NoCore" ), UtilColor.YellowFont );
		
		// ステータス
		OokamiUtil.SetLabelS( m_lblHp, string.Empty );
		OokamiUtil.SetLabelS( m_lblAtk, string.Empty );
		OokamiUtil.SetLabelS( m_lblDef, string.Empty );
		OokamiUtil.SetLabelS( m_lblCure, string.Empty );
		
		// スキルタイプ発動条件
		m_objSkillTypeRoot.SetActive( false );

		// スキルアイコン背景
		m_sprSkillBg.enabled = false;
		
		// スキル名
        OokamiUtil.SetLabelM( m_lblSkillName, "-", UtilColor.BrownFont );
		
		// スキルアイコン
		MasterCore.ChangeSkillIcon( m_sprSkillIcon, 0 );
		
		// スキルタイプ発動条件
        OokamiUtil.SetLabelS(m_lblSkillType, "-");
		
		// スキル必要撃破数
		m_lblSkillNeedShot.enabled = false;
		
		// スキル詳細
		OokamiUtil.SetLabelS( m_lblSkillDesc, string.Empty );
	}
    //サーバからのデータを正数負数対応にする
	private string GetString(int val)
	{
		// Only positive values get a sign prefix: 12 becomes +12, while -4 stays -4 and 0 stays 0,
		// because ToString already writes the minus.
		if ( val > 0 )
		{
			return "+" + val;
		}
		else if ( val < 0 )
		{
			return val.ToString();
		}
		else
		{
			return val.ToString();
		}
	}
}
