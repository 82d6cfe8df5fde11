/*
 * Posts a search by user name for one page of results. OnSuccess keeps nothing, so callers call
 * GetUserList afterwards, which parses the response kept in m_baseResData.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_UserSearch : NetworkAPI_Base
{
    public NetworkAPI_UserSearch()
    {

    }

    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("user/search");
    }

    public void Run(string user_name, int page, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
    {
        Hashtable postData = new Hashtable();
        postData["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
        postData["user_name"] = user_name;
        // The page number is posted as a string.
        postData["page"] = page.ToString();
        Run(postData, false, onSuccess, onError);
    }

    protected override void OnSuccess(ResponseData resData)
    {

    }

    protected override void OnError(ResponseData resData)
    {
        base.OnError(resData);
    }

    public List<UserSearchData> GetUserList()
    {
        List<UserSearchData> list = new List<UserSearchData>();
        // On error this returns an empty list, not null.
        if (!IsError())
        {
            Dictionary<string, object> nResult = m_baseResData.GetResult();
            List<object> nAchievementList = DataGetter.GetDictData<List<object>>(nResult, "user_list");
            // Every entry in user_list must be a dictionary, or the cast in foreach throws.
            foreach (Dictionary<string, object> dic in nAchievementList)
            {
                list.Add(UserSearchData.Parse(dic));
            }
        }
        return list;
    }
}
