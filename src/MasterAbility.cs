/*
 * Loads the ability master from a JSON array file under the master data path and stores one
 * MasterAbilityData per entry in m_Dic. Each entry keeps its target filters as strings and each
 * effect amount as an initial value plus a per-level increase. GetDescription turns those amounts
 * into the text for a given level, and GetCloneChangeCode returns a copy that differs only in its
 * ability code.
 */
using System.Collections.Generic;

/// <summary>
/// Ability master keyed by mst_ability_id as a decimal string.
/// </summary>
public class MasterAbility : MasterBase<MasterAbility, MasterAbility.MasterAbilityData>
{
	protected override string makeFullPath( string fileName )
	{
		// The path and file name are joined by plain string concatenation, with no separator
		// added.
		return OokamiPathMaker.GetMasterDataPath() + fileName;
	}

	protected override bool onParse( string json )
	{
		// The file must hold a JSON array; each element is then read as a dictionary.
		List<object> dicList = MiniJSON.Json.Deserialize( json ) as List<object>;

		for( int i = 0; i < dicList.Count; ++i )
		{
			Dictionary<string, object> dic = dicList[i] as Dictionary<string, object>;

			MasterAbilityData data = new MasterAbilityData( dic );

			// The key is the id's decimal text, so lookups must pass the id as a string.
			m_Dic.Add( data.mst_ability_id.ToString(), data );
		}

		return true;
	}

	public class MasterAbilityData
	{
		public int mst_ability_id { get; private set; }
		public string ability_name { get; private set; }
		public string ability_desc { get; private set; }
		public int max_lv { get; private set; }
		public int ability_cds { get; private set; }
		public int exec_condition_cd { get; private set; }
		public int exec_condition { get; private set; }
		// 適用対象（カンマ区切り、0は全て）
		public string unit_cds { get; private set; }
		public string unit_breed_cds { get; private set; }
		public string unit_sex_cds { get; private set; }
		public string unit_shot_type_cds { get; private set; }
		public string unit_shot_fire_cds { get; private set; }
		// 効果量 = init + up × (レベル - 1)
		public int init_hp_effect { get; private set; }
		public int up_hp_effect { get; private set; }
		public int init_atk_effect { get; private set; }
		public int up_atk_effect { get; private set; }
		public int init_def_effect { get; private set; }
		public int up_def_effect { get; private set; }
		public int init_cure_effect { get; private set; }
		public int up_cure_effect { get; private set; }
		public int init_other_effect { get; private set; }
		public int up_other_effect { get; private set; }

		public MasterAbilityData( Dictionary<string, object> dic )
		{
			// Every field except unit_shot_fire_cds is read without a presence check.
			mst_ability_id = DataGetter.GetDictData<int>( dic, "mst_ability_id" );
			ability_name = DataGetter.GetDictData<string>( dic, "ability_name" );
			ability_desc = DataGetter.GetDictData<string>( dic, "ability_desc" );
			max_lv = DataGetter.GetDictData<int>( dic, "max_lv" );
			ability_cds = DataGetter.GetDictData<int>( dic, "ability_cds" );
			exec_condition_cd = DataGetter.GetDictData<int>( dic, "exec_condition_cd" );
			exec_condition = DataGetter.GetDictData<int>( dic, "exec_condition" );
			unit_cds = DataGetter.GetDictData<string>( dic, "unit_cds" );
			unit_breed_cds = DataGetter.GetDictData<string>( dic, "unit_breed_cds" );
			unit_sex_cds = DataGetter.GetDictData<string>( dic, "unit_sex_cds" );
			unit_shot_type_cds = DataGetter.GetDictData<string>( dic, "unit_shot_type_cds" );
			// unit_shot_fire_cds is optional, as in the leader skill master: missing or empty gives "0".
			if( dic.ContainsKey( "unit_shot_fire_cds" ) )
			{
				unit_shot_fire_cds = DataGetter.GetDictData<string>( dic, "unit_shot_fire_cds", true );
			}
			if( string.IsNullOrEmpty( unit_shot_fire_cds ) )
			{
				unit_shot_fire_cds = "0";
			}
			init_hp_effect = DataGetter.GetDictData<int>( dic, "init_hp_effect" );
			up_hp_effect = DataGetter.GetDictData<int>( dic, "up_hp_effect" );
			init_atk_effect = DataGetter.GetDictData<int>( dic, "init_atk_effect" );
			up_atk_effect = DataGetter.GetDictData<int>( dic, "up_atk_effect" );
			init_def_effect = DataGetter.GetDictData<int>( dic, "init_def_effect" );
			up_def_effect = DataGetter.GetDictData<int>( dic, "up_def_effect" );
			init_cure_effect = DataGetter.GetDictData<int>( dic, "init_cure_effect" );
			up_cure_effect = DataGetter.GetDictData<int>( dic, "up_cure_effect" );
			init_other_effect = DataGetter.GetDictData<int>( dic, "init_other_effect" );
			up_other_effect = DataGetter.GetDictData<int>( dic, "up_other_effect" );
		}

		/// <summary>
		/// 効果コードだけを差し替えた複製（ユニット数分の効果の計算用）
		/// </summary>
		public MasterAbilityData GetCloneChangeCode( int code )
		{
			// MemberwiseClone makes a shallow copy; every property here is an int or a string, so
			// changing ability_cds on the clone leaves this entry unchanged.
			MasterAbilityData clone = (MasterAbilityData)MemberwiseClone();
			clone.ability_cds = code;
			return clone;
		}

		/// <summary>
		/// 説明文。ability_descの{0}～{4}にそのレベルの効果量（HP、攻撃、防御、回復、その他）を入れる
		/// </summary>
		public string GetDescription( int level )
		{
			// With init_atk_effect 10, up_atk_effect 5 and level 3, {1} becomes 10 + 5 × 2 = 20;
			// at level 1 each value is just its init amount. ability_desc must be a valid format
			// string, or string.Format throws a FormatException.
			return string.Format( ability_desc,
				init_hp_effect + up_hp_effect * ( level - 1 ),
				init_atk_effect + up_atk_effect * ( level - 1 ),
				init_def_effect + up_def_effect * ( level - 1 ),
				init_cure_effect + up_cure_effect * ( level - 1 ),
				init_other_effect + up_other_effect * ( level - 1 ) );
		}
	}
}
