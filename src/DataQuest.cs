/*
 * Holds one quest's identity, display text, asset names and raid boss data, filled from one of
 * three sources: quest master records (SetQuestData), raid values passed to the constructor
 * (SetRaidQuestData), or a save record (SetSaveData). Raid asset names arrive in their own fields
 * and reach the common stage, object and background names only through SetRaidQuestData; the
 * getters and WriteSaveData read only the common names. WriteSaveData and the static LoadSaveData
 * share one line-per-value layout, so their order must stay identical. LoadSaveData fills a
 * QuestSaveParam, from which SetSaveData copies the display fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class DataQuest {
	private int m_MstQuestId;       // QuestTableに登録されているId
	private int m_LineSpan;
	private int m_DisplayCnt;
	private string m_QuestName;
	private string m_StageAssetName;// stageName + stageNo
	private string m_ObjAssetName;  // Obj
	private string m_BgAssetName;   // BG
	private bool m_IsEpilogue;      // エピローグ
	private int m_EpilogueId;

	/// <summary>
	/// Set to 1 on the tutorial and raid paths; otherwise it is the world_cd of the quest's world
	/// master row.
	/// </summary>
	private int m_WorldCd;

	/// <summary>
	/// Any non-zero value makes IsRaidBossBattle true, which in turn makes WorldId return 0.
	/// </summary>
	private int							m_mst_raid_group_id;
	private List<int>					m_strong_mst_ability_id;
	private long						m_trn_raid_boss_id;
	private string						m_stage_asset_name;
	private string						m_object_asset_name;
	private string						m_bg_asset_name;
	private int							m_raid_lv = 1;

	public DataQuest(
						int mstId,
						int span,
						int epilogue,
						int display,
						int						mst_raid_group_id,
						List<int>				strong_mst_ability_id,
						long					trn_raid_boss_id,
						string					stage_asset_name = "",
						string					object_asset_name = "",
						string					bg_asset_name = "",
						int						raid_lv = 1
					)
	{
		m_MstQuestId		= mstId;
		m_LineSpan			= span;
		m_DisplayCnt		= display;
		m_EpilogueId		= epilogue;

		m_mst_raid_group_id				= mst_raid_group_id;
		m_strong_mst_ability_id			= strong_mst_ability_id;
		// A null list is replaced by an empty one so WriteSaveData can always write its Count and
		// loop over it.
		if( m_strong_mst_ability_id == null ) {
			m_strong_mst_ability_id = new List<int>();
		}
		m_trn_raid_boss_id				= trn_raid_boss_id;
		m_stage_asset_name				= stage_asset_name;
		m_object_asset_name				= object_asset_name;
		m_bg_asset_name					= bg_asset_name;
		m_raid_lv						= raid_lv;
	}
	/// <summary>
	/// Fixed sample values that overwrite the name and all three asset names.
	/// </summary>
	public void setTestParam()
	{
		m_QuestName = "クエストの名前だよ";
		m_StageAssetName = "1001";
		m_ObjAssetName = "10010";
		m_BgAssetName = "1001";
	}
	/// <summary>
	/// Always sets the sample name, but replaces an asset name only when its argument is non-empty;
	/// otherwise the previous value, null if never set, stays.
	/// </summary>
	public void setTestParam(string stage, string obj, string bg)
	{
		m_QuestName = "クエストの名前だよ";
		if (!string.IsNullOrEmpty(stage)) {
			m_StageAssetName = stage;
		}
		if (!string.IsNullOrEmpty(obj)) {
			m_ObjAssetName = obj;
		}
		if (!string.IsNullOrEmpty(bg)) {
			m_BgAssetName = bg;
		}
	}

	
	/// <summary>
	/// Api情報の登録
	/// </summary>
	/// <param name="questData">クエスト情報</param>
	public void SetQuestData(MasterQuest.MasterQuestData questData, MasterQuestClass.MasterQuestClassData questClassData)
	{
		m_QuestName = questClassData.quest_name;
		m_StageAssetName = questClassData.stage_asset;
		m_ObjAssetName	= questClassData.object_asset;
		m_BgAssetName = questClassData.background_asset;
		// The epilogue flag comes from QuestMain's API data, not from either master record passed
		// in.
		m_IsEpilogue = SingletonMonoBehaviour<QuestMain>.Instance.ApiData.IsEpilogue;

		if (!SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial) {
			// マスタからワールドのIDを取得
			List<MasterWorld.MasterWorldData> worldList = new List<MasterWorld.MasterWorldData>(MasterBase<MasterWorld, MasterWorld.MasterWorldData>.ToArray());
			// Keeps the first world master row whose mst_world_id equals the quest's; e.g. a quest
			// with world id 3 takes the world_cd of the row with mst_world_id 3.
			MasterWorld.MasterWorldData worldData = worldList.Find(d => d.mst_world_id == questData.mst_world_id);
			m_WorldCd = worldData.world_cd;
		} else {
			m_WorldCd = 1;
		}
	}

	public void SetRaidQuestData() {
		// The name is set by a coroutine run on OokamiManager, since this class is not a
		// MonoBehaviour. If the boss already exists, the coroutine finishes inside StartCoroutine
		// before the copies below; otherwise QuestName keeps its old value until a later frame.
		SingletonMonoBehaviour<OokamiManager>.Instance.StartCoroutine ( SetRaidQuestNameCoroutine () );

		m_StageAssetName				= m_stage_asset_name;
		m_ObjAssetName					= m_object_asset_name;
		m_BgAssetName					= m_bg_asset_name;
		m_IsEpilogue					= false;
		m_WorldCd						= 1;
	}

	private IEnumerator SetRaidQuestNameCoroutine() {
		// Polls once per frame until the enemy manager has a boss, because the name comes from
		// that boss's enemy master record.
		while( SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy == null ) {
			yield return null;
		}
		MasterEnemy.MasterEnemyData master = MasterBase<MasterEnemy, MasterEnemy.MasterEnemyData>.Get( SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.EnemyData.Data.UnitId.ToString() );
		// E.g. an enemy_name of "X" with m_raid_lv 3 gives "X Lv.3".
		m_QuestName = master.enemy_name + " Lv." + m_raid_lv;
	}
	
	
	/// <summary>
	/// セーブデータからの登録
	/// </summary>
	/// <param name="info">リソース参照用セーブパラメータ</param>
	public void SetSaveData(QuestSave.QuestSaveParam info)
	{
		// Copies only the display fields, epilogue flag and world code; the ids, spans and raid
		// values in the save param are not applied here.
		m_QuestName = info.name;
		m_StageAssetName = info.stageName;
		m_ObjAssetName	= info.stageObjName;
		m_BgAssetName = info.stageBgName;
		m_IsEpilogue = info.isEpilogue;
		m_WorldCd = info.worldCd;
	}
	#region Get/Set
	public int MstQuestId {
		get {
			return m_MstQuestId;
		}
		set {
			m_MstQuestId = value;
		}
	}
	public int LineSpan {
		get {
			return m_LineSpan;
		}
		set {
			m_LineSpan = value;
		}
	}
	public int DisplayCnt {
		get {
			return m_DisplayCnt;
		}
		set {
			m_DisplayCnt = value;
		}
	}
	public string QuestName {
		get {
			return m_QuestName;
		}
		set {
			m_QuestName = value;
		}
	}
	public string StageAssetName {
		get {
			return m_StageAssetName;
		}
		set {
			m_StageAssetName = value;
		}
	}
	public string ObjAssetName {
		get {
			return m_ObjAssetName;
		}
		set {
			m_ObjAssetName = value;
		}
	}
	public string BgAssetName {
		get {
			return m_BgAssetName;
		}
		set {
			m_BgAssetName = value;
		}
	}
	public bool IsEpilogue {
		get {
			return m_IsEpilogue;
		}
		set {
			m_IsEpilogue = value;
		}
	}
	public int EpilogueId {
		get {
			return m_EpilogueId;
		}
		set {
			m_EpilogueId = value;
		}
	}
	public int WorldCd {
		get {
			return m_WorldCd;
		}
		set {
			m_WorldCd = value;
		}
	}

	#region WorldId
	/// <summary>
	/// Raid battles report 0 without a master lookup; other quests read mst_world_id from the quest
	/// master keyed by the id's decimal string.
	/// </summary>
	public int WorldId
	{
		get
		{
			if (IsRaidBossBattle ())
			{
				return 0;
			}

			MasterQuest.MasterQuestData quest = MasterBase<MasterQuest, MasterQuest.MasterQuestData>.Get(this.MstQuestId.ToString());
			return quest.mst_world_id;
		}
	}
	#endregion

	public int mst_raid_group_id {
		get {
			return m_mst_raid_group_id;
		}
		set {
			m_mst_raid_group_id = value;
		}
	}

	public List<int> strong_mst_ability_id {
		get {
			return m_strong_mst_ability_id;
		}
		set {
			m_strong_mst_ability_id = value;
		}
	}

	public long trn_raid_boss_id {
		get {
			return m_trn_raid_boss_id;
		}
		set {
			m_trn_raid_boss_id = value;
		}
	}
	
	public string stage_asset_name {
		get {
			return m_stage_asset_name;
		}
		set {
			m_stage_asset_name = value;
		}
	}

	public string object_asset_name {
		get {
			return m_object_asset_name;
		}
		set {
			m_object_asset_name = value;
		}
	}

	public string bg_asset_name {
		get {
			return m_bg_asset_name;
		}
		set {
			m_bg_asset_name = value;
		}
	}
	#endregion

	public bool IsRaidBossBattle() {
		return ( mst_raid_group_id != 0 );
	}


	/// <summary>
	/// Writes one value per line in a fixed order: 11 scalar lines, the ability count, one line per
	/// ability id, then the raid boss id, so 13 + n lines in all. The bool is written through
	/// ToString as "True" or "False", which bool.Parse reads back.
	/// </summary>
	public void WriteSaveData(ref FileIO.IFileWriter writer) {
		writer.Write( MstQuestId + Environment.NewLine);
		writer.Write( WorldCd + Environment.NewLine);
		writer.Write( StageAssetName+Environment.NewLine);
		writer.Write( ObjAssetName+Environment.NewLine);
		writer.Write( BgAssetName+Environment.NewLine);
		writer.Write( QuestName +Environment.NewLine);
		writer.Write( LineSpan +Environment.NewLine);
		writer.Write( DisplayCnt +Environment.NewLine);
		writer.Write( IsEpilogue + Environment.NewLine);
		writer.Write( EpilogueId + Environment.NewLine);
		writer.Write( mst_raid_group_id + Environment.NewLine);
		writer.Write( strong_mst_ability_id.Count + Environment.NewLine);
		for( int i=0; i<strong_mst_ability_id.Count; i++) {
			writer.Write( strong_mst_ability_id[i] + Environment.NewLine);
		}
		writer.Write( trn_raid_boss_id + Environment.NewLine);
	}

	/// <summary>
	/// Reads the layout WriteSaveData produces, starting at nIdx, and leaves nIdx just past the
	/// record, so several records can be read in sequence. E.g. abilities {4, 9} are stored as the
	/// lines "2", "4", "9", and a record starting at nIdx 0 ends with nIdx 15.
	/// </summary>
	public static void LoadSaveData(string[] strArray, ref int nIdx, ref QuestSave.QuestSaveParam questParam)
	{
		questParam.id = int.Parse(strArray[nIdx++]);
		questParam.worldCd = int.Parse(strArray[nIdx++]);
		questParam.stageName = strArray[nIdx++];
		questParam.stageObjName = strArray[nIdx++];
		questParam.stageBgName = strArray[nIdx++];
		questParam.name = strArray[nIdx++];
		questParam.lineSpan = int.Parse(strArray[nIdx++]);
		questParam.displayCnt = int.Parse(strArray[nIdx++]);
		questParam.isEpilogue = bool.Parse(strArray[nIdx++]);
		questParam.epilogueId = int.Parse(strArray[nIdx++]);

		questParam.mst_raid_group_id = int.Parse(strArray[nIdx++]);
		// This count tells how many of the following lines are ability ids; if it disagrees with
		// what was written, every later field is read from the wrong line.
		var strong_mst_ability_id_count = int.Parse(strArray[nIdx++]);
		List<int> val_strong_mst_ability_id = new List<int>();
		for( int i=0; i<strong_mst_ability_id_count; i++) {
			val_strong_mst_ability_id.Add(int.Parse(strArray[nIdx++]));
		}
		questParam.strong_mst_ability_id = val_strong_mst_ability_id;
		questParam.trn_raid_boss_id = long.Parse(strArray[nIdx++]);
	}
}
