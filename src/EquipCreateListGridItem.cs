/*
 * Fills one list row for a creation plan. Init casts the parameter to UserCreatePlanData and
 * dispatches on the master's create_type to one of three fillers, all writing into the same label
 * array. The accessory filler shows the m_AccessoryType panel with stats, skill and rarity. The
 * item and material fillers show the m_OtherType panel with a description. Every filler writes the
 * name, held count, create button text and icon. OnClickCreate plays an OK sound and passes the
 * row to tapFunc, and GetParameter returns the plan.
 */
using UnityEngine;

public class EquipCreateListGridItem : BaseGridItem
{
	/// <summary>
	/// Values index m_Labels, so the inspector array must keep this order and hold ten entries.
	/// </summary>
	private enum eLabelKind
	{
		CreateName,
		HaveCount,
		ShortMaterial,
		BtnLblCreate,
		ParamHp,
		ParamAtk,
		ParamDef,
		ParamCure,
		SkillName,
		ItemDescripion
	}

	[SerializeField]
	protected UILabel[] m_Labels;

	[SerializeField]
	private LoadIcon m_LoadIcon;

	[SerializeField]
	private GameObject m_AccessoryType;

	[SerializeField]
	private GameObject m_OtherType;

	[SerializeField]
	private RarityIcons m_Rarity;

	[SerializeField]
	private UIButton m_BtnCreate;

	private UserCreatePlanData m_param;

	public override void Init(int index, object param, bool reinit = false)
	{
		m_param = (UserCreatePlanData)param;
		// 12 picks the accessory filler, 4 the item filler and 3 the material filler. Any other
		// value writes nothing, so the row keeps whatever it last showed.
		switch (m_param.m_Mastar.create_type)
		{
		case 12:
			InitAccessoryType(m_param.m_Mastar.mst_accessory_data);
			break;
		case 4:
			InitItemType(m_param.m_Mastar.mst_item_data);
			break;
		case 3:
			InitMaterialType(m_param.m_Mastar.mst_material_data);
			break;
		}
	}

	public override void InitDefault()
	{
	}

	public override void OnLongTapItem()
	{
	}

	public override void OnTapItem()
	{
	}

	public override object GetParameter()
	{
		return m_param;
	}

	/// <summary>
	/// The listener gets the row whether or not m_IsCreateEnable is set, because this handler does
	/// not check it.
	/// </summary>
	public void OnClickCreate()
	{
		OokamiSoundManager.PlaySeOk();
		if (tapFunc != null)
		{
			tapFunc(this);
		}
	}

	private void InitAccessoryType(MasterAccessory.MasterAccessoryData accessoryData)
	{
		// Both panels are toggled, so a reused row that last showed another type hides the panel
		// it no longer needs.
		m_AccessoryType.SetActive(true);
		m_OtherType.SetActive(false);
		MasterPrincessSkill.MasterPrincessSkillData masterPrincessSkillData = MasterPrincessSkill.Get(accessoryData.mst_princess_skill_id.ToString());
		OokamiUtil.SetLabelM(m_Labels[(int)eLabelKind.CreateName], accessoryData.name, UtilColor.CoconutsBrown);
		OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.HaveCount], string.Format("{0}", m_param.m_HaveCount), UtilColor.White);
		// The shortfall text is written only when the plan cannot be created. When it can, this
		// label is left as it was.
		if (!m_param.m_IsCreateEnable)
		{
			OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.ShortMaterial], TextGetter.Get("GardenAccessoryCreateMenu_CreateDisable"), UtilColor.Red);
		}
		OokamiUtil.SetLabelM(m_Labels[(int)eLabelKind.BtnLblCreate], TextGetter.Get("GardenAccessoryCreateMenu_CreateEnable"), UtilColor.White);
		// Each stat is passed as the argument to the "Format_ParamPlus" text entry, which is used
		// as a format string, unlike the plain "{0}" used in AccessoryListGridItem.
		OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.ParamHp], string.Format(TextGetter.Get("Format_ParamPlus"), accessoryData.accessory_hp), UtilColor.White);
		OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.ParamAtk], string.Format(TextGetter.Get("Format_ParamPlus"), accessoryData.accessory_atk), UtilColor.White);
		OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.ParamDef], string.Format(TextGetter.Get("Format_ParamPlus"), accessoryData.accessory_def), UtilColor.White);
		OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.ParamCure], string.Format(TextGetter.Get("Format_ParamPlus"), accessoryData.accessory_cure), UtilColor.White);
		OokamiUtil.SetLabelM(m_Labels[(int)eLabelKind.SkillName], string.Format(masterPrincessSkillData.princess_skill_name), UtilColor.White);
		m_LoadIcon.SetIconSprite((int)OokamiConst.ePresentCd.Accessory, (uint)accessoryData.resource_id, accessoryData.atlas_name, accessoryData.sprite_name);
		m_Rarity.InitRarity(accessoryData.rarity);
	}

	/// <summary>
	/// Follows the same steps as InitMaterialType. It differs only in the data source and in using
	/// the ePresentCd.Item icon category, and it sets no rarity and no stat labels.
	/// </summary>
	private void InitItemType(MasterItem.MasterItemData itemData)
	{
		m_AccessoryType.SetActive(false);
		m_OtherType.SetActive(true);
		OokamiUtil.SetLabelM(m_Labels[(int)eLabelKind.CreateName], itemData.name, UtilColor.CoconutsBrown);
		OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.HaveCount], string.Format("{0}", m_param.m_HaveCount), UtilColor.White);
		if (!m_param.m_IsCreateEnable)
		{
			OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.ShortMaterial], TextGetter.Get("GardenAccessoryCreateMenu_CreateDisable"), UtilColor.Red);
		}
		OokamiUtil.SetLabelM(m_Labels[(int)eLabelKind.BtnLblCreate], TextGetter.Get("GardenAccessoryCreateMenu_CreateEnable"), UtilColor.White);
		OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.ItemDescripion], itemData.description, UtilColor.White);
		m_LoadIcon.SetIconSprite((int)OokamiConst.ePresentCd.Item, (uint)itemData.resource_id, itemData.atlas_name, itemData.sprite_name);
	}

	private void InitMaterialType(MasterMaterial.MasterMaterialData materialData)
	{
		m_AccessoryType.SetActive(false);
		m_OtherType.SetActive(true);
		OokamiUtil.SetLabelM(m_Labels[(int)eLabelKind.CreateName], materialData.name, UtilColor.CoconutsBrown);
		OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.HaveCount], string.Format("{0}", m_param.m_HaveCount), UtilColor.White);
		if (!m_param.m_IsCreateEnable)
		{
			OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.ShortMaterial], TextGetter.Get("GardenAccessoryCreateMenu_CreateDisable"), UtilColor.Red);
		}
		OokamiUtil.SetLabelM(m_Labels[(int)eLabelKind.BtnLblCreate], TextGetter.Get("GardenAccessoryCreateMenu_CreateEnable"), UtilColor.White);
		OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.ItemDescripion], materialData.description, UtilColor.White);
		// Materials load their icon under the ePresentCd.Material category.
		m_LoadIcon.SetIconSprite((int)OokamiConst.ePresentCd.Material, (uint)materialData.resource_id, materialData.atlas_name, materialData.sprite_name);
	}
}
