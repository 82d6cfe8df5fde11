/*
 * Asks the player to confirm a substitute action that costs build points and princess coins. Init
 * reads the message and both costs from a Hashtable and compares them with the player's balances.
 * It fills the labels, then offers Yes/No if both are affordable and otherwise only OK with a
 * shortage alert. The window height starts from 490 or 460 and shrinks for each hidden row before
 * the window is rebuilt.
 */
using System.Collections;
using UnityEngine;

public class SubstituteDialog : SubDialog
{
	/// <summary>
	/// GetLabel indexes m_Lables by these values, so the array order must match and Num (4) is its
	/// length.
	/// </summary>
	private enum eLabelKind
	{
		TopAleart,
		Build,
		PrincessCoin,
		Aleart,
		Num
	}

	private const int CONST_DEFAULT_WINDOW_HEIGHT = 460;

	private const int CONST_SUBSTITUTE_POSSIBLE_WINDOW_HEIGHT = 490;

	[SerializeField]
	private GameObject m_rootMoveLabels;

	[SerializeField]
	private DecorationUI m_decWindow;

	[SerializeField]
	private UILabel[] m_Lables = new UILabel[4];

	public override void Init(BaseDialog.stDialogEntity param)
	{
		// Missing Build or PrincessCoin keys yield null, and unboxing null to int throws.
		Hashtable hashtable = param.exParam as Hashtable;
		string subMessage = (string)hashtable["SubMessage"];
		int buildCost = (int)hashtable["Build"];
		int princessCoinCost = (int)hashtable["PrincessCoin"];
		bool hasEnoughBuild = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetBp() >= buildCost;
		bool hasEnoughPrincessCoin = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetPrincessCoin() >= princessCoinCost;
		SetLabels(subMessage, buildCost, princessCoinCost, hasEnoughBuild, hasEnoughPrincessCoin);
		if (hasEnoughBuild && hasEnoughPrincessCoin)
		{
			SetBtnType(BaseDialog.eBtnType.OkNg);
			m_decWindow.height = 490;
			GetLabel(eLabelKind.TopAleart).gameObject.SetActive(value: false);
			GetLabel(eLabelKind.Aleart).gameObject.SetActive(!string.IsNullOrEmpty(subMessage));
			// This 46-unit shift happens only here, where the top alert is hidden.
			m_rootMoveLabels.transform.SetPosY(m_rootMoveLabels.transform.GetPosY() + 46f);
			// A zero cost hides its row and trims 37 from the height; for example, both costs zero
			// and no sub-message gives 490 - 37 - 37 - 80 = 336.
			if (buildCost == 0)
			{
				GetLabel(eLabelKind.Build).gameObject.SetActive(value: false);
				GetLabel(eLabelKind.PrincessCoin).transform.SetPosY(GetLabel(eLabelKind.PrincessCoin).transform.GetPosY() + 37f);
				m_decWindow.height -= 37;
			}
			if (princessCoinCost == 0)
			{
				GetLabel(eLabelKind.PrincessCoin).gameObject.SetActive(value: false);
				m_decWindow.height -= 37;
			}
			// The sub-message row accounts for 80 units and is hidden when subMessage is null or
			// empty.
			if (!GetLabel(eLabelKind.Aleart).gameObject.activeSelf)
			{
				m_decWindow.height -= 80;
			}
		}
		else
		{
			// On the shortage path the sub-message is suppressed, and only the 37-unit trims for
			// zero costs apply to 460.
			SetBtnType(BaseDialog.eBtnType.OnlyOk);
			m_decWindow.height = 460;
			GetLabel(eLabelKind.TopAleart).gameObject.SetActive(value: true);
			GetLabel(eLabelKind.Aleart).gameObject.SetActive(value: false);
			if (buildCost == 0)
			{
				GetLabel(eLabelKind.Build).gameObject.SetActive(value: false);
				GetLabel(eLabelKind.PrincessCoin).transform.SetPosY(GetLabel(eLabelKind.PrincessCoin).transform.GetPosY() + 37f);
				m_decWindow.height -= 37;
			}
			if (princessCoinCost == 0)
			{
				GetLabel(eLabelKind.PrincessCoin).gameObject.SetActive(value: false);
				m_decWindow.height -= 37;
			}
		}
		OnSetup(param);
		// Rebuilding comes last, after every height change.
		m_decWindow.Rebuilding();
	}

	private UILabel GetLabel(eLabelKind kind)
	{
		return m_Lables[(int)kind];
	}

	private void SetLabels(string substring, int build, int princess_coin, bool is_build, bool is_princess_coin)
	{
		OokamiUtil.SetLabelSForDialog(GetLabel(eLabelKind.TopAleart), TextGetter.Get("Shortage_SubstituteDialog_Message"), UtilColor.EnhancedRedFont);
		OokamiUtil.SetLabelSForDialog(GetLabel(eLabelKind.Aleart), substring, UtilColor.EnhancedRedFont);
		// Balances appear in brackets and turn red when they cannot cover their cost.
		string buildBalance = "(" + SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetBp() + ")";
		if (!is_build)
		{
			buildBalance = NGUIColorFormatUtil.ChangeColorToString(buildBalance, UtilColor.EnhancedRedFont);
		}
		string princessCoinBalance = "(" + SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetPrincessCoin() + ")";
		if (!is_princess_coin)
		{
			princessCoinBalance = NGUIColorFormatUtil.ChangeColorToString(princessCoinBalance, UtilColor.EnhancedRedFont);
		}
		OokamiUtil.SetLabelSForDialog(GetLabel(eLabelKind.Build), string.Format(TextGetter.Get("SubstituteDialog_Build_Count"), TradeInDialog.LeadingZeroToClearColor(build, 9), buildBalance));
		OokamiUtil.SetLabelSForDialog(GetLabel(eLabelKind.PrincessCoin), string.Format(TextGetter.Get("SubstituteDialog_PrincessCoin_Count"), TradeInDialog.LeadingZeroToClearColor(princess_coin, 9), princessCoinBalance));
	}

	public void OnClickYes()
	{
		OokamiSoundManager.PlaySeOk(0f);
		OnClick(0);
	}

	public void OnClickNo()
	{
		OokamiSoundManager.PlaySeCancel(0f);
		OnClick(1);
	}

	/// <summary>
	/// OK sends code 2 and plays the cancel sound, not the confirm one.
	/// </summary>
	public void OnClickOk()
	{
		OokamiSoundManager.PlaySeCancel(0f);
		OnClick(2);
	}
}
