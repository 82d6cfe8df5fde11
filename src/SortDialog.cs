/*
 * Drives a sort-options popup for units. It has a grid of sort-key buttons with the current key
 * highlighted, an ascending/descending pair, an optional level-max display pair and a button that
 * leads to a filter screen. Init reads the last key and a visibility flag from the dialog entity
 * and snapshots the player's ascending and level-max settings. It then sizes, positions, colours
 * and captions the widgets. Each key button reports its eUnitSortIndex value through OnClick,
 * while the toggle buttons write straight into the player's data and repaint only their own pair.
 * OnClickClose compares those settings with the snapshot to choose between reporting the unchanged
 * key and simply closing the popup.
 */
using UnityEngine;
using System.Collections;

public class SortDialog : SubDialog
{
	/// <summary>
	/// InitBtn uses a button's position in this array as its sort index, so buttons[i] is the one
	/// highlighted when the index is i.
	/// </summary>
	public UIButton[] buttons;
	/// <summary>
	/// Indexed in the same loops as buttons and filled by fixed position 0 to 13 in Init, so it
	/// needs at least as many entries as buttons and at least 14 in all.
	/// </summary>
	public UILabel[] buttonsLabel;
	
    /// <summary>
    /// Index of the selected sort key, an eUnitSortIndex value cast to int. OnClickClose hands it back
    /// through OnClick when only the toggles changed.
    /// </summary>
    private int m_index;

    [SerializeField]
    private UIButton buttonAsc;
    [SerializeField]
    private UIButton buttonDesc;
    [SerializeField]
	private UIButton buttonLvMaxDisp;
    [SerializeField]
    private UIButton buttonNonLvMaxDisp;
	[SerializeField]
	private UIButton buttonGoToFilter;
    [SerializeField]
    private UILabel lblAscBtn;
    [SerializeField]
    private UILabel lblDescBtn;
    [SerializeField]
	private UILabel lblLvMaxDispBtn;
    [SerializeField]
    private UILabel lblNonLvMaxDispBtn;
    [SerializeField]
    private UILabel lblDescription;
    [SerializeField]
	private UILabel lblGoToFilterBtn;
	
	/// <summary>
	/// Shows or hides the level-max pair and also picks the window height and button rows in Init;
	/// it is false whenever exParam is not a Hashtable.
	/// </summary>
	private bool m_LvMaxDispActiveFlg;
    /// <summary>
    /// Copies of the player's ascending and level-max flags taken in Init before any toggle in this
    /// dialog can change them; OnClickClose compares the live values against them.
    /// </summary>
    private bool m_AscDescStatusBefore;
    private bool m_LvMaxDispStatusBefore;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="param"></param>
    public override void Init(BaseDialog.stDialogEntity param)
    {
        //文章
        lbTitle.text = param.title;
        //閉じるときに呼ばれる関数
        callback = param.btnFunc;

        // exParam arrives in one of two shapes: a Hashtable holding "lastSortNum" and
        // "LvMaxDispActiveFlg", or a boxed int that is the sort index on its own.
        var exParam = param.exParam as System.Collections.Hashtable;

        m_AscDescStatusBefore = PlayerManager.Instance.GetMyData().m_SelectSortUnitIsAsc;
        m_LvMaxDispStatusBefore = PlayerManager.Instance.GetMyData().m_SelectSortUnitIsLvMaxDisp;

        if (exParam != null)
        {
            m_index = (int)exParam["lastSortNum"];
            m_LvMaxDispActiveFlg = (bool)exParam["LvMaxDispActiveFlg"];
        }
        else
        {
            // A non-Hashtable exParam is unboxed straight to the index, and the level-max pair
            // stays hidden.
            m_index = (int)param.exParam;
            m_LvMaxDispActiveFlg = false;
        }

		// With index 3, button 3 gets the sortoff sprite and a brown outline, and every other
		// button gets the sorton sprite and a green outline.
		InitBtn(m_index);
		
        SetSpriteIsAscDescButton();
		
		// The level-max pair is painted from player data before the next lines decide whether it
		// is visible.
		SetSpriteLvMaxDispButton(
            PlayerManager.Instance.GetMyData().m_SelectSortUnitIsLvMaxDisp,
            buttonLvMaxDisp,
            buttonNonLvMaxDisp
            );
		
		buttonLvMaxDisp.gameObject.SetActive(m_LvMaxDispActiveFlg);
		buttonNonLvMaxDisp.gameObject.SetActive(m_LvMaxDispActiveFlg);
		
		// The window is 810 tall with the extra toggle row and 700 without it; it is cast to
		// DecorationUI and rebuilt after the height is set.
		window.height = m_LvMaxDispActiveFlg ? 810 : 700;
		
		var DecoUI = window as DecorationUI;
        DecoUI.Rebuilding();
        // With the toggle row, ascending/descending sit at y 256 and the level-max pair at 170;
        // without it, ascending/descending move down to 155.
        if(m_LvMaxDispActiveFlg)
		{
	        buttonAsc.transform.SetPosY(256.0f);
	        buttonDesc.transform.SetPosY(256.0f);
			buttonLvMaxDisp.transform.SetPosY(170.0f);
            buttonNonLvMaxDisp.transform.SetPosY(170.0f);
		}
		else
		{
			buttonAsc.transform.SetPosY(155.0f);
	        buttonDesc.transform.SetPosY(155.0f);
		}
		
        // InitBtn highlights by position, so the caption at position i should belong to the key
        // whose eUnitSortIndex value is i; otherwise the highlight lands on a differently
        // captioned button.
        buttonsLabel[0].text = TextGetter.Get("UnitSort_Sort_FavoriteBtn");
        buttonsLabel[1].text = TextGetter.Get("UnitSort_Sort_GotTimeBtn");
        buttonsLabel[2].text = TextGetter.Get("UnitSort_Sort_UnitBookBtn");
        buttonsLabel[3].text = TextGetter.Get("UnitSort_Sort_RarityBtn");
        buttonsLabel[4].text = TextGetter.Get("UnitSort_Sort_BreedNameBtn");
        buttonsLabel[5].text = TextGetter.Get("UnitSort_Sort_ShotTypeBtn");
        buttonsLabel[6].text = TextGetter.Get("UnitSort_Sort_LevelBtn");
        buttonsLabel[7].text = TextGetter.Get("UnitSort_Sort_HpBtn");
        buttonsLabel[8].text = TextGetter.Get("UnitSort_Sort_AttackBtn");
        buttonsLabel[9].text = TextGetter.Get("UnitSort_Sort_DefenseBtn");
        buttonsLabel[10].text = TextGetter.Get("UnitSort_Sort_HeelBtn");
        buttonsLabel[11].text = TextGetter.Get("UnitSort_Sort_CostBtn");
        buttonsLabel[12].text = TextGetter.Get("UnitSort_Sort_IsPartyBtn");
        buttonsLabel[13].text = TextGetter.Get("UnitSort_Sort_IsParyCorpsBtn");
        lblDescription.text = TextGetter.Get("UnitSort_Description");
        lblAscBtn.text = TextGetter.Get("UnitSort_Btn_Asc");
        lblDescBtn.text = TextGetter.Get("UnitSort_Btn_Desc");
        lblLvMaxDispBtn.text = TextGetter.Get("UnitSort_Btn_LvMaxDisp");
        lblNonLvMaxDispBtn.text = TextGetter.Get("UnitSort_Btn_NonLvMaxDisp");
        lblGoToFilterBtn.text = TextGetter.Get("UnitSort_Btn_GoToFilter");
    }
	/// <summary>
	/// Puts every key button on the sorton sprite with a green outline, so that no key appears
	/// selected.
	/// </summary>
	private void SetBtnSpriteAllActive()
	{
		for (int i = 0; i < buttons.Length; i++)
        {
            string sprite = "unit_btn_sorton01";
            buttons[i].SetState(UIButtonColor.State.Normal, false);
			buttons[i].normalSprite = sprite;
            buttons[i].pressedSprite = sprite;
            buttons[i].hoverSprite = sprite;
            buttons[i].disabledSprite = sprite;
            OokamiUtil.SetLabelOutlineS(buttonsLabel[i] ,buttonsLabel[i].text , UtilColor.White , UtilColor.GreenOutLine);
        }
	}
	/// <summary>
	/// One sprite goes into all four state slots, so a button looks the same when normal, pressed,
	/// hovered or disabled. An index outside 0 to Length-1 leaves no button highlighted.
	/// </summary>
	private void InitBtn(int index)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            bool bActive = (i == index);
            string sprite = bActive ? "unit_btn_sortoff01" : "unit_btn_sorton01";
            buttons[i].SetState(UIButtonColor.State.Normal, false);
			buttons[i].normalSprite = sprite;
            buttons[i].pressedSprite = sprite;
            buttons[i].hoverSprite = sprite;
            buttons[i].disabledSprite = sprite;
            OokamiUtil.SetLabelOutlineS(buttonsLabel[i] ,buttonsLabel[i].text , UtilColor.White , bActive ? UtilColor.BrownOutLine : UtilColor.GreenOutLine);
        }
    }
	
	void OnEnable()
	{
	}

    /// <summary>
    /// 昇順降順ボタンのSpriteを変更
    /// </summary>
    private void SetSpriteIsAscDescButton()
    {
        // Reads the ascending flag from player data. When it is true, buttonAsc is put in Pressed
        // with setting02 and buttonDesc in Normal with setting01; when it is false, the two swap.
        if (PlayerManager.Instance.GetMyData().m_SelectSortUnitIsAsc)
        {
            buttonAsc.SetState(UIButtonColor.State.Pressed, false);
            buttonDesc.SetState(UIButtonColor.State.Normal, false);

            string spriteButtonOn = "common_btn_setting02";
            string spriteButtonOff = "common_btn_setting01";

            buttonAsc.normalSprite
            = buttonAsc.pressedSprite
            = buttonAsc.hoverSprite
            = buttonAsc.disabledSprite
            = spriteButtonOn;

            buttonDesc.normalSprite
            = buttonDesc.pressedSprite
            = buttonDesc.hoverSprite
            = buttonDesc.disabledSprite
            = spriteButtonOff;
        }
        else
        {
            buttonAsc.SetState(UIButtonColor.State.Normal, false);
            buttonDesc.SetState(UIButtonColor.State.Pressed, false);
            
            string spriteButtonOff = "common_btn_setting01";
            string spriteButtonOn = "common_btn_setting02";

            buttonAsc.normalSprite
            = buttonAsc.pressedSprite
            = buttonAsc.hoverSprite
            = buttonAsc.disabledSprite
            = spriteButtonOff;

            buttonDesc.normalSprite
            = buttonDesc.pressedSprite
            = buttonDesc.hoverSprite
            = buttonDesc.disabledSprite
            = spriteButtonOn;
        }
    }
	
	/// <summary>
    /// レベルMAX表示ボタン
    /// </summary>
    private void SetSpriteLvMaxDispButton(bool flg, UIButton button1 ,UIButton button2)
    {
        // Two-button toggle. flg true marks button1 as chosen (Pressed, setting02) and button2 as
        // not (Normal, setting01), and false does the reverse. OnClickIsAsc and OnClickIsDesc also
        // use it for the ascending/descending pair.
        if (flg)
        {
            button1.SetState(UIButtonColor.State.Pressed, false);
            button2.SetState(UIButtonColor.State.Normal, false);

            string spriteButtonOn = "common_btn_setting02";
            string spriteButtonOff = "common_btn_setting01";

            button1.normalSprite
            = button1.pressedSprite
            = button1.hoverSprite
            = button1.disabledSprite
            = spriteButtonOn;

            button2.normalSprite
            = button2.pressedSprite
            = button2.hoverSprite
            = button2.disabledSprite
            = spriteButtonOff;
        }
        else
        {
            button1.SetState(UIButtonColor.State.Normal, false);
            button2.SetState(UIButtonColor.State.Pressed, false);
            
            string spriteButtonOff = "common_btn_setting01";
            string spriteButtonOn = "common_btn_setting02";

            button1.normalSprite
            = button1.pressedSprite
            = button1.hoverSprite
            = button1.disabledSprite
            = spriteButtonOff;

            button2.normalSprite
            = button2.pressedSprite
            = button2.hoverSprite
            = button2.disabledSprite
            = spriteButtonOn;
        }
    }

    /// <summary>
    /// お気に入り
    /// </summary>
    public void OnClickFavorite()
    {
        // Each sort-key handler passes its eUnitSortIndex value to OnClick, then plays the confirm
        // sound.
        OnClick((int)MyUserData.eUnitSortIndex.Favorite);

        OokamiSoundManager.PlaySeOk();
    }

    /// <summary>
    /// 入手日
    /// </summary>
    public void OnClickGotTime()
    {
        OnClick((int)MyUserData.eUnitSortIndex.GotTime);

        OokamiSoundManager.PlaySeOk();
    }
    /// <summary>
    /// レアリティ
    /// </summary>
    public void OnClickRarerity()
    {
        OnClick((int)MyUserData.eUnitSortIndex.Rarity);

        OokamiSoundManager.PlaySeOk();
    }
    /// <summary>
    /// コスト
    /// </summary>
    public void OnClickCost()
    {
        OnClick((int)MyUserData.eUnitSortIndex.Cost);

        OokamiSoundManager.PlaySeOk();
    }
    /// <summary>
    /// 弾
    /// </summary>
    public void OnClickBulletType()
    {
        OnClick((int)MyUserData.eUnitSortIndex.Bullet);

        OokamiSoundManager.PlaySeOk();
    }
    /// <summary>
    /// 種族
    /// </summary>
    public void OnClickBreedType()
    {
        OnClick((int)MyUserData.eUnitSortIndex.Breed);

        OokamiSoundManager.PlaySeOk();
    }
    /// <summary>
    /// レベル
    /// </summary>
    public void OnClickLevel()
    {
        OnClick((int)MyUserData.eUnitSortIndex.Level);

        OokamiSoundManager.PlaySeOk();
    }
    /// <summary>
    /// HP
    /// </summary>
    public void OnClickHp()
    {
        OnClick((int)MyUserData.eUnitSortIndex.Hp);

        OokamiSoundManager.PlaySeOk();
    }
    /// <summary>
    /// 攻撃力
    /// </summary>
    public void OnClickAtk()
    {
        OnClick((int)MyUserData.eUnitSortIndex.Atk);

        OokamiSoundManager.PlaySeOk();
    }
    /// <summary>
    /// 防御力
    /// </summary>
    public void OnClickDef()
    {
        OnClick((int)MyUserData.eUnitSortIndex.Def);

        OokamiSoundManager.PlaySeOk();
    }
    /// <summary>
    /// 回復力
    /// </summary>
    public void OnClickCure()
    {
        OnClick((int)MyUserData.eUnitSortIndex.Cure);

        OokamiSoundManager.PlaySeOk();
    }
    /// <summary>
    /// unitID
    /// </summary>
    public void OnClickBookno()
    {
        OnClick((int)MyUserData.eUnitSortIndex.bookno);

        OokamiSoundManager.PlaySeOk();
    }
    /// <summary>
    /// Party編成状況 でソート
    /// </summary>
    public void OnClickInParty()
    {
        OnClick((int)MyUserData.eUnitSortIndex.InParty);

        OokamiSoundManager.PlaySeOk();
    }
    /// <summary>
    /// 部隊編成状況 でソート
    /// </summary>
    public void OnClickInCorps()
    {
        OnClick((int)MyUserData.eUnitSortIndex.InCorps);

        OokamiSoundManager.PlaySeOk();
    }

    /// <summary>
    /// クローズ
    /// </summary>
    public void OnClickClose()
    {
        // Compares both live flags with the Init snapshot. For example, if the dialog opened
        // ascending and the player pressed descending, OnClick(m_index) runs. If a flag was
        // switched and then switched back, nothing differs and the popup just closes.
        if (m_AscDescStatusBefore != PlayerManager.Instance.GetMyData().m_SelectSortUnitIsAsc ||
            m_LvMaxDispStatusBefore != PlayerManager.Instance.GetMyData().m_SelectSortUnitIsLvMaxDisp
            )
        {
            OnClick(m_index);
        }
        else
        {
            // Nothing changed, so the popup is closed by its code and OnClick is not called.
            MenuManager.Instance.ClosePopup(code);
        }
        
        // The cancel sound plays on both paths.
        OokamiSoundManager.PlaySeCancel();
    }

    /// <summary>
    /// 昇順を押したとき
    /// </summary>
    public void OnClickIsAsc()
    {
        // The flag is stored in player data at once, which OnClickClose relies on. The pair is
        // repainted through the two-button toggle with buttonAsc as the first button.
        PlayerManager.Instance.GetMyData().m_SelectSortUnitIsAsc = true;

        SetSpriteLvMaxDispButton(true, buttonAsc, buttonDesc);

        OokamiSoundManager.PlaySeOk();
    }
    /// <summary>
    /// 降順を押したとき
    /// </summary>
    public void OnClickIsDesc()
    {
        // false paints buttonDesc, the second button, as the chosen one.
        PlayerManager.Instance.GetMyData().m_SelectSortUnitIsAsc = false;

        SetSpriteLvMaxDispButton(false, buttonAsc, buttonDesc);

        OokamiSoundManager.PlaySeOk();
    }

    /// <summary>
    /// レベルMAX表示 非アクティブ
    /// </summary>
    public void OnClickIsNonLvMaxDisp()
    {
        // buttonNonLvMaxDisp is passed as the second button, so false paints it as chosen.
        PlayerManager.Instance.GetMyData().m_SelectSortUnitIsLvMaxDisp = false;

        SetSpriteLvMaxDispButton(false, buttonLvMaxDisp, buttonNonLvMaxDisp);

        OokamiSoundManager.PlaySeOk();
    }
    /// <summary>
    /// レベルMAX表示 アクティブ
    /// </summary>
    public void OnClickIsLvMaxDisp()
    {
        // true paints buttonLvMaxDisp, the first button, as chosen.
        PlayerManager.Instance.GetMyData().m_SelectSortUnitIsLvMaxDisp = true;

        SetSpriteLvMaxDispButton(true, buttonLvMaxDisp, buttonNonLvMaxDisp);

        OokamiSoundManager.PlaySeOk();
    }
	
	/// <summary>
    /// フィルター画面へ
    /// </summary>
    public void OnClickGoToFilter()
    {
        // Calls the callback directly with eUnitSortIndex.Max instead of going through OnClick,
        // and this handler does not close the popup itself.
        if (callback != null)
		{
			if (callback((int)MyUserData.eUnitSortIndex.Max) == true)
	        {
	        }
		}

        OokamiSoundManager.PlaySeOk();
    }
}
