/*
 * Loads the user level master and derives values from it. onParse stores each row under its
 * user_lv as a decimal string. MaxLevel and GetLevelFormExp scan every loaded row instead of
 * looking up keys, so neither depends on row order.
 */
using System.Collections.Generic;

/// <summary>
/// User (rank) level master keyed by user_lv as a decimal string.
/// </summary>
public class MasterUserLevel : MasterBase<MasterUserLevel, MasterUserLevel.MasterUserLevelData>
{
	protected override string makeFullPath( string fileName )
	{
		return OokamiPathMaker.GetMasterDataPath() + fileName;
	}

	protected override bool onParse( string json )
	{
		List<object> dicList = MiniJSON.Json.Deserialize( json ) as List<object>;

		for( int i = 0; i < dicList.Count; ++i )
		{
			Dictionary<string, object> dic = dicList[i] as Dictionary<string, object>;

			MasterUserLevelData data = new MasterUserLevelData( dic );

			m_Dic.Add( data.user_lv.ToString(), data );
		}

		return true;
	}

	/// <summary>
	/// 最大レベル（読込済みの行で一番大きいuser_lv）
	/// </summary>
	public static int MaxLevel
	{
		get
		{
			int maxLv = 0;
			MasterUserLevelData[] list = ToArray();
			for( int i = 0; list != null && i < list.Length; ++i )
			{
				// The maximum starts from 0, so MaxLevel is 0 when no rows are loaded.
				if( maxLv < list[i].user_lv ) maxLv = list[i].user_lv;
			}
			return maxLv;
		}
	}

	/// <summary>
	/// 累計経験値からレベルを取得（total_expがexp以下の一番大きいレベル）
	/// </summary>
	public static int GetLevelFormExp( int exp )
	{
		int level = 0;
		MasterUserLevelData[] list = ToArray();
		for( int i = 0; list != null && i < list.Length; ++i )
		{
			// The comparison is inclusive. With total_exp 0, 50 and 120 for levels 1 to 3, exp 120
			// gives 3 and exp 49 gives 1. An exp below every row's total_exp gives 0.
			if( list[i].total_exp <= exp && level < list[i].user_lv ) level = list[i].user_lv;
		}
		return level;
	}

	public class UpdatableStatusValue
	{
	}

	public class MasterUserLevelData
	{
		public int user_lv;
		// このレベルになるまでの累計経験値
		public int total_exp;
		// 次のレベルまでに必要な経験値（最大レベルは0）
		public int next_exp;
		// このレベルで増える部隊の数
		public int max_corps;

		public MasterUserLevelData( Dictionary<string, object> dic )
		{
			user_lv = DataGetter.GetDictData<int>( dic, "user_lv" );
			total_exp = DataGetter.GetDictData<int>( dic, "total_exp" );
			next_exp = DataGetter.GetDictData<int>( dic, "next_exp" );
			max_corps = DataGetter.GetDictData<int>( dic, "max_corps" );
		}
	}
}
