/*
 * Parses the core master table from a JSON array into Data records, stored in the shared m_Dic
 * under their mst_id as a string. Each record copies flat fields from its row and, while being
 * built, looks up its base materials in MasterMaterial to fill two parallel lists. GetSkillParam
 * picks which of three slot tiers on the left or right side applies for a level. The static
 * helpers turn a slot code and id into a name, description, shot count, type label, icon and
 * background colour by reading MasterLeaderSkill, MasterAbility or MasterArcana.
 */
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class MasterCore : MasterBase<MasterCore, MasterCore.Data>
{
	/// <summary>
	/// One core row. The inherited BaseItem fields such as mst_id, name and rarity are filled from
	/// differently named JSON keys, like mst_core_id, core_name and core_rarity.
	/// </summary>
	public class Data : BaseItem
	{
		public int book_no { get; private set; }

		public int base_material_id1 { get; private set; }

		public int base_material_count1 { get; private set; }

		public int base_material_id2 { get; private set; }

		public int base_material_count2 { get; private set; }

		public int base_material_id3 { get; private set; }

		public int base_material_count3 { get; private set; }

		public int base_material_id4 { get; private set; }

		public int base_material_count4 { get; private set; }

		public int need_coin { get; private set; }

		public int transfer_hp_rate { get; private set; }

		public int transfer_atk_rate { get; private set; }

		public int transfer_def_rate { get; private set; }

		public int transfer_cure_rate { get; private set; }

		public int left_slot_cd1 { get; private set; }

		public int left_slot_id1 { get; private set; }

		public int left_slot_rate1 { get; private set; }

		public int left_slot_cd2 { get; private set; }

		public int left_slot_id2 { get; private set; }

		public int left_slot_rate2 { get; private set; }

		public int left_slot_cd3 { get; private set; }

		public int left_slot_id3 { get; private set; }

		public int left_slot_rate3 { get; private set; }

		public int right_slot_cd1 { get; private set; }

		public int right_slot_id1 { get; private set; }

		public int right_slot_rate1 { get; private set; }

		public int right_slot_cd2 { get; private set; }

		public int right_slot_id2 { get; private set; }

		public int right_slot_rate2 { get; private set; }

		public int right_slot_cd3 { get; private set; }

		public int right_slot_id3 { get; private set; }

		public int right_slot_rate3 { get; private set; }

		public int first_awake_lv { get; private set; }

		public int second_awake_lv { get; private set; }

		/// <summary>
		/// Parallel with needMaterial: entry i of each list belongs to the same material. Only
		/// slots with a positive id are included, in slot order.
		/// </summary>
		public List<int> needMaterialCount;

		public List<MasterMaterial.MasterMaterialData> needMaterial;

		public Data(Dictionary<string, object> dic)
		{
			mst_id = DataGetter.GetDictData<int>(dic, "mst_core_id");
			sort_no = DataGetter.GetDictData<int>(dic, "sort_no");
			book_no = DataGetter.GetDictData<int>(dic, "book_no");
			name = DataGetter.GetDictData<string>(dic, "core_name");
			description = DataGetter.GetDictData<string>(dic, "core_desc");
			rarity = DataGetter.GetDictData<int>(dic, "core_rarity");
			base_material_id1 = DataGetter.GetDictData<int>(dic, "base_material_id1");
			base_material_count1 = DataGetter.GetDictData<int>(dic, "base_material_count1");
			base_material_id2 = DataGetter.GetDictData<int>(dic, "base_material_id2");
			base_material_count2 = DataGetter.GetDictData<int>(dic, "base_material_count2");
			base_material_id3 = DataGetter.GetDictData<int>(dic, "base_material_id3");
			base_material_count3 = DataGetter.GetDictData<int>(dic, "base_material_count3");
			base_material_id4 = DataGetter.GetDictData<int>(dic, "base_material_id4");
			base_material_count4 = DataGetter.GetDictData<int>(dic, "base_material_count4");
			need_coin = DataGetter.GetDictData<int>(dic, "need_coin");
			transfer_hp_rate = DataGetter.GetDictData<int>(dic, "transfer_hp_rate");
			transfer_atk_rate = DataGetter.GetDictData<int>(dic, "transfer_atk_rate");
			transfer_def_rate = DataGetter.GetDictData<int>(dic, "transfer_def_rate");
			transfer_cure_rate = DataGetter.GetDictData<int>(dic, "transfer_cure_rate");
			left_slot_cd1 = DataGetter.GetDictData<int>(dic, "left_slot_cd1");
			left_slot_id1 = DataGetter.GetDictData<int>(dic, "left_slot_id1");
			left_slot_rate1 = DataGetter.GetDictData<int>(dic, "left_slot_rate1");
			left_slot_cd2 = DataGetter.GetDictData<int>(dic, "left_slot_cd2");
			left_slot_id2 = DataGetter.GetDictData<int>(dic, "left_slot_id2");
			left_slot_rate2 = DataGetter.GetDictData<int>(dic, "left_slot_rate2");
			left_slot_cd3 = DataGetter.GetDictData<int>(dic, "left_slot_cd3");
			left_slot_id3 = DataGetter.GetDictData<int>(dic, "left_slot_id3");
			left_slot_rate3 = DataGetter.GetDictData<int>(dic, "left_slot_rate3");
			right_slot_cd1 = DataGetter.GetDictData<int>(dic, "right_slot_cd1");
			right_slot_id1 = DataGetter.GetDictData<int>(dic, "right_slot_id1");
			right_slot_rate1 = DataGetter.GetDictData<int>(dic, "right_slot_rate1");
			right_slot_cd2 = DataGetter.GetDictData<int>(dic, "right_slot_cd2");
			right_slot_id2 = DataGetter.GetDictData<int>(dic, "right_slot_id2");
			right_slot_rate2 = DataGetter.GetDictData<int>(dic, "right_slot_rate2");
			right_slot_cd3 = DataGetter.GetDictData<int>(dic, "right_slot_cd3");
			right_slot_id3 = DataGetter.GetDictData<int>(dic, "right_slot_id3");
			right_slot_rate3 = DataGetter.GetDictData<int>(dic, "right_slot_rate3");
			first_awake_lv = DataGetter.GetDictData<int>(dic, "first_awake_lv");
			second_awake_lv = DataGetter.GetDictData<int>(dic, "second_awake_lv");
			atlas_name = DataGetter.GetDictData<string>(dic, "atlas_name");
			sprite_name = DataGetter.GetDictData<string>(dic, "atlas_img_name");
			sell_coin = DataGetter.GetDictData<int>(dic, "sell_coin");
			sell_princess_coin = DataGetter.GetDictData<int>(dic, "sell_princess_coin");
			// Needs atlas_name, so it must stay after the atlas_name assignment above.
			resource_id = OokamiUtil.GetResourceIDFormAtlasName(atlas_name);
			needMaterialCount = new List<int>();
			needMaterial = new List<MasterMaterial.MasterMaterialData>();
			// need_coin is read once more as a long and narrowed to int; this is the value the
			// record keeps.
			need_coin = (int)DataGetter.GetDictData<long>(dic, "need_coin");
			// Empty slots are skipped, so list positions can differ from slot numbers: ids 5, 0,
			// 7, 0 give two entries, and the second comes from slot 3. The material lookup runs
			// during parsing, so MasterMaterial's contents at that moment decide what is stored.
			if (base_material_id1 > 0)
			{
				needMaterialCount.Add(base_material_count1);
				needMaterial.Add(MasterMaterial.Get(base_material_id1.ToString()));
			}
			if (base_material_id2 > 0)
			{
				needMaterialCount.Add(base_material_count2);
				needMaterial.Add(MasterMaterial.Get(base_material_id2.ToString()));
			}
			if (base_material_id3 > 0)
			{
				needMaterialCount.Add(base_material_count3);
				needMaterial.Add(MasterMaterial.Get(base_material_id3.ToString()));
			}
			if (base_material_id4 > 0)
			{
				needMaterialCount.Add(base_material_count4);
				needMaterial.Add(MasterMaterial.Get(base_material_id4.ToString()));
			}
		}

		/// <summary>
		/// Tiers are tested from the highest down, so the first threshold met wins. With
		/// first_awake_lv 10 and second_awake_lv 20, level 25 gives slot 3, level 15 gives slot 2
		/// and level 5 gives slot 1. If second_awake_lv is not above first_awake_lv, tier 2 is
		/// never chosen.
		/// </summary>
		public void GetSkillParam(int abilityLv, bool isLeft, out int id, out int cd, out int rate)
		{
			if (abilityLv >= second_awake_lv)
			{
				id = (isLeft ? left_slot_id3 : right_slot_id3);
				cd = (isLeft ? left_slot_cd3 : right_slot_cd3);
				rate = (isLeft ? left_slot_rate3 : right_slot_rate3);
			}
			else if (abilityLv >= first_awake_lv)
			{
				id = (isLeft ? left_slot_id2 : right_slot_id2);
				cd = (isLeft ? left_slot_cd2 : right_slot_cd2);
				rate = (isLeft ? left_slot_rate2 : right_slot_rate2);
			}
			else
			{
				id = (isLeft ? left_slot_id1 : right_slot_id1);
				cd = (isLeft ? left_slot_cd1 : right_slot_cd1);
				rate = (isLeft ? left_slot_rate1 : right_slot_rate1);
			}
		}

		/// <summary>
		/// Index 0 to 3 maps to base material slot 1 to 4 by position, with empty slots counted,
		/// unlike the needMaterial lists. Any other index yields id 0 and count 0, the same id
		/// value that marks an empty slot.
		/// </summary>
		public void GetMatrialParam(int index, out int id, out int cnt)
		{
			switch (index)
			{
			case 0:
				id = base_material_id1;
				cnt = base_material_count1;
				break;
			case 1:
				id = base_material_id2;
				cnt = base_material_count2;
				break;
			case 2:
				id = base_material_id3;
				cnt = base_material_count3;
				break;
			case 3:
				id = base_material_id4;
				cnt = base_material_count4;
				break;
			default:
				id = 0;
				cnt = 0;
				break;
			}
		}

		/// <summary>
		/// Builds the name by placing sprite_name into the format text stored under
		/// Format_CoreIconSpriteName.
		/// </summary>
		public string GetSpriteName(int slotCd)
		{
			return string.Format(TextGetter.Get("Format_CoreIconSpriteName"), sprite_name);
		}

		/// <summary>
		/// Works in two lookups. slotCd is formatted into the Format_CoreIconSpriteNameBase text to
		/// form a text key, and that key's text is fetched. The result is then placed, with
		/// sprite_name, into the Format_CoreDetailTextureName format.
		/// </summary>
		public string GetTextureName(int slotCd)
		{
			return string.Format(TextGetter.Get("Format_CoreDetailTextureName"), sprite_name, TextGetter.Get(string.Format(TextGetter.Get("Format_CoreIconSpriteNameBase"), slotCd)));
		}
	}

	/// <summary>
	/// The file name is appended directly to the master data directory path.
	/// </summary>
	protected override string makeFullPath(string fileName)
	{
		return OokamiPathMaker.GetMasterDataPath() + fileName;
	}

	/// <summary>
	/// Expects a top-level JSON array of objects; any other top-level value leaves list null, and
	/// reading Count then throws. Dictionary.Add throws on a repeated mst_id, and entries are added
	/// to whatever m_Dic already holds.
	/// </summary>
	protected override bool onParse(string json)
	{
		List<object> list = Json.Deserialize(json) as List<object>;
		for (int i = 0; i < list.Count; i++)
		{
			Dictionary<string, object> dic = list[i] as Dictionary<string, object>;
			Data data = new Data(dic);
			m_Dic.Add(data.mst_id.ToString(), data);
		}
		return true;
	}

	/// <summary>
	/// Slot code 2 reads MasterLeaderSkill, 1 reads MasterAbility and 3 reads MasterArcana. Code 0,
	/// any other code, or a lookup returning null all fall back to the CoreDetailNone text.
	/// </summary>
	public static string GetSkillName(int slotCd, int slotId)
	{
		if (slotCd == 0)
		{
			return TextGetter.Get("CoreDetailNone");
		}
		switch (slotCd)
		{
		case 2:
		{
			MasterLeaderSkill.MasterLeaderSkillData masterLeaderSkillData = MasterLeaderSkill.Get(slotId.ToString());
			if (masterLeaderSkillData != null)
			{
				return masterLeaderSkillData.leader_skill_name;
			}
			break;
		}
		case 1:
		{
			MasterAbility.MasterAbilityData masterAbilityData = MasterAbility.Get(slotId.ToString());
			if (masterAbilityData != null)
			{
				return masterAbilityData.ability_name;
			}
			break;
		}
		case 3:
		{
			MasterArcana.Data data = MasterArcana.Get(slotId.ToString());
			if (data != null)
			{
				return data.arcana_name;
			}
			break;
		}
		}
		return TextGetter.Get("CoreDetailNone");
	}

	/// <summary>
	/// Dispatches like GetSkillName but falls back to "-". skillLv is passed on only for abilities.
	/// </summary>
	public static string GetSkillDesc(int slotCd, int slotId, int skillLv = 1)
	{
		if (slotCd == 0)
		{
			return "-";
		}
		switch (slotCd)
		{
		case 2:
		{
			MasterLeaderSkill.MasterLeaderSkillData masterLeaderSkillData = MasterLeaderSkill.Get(slotId.ToString());
			if (masterLeaderSkillData != null)
			{
				return masterLeaderSkillData.leader_skill_desc;
			}
			break;
		}
		case 1:
		{
			MasterAbility.MasterAbilityData masterAbilityData = MasterAbility.Get(slotId.ToString());
			if (masterAbilityData != null)
			{
				return masterAbilityData.GetDescription(skillLv);
			}
			break;
		}
		case 3:
		{
			MasterArcana.Data data = MasterArcana.Get(slotId.ToString());
			if (data != null)
			{
				return data.arcana_desc;
			}
			break;
		}
		}
		return "-";
	}

	/// <summary>
	/// Only leader skills (code 2) carry a shot count. Every other case, including a leader skill
	/// lookup that returns null, gives an empty string.
	/// </summary>
	public static string GetSkillNeedShotCount(int slotCd, int slotId)
	{
		if (slotCd == 0)
		{
			return string.Empty;
		}
		if (slotCd == 2)
		{
			MasterLeaderSkill.MasterLeaderSkillData masterLeaderSkillData = MasterLeaderSkill.Get(slotId.ToString());
			if (masterLeaderSkillData != null)
			{
				return masterLeaderSkillData.need_shot_count.ToString();
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Maps the slot code to its localized type label, or to an empty string for 0 and unknown
	/// codes.
	/// </summary>
	public static string GetSkillTypeString(int slotCd)
	{
		if (slotCd == 0)
		{
			return string.Empty;
		}
		switch (slotCd)
		{
		case 2:
			return TextGetter.Get("CoreDetailLeaderSkill");
		case 1:
			return TextGetter.Get("CoreDetailAbility");
		case 3:
			return TextGetter.Get("CoreDetailArcana");
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Codes 1 and 3 share the ability icon. Any other code, 0 included, disables the sprite
	/// instead of renaming it. Nothing here enables it again, so a hidden sprite stays hidden when
	/// it is later given a valid code.
	/// </summary>
	public static void ChangeSkillIcon(UISprite sprite, int slotCd)
	{
		if (sprite == null)
		{
			return;
		}
		switch (slotCd)
		{
		case 2:
			sprite.spriteName = "unit_icon_skill01";
			break;
		case 1:
			sprite.spriteName = "unit_icon_ability01";
			break;
		case 3:
			sprite.spriteName = "unit_icon_ability01";
			break;
		default:
			sprite.enabled = false;
			break;
		}
	}

	/// <summary>
	/// Codes other than 0, 1 and 2, including 3, get white.
	/// </summary>
	public static Color32 GetSkillTypeBgColor(int slotCd)
	{
		switch (slotCd)
		{
		case 1:
			return UtilColor.SkillBgAbility;
		case 2:
			return UtilColor.SkillBgLeader;
		case 0:
			return UtilColor.SkillBgNone;
		default:
			return UtilColor.White;
		}
	}
}
