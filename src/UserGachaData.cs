/*
 * Builds one gacha entry from a server-style dictionary and, when a badge image name is given,
 * loads that image in the background. The constructor copies the scalar fields and parses the two
 * dates, then hands the badge name to a download step. A coroutine waits for that download, then
 * requests the texture, and its callback fills m_badgeStatus and m_badgeLoadStatus. Callers should
 * wait for m_badgeLoadStatus to leave Loading before they use m_badgeStatus.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class UserGachaData : Sortable<UserGachaData>
{
    /// <summary>
    /// Progress of the badge texture load. It stays None when no badge name is given and moves from
    /// Loading to Faild or Sccess when the load callback runs.
    /// </summary>
    public enum eLoadState
    {
        None,
        Loading,
        Faild,
        Sccess,
    }
	public UserGachaData(Dictionary<string,object> dict){
		m_MstGachaId = DataGetter.GetDictDataIntZ(dict, "mst_gacha_id");
		m_SortNum = DataGetter.GetDictDataIntZ(dict, "gacha_sort");
		m_Name = DataGetter.GetDictData<string>(dict, "gacha_name");
		m_Desc = DataGetter.GetDictData<string>(dict, "gacha_desc");
		m_Cd = DataGetter.GetDictDataIntZ(dict, "gacha_class");
		m_Priority = DataGetter.GetDictDataIntZ(dict, "priority");
		m_DidplayCd = DataGetter.GetDictDataIntZ(dict, "display_cd");
		m_CurrencyCd = DataGetter.GetDictDataIntZ(dict, "currency_cd");
		m_CurrencyId = DataGetter.GetDictDataIntZ(dict, "currency_id");
		m_CurrencyCount = DataGetter.GetDictDataIntZ(dict, "currency_count");
		m_CurrencyCountN = DataGetter.GetDictDataIntZ(dict, "currency_count_n");
		m_ClassId = DataGetter.GetDictDataIntZ(dict, "gacha_class_id");
		m_ClassIdN = DataGetter.GetDictDataIntZ(dict, "gacha_class_id_n");
        m_GachaCountN = DataGetter.GetDictDataIntZ(dict, "gacha_count_n");
        m_MainImg = DataGetter.GetDictData<string>(dict, "main_img");
        m_LeftBtnImg = DataGetter.GetDictData<string>(dict, "left_btn_img");
        m_RightBtnImg = DataGetter.GetDictData<string>(dict, "right_btn_img");
        m_LeftPlusBtnImg = DataGetter.GetDictData<string>(dict, "left_plus_btn_img");
        m_RightPlusBtnImg = DataGetter.GetDictData<string>(dict, "right_plus_btn_img");
        m_InfoBtnImg = DataGetter.GetDictData<string>(dict, "gachainfo_btn_img");

		// DateTime.Parse throws when the fetched string is null or is not a recognizable date, so
		// both dates must be present and well formed or construction fails.
		string startDate = DataGetter.GetDictData<string>(dict, "start_date");
		m_StartDate = DateTime.Parse(startDate);
		string endDate = DataGetter.GetDictData<string>(dict, "end_date");
		m_EndDate = DateTime.Parse(endDate);

        // The status is set to Loading before the download starts, so the pending state is visible
        // at once; an empty name starts no request.
        if (dict.ContainsKey("badge_img")) {
			string url = DataGetter.GetDictData<string>(dict, "badge_img");
			if (!string.IsNullOrEmpty(url))
			{
                m_badgeLoadStatus = eLoadState.Loading;
				TextureDownloads(url);
			}else{
                m_badgeLoadStatus = eLoadState.None;
				m_badgeStatus = null;
			}
        }
        // Reads the same key as m_Cd, but only when the key exists; without it m_Group keeps the
        // int default of 0.
        if(dict.ContainsKey("gacha_class"))
        {
            m_Group = DataGetter.GetDictDataIntZ(dict, "gacha_class");
        }
	}
	public int m_MstGachaId{ get; private set; } 
	public int m_SortNum { get; private set; }   
	public string m_Name{ get; private set; }  
	public string m_Desc{ get; private set; } 
	public int m_Cd{ get; private set; } 
    public int m_Group { get; private set; }
	public int m_Priority{ get; private set; } 
	public int m_DidplayCd{ get; private set; } 
	public int m_CurrencyCd{ get; private set; } 
	public int m_CurrencyId{ get; private set; } 
	public int m_CurrencyCount{ get; private set; } 
	public int m_CurrencyCountN{ get; private set; } 
	public int m_ClassId{ get; private set; } 
	public int m_ClassIdN{ get; private set; } 
    public int m_GachaCountN{ get; private set; } 
    public int m_TotalCount { get; private set; }
    public string m_MainImg{ get; private set; } 
    public string m_InfoBtnImg{ get; private set; } 
    public string m_LeftBtnImg{ get; private set; } 
    public string m_LeftPlusBtnImg{ get; private set; } 
    public string m_RightBtnImg{ get; private set; } 
    public string m_RightPlusBtnImg{ get; private set; } 
	public DateTime m_StartDate{ get; private set; }	
	public DateTime m_EndDate{ get; private set; }	
 
    public ResourceObj m_badgeStatus;
    public eLoadState m_badgeLoadStatus = eLoadState.None;
    public Texture2D m_mainTexure;
    public Action<int> m_callback { get; set; }
	/// <summary>
	/// Joins the base download URL, the name and the configured file type, queues that into
	/// temp_list, and runs the wait coroutine on the MenuManager instance, so the coroutine's
	/// lifetime follows that component.
	/// </summary>
	private void TextureDownloads(string file_name)
    {
        var resource_url = SystemManager.GetDownloadApiUrl(TextGetter.Get("Gacha_Download_Url"));
        var resource_type = TextGetter.Get("Gacha_Download_File_Type");
		List<object> temp_list = new List<object>();
		if (!string.IsNullOrEmpty(file_name))
		{
			SingletonMonoBehaviour<DownloadManager>.Instance.AddDownloadList(resource_url + file_name + resource_type, ref temp_list, OokamiPathMaker.eResourceType.GachaImg);
		}
		SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(OnDownload(temp_list, file_name));
    }
	private IEnumerator OnDownload(List<object> download_list,string file_name)
	{
		bool download_finish = false;
		// An empty list means nothing was queued, so the wait is skipped and the texture load
		// starts on the coroutine's first step.
		if (0 < download_list.Count)
		{
			DownloadManager.FinishCallback sucsess = (result) =>
			{
				download_finish = true;
			};
			DownloadManager.ProgressCallback progress = (result)=>
			{

			};
			SingletonMonoBehaviour<DownloadManager>.Instance.GetTransferOneDownloadList(
				sucsess
				, progress
				, download_list,MasterDownloader.eDownLoadStatus.IndividualDownloadNotChangePath);
		}
		else
		{
			download_finish = true;
		}
		// Yields once per frame; only the finish callback ends this loop, and progress reports are
		// ignored.
		while (!download_finish)
		{
			yield return null;
		}
		LoadBadgeTexture(file_name);
	}

    /// <summary>
    /// Splits the name on '_' and parses the second and third fields as unsigned numbers for the
    /// resource key. For example, "badge_12_3" gives path 12 and key 3. A name with fewer than
    /// three fields, or with non-numeric ones, throws here.
    /// </summary>
    private void LoadBadgeTexture(string img)
    {
        var split = img.Split('_');
        uint resourcePath = uint.Parse(split[1]);
        uint resourceKey = uint.Parse(split[2]);
        var request = ResourceDetail.MakeGachaRequestData(ResourceDetail.MakeGachaResourceKey(resourcePath, resourceKey, 1), img);
        var list = new List<ResourceRequestData>();
        list.Add(request);

		// The callback keeps the first loaded object and marks Sccess when a list comes back.
		SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(
			ResourceDetail.LoadCoroutine(list
				 , (List<ResourceObj> obj) => { m_badgeStatus = obj[0];
						if (obj == null) { m_badgeLoadStatus = eLoadState.Faild; }
						else { m_badgeLoadStatus = eLoadState.Sccess; }
                    }));
    }

    /// <summary>
    /// Returns 0 for every pair, so this comparison puts entries in no particular order.
    /// </summary>
    public override int Sort(int result, UserGachaData data) {
        return 0;
    }
}
