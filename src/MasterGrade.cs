/*
 * Loads the grade master table, where each row maps an inclusive range of total strength to a
 * grade code and name, and adds two static helpers that use it. CalcTotalParam sums the status
 * values of the player's own units named in three ID groups, adds leader bonuses for three leader
 * ID groups, and weights the sums into one strength value. GetTotalParamToGradeCd then finds the
 * first loaded row whose range contains that value. The table must be loaded before that lookup is
 * called.
 */
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// グレードマスタクラス
/// </summary>
public class MasterGrade : MasterBase<MasterGrade, MasterGrade.Data>
{
	#region マスターデータクラス

	/// <summary>
	/// グレードマスターデータクラス
	/// </summary>
	public class Data
	{
		private Data()
		{
		}
		/// <summary>
		/// データ作成
		/// </summary>
		public Data(Dictionary<string, object> dic)
		{
			// ゼロサプレス除去
			grade_cd = DataGetter.GetDictDataIntZ(dic, "grade_cd");
			power_start = DataGetter.GetDictData<uint>(dic, "power_start");
			power_end = DataGetter.GetDictData<uint>(dic, "power_end");
			grade_name = DataGetter.GetDictData<string>(dic, "grade_name");
		}

		/// <summary>
		/// グレード
		/// </summary>
		public int grade_cd
		{
			get;
			private set;
		}

		/// <summary>
		/// 総合力下限値
		/// </summary>
		public uint power_start
		{
			get;
			private set;
		}

		/// <summary>
		/// 総合力上限値
		/// </summary>
		public uint power_end
		{
			get;
			private set;
		}

		/// <summary>
		/// グレード名
		/// </summary>
		public string grade_name
		{
			get;
			private set;
		}


	}

	#endregion


	#region MasterBase実装
	protected override string makeFullPath(string fileName)
	{
		return OokamiPathMaker.GetMasterDataPath() + fileName;
	}

	protected override bool onParse(string json)
	{
		var dataList = Json.Deserialize(json) as List<object>;
		for (int j = 0; j < dataList.Count; ++j)
		{
			Data data = new Data(dataList[j] as Dictionary<string, object>);
			m_Dic.Add(data.grade_cd.ToString(), data);
		}
		return true;
	}
	#endregion

	#region 静的関数

	/// <summary>
	/// ツリー属性に応じてどの値を参照するか抽出して合計パラメータを計算するユーティリティ
	/// </summary>
	public static uint CalcTotalParam(int[] hp_unit_ids, int[] atk_unit_ids, int[] def_unit_ids, int[] hp_unit_leader_ids, int[] atk_unit_leader_ids, int[] def_unit_leader_ids)
	{
		// パラメータ計算
		PlayerManager playerManager = SingletonMonoBehaviour<PlayerManager>.Instance;

		// キャラパラメータ計算
		int hpParam = 0;
		int cureParam = 0;
		// Each group adds its own stat, and every group also adds its unit's Cure stat into the
		// shared cureParam. IDs that the player's data cannot resolve are skipped.
		for (int i = 0; i < hp_unit_ids.Length; ++i)
		{
			UserUnitListData unit = playerManager.GetMyData().GetUnit(hp_unit_ids[i]);
			if (unit != null) 
			{
				hpParam += unit.GetStatus(OokamiConst.eStatusType.Hp, UserUnitListData.eCoreSelect.both);
				cureParam += unit.GetStatus(OokamiConst.eStatusType.Cure, UserUnitListData.eCoreSelect.both);
			}
		}
		int atkParam = 0;
		for (int i = 0; i < atk_unit_ids.Length; ++i)
		{
			UserUnitListData unit = playerManager.GetMyData().GetUnit(atk_unit_ids[i]);
			if (unit != null) 
			{
				atkParam += unit.GetStatus(OokamiConst.eStatusType.Atk, UserUnitListData.eCoreSelect.both);
				cureParam += unit.GetStatus(OokamiConst.eStatusType.Cure, UserUnitListData.eCoreSelect.both);
			}
		}
		int defParam = 0;
		for (int i = 0; i < def_unit_ids.Length; ++i)
		{
			UserUnitListData unit = playerManager.GetMyData().GetUnit(def_unit_ids[i]);
			if (unit != null)
			{
				defParam += unit.GetStatus(OokamiConst.eStatusType.Def, UserUnitListData.eCoreSelect.both);
				cureParam += unit.GetStatus(OokamiConst.eStatusType.Cure, UserUnitListData.eCoreSelect.both);
			}
		}

		// 隊長補正
		for (int i = 0; i < hp_unit_leader_ids.Length; ++i)
		{
			// Leader IDs add only the guild bonus for their group's stat and no base status or
			// Cure. A leader's base stats count only if its ID is also in a member array.
			UserUnitListData unit = playerManager.GetMyData().GetUnit(hp_unit_leader_ids[i]);
			if (unit != null)
			{
				hpParam += GuildDataManager.GetArcePlusParam(unit, GuildDataManager.eCorpsType.Hp);
			}
		}
		for (int i = 0; i < atk_unit_leader_ids.Length; ++i)
		{
			UserUnitListData unit = playerManager.GetMyData().GetUnit(atk_unit_leader_ids[i]);
			if (unit != null)
			{
				atkParam += GuildDataManager.GetArcePlusParam(unit, GuildDataManager.eCorpsType.Atk);
			}
		}
		for (int i = 0; i < def_unit_leader_ids.Length; ++i)
		{
			UserUnitListData unit = playerManager.GetMyData().GetUnit(def_unit_leader_ids[i]);
			if (unit != null)
			{
				defParam += GuildDataManager.GetArcePlusParam(unit, GuildDataManager.eCorpsType.Def);
			}
		}

		// バランス調整後の戦力計算
		return (uint)(hpParam + atkParam * 4 + defParam * 6 + cureParam * 3);
	}

	/// <summary>
	/// 合計パラメータに応じたグレード番号を返却する
	/// </summary>
	public static int GetTotalParamToGradeCd(uint total_param)
	{
		foreach( var data in ToArray() )
		{
			// Both bounds are inclusive. If ranges overlap, the first row in ToArray order wins,
			// and a value that no range covers falls through to 0.
			if( data.power_start <= total_param && data.power_end >= total_param )
			{
				return data.grade_cd;
			}
		}
		// エラー値
		return 0;	// 見つからない
	}
	#endregion
}
