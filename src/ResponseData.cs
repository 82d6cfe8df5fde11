/*
 * Turns a server JSON reply into typed fields, or builds an error reply locally. The constructor
 * is private, so ParseResponce and ErrorResponce create every instance. Parsing also pushes
 * server_time into NetworkAPI and download_flag into PlayerManager, so reading a reply changes
 * shared state. IsError checks only the code field, while m_resultCode carries the maintenance
 * result.
 */
using System;
using System.Collections.Generic;

public class ResponseData
{
	private enum eResponseCode
	{
		Success,
		Maintenance,
		InvalidAppVersion,
		InvalidMstVersion
	}

	public Dictionary<string, object> m_tosData;

	private Dictionary<string, object> m_result;

	public int m_resultCode { get; private set; }

	public int m_resCode { get; private set; }

	public int m_mstVersion { get; private set; }

	public bool m_tosFlag { get; private set; }

	public bool m_isDownloadFlag { get; private set; }

	public string m_appVersion { get; private set; }

	public string m_resCodeMsg { get; private set; }

	public bool m_isMaintenance { get; private set; }

	public int m_codeStatus { get; private set; }

	public DateTime m_serverTime { get; private set; }

	public bool m_isAdjust { get; private set; }

	public string m_adjustKey { get; private set; }

	private ResponseData()
	{
	}

	public bool IsError()
	{
		// Any nonzero code is an error, including the -1 set for empty input and for local errors.
		return m_resCode != 0;
	}

	public Dictionary<string, object> GetResult()
	{
		return m_result;
	}

	public static ResponseData ParseResponce(string json)
	{
		ResponseData responseData = new ResponseData();
		responseData.Parse(json);
		return responseData;
	}

	public static ResponseData ErrorResponce(string error, bool isRetry = false)
	{
		ResponseData responseData = new ResponseData();
		responseData.m_resultCode = -1;
		responseData.m_resCodeMsg = error;
		responseData.m_resCode = -1;
		if (isRetry)
		{
			// m_codeStatus is -1 only for a retry-flagged local error; otherwise it stays 0.
			responseData.m_codeStatus = -1;
		}
		return responseData;
	}

	private void Parse(string json)
	{
		// Null or empty input gives code -1 and leaves the shared server time and download flag
		// untouched.
		if (string.IsNullOrEmpty(json))
		{
			m_resultCode = -1;
			m_resCode = -1;
			return;
		}
		Dictionary<string, object> dictionary = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
		m_resCode = DataGetter.GetDictData<int>(dictionary, "code", false);
		m_resCodeMsg = DataGetter.GetDictData<string>(dictionary, "code_message", false);
		if (dictionary.ContainsKey("server_time"))
		{
			// DateTime.Parse uses the current culture and throws on text it cannot read.
			DateTime dateTime = DateTime.Parse(DataGetter.GetDictData<string>(dictionary, "server_time", false));
			NetworkAPI.SetServerTime(dateTime);
			m_serverTime = dateTime;
		}
		m_isMaintenance = (DataGetter.GetDictData<int>(dictionary, "maintenance", false) == 1);
		m_mstVersion = DataGetter.GetDictData<int>(dictionary, "master_version", false);
		m_codeStatus = DataGetter.GetDictData<int>(dictionary, "code_status", false);
		// Each parsed reply also overwrites the shared PlayerManager download flag; it is true
		// only when download_flag is 1.
		m_isDownloadFlag = (SingletonMonoBehaviour<PlayerManager>.Instance.IsDownloadFlag = (DataGetter.GetDictData<int>(dictionary, "download_flag", false) == 1));
		// A missing "result" key leaves the result null. A non-object value becomes null.
		if (dictionary.ContainsKey("result"))
		{
			m_result = (dictionary["result"] as Dictionary<string, object>);
		}
		if (dictionary.ContainsKey("tos_flag"))
		{
			m_tosFlag = (DataGetter.GetDictData<int>(dictionary, "tos_flag", false) == 1);
		}
		if (dictionary.ContainsKey("tos_data"))
		{
			m_tosData = (dictionary["tos_data"] as Dictionary<string, object>);
		}
		// m_isAdjust depends only on the key being present, not on its value.
		m_isAdjust = dictionary.ContainsKey("adjust_key");
		if (m_isAdjust)
		{
			m_adjustKey = DataGetter.GetDictData<string>(dictionary, "adjust_key", false);
		}
		m_resultCode = CheckError();
	}

	/// <summary>
	/// Maintenance forces 1, the Maintenance enum value; otherwise m_resultCode keeps its value,
	/// which is 0 after a normal parse.
	/// </summary>
	private int CheckError()
	{
		if (m_isMaintenance)
		{
			return 1;
		}
		return m_resultCode;
	}

	private bool CheckMasterVersion()
	{
		return m_mstVersion == 0;
	}

	public string toString()
	{
		return "m_mstVersion = " + m_mstVersion + "\n" + "m_appVersion = " + m_appVersion + "\n" + "m_resCode = " + m_resCode + "\n" + "m_resCodeMsg = " + m_resCodeMsg + "\n" + "m_isMaintenance = " + m_isMaintenance + "\n" + "m_result = " + m_result + "\n";
	}
}
