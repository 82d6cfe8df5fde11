/*
 * Runs master-data downloads. Each request stores a finish callback and a progress callback, then
 * creates a temporary GameObject with a MasterDownloader and starts it with this class's finish
 * and progress handlers. The finish handler destroys that GameObject and passes the result to the
 * stored callback. All request paths share the callback and downloader fields. Only the
 * single-download path waits on m_isDownloading before overwriting them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;

public class DownloadManager : SingletonMonoBehaviour<DownloadManager>
{
    public delegate void FinishCallback(bool isSuccess);
    public delegate void ProgressCallback(float progress);

    /// <summary>
    /// Set while a request from OneDownloadList is in flight, and cleared only in
    /// TransferOneDownloadFinish after that request's callback has run.
    /// </summary>
    private bool m_isDownloading = false;

    private FinishCallback m_Callback;
    private ProgressCallback m_Progressback;
    private GameObject m_MasterDownloader;

    void Awake()
    {
        // Captured before base.Awake so that DontDestroyOnLoad is applied only when this Awake
        // turns isInstance from false to true.
        bool isInstanceBefore = isInstance;

	    base.Awake();

        if (!isInstanceBefore && isInstance)
        {
            DontDestroyOnLoad(this);
        }
    }
    
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void GetDownloadList(FinishCallback _callback, ProgressCallback _progress, int status = 3)
    {
        // Replaces the callbacks and downloader reference of any earlier request, so the finish
        // handlers act on whichever request was started last.
        m_Callback = _callback;
		m_Progressback = _progress;
		
        m_MasterDownloader = new GameObject();
        m_MasterDownloader.name = "MasterDownloader";

		MasterDownloader master = m_MasterDownloader.AddComponent<MasterDownloader>();
		master.DownloadStart(DownloadFinish, Progress, status);

        // Only at tutorial index 17 does a download also advance the tutorial to its
        // data-download-start state and send the matching tracking token.
        if (TutorialManager.Instance.m_TutorialStateIndex == 17)
        {
            TutorialManager.Instance.TutorialIndexUpdate(TutorialManager.eTutorialState.TutorialDataDownloadStart);
            AdjustManager.Instance.SendToken(AdjustManager.eTrackingPoint.Z0000_TutorialStart);
        }
    }
	
	public void DownloadFinish(bool isSuccess)
	{
        Destroy(m_MasterDownloader);
		m_Callback(isSuccess);
	}

    public void GetTransferDownloadList(FinishCallback _callback, ProgressCallback _progress, List<object> downloadList, MasterDownloader.eDownLoadStatus status = MasterDownloader.eDownLoadStatus.All)
    {
        m_Callback = _callback;
        m_Progressback = _progress;

        m_MasterDownloader = new GameObject();
        m_MasterDownloader.name = "MasterDownloader";

        MasterDownloader master = m_MasterDownloader.AddComponent<MasterDownloader>();

        // マスターVVが0なら送信しちゃだめ
        if (PlayerManager.Instance.GetMasterVersion() != 0)
        {
            master.SetMasterVersion(PlayerManager.Instance.GetMasterVersion());
        }

        master.DownloadStart(TransferDownloadFinish, Progress, downloadList, status);
    }

    public void GetTransferOneDownloadList(FinishCallback _callback, ProgressCallback _progress, List<object> downloadList, MasterDownloader.eDownLoadStatus status = MasterDownloader.eDownLoadStatus.IndividualDownload)
    {
        // Returns at once, and the download begins in the coroutine, possibly frames later if
        // another single download is running.
        StartCoroutine(OneDownloadList(_callback, _progress, downloadList, status));
    }

    private IEnumerator OneDownloadList(FinishCallback _callback, ProgressCallback _progress, List<object> downloadList, MasterDownloader.eDownLoadStatus status = MasterDownloader.eDownLoadStatus.IndividualDownload)
    {
        // Polls once per frame until the previous single download clears the flag, so queued
        // requests start one after another instead of overwriting the shared fields mid-download.
        while(m_isDownloading)
        {
            yield return null;
        }

        m_isDownloading = true;

        m_Callback = _callback;
        m_Progressback = _progress;

        m_MasterDownloader = new GameObject();
        m_MasterDownloader.name = "MasterDownloader";

        MasterDownloader downloader = m_MasterDownloader.AddComponent<MasterDownloader>();
        downloader.DownloadStart(TransferOneDownloadFinish, Progress, downloadList, status);
    }

    public void TransferDownloadFinish(bool isSuccess)
    {
        Destroy(m_MasterDownloader);
        m_Callback(isSuccess);
    }

    public void TransferOneDownloadFinish(bool isSuccess)
    {
        Destroy(m_MasterDownloader);
        m_Callback(isSuccess);
        // Cleared after the callback, so a callback that at once requests another single download
        // still waits a frame in OneDownloadList.
        m_isDownloading = false;
    }

    public void DownloadDataDelete()
    {
        //--------------------------------------------------------
        // マスター
        //--------------------------------------------------------
        MasterLoadManager.AllRelease();
        // With a version of 0, GetTransferDownloadList skips SetMasterVersion, so the next
        // transfer is started without a master version.
        PlayerManager.Instance.SetMasterVersion(0);
    }

    public void Progress(float progress)
    {
        if (m_Progressback != null) m_Progressback(progress);
    }

    /// <summary>
    /// Appends an entry and returns true when the resolved local file is missing or has length 0,
    /// so a file left empty is fetched again. Returns false when the path resolves to empty or the
    /// file holds data, and the ref list must already exist.
    /// </summary>
    public bool AddDownloadList(string path, ref List<object> download_list, OokamiPathMaker.eResourceType res_type = OokamiPathMaker.eResourceType.OneDownloadImgs)
    {
        string full_path = OokamiPathMaker.GetOneDownloadFullPath(path, res_type);
        if (!string.IsNullOrEmpty(full_path))
        {
            if (FileManager.IsFileExists(full_path) == false)
            {
                download_list.Add(SingletonMonoBehaviour<DownloadManager>.Instance.GetOneDownloadObj(path));
                return true;
            }
            else
            {
                //	ファイルが存在してもサイズが0バイトだったら正しくダウンロードできていないので再ダウンロード
                FileInfo info = new FileInfo( full_path );
                if ( info.Length <= 0 )
                {
                    download_list.Add(SingletonMonoBehaviour<DownloadManager>.Instance.GetOneDownloadObj(path));
                    return true;
                }
            }
        }
        return false;
    }

    public bool IsGifAnimationDownload(int num)
    {
        // True for any num that is not a defined eGifAnimationType value.
        return !Enum.IsDefined(typeof(OokamiConst.eGifAnimationType), num);
    }

    //--------------------------------------------------------------------
    //	ダウンロード対象取得してObjにして返す
    //--------------------------------------------------------------------
    object GetOneDownloadObj( string url )
    {
        // The entry keeps the caller's path as download_url, not the resolved local full path,
        // alongside fixed download_cd and encryption_flag values.
        Dictionary<string, object> obj = new Dictionary<string, object>();
        obj["download_cd"] = 4;
        obj["encryption_flag"] = 1;
        obj["download_url"] = url;

        return obj;
    }
}
