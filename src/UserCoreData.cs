/*
 * Holds one owned core record built from a server dictionary and exposes its stats, flags and
 * skill slot. It can turn the record back into a dictionary with the same keys, apart from the
 * equipped unit id. Setting MstCoreId looks up the master record right away, and MasterData
 * repeats that lookup later if the first one returned null. Icons, textures and skill text come
 * from the master data or MasterCore, keyed by SlotCd and SlotId. Sort ranks cores through a fixed
 * chain of keys.
 */
using System.Collections.Generic;

/// <summary>
/// ユーザーの所有コアデータ
/// </summary>
public class UserCoreData : Sortable<UserCoreData> {

	private int m_usrCoreId;	//!< ユーザーコアID
	private int m_mstCoreId;	//!< コアID
	private int m_coreHp;	//!< コアHP
	private int m_coreAtk;	//!< コア攻撃力
	private int m_coreDef;	//!< コア防御力
	private int m_coreCure;	//!< コア回復力
	private int m_slotCd;	//!< スキル種別
	private int m_slotId;	//!< スキルID
	private int m_favoriteFlag;	//!< お気に入りフラグ（ 0:無効 1:有効 ）
	private int m_equipFlag;	//!< 装備状況
	private int m_equipUnitMstId;	//!< 装備しているユニットId

	private MasterCore.Data m_MasterData;	//!< マスターデータ


	// コンストラクタは隠す
	private UserCoreData() {}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public UserCoreData(Dictionary<string, object> dic)
	{
		UserCoreId = DataGetter.GetDictData<int>(dic, "usr_user_core_id", false);
		// Going through the MstCoreId setter also fills m_MasterData, so the master lookup happens
		// during construction.
		MstCoreId = DataGetter.GetDictData<int>(dic, "mst_core_id", false);
		CoreHp = DataGetter.GetDictData<int>(dic, "core_hp", false);
		CoreAtk = DataGetter.GetDictData<int>(dic, "core_atk", false);
		CoreDef = DataGetter.GetDictData<int>(dic, "core_def", false);
		CoreCure = DataGetter.GetDictData<int>(dic, "core_cure", false);
		SlotCd = DataGetter.GetDictData<int>(dic, "slot_cd", false);
		SlotId = DataGetter.GetDictData<int>(dic, "slot_id", false);
		// The flags are stored in their fields directly because Favorite and Equip are read-only
		// bools. Any nonzero value read here counts as true.
		m_favoriteFlag = DataGetter.GetDictData<int>(dic, "user_core_favorite_flag",false);
		m_equipFlag = DataGetter.GetDictData<int>(dic, "equip_flag",false);
		// EquipUnitMstId is not read from the dictionary. Every instance gets this same value, and
		// the private setter is used nowhere else in the class.
		EquipUnitMstId = 100101;

		// When "get_date" is missing, GotTime gets a fixed timestamp string, so this constructor
		// always assigns it.
		if (dic.ContainsKey("get_date")) {
			GotTime	= DataGetter.GetDictData<string>(dic, "get_date", false);
		}
	 else {
			GotTime	= "1999-12-31 23:59:59";
		}
	}

	/// <summary>
	/// The keys match the ones the constructor reads, so the result can build an equal record. The
	/// one exception is EquipUnitMstId, which is not written.
	/// </summary>
	public Dictionary<string, object> GetDictionaryUserCoreData()
	{
		Dictionary<string, object> ret = new Dictionary<string, object>();

		ret.Add("usr_user_core_id", this.UserCoreId);
		ret.Add("mst_core_id", this.MstCoreId);
		ret.Add("core_hp", this.CoreHp);
		ret.Add("core_atk", this.CoreAtk);
		ret.Add("core_def", this.CoreDef);
		ret.Add("core_cure", this.CoreCure);
		ret.Add("slot_cd", this.SlotCd);
		ret.Add("slot_id", this.SlotId);
		ret.Add("user_core_favorite_flag", this.m_favoriteFlag);
		ret.Add("equip_flag", this.m_equipFlag);
		ret.Add("get_date", this.GotTime);

		return ret;
	}

	/// <summary>
	/// ユーザーコアID
	/// </summary>
	public int UserCoreId
	{
		get { return m_usrCoreId; }
		private set { m_usrCoreId = value; }
	}

	/// <summary>
	/// コアID
	/// </summary>
	public int MstCoreId
	{
		get { return m_mstCoreId; }
		private set {
			m_mstCoreId = value;
			// The master table is keyed by the id as a string, for example 1234 becomes "1234".
			m_MasterData = MasterCore.Get( m_mstCoreId.ToString() );
		}
	}

	/// <summary>
	/// コアHP
	/// </summary>
	public int CoreHp
	{
		get { return m_coreHp; }
		private set { m_coreHp = value; }
	}

	/// <summary>
	/// コア攻撃力
	/// </summary>
	public int CoreAtk
	{
		get { return m_coreAtk; }
		private set { m_coreAtk = value; }
	}

	/// <summary>
	/// コア防御力
	/// </summary>
	public int CoreDef
	{
		get { return m_coreDef; }
		private set { m_coreDef = value; }
	}

	/// <summary>
	/// コア回復力
	/// </summary>
	public int CoreCure
	{
		get { return m_coreCure; }
		private set { m_coreCure = value; }
	}

	/// <summary>
	/// スキル種別
	/// </summary>
	public int SlotCd
	{
		get { return m_slotCd; }
		private set { m_slotCd = value; }
	}

	/// <summary>
	/// スキルID
	/// </summary>
	public int SlotId
	{
		get { return m_slotId; }
		private set { m_slotId = value; }
	}

	/// <summary>
	/// お気に入りフラグ
	/// </summary>
	public bool Favorite
	{
		get { return (m_favoriteFlag != 0) ? true : false; }
	}

	/// <summary>
	/// 装備状況
	/// </summary>
	public bool Equip
	{
		get { return (m_equipFlag != 0) ? true : false; }
	}
	
	/// <summary>
	/// 装備しているユニットId
	/// </summary>
	public int EquipUnitMstId
	{
		get { return m_equipUnitMstId; }
		private set { m_equipUnitMstId = value; }
	}

	/// <summary>
	/// マスターデータ
	/// </summary>
	public MasterCore.Data MasterData
	{
		get {
			// If the setter's lookup returned null, the lookup is retried here. Sort and the
			// texture methods dereference this result without checking it.
			if (m_MasterData == null) {
				m_MasterData = MasterCore.Get( MstCoreId.ToString() );
			}
			return m_MasterData;
		}
	}

	/// <summary>
	/// コアのステータス取得
	/// </summary>
	public int GetStatus (OokamiConst.eStatusType type) {
		
		int status = 0;
		// Any status type other than these four returns 0.
		switch(type) {
			case OokamiConst.eStatusType.Hp:	status = CoreHp;	break;
			case OokamiConst.eStatusType.Atk:	status = CoreAtk;	break;
			case OokamiConst.eStatusType.Def:	status = CoreDef;	break;
			case OokamiConst.eStatusType.Cure:	status = CoreCure;	break;
		}
		return status;
	}

	public void SetFavoriteFlag (int i) {
		// Any nonzero input is stored as 1, so after this call the dictionary output writes only 0
		// or 1.
		if (i == 0) {
			m_favoriteFlag = 0;
		} else {
			m_favoriteFlag = 1;
		}
	}

	/// <summary>
	/// アイコン用テクスチャ名を取得
	/// </summary>
	public string GetIconSpriteName () {
		return MasterData.GetSpriteName( SlotCd );
	}

	/// <summary>
	/// 詳細表示用テクスチャ名を取得
	/// </summary>
	public string GetDetailTextureName () {
		return MasterData.GetTextureName( SlotCd );
	}

	public override int Sort(int result, UserCoreData data)
	{
		// A nonzero result from an earlier comparison is passed through unchanged.
		if (result != 0)
		{
			return result;
		}

		// Each key is data's value minus this one's. For example, this rarity 3 against data
		// rarity 5 gives 2. The first nonzero difference decides the result, in the order rarity,
		// sort_no, SlotCd, SlotId, HP, attack, defence, cure and finally UserCoreId.
		result = data.MasterData.rarity - this.MasterData.rarity;
		if (result != 0)
		{
			return result;
		}

		result = data.MasterData.sort_no - this.MasterData.sort_no;
		if (result != 0)
		{
			return result;
		}

		// The arguments are given as data then this, which keeps the same direction as the other
		// keys.
		result = this.SortSkillType(data.SlotCd, this.SlotCd);
		if (result != 0)
		{
			return result;
		}

		result = data.SlotId - this.SlotId;
		if (result != 0)
		{
			return result;
		}

		result = data.CoreHp - this.CoreHp;
		if (result != 0)
		{
			return result;
		}

		result = data.CoreAtk - this.CoreAtk;
		if (result != 0)
		{
			return result;
		}

		result = data.CoreDef - this.CoreDef;
		if (result != 0)
		{
			return result;
		}

		result = data.CoreCure - this.CoreCure;
		if (result != 0)
		{
			return result;
		}

		result = data.UserCoreId - this.UserCoreId;
		if (result != 0)
		{
			return result;
		}

		// Execution only reaches this line when every key, including UserCoreId, is equal, so the
		// result is 0.
		return result;
	}

	private int SortSkillType(int typeA, int typeB)
	{
		return typeA - typeB;
	}

	public string GetSkillName()
	{
		return MasterCore.GetSkillName(SlotCd, SlotId);
	}

	public string GetSkillDesc()
	{
		// The third argument is always 1 here.
		return MasterCore.GetSkillDesc(SlotCd, SlotId, 1);
	}

	public string GetSkillNeedShotCount()
	{
		return MasterCore.GetSkillNeedShotCount(SlotCd, SlotId);
	}

	public string GetSkillTypeString()
	{
		return MasterCore.GetSkillTypeString(SlotCd);
	}
	public void ChangeSkillIcon(UISprite sprite)
	{
		// The sprite is handed to MasterCore, which chooses its icon from SlotCd alone.
		MasterCore.ChangeSkillIcon(sprite, SlotCd);
	}
}
