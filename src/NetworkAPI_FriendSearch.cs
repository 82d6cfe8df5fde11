/*
 * Fetches friend, follow and follower data for the current user and leaves all parsing to getters
 * called after the callback. Each list getter returns an empty list on error. Otherwise it turns
 * every entry of its response list into a UserSearchData. The count and flag getters read ints
 * through GetDictDataIntZ.
 */
using System.Collections;
using System.Collections.Generic;

//==============================================================================
//フレンド情報リクエスト用クラス
//==============================================================================
public class NetworkAPI_FriendSearch : NetworkAPI_Base
{
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("user/friendSearch");
	}

	protected override void OnSuccess(ResponseData resData)
	{
	}
	protected override void OnError(ResponseData resData)
	{
	}

	public void Run(int friend_type , System.Action<NetworkAPI_Base> onCallback)
	{
		System.Collections.Hashtable prm = new System.Collections.Hashtable();
		// The user id is sent as a string here, while the other requests in these files send it as
		// an int.
		prm["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
		prm["friend_type"] = friend_type;

		Run(prm,
				true,
				onCallback,
				onCallback,
				false);
	}
	
	public List<UserSearchData> GetFriendList()
	{
		List<UserSearchData> resData = new List<UserSearchData>(); 
		if(!IsError())
		{
			Dictionary<string , object> apires = m_baseResData.GetResult();

			// The foreach casts each element to Dictionary<string, object> before
			// UserSearchData.Parse builds one entry from it, keeping the response order.
			List<object>  searchlist = DataGetter.GetDictData<List<object>>(apires, "friend_list", false);
			
			foreach(Dictionary<string, object> userdata in searchlist)
			{
				UserSearchData userSearch = UserSearchData.Parse(userdata);	// 一件分作成
				resData.Add(userSearch);
			}
		}
		return resData;
	}
	/// <summary>
	/// Same steps as GetFriendList but reads follow_list.
	/// </summary>
	public List<UserSearchData> GetFollowList()
	{
		List<UserSearchData> resData = new List<UserSearchData>(); 
		if(!IsError())
		{
			Dictionary<string , object> apires = m_baseResData.GetResult();

			List<object>  searchlist = DataGetter.GetDictData<List<object>>(apires, "follow_list", false);

			foreach(Dictionary<string, object> userdata in searchlist)
			{
				UserSearchData userSearch = UserSearchData.Parse(userdata);	// 一件分作成
				resData.Add(userSearch);
			}
		}
		return resData;
	}
	public List<UserSearchData> GetFollowerList()
	{
		List<UserSearchData> resData = new List<UserSearchData>(); 
		if(!IsError())
		{
			Dictionary<string , object> apires = m_baseResData.GetResult();


			List<object>  searchlist = DataGetter.GetDictData<List<object>>(apires, "follower_list", false);

			foreach(Dictionary<string, object> userdata in searchlist)
			{
				UserSearchData userSearch = UserSearchData.Parse(userdata);	// 一件分作成
				resData.Add(userSearch);
			}
		}
		return resData;
	}

	/// <summary>
	/// Unlike the list getters, this and the following count and flag getters skip the IsError
	/// check and read m_baseResData directly; the initial 0 is always overwritten by
	/// GetDictDataIntZ's result.
	/// </summary>
	public int GetFriendCount()
	{
		int count = 0;

		Dictionary<string , object> apires = m_baseResData.GetResult();
		count = DataGetter.GetDictDataIntZ(apires, "friend_count");

		return count;
	}
	public int GetFollowCount()
	{
		int count = 0;

		Dictionary<string , object> apires = m_baseResData.GetResult();
		count = DataGetter.GetDictDataIntZ(apires, "follow_count");

		return count;
	}
	public int GetFollowCountMax()
	{
		int count = 0;
		
		Dictionary<string , object> apires = m_baseResData.GetResult();
		count = DataGetter.GetDictDataIntZ(apires, "follow_count_max");
		
		return count;
	}

	/// <summary>
	/// The new-flag getters return the raw int under their *_new_flag key; nothing here gives
	/// meaning to particular values.
	/// </summary>
	public int GetFriendNew()
	{
		int count = 0;

		Dictionary<string , object> apires = m_baseResData.GetResult();
		count = DataGetter.GetDictDataIntZ(apires, "friend_new_flag");

		return count;
	}
	public int GetFollowNew()
	{
		int count = 0;

		Dictionary<string , object> apires = m_baseResData.GetResult();
		count = DataGetter.GetDictDataIntZ(apires, "follow_new_flag");

		return count;
	}

	public int GetFollowerNew()
	{
		int count = 0;
		
		Dictionary<string , object> apires = m_baseResData.GetResult();
		count = DataGetter.GetDictDataIntZ(apires, "follower_new_flag");
		
		return count;
	}

}
