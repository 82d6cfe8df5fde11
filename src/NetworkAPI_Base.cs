/*
 * Base class for server API requests. A subclass supplies the URL and its own success handling.
 * Run copies the caller's parameters, adds a login hash and a request token, optionally shows an
 * indicator, and hands the request to NetworkAPI.StartApi with this class's end, success and error
 * callbacks. Responses are parsed and either diverted to maintenance, terms or download popups, or
 * sent through OnError or the subclass OnSuccess before the caller's callbacks. Each Run stores
 * its arguments in RetryData, so error popups can resend the same request with the same token.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// サーバリクエストベースクラス
/// </summary>
public abstract class NetworkAPI_Base{

    #region Class
		
	/// <summary>
	/// リトライ用データクラス
	/// </summary>
	public class RetryData
	{
		/// <summary>
		/// Stores the arguments of one Run call; the token is set afterwards through SetRth because
		/// Run only knows it after generating or accepting it.
		/// </summary>
		public RetryData(Hashtable parameter, bool retry, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError, bool showIndicator, string singleton_name)
		{
			this.parameter = parameter;
			this.retry = retry;
			this.onSuccess = onSuccess;
			this.onError = onError;
			this.showIndicator = showIndicator;
			this.singleton_name = singleton_name;
		}
		
        /// <summary>
        /// Counts the calls to Run made through this instance.
        /// </summary>
        public int retryCnt
        {
			get;
			private set;
		}
				
        public void Run(NetworkAPI_Base api)
        {
            // api.Run builds a fresh RetryData, so after this call the api's m_retryData is a new
            // object carrying the same arguments and token.
            retryCnt++;
            // Passing the stored rth makes Run reuse it instead of hashing a new one, so the
            // resent request carries the original token; the remaining Run options take their
            // defaults.
            api.Run(parameter, retry, onSuccess, onError, showIndicator, singleton_name, rth);
        }
		
		public void SetRth(string rth)
		{
			this.rth = rth;
		}

		/// <summary>
		/// Builds a string-keyed dictionary from the stored parameters, then sets rth last, so an
		/// rth already present in the parameters is replaced by the stored token.
		/// </summary>
		public string ToJsonStringParam()
		{
			var param = new Dictionary<string, object>();

			foreach (DictionaryEntry prm in parameter)
			{
				param[prm.Key as string] = prm.Value;
			}

			// root token を引き継ぐ
			param["rth"] = rth;
			return MiniJSON.Json.Serialize(param);
		}

        private Hashtable parameter;
        private bool retry;
        private Action<uint> onEnd;
		private Action<NetworkAPI_Base> onSuccess;
		private Action<NetworkAPI_Base> onError;
        private bool showIndicator;

        private string singleton_name = string.Empty;
		private string rth = string.Empty;
	}

	#endregion
		
    #region Variable
	
	/// <summary>
	/// Null until OnSuccessBase or OnErrorBaseProc assigns it, so IsError and the Get* accessors
	/// below must only be called after a response or error has been handled.
	/// </summary>
	protected ResponseData m_baseResData { get; private set; }
		
	/// <summary>
	/// Replaced on every Run and by SetRetryData.
	/// </summary>
	public RetryData m_retryData { get; private set; }
	
	/// <summary>
    /// 規約データ
    /// </summary>
    public Dictionary<string, object> TosData
    {
        get
        {
            // Before any response has been handled there is no terms data, so null is returned.
            if (m_baseResData != null)
            {
                return m_baseResData.m_tosData;
            }
            return null;
        }
    }
	
	/// <summary>
	/// レスポンス
	/// </summary>
	public ResponseData responce
	{
		get
		{
			return m_baseResData;
		}
	}

    /// <summary>
    /// 結果を破棄
    /// </summary>
    public void Halt()
    {
        // The next completion, success or error, is dropped and the flag is cleared again by
        // whichever handler sees it.
        m_Halt = true;
    }
    /// <summary>
    /// 通信接続中かどうか
    /// </summary>
    protected bool m_isConect;
	
	/// <summary>
	/// 成功処理
	/// </summary>
	private Action<NetworkAPI_Base> m_onSuccess;
	
	/// <summary>
	/// エラー処理
	/// </summary>
	private Action<NetworkAPI_Base> m_onError;
	
    /// <summary>
    /// 結果破棄フラグ
    /// </summary>
    private bool m_Halt = false;
	
	//通信終了フラグ
	private bool m_endConnection = false;
	
	//最後に開いたダイアログの識別コード
	private uint  m_lastDialogCode = 0;

	/// <summary>
	/// When cleared, Run does not add the ulh entry to the request.
	/// </summary>
	protected bool m_useLoginHash = true;

	//エラー回数
    private uint m_errorCnt = 0;

    /// <summary>
    /// Maps each connection code to whether that Run showed the indicator; entries accumulate here,
    /// which is why CreateUniqueCode skips codes already present.
    /// </summary>
    private Dictionary<uint, bool> m_showIndicatorProc = new Dictionary<uint, bool>();
			
	/// <summary>
	/// Set per Run and read later inside the download popup's button callback.
	/// </summary>
	private bool isDownloadFinishCallback;
    protected int m_errorPopupIndex;
	
	#endregion

    #region Functions
	
	/// <summary>
	/// 成功時の処理
	/// </summary>
    /// <param name="resData">レスポンスデータ</param>
    protected abstract void OnSuccess(ResponseData resData);

    /// <summary>
    /// エラー等かどうか
    /// </summary>
    /// <returns></returns>
    public bool IsError()
    {
        return m_baseResData.IsError();
    }

    /// <summary>
    /// リザルトコードを取得
    /// </summary>
    public int GetResultCode()
    {
        return m_baseResData.m_resultCode;
    }

    /// <summary>
    /// レスポンスコードを取得
    /// </summary>
    public int GetResCode()
    {
        return m_baseResData.m_resCode;
    }

    /// <summary>
    /// レスポンスコードメッセージを取得
    /// </summary>
    public string GetResCodeMsg()
    {
        return m_baseResData.m_resCodeMsg;
    }

    /// <summary>
    /// サーバ時間を取得
    /// </summary>
    public DateTime GetServerTime()
    {
        return m_baseResData.m_serverTime;
    }

    /// <summary>
    /// 実行
    /// </summary>
    public void Run(System.Collections.Hashtable parameter
					, bool retry
					, Action<NetworkAPI_Base> onSuccess
					, Action<NetworkAPI_Base> onError
					, bool showIndicator = true
					, string singleton_name = ""
					, string rth = null
					, Action<string> onSetRth = null
					, bool continuously_connect = true
					, bool indicator_depth_default = false
					, bool is_download_finish_callback = false
					)
    {
        // With continuously_connect false, a call made while this instance is still connecting is
        // dropped without any callback.
        if(!continuously_connect && m_isConect)
        {
            return;
        }
        m_isConect = true;
		m_onSuccess = onSuccess;
		m_onError = onError;
		
		m_retryData = new RetryData(parameter, retry, onSuccess, onError, showIndicator, singleton_name);
		
        // Copies the parameters so ulh and rth are never written into the caller's table;
        // RetryData keeps the original, so a retry adds a current login hash again.
        var puriParam = new System.Collections.Hashtable();
        if (parameter != null)
        {
            foreach (var key in parameter.Keys)
            {
                puriParam[key] = parameter[key];
            }
        }
		
		if(m_useLoginHash)
		{
			// 「login hash」はログイン認証で使われ、いわば「身分証」に相当する情報
			puriParam["ulh"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetLoginHash();
		}

        //他のAPIと被らないようなRTHを作る
        var now = DateTime.Now;
        if (String.IsNullOrEmpty(rth))
        {
            // When no token is supplied, one is hashed from the current time, milliseconds, user
            // id, URL and a random integer.
            puriParam["rth"] = Util.GetMD5Hash(now.ToString() + now.Millisecond.ToString() + SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId + GetURL() + UnityEngine.Random.Range(int.MinValue, int.MaxValue));
        }
        else
        {
            puriParam["rth"] = rth;
        }
		// The retry data gets the token actually sent, whether generated or passed in.
		m_retryData.SetRth(puriParam["rth"] as string);

        if (onSetRth != null)
        {
            // Lets the caller keep the token, for example to pass it back as rth later.
            onSetRth.Invoke(puriParam["rth"] as string);
        }
        uint connectionCode = CreateUniqueCode();
        // Recorded before StartApi so OnConnectionEnd can look up this code and close the
        // indicator only if this call opened it.
        m_showIndicatorProc[connectionCode] = showIndicator;
        if (showIndicator )
        {
            SingletonMonoBehaviour<MenuManager>.Instance.ShowIndicator(indicator_depth_default);
        }

        // Exclusivity is requested only when no singleton_name is given.
        var is_exclusivity = String.IsNullOrEmpty(singleton_name);
		isDownloadFinishCallback = is_download_finish_callback;
        NetworkAPI.StartApi(GetURL(), puriParam, OnConnectionEnd, OnSuccessBase, OnErrorBase, retry, connectionCode, is_exclusivity, singleton_name);
    }

    /// <summary>
    /// 実行（インジケータ指定、成功時のみコールバック）
    /// </summary>
    public void Run(System.Collections.Hashtable parameter, bool showIndicator, Action<NetworkAPI_Base> onSuccess)
    {
        // Shortcut with retry off and no error callback.
        Run(parameter, false, onSuccess, null, showIndicator);
    }

    /// <summary>
    /// 接続先URLを取得
    /// </summary>
    protected abstract string GetURL();
		
	/// <summary>
	/// 成功時の基礎処理
	/// </summary>
	/// <param name="www">Www.</param>
    private void OnSuccessBase(WWW www)
    {
        // Cleared before the halt check, so even discarded or diverted responses end the
        // connecting state.
        m_isConect = false;
	
        if (m_Halt)
        {
            m_Halt = false;
            return;
        }
        m_baseResData = ResponseData.ParseResponce(www.text);

        // Maintenance response: neither the subclass OnSuccess nor the caller's callbacks run.
        if(m_baseResData.m_isMaintenance)
        {
            OokamiSoundManager.PlaySeOneShot(eSeId.Common2_Pop_Up_Error, 0, 0);
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnScroll(DataGetter.GetDictData<string>(m_baseResData.GetResult(), "title", false)
                                                                               , DataGetter.GetDictData<string>(m_baseResData.GetResult(), "message", false)
                                                                               , ()=> { 
                // Integer division groups screen numbers by thousand: from screen 3002 (3) the
                // popup transitions to 1000, while from 1005 (1) it only closes the tap guard.
                if(SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo() /1000 != 1)
                {
                    //ホームにあるおしらせで呼ばれた場合屋外画面にいくように
                    SingletonMonoBehaviour<SceneManager>.Instance.ScreenTransitions(SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo, 1000);
                }
                else
                {
                    //ホーム画面でホームに戻ろうとしている場合OKを押したらタップガードを閉じるように
                    SingletonMonoBehaviour<MenuManager>.Instance.CloseTapGuard();
                }
                return true; 
               }
                                                                               , null, BaseDialog.eTextAnchor.Center);
            return ;
        }
        else if (m_baseResData.m_tosFlag)
        {
            // 規約更新フラグ
            if (m_baseResData.m_isAdjust)
            {
                SingletonMonoBehaviour<AdjustManager>.Instance.SendToken(m_baseResData.m_adjustKey);
            }
            // Terms update: outside screens 1000, 8001 and 6001 a popup sends the user to 1000 and
            // processing stops; on those screens it falls through to the error check and normal
            // success handling below.
            var sm = SingletonMonoBehaviour<SceneManager>.Instance;
            if (sm.m_CurrentScene.GetCurrentScreenNo() != 1000 && sm.m_CurrentScene.GetCurrentScreenNo() != 8001 && sm.m_CurrentScene.GetCurrentScreenNo() != 6001)
            {
                SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("TosDialogMessage"), () =>
                {
                    SingletonMonoBehaviour<SceneManager>.Instance.ScreenTransitions(SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo, 1000);
                    return true;
                }, null, BaseDialog.eTextAnchor.Center, false);
                return;
            }
        }
        else if (m_baseResData.m_isDownloadFlag)
        {
			// adjust送信
			if (m_baseResData.m_isAdjust)
			{
				SingletonMonoBehaviour<AdjustManager>.Instance.SendToken(m_baseResData.m_adjustKey);
			}
			
            // Download flag: the subclass OnSuccess is skipped and the button moves to screen
            // 7000.
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, 
																				TextGetter.Get("DialogMessage_NewDownloadData"), 
																				() =>
            {
                SingletonMonoBehaviour<SceneManager>.Instance.ScreenTransitions(SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo, 7000);

				// ダウンロード完了時に、元のコールバックにぶら下げとく
				if(isDownloadFinishCallback)
				{
					// m_onSuccess is read when the download finishes, not now, so a later Run on
					// this instance changes which callback fires.
					Action callback = () =>
					{
						if (m_onSuccess != null) {
							m_onSuccess(this);
						}
					};
					SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("DownloadCompleteCallback", callback);
				}
				return true;
            },
			null, BaseDialog.eTextAnchor.Center, false);
            return;
        }

        //エラーチェック
        if (m_baseResData.IsError())
        {
            // The virtual OnError shows popups first, then the caller's error callback runs.
            OnError(m_baseResData);
            if (m_onError != null)
            {
                m_onError(this);
            }
            return;
        }
		
		if (m_baseResData.m_mstVersion > SingletonMonoBehaviour<PlayerManager>.Instance.GetMasterVersion())
		{
			// A newer master version only sets the download flag; the response is still handled as
			// a success.
			SingletonMonoBehaviour<PlayerManager>.Instance.IsDownloadFlag = true;
		}
		
		// adjust送信
		if (m_baseResData.m_isAdjust)
		{
			SingletonMonoBehaviour<AdjustManager>.Instance.SendToken(m_baseResData.m_adjustKey);
		}

        // Subclass handling runs before the caller's callback, so the caller sees state the
        // subclass has already applied.
        OnSuccess(m_baseResData);

		if (m_onSuccess != null)
		{
			m_onSuccess(this);
		}

	}
    /// <summary>
    /// 失敗時の基礎処理
    /// </summary>
    /// <param name="error">エラー文</param>
    private IEnumerator OnErrorBase(string error, bool invalid = false, bool isRetry = true)
    {
        // Runs the real work as a coroutine on OokamiManager, so it does not depend on whoever
        // iterates this enumerator, which yields once.
        SingletonMonoBehaviour<OokamiManager>.Instance.StartCoroutine(OnErrorBaseProc(error, invalid, isRetry));
        yield return null;
    }
    private IEnumerator OnErrorBaseProc(string error, bool invalid, bool isRetry = true)
    {
        m_isConect = false;

        //同じerrorが連続して起こる場合、一度だけ処理をするようにする
        //他のことが簡単には思いつかなかったから出来たやり方
        m_errorCnt++;
        // Keeps only the newest error of a burst: if A takes count 1 and B then makes it 2 while A
        // waits, A sees 2≠1 and exits, leaving B to report.
        uint tmpErrorCnt = m_errorCnt;

        //新たに誰かがOnConnectionEndを呼んだら処理を終まう
        //OnConnectionEndがcallされてるのにエラーが起こった場合エラー要因は最初に通信を初めたDataBaseSendクラスでは
        //ないことが多いのでそのための過剰対策
        while (!m_endConnection)
        {
            if (tmpErrorCnt != m_errorCnt)
            {
                yield break;
            }
            yield return null;
        }
        m_errorCnt = 0;

        if (m_Halt)
        {
            m_Halt = false;
            yield break;
        }
        if (invalid) //Serverから不正な値が返ってきた時
        {
            // Invalid server values are replaced with the common connection error text.
            error = TextGetter.Get(TextGetter.eTag.Common_ErrorConnect); //あまり長いエラー文はポップアップで表示しないように
        }
        m_baseResData = ResponseData.ErrorResponce(error, isRetry);

        OnError(m_baseResData);
        if (m_onError != null)
        {
            m_onError(this);
        }
    }
	
	/// <summary>
	/// The code must be one produced by Run; an unknown code makes the dictionary indexer throw.
	/// </summary>
	public void OnConnectionEnd(uint code)
	{
		m_endConnection = true;
        if (m_showIndicatorProc[code])
        {
            SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
        }
	}
	
	/// <summary>
	/// エラー時処理
	/// </summary>
	/// <param name="resData">データ</param>
    protected virtual void OnError(ResponseData resData)
    {
        //クライアントバージョンチェック
        if (!CheckAppVersion(resData.m_resCode))
        {
            // Result codes 90–99 mean an app version error: the popup's button opens market_url
            // from the response, and no further checks run.
            OokamiSoundManager.PlaySeOneShot(eSeId.Common2_Pop_Up_Error, 0, 0);
            var url = resData.GetResult()["market_url"] as string;
            m_errorPopupIndex = SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(GetErrorTitle(resData.m_resCode), resData.m_resCodeMsg, () => { Application.OpenURL(url); return false;}, null, BaseDialog.eTextAnchor.Center, false);
            return;
        }

        //codeのstatusにあるエラーかどうかチェック、場合によってはここでreturnされる
        if (CheckCodeStatus(resData.m_resCode, resData.m_codeStatus, resData.m_resCodeMsg))
        {

            //クライアント側でResCode を見て特定のエラーに反応したい場合はここに記述
            if (CheckCodeCommonError(resData.m_resCode))
            {
                //エラーポップアップを表示
                OokamiSoundManager.PlaySeOneShot(eSeId.Common2_Pop_Up_Error, 0, 0);
                // Reached only when CheckCodeStatus returned true (status not 1, 2 or -1) and
                // CheckCodeCommonError returned true (none of its three special codes).
                m_errorPopupIndex = SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(GetErrorTitle(resData.m_resCode), resData.m_resCodeMsg, null, null, BaseDialog.eTextAnchor.Center, false);
            }
        }
    }
    
    public bool IsConnect()
    {
        return m_isConect;
    }
	
	/// <summary>
	/// codeのstatusに応じたエラー処理
	/// </summary>
	/// <returns><c>true</c>, if code status was checked, <c>false</c> otherwise.</returns>
	/// <param name="code">Code.</param>
	/// <param name="codeStatus">Code status.</param>
    public bool CheckCodeStatus(int code, int codeStatus, string msg = "")
	{
        //connectionエラーの場合
        if (codeStatus == 1)
        {
            // Connection error status 1: the button resends the last request through m_retryData;
            // false stops the generic popup.
            OokamiSoundManager.PlaySeOneShot(eSeId.Common2_Pop_Up_Error, 0, 0);
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(GetErrorTitle(code, "PopupTitle_ErrorConnect"), TextGetter.Get("PopupMessage_ErrorConnectRetry"), () =>
            {
                m_retryData.Run(this);
                return true;
            }, null, BaseDialog.eTextAnchor.Center, false);
            
            return false;
        }
		//タイトルに戻す
        else if (codeStatus == 2)
        {
            OokamiSoundManager.PlaySeOneShot(eSeId.Common2_Pop_Up_Error, 0, 0);
			// Status 2 returns to the title; for ERROR_114 the saved user data is deleted first,
			// then the current menu's screen transitions to 1000.
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(GetErrorTitle(code), msg
                                                                              , () =>
                {
                    //エラー114は必ずセーブデータを消し、様リロードするようにする
                    if (code == NetworkAPI_BaseErrorConst.ERROR_114)
                    {
                        SingletonMonoBehaviour<PlayerManager>.Instance.UserDataDelete();
                    }

                    SingletonMonoBehaviour<SceneManager>.Instance.ScreenTransitions(SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentMenu().m_ScreenNo, 1000, true);
                    return true;
                }, null, BaseDialog.eTextAnchor.Center, false);
			return false;
		}
        //リトライ出来なかった時
        else if (codeStatus == -1)
		{
            OokamiSoundManager.PlaySeOneShot(eSeId.Common2_Pop_Up_Error, 0, 0);
			// Status -1 offers two buttons: Retry resends the request and the other returns to
			// screen 1000.
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane(TextGetter.Get(TextGetter.eTag.Common_ErrorTitle), TextGetter.Get(TextGetter.eTag.Common_ErrorMessageWithRetry), () =>
            {
                Retry();
                return true;
            }, TextGetter.Get(TextGetter.eTag.Common_Retry), () =>
			{
				SingletonMonoBehaviour<SceneManager>.Instance.ScreenTransitions(SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentMenu().m_ScreenNo, 1000, true);
				return true;
			} , TextGetter.Get(TextGetter.eTag.Common_Title), BaseDialog.eTextAnchor.Center, false);
            return false;
		}

        // True tells the caller no status-specific popup was shown and handling should continue.
        return true;
	}
    
    /// <summary>
    /// クライアント側でResCode を見て特定のエラーに反応したい場合はここに記述
    /// </summary>
    /// <returns></returns>
    public bool CheckCodeCommonError(int code)
    {
        // Each special code shows its own dialog and returns false so OnError skips the generic
        // popup.
        if (code == NetworkAPI_BaseErrorConst.ERROR_104)
        {
            OokamiSoundManager.PlaySeOneShot(eSeId.Common2_Pop_Up_Error, 0, 0);
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupMoveMoonShop();
            return false;
        }

        //保有数が多すぎて入れない時
        if (code == NetworkAPI_BaseErrorConst.ERROR_121)
        {
            // 121 and 133 open the same overflow dialog, differing only in the flag passed.
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOverUnitDialog(true, null);
            return false;
        }
        if (code == NetworkAPI_BaseErrorConst.ERROR_133)
        {
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOverUnitDialog(false, null);
            return false;
        }

        return true;
    }
    
    /// <summary>
    /// バージョンチェック
    /// </summary>
    /// <returns></returns>
    public bool CheckAppVersion(int resCode)
    {
        //アプリバージョンerror
        if ((resCode / 10) == 9)
        {
            return false;
        }
        
        return true;
    }

	public bool IsServerSystemError(int resCode)
	{
		//ServerSystemError
		if(resCode == 99999)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// 実行するディクショナリの識別コードを作成
	/// </summary>
	private uint CreateUniqueCode()
	{
		// Starts from the last code issued and steps past codes still in the map; the first code
		// issued is 1.
		do
		{
			m_lastDialogCode ++;
		}while (m_showIndicatorProc.ContainsKey(m_lastDialogCode));
		return m_lastDialogCode;
	}

    private string GetErrorTitle(int code, string text_getter_tag = null)
    {
        // && binds tighter than ||: code 50 with a tag gives an empty title, code 120 with a tag
        // gives the text, and a call without a tag, as in OnError, always gives an empty title.
        if (1 <= code && 89 >= code || String.IsNullOrEmpty(text_getter_tag))
        {
            return string.Empty;
        }
        return TextGetter.Get(text_getter_tag);
    }

	public void Retry()
	{
		// Does nothing if Run or SetRetryData has not been called yet.
		if(m_retryData != null)
		{
			m_retryData.Run(this);
		}
	}

	protected void SetRetryData(Hashtable parameter, bool retry, Action<NetworkAPI_Base> onSuccess, Action<NetworkAPI_Base> onError, bool showIndicator, string singleton_name, string rth)
	{
		// Lets a subclass set the retry arguments and token directly without sending a request.
		RetryData refreshData = new RetryData(parameter, retry, onSuccess, onError, showIndicator, singleton_name);
		refreshData.SetRth(rth);
		m_retryData = refreshData;
	}

    public int GetErrorPopupIndex()
    {
        // Holds the index from the most recent popup OnError opened; no popup path sets it back.
        return m_errorPopupIndex;
    }
	#endregion
}
