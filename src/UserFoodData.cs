using System.Collections.Generic;

public class UserFoodData : Sortable<UserFoodData> {
	/// <summary>
	/// 餌好みの有無
	/// </summary>
	public enum eFoodFavorite {
		Favorite = 1,	//!< 大好
		Like,			//!< 普通
		Normal,			//!< 微妙
		Hate			//!< 大嫌
	}
	/// <summary>
	/// 餌の属性
	/// </summary>
	public enum eFoodType {
		Cafe = 1,	//!< カフェ飯
		Factory,	//!< 工場飯
		Farm,		//!< 農場飯
		FarmGod		//!< 神農
	}


	/// <summary>
	/// コンストラクタ
	/// </summary>
	public UserFoodData (Dictionary<string, object> dict)
	{
		this.MstFoodId = DataGetter.GetDictData<int>(dict, "mst_enhancement_id" , false);

		// Key is optional. When it is absent, UserFoodId keeps its default 0.
		if (dict.ContainsKey("usr_user_enhancement_id")) {
			this.UserFoodId = DataGetter.GetDictData<int>(dict, "usr_user_enhancement_id" , false);
		}
		this.FoodCount = DataGetter.GetDictData<int>(dict, "user_enhancement_count" , false);
	}
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public UserFoodData () {

	}
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public UserFoodData (bool tutorial_flag) {
		if (tutorial_flag) {
			//チュートリアル用のデータ
			MstFoodId	= 3101;	//カフェメシ
			// 0 matches no owned food; the tutorial food is identified only by its master id.
			UserFoodId	= 0;	//0は存在しないIDであるが、MasterDataから引きたい場合の保険。
			FoodCount	= 1;	//数は1で固定
		}
	}
	/// <summary>
	/// マスターデータID
	/// </summary>
	public int MstFoodId { get; set; }
	/// <summary>
	/// 所有しているドッグフードのID
	/// </summary>
	public int UserFoodId { get; set; }
	/// <summary>
	/// 所有しているドッグフードの数
	/// </summary>
	public int FoodCount { get; set; }

	private MasterFood.MasterFoodData m_MasterData;	//!< マスターデータ
	public MasterFood.MasterFoodData MasterData
	{
		get {
			if (m_MasterData == null) {
				m_MasterData = MasterFood.Get( MstFoodId.ToString() );
			}
			return m_MasterData;
		}
		set {
			m_MasterData = value;
		}
	}

	/// <summary>
	/// 経験値取得
	/// </summary>
	public int GetExpValue (UserUnitListData unit) {

		// ドッグフードの種類別のExp取得
		// 種族別の好み情報取得
		MasterBreed.MasterBreedData breedData = MasterBreed.Get(unit.BreedType.ToString());
		// When the breed has no master entry, the rate falls back to 1, meaning full experience.
		float rate = 0f;
		if(breedData != null)
		{
			// The food's enhancement_cd is cast to eFoodType, whose values start at 1.
			int	foodType = breedData.GetCode((UserFoodData.eFoodType)MasterData.enhancement_cd);
			rate = unit.GetLikeRate( foodType );
		} else {
			rate = 1;
		}

		// Rounds up, e.g. 100 exp at rate 0.55 gives 55 and at 0.555 gives 56. MasterData must
		// resolve, or this line throws.
		return (int)UnityEngine.Mathf.Ceil( MasterData.enhancement_exp*rate );

	}

	/// <summary>
	/// Food adds no tie-breakers of its own; only an earlier result from the caller decides the
	/// order.
	/// </summary>
	public override int Sort(int result, UserFoodData data)
	{
		if (result != 0)
		{
			return result;
		}

		return 0;
	}
}
