/*
 * Builds one quest area from a server dictionary. The area id also resolves the area's master
 * record, optional keys fill the event text, banner paths, date window and a status code, and each
 * entry of quest_class_list becomes a QuestClassData linked back to this area. Absent keys leave
 * defaults: 0, null, or the current time for the event end date. Callers read the status through
 * HasNew, IsClear and IsComplete. EnableNow checks the start/end window and, for event areas, also
 * checks the weekday list in the master record.
 */
using System.Collections.Generic;
using System;

public class QuestAreaData
{
	// エリアのマスターイニシャライズ処理で作ったMasterAreaIdから、対象のエリアのデータを探すのに使う
	private int m_MstAreaId;
	// エリアに入るのに使う資格、0がクリアしたことないエリア、1がクリアして入れるエリア
	private int m_UserAreaClearFlag;
	// エリアのイベントがあるときに使うメッセージやイベントの期限
	private string m_AreaEventMessage;
	private DateTime m_AreaEventEndDate;
	// エリアのイベントを描くかどうか設定できるbool
	private bool m_AreaEventDrawFlag;
	private bool m_AreaEventEndDateDrawFlag;
	// このエリアにあるクエストのクラスのリスト
	private List<QuestClassData> m_QuestClassList;
	private DateTime m_startDate;
	private DateTime m_endDate;
	private string m_bannerImagePath;
	private string m_bannerImageAction;
	private string m_AreaListBannerPath;
	// エリアボタンに付ける新着、クリア、完全クリアのフラグを入れておく変数
	private int m_nAreaClearStatusCd;		// 新着（空がなら通常表示） = 1、クリア（入場可能） = 2、完全クリア = 3

	public int m_isFrontLine;

	/// <summary>
	/// MstAreaId is assigned first because its setter also loads MasterData, which EnableDay needs
	/// later. The key "quest_class_list" is read with the indexer, so it must exist and hold
	/// dictionaries. "end_date" must be present whenever "start_date" is.
	/// </summary>
	public QuestAreaData(Dictionary<string, object> data)
	{
		// マスターデータのエリアのIdをセットしている
		MstAreaId = DataGetter.GetDictData<int>(data, "mst_area_id",false);
		// エリアのクリアフラグを設定している（入場可能かどうか）
		if (data.ContainsKey ("user_area_clear_flag")){
			UserAreaClearFlag = DataGetter.GetDictData<int>(data, "user_area_clear_flag",false);
		}
		// エリアのメッセージを設定している
		AreaEventMessage = DataGetter.GetDictData<string>(data, "area_event_message",false);
		if (AreaEventMessage.Length > 0){
			AreaEventDrawFlag = true;
		}else{
			AreaEventDrawFlag = false;
		}
		// The end date is used only when the key exists and is non-empty. Otherwise it falls back
		// to the current time and its draw flag is cleared, so consumers should test
		// AreaEventEndDateDrawFlag before showing the date.
		if (data.ContainsKey ("area_event_end_date") && DataGetter.GetDictData<string>(data, "area_event_end_date",false) != string.Empty){
			AreaEventEndDate = DateTime.ParseExact(DataGetter.GetDictData<string>(data, "area_event_end_date",false), OokamiConst.FORMAT_DATEPARAM, null);
			m_AreaEventEndDateDrawFlag = true;
		}else{
			AreaEventEndDate = DateTime.Now;
			m_AreaEventEndDateDrawFlag = false;
		}

		// エリアに存在するクエストのクラスのリストがあり、一つ中に入ると
		List<object> tmpList = data["quest_class_list"] as List<object>;

		// Without start_date both dates stay at default(DateTime), so EnableNow fails on the
		// end-date check and reports the area unavailable.
		if (data.ContainsKey ("start_date")) {
			StartDate = DateTime.ParseExact(DataGetter.GetDictData<string>(data, "start_date",false), OokamiConst.FORMAT_DATEPARAM, null);
			EndDate = DateTime.ParseExact(DataGetter.GetDictData<string>(data, "end_date",false), OokamiConst.FORMAT_DATEPARAM, null);
		}

		m_QuestClassList = new List<QuestClassData>();

		foreach(Dictionary<string, object> eachQuestClass in tmpList)
		{
			QuestClassData eachClass = new QuestClassData(eachQuestClass);
			// The parent link is set before the MasterData check, so a class dropped for lacking
			// master data still points at this area but is not kept in the list.
			eachClass.m_parentArea = this;
			// クラスの初期化でクラスのマスターデータがNULL出ない場合はクラスの情報をリストに入れる
			if(eachClass.MasterData != null)
			{
				m_QuestClassList.Add(eachClass);
			}
		}

		if (data.ContainsKey ("banner_image_path")) {
			BannerImagePath = DataGetter.GetDictData<string>(data, "banner_image_path",false);
		}

		if (data.ContainsKey ("banner_image_action")) {
			BannerImageAction = DataGetter.GetDictData<string>(data, "banner_image_action",false);
		}

		if( data.ContainsKey("area_banner_path") ){
			AreaListBannerPath = DataGetter.GetDictData<string>(data, "area_banner_path", false);
		}

		// エリアボタンに付ける新着、クリア、完全クリアのフラグを設定
		if(data.ContainsKey("area_clear_status_cd")){
			// A missing key yields 0, which none of HasNew, IsClear or IsComplete accept.
			m_nAreaClearStatusCd = DataGetter.GetDictDataIntZ(data, "area_clear_status_cd");
		}else{
			m_nAreaClearStatusCd = 0;
		}

		m_isFrontLine = (data.ContainsKey ("front_line_flag")) ? DataGetter.GetDictData<int> (data, "front_line_flag", false) : 0;

	}
	
	#region プロパティ
	// 使わないアクセスは保護属性にしておいてオーバースペックだから注意、、．

	public int MstAreaId
	{
		get { return m_MstAreaId; }
		private set
		{
			m_MstAreaId = value;
			// Every assignment also looks the id up in the area master table by its string form,
			// so MasterData always follows the id.
			this.MasterData = MasterArea.Get(value.ToString());
		}
	}
	public string AreaEventMessage
	{
		get { return m_AreaEventMessage; }
		private set
		{
			m_AreaEventMessage = value;
		}
	}
	public DateTime AreaEventEndDate{
		get { return m_AreaEventEndDate; }
		private set{
			m_AreaEventEndDate = value;
		}
	}
	public bool AreaEventDrawFlag
	{
		get { return m_AreaEventDrawFlag; }
		set
		{
			m_AreaEventDrawFlag = value;
		}
	}
	public bool AreaEventEndDateDrawFlag{
		get { return m_AreaEventEndDateDrawFlag; }
		set{
			m_AreaEventEndDateDrawFlag = value;
		}
	}
	public int UserAreaClearFlag
	{
		get { return m_UserAreaClearFlag; }
		private set{
			m_UserAreaClearFlag = value;
		}
	}
	public List<QuestClassData> QuestClassList
	{
		get { return m_QuestClassList; }
		private set
		{
			m_QuestClassList = value;
		}
	}
	public MasterArea.MasterAreaData MasterData
	{
		get; private set;
	}

	public DateTime StartDate{
		get{ return m_startDate;}
		set{ m_startDate = value;}
	}

	public DateTime EndDate{
		get{ return m_endDate;}
		set{ m_endDate = value;}
	}
	#endregion

	// エリアバナーパス
	public string BannerImagePath { 
		get { return m_bannerImagePath; }
		set { m_bannerImagePath = value; }
	}
	// エリアバナーのアクション
	public string BannerImageAction { 
		get { return m_bannerImageAction; }
		set { m_bannerImageAction = value; }
	}

	// HUBのエリアリストのバナー
	public string AreaListBannerPath { 
		get { return m_AreaListBannerPath; }
		set { m_AreaListBannerPath = value; }
	}

	public bool isEvent { get; set; }


	public bool HasNew()
	{
		if (m_nAreaClearStatusCd == 1) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Diciton data中のstart_dateend_dateを使用して移動可能ならtrue
	/// </summary>
	public bool EnableNow( bool isEvent ){
		// Uses local device time. The area is open only when StartDate < now < EndDate, with both
		// bounds exclusive: for start 10:00 and end 12:00 it returns true at 11:00 and false at
		// exactly 12:00.
		DateTime now = DateTime.Now;

		// 対象のエリアが移動可能＝開始時間を経過し、終了時間は経過していないこと
		if( m_startDate.CompareTo(now) >= 0 )
		{
			return false;
		}

		if( m_endDate.CompareTo(now) <= 0 )
		{
			return false;
		}

		if( isEvent == true ){
			return EnableDay();
		}

		return true;
	}

	/// <summary>
	/// Splits the master record's week_cd on commas and compares each number with the server time's
	/// DayOfWeek, where Sunday is 0 and Saturday is 6; "0,6" opens the area only on weekends.
	/// Returns false when there is no master record. Unlike EnableNow, this uses server time.
	/// </summary>
	private bool EnableDay(){
		if( MasterData == null ){
			return false;
		}

		string[] arrayWeek = MasterData.week_cd.Split(',');	// 登録の検索条件から配列後取得
		for( int i = 0; i < arrayWeek.Length; i++ ){
			int dayIndex = int.Parse(arrayWeek[i]);
			if (((int)NetworkAPI.GetServerTime().DayOfWeek) == dayIndex)
			{
				return true;
			}
		}

		return false;
	}

	public bool IsClear()
	{
		if (m_nAreaClearStatusCd == 2) {
			return true;
		}
		return false;
	}

	public bool IsComplete()
	{
		if (m_nAreaClearStatusCd == 3) {
			return true;
		}
		return false;
	}
}
