/*
 * Builds a table of bullet fire types once, in the static constructor; the entry count and all
 * texts come from TextGetter. Each entry stores only its code, and its name and sprite name are
 * looked up again from text keys on every read. Get returns null for an unknown id, and GetDic
 * returns a copy, so callers cannot change the shared table.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 弾の発射タイプのマスタデータクラス。
/// </summary>
public class MasterBulletFireType
{
    // アクセス用ディクショナリ
    private static Dictionary<string, MasterBulletFireTypeData> m_Dic;

    /// <summary>
    /// 静的コンストラクタ。
    /// </summary>
    static MasterBulletFireType()
    {
        m_Dic = new Dictionary<string, MasterBulletFireTypeData>();
        // データを作成
        string countString = TextGetter.Get( "ShotFireType_Count" );
        int count;
        // If the count text is missing or is not an integer, the table falls back to 9 entries.
        if( ! int.TryParse( countString , out count ) ){
            count = 9; // 件数が取得できない場合の既定値
        }

        // Codes run from 1 to count inclusive. A code whose name and sprite name are both empty is
        // skipped, so the keys can have gaps and GetCount can be lower than count.
        for ( int i = 1; i <= count; ++i ) {
            MasterBulletFireTypeData data = new MasterBulletFireTypeData( i );
            if ( string.IsNullOrEmpty(data.name) && string.IsNullOrEmpty(data.spriteName) ) {
                continue;
            }
            m_Dic.Add( i.ToString(), data );
        }
    }

    /// <summary>
    /// データの取得
    /// </summary>
    /// <returns>MasterBulletFireType.MasterBulletFireTypeData.</returns>
    public static MasterBulletFireTypeData Get(string id)
    {
        if(! m_Dic.ContainsKey(id)){return null;}
        return m_Dic[id];
    }

    /// <summary>
    /// ディクショナリを取得
    /// </summary>
    /// <returns>Dictionary<string, MasterBulletFireTypeData></returns>
    public static Dictionary<string, MasterBulletFireTypeData> GetDic()
    {
        // The copy is shallow: adding or removing keys in it leaves m_Dic unchanged, but its
        // entries are the same objects.
        return new Dictionary<string, MasterBulletFireTypeData>(m_Dic);
    }

    /// <summary>
    /// 数を取得
    /// </summary>
    /// <returns>The count.</returns>
    public static int GetCount()
    {
        return m_Dic.Count;
    }

    public class MasterBulletFireTypeData
    {
        /**
         * コンストラクタ。
         */
        public MasterBulletFireTypeData( int cd ) {
            this.cd = cd;
        }

        public int cd { get; private set; } //発射タイプのcd

        /// <summary>
        /// 発射タイプの名前を取得
        /// </summary>
        /// <value>The name.</value>
        public string name {
            get {
                return TextGetter.Get("ShotFireType_" + cd);
            }
        }

        /// <summary>
        /// スプライトの名前を取得
        /// </summary>
        /// <value>The sprite name.</value>
        public string spriteName {
            get {
                // The format text receives the code in its {0} slot; string.Format throws if the
                // format is null or malformed.
                string scriptText = TextGetter.Get( "Format_ShotFireSpriteName" );
                return string.Format( scriptText, cd );
            }
        }
    }
}
