/*
 * Loads the achievement master from a JSON array and answers queries on it. onParse deserializes
 * the text with MiniJSON, builds one AchievementData from each row's dictionary and registers it
 * in the inherited m_Dic under its mst_id as a string. makeFullPath resolves a master file name
 * against OokamiPathMaker's master data path. ToArrayShowOn filters the inherited ToArray result
 * down to entries whose show_flag is set.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

/** --------------------------------------------------------------------
 * @file MasterAchievement.cs
 * @brief 実績マスタ情報管理クラスの定義
 * -------------------------------------------------------------------- */
public class MasterAchievement : MasterBase<MasterAchievement , MasterAchievement.AchievementData > {
    public MasterAchievement() {}

    /**
    *  実績マスタ情報用データ
    * jsonからの生成
    */
    public class AchievementData : BaseItem{
        /**
        * @brief コンストラクタ
        */      
        public AchievementData( Dictionary<string, object> dic )
        {
            // 実績ID
            mst_id = DataGetter.GetDictDataIntZ( dic, "mst_achievement_id" );
            // 名前
            name = DataGetter.GetDictData<string>( dic, "achievement_name" , false );

            // 説明
            description = DataGetter.GetDictData<string>( dic, "unlock_desc", false );

            // レアリティ
            rarity = DataGetter.GetDictDataIntZ( dic, "achievement_rarerity" );

            // 表示優先度
            sort_no = DataGetter.GetDictDataIntZ( dic, "achievement_sort_no" );
            // タイプ
            achievement_type_cd = DataGetter.GetDictDataIntZ( dic, "achievement_type_cd" );

            // 解除条件パラメータ
            unlock_condition_id = DataGetter.GetDictDataIntZ( dic, "unlock_condition_id" );
            unlock_condition = DataGetter.GetDictDataIntZ( dic, "unlock_condition" );

            // 表示するか
            show_flag = DataGetter.GetDictDataIntZ( dic, "show_flag" ) == 0 ? false : true;
            // del_flag defaults to false and is only read when the row carries the key, so rows
            // without it count as not deleted; any nonzero value means true.
            del_flag = false;
            if ( dic.ContainsKey( "del_flag" ) ) {
                del_flag = DataGetter.GetDictDataIntZ( dic, "del_flag" ) == 0 ? false : true;
            }
        }

        // 削除フラグ
        public bool del_flag { get; private set; }
        // 実績タイプ
        public int achievement_type_cd { get; private set; }
        // 解除条件パラメータ
        public int unlock_condition_id { get; private set; }
        public int unlock_condition{get; private set;}
    }

	/**
	* @override
	* @brief マスタデータのファイルフルパスを返す(一部オーバーライド)
	*/
	protected override string makeFullPath( string fileName ) {
		// Plain string concatenation, so any directory separator has to come from the returned
		// path.
		return OokamiPathMaker.GetMasterDataPath() + fileName;
	}

    /**
    *  json からのパース処理
    */      
    protected override bool onParse( string json )
    {
        // 汎用リストで取得
        List<System.Object> masters = Json.Deserialize( json ) as List<System.Object>;

        for ( int j = 0; j < masters.Count; j++ )
        {
            // dictで取得
            Dictionary<string, System.Object> dic = masters[j] as Dictionary<string, System.Object>;
            AchievementData data = new AchievementData( dic );

            // The key is the id's decimal text, so an achievement with id 12 is stored and looked
            // up under "12".
            m_Dic.Add( data.mst_id.ToString(), data);
        }

        return true;
    }

    /**
    * @brief 表示するもののみ配列で取得
    */      
    static public AchievementData[] ToArrayShowOn()
    {
        // The filter keeps the order ToArray returns, so visible entries keep their relative
        // positions.
        AchievementData[] datas = ToArray();
        List<AchievementData> retDatas = new List<AchievementData>();

        for (int i = 0; i < datas.Length; i++)
        {
            AchievementData data = datas[i];

            if (data.show_flag)
            {
                retDatas.Add(data);
            }
        }
        return retDatas.ToArray();
    }
}
