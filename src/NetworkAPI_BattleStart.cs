/*
 * Requests the guild battle start endpoint for one battle room, then exposes typed readers over
 * the stored response result. Run sends the user id and room id as strings. After the base class
 * stores the response in m_baseResData, callers pull from it the user and guild lists, the chain
 * and burst tables, timing values and background, BGM and text assets. OnSuccess does nothing, so
 * each getter re-parses the result on every call instead of caching it. Most getters return null
 * or a fallback when IsError reports failure, so they belong after the request has completed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_BattleStart : NetworkAPI_Base
{
	public NetworkAPI_BattleStart()
	{
	}

	protected override string GetURL()
	{
		return SystemManager.GetApiUrlBattle("battle/start");
	}

	protected override void OnSuccess(ResponseData resData)
	{
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}


	/// <summary>
	/// The one callback fills both callback arguments of the base Run. The getters below guard on
	/// IsError or on a null response, so the callback can call them whatever the outcome.
	/// </summary>
	public void Run(int battle_room_id, System.Action<NetworkAPI_Base> onCallback)
	{
		Hashtable param = new Hashtable();
		param["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
		param["battle_room_id"] = battle_room_id.ToString();

		Run(param, true, onCallback, onCallback, false, "battle_start", null, null, true, false, false);
	}

	/// <summary>
	/// Builds a new list from the user_list array, parsing each element with
	/// GuildBattleUserList.Parse, and returns null on error. Every element must be a dictionary for
	/// the foreach cast to succeed.
	/// </summary>
	public List<GuildBattleUserList> GetUserList()
	{
		if (IsError()) { return null; }
		Dictionary<string, object> result = m_baseResData.GetResult();

		List<GuildBattleUserList> ret_list = new List<GuildBattleUserList>();
		List<object> listData = result["user_list"] as List<object>;
		foreach (Dictionary<string, object> dicData in listData)
		{
			ret_list.Add(GuildBattleUserList.Parse(dicData));
		}
		return ret_list;
	}


	/// <summary>
	/// バトル対象のギルドリストを取得する.
	/// </summary>
	/// <returns></returns>
	public List<GuildBattleGuildList> GetGuildList()
	{
		if (IsError()) { return null; }
		Dictionary<string, object> result = m_baseResData.GetResult();

		// Same shape as GetUserList, but over guild_list, with each entry parsed by
		// GuildBattleGuildList.Parse.
		List<GuildBattleGuildList> ret_list = new List<GuildBattleGuildList>();
		List<object> listData = result["guild_list"] as List<object>;
		foreach (Dictionary<string, object> dicData in listData)
		{
			ret_list.Add(GuildBattleGuildList.Parse(dicData));
		}
		return ret_list;
	}

	/// <summary>
	/// チェインダメージ倍率を取得する.
	/// </summary>
	/// <returns></returns>
	public float[] GetChainDamageRateArray()
	{
		if (IsError()) { return null; }
		Dictionary<string, object> result = m_baseResData.GetResult();

		// The rates arrive as one comma-separated string that is split in order. For example,
		// "1.0,1.2,1.5" becomes a three-element float array.
		string chainDamageCsv = DataGetter.GetDictData<string>(result, "chain_damage_csv", false);
		return Util.SplitToFlotArray(',', chainDamageCsv);
	}

	/// <summary>
	/// バースト使用マナを取得する.
	/// </summary>
	/// <returns></returns>
	public int[] GetBurstUseManaArray()
	{
		if (IsError()) { return null; }
		Dictionary<string, object> result = m_baseResData.GetResult();

		string burstUseManaCsv;
		// When the key is absent, the fallback splits into eight entries of 2, so indexes 0 to 7
		// still yield a value.
		if (result.ContainsKey("burst_use_mana_csv"))
		{
			burstUseManaCsv = DataGetter.GetDictData<string>(result, "burst_use_mana_csv", false);
		}
		else
		{
			//データがとれなかった時はデフォルトで2を返す
			//バーストタイムの消費MPが取得できていない時デフォルトだと２
			burstUseManaCsv = "2,2,2,2,2,2,2,2";
		}
		return Util.SplitToIntArray(',', burstUseManaCsv);
	}

	/// <summary>
	/// 吹き出しのテキスト変更用マスタデータを取得する.
	/// </summary>
	/// <returns></returns>
	public Dictionary<string, string> GetRangeCdMaster()
	{
		if (IsError()) { return null; }
		Dictionary<string, object> result = m_baseResData.GetResult();

		// Each value is turned into a string through ToString, so a numeric 3 becomes "3". Null is
		// returned both on error and when the key is absent, and callers cannot tell the two
		// apart.
		if (result.ContainsKey("mst_effect_range_cd"))
		{
			Dictionary<string, object> dic_list = DataGetter.GetDictData<Dictionary<string, object>>(result, "mst_effect_range_cd", false);
			Dictionary<string, string> convert_list = new Dictionary<string, string>();
			foreach (KeyValuePair<string, object> dictData in dic_list)
			{
				convert_list.Add(dictData.Key, dictData.Value.ToString());
			}
			return convert_list;
		}
		return null;
	}

	/// <summary>
	/// 攻撃間隔時間を取得する.
	/// </summary>
	/// <returns></returns>
	public float GetConectIntervalTime()
	{
		// The 2.0-second default is kept on error or when the key is missing. For example, a
		// server value of 1500 yields 1.5.
		float intervalTime = 2.0f;
		if (!IsError())
		{
			Dictionary<string, object> result = m_baseResData.GetResult();
			if (result.ContainsKey("conect_interval_time"))
			{
				intervalTime = DataGetter.GetDictDataIntZ(result, "conect_interval_time") / 1000f;  //< APIで返ってくるのはミリ秒の数値なのでここで1000で割っている.
			}
		}
		return intervalTime;
	}
	/// <summary>
	/// 対戦の最大ターン数を取得する.
	/// </summary>
	/// <returns></returns>
	public int GetBattleMaxTurn()
	{
		int maxTurn = 0;	//< APIで値を取ってこれなければ0を返しておく(バトルページが表示されないのでそのままでOK).
		if (!IsError())
		{
			Dictionary<string, object> result = m_baseResData.GetResult();
			maxTurn = DataGetter.GetDictDataIntZ(result, "battle_max_turn");
		}
		return maxTurn;
	}
	/// <summary>
	/// どちらが先攻(応援要請する方か)のギルドIDを取得する.
	/// </summary>
	/// <returns></returns>
	public long GetBattleTrnGuildId()
	{
		long battleTrnGuildId = GuildDataManager.GetGuildId();	//< APIで値が取ってこれなければ自身のギルドをつけておく.
		// The zero check sits inside the success branch. On error the initial own-guild id is
		// returned as is; on success, a missing key and a zero value both end as the own guild id.
		if (!IsError())
		{
			Dictionary<string, object> result = m_baseResData.GetResult();
			if (result.ContainsKey("battle_trn_guild_id"))
			{
				battleTrnGuildId = DataGetter.GetDictData<long>(result, "battle_trn_guild_id", false);
			}

			if (0 == battleTrnGuildId)	//< バトルトレインのギルドIDに0が入っていた時は、自身のギルドIDをセットする.
			{
				battleTrnGuildId = GuildDataManager.GetGuildId();
			}
		}

		return battleTrnGuildId;
	}

	/// <summary>
	/// バトルページの背景名をAPIのレスポンスから取得する.
	/// </summary>
	/// <returns></returns>
	public string[] GetBackgroundName()
	{
		// Guards only on m_baseResData being null. Returns null when the key is absent, when the
		// value is not a list, or when the list is empty.
		if (m_baseResData == null) { return null; }
		Dictionary<string, object> result = m_baseResData.GetResult();

		if (result.ContainsKey("background_img"))
		{
			List<object> dic_list = result["background_img"] as List<object>;
			if (dic_list == null || dic_list.Count <= 0) { return null; }

			string[] name_list = new string[dic_list.Count];
			for (int i = 0; i < dic_list.Count; i++)
			{
				// Elements that are not strings become null entries through the as cast, so the
				// array length always equals the list count.
				name_list[i] = dic_list[i] as string;
			}
			return name_list;

		}
		return null;
	}

	/// <summary>
	/// バトルページのBGMファイル名をAPIのレスポンスから取得する.
	/// </summary>
	/// <returns></returns>
	public string[] GetBgmName()
	{
		if (m_baseResData == null) { return null; }
		Dictionary<string, object> result = m_baseResData.GetResult();

		// Same extraction as GetBackgroundName, reading bgm_name.
		if (result.ContainsKey("bgm_name"))
		{
			List<object> dic_list = result["bgm_name"] as List<object>;
			if (dic_list == null || dic_list.Count <= 0) { return null; }

			string[] name_list = new string[dic_list.Count];
			for (int i = 0; i < dic_list.Count; i++)
			{
				name_list[i] = dic_list[i] as string;
			}
			return name_list;

		}
		return null;
	}

	/// <summary>
	/// バトルページのcd文章をAPIのレスポンスから取得する.
	/// </summary>
	/// <returns></returns>
	public string[] GetPeriodCdList()
	{
		if (m_baseResData == null) { return null; }
		Dictionary<string, object> result = m_baseResData.GetResult();

		// Same extraction again, over effect_desc_list, keeping the server's order.
		if (result.ContainsKey("effect_desc_list"))
		{
			List<object> dic_list = result["effect_desc_list"] as List<object>;
			if (dic_list == null || dic_list.Count <= 0) { return null; }

			string[] name_list = new string[dic_list.Count];
			for (int i = 0; i < dic_list.Count; i++)
			{
				name_list[i] = dic_list[i] as string;
			}
			return name_list;

		}
		return null;
	}

	/// <summary>
	/// バトル 期間中の攻撃CD.
	/// </summary>
	/// <returns></returns>
	public int GetBattleCd()
	{
		int battleCd = 0;
		if (!IsError())
		{
			Dictionary<string, object> result = m_baseResData.GetResult();

			// A missing key maps to 0, the same value returned on error.
			battleCd = result.ContainsKey("battle_cd") ?
				DataGetter.GetDictDataIntZ(result, "battle_cd") : 0;
		}

		return battleCd;
	}

	/// <summary>
	/// バトル 城簡易内容画像のパス.
	/// </summary>
	/// <returns></returns>
	public string GetBattleCastleSingleImg()
	{
		string battleCastleImg = string.Empty;
		if (!IsError())
		{
			Dictionary<string, object> result = m_baseResData.GetResult();

			// Returns string.Empty both on error and when the key is absent.
			battleCastleImg = result.ContainsKey("guild_castle_single_img") ?
				DataGetter.GetDictData<string>(result, "guild_castle_single_img", false) : string.Empty;
		}

		return battleCastleImg;
	}
}
