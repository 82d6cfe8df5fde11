/*
 * Downloads one file described by a server dictionary and writes it to local storage. Run reads
 * the download code and URL, derives the file name and save subpath, and starts a non-singleton
 * request. On success the body is kept as text for codes 1 and 3 or as bytes otherwise, and this
 * object goes to the caller. The caller then calls ApiSave, which picks a writer by the same code.
 * Progress callbacks receive the change since the last report, not the running total.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NetworkAPI_Download
{
	public enum eDownloadCode
	{
		MasterJson = 1,
		BundleData,
		TextData,
		BinaryData
	}

	private Action<NetworkAPI_Download> m_onSuccess;

	private Action<float> m_inProgress;

	private Action<NetworkAPI_Download> m_onError;

	private Action<NetworkAPI_Download> m_SaveSuccess;

	private Action<NetworkAPI_Download> m_SaveFailed;

	private int m_Code;

	public string m_Url;

	private string m_SavePath;

	public string m_FileName;

	private int m_TryCount;

	public string m_ResultStr;

	public byte[] m_ResultByte;

	public float m_Progress;

	public Dictionary<string, object> m_Dict;

	private uint m_lastDialogCode;

	public int m_RunIndex;

	private Dictionary<uint, bool> m_showIndicatorProc = new Dictionary<uint, bool>();

	public void Run(int runIndex, Dictionary<string, object> dict, Action<NetworkAPI_Download> onSuccess, Action<float> inProgress, Action<NetworkAPI_Download> onError, MasterDownloader.eDownLoadStatus status = MasterDownloader.eDownLoadStatus.All)
	{
		m_Progress = 0f;
		m_RunIndex = runIndex;
		m_Dict = dict;
		m_Code = DataGetter.GetDictDataIntZ(m_Dict, "download_cd");
		m_Url = DataGetter.GetDictData<string>(m_Dict, "download_url", false);
		m_FileName = m_Url.Substring(m_Url.LastIndexOf('/') + 1);
		string path;
		if (status == MasterDownloader.eDownLoadStatus.IndividualDownload)
		{
			// For individual downloads, the URL part after the first "img/" is appended to the
			// one-download image folder, then cut back to its directory.
			path = OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.OneDownloadImgs) + m_Url.Substring(m_Url.IndexOf("img/") + "img/".Length);
			path = path.Substring(0, path.LastIndexOf('/') + 1);
		}
		else
		{
			path = m_Url.Substring(0, m_Url.LastIndexOf('/') + 1);
		}
		// Only segments from the first "download" on are kept. Example: a directory ending
		// x/download/unit/ splits with a trailing empty segment and builds download/unit//;
		// removing the last character leaves download/unit/.
		string[] segments = path.Split('/');
		bool inDownloadPart = false;
		foreach (string segment in segments)
		{
			if (segment == "download")
			{
				inDownloadPart = true;
			}
			if (inDownloadPart)
			{
				m_SavePath = m_SavePath + segment + "/";
			}
		}
		m_SavePath = m_SavePath.Remove(m_SavePath.Length - 1);
		m_onSuccess = onSuccess;
		m_inProgress = inProgress;
		m_onError = onError;
		// The code stays in m_showIndicatorProc until OnConnectionEnd removes it, so
		// CreateUniqueCode will not hand it out again meanwhile.
		uint procCode = CreateUniqueCode();
		m_showIndicatorProc[procCode] = false;
		RunApi(procCode);
	}

	private void RetryRun()
	{
		m_TryCount++;
		uint procCode = CreateUniqueCode();
		RunApi(procCode);
	}

	private void RunApi(uint code)
	{
		string name = "download_" + code + "_" + m_FileName;
		bool singleton = false;
		if (m_inProgress != null)
		{
			// The progress hook is passed only when a progress callback exists, because
			// OnProgressBase calls it without a null check.
			NetworkAPI.StartApi(m_Url, null, OnConnectionEnd, OnSuccessBase, OnProgressBase, OnErrorBase, false, code, singleton, name);
		}
		else
		{
			NetworkAPI.StartApi(m_Url, null, OnConnectionEnd, OnSuccessBase, null, OnErrorBase, false, code, singleton, name);
		}
	}

	private void OnSuccessBase(WWW www)
	{
		// Reports only the remaining step; with 0.8 already reported and progress now 1, the
		// callback gets 0.2.
		float progressDelta = www.progress - m_Progress;
		if (m_inProgress != null)
		{
			m_inProgress(progressDelta);
		}
		m_Progress = www.progress;
		// 1 and 3 are the MasterJson and TextData enum values; every other code is kept as raw
		// bytes.
		if (m_Code == 1 || m_Code == 3)
		{
			m_ResultStr = www.text;
		}
		else
		{
			m_ResultByte = www.bytes;
		}
		if (m_onSuccess != null)
		{
			m_onSuccess(this);
		}
	}

	private void OnProgressBase(WWW www)
	{
		float progressDelta = www.progress - m_Progress;
		m_inProgress(progressDelta);
		m_Progress = www.progress;
	}

	private IEnumerator OnErrorBase(string error, bool invalid = false, bool isRetry = false)
	{
		if (m_onError != null)
		{
			m_onError(this);
		}
		yield return null;
	}

	public void ApiSave(Action<NetworkAPI_Download> _success, Action<NetworkAPI_Download> _failed)
	{
		m_SaveSuccess = _success;
		m_SaveFailed = _failed;
		// This branch must match OnSuccessBase: the master and text writers write m_ResultStr, and
		// the binary writer writes m_ResultByte.
		if (m_Code == 1)
		{
			SaveMaster();
		}
		else if (m_Code == 3)
		{
			SaveText();
		}
		else
		{
			SaveBinary();
		}
	}

	private void SaveMaster()
	{
		Util.CreateDownloadDataDirectory("masterdata");
		string text = Util.MakeDownloadDataPath("masterdata/", null) + GetDownloadStoryPath(m_FileName);
		FileManager.WriteEx(text, SaveMasterCallback, WriteError, WriteFinish, true, false, true);
		NoBackUpDownloadFiles(text);
	}

	private string GetDownloadStoryPath(string path)
	{
		// Example: "story?id=5" becomes "story_5". The kept part is the text between the first and
		// second "=" of the query, and names without "?" are unchanged.
		if (path.StartsWith("story"))
		{
			string[] array = path.Split("?"[0]);
			if (array.Length > 1)
			{
				string text = array[1].Split("="[0])[1];
				path = "story_" + text;
			}
		}
		return path;
	}

	private void SaveMasterCallback(FileIO.IFileWriter writer)
	{
		writer.Write(m_ResultStr);
	}

	private void SaveText()
	{
		Util.CreateDownloadDataDirectory(m_SavePath);
		string text = Util.MakeDownloadDataPath(m_FileName, m_SavePath);
		FileManager.WriteEx(text, SaveTextCallback, WriteError, WriteFinish, true, false, true);
		NoBackUpDownloadFiles(text);
	}

	private void SaveTextCallback(FileIO.IFileWriter writer)
	{
		writer.Write(m_ResultStr);
	}

	private void SaveBinary()
	{
		Util.CreateDownloadDataDirectory(m_SavePath);
		string text = Util.MakeDownloadDataPath(m_FileName, m_SavePath);
		FileManager.WriteEx(text, SaveBinaryCallback, WriteError, WriteFinish, true, true, false);
		NoBackUpDownloadFiles(text);
	}

	private void NoBackUpDownloadFiles(string fullpath)
	{
	}

	private void SaveBinaryCallback(FileIO.IFileWriter writer)
	{
		writer.Write(m_ResultByte);
	}

	private void WriteError(FileIO.eError error)
	{
		if (m_SaveFailed != null)
		{
			m_SaveFailed(this);
		}
	}

	private void WriteFinish()
	{
		if (m_SaveSuccess != null)
		{
			m_SaveSuccess(this);
		}
	}

	/// <summary>
	/// Skips any code still registered; with last code 2 and code 3 still active, the result is 4.
	/// </summary>
	private uint CreateUniqueCode()
	{
		do
		{
			m_lastDialogCode++;
		}
		while (m_showIndicatorProc.ContainsKey(m_lastDialogCode));
		return m_lastDialogCode;
	}

	private void OnConnectionEnd(uint code)
	{
		m_showIndicatorProc.Remove(code);
	}
}
