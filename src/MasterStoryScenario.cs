/*
 * Loads story scenario lines from story_<id> master JSON files and groups them by scenario.
 * onParse builds a MasterStoryScenarioData from each JSON object. AddData then appends that row to
 * a list in m_Dic under its scenario_id string, keeping file order within each scenario.
 * ReleaseAndCreate replaces the loaded data with one scenario file, and only when that file
 * exists. The static helpers list story files on disk and turn their paths back into id strings.
 */
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// ストーリーシナリオ用のマスターデータクラス
/// </summary>
public class MasterStoryScenario : MasterBase<MasterStoryScenario, List<MasterStoryScenario.MasterStoryScenarioData>>
{
	//! @{
	#region マスターデータ読み込み用メソッド

	/// <summary>
	/// フルパス作成メソッド
	/// </summary>
	/// <param name="fileName"></param>
	/// <returns></returns>
	protected override string makeFullPath(string fileName)
	{
		return OokamiPathMaker.GetMasterDataPath() + fileName;
	}

	/// <summary>
	/// データのパース
	/// </summary>
	/// <param name="json"></param>
	/// <returns></returns>
	protected override bool onParse(string json)
	{
        // The JSON must be a flat array of objects; if the top level is not an array, jsonData is
        // null and reading Count throws.
        List<object> jsonData = MiniJSON.Json.Deserialize(json) as List<object>;

		for (int i = 0; i < jsonData.Count; i++)
		{
			// An element that is not an object becomes null here and is still passed on to the
			// data constructor.
			Dictionary<string, object> dicData = jsonData[i] as Dictionary<string, object>;
			MasterStoryScenarioData data = new MasterStoryScenarioData(dicData);
			this.AddData(data);
		}
		return true;
	}

	public static bool ReleaseAndCreate(int scenario_id) {
		// The file name is built as story_ plus the id, so scenario_id 12 checks and loads
		// "story_12". When the file is absent, the method returns false and the currently loaded
		// data is left untouched.
		if (FileIO.IsFileExists(OokamiPathMaker.GetMasterDataPath() + "story_"+scenario_id )) {
			Release();
			Create("story_"+scenario_id, false);
			return (true);
		}
		return (false);
	}

	private void AddData(MasterStoryScenarioData mss) {
		List<MasterStoryScenarioData> list;
		// Rows with the same scenario_id share one list, and the first row of each id creates it,
		// so a single file may hold several scenarios.
		if (!m_Dic.TryGetValue(mss.scenario_id.ToString(), out list)) {
			list = new List<MasterStoryScenarioData>();
			m_Dic.Add(mss.scenario_id.ToString(), list);
		}
		list.Add(mss);
	}
	#endregion

	#region Static
	public static string[] DownloadedStoryList() {
		// Searches subdirectories too, and returns full paths of files whose names begin with
		// story_.
		return Directory.GetFiles(OokamiPathMaker.GetMasterDataPath(), "story_*", SearchOption.AllDirectories);
	}

	public static string ConvertDataPathToId(string path) {
		// Strips the master path plus "story_", so "<master path>story_12" gives "12". The input
		// must start with exactly that prefix, and a shorter path throws
		// ArgumentOutOfRangeException.
		return path.Substring((OokamiPathMaker.GetMasterDataPath() + "story_").Length);
	}
	#endregion

	public class MasterStoryScenarioData
	{
		public MasterStoryScenarioData(Dictionary<string, object> dic)
		{
			scenario_id	= DataGetter.GetDictData<int>(dic,		"scenario_id",		false);
			message_id	= DataGetter.GetDictData<int>(dic,		"message_id",		false);
			message			= DataGetter.GetDictData<string>(dic,	"message",			false);
			// Converts the two-character sequence backslash-n stored in the data into a real line
			// break.
			if(message.Contains("\\n")) {
				message = message.Replace("\\n", "\n");
			}
			message_size	= DataGetter.GetDictData<int>(dic,		"message_size",		false);
            chara_name		= DataGetter.GetDictData<string>(dic,	"chara_name",		false);
            chara_pos		= DataGetter.GetDictData<int>(dic,		"chara_pos",		false);
            // Columns read with the true flag are the optional ones. right_chara comes from the
            // key right_unit_id, and left_chara and center_chara likewise come from their
            // *_unit_id keys.
            right_chara		= DataGetter.GetDictData<int>(dic,		"right_unit_id",	true);	// ここもオプション化
            right_action	= DataGetter.GetDictData<int>(dic,		"right_action",		true);
			right_reverse	= DataGetter.GetDictData<int>(dic,		"right_reverse",	true);
			left_chara		= DataGetter.GetDictData<int>(dic,		"left_unit_id",		true);	// ここもオプション化
			left_action		= DataGetter.GetDictData<int>(dic,		"left_action",		true);
			left_reverse	= DataGetter.GetDictData<int>(dic,		"left_reverse",		true);
			center_chara	= DataGetter.GetDictData<int>(dic,		"center_unit_id",		true);// ここもオプション化
			center_action	= DataGetter.GetDictData<int>(dic,		"center_action",	true);
			center_reverse	= DataGetter.GetDictData<int>(dic,		"center_reverse",	true);
			shake_type		= DataGetter.GetDictData<int>(dic,		"shake_type",		true);
			shake_size		= DataGetter.GetDictData<int>(dic,		"shake_size",		true);
			background		= DataGetter.GetDictData<string>(dic,	"background_id",	true);
			extra_param		= DataGetter.GetDictData<int>(dic,		"extra_param",		true);
			story_bgm		= DataGetter.GetDictData<string>(dic,	"story_bgm",		true);
			// voice_name and voice_asset_bundle are set to an empty string when their keys are
			// absent, instead of relying on the getter's result for a missing key.
			voice_name = dic.ContainsKey("voice_name")? DataGetter.GetDictData<string>(dic, "voice_name", true): string.Empty;
			voice_asset_bundle = dic.ContainsKey("voice_asset_bundle")? DataGetter.GetDictData<string>(dic, "voice_asset_bundle", true): string.Empty;
		}


		// マスターデータ
		public int mst_story_id		{	get; private set;	}
		public int scenario_id		{	get; private set;	}
		public int message_id		{	get; private set;	}
		public int message_size		{	get; private set;	}
		public int chara_pos		{	get; private set;	}
		public int right_chara		{	get; private set;	}
		public int right_action		{	get; private set;	}
		public int right_reverse	{	get; private set;	}
		public int left_chara		{	get; private set;	}
		public int left_action		{	get; private set;	}
		public int left_reverse		{	get; private set;	}
		public int center_chara		{	get; private set;	}
		public int center_action	{	get; private set;	}
		public int center_reverse	{	get; private set;	}
		public int shake_type		{	get; private set;	}
		public int shake_size		{	get; private set;	}
		public string background	{	get; private set;	}
		public int extra_param		{	get; private set;	}
		public string message		{	get; private set;	}
		public string chara_name	{	get; private set;	}
		public string story_bgm		{	get; private set;	}
		public string voice_name    {	get; private set;	}
		public string voice_asset_bundle { get; private set; }

		public void GetStoryBgm() 
		{
		}
	}
}
