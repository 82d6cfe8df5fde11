/*
 * Fetches the detail of one front line entry by user id and front line master id. OnSuccess does
 * nothing, so the response stays in m_baseResData and the getters below read it on demand after
 * the callback. They return the partner and reward lists, SP values, counts, texts, a URL and
 * guild corps data. Most getters check IsError and then the key, returning 0, an empty string, an
 * empty list or null when either fails. The corps getters also hand the response to
 * GuildDataManager, which parses it and holds the result, so calling them changes that shared
 * state.
 */
using System.Collections;
using System.Collections.Generic;

//==============================================================================
// 最前線討伐詳細取得リクエスト用クラス
//==============================================================================
public class NetworkAPI_FrontLineDetail : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("singleBattle/getFrontLineDetail");
	}

	/// <summary>
	/// OnError is not overridden here, unlike the other request classes that define an empty one,
	/// so the base error handling applies.
	/// </summary>
	protected override void OnSuccess(ResponseData resData)
	{
	}

	public void Run(int userId,int mst_front_line_id , System.Action<NetworkAPI_Base> onCallback)
	{
		System.Collections.Hashtable prm = new System.Collections.Hashtable();
		prm["usr_user_id"] = userId;
		prm["mst_front_line_id"] = mst_front_line_id;

		Run(prm,
				true,
				onCallback,
				onCallback,
				false);
	}

	//パートナー一覧

	public List<UserSearchData> GetList()
	{
		// partner_list is read without a ContainsKey check, and each element is cast to a
		// dictionary for UserSearchData.Parse.
		List<UserSearchData> resData = new List<UserSearchData>(); 
		if(!IsError())
		{
			Dictionary<string , object> apires = m_baseResData.GetResult();
		
			List<object>  searchlist = DataGetter.GetDictData<List<object>>(apires, "partner_list", false);
			
			foreach(Dictionary<string, object> userdata in searchlist)
			{
				UserSearchData userSearch = UserSearchData.Parse(userdata);	// 一件分作成
				resData.Add(userSearch);
			}
		}
		return resData;
	}

	public int GetNeedSpCurrent()
	{
		int sp_current = 0;
		if(!IsError())
		{
			Dictionary<string , object> apires = m_baseResData.GetResult();

			// use_sp is read as a string; GetRemoveColorCode strips its colour codes before
			// int.Parse, while GetNeedSpCurrentColorCd returns the same string unstripped.
			// int.Parse throws if anything non-numeric remains.
			if(apires.ContainsKey("use_sp"))
			{
				string sp_current_str = DataGetter.GetDictData<string>(apires, "use_sp" ,false);
				sp_current = int.Parse(OokamiUtil.GetRemoveColorCode(sp_current_str));
			}
		}
		return sp_current;
	}
	public string GetNeedSpCurrentColorCd()
	{
		string sp_current = string.Empty;
		if(!IsError())
		{
			Dictionary<string , object> apires = m_baseResData.GetResult();
			
			if(apires.ContainsKey("use_sp"))
			{
				sp_current = DataGetter.GetDictData<string>(apires, "use_sp" ,false);
			}
		}
		return sp_current;
	}

	public int GetSpCurrent()
	{
		int sp_current = 0;
		if(!IsError())
		{
			Dictionary<string , object> apires = m_baseResData.GetResult();

			if(apires.ContainsKey("sp_now"))
			{
				sp_current = DataGetter.GetDictDataIntZ(apires,"sp_now");
			}
		}
		return sp_current;
	}

	public int GetSpCureTime()
	{
		int sp_current = 0;
		if(!IsError())
		{
			Dictionary<string , object> apires = m_baseResData.GetResult();
			
			if(apires.ContainsKey("sp_point_time"))
			{
				// sp_point_time and sp_all_recovery_time are returned as raw ints; no unit
				// conversion is done here.
				sp_current = DataGetter.GetDictDataIntZ(apires,"sp_point_time");
			}
		}
		return sp_current;
	}
	public int GetSpCureTimeAll()
	{
		int sp_current = 0;
		if(!IsError())
		{
			Dictionary<string , object> apires = m_baseResData.GetResult();
			
			if(apires.ContainsKey("sp_all_recovery_time"))
			{
				sp_current = DataGetter.GetDictDataIntZ(apires,"sp_all_recovery_time");
			}
		}
		return sp_current;
	}

	public string GetAppLayerUrl()
	{
		// This getter skips the IsError check, unlike its neighbours, and reads the response
		// directly.
		string url = string.Empty;
		Dictionary<string , object> apires = m_baseResData.GetResult();
		if(apires.ContainsKey("url_area_select"))
		{
			url = DataGetter.GetDictData<string>(apires, "url_area_select",false);
		}

		return url;
	}

	public List<RewardListItemData> GetRewardList()
	{
		List<RewardListItemData> resData = new List<RewardListItemData>(); 
		if(!IsError())
		{
			Dictionary<string , object> apires = m_baseResData.GetResult();
			// reward_list is read without a ContainsKey check, and each element is parsed by
			// RewardListItemData.Parse in response order.
			List<object>  itemlist = DataGetter.GetDictData<List<object>>(apires, "reward_list", false);

			foreach(Dictionary<string, object> itemdata in itemlist)
			{
				RewardListItemData itemdat = RewardListItemData.Parse(itemdata);	// 一件分作成
				resData.Add(itemdat);
			}

		}
		return resData;
	}
	public int  GetContinueCountMax()
	{
		int resData = 0; 
		if(!IsError())
		{
			Dictionary<string , object> apires = m_baseResData.GetResult();
			if(apires.ContainsKey("continue_count"))
			{
				resData = DataGetter.GetDictDataIntZ(apires,"continue_count");
			}
		}
		return resData;
	}

	public int  GetWinConditionCd()
	{
		int resData = 0; 
		if(!IsError())
		{
			Dictionary<string , object> apires = m_baseResData.GetResult();
			if(apires.ContainsKey("win_condition_cd"))
			{
				resData = DataGetter.GetDictDataIntZ(apires,"win_condition_cd");
			}
		}
		return resData;
	}

	public GuildCorpsData GetCorpsList()
	{
		GuildCorpsData resData = null; 
		if(!IsError())
		{
			Dictionary<string , object> apires = m_baseResData.GetResult();
			// ParseCorpsData receives the whole response rather than just corps_data, and the
			// result is then fetched from GuildDataManager, so the parse must come first.
			if( apires.ContainsKey( "corps_data" ) )
			{
				GuildDataManager.ParseCorpsData( apires );
				resData = GuildDataManager.GetGuildCorpsData();			
			}
		}
		return resData;
	}

	public GuildCorpsPresetList GetCorpsPresetList()
	{
		GuildCorpsPresetList resData = null; 
		if(!IsError())
		{
			Dictionary<string , object> apires = m_baseResData.GetResult();
			// Same parse-then-fetch order as GetCorpsList, for corps_preset_list.
			if( apires.ContainsKey( "corps_preset_list" ) )
			{
				GuildDataManager.ParseCorpsPresetList( apires );
				resData = GuildDataManager.GetGuildCorpsPresetList();			
			}
		}
		return resData;
	}
	
	/// <summary>
	/// 0 is returned for an error or a missing key, so it cannot be told apart from a preset
	/// numbered 0.
	/// </summary>
	public int GetCurrentPresetNo()
	{
		int current_preset_no = 0; 
		if(!IsError())
		{
			Dictionary<string , object> apires = m_baseResData.GetResult();
			if( apires.ContainsKey( "select_preset_no" ) )
			{
				current_preset_no = DataGetter.GetDictDataIntZ(apires,"select_preset_no");
			}
		}
		return current_preset_no;
	}
	public int GetSkipCount()
	{
		int skip_count = 0; 
		if(!IsError())
		{
			Dictionary<string , object> apires = m_baseResData.GetResult();
			if( apires.ContainsKey( "skip_count" ) )
			{
				skip_count = DataGetter.GetDictDataIntZ(apires,"skip_count");
			}
		}
		return skip_count;
	}
	public string GetSkipAlartText()
	{
		string skip_alart_text = string.Empty; 
		if(!IsError())
		{
			Dictionary<string , object> apires = m_baseResData.GetResult();
			if( apires.ContainsKey( "skip_error_text" ) )
			{
				skip_alart_text = DataGetter.GetDictData<string>(apires,"skip_error_text",false);
			}
		}
		return skip_alart_text;
	}
	public string GetBtnCautionTex()
	{
		string caution_text = string.Empty; 
		if(!IsError())
		{
			Dictionary<string , object> apires = m_baseResData.GetResult();
			if( apires.ContainsKey( "image_button_head_sortie" ) )
			{
				caution_text = DataGetter.GetDictData<string>(apires,"image_button_head_sortie",false);
			}
		}
		return caution_text;
	}
	/// <summary>
	/// quest_clear_flag is returned as an int; 0 also comes back on error or when the key is
	/// missing.
	/// </summary>
	public int GetClearStatus()
	{
		int clear_status = 0; 
		if(!IsError())
		{
			Dictionary<string , object> apires = m_baseResData.GetResult();
			if( apires.ContainsKey( "quest_clear_flag" ) )
			{
				clear_status = DataGetter.GetDictDataIntZ(apires,"quest_clear_flag");
			}
		}
		return clear_status;
	}

	//ギルド討伐軍団コスト最大値取得

	public int GetMaxCorpsCost(GuildDataManager.eCorpsType type)
	{
		// Each of Hp, Atk and Def maps to its own key, e.g. Atk reads corps_atk_max_cost; any
		// other type leaves key as string.Empty before the lookup.
		int max_corps_cost = 0; 
		string key = string.Empty;

		switch(type)
		{
		case GuildDataManager.eCorpsType.Hp:
			key = "corps_hp_max_cost";
			break;
		case GuildDataManager.eCorpsType.Atk:
			key = "corps_atk_max_cost";
			break;
		case GuildDataManager.eCorpsType.Def:
			key = "corps_def_max_cost";
			break;
		}

		if(!IsError())
		{
			Dictionary<string , object> apires = m_baseResData.GetResult();
			if( apires.ContainsKey( key ) )
			{
				max_corps_cost = DataGetter.GetDictDataIntZ(apires,key);
			}
		}
		return max_corps_cost;
	}


}
