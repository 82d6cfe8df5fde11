/*
 * Saves a quest in progress to a text file, one value per line, and reads it back into the public
 * fields of this object. Save runs each game part's WriteSaveData in a fixed order through a
 * writer callback. Load splits the file into lines and passes one shared line index through the
 * static LoadSaveData of each part in that same order, so the two sequences must always match.
 * Walls and dangans are written as a count line followed by that many records, so Load knows how
 * many to read. Callers poll FlagLoadEnd to learn when Load has finished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// クエスト途中のセーブデータ
/// Save writes the running quest to OokamiConst.QUEST_SAVE_FILE_NAME, one value a line, through the
/// WriteSaveData of each part; Load reads it back in the same order through their LoadSaveData.
/// </summary>
[Serializable]
public class QuestSave
{
	/// <summary>ユニット生成用パラメータ</summary>
	public class UnitInitParam
	{
		public UnitData.eKindStanding standing;
		public int unitId;
		public int level;
		public string modelId;
		public int weaponId;
		public int type;
		public int sexCd;
		public int breedCd;
		public int spSkillId;
		public int spSkillLv;
		public int skillId;
		public int skillLv;
		public bool abilityEndFlag;
		public int rangeCd;
		public int atkMaxCnt;
		public int aps;
		public int hpMax;
		public int core1;
		public int core2;
		public int atk;
		public int def;
		public int cure;
		public float skillMax;
		public string animationNo;
		public int abilityRandomNum;
		// 弾丸
		public int danganLong;
		public int bulletCd;
		public float speed;
		public UnitData.eKindStanding homingStanding;
		public int homingNum;
		// 姫
		public int accesaryId;
		// 敵
		public int rare;
		public int moveType;
		public bool flagActive;
		public int myNumber;
		public int hpPecent;
		public int shockCnt;
		public int shockCnt2;
		public string hideObjEffect;
		public bool unknownFlag;
		public bool dummy_flag;
		public int apear_delay;
		public float randomTargetX;
		public int spParam;
		public int addScore;
		public int exp;
		public int treasureCd;
		public int treasureId;
		public int unitExp;
		public int coin;
		public int material;
		public int spCd;
		public float scale;
		public int appearTime;
		public string shock_resist_effect;
		public string weak_shot_fire_cds;
		public string weak_effect;
		public string strong_shot_fire_cds;
		public string strong_effect;
		/// <summary>
		/// Unlike the list fields of the other two classes, this one is not initialised here, so it
		/// stays null until some loader assigns it.
		/// </summary>
		public List<DataEnemy.EnemySkillParams> enemySkills;
		public int enemyAbility;
		public bool flagUsedAbility;
	}

	/// <summary>ユニットの途中状態</summary>
	public class UnitSaveParam
	{
		public int myNumber;
		public UnitBase.e_KindTask task;
		public Vector3 pos;
		public int hpRest;
		public float atkFrameCnt;
		public float skillRest;
		public float skillRest2;
		public float skillRest3;
		public List<int> atkTargets = new List<int>();
		public List<int> areaTargets = new List<int>();
		public bool flagNextMove;
		// 敵
		public bool notKill;
		public bool flagSkillUse;
		public int preExecSkill;
		public float startPosX;
		public float startPosY;
		public UnitBase.e_KindDir dir;
	}

	/// <summary>クエストの途中状態</summary>
	public class QuestSaveParam
	{
		// DataQuest
		public int id;
		public int worldCd;
		public string stageName;
		public string stageObjName;
		public string stageBgName;
		public string name;
		public int lineSpan;
		public int displayCnt;
		public bool isEpilogue;
		public int epilogueId;
		public int mst_raid_group_id;
		public List<int> strong_mst_ability_id = new List<int>();
		public long trn_raid_boss_id;
		// QuestMain
		public int clearFlag;
		public int noContinueFlag;
		public QuestConstants.eKindQuestResult result;
		public QuestConstants.eKindQuestTask task;
		public QuestConstants.eKindQuestBattleTask battleTask;
		public float frame;
		public float princessFrame;
		public float enemyFrame;
		public float score;
		public float unknown_score;
		public float rare_score;
		public float normalscore;
		public int damageCnt;
		public int bossWeakHitCnt;
		public int weakEnemyWeakHitCnt;
		public int coin;
		public int materials;
		public int totalDanganFireCnt;
		public int totalDangaFireCntLeader;
		public int totalDangaFireCntCore1;
		public int totalDangaFireCntCore2;
		public int combo;
		public int comboMax;
		public QuestConstants.eKindSpeed speed;
		public bool auto;
		public int handCd;
		public int totalEnemy;
		public int deckNo;
		public int continueCnt;
		public int princessSkillCnt;
		public int leaderSkillCnt;
		public int deathCnt;
		public int shotCnt;
		public int keyEnemyCnt;
		public float keyEnemyTimeCnt;
		public bool bossFlag;
		public bool rarebossFlag;
		public string rareBossTitle;
		public string rareBossMessage;
		public bool allKillFlag;
		public bool isRareBossConfirm;
		public int userExp;
		public int unitExp;
		public int tresureKindCnt;
		public List<QuestMain.TreasureBoxInfo> m_treasureBoxInfo = new List<QuestMain.TreasureBoxInfo>();
		public Dictionary<int, int> defeatEnemyData = new Dictionary<int, int>();
	}

	/// <summary>
	/// Load replaces QuestParam and the leader params with new instances, so a reference taken
	/// before Load keeps pointing at the old data.
	/// </summary>
	public QuestSaveParam QuestParam = new QuestSaveParam();
	public UnitInitParam PrincessInit = new UnitInitParam();
	public UnitSaveParam PrincessSave = new UnitSaveParam();
	public UnitInitParam LeaderInitParam = new UnitInitParam();
	public UnitSaveParam LeaderSaveParam = new UnitSaveParam();
	/// <summary>
	/// Parallel to WallSaveParam: entry i of one list and entry i of the other describe the same
	/// wall, because Load always adds to both together.
	/// </summary>
	public List<UnitInitParam> WallInitParam = new List<UnitInitParam>();
	public List<UnitSaveParam> WallSaveParam = new List<UnitSaveParam>();
	// 0番は戦馬
	public List<UnitInitParam> DanganInitParam = new List<UnitInitParam>();
	public List<UnitSaveParam> DanganSaveParam = new List<UnitSaveParam>();
	public float QuestTime;
	public float AddContinueTime;
	public int NuboboId;
	/// <summary>
	/// Defaults to unit scale, so before any successful Load the scale is (1, 1, 1).
	/// </summary>
	public Vector3 NuboboScale = Vector3.one;

	/// <summary>Load has finished reading the file (or found none).</summary>
	public bool FlagLoadEnd { get; private set; }

	/// <summary>
	/// セーブ: player, quest, quest data, leader, walls (count first), bullets with the horse at 0
	/// (count first), then the time limit and the nubobo.
	/// </summary>
	public void Save()
	{
		// The path comes from the same Util.MakeDocumentPath call as in Load, so both sides use
		// one file.
		FileManager.Write(Util.MakeDocumentPath(OokamiConst.QUEST_SAVE_FILE_NAME), (FileIO.IFileWriter writer) =>
		{
			QuestMain quest = SingletonMonoBehaviour<QuestMain>.Instance;
			UnitManager units = SingletonMonoBehaviour<UnitManager>.Instance;
			// The order of these writes is the file format; moving, adding or removing a write
			// here needs the matching LoadSaveData call moved, added or removed at the same place
			// in Load.
			SingletonMonoBehaviour<PlayerManager>.Instance.WriteSaveData(ref writer);
			quest.WriteSaveData(ref writer);
			quest.DataQuest.WriteSaveData(ref writer);
			units.Guard.WriteSaveData(ref writer);
			// A count line comes before the records; for example two walls give a line "2" and
			// then two wall records.
			writer.Write(units.Walls.Count + Environment.NewLine);
			foreach (UnitWall wall in units.Walls)
			{
				wall.WriteSaveData(ref writer);
			}
			writer.Write(units.Dangans.Count + Environment.NewLine);
			foreach (UnitDangan dangan in units.Dangans)
			{
				dangan.WriteSaveData(ref writer);
			}
			TimeUpManager time = SingletonMonoBehaviour<TimeUpManager>.Instance;
			// Numbers are written with their default string form and read back with float.Parse
			// and int.Parse, so the round trip relies on both sides running under the same
			// culture.
			writer.Write(time.m_QuestTime + Environment.NewLine);
			writer.Write(time.m_addContinueTime + Environment.NewLine);
			NuboboManager nubobo = SingletonMonoBehaviour<NuboboManager>.Instance;
			writer.Write(nubobo.m_NuboboId + Environment.NewLine);
			// The scale takes three lines in x, y, z order, which Load reads back in that same
			// order.
			writer.Write(nubobo.m_nuboboScale.x + Environment.NewLine);
			writer.Write(nubobo.m_nuboboScale.y + Environment.NewLine);
			writer.Write(nubobo.m_nuboboScale.z + Environment.NewLine);
		});
	}

	/// <summary>
	/// ロード: reads what Save wrote, in the same order. FlagLoadEnd turns true when done.
	/// </summary>
	public void Load()
	{
		// Cleared first so that a caller polling the flag waits for this load and not an earlier
		// one.
		FlagLoadEnd = false;
		string path = Util.MakeDocumentPath(OokamiConst.QUEST_SAVE_FILE_NAME);
		// With no file, nothing is read and every field keeps its previous value; the flag is set
		// at once.
		if (!FileManager.IsFileExists(path))
		{
			FlagLoadEnd = true;
			return;
		}
		FileManager.Read(path, (FileIO.IFileReader reader) =>
		{
			// StringSplitOptions.None keeps empty lines, so line positions stay in step with what
			// Save wrote; the empty element after the final newline is never read.
			string[] lines = reader.ReadToEnd().Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
			// Shared cursor: each reader starts at idx and leaves it on the first line after the
			// data it consumed.
			int idx = 0;
			// Filled locally by three readers and only then assigned, so QuestParam does not
			// change if one of them throws part way.
			QuestSaveParam questParam = new QuestSaveParam();
			SingletonMonoBehaviour<PlayerManager>.Instance.LoadPlayerSaveData(lines, ref idx, ref questParam);
			QuestMain.LoadSaveData(lines, ref idx, ref questParam);
			DataQuest.LoadSaveData(lines, ref idx, ref questParam);
			QuestParam = questParam;

			UnitInitParam leaderInit = new UnitInitParam();
			UnitSaveParam leaderSave = new UnitSaveParam();
			// One call fills both the init and the save parameters of the leader from consecutive
			// lines.
			UnitGuard.LoadSaveData(lines, ref idx, ref leaderInit, ref leaderSave);
			LeaderInitParam = leaderInit;
			LeaderSaveParam = leaderSave;

			// Cleared before reading so that a second Load does not append to the entries from the
			// first.
			WallInitParam.Clear();
			WallSaveParam.Clear();
			// int.Parse throws on a malformed line, and indexing past the last line throws, so a
			// truncated or mismatched file stops the load here.
			int wallCnt = int.Parse(lines[idx++]);
			for (int i = 0; i < wallCnt; i++)
			{
				UnitInitParam init = new UnitInitParam();
				UnitSaveParam save = new UnitSaveParam();
				UnitWall.LoadSaveData(lines, ref idx, ref init, ref save);
				WallInitParam.Add(init);
				WallSaveParam.Add(save);
			}

			DanganInitParam.Clear();
			DanganSaveParam.Clear();
			int danganCnt = int.Parse(lines[idx++]);
			for (int i = 0; i < danganCnt; i++)
			{
				UnitInitParam init = new UnitInitParam();
				UnitSaveParam save = new UnitSaveParam();
				UnitDangan.LoadSaveData(lines, ref idx, ref init, ref save);
				DanganInitParam.Add(init);
				DanganSaveParam.Add(save);
			}

			// The time limit and continue time come right after the last dangan record, as Save
			// wrote them.
			QuestTime = float.Parse(lines[idx++]);
			AddContinueTime = float.Parse(lines[idx++]);
			NuboboId = int.Parse(lines[idx++]);
			float x = float.Parse(lines[idx++]);
			float y = float.Parse(lines[idx++]);
			float z = float.Parse(lines[idx++]);
			NuboboScale = new Vector3(x, y, z);
		}, null, () =>
		{
			// The flag is set only from the last callback given to FileManager.Read, not at the
			// end of the reader lambda above.
			FlagLoadEnd = true;
		});
	}
}
