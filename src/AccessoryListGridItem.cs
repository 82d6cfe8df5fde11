/*
 * Fills one list row for an accessory the user owns. Init casts the row's parameter to
 * UserAccessoryData, reads its master record and the linked princess skill, and writes the name,
 * skill and four stat labels. It then switches the row between an equipped and an unequipped look.
 * The detail button calls OnClickDetail, which plays a tap sound and hands this row to tapFunc
 * from BaseGridItem, and GetParameter returns the same data. Tapping the row itself does nothing.
 */
using UnityEngine;

public class AccessoryListGridItem : BaseGridItem
{
	/// <summary>
	/// Each value indexes m_Labels, so the inspector array must follow this order and hold at least
	/// seven entries, or Init throws.
	/// </summary>
	private enum eLabelKind
	{
		AccessoryName,
		ParamHp,
		ParamAtk,
		ParamDef,
		ParamCure,
		SkillName,
		BtnLblDetail
	}

	[SerializeField]
	private UISprite m_Bg;

	[SerializeField]
	private UISprite m_Equiped;

	[SerializeField]
	private LoadIcon m_LoadIcon;

	[SerializeField]
	private UILabel[] m_Labels;

	[SerializeField]
	private RarityIcons m_Rarity;

	[SerializeField]
	private UISprite m_BtnImage;

	[SerializeField]
	private UIButton m_BtnDetail;

	private UserAccessoryData m_param;

	public override void Init(int index, object param, bool reinit = false)
	{
		// This is a direct cast, so a param of any other type throws InvalidCastException.
		m_param = (UserAccessoryData)param;
		m_LoadIcon.SetIconSprite((int)OokamiConst.ePresentCd.Accessory, (uint)m_param.m_Mastar.resource_id, m_param.m_Mastar.atlas_name, m_param.m_Mastar.sprite_name);
		MasterAccessory.MasterAccessoryData mastar = m_param.m_Mastar;
		// The skill is looked up by its id converted to a string key.
		MasterPrincessSkill.MasterPrincessSkillData masterPrincessSkillData = MasterPrincessSkill.Get(mastar.mst_princess_skill_id.ToString());
		OokamiUtil.SetLabelM(m_Labels[(int)eLabelKind.AccessoryName], mastar.name, UtilColor.CoconutsBrown);
		OokamiUtil.SetLabelM(m_Labels[(int)eLabelKind.SkillName], string.Format(masterPrincessSkillData.princess_skill_name), UtilColor.White);
		OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.ParamHp], string.Format("{0}", mastar.accessory_hp), UtilColor.White);
		OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.ParamAtk], string.Format("{0}", mastar.accessory_atk), UtilColor.White);
		OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.ParamDef], string.Format("{0}", mastar.accessory_def), UtilColor.White);
		OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.ParamCure], string.Format("{0}", mastar.accessory_cure), UtilColor.White);
		// Both branches set the button label, button state, frame sprite, marker and button
		// sprite, so a row reused for a different accessory never keeps the other state's look.
		if (m_param.m_IsEquip)
		{
			OokamiUtil.SetLabelM(m_Labels[(int)eLabelKind.BtnLblDetail], TextGetter.Get("Button_Equiped"), UtilColor.White);
			m_BtnDetail.SetEnable(m_Labels[(int)eLabelKind.BtnLblDetail], false, UtilColor.BrownOutLine, false);
			m_Bg.spriteName = "common_frame_newlist02";
			m_Equiped.gameObject.SetActive(true);
			m_BtnDetail.normalSprite = "common_btn_listbtn02";
		}
		else
		{
			OokamiUtil.SetLabelM(m_Labels[(int)eLabelKind.BtnLblDetail], TextGetter.Get("Label_Btn_Detail"), UtilColor.White);
			m_BtnDetail.SetEnable(m_Labels[(int)eLabelKind.BtnLblDetail], true, UtilColor.BuleOutLine, false);
			m_Bg.spriteName = "common_frame_newlist01";
			m_Equiped.gameObject.SetActive(false);
			m_BtnDetail.normalSprite = "common_btn_listbtn01";
		}
		m_Rarity.InitRarity(mastar.rarity);
	}

	public override void InitDefault()
	{
	}

	public override void OnTapItem()
	{
	}

	public override void OnLongTapItem()
	{
	}

	public override object GetParameter()
	{
		return m_param;
	}

	/// <summary>
	/// The listener on tapFunc gets this row and can read the accessory back through GetParameter.
	/// </summary>
	public void OnClickDetail()
	{
		OokamiSoundManager.PlaySeTap();
		if (tapFunc != null)
		{
			tapFunc(this);
		}
	}
}
