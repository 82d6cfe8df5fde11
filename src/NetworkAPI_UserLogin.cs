/*
 * Sends the login request with the user id, app version and device code, then reads optional
 * fields from the result in OnSuccess. A redo-gacha flag and id are kept on the instance for
 * callers to read through the getters. A guild push list is turned into scheduled local
 * notifications. When a backup restore is pending, the returned tutorial progress sets the
 * tutorial and player stage. SetGuildBattlePush registers the still-valid notifications and
 * deletes every id in its two fixed id ranges that was not reused this time.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_UserLogin : NetworkAPI_Base
{

    /// <summary>
    /// Updated only when a response carries redo_gacha_flag, so it otherwise keeps its last value
    /// (0 at start) until SetReDoFlag changes it.
    /// </summary>
    private int m_reDoGachaFlag = 0;
    private int m_reDoGachaId = 0;

    public NetworkAPI_UserLogin()
    {

    }

    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("user/login");
    }

    protected override void OnSuccess(ResponseData resData)
    {
        if (resData.GetResult().ContainsKey("redo_gacha_flag"))
        {
            m_reDoGachaFlag = DataGetter.GetDictDataIntZ(resData.GetResult(), "redo_gacha_flag");
            if (m_reDoGachaFlag == 1)
            {
                // The id is read only when the flag is 1, so a flag of 0 leaves any id from an
                // earlier response on this instance in place.
                m_reDoGachaId = DataGetter.GetDictDataIntZ(resData.GetResult(), "mst_gacha_id");
            }
        }

        if (resData.GetResult().ContainsKey("guild_push_list"))
        {
            List<PushList> pushLists = new List<PushList>();
            List<object> pushObject = resData.GetResult()["guild_push_list"] as List<object>;
            // Each element is cast to a dictionary, so a non-dictionary entry throws, and a null
            // list from the cast makes foreach throw.
            foreach (Dictionary<string, object> pushDic in pushObject)
            {
                pushLists.Add(new PushList(pushDic));
            }
            SetGuildBattlePush(pushLists);
        }

        if(PlayerConfigData.isBuckup)
        {
            // The flag is cleared before tutorial_progress is checked, so the restore branch runs
            // once even when that key is absent.
            PlayerConfigData.isBuckup = false;
            //復元されたらチュートリアル終了
            if (resData.GetResult().ContainsKey("tutorial_progress"))
            {
				// The value must arrive as a numeric string: int.Parse throws on other text, and a
				// non-string value becomes null, which it also rejects.
				int tutorialIndex = int.Parse(resData.GetResult()["tutorial_progress"] as string);
                SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex = tutorialIndex;

                int tutorialGachaMax = 17;
               
                // Progress of 17 or more ends the tutorial and calls SetSecondFinish; for example
                // 16 only calls SetFirstFinish.
                if (SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex >= tutorialGachaMax)
                {
                    SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial = false;
                    SingletonMonoBehaviour<PlayerManager>.Instance.SetSecondFinish();
                }
                else
                {
                    SingletonMonoBehaviour<PlayerManager>.Instance.SetFirstFinish();
                }
            }
        }
    }

    protected override void OnError(ResponseData resData)
    {
        base.OnError(resData);
    }

    public void Run(Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError)
    {
        Hashtable postData = new Hashtable();
        postData["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
        postData["app_version"] = OokamiUtil.GetAppVersion();
        // UUID 追加
        postData["device_unique_code"] = OokamiUtil.GetOokamiUUID();
        Run(postData, false, onSuccess, onError, true, string.Empty, null, null, true, false, true);
    }

    /// <summary>
    /// リダイレクトガチャの遷移判断
    /// </summary>
    public int GetReDoFlag()
    {
        return m_reDoGachaFlag;
    }
    /// <summary>
    /// リダイレクトガチャの遷移判断
    /// </summary>
    /// <param name="val"></param>
    public void SetReDoFlag(int val)
    {
        m_reDoGachaFlag = val;
    }

    /// <summary>
    /// リダイレクトガチャのID
    /// </summary>
    /// <returns></returns>
    public int GetReDoId()
    {
        return m_reDoGachaId;
    }

    /// <summary>
    /// Entries with a fixed push_time are one-shot and stay in pushList only while still in the
    /// future. Entries without one repeat: their time is advanced once if already past, and they
    /// are moved to cullPushList. RemoveAt followed by i-- keeps the loop on the element that slid
    /// into slot i.
    /// </summary>
    private void SetGuildBattlePush(List<PushList> pushList)
    {
        DateTime date = NetworkAPI.GetServerTime();
        List<int> date_use_id = new List<int>();
        List<int> date_use_repeat_id = new List<int>();
        List<PushList> cullPushList = new List<PushList>();

        for (int i = 0; i < pushList.Count; i++)
        {
            // A DateTime of tick 0 marks an entry with no fixed time, which is then handled as
            // repeating.
            if (pushList[i].push_time != new System.DateTime(0))
            {
                //時間指定が過ぎていたら、リストから削除
                if (date.CompareTo(pushList[i].push_time) > 0)
                {
                    pushList.RemoveAt(i);
                    i--;
                }
            }
            else
            {
                if (date.CompareTo(pushList[i].push_time_repeat) > 0)
                {
                    pushList[i].RepeatTimePlus();
                }
                cullPushList.Add(pushList[i]);//分かりやすくこのリストに入れておく
                pushList.RemoveAt(i);
                i--;
            }
        }

        for (int i = 0; i < pushList.Count; i++)
        {
			SingletonMonoBehaviour<LocalPushManager>.Instance.SetLocalPushGuildBattleStart(pushList[i], i);
            // Records the index so the cleanup below spares id 32 + i for it.
            date_use_id.Add(i);
        }
        // At most 20 repeating entries are registered, each claiming three slots 3i to 3i+2; entry
        // 2 claims 6, 7 and 8.
        for (int i = 0; i < cullPushList.Count && i < 20; i++)
        {
            SingletonMonoBehaviour<LocalPushManager>.Instance.SetLocalPushGuildBattleStartRepeat(cullPushList[i], i);
            for (int j = 0; j < 3; j++)
            {
                date_use_repeat_id.Add(3 * i + j);
            }
        }

        for (int i = 0; i < 32; i++)
        {
            if (!date_use_id.Contains(i))
            {
				// For every index 0 to 31 not used above, id 32 + i is deleted; with 3 one-shot
				// entries, ids 35 to 63 go.
				LocalPushManager.DeleteLocalNotificationWithId(32 + i);

            }
        }
        for (int i = 0; i < 20; i++)//リピートは3日分なので20
        {
            for (int j = 0; j < 3; j++)
            {
                if (!date_use_repeat_id.Contains(3 * i + j))
                {
                    // Ids 512 + 3i + j for unused slots are deleted; with two repeating entries
                    // slots 0 to 5 are used, so ids 518 to 571 go.
                    LocalPushManager.DeleteLocalNotificationWithId(512 + 3 * i + j);
                }
            }
        }
    }
}
