/*
 * Shows one unit's battle status in a panel (name, icon, number badge, HP and GP bars, mana,
 * position, stats) and chooses which action buttons are visible. Init unpacks an InitData into the
 * index, callback and unit info, then SetUnit draws the parts that do not change and calls
 * UpdateUnit. UpdateUnit re-reads the stored m_info on every call and keeps prevGp and
 * prevArcanaCount between calls, so heal effects play only when a value rises. Every click handler
 * goes through OnCallbackButton, which passes the function type and this item's index to the
 * callback.
 */
using System;
using System.Collections;
using UnityEngine;

public class SingleBattleMyInfoPanelCenterItem : ICenterItem
{
	public const int CONST_ITEM_MAX = 4;

	private const long DUMMY_UNIT_ID = -1L;

	[SerializeField]
	private DecorationUI m_unitIcon;

	[SerializeField]
	private UISprite m_sprBg;

	[SerializeField]
	private UISprite m_sprFrameBg;

	[SerializeField]
	private UISprite m_sprNo;

	[SerializeField]
	private UILabel m_lblNo;

	[SerializeField]
	private UISprite m_sprObject;

	[SerializeField]
	private UISprite m_sprAttribute;

	[SerializeField]
	private UISprite m_sprFrameForwardMark;

	[SerializeField]
	private UISlider m_hpBar;

	[SerializeField]
	private UISlider m_gpBar;

	[SerializeField]
	private SingleBattleUnitMana m_manaPoint;

	[SerializeField]
	private UISprite m_sprPositionType;

	[SerializeField]
	private UILabel m_lblPositionValue;

	[SerializeField]
	private UILabel m_lblAtk;

	[SerializeField]
	private UILabel m_lblAtkPlus;

	[SerializeField]
	private UILabel m_lblDef;

	[SerializeField]
	private UILabel m_lblDefPlus;

	[SerializeField]
	private UILabel m_lblName;

	[SerializeField]
	private UILabel m_lblHp;

	[SerializeField]
	private UILabel m_lblGp;

	[SerializeField]
	private UIButton m_btnArcana;

	[SerializeField]
	private UIButton m_btnYell;

	[SerializeField]
	private UIButton m_btnRegularWithdrawal;

	[SerializeField]
	private UIButton m_btnReinforcementWithdrawal;

	[SerializeField]
	private UIButton m_btnInterferenceWithdrawal;

	[SerializeField]
	private UIButton m_btnContinue;

	[SerializeField]
	private UIButton m_btnTurnEnd;

	[SerializeField]
	private GameObject m_myUnitLayout;

	[SerializeField]
	private UILabel m_arcanaCount;

	[SerializeField]
	private UISprite m_sprFade;

	[SerializeField]
	private UISprite m_sprDead;

	[SerializeField]
	private UILabel m_lblComboChance;

	[SerializeField]
	private GameObject m_rootArcanaEffect;

	[SerializeField]
	private GameObject m_arcanaEffectPrefab;

	[SerializeField]
	private GameObject m_rootGpEffect;

	[SerializeField]
	private GameObject m_GpEffectPrefab;

	[SerializeField]
	private UISprite m_sprContinueComment;

	[SerializeField]
	private UILabel m_lblContinueComment;

	private Action<SingleBattleConst.eFunctionType, int> m_Callback;

	private int m_index;

	private GuildBattleUnitInfo m_info;

	/// <summary>
	/// Starts at -1 so the first UpdateUnit cannot play a GP heal effect, because the check needs a
	/// positive previous value.
	/// </summary>
	private int prevGp = -1;

	private int prevArcanaCount = -1;

	public struct InitData
	{
		public GuildBattleUnitInfo info
		{
			get;
			private set;
		}

		public Action<SingleBattleConst.eFunctionType, int> callback
		{
			get;
			private set;
		}

		public InitData(GuildBattleUnitInfo info, Action<SingleBattleConst.eFunctionType, int> callback)
		{
			this.info = info;
			this.callback = callback;
		}
	}

	protected override IEnumerator Init(int index, object obj)
	{
		SingleBattleMyInfoPanelCenterItem.InitData init_data = (SingleBattleMyInfoPanelCenterItem.InitData)obj;
		this.m_index = index;
		this.m_Callback = init_data.callback;
		this.m_info = init_data.info;
		this.SetUnit(this.m_info);
		yield return null;
		yield break;
	}

	public void SetUnit(GuildBattleUnitInfo info)
	{
		// The unit layout is hidden only when the index is -1.
		this.m_myUnitLayout.SetActive(this.m_index != -1);
		// Name, icon, number and attribute come from the argument, while UpdateUnit reads the
		// stored m_info.
		this.m_lblName.text = info.m_strUserName;
		this.SetUnitIcon(info);
		this.SetNo(info);
		this.SetAttribute(GuildDataManager.GetAttributeSpriteName(info.m_eUnitType), null);
		// Mana animation is off during the first fill so the starting value appears at once, then
		// turned back on for later refreshes.
		this.m_manaPoint.SetPlayAnim(false);
		this.UpdateUnit();
		this.m_manaPoint.SetPlayAnim(true);
	}

	public void UpdateUnit()
	{
		if (this.m_info == null)
		{
			return;
		}
		this.UpdateStatus(this.m_info);
		// Float division gives the bar fraction, for example 30 HP of 120 gives 0.25. A max of
		// zero gives infinity or NaN rather than an exception.
		this.UpdateHpBar((float)this.m_info.m_nHp / (float)this.m_info.m_nMaxHp);
		this.UpdatePosition(this.m_info);
		this.UpdateGpBar((float)this.m_info.m_BattleUnit.m_nGpPoint / (float)GuildDataManager.GetMaxGp());
		this.UpdateMana(this.m_info.m_BattleUnit.m_nManaPoint);
		// The effect plays only when GP rose from a positive previous value and the effect root is
		// visible. For example, going from 3 to 5 plays PlayGpHeal with 2, but going from 0 to 5
		// plays nothing.
		if (this.prevGp > 0 && this.prevGp < this.m_info.m_BattleUnit.m_nGpPoint && this.m_rootGpEffect.activeInHierarchy)
		{
			SingletonMonoBehaviour<GuildBattleEffectManager>.Instance.PlayGpHeal(this.m_rootGpEffect, this.m_info.m_BattleUnit.m_nGpPoint - this.prevGp);
		}
		this.prevGp = this.m_info.m_BattleUnit.m_nGpPoint;
		// Works like the GP check but passes no amount. The previous value is recorded even when
		// no effect plays.
		if (this.prevArcanaCount > 0 && this.prevArcanaCount < this.m_info.m_BattleUnit.m_nArcanaLimit && this.m_rootArcanaEffect.activeInHierarchy)
		{
			SingletonMonoBehaviour<GuildBattleEffectManager>.Instance.PlayArcanaHeal(this.m_rootArcanaEffect);
		}
		this.prevArcanaCount = this.m_info.m_BattleUnit.m_nArcanaLimit;
		// A dead unit hides Arcana and shows a disabled Yell button. A living unit shows Yell if
		// it is a support unit and Arcana otherwise.
		if (this.m_info.IsDeath())
		{
			this.m_btnArcana.gameObject.SetActive(false);
			this.m_btnArcana.isEnabled = false;
			this.m_btnYell.gameObject.SetActive(true);
			this.m_btnYell.isEnabled = false;
		}
		else
		{
			this.m_btnArcana.gameObject.SetActive(!this.m_info.IsSupport());
			this.m_btnArcana.isEnabled = true;
			this.m_btnYell.gameObject.SetActive(this.m_info.IsSupport());
			this.m_btnYell.isEnabled = true;
		}
		// Num matches none of the buttons, so SetWithdrawalBtn hides them all. Death is checked
		// first, so a dead unit gets Continue whatever its role.
		SingleBattleConst.eFunctionType btnType = SingleBattleConst.eFunctionType.Num;
		if (this.m_info.IsDeath())
		{
			btnType = SingleBattleConst.eFunctionType.Continue;
		}
		else if (this.m_info.IsRegular())
		{
			btnType = SingleBattleConst.eFunctionType.RegularWithdrawal;
		}
		else if (this.m_info.IsReinforcement())
		{
			btnType = SingleBattleConst.eFunctionType.ReinforcementsWithdrawal;
		}
		else if (this.m_info.IsInterference())
		{
			btnType = SingleBattleConst.eFunctionType.InterferenceWithdrawal;
		}
		this.SetWithdrawalBtn(btnType);
		this.m_sprFade.gameObject.SetActive(this.m_info.IsDeath());
		this.m_sprDead.gameObject.SetActive(this.m_info.IsDeath());
		// Reads the Yell state set just above, so it must stay after the button update. The combo
		// label shows only when Yell is enabled and visible and this user is not the guild's last
		// cheering user.
		bool flag = this.m_btnYell.isEnabled && this.m_btnYell.gameObject.activeInHierarchy && !SingletonMonoBehaviour<GuildBattleManager>.Instance.GetGuildIdToGuild(this.m_info.m_nTrnGuildId).IsCheerLastUserId(this.m_info.m_nUsrUserId);
		this.m_lblComboChance.gameObject.SetActive(flag);
		// Own-guild units get the own-side backgrounds, with the second plate only for corps units
		// that are not regular. Every other guild gets the enemy frame.
		if (this.m_info.m_nTrnGuildId == SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId())
		{
			this.m_sprBg.spriteName = "guildbattle_frame_ownlog02";
			if (this.m_info.IsCorps() && !this.m_info.IsRegular())
			{
				this.m_sprFrameBg.spriteName = "singlebattle_frame_ownplate02";
			}
			else
			{
				this.m_sprFrameBg.spriteName = "singlebattle_frame_ownplate01";
			}
		}
		else
		{
			this.m_sprBg.spriteName = "guildbattle_frame_enemylog02";
			this.m_sprFrameBg.spriteName = "singlebattle_frame_enemyplate01";
		}
		this.m_sprFrameForwardMark.color = GuildDataManager.GetUnitLineColor(this.m_info.m_nTrnGuildId, this.m_info.m_nUsrUserId, SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId());
	}

	/// <summary>
	/// Corps units use the decoration icon. Other units use the plain sprite, resized to its atlas
	/// sprite's native width and height.
	/// </summary>
	public void SetUnitIcon(GuildBattleUnitInfo info)
	{
		if (info.IsCorps())
		{
			this.m_sprObject.gameObject.SetActive(false);
			this.m_unitIcon.atlas = info.m_uiAtlas;
			this.m_unitIcon.spriteName = info.m_strSpriteName;
			this.m_unitIcon.Rebuilding();
			this.m_unitIcon.gameObject.SetActive(true);
		}
		else
		{
			this.m_unitIcon.gameObject.SetActive(false);
			this.m_sprObject.atlas = info.m_uiAtlas;
			this.m_sprObject.spriteName = info.m_strSpriteName;
			this.m_sprObject.height = this.m_sprObject.GetAtlasSprite().height;
			this.m_sprObject.width = this.m_sprObject.GetAtlasSprite().width;
			this.m_sprObject.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Only corps units show the number badge, with the label coloured by team.
	/// </summary>
	public void SetNo(GuildBattleUnitInfo info)
	{
		if (info.IsCorps())
		{
			this.m_sprNo.spriteName = GuildDataManager.GetNumberSpriteName(info.m_nUsrUserId);
			this.m_lblNo.text = info.m_nNo.ToString();
			this.m_lblNo.color = GuildDataManager.GetTeamColor(info.m_nTrnGuildId, SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId());
			this.m_sprNo.gameObject.SetActive(true);
			this.m_lblNo.gameObject.SetActive(true);
		}
		else
		{
			this.m_sprNo.gameObject.SetActive(false);
			this.m_lblNo.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// A null atlas keeps the sprite's current atlas and changes only the sprite name.
	/// </summary>
	public void SetAttribute(string spriteName, UIAtlas atlas = null)
	{
		if (atlas != null)
		{
			this.m_sprAttribute.atlas = atlas;
		}
		this.m_sprAttribute.spriteName = spriteName;
	}

	public void UpdateHpBar(float value)
	{
		this.m_hpBar.value = value;
	}

	public void UpdateGpBar(float value)
	{
		this.m_gpBar.value = value;
	}

	public void UpdateMana(int value)
	{
		this.m_manaPoint.Refresh(value);
	}

	public void UpdatePosition(GuildBattleUnitInfo info)
	{
		// The status sprite and area text are both looked up first, then death replaces the
		// sprite. MakePixelPerfect then resizes it to the chosen sprite.
		string spriteName = GuildDataManager.GetGuildBattleStatusSpriteName(info.m_uBitStatus);
		string mapThipAreaText = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMapThipAreaText(info.m_nThipNo);
		if (info.IsDeath())
		{
			spriteName = "guildbattle_other_rentext12";
		}
		this.m_sprPositionType.spriteName = spriteName;
		this.m_sprPositionType.MakePixelPerfect();
		this.m_lblPositionValue.text = mapThipAreaText;
	}

	public void UpdateStatus(GuildBattleUnitInfo info)
	{
		// Plus labels are cleared before SetPlusLabel so no old bonus text stays if the call
		// leaves a label untouched.
		this.m_lblHp.text = info.m_nHp.ToString() + "/" + info.m_nMaxHp.ToString();
		this.m_lblGp.text = info.m_BattleUnit.m_nGpPoint.ToString() + "/" + GuildDataManager.GetMaxGp().ToString();
		this.m_lblAtkPlus.text = string.Empty;
		this.m_lblDefPlus.text = string.Empty;
		this.m_lblAtk.text = info.m_nAtk.ToString();
		SingletonMonoBehaviour<GuildBattleManager>.Instance.SetPlusLabel(this.m_lblAtkPlus, info.m_nAtkPlus);
		this.m_lblDef.text = info.m_nDef.ToString();
		SingletonMonoBehaviour<GuildBattleManager>.Instance.SetPlusLabel(this.m_lblDefPlus, info.m_nDefPlus);
		this.m_arcanaCount.text = info.m_BattleUnit.m_nArcanaLimit.ToString() + "/" + GuildDataManager.GetMaxArcanaRimit().ToString();
		// The arcana count is hidden when the max limit is negative.
		this.m_arcanaCount.gameObject.SetActive(GuildDataManager.GetMaxArcanaRimit() >= 0);
	}

	/// <summary>
	/// Each button is active only for its own type, so at most one shows and the Continue comment
	/// shows with the Continue button. The comment text is set again on every call.
	/// </summary>
	public void SetWithdrawalBtn(SingleBattleConst.eFunctionType btnType)
	{
		this.m_btnRegularWithdrawal.gameObject.SetActive(btnType == SingleBattleConst.eFunctionType.RegularWithdrawal);
		this.m_btnInterferenceWithdrawal.gameObject.SetActive(btnType == SingleBattleConst.eFunctionType.InterferenceWithdrawal);
		this.m_btnReinforcementWithdrawal.gameObject.SetActive(btnType == SingleBattleConst.eFunctionType.ReinforcementsWithdrawal);
		this.m_btnContinue.gameObject.SetActive(btnType == SingleBattleConst.eFunctionType.Continue);
		this.m_sprContinueComment.gameObject.SetActive(btnType == SingleBattleConst.eFunctionType.Continue);
		OokamiUtil.SetLabelSS(this.m_lblContinueComment, TextGetter.Get("Single_Battle_Continue_Comment"));
	}

	public SingleBattleUnitMana GetUnitMana()
	{
		return this.m_manaPoint;
	}

	public void OnClickStatus()
	{
		this.OnCallbackButton(SingleBattleConst.eFunctionType.Status);
	}

	public void OnClickArcana()
	{
		this.OnCallbackButton(SingleBattleConst.eFunctionType.Arcana);
	}

	public void OnClickYell()
	{
		this.OnCallbackButton(SingleBattleConst.eFunctionType.Yell);
	}

	public void OnClickTurnEnd()
	{
		this.OnCallbackButton(SingleBattleConst.eFunctionType.TurnEnd);
	}

	public void OnClickContinue()
	{
		this.OnCallbackButton(SingleBattleConst.eFunctionType.Continue);
	}

	public void OnClickRegularWithdrawal()
	{
		this.OnCallbackButton(SingleBattleConst.eFunctionType.RegularWithdrawal);
	}

	public void OnClickReinforcementWithdrawal()
	{
		this.OnCallbackButton(SingleBattleConst.eFunctionType.ReinforcementsWithdrawal);
	}

	public void OnClickInterferenceWithdrawal()
	{
		this.OnCallbackButton(SingleBattleConst.eFunctionType.InterferenceWithdrawal);
	}

	/// <summary>
	/// Changes only whether the button can be pressed, not whether it is shown.
	/// </summary>
	public void TurnEndBtnEnable(bool isEnable)
	{
		this.m_btnTurnEnd.isEnabled = isEnable;
	}

	/// <summary>
	/// Reports the item's index with the function type, so the receiver knows which panel item was
	/// pressed. The callback is set only by Init.
	/// </summary>
	private void OnCallbackButton(SingleBattleConst.eFunctionType funcType)
	{
		this.m_Callback(funcType, this.m_index);
	}
}
