using UnityEngine;
using System.Collections;
#if UNITY_EDITOR
using UnityEditor;
#endif
using System.Collections.Generic;
using System;

public class NetworkAPI_TutorialGachaList : NetworkAPI_Base
{
    public NetworkAPI_TutorialGachaList()
    {
    }

    override protected string GetURL()
    {
        return SystemManager.GetApiUrl("tutorial/gachaList");
    }

    /// <summary>
    /// ガチャリストを取得
    /// </summary>
    public void Run(Action<NetworkAPI_Base> onSuccess)
    {
        m_useLoginHash = false;

        var sendParam = new Hashtable();

        base.Run(sendParam, false, onSuccess, null, false);
    }

    // 結果取得成功時に呼ばれる.
    override protected void OnSuccess(ResponseData resData)
    {

    }

    public List<UserGachaData> GetList()
    {
        var dataList = new List<UserGachaData>();

        if(!IsError())
        {
            Dictionary<string, object> resultData = m_baseResData.GetResult();

            Dictionary<string, object> gachaList = DataGetter.GetDictData<Dictionary<string, object>>(resultData, "gacha_list");

            var userGachaData = new UserGachaData(gachaList);

            dataList.Add(userGachaData);
        }

        return dataList;
    }
}
