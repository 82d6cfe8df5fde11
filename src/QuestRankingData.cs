using System.Collections.Generic;

/// <summary>
/// One row of a quest ranking list (weekly, guild or total) from quest/ranking.
/// </summary>
public class QuestRankingData
{
	public int rank;				// 順位
	public int userId;				// ユーザーID
	public string userName;			// ユーザー名
	public int score;				// スコア
	public int user_lv;				// ユーザーLV
	public int mst_achievement_id;	// 実績ID
	public int grade_cd;			// グレードCD
	public int leader_unit_id;		// リーダーユニットマスターID
	public int m_friendType;		// フレンドタイプ

	public string scoreString;		// 表示用スコア（ランキング画面が設定）

	public static QuestRankingData GenerateData(Dictionary<string, object> dic)
	{
		QuestRankingData self = new QuestRankingData();
		self.rank = DataGetter.GetDictDataIntZ(dic, "rank");
		self.userId = DataGetter.GetDictData<int>(dic, "usr_user_id", false);
		self.userName = DataGetter.GetDictData<string>(dic, "user_name", false);
		self.score = DataGetter.GetDictDataIntZ(dic, "score");
		self.user_lv = DataGetter.GetDictDataIntZ(dic, "user_lv");
		self.mst_achievement_id = DataGetter.GetDictDataIntZ(dic, "mst_achievement_id");
		self.grade_cd = DataGetter.GetDictDataIntZ(dic, "grade_cd");
		self.leader_unit_id = DataGetter.GetDictDataIntZ(dic, "leader_unit_id");
		if (dic.ContainsKey("friend_type"))
		{
			self.m_friendType = DataGetter.GetDictData<int>(dic, "friend_type", false);
		}
		return self;
	}
}
