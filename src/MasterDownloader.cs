/*
 * Downloads a list of master-data files with at most five requests in flight, saves each result
 * one at a time and retries failures, reporting progress and the result through callbacks. One
 * DownloadStart overload asks the server for the list and the other takes a supplied list. Update
 * drives everything once m_IsFinish is cleared: CheckDownload launches the next entry while a slot
 * is free, queued failures are retried, and finished downloads are saved one by one. When the
 * saved count reaches the total, EndDownload finishes according to the status, in some cases after
 * storing the master version on the server.
 */
using UnityEngine;
using System.Collections.Generic;

public class MasterDownloader : MonoBehaviour {
	/// <summary>
	/// A slot is held from launch until its save succeeds, including across retries.
	/// </summary>
	private const int MaxThread = 5;
	private const int MaxRetryCount = 5;
	//
	private int m_MasterVersion;
	private bool m_IsFinish = true;
	private List<object> m_DownloadList;
	private int m_ThreadCount;
	private int m_MaxDownload;
	private int m_DownloadCount;
	private int m_Status;
	//
	private DownloadFinished m_Callback;
	private ProgressDownload m_ProgressCallback;
	//
	private bool m_IsSaving;
	private List<NetworkAPI_Download> m_SaveList;
	//
	private bool m_IsPopup;
	private List<NetworkAPI_Download> m_FailedList;
	//
	private float m_TotalProgress;
	private float m_DispProgress;
	//
	private bool m_IsErrorDialogEnable;
	//
	private int m_RunIndex;

	public delegate void DownloadFinished( bool isSuccess );

	public delegate void ProgressDownload( float progress );

	private void Start() {
		return;
	}

	private void Update() {
		if( m_IsFinish == false ) {
			CheckDownload();
		}

		// Failed downloads and failed saves are retried one per frame while m_IsPopup is false.
		if( m_IsPopup == false && m_FailedList != null && m_FailedList.Count > 0 ) {
			NetworkAPI_Download downloadApi = m_FailedList[0];
			RetryProc(downloadApi);
			m_FailedList.RemoveAt(0);
		}

		// Saves run one at a time: m_IsSaving blocks the next save until SaveSuccess or SaveFailed
		// clears it.
		if( m_IsSaving == false && m_SaveList != null && m_SaveList.Count > 0 ) {
			NetworkAPI_Download downloadApi = m_SaveList[0];
			m_IsSaving = true;
			downloadApi.ApiSave( SaveSuccess, SaveFailed );
			m_SaveList.RemoveAt( 0 );
		}

		if( m_ProgressCallback != null ) {
			float progress = 0f;
			// Progress counts saved files only: 3 of 12 saved reports 0.25, and with no files or
			// none saved yet it reports 0.
			if( m_MaxDownload != 0 && m_DownloadCount != 0 ) {
				progress = ( (float)m_DownloadCount / (float)m_MaxDownload );
			}
			m_ProgressCallback( progress );
		}
		return;
	}

	public void DownloadStart( DownloadFinished _callback, ProgressDownload _progress, int status = 3 ) {
		m_MasterVersion = SingletonMonoBehaviour<PlayerManager>.Instance.GetMasterVersion();

		m_Callback = _callback;
		m_ProgressCallback = _progress;
		m_Status = status;
		m_TotalProgress = 0f;

		m_SaveList = new List<NetworkAPI_Download>();
		m_IsSaving = false;

		m_FailedList = new List<NetworkAPI_Download>();
		m_IsPopup = false;

		// The progress callback is invoked at once here and at the other overload's start, so it
		// must not be null.
		m_ProgressCallback( 0f );
		DownloadListApiPost();
		return;
	}

	private void DownloadListApiPost() {
		NetworkAPI_DownloadDownloadList api = new NetworkAPI_DownloadDownloadList();
		// GetDownloadListSuccess starts the transfer by clearing m_IsFinish; on failure the list
		// request is posted again with no limit.
		api.Run( m_MasterVersion, m_Status, GetDownloadListSuccess, GetDownloadListFailed );
	}

	public void DownloadStart( DownloadFinished _callback, ProgressDownload _progress, List<object> downloadList, eDownLoadStatus status = eDownLoadStatus.All ) {
		m_Callback = _callback;
		m_ProgressCallback = _progress;
		m_Status = (int)status;
		m_TotalProgress = 0f;

		m_SaveList = new List<NetworkAPI_Download>();
		m_IsSaving = false;

		m_FailedList = new List<NetworkAPI_Download>();
		m_IsPopup = false;

		m_ProgressCallback( 0f );
		// A supplied list begins on the next Update with no list request, and the master version
		// is left as it was.
		m_IsFinish = false;
		m_DownloadList = downloadList;
		m_MaxDownload = m_DownloadList.Count;
		m_DownloadCount = 0;
	}

	private void PostSetUserMasterVersion() {
		NetworkAPI_DownloadSetUserMasterVersion api = new NetworkAPI_DownloadSetUserMasterVersion();
		api.Run( m_MasterVersion, OnSuccessSetUserMasterVersion, OnErrorSetUserMasterVersion );
	}

	private void CheckDownload() {
		if( m_ThreadCount >= MaxThread ) {
			return;
		}

		// An empty list gives m_MaxDownload 0, so the first check with a free slot ends the
		// download at once.
		if( m_DownloadCount >= m_MaxDownload ) {
			if( m_ProgressCallback != null ) {
				m_ProgressCallback( 1f );
			}
			EndDownload();
			return;
		}

		if( m_DownloadList.Count <= 0 ) {
			return;
		}

		NetworkAPI_Download download = new NetworkAPI_Download();

		// New downloads get no progress callback; only retries report partial progress through
		// DataDownloadInProgress.
		download.Run( m_RunIndex, (Dictionary<string, object>)m_DownloadList[0], DataDownloadSuccess, null, DataDownloadFailed, (eDownLoadStatus)m_Status);
		m_RunIndex++;
		m_ThreadCount++;
		m_DownloadList.RemoveAt(0);
		return;
	}

	private void EndDownload() {
		m_IsFinish = true;
		// 分割ダウンロードでなかったら
		if ( m_Status == 1 ) {
			SingletonMonoBehaviour<PlayerManager>.Instance.SetFirstFinish();
			m_Callback( true );
		// 分割なし差分ダウンロード
		} else if( m_Status == 2 ) {
			SingletonMonoBehaviour<PlayerManager>.Instance.SetSecondFinish();
			PostSetUserMasterVersion();
		} else if( m_Status == 4 || m_Status == 5 ) {
			m_Callback( true );
		} else{
			PostSetUserMasterVersion();
		}
	}

	private void OnSuccessSetUserMasterVersion( NetworkAPI_Base api ) {
		SingletonMonoBehaviour<PlayerManager>.Instance.SetMasterVersion( m_MasterVersion );
		m_Callback( true );
	}

	private void OnErrorSetUserMasterVersion( NetworkAPI_Base api ) {
		// The version post repeats with no limit, and m_Callback fires only after it succeeds.
		PostSetUserMasterVersion();
	}

	private void GetDownloadListSuccess( NetworkAPI_Base api ) {
		m_IsFinish = false;

		m_DownloadList = ((NetworkAPI_DownloadDownloadList)api).GetDownloadList();
		m_MaxDownload = m_DownloadList.Count;
		m_DownloadCount = 0;

		// A first download keeps the version read from PlayerManager; other statuses take the
		// server's version from the list response.
		if( m_Status != (int)eDownLoadStatus.First ){
			m_MasterVersion = ((NetworkAPI_DownloadDownloadList)api).GetMasterVersion();
		}
	}

	private void GetDownloadListFailed( NetworkAPI_Base api ) {
		DownloadListApiPost();
	}

	private void DataDownloadSuccess( NetworkAPI_Download api ) {
		m_SaveList.Add( api );
	}

	private void DataDownloadFailed( NetworkAPI_Download api ) {
		m_FailedList.Add( api );
	}

	private void DataDownloadInProgress( float add ) {
		m_TotalProgress += add;
		// m_DispProgress keeps the highest total seen, so a retry that subtracts its failed
		// attempt does not move the bar back: totals 2.5 then 2.1 still show 2.5, divided by
		// m_MaxDownload.
		if( m_DispProgress <= m_TotalProgress ) {
			m_DispProgress = m_TotalProgress;
		}

		float progress = ( m_DispProgress / (float)m_MaxDownload );
		if( m_ProgressCallback != null ) {
			m_ProgressCallback( progress );
		}
	}

	private bool DownloadCancelCallback() {
		m_Callback( false );
		return true;
	}

	private bool DownloadFailedCallback() {
		m_Callback( false );
		return true;
	}

	private void SaveSuccess( NetworkAPI_Download api ) {
		m_IsSaving = false;

		m_DownloadCount++;
		// The slot is freed only once the file is saved.
		m_ThreadCount--;
	}

	private void SaveFailed( NetworkAPI_Download api ) {
		m_IsSaving = false;
		// A failed save rejoins the retry queue and keeps its slot.
		m_FailedList.Add( api );
	}

	public enum eDownLoadStatus
	{
		NoDownload			= 0,	// ダウンロードなし
		First				= 1,	// 1回目ダウンロード（ダウンロードステータスを1回目にするとき）
		FirstOther			= 2,	// 1回目ダウンロード（第2世代以降から）
		All					= 3,	// 全ダウンロード
		IndividualDownload	= 4,	// 個別ダウンロード
		IndividualDownloadNotChangePath = 5,	// 個別ダウンロード（パスを変更しない）
	};

	/// <summary>
	/// Retries use the original dictionary and run index, a first download with All status and
	/// any other with the session's status; the slot count ends unchanged.
	/// </summary>
	private void RetryProc(NetworkAPI_Download api){
		m_ThreadCount--;
		// Removes the partial progress that the failed attempt added.
		m_TotalProgress -= api.m_Progress;

		if( m_Status == (int)eDownLoadStatus.First ) {
			m_ThreadCount++;
			NetworkAPI_Download retryApi = new NetworkAPI_Download();
			retryApi.Run( api.m_RunIndex, api.m_Dict, DataDownloadSuccess, DataDownloadInProgress, DataDownloadFailed, eDownLoadStatus.All);
		} else {
			m_ThreadCount++;
			NetworkAPI_Download retryApi = new NetworkAPI_Download();
			retryApi.Run( api.m_RunIndex, api.m_Dict, DataDownloadSuccess, DataDownloadInProgress, DataDownloadFailed, (eDownLoadStatus)m_Status);
		}
	}

	/// <summary>
	/// 確認用：ダウンロード時にMasterVersionが正しく更新されないため。
	/// </summary>
	public void SetMasterVersion(int masterVersion){
		m_MasterVersion = masterVersion;
	}
}
