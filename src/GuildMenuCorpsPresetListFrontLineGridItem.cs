/*
 * Shows one guild corps preset row. Init casts its parameter to GuildCorpsData, and ItemUpdate
 * fills the background, raid labels, stat labels, attribute icon and grade icon from it. Each
 * button handler records its kind in m_eButtonState, then passes this item to the base tapFunc.
 * The callback can then read GetClickButtonItem and GetParameter to learn the action and the
 * corps. When tapFunc is null, a click records nothing.
 */
using UnityEngine;

/// <summary>
/// ギルド編成リスト画面グリッド内アイテム(先発編成用).
/// </summary>
public class GuildMenuCorpsPresetListFrontLineGridItem : BaseGridItem
{
	public enum eTapState
	{
		None = 0,
		Detail,
		Regist,
		Change,
		NameChange,
		CommentChange,
	}
	/// <summary>
	/// Indexes m_lblLabels, so the order must match the array assigned in the inspector; Num (7)
	/// sizes the default array.
	/// </summary>
	private enum eLabelKind
	{
		CorpsName,			// 編成名
		RaidBattlePreset,	// 襲撃用
		CorpsHp,			// HP合計値
		CorpsAtk,           // 攻撃力合計値
		CorpsDef,			// 防御力合計値
		RegistButtonLabel,	// 編成登録ボタン用ラベル
		ChangeButtonLabel,	// 編成変更ボタン用ラベル
		Num,
	}

	[SerializeField]
	private GameObject m_objRaidBattlePreset;
	[SerializeField]
	private UISprite m_sprBG;
	[SerializeField]
	private UISprite m_sprUnitIcon;
	[SerializeField]
	private UISprite m_sprCorpsGrade;
	[SerializeField]
	private UILabel m_lblRaidBattleLimit;	// 襲撃戦限定ラベル
	[SerializeField]
	private UILabel[] m_lblLabels = new UILabel[(int)eLabelKind.Num];

	/// <summary>
	/// Starts as None and changes only when a click handler runs with tapFunc set; ItemUpdate never
	/// resets it.
	/// </summary>
	private eTapState m_eButtonState;

	private GuildCorpsData m_guildCorpsData;

	public GuildMenuCorpsPresetListFrontLineGridItem()
	{
	}

	public override void Init(int index, object param, bool reinit = false)
	{
		// index and reinit are ignored; a param that is not a GuildCorpsData throws an
		// InvalidCastException.
		ItemUpdate((GuildCorpsData)param);
	}

	public void ItemUpdate(GuildCorpsData item)
	{
		m_guildCorpsData = item;

		// The else branch hides both raid elements so a reused item does not keep the previous
		// row's raid display; the raid preset label text is only written for raid corps.
		if (item.IsRaidBattleCorps())
		{
			m_sprBG.spriteName = "common_frame_newlist05";
			m_lblRaidBattleLimit.gameObject.SetActive(true);
			m_lblRaidBattleLimit.text = TextGetter.Get("GuildCorpsPreset_RaidBattle");

			m_objRaidBattlePreset.SetActive(true);
			SetText(eLabelKind.RaidBattlePreset, TextGetter.Get("GuildCorpsPreset_RaidBattlePreset"));
		}
		else
		{
			m_sprBG.spriteName = "common_frame_newlist04";
			m_lblRaidBattleLimit.gameObject.SetActive(false);
			m_objRaidBattlePreset.SetActive(false);
		}

		SetText(eLabelKind.CorpsName, item.m_strCorpsName );
		SetText(eLabelKind.CorpsHp, item.m_nCorpsHp.ToString());
		SetText(eLabelKind.CorpsAtk, item.m_nCorpsAtk.ToString());
		SetText(eLabelKind.CorpsDef, item.m_nCorpsDef.ToString());
		SetText(eLabelKind.RegistButtonLabel, TextGetter.Get("GuildCorpsPreset_RegistButton_Label"));
		SetText(eLabelKind.ChangeButtonLabel, TextGetter.Get("GuildCorpsPreset_ChangeButton_Label"));
		// m_nUnitShotType is cast directly to eUnitType, so any stored number reaches the sprite
		// lookup unchanged.
		m_sprUnitIcon.spriteName = GuildDataManager.GetAttributeBigSpriteName(
			(OokamiConst.eUnitType)item.m_nUnitShotType);
		// グレード
		m_sprCorpsGrade.spriteName = GuildDataManager.GetGradeRankIconSpriteName(
			MasterGrade.GetTotalParamToGradeCd(item.m_nCorpsTotalParam));
	}

	private void SetText(eLabelKind eKind, string text)
	{
		// Throws if the array is shorter than the enum or if this slot is null.
		m_lblLabels[(int)eKind].text = text;
	}

	public eTapState GetClickButtonItem()
	{
		return m_eButtonState;
	}

	public void OnClickRegistPreset()
	{
		if (tapFunc != null)
		{
			// The state is set before the callback so that the handler sees this button through
			// GetClickButtonItem.
			m_eButtonState = eTapState.Regist;
			tapFunc(this);
		}
	}

	public void OnClickChangePreset()
	{
		if (tapFunc != null)
		{
			m_eButtonState = eTapState.Change;
			tapFunc(this);
		}
	}

	public void OnClickDetailPreset()
	{
		if( tapFunc != null )
		{
			m_eButtonState = eTapState.Detail;
			tapFunc( this );
		}
	}

	public void OnClickChangeName()
	{
		if (tapFunc != null)
		{
			m_eButtonState = eTapState.NameChange;
			tapFunc(this);
		}
	}

	public void OnClickChangeComment()
	{
		if (tapFunc != null)
		{
			m_eButtonState = eTapState.CommentChange;
			tapFunc(this);
		}
	}
	/// <summary>
	/// デフォルトデータ用の初期化処理.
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
		// Null until Init or ItemUpdate has run.
		return m_guildCorpsData;
	}
}
