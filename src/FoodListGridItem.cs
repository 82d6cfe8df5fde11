/*
 * Shows one food item as a grid cell. Init reads a Hashtable with "param" (the food data), "unit"
 * (the base unit) and an optional "countlabel" flag, loads the icon and sets a face sprite for how
 * much the base unit likes that food. When asked, it also shows a count label, which turns red
 * once the count reaches the player's enhancement maximum. SetEnableIcon greys the cell out and
 * blocks taps, and SetSelectCount shows how many times the item is picked.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class FoodListGridItem : BaseGridItem
{
	/// <summary>アイコン用LoadIcon</summary>
	[SerializeField] private LoadIcon m_LoadIcon;
	/// <summary>コライダー</summary>
	[SerializeField] private BoxCollider m_BoxCollider;
	[SerializeField] private UISprite m_likeIcon;
	[SerializeField] private UILabel m_lblCount;
	[SerializeField] private UILabel m_lblSelectCount;

	private int m_food_id;

	/// <summary>アイコンのスプライト名</summary>
	private string m_spritename;
	/// <summary>
	/// Holds the icon's atlas and sprite from the first Init, so InitDefault can restore that
	/// placeholder look when the cell is reused with no data.
	/// </summary>
	private UIAtlas m_atlas;

	private UserUnitListData m_baseUnit;
	private UserFoodData m_param;
	private int m_selectCount;

	void Awake()
	{
		if(m_lblSelectCount != null)
		{
			// Starts the select count at zero, which hides the label until something is picked.
			SetSelectCount(0);
		}
	}

	void Start()
	{
	}

	protected override void OnUpdate()
	{
	}

	public override void SetEnableIcon(bool flg)
	{
		// A disabled cell is drawn at half grey and its collider is turned off. The count label is
		// only dimmed when the cell holds food data.
		var color = flg ? UnityEngine.Color.white : new UnityEngine.Color(0.5f, 0.5f, 0.5f);
		m_icon.color = color;
		if(m_likeIcon != null) m_likeIcon.color = color;
		SetColliderEnabled(flg);
		if(m_lblCount != null && m_param != null) m_lblCount.alpha = (flg) ? 1f : 0.5f;
	}

	public void SetColliderEnabled(bool isEnabled)
	{
		m_BoxCollider.enabled = isEnabled;
	}

	public void SetBaseUnit()
	{
		// m_param must be set whenever m_baseUnit is set, because the lookup reads m_param's
		// master data. Init only calls this after it has checked m_param.
		if(m_baseUnit != null && m_likeIcon != null)
		{
			MasterBreed.MasterBreedData mbd = MasterBreed.Get(m_baseUnit.MasterData.unit_breed_cd.ToString());
			// The breed's food code comes from the food's enhancement_cd. The like level also
			// depends on the shot type. The sprite name ends with the enum's integer value, so a
			// value of 2 gives the suffix "02".
			var foodId = mbd.GetCode((UserFoodData.eFoodType)m_param.MasterData.enhancement_cd);
			UserUnitListData.eLike retVal = m_baseUnit.GetLikeFood(foodId, m_param.MasterData.shot_type_cd);
			m_likeIcon.spriteName = "unit_other_faceput0" + (int)retVal;
			SetLikeIconEnabled(true);
		}
		else
		{
			SetLikeIconEnabled(false);	
		}
	}
	
	public override void Init(int index, object param, bool reinit = false)
	{
		// The cache is filled only once, while the icon still shows its default sprite.
		if (m_atlas == null)
		{
			m_atlas = m_icon.atlas;
			m_spritename = m_icon.spriteName;		
		}

		var ht = param as System.Collections.Hashtable;
		// These are cleared first, so a reused cell that gets null or bad data does not keep the
		// previous food's id.
		m_param = null;
		m_food_id = 0;
		if(ht == null)
		{
			InitDefault();
			return;
		}
		m_param = ht["param"] as UserFoodData;
		if (m_param == null)
		{
			InitDefault();
			return;
		}
		// A missing "unit" key gives null here, and SetBaseUnit then hides the like icon.
		m_baseUnit = (UserUnitListData)ht["unit"];
		
		if(m_param != null) m_food_id = m_param.MstFoodId;

		m_LoadIcon.SetIconSprite(
			(int)OokamiConst.ePresentCd.Food,
			m_param.MasterData.mst_id
		);
		SetBaseUnit();
		
		// The count label is filled only when the caller passes "countlabel" as true.
		// UpdateCountColor needs m_lblCount to be non-null, and this check ensures that.
		if(m_lblCount != null && ht.ContainsKey("countlabel") && (bool)ht["countlabel"])
		{

			OokamiUtil.SetLabelS(m_lblCount, string.Format(TextGetter.Get("Format_NeedCount"), m_param.FoodCount));

			UpdateCountColor();
		}
	}


	public override void InitDefault()
	{
		if(m_atlas != null)
		{
			m_icon.atlas = m_atlas;
			m_icon.spriteName = m_spritename;
		}
		SetLikeIconEnabled(false);
	}

	public override void OnLongTapItem()
	{
		if(longTapFunc != null)
		{
			OokamiSoundManager.PlaySeTap();
			longTapFunc(this);
		}
	}

	public override void OnTapItem()
	{
		OokamiSoundManager.PlaySeTap();
		if(tapFunc != null)
		{
			tapFunc(this);
		}
	}

	public override object GetParameter()
	{
		return m_param;
	}

	public int GetFoodId()
	{
		return m_food_id;
	}
	
	private void SetLikeIconEnabled(bool isEnabled)
	{
		if(m_likeIcon != null)
		{
			m_likeIcon.gameObject.SetActive(isEnabled);
		}
	}

	public override void SetExParameter(int num, object data)
	{
		
	}

	public override LoadIcon GetLoadIcon()
	{
		return m_LoadIcon;
	}
	
	public UILabel GetCountLabel()
	{
		return m_lblCount;
	}

	public void SetSelectCount(int value)
	{
		if(m_lblSelectCount == null) return;
		// A negative value is stored as 0. For example, -3 hides the label and shows "0" as its
		// text.
		m_lblSelectCount.gameObject.SetActive(value > 0 ? true : false);
		m_selectCount = value > 0 ? value : 0;
		m_lblSelectCount.text = m_selectCount.ToString();
	}
	
	public int GetSelectCount()
	{
		return m_selectCount;
	}
	public int GetPreCount()
	{
		return m_selectCount;
	}
	
	public void UpdateCountColor()
	{
		if(m_param == null) return;
		Color color;
		// The colour switches to red once the count is at or above the enhancement max. The
		// label's current alpha is carried over, so dimming from SetEnableIcon is kept.
		if(m_param.FoodCount >= SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetEnhancementMax() )
		{
			color = Color.red;
		}
		else
		{
			color = Color.white;
		}

		color.a = m_lblCount.color.a;
		m_lblCount.color = color;
	}
}
