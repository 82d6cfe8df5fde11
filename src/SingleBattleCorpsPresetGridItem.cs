/*
 * Shows one saved corps preset as a grid list item. ItemUpdate fills the name, HP, attack and
 * defense labels, the unit icon, the grade icon and the title frame from a GuildCorpsData. Preset
 * numbers 0 and 99 get a localized fixed name, their own frame and their own label colors. Each
 * button handler records its action in m_eButtonState before calling tapFunc with this item, so
 * the listener reads GetClickButtonItem to tell the buttons apart. Taps on the hit area go to
 * longTapFunc instead.
 */
using UnityEngine;

public class SingleBattleCorpsPresetGridItem : BaseGridItem
{
	public enum eLabelKind
	{
		CorpsName = 0,
		CorpsHp = 1,
		CorpsAtk = 2,
		CorpsDef = 3,
		Num = 4
	}

	public enum eTapState
	{
		None = 0,
		Detail = 1,
		Regist = 2,
		Change = 3,
		NameChange = 4,
		CommentChange = 5
	}

	private const string CONST_SPRITE_BG_NAME_DEFAULT = "common_flame_presettitle03";

	private const string CONST_SPRITE_BG_NAME_LENDING = "common_flame_presettitle01";

	private const string CONST_SPRITE_BG_NAME_FORMATION = "common_flame_presettitle02";

	private const string CONST_SPRITE_BG_DEFAULT = "common_frame_newlist04";

	private const string CONST_SPRITE_BG_SELECTED = "common_frame_newlist05";

	private const int CONST_PRISET_NO_FORMATION = 0;

	private const int CONST_PRISET_NO_LENDING = 99;

	[SerializeField]
	private UISprite m_sprBG;

	[SerializeField]
	private UISprite m_sprUnitIcon;

	[SerializeField]
	private UISprite m_sprCorpsGrade;

	[SerializeField]
	private UISprite m_sprBgName;

	[SerializeField]
	private TapController m_hitArea;

	[SerializeField]
	private UILabel m_lblSelect;

	/// <summary>
	/// Indexed by the eLabelKind values, so it needs at least Num (4) entries or SetText throws
	/// IndexOutOfRangeException.
	/// </summary>
	[SerializeField]
	private UILabel[] m_lblLabels = new UILabel[4];

	/// <summary>
	/// Starts as None and changes only when a button handler finds tapFunc set; otherwise it keeps
	/// the last action.
	/// </summary>
	private eTapState m_eButtonState;

	private GuildCorpsData m_guildCorpsData;

	public override void Init(int index, object param, bool reinit = false)
	{
		// param must be a GuildCorpsData: another type throws InvalidCastException, and null
		// passes the cast but fails in ItemUpdate when item is dereferenced.
		this.ItemUpdate((GuildCorpsData)param, index);
	}

	public void ItemUpdate(GuildCorpsData item, int index)
	{
		this.m_guildCorpsData = item;
		string corpsName = item.m_strCorpsName;
		string bg_sprite_name = "common_flame_presettitle03";
		// Only presets 0 and 99 replace the stored corps name with localized text; any other
		// number keeps m_strCorpsName and the default title frame.
		switch (item.m_nPresetNo)
		{
		case 0:
			corpsName = TextGetter.Get("SingleBattle_PresetSelectMenu_FormationCorpName");
			bg_sprite_name = "common_flame_presettitle02";
			break;
		case 99:
			corpsName = TextGetter.Get("SingleBattle_PresetSelectMenu_LendingCorpName");
			bg_sprite_name = "common_flame_presettitle01";
			break;
		}
		this.SetText(eLabelKind.CorpsName, corpsName);
		this.SetText(eLabelKind.CorpsHp, item.m_nCorpsHp.ToString());
		this.SetText(eLabelKind.CorpsAtk, item.m_nCorpsAtk.ToString());
		this.SetText(eLabelKind.CorpsDef, item.m_nCorpsDef.ToString());
		// Only the name label is recolored. For example, preset 99 gives text color (90/255, 0, 0)
		// and outline color (1, 220/255, 200/255).
		switch (item.m_nPresetNo)
		{
		case 0:
			this.m_lblLabels[0].color = new Color(0f, 25f / 255f, 90f / 255f, 1f);
			this.m_lblLabels[0].effectColor = new Color(200f / 255f, 200f / 255f, 1f, 1f);
			break;
		case 99:
			this.m_lblLabels[0].color = new Color(90f / 255f, 0f, 0f, 1f);
			this.m_lblLabels[0].effectColor = new Color(1f, 220f / 255f, 200f / 255f, 1f);
			break;
		default:
			this.m_lblLabels[0].color = new Color(70f / 255f, 35f / 255f, 0f, 1f);
			this.m_lblLabels[0].effectColor = new Color(1f, 234f / 255f, 200f / 255f, 1f);
			break;
		}
		this.m_sprUnitIcon.spriteName = GuildDataManager.GetAttributeBigSpriteName((OokamiConst.eUnitType)item.m_nUnitShotType);
		// The corps total parameter is first mapped to a grade code, and that code picks the grade
		// icon sprite.
		this.m_sprCorpsGrade.spriteName = GuildDataManager.GetGradeRankIconSpriteName(MasterGrade.GetTotalParamToGradeCd(item.m_nCorpsTotalParam));
		this.m_sprBgName.spriteName = bg_sprite_name;
		// Hit-area taps reach TapIcon, which forwards to longTapFunc rather than tapFunc.
		this.m_hitArea.SetCallback(this.TapIcon, null);
		// Every refresh hides the selection label, but the background sprite is left as it was, so
		// SetItemStatus must be called again to restore or clear the selected look.
		this.m_lblSelect.gameObject.SetActive(false);
	}

	private void TapIcon(object obj)
	{
		if (this.longTapFunc != null)
		{
			this.longTapFunc(this);
		}
	}

	public void SetText(eLabelKind eKind, string text)
	{
		this.m_lblLabels[(int)eKind].text = text;
	}

	public eTapState GetClickButtonItem()
	{
		return this.m_eButtonState;
	}

	public void OnClickRegistPreset()
	{
		if (this.tapFunc != null)
		{
			// The state is set before the callback so the listener sees Regist when it calls
			// GetClickButtonItem.
			this.m_eButtonState = eTapState.Regist;
			this.tapFunc(this);
		}
	}

	public void OnClickChangePreset()
	{
		if (this.tapFunc != null)
		{
			this.m_eButtonState = eTapState.Change;
			this.tapFunc(this);
		}
	}

	public void OnClickDetailPreset()
	{
		if (this.tapFunc != null)
		{
			this.m_eButtonState = eTapState.Detail;
			this.tapFunc(this);
		}
	}

	public void SetItemStatus(bool isOn)
	{
		// true shows the selected frame and the selection label; false restores the default frame
		// and hides the label.
		this.m_sprBG.spriteName = ((!isOn) ? "common_frame_newlist04" : "common_frame_newlist05");
		this.m_lblSelect.gameObject.SetActive(isOn);
	}

	public void OnClickChangeName()
	{
		if (this.tapFunc != null)
		{
			this.m_eButtonState = eTapState.NameChange;
			this.tapFunc(this);
		}
	}

	public void OnClickChangeComment()
	{
		if (this.tapFunc != null)
		{
			this.m_eButtonState = eTapState.CommentChange;
			this.tapFunc(this);
		}
	}

	/// <summary>
	/// These overrides do nothing; input arrives through m_hitArea and the OnClick handlers.
	/// </summary>
	public override void InitDefault()
	{
	}

	public override void OnTapItem()
	{
	}

	public override void OnLongTapItem()
	{
	}

	public override object GetParameter()
	{
		return this.m_guildCorpsData;
	}
}
