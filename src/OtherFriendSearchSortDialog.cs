/*
 * Lets the player choose a sort key and a sort direction for a friend list. Init reads the last
 * key index, the friend category and the direction from a Hashtable, highlights the matching
 * buttons and fills the direction labels with localized text. Direction taps write ASC or DESC
 * straight into the player data array entry for the current category. OnDestroy then passes that
 * entry to SaveSelectSortFriendUserIsAsc. Key buttons forward a fixed index to the inherited
 * OnClick, and the filter button calls the dialog callback.
 */
using UnityEngine;
using System.Collections;

public class OtherFriendSearchSortDialog : SubDialog
{
    /// <summary>
    /// Key buttons and their labels are paired by index, so buttonsLabel needs at least as many
    /// entries as buttons or the loops throw.
    /// </summary>
    public UIButton[] buttons;
    public UILabel[] buttonsLabel;

    [SerializeField]
    private UIButton buttonAsc;
    [SerializeField]
    private UIButton buttonDesc;
    [SerializeField]
    private UIButton buttonGoToFilter;
    [SerializeField]
    private UILabel lblAscBtn;
    [SerializeField]
    private UILabel lblDescBtn;

    /// <summary>
    /// Index of the highlighted key button, read from lastSortNum; it stays 0 when no Hashtable is
    /// given.
    /// </summary>
    private int m_index = 0;

    /// <summary>
    /// Category used to index the player's per-category direction array, both on direction taps and
    /// in OnDestroy.
    /// </summary>
    private int m_tmpCategory = 0;
    private int m_tmpSortCode = 0;
    /// <summary>
    /// Direction read at Init: 0 shows ascending, and any other value shows descending.
    /// </summary>
    private int m_tmpSortAsc = 0;

    /// <summary>
    /// ASC is 0 and DESC is 1; these are the values written into the player data.
    /// </summary>
    private enum eSortCd
    {
        ASC,                //!< 昇順
        DESC,               //!< 降順
    }

    public override void Init(stDialogEntity param)
    {
        lbTitle.text = param.title;
        callback = param.btnFunc;
        
        Hashtable ht = param.exParam as Hashtable;
        
        m_tmpSortCode = 0;          // デフォルト
        m_tmpCategory = 0;          // デフォルト
        m_tmpSortAsc = 0;           // デフォルト
        // Without a Hashtable, all three values keep their defaults; with one, all three keys must
        // hold boxed ints or the casts throw.
        if (ht != null)
        {
            m_index = (int)ht["lastSortNum"];
            m_tmpCategory = (int)ht ["friendCategory"];
            m_tmpSortAsc = (int)ht ["sortAsc"];
        }

        InitBtn(m_index);

        SetSpriteIsAscDescButton(m_tmpSortAsc);

        lblAscBtn.text = TextGetter.Get("UnitSort_Btn_Asc");
        lblDescBtn.text = TextGetter.Get("UnitSort_Btn_Desc");
    }

    /// <summary>
    /// Gives every key button the unselected sprite and green outline.
    /// </summary>
    private void SetBtnSpriteAllActive()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            string normal = "unit_btn_sorton01";

            buttons[i].SetState(UIButtonColor.State.Normal, false);
            buttons[i].normalSprite = normal;
            buttons[i].pressedSprite = normal;
            buttons[i].hoverSprite = normal;
            buttons[i].disabledSprite = normal;

            OokamiUtil.SetLabelOutlineS(buttonsLabel[i], buttonsLabel[i].text, UtilColor.White, UtilColor.GreenOutLine);
        }
    }

    /// <summary>
    /// The button at index gets the selected sprite and brown outline, and all others get the
    /// unselected sprite and green outline. All four state sprites share one name, so a button
    /// looks the same when hovered or pressed. An index outside the array leaves every button
    /// unselected.
    /// </summary>
    private void InitBtn(int index)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            bool isPress = (i == index);

            string normal = isPress ? "unit_btn_sortoff01" : "unit_btn_sorton01";

            buttons[i].SetState(UIButtonColor.State.Normal, false);
            buttons[i].normalSprite = normal;
            buttons[i].pressedSprite = normal;
            buttons[i].hoverSprite = normal;
            buttons[i].disabledSprite = normal;
            
            OokamiUtil.SetLabelOutlineS(buttonsLabel[i], buttonsLabel[i].text, UtilColor.White, isPress ? UtilColor.BrownOutLine : UtilColor.GreenOutLine);
        }
    }

    void OnEnable()
    {
    }

    /// <summary>
    /// Passes the in-memory direction for m_tmpCategory to the save call, so the direction taps
    /// reach it only when the dialog is destroyed.
    /// </summary>
    void OnDestroy()
    {
        // リストのソート指定アイコンを保存
        SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData ().SaveSelectSortFriendUserIsAsc (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData ().m_SelectSortFriendUserIsAscs [m_tmpCategory], (FriendListMenu.eFriendTabCategory)m_tmpCategory);
    }

    public void OnClickFriend()
    {
        // Each key handler passes a fixed index: OnClickLogin 0, OnClickRegistDate 1,
        // OnClickFriend 2, OnClickUserRank 3, OnClickPower 4, OnClickAttribute 5, OnClickHp 6,
        // OnClickAtk 7, OnClickDef 8.
        OnClick(2);
        OokamiSoundManager.PlaySeOk();
    }
    
    public void OnClickRegistDate()
    {
        OnClick(1);
        OokamiSoundManager.PlaySeOk();
    }

    // 最終ログイン時間で逆順ソート
    public void OnClickLogin()
    {
        OnClick(0);
        OokamiSoundManager.PlaySeOk();
    }

    // マスター経験値で昇順にソート
    public void OnClickUserRank()
    {
        OnClick(3);
        OokamiSoundManager.PlaySeOk();
    }
    
    // 戦力で昇順にソート
    public void OnClickPower()
    {
        OnClick(4);
        OokamiSoundManager.PlaySeOk();
    }
    
    // ユニットの属性で昇順にソート
    public void OnClickAttribute()
    {
        OnClick(5);
        OokamiSoundManager.PlaySeOk();
    }
    
    // ユニットのHPで昇順にソート
    public void OnClickHp()
    {
        OnClick(6);
        OokamiSoundManager.PlaySeOk();
    }
    
    // ユニットの攻撃力で昇順にソート
    public void OnClickAtk()
    {
        OnClick(7);
        OokamiSoundManager.PlaySeOk();
    }

    // ユニットの防御力で昇順にソート
    public void OnClickDef()
    {
        OnClick(8);
        OokamiSoundManager.PlaySeOk();
    }
    
    /// <summary>
    /// Closes by popup code and runs no callback.
    /// </summary>
    public void OnClickClose()
    {
        // ポップアップを消す
        MenuManager.Instance.ClosePopup(code);
        OokamiSoundManager.PlaySeCancel();
    }

    //! 昇順ボタン
    public void OnClickIsAsc ()
    {
        // リストのソート指定アイコンを保存
        SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().m_SelectSortFriendUserIsAscs [m_tmpCategory] = (int)eSortCd.ASC;
        // Only the in-memory player entry changes here; flag true restyles the buttons the same
        // way SetSpriteIsAscDescButton does for ASC.
        SetSpriteLvMaxDispButton(true, buttonAsc, buttonDesc);
        OokamiSoundManager.PlaySeOk();

    }
    //! 降順ボタン
    public void OnClickIsDesc ()
    {
        // リストのソート指定アイコンを保存
        SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().m_SelectSortFriendUserIsAscs [m_tmpCategory] = (int)eSortCd.DESC;
        // Flag false gives the descending look.
        SetSpriteLvMaxDispButton(false, buttonAsc, buttonDesc);
        OokamiSoundManager.PlaySeOk();
    }

    //! フイルタ画面へのボタン
    public void OnClickGoToFilter ()
    {
        // Passes FriendListMenu.eFriendSortCd.Num to the stored callback, which is skipped when
        // null; the dialog stays open.
        if (callback != null && callback((int)FriendListMenu.eFriendSortCd.Num))
        {
        }
        OokamiSoundManager.PlaySeOk();
    }


    /// <summary>
    /// The selected direction gets the pressed state, the setting02 sprite and a brown outline, and
    /// the other gets normal, setting01 and green.
    /// </summary>
    private void SetSpriteIsAscDescButton(int code)
    {
        if (code == (int)eSortCd.ASC)
        {
            // 降順が押せるようにする
            buttonAsc.SetState(UIButtonColor.State.Pressed, false);
            buttonDesc.SetState(UIButtonColor.State.Normal, false);

            string normalAsc = "common_btn_setting02";
            buttonAsc.normalSprite = normalAsc;
            buttonAsc.pressedSprite = normalAsc;
            buttonAsc.hoverSprite = normalAsc;
            buttonAsc.disabledSprite = normalAsc;

            string normalDesc = "common_btn_setting01";
            buttonDesc.normalSprite = normalDesc;
            buttonDesc.pressedSprite = normalDesc;
            buttonDesc.hoverSprite = normalDesc;
            buttonDesc.disabledSprite = normalDesc;

            lblAscBtn.effectColor =  UtilColor.BrownOutLine;
            lblDescBtn.effectColor = UtilColor.GreenOutLine;

            
        }
        else
        {
            // 昇順が押せるようにする
            buttonAsc.SetState(UIButtonColor.State.Normal, false);
            buttonDesc.SetState(UIButtonColor.State.Pressed, false);
            
            string normalAsc = "common_btn_setting01";
            buttonAsc.normalSprite = normalAsc;
            buttonAsc.pressedSprite = normalAsc;
            buttonAsc.hoverSprite = normalAsc;
            buttonAsc.disabledSprite = normalAsc;
            
            string normalDesc = "common_btn_setting02";
            buttonDesc.normalSprite = normalDesc;
            buttonDesc.pressedSprite = normalDesc;
            buttonDesc.hoverSprite = normalDesc;
            buttonDesc.disabledSprite = normalDesc;

            lblAscBtn.effectColor = UtilColor.GreenOutLine;
            lblDescBtn.effectColor =  UtilColor.BrownOutLine;
        }
        
    }
    /// <summary>
    /// Outline colours always go to lblAscBtn and lblDescBtn, whatever buttons are passed, so both
    /// calls here pass buttonAsc as button1 and buttonDesc as button2.
    /// </summary>
    private void SetSpriteLvMaxDispButton(bool flg, UIButton button1, UIButton button2)
    {
        if (flg)
        {
            button1.SetState(UIButtonColor.State.Pressed, false);
            button2.SetState(UIButtonColor.State.Normal, false);
            
            string normal = "common_btn_setting02";
            button1.normalSprite = normal;
            button1.pressedSprite = normal;
            button1.hoverSprite = normal;
            button1.disabledSprite = normal;
            
            normal = "common_btn_setting01";
            button2.normalSprite = normal;
            button2.pressedSprite = normal;
            button2.hoverSprite = normal;
            button2.disabledSprite = normal;
            
            lblAscBtn.effectColor =  UtilColor.BrownOutLine;
            lblDescBtn.effectColor =  UtilColor.GreenOutLine;
            
        }
        else
        {
            button1.SetState(UIButtonColor.State.Normal, false);
            button2.SetState(UIButtonColor.State.Pressed, false);
            
            string normal = "common_btn_setting01";
            button1.normalSprite = normal;
            button1.pressedSprite = normal;
            button1.hoverSprite = normal;
            button1.disabledSprite = normal;
            
            normal = "common_btn_setting02";
            button2.normalSprite = normal;
            button2.pressedSprite = normal;
            button2.hoverSprite = normal;
            button2.disabledSprite = normal;
            
            lblAscBtn.effectColor =  UtilColor.GreenOutLine;
            lblDescBtn.effectColor =  UtilColor.BrownOutLine;
        }
    }

}
