/*
 * Holds one beginner-mission entry read from a server dictionary: the mission's identity and
 * texts, its linked application layer, its reward and its completion flags. The constructor fills
 * every value once. application_layer and slot_cd are read only when present, otherwise staying
 * null and 0. IsNewComplete combines the two flags, and m_AnimationDelay is the only value callers
 * can change later.
 */
using System.Collections.Generic;


public class BiginerMissionRewardData
{
	public BiginerMissionRewardData(Dictionary<string, object> data)
	{
		m_MstMissionId		= DataGetter.GetDictDataIntZ(data, "mst_mission_id");
		m_MissionNum 		= DataGetter.GetDictData<string>(data, "mission_no");
		m_MissionName		= DataGetter.GetDictData<string>(data, "mission_content_name");
		m_MissionDesc		= DataGetter.GetDictData<string>(data, "mission_content_desc");
		if(data.ContainsKey("application_layer"))
		{
			m_MissionAppLayer	= DataGetter.GetDictData<string>(data, "application_layer");
		}

		m_PresentName		= DataGetter.GetDictData<string>(data, "present_name");
		m_PresentId			= DataGetter.GetDictDataIntZ(data, "present_id");
		m_PresentCd			= DataGetter.GetDictDataIntZ(data, "present_cd");
		
		// The flags stay raw integers, and only IsNewComplete interprets them.
		m_CompleteFlg		= DataGetter.GetDictDataIntZ(data, "mission_clear_flag");
		m_NewCompleteFlg	= DataGetter.GetDictDataIntZ(data, "first_clear_flag");
		if(data.ContainsKey("slot_cd"))
		{
			m_SlotCd			= DataGetter.GetDictDataIntZ(data, "slot_cd");
		}
	}

	/// <summary>mstミッションデータID</summary>
	public int m_MstMissionId {get; private set;}
	/// <summary>演出表示の為のミッション番号</summary>
	public string m_MissionNum {get; private set;}
	/// <summary>ミッション名</summary>
	public string m_MissionName {get; private set;}
	/// <summary>ミッション概要</summary>
	public string m_MissionDesc {get; private set;}
	/// <summary>参照先のアプリケーションレイヤー</summary>
	public string m_MissionAppLayer {get; private set;}

	/// <summary>プレゼント名</summary>
	public string m_PresentName {get; private set;}
	/// <summary>プレゼントマスタid</summary>
	public	int m_PresentId {get; private set;}
	/// <summary>プレゼントマスタcd</summary>
	public	int m_PresentCd {get; private set;}

	/// <summary>ミッション完了フラグ</summary>
	public int m_CompleteFlg {get; private set;}
	/// <summary>初回ミッション完了フラグ</summary>
	public int m_NewCompleteFlg {get; private set;}
	/// <summary>スロット段階番号</summary>
	public int m_SlotCd {get; private set;}

	/// <summary>表示用 表示の遅延数値カウント</summary>
	public int m_AnimationDelay { get; set; }

	/// <summary>
	/// ミッション完了と同時に初回ミッション完了か？
	/// </summary>
	public bool IsNewComplete()
	{
		// Both flags must be exactly 1. For example, clear 1 with first-clear 0 gives false, as
		// does any other value such as 2.
		return (m_CompleteFlg == 1) && (m_NewCompleteFlg == 1);
	}
}
