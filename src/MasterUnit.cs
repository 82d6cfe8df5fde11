/*
 * Defines the unit master table: loads a JSON array of unit records and turns each into an
 * immutable MasterUnitData stored in the shared m_Dic under its mst_id string. MasterBase drives
 * the loading and calls makeFullPath to locate the file and onParse to fill the table. Each
 * record's constructor copies the columns, fills defaults for optional keys and derives sprite
 * names, a resource id and cut-in coordinates. Two helpers compute display values: an attack-speed
 * string and a soul-up count that may load the leader-skill master on demand.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class MasterUnit : MasterBase<MasterUnit, MasterUnit.MasterUnitData>
{
	/// <summary>
	/// Prefixes the bare file name with the master-data directory, so callers pass only the file
	/// name.
	/// </summary>
	protected override string makeFullPath (string fileName) 
	{
		return OokamiPathMaker.GetMasterDataPath () + fileName;
	}
	
	/// <summary>
	/// Expects the JSON to be a top-level array of objects; a non-array result leaves list null and
	/// the loop fails on list.Count. Returns true once every element has been added.
	/// </summary>
	protected override bool onParse (string json)
	{
		List<System.Object> list = MiniJSON.Json.Deserialize (json) as List<object>;

		for (int i = 0; i < list.Count; ++ i) {
			var dict = list [i] as Dictionary<string, object>;

			MasterUnitData data = new MasterUnitData (dict);
			// Keys are the unit id as a string, so lookups elsewhere must also pass
			// mst_id.ToString().
			m_Dic.Add (data.mst_id.ToString (), data);
		}
		return true;
	}

	public class MasterUnitData : BaseItem
	{
		/// <summary>
		/// Assignment order matters in a few places: atlas_name must be read before resource_id,
		/// and mst_id before the sprite names. Optional keys are guarded with ContainsKey and fall
		/// back to false, empty or 0.
		/// </summary>
		public MasterUnitData (Dictionary<string, object> dic)
		{
			mst_id 									= DataGetter.GetDictData<int> (dic, "mst_unit_id", false);
			name 									= DataGetter.GetDictData<string> (dic, "unit_name", false);
			unit_class_id							= DataGetter.GetDictData<int> (dic, "unit_class_id", false);
			sort_no									= DataGetter.GetDictData<int> (dic, "sort_no", false);
			book_no									= DataGetter.GetDictData<int> (dic, "book_no", false);
			weapon_cd								= DataGetter.GetDictData<int> (dic, "weapon_cd", false);
			unit_breed_cd							= DataGetter.GetDictData<int> (dic, "unit_breed_cd", false);
			unit_job_cd								= DataGetter.GetDictData<int> (dic, "unit_job_cd", false);
			unit_shot_type_cd						= DataGetter.GetDictData<int> (dic, "unit_shot_type_cd", false);
			description								= DataGetter.GetDictData<string> (dic, "unit_profile", false);
			unit_sex_cd								= DataGetter.GetDictData<int> (dic, "unit_sex_cd", false);
			unit_evolution_unit_id					= DataGetter.GetDictData<int> (dic, "unit_evolution_unit_id", false);
			unit_evolution_flag						= DataGetter.GetDictData<int> (dic, "unit_evolution_flag", false);
			rarity									= DataGetter.GetDictData<int> (dic, "unit_rarity", false);
			unit_exp_table_cd						= DataGetter.GetDictData<int> (dic, "unit_exp_table_cd", false);
			unit_growth_cd							= DataGetter.GetDictData<int> (dic, "unit_growth_cd", false);
			unit_cost								= DataGetter.GetDictData<int> (dic, "unit_cost", false);
			unit_max_lv								= DataGetter.GetDictData<int> (dic, "unit_max_lv", false);
			unit_max_limit_lv						= DataGetter.GetDictData<int> (dic, "unit_max_limit_lv", false);
			unit_max_limit_uplv						= DataGetter.GetDictData<int> (dic, "unit_max_limit_uplv", false);
			mst_leader_skill_id						= DataGetter.GetDictData<int> (dic, "mst_leader_skill_id", false);
			mst_ability_id							= DataGetter.GetDictData<int> (dic, "mst_ability_id", false);
			mst_arcana_ids							= DataGetter.GetDictData<int> (dic, "mst_arcana_ids", false);
			init_hp									= DataGetter.GetDictData<int> (dic, "init_hp", false);
			init_atk								= DataGetter.GetDictData<int> (dic, "init_atk", false);
			init_cure								= DataGetter.GetDictData<int> (dic, "init_cure", false);
			init_def								= DataGetter.GetDictData<int> (dic, "init_def", false);
			max_hp									= DataGetter.GetDictData<int> (dic, "max_hp", false);
			max_atk									= DataGetter.GetDictData<int> (dic, "max_atk", false);
			max_cure								= DataGetter.GetDictData<int> (dic, "max_cure", false);
			max_def									= DataGetter.GetDictData<int> (dic, "max_def", false);
			unit_aps								= DataGetter.GetDictData<int> (dic, "unit_aps", false);
			unit_range								= DataGetter.GetDictData<int> (dic, "unit_range", false);
			unit_atk_count							= DataGetter.GetDictData<int> (dic, "unit_atk_count", false);
			// unit_shot_charge and unit_shot_speed are float properties but are read as int, so
			// any fraction in the source is lost.
			unit_shot_charge						= DataGetter.GetDictData<int> (dic, "unit_shot_charge", false);
			unit_shot_long							= DataGetter.GetDictData<int> (dic, "unit_shot_long", false);
			unit_shot_speed							= DataGetter.GetDictData<int> (dic, "unit_shot_speed", false);
			unit_shot_fire_cd						= DataGetter.GetDictData<int> (dic, "unit_shot_fire_cd", false);
			unit_model_id							= DataGetter.GetDictData<string> (dic, "unit_model_id", false);
			unit_motion_id							= DataGetter.GetDictData<int> (dic, "unit_motion_id", false);
			sell_coin								= DataGetter.GetDictData<int> (dic, "sell_coin", false);
			sell_princess_coin						= DataGetter.GetDictData<int> (dic, "sell_princess_coin", false);
			atlas_name								= DataGetter.GetDictData<string> (dic, "atlas_name", false);
			// Any nonzero value counts as shown; only 0 hides the unit.
			show_flag								= (DataGetter.GetDictData<int> (dic, "show_flag", false) == 0 ? false : true);
			// Derived from atlas_name just read above, so this line must stay after it.
			resource_id								= OokamiUtil.GetResourceIDFormAtlasName (atlas_name);
			base_exp								= DataGetter.GetDictData<int> (dic, "base_exp", false);
			mst_core_id								= DataGetter.GetDictData<int> (dic, "mst_core_id", false);
			if (dic.ContainsKey ("voice_flag")) {
				is_voice							= (DataGetter.GetDictData<int> (dic, "voice_flag", false) == 0 ? false : true);
			} else {
				is_voice							= false;
			}

			if (dic.ContainsKey ("other_voice_flag")) {
				is_other_voice						= (DataGetter.GetDictData<int> (dic, "other_voice_flag", false) == 0 ? false : true);
			} else {
				is_other_voice 						= false;
			}
			if (dic.ContainsKey ("cv_name")) {
				cv_name								= DataGetter.GetDictData<string> (dic, "cv_name", false);
			} else {
				cv_name 							= string.Empty;
			}
			if (dic.ContainsKey ("soulup_cd")) {
				soulup_cd 							= DataGetter.GetDictDataIntZ (dic, "soulup_cd");
			} else {
				soulup_cd 							= 0;
			}
			// The columns are read as int and widened to float only because Vector2 takes floats.
			float unit_x_position					= DataGetter.GetDictData<int> (dic, "unit_x_position", false);
			float unit_y_position					= DataGetter.GetDictData<int> (dic, "unit_y_position", false);
			unit_xy_position						= new Vector2 (unit_x_position, unit_y_position);

			// シート生成時に同時に生成するデータ.
			sprite_name								= string.Format (TextGetter.Get ("Format_UnitIconSpriteName"), mst_id);
			detail_sprite_name						= string.Format (TextGetter.Get ("Format_UnitDetailTextureName"), mst_id);

			// These head fields are set only when their key exists; otherwise they keep the field
			// defaults (0 or null).
			if (dic.ContainsKey ("head_id")) { head_id = DataGetter.GetDictData<int> (dic, "head_id", false); }
			if (dic.ContainsKey ("head_scale")) { head_size = DataGetter.GetDictData<int> (dic, "head_scale", false); }
			if (dic.ContainsKey ("head_position")) { head_position = DataGetter.GetDictData<string> (dic, "head_position", true); }
			if (dic.ContainsKey ("face_center_position")) {
				var strFace = DataGetter.GetDictData<string> (dic, "face_center_position", true);
				// A plain integer is taken as the x offset alone, leaving cutin_position_y at 0;
				// for example "120" gives x=120, y=0.
				if (!int.TryParse(strFace, out cutin_position_x))
				{
					// Otherwise the text is split on ',' (",\"[0] is that char). The failed
					// TryParse above has already reset x to 0. "120,-40" gives x=120, y=-40; a
					// part that does not parse yields 0.
					var split = strFace.Split(","[0]);
					int.TryParse(split[0], out cutin_position_x);
					if (split.Length > 1)
					{
						int.TryParse(split[1], out cutin_position_y);
					}
				}
			}
		}
		/// <summary>ユニットクラスID</summary>
		public int unit_class_id													{ get; private set; }
		/// <summary>図鑑連番</summary>
		public int book_no															{ get; private set; }
		/// <summary>装備区分</summary>
		public int weapon_cd														{ get; private set; }
		/// <summary>種族</summary>
		public int unit_breed_cd													{ get; private set; }
		/// <summary>職業</summary>
		public int unit_job_cd														{ get; private set; }
		/// <summary>攻撃方式</summary>
		public int unit_shot_type_cd												{ get; private set; }
		/// <summary>性別</summary>
		public int unit_sex_cd														{ get; private set; }
		/// <summary>進化退化（進化）可能ユニットID</summary>
		public int unit_evolution_unit_id											{ get; private set; }
		/// <summary>進化フラグ.決められたユニットIDに存在しなかったら進化禁止.(全座標⇔進化座標でのみのやり取りに限る)</summary>
		public int unit_evolution_flag												{ get; private set; }
		/// <summary>経験値テーブル</summary>
		public int unit_exp_table_cd												{ get; private set; }
		/// <summary>成長テーブル</summary>
		public int unit_growth_cd													{ get; private set; }
		/// <summary>コスト</summary>
		public int unit_cost														{ get; private set; }
		/// <summary>通常Lvの最大Lv</summary>
		public int unit_max_lv														{ get; private set; }
		/// <summary>限界突破後の最大Lv</summary>
		public int unit_max_limit_lv												{ get; private set; }
		/// <summary>進化後Lv上限増加量</summary>
		public int unit_max_limit_uplv												{ get; private set; }
		/// <summary>リーダースキル</summary>
		public int mst_leader_skill_id												{ get; private set; }
		/// <summary>特性</summary>
		public int mst_ability_id													{ get; private set; }
		/// <summary>アルカナ</summary>
		public int mst_arcana_ids													{ get; private set; }
		/// <summary>初期HP</summary>
		public int init_hp															{ get; private set; }
		/// <summary>初期ATK</summary>
		public int init_atk															{ get; private set; }
		/// <summary>初期DEF</summary>
		public int init_def															{ get; private set; }
		/// <summary>初期Cure</summary>
		public int init_cure														{ get; private set; }
		/// <summary>最大HP</summary>
		public int max_hp															{ get; private set; }
		/// <summary>最大ATK</summary>
		public int max_atk															{ get; private set; }
		/// <summary>最大DEF</summary>
		public int max_def															{ get; private set; }
		/// <summary>最大Cure</summary>
		public int max_cure															{ get; private set; }
		/// <summary>攻撃間隔</summary>
		public int unit_aps															{ get; private set; }
		/// <summary>攻撃範囲</summary>
		public int unit_range														{ get; private set; }
		/// <summary>攻撃回数</summary>
		public int unit_atk_count													{ get; private set; }
		/// <summary>射程（攻撃方式：長距離のみ）</summary>
		public int unit_shot_long													{ get; private set; }
		/// <summary>攻撃間隔後待機時間</summary>
		public int unit_shot_fire_cd												{ get; private set; }
		/// <summary>モーションID</summary>
		public int unit_motion_id													{ get; private set; }
		/// <summary>撤退時の基礎経験値</summary>
		public int base_exp															{ get; private set; }

		/// <summary>弾速（攻撃方式：長距離のみ）</summary>
		public float unit_shot_speed												{ get; private set; }
		/// <summary>弾頭重量（攻撃方式：長距離のみ）</summary>
		public float unit_shot_charge												{ get; private set; }

		/// <summary>3Dモデル</summary>
		public string unit_model_id													{ get; private set; }
		/// <summary>登録日時(YYYY-MM-DD hh:mi:ss)</summary>
		public string regist_date													{ get; private set; }
		/// <summary>更新日時(YYYY-MM-DD hh:mi:ss)</summary>
		public string update_date													{ get; private set; }

		/// <summary>
		/// Built in the constructor from the unit_x_position and unit_y_position columns.
		/// </summary>
		public Vector2 unit_xy_position												{ get; private set; }

		/// <summary>バトル使用コア</summary>
		public int mst_core_id														{ get; private set; }
		/// <summary>ボイス有無</summary>
		public bool is_voice														{ get; private set; }
		/// <summary>ボイス他有無</summary>
		public bool is_other_voice													{ get; private set; }
		/// <summary>CV名</summary>
		public string cv_name														{ get; private set; }
		/// <summary>強化次元上昇判定</summary>
		public int soulup_cd														{ get; private set; }
		/// <summary>アルカナ文字列抜き出し</summary>
		/// <param name="str">文字列</param>
		private int [] ParseArcanaIDs (string str)
		{
			// Null or empty input yields an empty array rather than null.
			if (string.IsNullOrEmpty (str)) { return new int[0]; }
			string [] splitStr		 		 = str.Split (','); 
			List<int> listArcanas			 = new List<int> ();

			for (int i = 0; i < splitStr.Length; ++ i)
			{
				int idx;
				// Non-numeric pieces are skipped silently, so "3,x,7" gives [3, 7].
				if (int.TryParse (splitStr[i], out idx))
				{
					listArcanas.Add (idx);
				}
			}

			return listArcanas.ToArray ();
		}

		public string GetDisplayApsString()
		{
			// Converts the attack interval into a per-time rate by dividing 10000 by unit_aps, for
			// example 4000 gives 2.5.
			float f = 10000f / unit_aps;

			int i = (int)f;

			// The two decimals are truncated, not rounded: 3000 gives 3.3333, so j is 33 and the
			// result is "3.33"; 2.5 gives "2.50".
			int j = (int)((f - i) * 100);

			return string.Format ("{0}.{1:D2}", i, j);
		}

		public int GetSoulUpCntMax ()
		{
			// Integer division, so unit_max_limit_uplv must be nonzero. For example max 50, limit
			// 80, step 10 gives 3.
			int UpCntMax = (unit_max_limit_lv - unit_max_lv) / unit_max_limit_uplv;
			int leaderLvMax = 0;
			// Loads the leader-skill master under "leaderSkill" on first use, so this call can
			// trigger a load.
			if (!MasterBase<MasterLeaderSkill, MasterLeaderSkill.MasterLeaderSkillData>.IsEnableData()) { MasterBase<MasterLeaderSkill, MasterLeaderSkill.MasterLeaderSkillData>.Create ("leaderSkill", false); }
			var record = MasterBase<MasterLeaderSkill, MasterLeaderSkill.MasterLeaderSkillData>.Get(mst_leader_skill_id.ToString());
			// A missing leader skill leaves leaderLvMax at 0, so the comparison below falls back
			// to UpCntMax.
			if (record != null)
			{
				leaderLvMax = record.max_lv;
			}
			// Returns the larger of UpCntMax and the leader skill's max level minus one; with
			// UpCntMax 3 and a leader max_lv of 5, the result is 4.
			return ((leaderLvMax - 1) <= UpCntMax) ? UpCntMax : (leaderLvMax - 1);
		}

		/// <summary>
		/// 頭情報.
		/// </summary>
		public int head_id;
		/// <summary>
		/// Filled only when head_scale is present; note that it is stored under the name head_size.
		/// </summary>
		public int head_size;
		public string head_position;
		/// <summary>
		/// Both cut-in coordinates come from face_center_position and stay 0 when that key is
		/// absent.
		/// </summary>
		public int cutin_position_x;
		public int cutin_position_y;
	}
}
