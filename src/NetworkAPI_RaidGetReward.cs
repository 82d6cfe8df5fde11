/*
 * Claims raid rewards through raid/getReward and refreshes the player's raid state from the reply.
 * OnSuccess copies the nested raid_main block into the player's data. The reward list and damage
 * ranking stay in the base response, and the two getters parse them on demand after the callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// レイド：報酬受取：APIクラス
/// </summary>
public class NetworkAPI_RaidGetReward : NetworkAPI_Base
	{
	    //---------------------------------------------------------
	    // 初期化処理
	    //---------------------------------------------------------
	    
	    //---------------------------------------------------------
	    // 通信処理部分はココから
	    //---------------------------------------------------------
	    protected override string GetURL()
	    {
	        return SystemManager.GetApiUrl("raid/getReward");
	    }
	    
	    protected override void OnSuccess( ResponseData resData )
	    {
			Dictionary<string, object> ret = resData.GetResult();
			// Player state is updated only when the reply carries raid_main; without it the
			// previous raid data stays as it was.
			if (ret.ContainsKey("raid_main"))
			{
				Dictionary<string, object> d = ret["raid_main"] as Dictionary<string, object>;
				// Both setters read the same nested dictionary, so the SP points and the raid main
				// data come from one snapshot.
				SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetSpPoint(d);
				SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetRaidMainData(new RaidMainData( d ));
			}	
		}

	    protected override void OnError( ResponseData resData )
	    {
	        base.OnError( resData );
	    }

	    public void Run(int mst_raid_group_id, long trn_raid_boss_id, int view_ranking , System.Action<NetworkAPI_Base> onCallback)
	    {
	        Hashtable p = new Hashtable();
	        p["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
	        p["mst_raid_group_id"] = mst_raid_group_id;
	        p["trn_raid_boss_id"] = trn_raid_boss_id;
	        p["view_ranking"] = view_ranking;

	        Run(p, true, onCallback, onCallback);
	    }

	    //---------------------------------------------------------
	    // 返却値の取得.
	    //---------------------------------------------------------
	    public RaidRewardList GetRaidRewardList()
	    {
	        if (IsError())
	        {
	            return null;
	        }
			// Returns null both on error and when reward_list is absent, so callers cannot tell
			// these two cases apart from the return value alone.
			RaidRewardList rankList = null;
			Dictionary<string, object> ret = base.m_baseResData.GetResult();
			if (ret.ContainsKey("reward_list"))
			{
				rankList = new RaidRewardList(ret["reward_list"] as Dictionary<string, object>);
			}
	        return rankList;
	    }
		//---------------------------------------------------------
	    //RaidDamageListを取得する
	    public List<RaidDamageList> GetRaidDamageList()
	    {
	        if (IsError())
	        {
	            return null;
	        }
	        Dictionary<string,object> ret = base.m_baseResData.GetResult();
	        // Unlike the reward getter, a missing raid_damage_list gives an empty list rather than
	        // null, so null here comes only from a failed call.
	        List<RaidDamageList> raidDamageList = new List<RaidDamageList>();
	        
	        if(ret.ContainsKey("raid_damage_list"))
	        {
		            List<object> rankLists = ret["raid_damage_list"] as List<object>;
		            // Each element is cast to a dictionary and becomes one RaidDamageList, in the
		            // order the server sent them.
		            foreach(Dictionary<string,object> data in rankLists)
		            {
		                	raidDamageList.Add(new RaidDamageList(data));
		            }
		    }
	        return raidDamageList;
	    }
	}
