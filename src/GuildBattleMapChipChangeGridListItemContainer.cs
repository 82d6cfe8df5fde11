/*
 * Drives a battle-map side button whose sprite, label text and outline colour follow the player's
 * unit and the guild battle phase. ChangeLayout sets the enabled state from IsButtonEnable, then
 * picks label text from an ordered chain of checks where the first match wins. SetText reads
 * m_isEnabled for the outline colour, so the enabled state must be set before text. Taps are
 * forwarded to the inherited tapFunc.
 */
using System.Collections;
using UnityEngine;

public class GuildBattleMapChipChangeGridListItemContainer : GridListItemContainer {
	[SerializeField]
	private UILabel m_lblText;
	[SerializeField]
	private UIButton m_uiButton;
	[SerializeField]
	private BoxCollider m_Collider;
	private bool m_isEnabled;
	public override IEnumerator Init(int in_index, object param, bool reinit = false)
	{
		// The base Init is started as its own coroutine and not awaited, so this code carries on
		// at once and expects GetItems() to hold at least one item.
		StartCoroutine(base.Init(in_index, param, reinit));
		BaseGridItem baseGridItem = GetItems()[0];
		baseGridItem.gameObject.SetActive(true);
		m_uiButton.normalSprite = "guildbattle_btn_extraon02";
		SetText(string.Empty);
		yield return null;
	}
	public void ChangeLayout(GuildBattleMyUnitData myUnit, bool isBottom)
	{
		// Runs before any SetText so that every text below gets the outline colour matching the
		// new state.
		SetButtonEnabled(IsButtonEnable(myUnit));
		// A battle code of 11 overrides everything else: the button is off and blank whatever the
		// unit's state.
		if (SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleCd() == 11)
		{
			SetButtonEnabled(false);
			SetText(string.Empty);
		}
		else if (myUnit.IsDeath())
		{
			SetText(string.Empty);
		}
		else if (SingletonMonoBehaviour<GuildBattleManager>.Instance.IsStartPriorStatus())
		{
			SetText(TextGetter.Get("Guild_Battle_Side_Btn_StartPriorWait"));
		}
		else if (SingletonMonoBehaviour<GuildBattleManager>.Instance.IsIntervalStatus())
		{
			SetText(TextGetter.Get("Guild_Battle_Side_Btn_Interval"));
		}
		else if (myUnit.IsSupport())
		{
			SetText(TextGetter.Get("Guild_Battle_Side_Btn_Stormed"));
		}
		else if (myUnit.IsRegular())
		{
			SetText(TextGetter.Get("Guild_Battle_Side_Btn_Withdrawal"));
		}
		else if (myUnit.IsReinforcement())
		{
			SetText(TextGetter.Get("Guild_Battle_Side_Btn_Withdrawal_Reinforcement"));
		}
		else if (myUnit.IsInterference())
		{
			SetText(TextGetter.Get("Guild_Battle_Side_Btn_Withdrawal_Interference"));
		}
	}
	private void SetText(string text)
	{
		OokamiUtil.SetLabelOutline(m_lblText, text, 36, UtilColor.White, m_isEnabled ? UtilColor.GreenOutLine : UtilColor.GrayOutLine);
	}
	/// <summary>
	/// Dead units, or any status other than battle, give false. Interference and reinforcement
	/// units are enabled on any turn, regular and support units only on their own team's turn, and
	/// any other unit is disabled.
	/// </summary>
	private bool IsButtonEnable(GuildBattleMyUnitData myUnit)
	{
		if (!SingletonMonoBehaviour<GuildBattleManager>.Instance.IsBattleStatus() || myUnit.IsDeath())
		{
			return false;
		}
		if (myUnit.IsInterference() || myUnit.IsReinforcement())
		{
			return true;
		}
		if (myUnit.IsRegular() || myUnit.IsSupport())
		{
			return SingletonMonoBehaviour<GuildBattleManager>.Instance.IsMyTeamTurn();
		}
		return false;
	}
	private void SetButtonEnabled(bool isEnabled)
	{
		m_isEnabled = isEnabled;
		// Resets the button to Normal immediately, then swaps the normal sprite.
		m_uiButton.SetState(UIButtonColor.State.Normal, true);
		m_uiButton.normalSprite = (isEnabled ? "guildbattle_btn_extraon02" : "guildbattle_btn_extraoff02");
	}
	public void OnClick()
	{
		tapFunc(this);
	}
}
