/*
 * Grid item that shows one reward in a battle's gained-item list. Its InitData can be built from
 * explicit values, from a GuildBattleManager.TreasureData, or from a dictionary with keys such as
 * present_cd and first_flag. Init reads that data to fill the count label, decide whether to show
 * a first-reward effect or a clear-count marker, and load the icon through LoadIcon using the
 * reward code, ID and slot code. GetParameter and GetIndex return whatever the last Init stored.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// バトル画面入手アイテム用グリッドアイテム
/// </summary>
public class SingleBattleGetItemGridItem : BaseGridItem
{

	/// <summary>
	/// Init compares these values with InitData.firstReward: 1 spawns the first-reward effect and 2
	/// shows m_sprClearReward.
	/// </summary>
	public enum eRewardClearIconCd : int
	{
		FIRST = 1,
		CLEAR = 2,
	}

	public class InitData
	{
		public InitData(int getCd, int getId , int getCount, int nFirstRewardCd,int getSlotCd = 0,bool isNewGet = false, int isClearCd=0){
			rewardCd = getCd;
			rewardId = getId;
			rewardCount = getCount;
			firstReward = nFirstRewardCd;
			slotCd = getSlotCd;
			this.isNewGet = isNewGet;
			this.isClearCd = isClearCd;
		}

		public InitData(GuildBattleManager.TreasureData data)
		{
			rewardCd = data.presentCd;
			rewardId = data.presentId;
			rewardCount = data.presentCount;
			slotCd = data.slotCd;
			isNewGet = data.newFlag;
			// The bool maps to 1 (FIRST) or 0, so data built from TreasureData can never show the
			// clear marker.
			firstReward = data.firstGet ? 1 : 0;
			isClearCd = 0;
		}

		public InitData(Dictionary<string,object> dic)
		{
			// Any missing key falls back to 0. This constructor never assigns isClearCd, so it
			// keeps the property default of 0.
			rewardCd = dic.ContainsKey("present_cd") ? DataGetter.GetDictDataIntZ(dic, "present_cd") : 0;
			rewardId = dic.ContainsKey("present_id") ? DataGetter.GetDictDataIntZ(dic, "present_id") : 0;
			rewardCount = dic.ContainsKey("present_count") ? DataGetter.GetDictDataIntZ(dic, "present_count") : 0;
			slotCd = dic.ContainsKey("slot_cd") ? DataGetter.GetDictDataIntZ(dic, "slot_cd") : 0;
			// new_flag counts as new only when its value is exactly 1; a value of 2, for example,
			// gives false.
			isNewGet =   (dic.ContainsKey("new_flag") ? DataGetter.GetDictDataIntZ(dic, "new_flag") == 1 ? 1 : 0 : 0 )!= 0;
			// first_flag is copied as it is, so a value of 2 from this path does show the clear
			// marker.
			firstReward = dic.ContainsKey("first_flag") ? DataGetter.GetDictDataIntZ(dic, "first_flag") : 0;
		}

		public int rewardCd { get; private set; }
		public int rewardId { get; private set; }
		public int slotCd { get; private set; }
		public int rewardCount { get; private set; }
		public int firstReward { get; private set; }
		public bool isNewGet { get; private set; }
		public int isClearCd { get; private set; }
	}


	[SerializeField]
	UISprite				m_sprFirstReward;
	[SerializeField]
	LoadIcon				m_loadIcon;
	[SerializeField]
	UILabel 				m_itemCount;
	[SerializeField]
	GameObject 				m_rootEffect;
	[SerializeField]
	GameObject 				m_objFirstEffect;
	[SerializeField]
	UISprite				m_sprClearReward;	// クリア回数終了のアイコン

	private int m_index;
	private InitData m_param;

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Init (int index , object param,bool reinit = false)
	{
		m_index = index;
		// param must be an InitData; the next line reads m_param without a null check.
		m_param = param as InitData;
		m_itemCount.text = string.Format(TextGetter.Get("Format_NeedCount"), m_param.rewardCount);
		
		m_isNew = m_param.isNewGet;
		// Both markers are hidden first so that a reinitialized item does not keep a marker from
		// its previous data. New items stop here with no marker or effect.
		m_sprFirstReward.gameObject.SetActive(false);
		m_sprClearReward.gameObject.SetActive(false);
		if(!m_param.isNewGet){
			if (m_param.firstReward == (int)eRewardClearIconCd.FIRST)
			{
				//初回報酬
				GameObject effect = Instantiate(m_objFirstEffect) as GameObject;
				if (effect != null)
				{
					effect.transform.AttachParent(m_rootEffect.transform);
				}
				m_sprClearReward.gameObject.SetActive(false);
			}
			else if (m_param.firstReward == (int)eRewardClearIconCd.CLEAR)
			{
				//クリア回数終了
				m_sprClearReward.gameObject.SetActive(true);
			}
			else
			{
				m_sprClearReward.gameObject.SetActive(false);
			}
		}

		// The icon is loaded whatever the flags are.
		SetTexture();
	}

	// 初期化
	public override void InitDefault()
	{
	}

	//タップ時の処理
	public override void OnLongTapItem()
	{
		
	}

	public override void OnTapItem()
	{

	}

	// テクスチャをセット
	private void SetTexture()
	{
		m_loadIcon.SetIconSprite(m_param.rewardCd, m_param.rewardId, m_param.slotCd);
	}



	/// <summary>
	/// データをもらう
	/// </summary>
	public override object GetParameter()
	{
		return m_param;
	}

	/// <summary>
	/// iDを返す
	/// </summary>
	public int GetIndex()
	{
		return m_index;
	}


	/// <summary>
	/// スタート処理
	/// </summary>
	void Start () {
	
	}
}
