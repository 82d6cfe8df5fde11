/*
 * Shows a scrollable popup of 29 toggle buttons, indices 0–28. Their on/off flags live in a bool
 * array the caller passes in through the dialog entity, so every toggle made here changes that
 * same array, which GetSelectedIndex returns. Init saves each button's starting sprites, paints
 * every button from the incoming flags without toggling them, sizes the scroll area and labels the
 * select-all button. Each per-item click handler passes its index and a sprite pair to
 * SetItemChange, which flips one flag, restyles that button and refreshes the select-all label.
 * OnClickChangeStatusAll sets every flag and repaints all buttons the same way.
 */
using System.Collections;
using UnityEngine;

public class FilterSortDialog : SubDialog
{
	[SerializeField]
	private UILabel[] buttonsLabel;
	[SerializeField]
	private UISprite[] m_sprButtonForeground;
	[SerializeField]
	private UIButton[] m_sprButtonBackground;
	[SerializeField]
	private UIButton buttonOk;
	[SerializeField]
	private UIButton buttonChangeStatusAll;
	[SerializeField]
	private UILabel m_lblChangeStatusAll;
	[SerializeField]
	private UIScrollView m_uiScrollView;
	[SerializeField]
	private UIScrollBar m_uiScrollBar;
	[SerializeField]
	private UISprite m_sprForeground;
	[SerializeField]
	private UISprite m_sprBackground;
	[SerializeField]
	private UIWidget[] m_uiWidgets;

	/// <summary>
	/// One flag per filter item, true when selected; it is the caller's array, so writes here are
	/// visible to the caller.
	/// </summary>
	private bool[] m_selectedItems;

	/// <summary>
	/// Background sprite names captured in Init before SetItemChange overwrites them, so select-all
	/// can repaint with the original pair.
	/// </summary>
	private string[] m_buttonNormalSpriteName;

	private string[] m_buttonPresedSpriteName;

	public override void Init(stDialogEntity param)
	{
		lbTitle.text = param.title;
		callback = param.btnFunc;
		// The cast only succeeds if exParam is a bool[]; any other type throws here.
		m_selectedItems = (bool[])param.exParam;
		m_buttonNormalSpriteName = new string[m_sprButtonBackground.Length];
		m_buttonPresedSpriteName = new string[m_sprButtonBackground.Length];
		for (int i = 0; i < m_sprButtonBackground.Length; i++)
		{
			if (m_sprButtonBackground[i] != null)
			{
				m_buttonNormalSpriteName[i] = m_sprButtonBackground[i].normalSprite;
				m_buttonPresedSpriteName[i] = m_sprButtonBackground[i].pressedSprite;
			}
		}
		// Paints every item from its incoming flag; initFlg true keeps SetItemChange from
		// toggling, and the button's own normal and pressed sprites serve as the on/off pair.
		for (int j = 0; j < 29; j++)
		{
			if (m_sprButtonBackground[j] != null)
			{
				SetItemChange(j, m_sprButtonBackground[j].normalSprite, m_sprButtonBackground[j].pressedSprite, true);
			}
			else
			{
				SetItemChange(j, null, null, true);
			}
		}
		SetChangeStatusAllButton();
		// Sum of all widget heights, compared against 700 in OnScrollViewSetup; for example,
		// widgets of 300 and 500 give 800, which turns scrolling on.
		float height = 0f;
		for (int k = 0; k < m_uiWidgets.Length; k++)
		{
			height += m_uiWidgets[k].localSize.y;
		}
		// Runs the sizing coroutine on MenuManager's instance, with 700 as the height above which
		// the list scrolls.
		MenuManager.Instance.StartCoroutine(OnScrollViewSetup((int)height, 700));
	}

	private IEnumerator OnScrollViewSetup(int message_height, int max_height)
	{
		// When content is taller than max_height, both sprites are clamped to max_height and the
		// scrollbar is shown at the top; otherwise the scrollbar is hidden and scrolling is
		// disabled.
		if (message_height > max_height)
		{
			UISprite uISprite = m_sprForeground;
			int height = (m_sprBackground.height = max_height);
			uISprite.height = height;
			m_uiScrollView.enabled = true;
			m_uiScrollBar.alpha = 1f;
			m_uiScrollBar.value = 0f;
		}
		else
		{
			m_uiScrollBar.gameObject.SetActive(false);
			m_uiScrollView.enabled = false;
		}
		// Waits one frame before recalculating the scrollbars, so they use the sizes set above.
		yield return null;
		m_uiScrollView.UpdateScrollbars();
	}

	public bool[] GetSelectedIndex()
	{
		return m_selectedItems;
	}

	/// <summary>
	/// Flips the item's flag unless initFlg is set, then styles the item: a selected item gets
	/// spriteNameOn at full white, an unselected one gets spriteNameOff dimmed to 0.5 grey, and the
	/// item's label shows only while it is unselected.
	/// </summary>
	public void SetItemChange(int index, string spriteNameOn, string spriteNameOff, bool initFlg = false)
	{
		if (!initFlg)
		{
			m_selectedItems[index] = ((!m_selectedItems[index]) ? true : false);
		}
		string spriteName = ((!m_selectedItems[index]) ? spriteNameOff : spriteNameOn);
		Color center = ((!m_selectedItems[index]) ? new Color(0.5f, 0.5f, 0.5f) : new Color(1f, 1f, 1f));
		m_sprButtonForeground[index].color = center;
		if (m_sprButtonBackground[index] != null)
		{
			m_sprButtonBackground[index].normalSprite = spriteName;
			m_sprButtonBackground[index].pressedSprite = spriteName;
			m_sprButtonBackground[index].hoverSprite = spriteName;
			m_sprButtonBackground[index].disabledSprite = spriteName;
			m_sprButtonBackground[index].defaultColor = center;
			m_sprButtonBackground[index].pressed = center;
			m_sprButtonBackground[index].hover = center;
			m_sprButtonBackground[index].disabledColor = center;
			// Turning the object off and back on makes the button pick up the new sprite and
			// colours at once.
			m_sprButtonBackground[index].gameObject.SetActive(false);
			m_sprButtonBackground[index].gameObject.SetActive(true);
		}
		buttonsLabel[index].gameObject.SetActive(!m_selectedItems[index]);
		SetChangeStatusAllButton();
	}

	public void OnClickClose()
	{
		MenuManager.Instance.ClosePopup(code);
		OokamiSoundManager.PlaySeCancel();
	}

	public void OnClickBulletStrike()
	{
		// Each handler toggles the item at a fixed index with its group's sprite pair, so that
		// index must match the button's slot in the serialized arrays.
		SetItemChange(0, "unit_btn_zokuseibgon01", "unit_btn_zokuseibgoff01");
		OokamiSoundManager.PlaySeOk();
	}

	public void OnClickBulletTechnical()
	{
		SetItemChange(1, "unit_btn_zokuseibgon01", "unit_btn_zokuseibgoff01");
		OokamiSoundManager.PlaySeOk();
	}

	public void OnClickBulletRange()
	{
		SetItemChange(2, "unit_btn_zokuseibgon01", "unit_btn_zokuseibgoff01");
		OokamiSoundManager.PlaySeOk();
	}

	public void OnClickBulletHeel()
	{
		SetItemChange(3, "unit_btn_zokuseibgon01", "unit_btn_zokuseibgoff01");
		OokamiSoundManager.PlaySeOk();
	}

	public void OnClickRealityUR()
	{
		SetItemChange(4, "unit_btn_realityon01", "unit_btn_realityoff01");
		OokamiSoundManager.PlaySeOk();
	}

	public void OnClickRealitySR()
	{
		SetItemChange(5, "unit_btn_realityon02", "unit_btn_realityoff02");
		OokamiSoundManager.PlaySeOk();
	}

	public void OnClickRealityR()
	{
		SetItemChange(6, "unit_btn_realityon03", "unit_btn_realityoff03");
		OokamiSoundManager.PlaySeOk();
	}

	public void OnClickRealityHN()
	{
		SetItemChange(7, "unit_btn_realityon04", "unit_btn_realityoff04");
		OokamiSoundManager.PlaySeOk();
	}

	public void OnClickRealityN()
	{
		SetItemChange(8, "unit_btn_realityon05", "unit_btn_realityoff05");
		OokamiSoundManager.PlaySeOk();
	}

	public void OnClickBreedPeople()
	{
		SetItemChange(9, "unit_btn_syuzokubgon01", "unit_btn_syuzokubgoff01");
		OokamiSoundManager.PlaySeOk();
	}

	public void OnClickBreedAngel()
	{
		SetItemChange(10, "unit_btn_syuzokubgon01", "unit_btn_syuzokubgoff01");
		OokamiSoundManager.PlaySeOk();
	}

	public void OnClickBreedDevil()
	{
		SetItemChange(11, "unit_btn_syuzokubgon01", "unit_btn_syuzokubgoff01");
		OokamiSoundManager.PlaySeOk();
	}

	public void OnClickBreedMechanic()
	{
		SetItemChange(12, "unit_btn_syuzokubgon01", "unit_btn_syuzokubgoff01");
		OokamiSoundManager.PlaySeOk();
	}

	public void OnClickBreedAhito()
	{
		SetItemChange(13, "unit_btn_syuzokubgon01", "unit_btn_syuzokubgoff01");
		OokamiSoundManager.PlaySeOk();
	}

	public void OnClickBreedSpirit()
	{
		SetItemChange(14, "unit_btn_syuzokubgon01", "unit_btn_syuzokubgoff01");
		OokamiSoundManager.PlaySeOk();
	}

	public void OnClickBreedGod()
	{
		SetItemChange(15, "unit_btn_syuzokubgon01", "unit_btn_syuzokubgoff01");
		OokamiSoundManager.PlaySeOk();
	}

	public void OnClickArcanaAttack()
	{
		SetItemChange(16, "unit_btn_ougibgon01", "unit_btn_ougibgoff01");
		OokamiSoundManager.PlaySeOk();
	}

	public void OnClickArcanaSupport()
	{
		SetItemChange(17, "unit_btn_ougibgon01", "unit_btn_ougibgoff01");
		OokamiSoundManager.PlaySeOk();
	}

	public void OnClickArcanaBlock()
	{
		SetItemChange(18, "unit_btn_ougibgon01", "unit_btn_ougibgoff01");
		OokamiSoundManager.PlaySeOk();
	}

	public void OnClickArcanaCure()
	{
		SetItemChange(19, "unit_btn_ougibgon01", "unit_btn_ougibgoff01");
		OokamiSoundManager.PlaySeOk();
	}

	public void OnClickShotFireGain()
	{
		SetItemChange(20, "unit_btn_typebgon01", "unit_btn_typebgoff01");
		OokamiSoundManager.PlaySeOk();
	}

	public void OnClickShotFireHoming()
	{
		SetItemChange(21, "unit_btn_typebgon01", "unit_btn_typebgoff01");
		OokamiSoundManager.PlaySeOk();
	}

	public void OnClickShotFirePenetoreito()
	{
		SetItemChange(22, "unit_btn_typebgon01", "unit_btn_typebgoff01");
		OokamiSoundManager.PlaySeOk();
	}

	public void OnClickShotFireBomb()
	{
		SetItemChange(23, "unit_btn_typebgon01", "unit_btn_typebgoff01");
		OokamiSoundManager.PlaySeOk();
	}

	public void OnClickShotFireBurst()
	{
		SetItemChange(24, "unit_btn_typebgon01", "unit_btn_typebgoff01");
		OokamiSoundManager.PlaySeOk();
	}

	public void OnClickShotFireRush()
	{
		SetItemChange(25, "unit_btn_typebgon01", "unit_btn_typebgoff01");
		OokamiSoundManager.PlaySeOk();
	}

	public void OnClickShotFireTrident()
	{
		SetItemChange(26, "unit_btn_typebgon01", "unit_btn_typebgoff01");
		OokamiSoundManager.PlaySeOk();
	}

	public void OnClickShotFireShotgun()
	{
		SetItemChange(27, "unit_btn_typebgon01", "unit_btn_typebgoff01");
		OokamiSoundManager.PlaySeOk();
	}

	public void OnClickShotFireBarrettHeel()
	{
		SetItemChange(28, "unit_btn_typebgon01", "unit_btn_typebgoff01");
		OokamiSoundManager.PlaySeOk();
	}

	public void OnClickOk()
	{
		// 29 is one past the last item index and is passed to the inherited OnClick.
		OnClick(29);
		OokamiSoundManager.PlaySeOk();
	}

	public void OnClickChangeStatusAll()
	{
		// True only when every item is already selected. Every flag is set to this value and then
		// SetItemChange toggles each one, so the result is the opposite: if all 29 are selected
		// they all end up cleared, and if any one is cleared they all end up selected.
		bool flg = CheckSelectStatus();
		for (int i = 0; i < m_selectedItems.Length; i++)
		{
			m_selectedItems[i] = flg;
		}
		for (int j = 0; j < 29; j++)
		{
			if (m_sprButtonBackground[j] != null)
			{
				// Uses the sprite names saved in Init, because earlier SetItemChange calls
				// replaced the button's own sprite fields.
				SetItemChange(j, m_buttonNormalSpriteName[j], m_buttonPresedSpriteName[j]);
			}
			else
			{
				SetItemChange(j, null, null);
			}
		}
		SetChangeStatusAllButton();
		OokamiSoundManager.PlaySeOk();
	}

	private void SetChangeStatusAllButton()
	{
		// Shows the AllUnLock text when every item is selected and the AllSelect text otherwise.
		string key = ((!CheckSelectStatus()) ? "UnitFilter_Btn_AllSelect" : "UnitFilter_Btn_AllUnLock");
		OokamiUtil.SetLabelOutlineM(m_lblChangeStatusAll, TextGetter.Get(key), UtilColor.White, UtilColor.RedOutLine);
	}

	private bool CheckSelectStatus()
	{
		// An empty array counts as all selected.
		bool[] selectedItems = m_selectedItems;
		foreach (bool b in selectedItems)
		{
			if (!b)
			{
				return false;
			}
		}
		return true;
	}
}
