/*
 * Sends HTTP requests through UnityEngine.WWW on persistent Server components, and each component
 * works through its queue one request at a time in a coroutine. Request either reuses one shared
 * component or creates a dedicated one, then enqueues the request and starts reqCoroutine if that
 * component is idle. For each request the coroutine signs and encrypts the parameters, watches
 * progress for stalls, and retries failures up to retry_cnt_max times before calling the failure,
 * end and success callbacks. When a queue empties, the shared component is deactivated and kept,
 * while a dedicated one removes itself from sServerList and is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Server : MonoBehaviour
{
    /// <summary>
    /// Both WebParameterAdd and reqCoroutine append this to the joined parameter values before
    /// hashing, so both produce the same h for the same values.
    /// </summary>
    protected static string add_h = "REQUEST_HASH_SALT_PLACEHOLDER";
    private static Server sInstance = null;
    private static List<Server> sServerList = new List<Server>();
    /// <summary>
    /// The head of the queue is the request in flight. It is dequeued only after it finishes, so
    /// requestNum still counts it.
    /// </summary>
    private Queue<Server.server_req> mReqList;
    private Coroutine mReqC;
    private WWW www;
    /// <summary>
    /// These are stall timeouts in seconds: they measure time without any change in download or
    /// upload progress, not total request time.
    /// </summary>
    private readonly float timeout_time = 7f;
    private readonly float timeout_time_guild_battle = 5f;
    /// <summary>
    /// A request with retry set is sent at most retry_cnt_max + 1 times, which is two attempts with
    /// the value 1.
    /// </summary>
    private readonly uint retry_cnt_max = 1u;

    private void Awake()
    {
        this.mReqList = new Queue<Server.server_req>();
        this.mReqC = null;
        UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
    }

    private void OnDestroy()
    {
        GC.Collect();
        if (this.www != null)
        {
            this.www.Dispose();
            this.www = null;
        }
    }

    private static void OnEnd(Server.server_req sreq)
    {
        sreq.retry_cnt = 0u;
        if (sreq.end != null)
        {
            sreq.end.Invoke(sreq.procCode);
        }
    }

    public static void Request(string url, Hashtable hash, Action<uint> end, Action<WWW> success, Func<string, bool, bool, IEnumerator> failed, bool retry, uint procCode, bool singleton = true, string name = "")
    {
        Server.Request(url, hash, end, success, null, failed, retry, procCode, singleton, name);
    }

    /// <summary>
    /// With singleton true, every request shares one Server object and queue, so requests run
    /// strictly in order. With singleton false, each call gets its own object and coroutine, so
    /// requests run side by side. A null hash becomes an empty Hashtable, and the request is then
    /// sent without a form.
    /// </summary>
    public static void Request(string url, Hashtable hash, Action<uint> end, Action<WWW> success, Action<WWW> inprogress, Func<string, bool, bool, IEnumerator> failed, bool retry, uint procCode, bool singleton = true, string name = "")
    {
        Server server = null;
        if (singleton)
        {
            if (null == Server.sInstance)
            {
                GameObject gameObject = new GameObject("Server");
                Server.sInstance = gameObject.AddComponent<Server>();
            }
            server = Server.sInstance;
            // Reactivating here undoes the deactivation that reqCoroutine applies when the shared
            // queue empties, because StartCoroutine needs an active object.
            server.name = "Server" + name;
            server.gameObject.SetActive(true);
        }
        else
        {
            GameObject serverObject = new GameObject("Server_" + name);
            server = serverObject.AddComponent<Server>();
            Server.sServerList.Add(server);
        }
        Server.server_req sreq = new Server.server_req
        {
            url = url,
            hash = ((hash != null) ? hash : new Hashtable()),
            end = end,
            onSuccess = success,
            inprogress = inprogress,
            onFailed = failed,
            retry = retry,
            procCode = procCode,
            single_name = name
        };
        server.mReqList.Enqueue(sreq);
        if (server.mReqC == null)
        {
            server.mReqC = server.StartCoroutine(server.reqCoroutine());
        }
    }

    public static int requestNum
    {
        get
        {
            int count = (null == Server.sInstance) ? 0 : Server.sInstance.mReqList.Count;
            for (int i = 0; i < Server.sServerList.Count; i++)
            {
                count += Server.sServerList[i].mReqList.Count;
            }
            return count;
        }
    }
    /// <summary>
    /// Builds the same signed and encrypted parameter text that reqCoroutine posts, but appends it
    /// to path as a query. For {a:1, b:2} the plain text is a=1&amp;b=2&amp;h=H, where H is the MD5
    /// of "12" followed by add_h; only values enter the hash, not keys. Each &amp; and = is then
    /// swapped for the Util escapes before encryption, giving path?p=&lt;cipher&gt;. Values are
    /// joined in Hashtable enumeration order, and an empty table yields only h.
    /// </summary>
    public static string WebParameterAdd(string path, Hashtable hash)
    {
        string query = string.Empty;
        bool first = true;
        string md5 = string.Empty;
        IDictionaryEnumerator enumerator = hash.GetEnumerator();
        while (enumerator.MoveNext())
        {
            DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
            query = string.Concat(new string[]
            {
                query,
                first ? string.Empty : "&",
                dictionaryEntry.Key.ToString(),
                "=",
                dictionaryEntry.Value.ToString()
            });
            md5 += dictionaryEntry.Value.ToString();
            first = false;
        }
        query = query + (first ? string.Empty : "&") + "h=" + Util.GetMD5Hash(md5 + Server.add_h);
        query = query.Replace("&", Util.ESCAPE_AND).Replace("=", Util.ESCAPE_EQUALS);
        string str = "?p=" + Util.EncryptAES(query);
        return path + str;
    }

    /// <summary>
    /// Returns true only on screens whose number divided by 1000 is 5 (5012, for example), and only
    /// for the listed urls or request names. Those requests use the shorter stall timeout.
    /// </summary>
    private bool IsGuildBattleTimeOutCheck(Server.server_req sreq)
    {
        bool result = false;
        if (SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo() / 1000 != 5)
        {
            return result;
        }
        if (sreq.url == "battle/info" || sreq.url == "battle/activity")
        {
            result = true;
        }
        if (sreq.single_name == "battle_active" || sreq.single_name == "guild_sendChat")
        {
            result = true;
        }
        return result;
    }

    private bool CheckWaitDebug(float startTime)
    {
        return false;
    }

    private IEnumerator reqCoroutine()
    {

        while (true)
        {
            if (this.mReqList.Count == 0)
            {
                // The shared component stays alive but inactive so that the next Request can reuse
                // it, while a dedicated component is discarded along with its object.
                if (this == Server.sInstance)
                {
                    Server.sInstance.mReqC = null;
                    Server.sInstance.gameObject.SetActive(false);
                }
                else
                {
                    Server.sServerList.Remove(this);
                    UnityEngine.Object.Destroy(base.gameObject);
                }
                yield break;

            }

            Server.server_req sreq = this.mReqList.Peek();
            // Each pass of this inner loop is one attempt. It rebuilds the form and the WWW from
            // sreq, so a retry resends identical parameters.
            while (true)
            {
                this.www = null;
                WWWForm parameterForm = null;
                bool isErr = false;
                string GuildBattleTimeError = null;
                // Pairs are joined with the Util escape strings in place of & and =. The MD5 of
                // the joined values plus add_h is appended as h, and the whole string is encrypted
                // into the single p field.
                if (sreq.hash.Count > 0)
                {
                    bool first = true;
                    string md5 = string.Empty;
                    string p = string.Empty;
                    WWWForm form = new WWWForm();
                    IDictionaryEnumerator enumerator = sreq.hash.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        DictionaryEntry kv = (DictionaryEntry)enumerator.Current;
                        form.AddField(kv.Key.ToString(), kv.Value.ToString());
                        p = string.Concat(new string[]
                        {
				            p,
				            first ? string.Empty : Util.ESCAPE_AND,
				            kv.Key.ToString(),
				            Util.ESCAPE_EQUALS,
				            kv.Value.ToString()
			            });
                        md5 += kv.Value.ToString();
                        first = false;
                    }
                    form.AddField("h", Util.GetMD5Hash(md5 + Server.add_h));
                    p = string.Concat(new string[]
                    {
			            p,
			            first ? string.Empty : Util.ESCAPE_AND,
			            "h",
			            Util.ESCAPE_EQUALS,
			            Util.GetMD5Hash(md5 + Server.add_h)
		            });
                    parameterForm = new WWWForm();
                    string aes = Util.EncryptAES(p);
                    parameterForm.AddField("p", aes);
                }


                if (parameterForm != null)
                {
                    this.www = new WWW(sreq.url, parameterForm);
                }
                else
                {

                    this.www = new WWW(sreq.url);
                }
                float stockV = 0f;
                float stockU = 0f;
                float startTime = Time.realtimeSinceStartup;
                // Polls once per frame. startTime resets whenever progress or uploadProgress
                // changes, so a download that advances every few seconds never times out. One
                // whose progress stays unchanged for over 7 seconds is disposed and counted as an
                // error.
                while (!this.www.isDone || this.CheckWaitDebug(startTime))
                {
                    if (stockV == this.www.progress && stockU == this.www.uploadProgress)
                    {
                        // These requests stop after 5 stalled seconds, and raising retry_cnt to
                        // the maximum prevents a retry. Only the two named requests carry the
                        // dialog text, which switches onFailed to its false, false arguments.
                        if (this.IsGuildBattleTimeOutCheck(sreq))
                        {
                            if (Time.realtimeSinceStartup - startTime > this.timeout_time_guild_battle)
                            {
                                if (sreq.single_name == "battle_active" || sreq.single_name == "guild_sendChat")
                                {
                                    string dialogMsg = TextGetter.Get("DialogMessage_DownloadRetryOrTitle");
                                    GuildBattleTimeError = dialogMsg;
                                }
                                this.www = null;
                                isErr = true;
                                sreq.retry_cnt = this.retry_cnt_max;
                                break;
                            }
                        }
                        if (Time.realtimeSinceStartup - startTime > this.timeout_time)
                        {
                            this.www.Dispose();
                            isErr = true;
                            this.www = null;
                            break;
                        }
                    }
                    else
                    {
                        startTime = Time.realtimeSinceStartup;
                        stockV = this.www.progress;
                        stockU = this.www.uploadProgress;
                        if (sreq.inprogress != null)
                        {
                            sreq.inprogress.Invoke(this.www);
                        }
                    }
                    yield return null;
                }
                string errmsg = "Network error.";
                if (!isErr && !string.IsNullOrEmpty(this.www.error))
                {
                    errmsg = this.www.error;
                    this.www.Dispose();
                    this.www = null;
                    isErr = true;
                }
                if (isErr)
                {
                    // With retry_cnt_max set to 1, a retrying request fails once without a
                    // callback and is resent. It reaches onFailed only if the second attempt also
                    // fails.
                    if (sreq.retry && this.retry_cnt_max > sreq.retry_cnt)
                    {
                        sreq.retry_cnt += 1u;
                    }
                    else
                    {
                        if (sreq.onFailed != null)
                        {
                            if (!string.IsNullOrEmpty(GuildBattleTimeError))
                            {
                                // The queue waits for the onFailed coroutine to finish before end
                                // runs, so nothing else is sent from this component in the
                                // meantime.
                                yield return base.StartCoroutine(sreq.onFailed.Invoke(GuildBattleTimeError, false, false));
                            }
                            else
                            {
                                yield return base.StartCoroutine(sreq.onFailed.Invoke(errmsg, true, true));
                            }
                        }
                        Server.OnEnd(sreq);
                        break;
                    }
                }
                else
                {
                    Server.OnEnd(sreq);
                    if (sreq.onSuccess != null)
                    {
                        sreq.onSuccess.Invoke(this.www);
                    }
                    this.www.Dispose();
                    this.www = null;
                    break;
                }
            }
            this.mReqList.Dequeue();
        }

    }

    private class server_req
    {
        public string url;

        public Hashtable hash;

        public Action<uint> end;

        public Action<WWW> onSuccess;

        public Action<WWW> inprogress;

        public Func<string, bool, bool, IEnumerator> onFailed;

        public bool retry;

        public uint procCode;

        public uint retry_cnt;

        public string single_name;
    }
}
