using UnityEngine;
using System.Collections;
#if UNITY_EDITOR
using UnityEditor;
#endif
using System.Collections.Generic;
using System;

public class NetworkAPI_TutorialGachaExec : NetworkAPI_Base
{
    public NetworkAPI_TutorialGachaExec()
    {
    }

    override protected string GetURL()
    {
        return SystemManager.GetApiUrl("tutorial/gachaExec");
    }

    /// <summary>
    /// チュートリアルガチャを実行
    /// </summary>
    public void Run(Action<NetworkAPI_Base> onSuccess)
    {
        var sendParam = new Hashtable();

        sendParam["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();

        base.Run(sendParam, false, onSuccess, null, true);
    }

    override protected void OnSuccess(ResponseData resData)
    {
        Dictionary<string, object> resultDic = resData.GetResult();

        MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();

        {
            myData.UpdateUserData(resultDic["user_data"] as Dictionary<string, object>);
        }

        // ユニットデータ
        List<object> listUnitData = DataGetter.GetDictData<List<object>>(resultDic, "unit_list");
        {
            myData.SetUserUnitList(listUnitData);
        }

        // 排出確定済みのガチャ情報
        List<object> listGachaResultData = DataGetter.GetDictData<List<object>>(resultDic, "gacha_unit_list");
        {
            GachaManager.SetGachaResulteData(listGachaResultData);
        }

        SingletonMonoBehaviour<EEAFManager>.Instance.SendCPA(EEAFManager.eTrackingPoint.AfterTutorialGacha, string.Empty, string.Empty);
    }

	override protected void OnError( ResponseData resData )
	{
		base.OnError(resData);
	}
}
