/*
 * Loads per-rarity soul enhancement rates from master JSON and serves them by rarity. onParse
 * turns the JSON into MasterSoulUpRateData entries stored in m_Dic. Each entry holds a
 * rarity-keyed dictionary of MasterSoulUpRateDataParam rows, built by
 * GenerateMasterSoulUpRateDataParam. Two JSON shapes are accepted: an array of arrays gives one
 * entry per inner array, keyed by its index, and a flat array of objects gives a single entry
 * keyed "0". Callers take an entry and call GetSoulupRateParam with a monster rarity.
 */
using System.Collections.Generic;

/// <summary>
/// 魂の強化率のマスターデータを扱うクラス
/// </summary>
public class MasterSoulUpRate : MasterBase<MasterSoulUpRate, MasterSoulUpRate.MasterSoulUpRateData> {

	#region マスターデータ読み込み用メソッド

	//! @{
	/// <summary>
	/// フルパス作成メソッド
	/// </summary>
	/// <param name="fileName"></param>
	/// <returns></returns>
	protected override string makeFullPath(string fileName) {
		return OokamiPathMaker.GetMasterDataPath() + fileName;
	}

	/// <summary>
	/// データのパース
	/// </summary>
	/// <param name="json"></param>
	/// <returns></returns>
	protected override bool onParse(string json) {
		// The first attempt assumes an array of arrays, where each inner array becomes one entry
		// keyed by its position; for example [[{..},{..}],[{..}]] yields the keys "0" and "1".
		try {
			var json_data = MiniJSON.Json.Deserialize(json) as List<object>;
			for (int i = 0; i < json_data.Count; i++) {
				var dic_data = json_data[i] as List<object>;
				MasterSoulUpRateData data = MasterSoulUpRateData.GenerateMasterSoulUpRateData(dic_data);
				m_Dic.Add (i.ToString(), data);
			}
		}
		catch {
			// Reached when the first attempt throws, as when an element is an object: the as-cast
			// then gives null and the generator fails on it. The JSON is parsed again as one flat
			// array of objects, and every row goes into a single entry under key "0".
			var json_data = MiniJSON.Json.Deserialize(json) as List<object>;
			var list = new List<object>();
			for (int i = 0; i < json_data.Count; i++) {
				var dic_data = json_data[i] as Dictionary<string, object>;
				list.Add(dic_data);
			}
			MasterSoulUpRateData data = MasterSoulUpRateData.GenerateMasterSoulUpRateData(list);
			m_Dic.Add(0.ToString(), data);
		}
		// Every path that reaches this line returns true, while an exception thrown inside the
		// fallback parse propagates to the caller instead.
		return (true);
	}
	//! @}

	#endregion

	#region 定義

	/// <summary>
	/// マスター魂の強化率のパラメータのデータ本体
	/// </summary>
	public class MasterSoulUpRateDataParam
    {

		/// <summary>
		/// 整理しやすいよう引数の意味と順番を担ったコンストラクタ
		/// </summary>
		/// <param name="hp_rate"></param>
		/// <param name="atk_rate"></param>
		/// <param name="def_rate"></param>
		/// <param name="cure_rate"></param>
		/// <param name="coin"></param>
		public MasterSoulUpRateDataParam(int hp_rate, int atk_rate, int def_rate, int cure_rate, int coin) {
			this.hp_rate = hp_rate;
			this.atk_rate = atk_rate;
			this.def_rate = def_rate;
			this.cure_rate = cure_rate;
			this.coin = coin;
		}

        public int hp_rate { get; private set; }

        public int atk_rate { get; private set; }

        public int def_rate { get; private set; }

        public int cure_rate { get; private set; }

        public int coin { get; private set; }

        /// <summary>
        /// マスターデータ作成メソッド
        /// </summary>
        /// <param name="dic"></param>
        /// <returns></returns>
        public static MasterSoulUpRateDataParam GenerateMasterSoulUpRateDataParam(Dictionary<string, object> dic) {
			// The coin property is filled from the JSON key "cost", not "coin", so the data column
			// and the property name differ.
			return (new MasterSoulUpRateDataParam (
				DataGetter.GetDictData<int>(dic, "hp_rate", false),
				DataGetter.GetDictData<int>(dic, "atk_rate", false),
				DataGetter.GetDictData<int>(dic, "def_rate", false),
				DataGetter.GetDictData<int>(dic, "cure_rate", false),
				DataGetter.GetDictData<int>(dic, "cost", false)
				));
		}
	}

	/// <summary>
	/// マスター魂の強化率のデータ
	/// </summary>
	public class MasterSoulUpRateData
    {
        public Dictionary<int, MasterSoulUpRateDataParam> m_SoulParamDic
        {
            get;
            private set; 
        }

		public MasterSoulUpRateData(Dictionary<int, MasterSoulUpRateDataParam> soul_param_list) {
			m_SoulParamDic = soul_param_list;
		}

		/// <summary>
		/// マスターデータ作成メソッド
		/// </summary>
		/// <param name="data_list"></param>
		/// <returns></returns>
		public static MasterSoulUpRateData GenerateMasterSoulUpRateData(List<object> data_list) {
			Dictionary<int, MasterSoulUpRateDataParam> soul_param_list = new Dictionary<int, MasterSoulUpRateDataParam>();

			// Each element must be a Dictionary<string, object>, or the foreach cast throws
			// InvalidCastException. A null list also throws, which is what sends onParse into its
			// fallback.
			foreach (Dictionary<string, object> i in data_list) {
				// Rows are keyed by rarity, so two rows with the same rarity make Dictionary.Add
				// throw ArgumentException.
				soul_param_list.Add(DataGetter.GetDictDataIntZ(i, "rarity"),
					MasterSoulUpRateDataParam.GenerateMasterSoulUpRateDataParam(i));
			}

			return (new MasterSoulUpRateData(soul_param_list));
		}

		/// <summary>
		/// モンスターのレアリティから、魂の強化率のパラメータを取得
		/// </summary>
		/// <param name="rarity"></param>
		/// <returns></returns>
		public MasterSoulUpRateDataParam GetSoulupRateParam(int rarity) {
			// Returns null for a rarity that has no row, so callers must check for null before
			// reading any rate.
			if (m_SoulParamDic.ContainsKey(rarity)) {
				return (m_SoulParamDic[rarity]);
			}
			return null;
		}
	}
	#endregion

}
