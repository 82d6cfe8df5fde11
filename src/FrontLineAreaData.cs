/*
 * Builds one front line area from a server response dictionary. The constructor reads the ids, the
 * event message and its end date, the open period, the banner paths and the tutorial flag, and
 * wraps each quest_list entry in a FrontLineQuestClassData. The first quest class with a nonzero
 * id decides the area's quest id, whose setter also loads MasterData. It also decides the clear
 * status code that HasNew, IsClear and IsComplete compare against. EnableNow checks the local
 * clock against StartDate and EndDate.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// フロントライン・エリアクラス
/// </summary>
public class FrontLineAreaData
{
    private int m_MstAreaId;  
    private int m_MstQuestId;
    private int m_UserAreaClearFlag;
    private string m_AreaEventMessage;
    private DateTime m_AreaEventEndDate;
    private bool m_AreaEventDrawFlag;
    private bool m_AreaEventEndDateDrawFlag;

    private List<FrontLineQuestClassData> m_QuestClassList;

    private DateTime m_startDate;
    private DateTime m_endDate;

    private string m_bannerImagePath;           // バナー画像パス
    private string m_bannerImageAction;         // バナーアクション

	private string m_AreaListBannerPath;

	//クリアステータスcd
	enum eAreaClearStatusCd
	{
		Noclear = 0,	//未クリア
		New = 1,	//新着
		Clear = 2,	//クリアしたがまだ終えていない
		Complete = 3	//完了
	}
    public bool m_isFirstTutorial { get; private set; }
	private int m_nAreaClearStatusCd;

    public FrontLineAreaData(Dictionary<string, object> data)
    {
		// エリアID
		m_MstAreaId = DataGetter.GetDictData<int>(data,"mst_area_id");
		// 全クリアフラグ
		if(data.ContainsKey("user_area_clear_flag") == true)
		{ 
			// Left at 0 when the key is absent.
			UserAreaClearFlag = DataGetter.GetDictData<int>(data,"user_area_clear_flag");
		}
        // エリア告知メッセージ
        AreaEventMessage = DataGetter.GetDictData<string>(data,"area_event_message");

        // Any non-empty message turns the event draw flag on, and an empty one turns it off.
        if (AreaEventMessage.Length > 0) { 
            AreaEventDrawFlag = true;
        }
        else
        {
            AreaEventDrawFlag = false;
        }

        // The end date is parsed only when the key exists and its value is not an empty string;
        // otherwise it is set to the current time and its draw flag is false.
        if((data.ContainsKey("area_event_end_date") == true) && (DataGetter.GetDictData<string>(data, "area_event_end_date") != string.Empty))
        {
            AreaEventEndDate = DateTime.ParseExact(DataGetter.GetDictData<string>(data, "area_event_end_date"), OokamiConst.FORMAT_DATEPARAM, null);
            AreaEventEndDateDrawFlag = true;
        }
        else
        {
            AreaEventEndDate = DateTime.Now;
            AreaEventEndDateDrawFlag = false;
        }
		 
		// The dictionary is indexed directly, so quest_list must be present, and it must be a
		// List<object> of dictionaries for the loop below to run.
		var listQuestClass = data["quest_list"] as List<object>;


        // end_date is read only together with start_date; without start_date both keep
        // DateTime.MinValue, which makes EnableNow return false.
        if (data.ContainsKey("start_date") == true)
        {
            StartDate = DateTime.ParseExact(DataGetter.GetDictData<string>(data, "start_date"), OokamiConst.FORMAT_DATEPARAM, null);
            EndDate = DateTime.ParseExact(DataGetter.GetDictData<string>(data, "end_date"), OokamiConst.FORMAT_DATEPARAM, null);
        }

        QuestClassList = new List<FrontLineQuestClassData>();

        foreach (Dictionary<string, object> questClassData in listQuestClass)
        {
            var tmp = new FrontLineQuestClassData(questClassData);
            QuestClassList.Add(tmp);

            /*比較*/
            if(m_MstQuestId == 0)
            {
                // Only the first quest class with a nonzero id is taken, because once MstQuestId
                // is set the later entries are skipped. Its clear flag becomes the area's status
                // code, and the setter also looks up MasterData.
                MstQuestId = tmp.m_MstFrontLineId;
				m_nAreaClearStatusCd = tmp.m_UserQuestClassClearFlag;
            }
        }

        if (data.ContainsKey("banner_image_path") == true)
        {
            BannerImagePath = DataGetter.GetDictData<string>(data, "banner_image_path");
        }

        if (data.ContainsKey("banner_image_action") == true)
        {
            BannerImageAction = DataGetter.GetDictData<string>(data, "banner_image_action");
        }

		if( data.ContainsKey("area_banner_path") == true)
		{
			AreaListBannerPath = DataGetter.GetDictData<string>(data, "area_banner_path");
		}

        //チュートリアル確認
        m_isFirstTutorial = false;
        if (data.ContainsKey("fl_first_tutorial_flag") == true)
        {
            var nTutorial = DataGetter.GetDictDataIntZ(data, "fl_first_tutorial_flag");
            // Any nonzero value counts as true.
            m_isFirstTutorial = (nTutorial != 0) ? true : false;
        }
	}

    // エリアId
    public int MstAreaId { get { return m_MstAreaId; }
        private set { m_MstAreaId = value; }
    }

    // クエストId
    public int MstQuestId { get { return m_MstQuestId; }
        private set
        {
            m_MstQuestId = value;
            // The master lookup is keyed by the id as a string, so MasterData stays null if the
            // constructor never assigns a quest id.
            MasterData = MasterBase<MasterFrontLineArea, MasterFrontLineArea.MasterFrontLineAreaData>.Get(value.ToString());
        }
    }
    
    // エリア告知メッセージ
    public string AreaEventMessage
    {
        get { return m_AreaEventMessage; }
        private set { m_AreaEventMessage = value; }
    }
    
    // エリア告知終了日時
    public DateTime AreaEventEndDate
    {
        get { return m_AreaEventEndDate; }
        private set { m_AreaEventEndDate = value; }
    }
    
    public bool AreaEventDrawFlag
    {
        get { return m_AreaEventDrawFlag; }
        set { m_AreaEventDrawFlag = value; }
    }
    
    public bool AreaEventEndDateDrawFlag
    {
        get { return m_AreaEventEndDateDrawFlag; }
        set { m_AreaEventEndDateDrawFlag = value; }
    }
    
    // エリア全クリアフラグ
    public int UserAreaClearFlag
    {
        get { return m_UserAreaClearFlag; }
        private set { m_UserAreaClearFlag = value; }
    }

    public List<FrontLineQuestClassData> QuestClassList
    {
        get { return m_QuestClassList; }
        private set { m_QuestClassList = value; }
    }

    public DateTime StartDate
    {
        get { return m_startDate; }
        set { m_startDate = value; }
    }

    public DateTime EndDate
    {
        get { return m_endDate; }
        set { m_endDate = value; }
    }

    public string BannerImagePath
    {
        get { return m_bannerImagePath; }
        set { m_bannerImagePath = value; }
    }

    public string BannerImageAction
    {
        get { return m_bannerImageAction; }
        set { m_bannerImageAction = value; }
    }

    public string AreaListBannerPath
    {
        get { return m_AreaListBannerPath; }
        set { m_AreaListBannerPath = value; }
    }
    public bool isEvent { get; set; }

	public MasterFrontLineArea.MasterFrontLineAreaData MasterData { get; private set; }

    /// <summary>
    /// 新着項目が存在するか
    /// </summary>
    /// <returns></returns>
    public bool HasNew()
    {
		// True only for status code 1, for example when the first quest class had quest_clear_flag
		// 1.
		if( m_nAreaClearStatusCd == (int)eAreaClearStatusCd.New )
		{ 
			return true;
		}
		return false;
    }

    /// <summary>
    /// 開催中かどうか返す
    /// </summary>
    /// <param name="isEvent">まだなにも入ってない</param>
    /// <returns></returns>
    public bool EnableNow(bool isEvent)
    {

        // Both ends are excluded: with StartDate 10:00 and EndDate 12:00, a now of 11:00 gives
        // true, while exactly 10:00 or 12:00 gives false. The check uses the local clock.
        var now = DateTime.Now;
        
		if( m_startDate.CompareTo(now) >= 0 )
		{
			return false;
		}

		if( m_endDate.CompareTo( now ) <= 0 )
		{
			return false;
		}
		return true;
    }

	//クリアしているかどうか
	public bool IsClear()
	{

		// Code 2 only, so a Complete area (3) does not count as cleared here.
		if( m_nAreaClearStatusCd == (int)eAreaClearStatusCd.Clear )
		{
			return true;
		}
		return false;
	}

	//完全にそのエリアを終了しているかどうか
	public bool IsComplete()
	{ 
		if( m_nAreaClearStatusCd == (int)eAreaClearStatusCd.Complete )
		{
			return true;
		}
		return false;
	}
}
