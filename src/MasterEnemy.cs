/*
 * Loads enemy master records from a JSON file under the master data path, through the generic
 * MasterBase base class. The base class uses makeFullPath to find the file and onParse to turn its
 * text into records, which are stored in the inherited m_Dic under the enemy id as a string. Each
 * JSON object becomes one MasterEnemyData. Its constructor parses the required fields and reads
 * the optional ones only when their keys are present.
 */
using System.Collections.Generic;
using MiniJSON;

// 敵マスタ
public class MasterEnemy : MasterBase<MasterEnemy, MasterEnemy.MasterEnemyData> {

    protected override string makeFullPath(string fileName)
    {
        // The file name is appended with no separator added, so any separator must already be part
        // of the path or the name.
        return OokamiPathMaker.GetMasterDataPath() + fileName;  // フォルダに切替
    }

    protected override bool onParse(string json) {
        // JSONパース。
        List<object> jsonArray = Json.Deserialize( json ) as List<object>;

        for (int index = 0; index < jsonArray.Count; ++index) {
            Dictionary<string, object> dic = jsonArray[index] as Dictionary<string, object>;
            MasterEnemyData data = new MasterEnemyData( dic );
            // Dictionary.Add throws on a repeated mst_enemy_id, so every id in the file must be
            // unique.
            m_Dic.Add( data.mst_enemy_id.ToString(), data );
        }
        return true;
    }

    // 敵マスタデータ定義
    public class MasterEnemyData {
        public int mst_enemy_id;        // 敵ID
        public int enemy_sort_no;		// 敵の順番
        public int enemy_cd;            // 敵の種類
        public int enemy_rarerity;      // 敵のレア度
        public int weapon_cd;           // 攻撃方法
        public int action_pattern_cd;   // 行動パターン
        public int enemy_offset;        // 敵の位置調整
        public int enemy_motion_hit_time; // 敵モーションのヒットタイム
        public int enemy_head_position_y; // 敵の頭の位置
        public string enemy_name;        // 敵の名前
        public string enemy_model_name;  // 敵モデル名
        public string enemy_motion_name; // モーションの名前
        public string initial_position;  // 敵の初期位置
        public int head_id;   // 頭ID
        public int head_size; // 頭の大きさ
        public string head_position; // 頭の表示位置

        public MasterEnemyData( Dictionary<string, object> dic ) {
            // Required numeric fields are read as strings and converted with int.Parse, which
            // throws on text that is not an integer; for example, "12" becomes 12.
            mst_enemy_id = int.Parse( DataGetter.GetDictData<string>( dic, "mst_enemy_id", false ) );
            enemy_sort_no = int.Parse( DataGetter.GetDictData<string>( dic, "enemy_sort_no", false ) );
			enemy_name = DataGetter.GetDictData<string>(dic, "enemy_name", false);
            enemy_cd = int.Parse( DataGetter.GetDictData<string>( dic, "enemy_cd", false ) );
            enemy_rarerity = int.Parse( DataGetter.GetDictData<string>( dic, "enemy_rarerity", false ) );
            enemy_model_name = DataGetter.GetDictData<string>( dic, "enemy_model_name", false );
            enemy_rarerity = int.Parse( DataGetter.GetDictData<string>( dic, "enemy_rarerity", false ) );
            enemy_model_name = DataGetter.GetDictData<string>( dic, "enemy_model_name", false );
            action_pattern_cd = int.Parse( DataGetter.GetDictData<string>( dic, "action_pattern_cd", false ) );
            enemy_offset = int.Parse( DataGetter.GetDictData<string>( dic, "enemy_offset", false ) );
            enemy_motion_hit_time = int.Parse( DataGetter.GetDictData<string>( dic, "enemy_motion_hit_time", false ) );
            enemy_head_position_y = int.Parse( DataGetter.GetDictData<string>( dic, "enemy_head_position_y", false ) );
            weapon_cd = int.Parse( DataGetter.GetDictData<string>( dic, "weapon_cd", false ) );
			enemy_motion_name = DataGetter.GetDictData<string>( dic, "enemy_motion_name", false );
            // キーがなかったらnullになる
            if ( dic.ContainsKey( "initial_position" ) ) {
                initial_position = DataGetter.GetDictData<string>( dic, "initial_position", true );
            }
            if ( dic.ContainsKey( "head_id" ) ) {
                // Unlike the required fields, these integers are requested as int directly instead
                // of being parsed from text.
                head_id = DataGetter.GetDictData<int>( dic, "head_id", false );
            }
            if ( dic.ContainsKey( "head_scale" ) ) {
                // head_size is filled from the JSON key head_scale, not from a key named
                // head_size.
                head_size = DataGetter.GetDictData<int>( dic, "head_scale", false );
            }
            if ( dic.ContainsKey( "head_position" ) ) {
                head_position = DataGetter.GetDictData<string>( dic, "head_position", true );
            }
        }
	}
}
