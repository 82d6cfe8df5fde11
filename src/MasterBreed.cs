/*
 * Holds a fixed in-memory table of seven breeds, each pairing a breed code with a level for each
 * of four food types: cafe, factory, farm and farm god. The table is built lazily: Get and
 * GetCount call CreateStandAlone the first time the static dictionary is null, so callers need no
 * setup step. Each entry's constructor derives a favourite list from its levels. Display names are
 * fetched through TextGetter on every read and are not stored.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 獣のマスタデータクラス。
/// </summary>
public class MasterBreed
{
    // アクセス用ディクショナリ
    private static Dictionary<string, MasterBreedData> m_Dic;

    /// <summary>
    /// スタンドアローンでデータを生成する
    /// </summary>
    public static void CreateStandAlone()
    {
        // This guard makes repeated calls harmless; without it a second Add of key "1" would
        // throw, because Dictionary.Add rejects duplicate keys.
        if (m_Dic == null){
            // 手動で生成
            m_Dic = new Dictionary<string, MasterBreedData>();
            // Each key is the breed code as a string, matching the first argument. The other four
            // numbers are the cafe, factory, farm and farm-god levels in that order; for example,
            // breed 2 gets cafe 3, factory 3, farm 1 and farm god 1.
            m_Dic.Add ("1", GenerateData(1,1,3,3,1));
            m_Dic.Add ("2", GenerateData(2,3,3,1,1));
            m_Dic.Add ("3", GenerateData(3,3,3,1,1));
            m_Dic.Add ("4", GenerateData(4,1,4,3,1));
            m_Dic.Add ("5", GenerateData(5,4,1,3,1));
            m_Dic.Add ("6", GenerateData(6,3,1,4,1));
            m_Dic.Add ("7", GenerateData(7,4,4,4,1));
        }
    }

    /// <summary>
    /// データを取得
    /// </summary>
    /// <returns>The data.</returns>
    /// <param name="id">Identifier.</param>
    public static MasterBreedData Get (string id)
    {
        if(m_Dic == null){
            // 未生成なら生成する
            CreateStandAlone();
        }
        // An unknown id returns null instead of throwing, so callers must check for null.
        if(! m_Dic.ContainsKey(id)){
            return null;
        }
        return m_Dic[ id ];
    }
    
    /// <summary>
    /// 数を取得
    /// </summary>
    /// <returns>The count.</returns>
    public static int GetCount ()
    {
        if(m_Dic == null){
            CreateStandAlone();
        }
        return m_Dic.Count;
    }
    
    /// <summary>
    /// 管理データの作成
    /// </summary>
    private static MasterBreedData GenerateData(int id,int cafe,int factory,int farm,int farmGod){
        return new MasterBreedData(id, cafe, factory, farm, farmGod);
    }
    
    public class MasterBreedData
    {
        public int breed_cd;

        /// <summary>
        /// Holds the level for each food type; the constructor always fills all four types.
        /// </summary>
        public Dictionary<UserFoodData.eFoodType,int> m_likeReration;
        public List<UserFoodData.eFoodType> favoriteList = new List<UserFoodData.eFoodType>();
        /**
		 * コンストラクタ。
		 */
        public MasterBreedData(int id,int cafe,int factory,int farm,int farmGod)
        {
            breed_cd = id;
            m_likeReration = new Dictionary<UserFoodData.eFoodType, int>();
            m_likeReration.Add(UserFoodData.eFoodType.Cafe  ,cafe);
            m_likeReration.Add(UserFoodData.eFoodType.Factory,factory);
            m_likeReration.Add(UserFoodData.eFoodType.Farm   , farm);
            m_likeReration.Add(UserFoodData.eFoodType.FarmGod, farmGod);

            // A food type becomes a favourite only when its level is exactly 1. The checks run in
            // cafe, factory, farm, farm-god order, so breed 1 (1,3,3,1) ends with favoriteList
            // [Cafe, FarmGod].
            if(cafe == 1){
                favoriteList.Add(UserFoodData.eFoodType.Cafe);
            }
            if(factory == 1){
                favoriteList.Add(UserFoodData.eFoodType.Factory);
            }
            if(farm == 1){
                favoriteList.Add(UserFoodData.eFoodType.Farm);
            }
            if(farmGod == 1){
                favoriteList.Add(UserFoodData.eFoodType.FarmGod);
            }
        }

        /// <summary>
        /// 名前
        /// </summary>
        /// <value>The name.</value>
        public string breed_name
        {
            get
            {
                // The key is built from the code on each access; for example, breed 3 reads
                // BreedName_3.
                return TextGetter.Get("BreedName_" + breed_cd);
            }
        }
        /// <summary>
        /// 名前のハーフ変換
        /// </summary>
        /// <value>The half-width name.</value>
        public string breed_name_halfwidth
        {
            get
            {
                return TextGetter.Get("BreedNameHalfWidth_" + breed_cd);
            }
        }
    
        /// <summary>
        /// 文字列配列を整数型配列に変換する。
        /// </summary>    
        private List<int> ConvertIntegerList(List<object> resList)
        {
            List<int> ret = new List<int>();
            // int.Parse throws on any element whose text is not an integer.
            for(int i=0; i<resList.Count; ++i){
                ret.Add( int.Parse((resList[i].ToString())) );
            }
            return ret;
        }

        public int GetCode(UserFoodData.eFoodType type){
            int code;
            // A type missing from the table falls back to 3. The constructor always adds the four
            // built types, so this fallback is reached only for a type outside those four.
            if(!m_likeReration.TryGetValue(type,out code)){
                return 3;
            }

            return code;
        }
    }
}
