/// <summary>
/// Shows a group of sort-choice buttons. Init takes the title and callback from the dialog entity,
/// reads the current choice as an int from exParam and highlights that button. Each click handler
/// passes a fixed code to the inherited OnClick and plays the confirm sound.
/// </summary>
public class SortCoreDialog : SubDialog
{
	public UIButton[] buttons;

	public UILabel[] buttonsLabel;

	private int m_index;

	public void OnClickFavorite()
	{
		OnClick(0);
		OokamiSoundManager.PlaySeOk(0f);
	}

	public void OnClickGotTime()
	{
		OnClick(1);
		OokamiSoundManager.PlaySeOk(0f);
	}

	public void OnClickRarerity()
	{
		OnClick(3);
		OokamiSoundManager.PlaySeOk(0f);
	}

	public void OnClickSkill()
	{
		OnClick(4);
		OokamiSoundManager.PlaySeOk(0f);
	}

	public void OnClickHp()
	{
		OnClick(5);
		OokamiSoundManager.PlaySeOk(0f);
	}

	public void OnClickAtk()
	{
		OnClick(6);
		OokamiSoundManager.PlaySeOk(0f);
	}

	public void OnClickDef()
	{
		OnClick(7);
		OokamiSoundManager.PlaySeOk(0f);
	}

	public void OnClickCure()
	{
		OnClick(8);
		OokamiSoundManager.PlaySeOk(0f);
	}

	public void OnClickInParty()
	{
		// In-party sends code 2, which falls between GotTime (1) and Rarerity (3) even though it
		// is declared after the others.
		OnClick(2);
		OokamiSoundManager.PlaySeOk(0f);
	}

	public void OnClickClose()
	{
		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(code);
		OokamiSoundManager.PlaySeCancel(0f);
	}

	public override void Init(BaseDialog.stDialogEntity param)
	{
		lbTitle.text = param.title;
		callback = param.btnFunc;
		// exParam must hold a boxed int, because any other type makes this cast throw.
		m_index = (int)param.exParam;
		InitBtn(m_index);
	}

	private void InitBtn(int index)
	{
		for (int i = 0; i < buttons.Length; i++)
		{
			// Only the button at array position index is highlighted; for example, index 2 gives
			// buttons[2] sprite ssizeon03 with a brown outline and every other button ssizeon01
			// with green.
			bool flag = i == index;
			string text = (!flag) ? "common_btn_ssizeon01" : "common_btn_ssizeon03";
			buttons[i].SetState(UIButtonColor.State.Normal, instant: false);
			// All four sprite states get the same name, so the look does not change on hover or
			// press.
			buttons[i].normalSprite = text;
			buttons[i].pressedSprite = text;
			buttons[i].hoverSprite = text;
			buttons[i].disabledSprite = text;
			// buttonsLabel must be at least as long as buttons.
			OokamiUtil.SetLabelOutlineS(buttonsLabel[i], buttonsLabel[i].text, UtilColor.White, (!flag) ? UtilColor.GreenOutLine : UtilColor.BrownOutLine);
		}
	}

	private void OnEnable()
	{
	}
}
