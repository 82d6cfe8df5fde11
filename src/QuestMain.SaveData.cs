/*
 * Turns quest progress into text with one value per line, and parses that text back into a
 * QuestSave.QuestSaveParam. WriteSaveData writes a fixed run of single values first. It then
 * writes a count-prefixed list of treasure boxes and a count-prefixed set of enemy-kind pairs.
 * LoadSaveData reads the same run with an index shared through ref, so each line must be parsed as
 * the type written at that position. Adding, removing or reordering a value in one method without
 * doing the same in the other shifts every later value.
 */
using System;
using System.Collections.Generic;
using static FileIO;

/// <summary>
/// QuestMainクラス.QuestMainのシングルトンです
/// 
/// </summary>
public partial class QuestMain : SingletonMonoBehaviour<QuestMain>
{

	//エディタ用メソッド
	public void WriteSaveData(ref IFileWriter writer)
	{

		// Each value is joined with Environment.NewLine so the text splits into one value per
		// line. Bools come out through ToString as True or False, which bool.Parse in LoadSaveData
		// accepts.
		writer.Write(this.FlagClearQuest + Environment.NewLine);
		writer.Write(this.FlagNoContinueQuest + Environment.NewLine);
		// Enums are written as their underlying int so the loader can parse the number and cast it
		// back. The order here is result, then task, then battle task, which is the order they are
		// read.
		writer.Write((int)this.QuestResult + Environment.NewLine);
		writer.Write((int)this.Task + Environment.NewLine);
		writer.Write((int)this.BattleTask + Environment.NewLine);
		// These three counters sit at the positions that LoadSaveData reads with float.Parse into
		// frame, princessFrame and enemyFrame.
		writer.Write(this.QuestCnt + Environment.NewLine);
		writer.Write(this.QuestCntPrincess + Environment.NewLine);
		writer.Write(this.EnemyAppearCnt + Environment.NewLine);
		writer.Write(this.TotalScore + Environment.NewLine);
		// The three battle scores and the two weak-hit counts follow TotalScore here and in the
		// same order when read.
		writer.Write(this.QuestScoreDataClass.unknown_battle_score + Environment.NewLine);
		writer.Write(this.QuestScoreDataClass.rare_battle_score + Environment.NewLine);
		writer.Write(this.QuestScoreDataClass.normal_battle_score + Environment.NewLine);
		writer.Write(this.QuestScoreDataClass.damage_count + Environment.NewLine);
		writer.Write(this.QuestScoreDataClass.boss_weak_hit_count + Environment.NewLine);
		writer.Write(this.QuestScoreDataClass.weak_enemy_weak_hit_count + Environment.NewLine);
		writer.Write(this.TotalCoin + Environment.NewLine);
		writer.Write(this.TotalMaterials + Environment.NewLine);
		writer.Write(this.DanganTotalFireCnt + Environment.NewLine);
		writer.Write(this.DanganFireCntLeader + Environment.NewLine);
		writer.Write(this.DanganFireCntCore1 + Environment.NewLine);
		writer.Write(this.DanganFireCntCore2 + Environment.NewLine);
		writer.Write(this.ComboCnt + Environment.NewLine);
		writer.Write(this.ComboCntMax + Environment.NewLine);
		writer.Write((int)this.SpeedMode + Environment.NewLine);
		writer.Write(this.AutoModeFlag + Environment.NewLine);
		writer.Write(this.HandMode + Environment.NewLine);
		writer.Write(this.TotalEnemys + Environment.NewLine);

		//クエストスコア用情報書き込み
		writer.Write(this.QuestScoreDataClass.user_deck_no + Environment.NewLine);
		writer.Write(this.QuestScoreDataClass.continue_count + Environment.NewLine);
		writer.Write(this.QuestScoreDataClass.princess_skill_count + Environment.NewLine);
		writer.Write(this.QuestScoreDataClass.leader_skill_count + Environment.NewLine);
		writer.Write(this.QuestScoreDataClass.death_count + Environment.NewLine);
		writer.Write(this.QuestScoreDataClass.shot_count + Environment.NewLine);

		//プレイログ用キル情報
		writer.Write(this.KeyEnemyCnt + Environment.NewLine);
		// This value is read back with float.Parse as keyEnemyTimeCnt.
		writer.Write(this.KeyEnemyTimeCnt + Environment.NewLine);
		
		// ボス戦か
		writer.Write(this.FlagBoss + Environment.NewLine);

		// レアボス戦か
		writer.Write(this.FlagRareBoss + Environment.NewLine);

		// レアボスのタイトル
		writer.Write(this.StrRareBossTitle + Environment.NewLine);

		// レアボスのメッセージ
		writer.Write(this.StrRareBossMessage + Environment.NewLine);

		// 全滅リザルトか
		writer.Write(this.FlagAllKillEnemy + Environment.NewLine);

		// レアボス確認ページ表示中か
		writer.Write(this.IsRareBossConfirm + Environment.NewLine);

		// プレイヤー経験値,ユニット経験値
		writer.Write(this.QuestScoreDataClass.get_user_exp + Environment.NewLine);
		writer.Write(this.QuestScoreDataClass.get_unit_exp + Environment.NewLine);

		// 宝箱の数
		writer.Write(this.m_GetTreasures.Count + Environment.NewLine);

		// 宝箱の内容
		for (int i = 0; i < this.m_GetTreasures.Count; ++i)
		{
			// TreasureBoxInfo is a struct, so this is a copy of the list element. id is written
			// before cd because that is the order the loader reads them.
			TreasureBoxInfo treasureBoxInfo = this.m_GetTreasures[i];
			writer.Write(treasureBoxInfo.id + Environment.NewLine);
			writer.Write(treasureBoxInfo.cd + Environment.NewLine);
		}


		//倒した敵種撃破数
		writer.Write(this.QuestScoreDataClass.defeat_enemy_data.Count + Environment.NewLine);
		// Dictionary enumeration order is unspecified, but the loader only rebuilds a dictionary
		// from the pairs, so their order does not matter. Each key is written just before its
		// value.
		foreach (int key in this.QuestScoreDataClass.defeat_enemy_data.Keys)
		{
			writer.Write(key + Environment.NewLine);
			writer.Write(this.QuestScoreDataClass.defeat_enemy_data[key] + Environment.NewLine);
		}

	}

	/// <summary>
	/// Reading starts at nIdx and leaves nIdx one past the last line consumed, so the caller can
	/// keep parsing further data from the same array. A short array throws IndexOutOfRangeException
	/// and a malformed number throws FormatException, after the fields before it have already been
	/// assigned.
	/// </summary>
	public static void LoadSaveData(string[] strArray, ref int nIdx, ref QuestSave.QuestSaveParam questParam)
	{

		// nIdx++ reads the current line and then advances, so each statement consumes exactly one
		// line in write order.
		questParam.clearFlag = int.Parse(strArray[nIdx++]);
		questParam.noContinueFlag = int.Parse(strArray[nIdx++]);

		// The cast does not check that the number names a defined enum member.
		questParam.result = (QuestConstants.eKindQuestResult)(int.Parse(strArray[nIdx++]));

		questParam.task = (QuestConstants.eKindQuestTask)(int.Parse(strArray[nIdx++]));

		questParam.battleTask = (QuestConstants.eKindQuestBattleTask)(int.Parse(strArray[nIdx++]));

		questParam.frame = float.Parse(strArray[nIdx++]);
		questParam.princessFrame = float.Parse(strArray[nIdx++]);
		questParam.enemyFrame = float.Parse(strArray[nIdx++]);

		questParam.score = float.Parse(strArray[nIdx++]);
		questParam.unknown_score = float.Parse(strArray[nIdx++]);
		questParam.rare_score = float.Parse(strArray[nIdx++]);
		questParam.normalscore = float.Parse(strArray[nIdx++]);
		questParam.damageCnt = int.Parse(strArray[nIdx++]);
		questParam.bossWeakHitCnt = int.Parse(strArray[nIdx++]);
		questParam.weakEnemyWeakHitCnt = int.Parse(strArray[nIdx++]);

		questParam.coin = int.Parse(strArray[nIdx++]);
		questParam.materials = int.Parse(strArray[nIdx++]);

		questParam.totalDanganFireCnt = int.Parse(strArray[nIdx++]);

		questParam.totalDangaFireCntLeader = int.Parse(strArray[nIdx++]);
		questParam.totalDangaFireCntCore1 = int.Parse(strArray[nIdx++]);
		questParam.totalDangaFireCntCore2 = int.Parse(strArray[nIdx++]);

		questParam.combo = int.Parse(strArray[nIdx++]);
		questParam.comboMax = int.Parse(strArray[nIdx++]);

		questParam.speed = (QuestConstants.eKindSpeed)(int.Parse(strArray[nIdx++]));
		questParam.auto = bool.Parse(strArray[nIdx++]);
		questParam.handCd = int.Parse(strArray[nIdx++]);
		questParam.totalEnemy = int.Parse(strArray[nIdx++]);

		//クエストスコア用情報読み込み
		questParam.deckNo = int.Parse(strArray[nIdx++]);
		questParam.continueCnt = int.Parse(strArray[nIdx++]);
		questParam.princessSkillCnt = int.Parse(strArray[nIdx++]);
		questParam.leaderSkillCnt = int.Parse(strArray[nIdx++]);
		questParam.deathCnt = int.Parse(strArray[nIdx++]);
		questParam.shotCnt = int.Parse(strArray[nIdx++]);

		//ログ用キル情報
		questParam.keyEnemyCnt = int.Parse(strArray[nIdx++]);
		questParam.keyEnemyTimeCnt = float.Parse(strArray[nIdx++]);

		//ボス戦フラグ
		questParam.bossFlag = bool.Parse(strArray[nIdx++]);

		//レアボス戦フラグ
		questParam.rarebossFlag = bool.Parse(strArray[nIdx++]);

		//レアボスのタイトル
		questParam.rareBossTitle = strArray[nIdx++];

		//レアボスのメッセージ
		questParam.rareBossMessage = strArray[nIdx++];

		//全滅リザルトか
		questParam.allKillFlag = bool.Parse(strArray[nIdx++]);

		//レアボス確認ページ表示中か
		questParam.isRareBossConfirm = bool.Parse(strArray[nIdx++]);

		//プレイヤー経験値,ユニット経験値
		questParam.userExp = int.Parse(strArray[nIdx++]);
		questParam.unitExp = int.Parse(strArray[nIdx++]);

		//宝箱取得情報
		questParam.tresureKindCnt = int.Parse(strArray[nIdx++]);
		// A new list replaces any list already held by questParam, so the loaded entries are never
		// appended to old ones.
		questParam.m_treasureBoxInfo = new List<TreasureBoxInfo>();
		for (int i = 0; i < questParam.tresureKindCnt; ++i)
		{
			TreasureBoxInfo treasureBoxInfo = new TreasureBoxInfo();
			treasureBoxInfo.id = int.Parse(strArray[nIdx++]);
			treasureBoxInfo.cd = int.Parse(strArray[nIdx++]);
			questParam.m_treasureBoxInfo.Add(treasureBoxInfo);
		}

		// This count is followed by that many key/value line pairs, written from
		// defeat_enemy_data.
		int count = int.Parse(strArray[nIdx++]);

		questParam.defeatEnemyData = new Dictionary<int, int>();
		for (int i = 0; i < count; i++)
		{
			int key = int.Parse(strArray[nIdx++]);
			int val = int.Parse(strArray[nIdx++]);
			// Add throws ArgumentException on a repeated key. Text written from a dictionary holds
			// each key only once.
			questParam.defeatEnemyData.Add(key, val);
		}
	}

	// ---- 宝箱情報 ----
	public struct TreasureBoxInfo
	{
		/// <summary>
		/// Fields are saved and loaded by name, so their order here does not affect the text
		/// layout.
		/// </summary>
		public int cd;
		public int id;
	}

	//チュートリアルページ
	public enum eTutorialIndex : int
    {
        /// <summary>
        /// Values are implicit and run from 0 (BattleTutorial01) to 22 (TutorialPopup4), taken from
        /// position and not from the digits in the names. Inserting or reordering a member
        /// renumbers everything after it.
        /// </summary>
        BattleTutorial01,           // チュートリアル(ブザーストイック)1
        BattleTutorial02,           // チュートリアル(ブザーストイック)2
        TutorialPopup1,             // チュートリアルの流れ
        BattleTutorial04,           // チュートリアル(タスク表示)01
        BattleTutorial05,           // チュートリアル(タスク表示)02
        BattleTutorial06,           // チュートリアル(タスク表示)03
        BattleTutorial08,           // チュートリアル(タスク表示)04
        TutorialPopup2,             // 船の色反映ポップアップ
        BattleTutorial11,           // 船の色確認
        BattleTutorial12,           // 艦船ジェムの説明
        BattleTutorial13,           // 艦船ジェム装備
        TutorialPopup3,             // 艦船ジェム説明
        BattleTutorial16,           // 魚雷の説明
        BattleTutorial18,           // 魚雷装備
        BattleTutorial20,           // 魚雷1撃目
        BattleTutorial21,           // 魚雷2撃目
        BattleTutorial23,           // 魚雷3撃目
        BattleTutorial24,           // 魚雷4撃目
        BattleTutorial25,           // 魚雷5撃目
        BattleTutorial26,           // 魚雷6撃目
        BattleTutorial28,           // 魚雷7撃目
        BattleTutorial30,           // 魚雷8撃目
        TutorialPopup4              // ラッキーダイスの説明
    }

    /// <summary>
    /// Implicit values: Fang is 0 and Wyvern is 1.
    /// </summary>
    public enum raidAppearEffect : int
    {
        Fang,
        Wyvern,
    }

}
