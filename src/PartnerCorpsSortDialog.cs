/*
 * Shows a sort-key picker for partner lists, with nine key buttons and a pair of
 * ascending/descending buttons. Init reads the last key index and a close callback from a
 * Hashtable and marks that key's button as selected. It then sets the direction buttons from the
 * player's stored direction value and fills all labels. Direction buttons write that stored value
 * directly (0 for ascending, 1 for descending), while key buttons go through the base OnClick with
 * their index. On close, the direction remembered at open time decides whether the last key is
 * sent again through OnClick or the popup is simply closed, and the close callback receives that
 * remembered value.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// 相方ソートダイアログ
/// </summary>
public class PartnerCorpsSortDialog : SubDialog {
	/// <summary>
	/// Parallel to buttonsLabel: index i of each array belongs to the same sort key. Init writes
	/// labels 0 to 8, so both arrays need at least nine entries, in the order the click handlers
	/// use (0 friend through 8 defence).
	/// </summary>
	public UIButton[]buttons;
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
	/// Index of the sort key that was active when the dialog opened. It stays 0 when no Hashtable
	/// is passed, so the first button is then shown as selected. It is also sent again on close
	/// when the direction has changed.
	/// </summary>
	private int m_index;

	//コールバック呼び出し
	private Action<int> m_callback;

	//Msg_Descフラグ
	private bool m_LvMaxDispActiveFlg=false;

	//初期表示時の昇順降順状態
	private bool m_AscDescStatusBefore;

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Init( BaseDialog.stDialogEntity param ) {
        lbTitle.text  = param.title;
        callback = param.btnFunc;
		// If exParam is absent or of another type, the as-cast gives null and the lastSortNum and
		// callbackClosed reads below are skipped.
		System.Collections.Hashtable ht = param.exParam as System.Collections.Hashtable;
	//Msg_Descフラグにて今選択されている昇順、降順状態を保存しておく
		int IsAscDesc = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().m_SelectSortPartnerUserIsAsc;
		m_AscDescStatusBefore = ( IsAscDesc==1)?true:false;

		if( ht != null ){
			// The stored value must be a boxed int; unboxing anything else throws.
			m_index = (int)ht["lastSortNum"];
			m_callback = ht["callbackClosed"] as Action<int>;
        }

        InitBtn( m_index );

		//昇順(A)降順(D)ボタン スプライトのセット
		SetSpriteIsAscDescButton();

        buttonsLabel[0].text  = TextGetter.Get( "SingleBattle_PartnerSelectMenu_SortFriend" );
        buttonsLabel[1].text  = TextGetter.Get( "SingleBattle_PartnerSelectMenu_SortLogin" );
        buttonsLabel[2].text  = TextGetter.Get( "SingleBattle_PartnerSelectMenu_SortNeedCoin" );
        buttonsLabel[3].text  = TextGetter.Get( "SingleBattle_PartnerSelectMenu_SortRank" );
        buttonsLabel[4].text  = TextGetter.Get( "SingleBattle_PartnerSelectMenu_SortPower" );
        buttonsLabel[5].text  = TextGetter.Get( "SingleBattle_PartnerSelectMenu_SortAttribute" );
        buttonsLabel[6].text  = TextGetter.Get( "SingleBattle_PartnerSelectMenu_SortCorpsHp" );
        buttonsLabel[7].text  = TextGetter.Get( "SingleBattle_PartnerSelectMenu_SortCorpsAtk" );
        buttonsLabel[8].text  = TextGetter.Get( "SingleBattle_PartnerSelectMenu_SortCorpsDef" );

		lblAscBtn.text  = TextGetter.Get( "SingleBattle_PartnerSelectMenu_SortAsc" );
        lblDescBtn.text = TextGetter.Get( "SingleBattle_PartnerSelectMenu_SortDesc" );

        // Replaces the title taken from param.title at the top of Init.
        lbTitle.text = TextGetter.Get( "SingleBattle_PartnerSelectMenu_SortTitle" );
    }

	//全部のボタンを有効にする
	private void SetBtnSpriteAllActive(){
		for(int i=0;i<buttons.Length;i++){
			string spritename = "unit_btn_sorton01";
			buttons[i].SetState(UIButtonColor.State.Normal, false);
			buttons[i].normalSprite = spritename;
			buttons[i].pressedSprite = spritename;
			buttons[i].hoverSprite = spritename;
			buttons[i].disabledSprite = spritename;
			
			OokamiUtil.SetLabelOutlineS
				( buttonsLabel[i], buttonsLabel[i].text, UtilColor.White, UtilColor.GreenOutLine );
		}
	}

	/// <summary>
	/// 指定したインデックスを押下できない
	/// </summary>
	/// <param name="index"></param>
	private void InitBtn( int index ) {
		for( int i = 0; i < buttons.Length; i++ ){
            bool  isSelected = false;
			string spritename = "unit_btn_sorton01";
			if( i == index ) {
				spritename = "unit_btn_sortoff01";
				isSelected = true;
			}
			buttons[i].SetState(UIButtonColor.State.Normal, false);
			buttons[i].normalSprite = spritename;
			buttons[i].pressedSprite = spritename;
			buttons[i].hoverSprite = spritename;
			buttons[i].disabledSprite = spritename;

            OokamiUtil.SetLabelOutlineS
                ( buttonsLabel[i], buttonsLabel[i].text, UtilColor.White
                  , (isSelected) ? UtilColor.BrownOutLine : UtilColor.GreenOutLine );
		}
	}

	private void OnEnable()
	{
	}

	//昇順(A)降順(D)ボタン選択された時として、スプライトとデータ側のステータスIDをセットするメソッド
	private void SetSpriteIsAscDescButton()
	{
		// A stored value of 0 puts the ascending button into Pressed with setting02 and the
		// descending one into Normal with setting01; any other value does the reverse.
		// OnClickIsAsc and OnClickIsDesc reach the same look through SetSpriteLvMaxDispButton.
		if(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().m_SelectSortPartnerUserIsAsc==0)
		{
			buttonAsc.SetState(UIButtonColor.State.Pressed, false);
			buttonDesc.SetState(UIButtonColor.State.Normal, false);

			//昇順(A)降順(D)ボタン切り替え
			string spritename = "common_btn_setting02";
			buttonAsc.normalSprite = spritename;
			buttonAsc.pressedSprite = spritename;
			buttonAsc.hoverSprite = spritename;
			buttonAsc.disabledSprite = spritename;

			spritename = "common_btn_setting01";
			buttonDesc.normalSprite = spritename;
			buttonDesc.pressedSprite = spritename;
			buttonDesc.hoverSprite = spritename;
			buttonDesc.disabledSprite = spritename;
		}
		else
		{
			buttonAsc.SetState(UIButtonColor.State.Normal, false);
			buttonDesc.SetState(UIButtonColor.State.Pressed, false);

			//昇順(A)降順(D)ボタン切り替え
			string spritename = "common_btn_setting01";
			buttonAsc.normalSprite = spritename;
			buttonAsc.pressedSprite = spritename;
			buttonAsc.hoverSprite = spritename;
			buttonAsc.disabledSprite = spritename;

			spritename = "common_btn_setting02";
			buttonDesc.normalSprite = spritename;
			buttonDesc.pressedSprite = spritename;
			buttonDesc.hoverSprite = spritename;
			buttonDesc.disabledSprite = spritename;
		}		
	}

	//最大Lvメッセージ表示、非表示ボタン選択された時として、スプライトとデータ側のステータスフラグをセットするメソッド
	private void SetSpriteLvMaxDispButton( bool flg, UIButton button1, UIButton button2 )
	{
		// With flg true, button1 gets Pressed and setting02, and button2 gets Normal and
		// setting01; false swaps them. The direction handlers pass the ascending button as
		// button1, so true means ascending.
		if(flg == true)
		{
			button1.SetState(UIButtonColor.State.Pressed, false);
			button2.SetState(UIButtonColor.State.Normal, false);

			//最大Lvメッセージ表示、非表示ボタン切り替え
			string spritename = "common_btn_setting02";
			button1.normalSprite = spritename;
			button1.pressedSprite = spritename;
			button1.hoverSprite = spritename;
			button1.disabledSprite = spritename;

			spritename = "common_btn_setting01";
			button2.normalSprite = spritename;
			button2.pressedSprite = spritename;
			button2.hoverSprite = spritename;
			button2.disabledSprite = spritename;
		}
		else
		{
			button1.SetState(UIButtonColor.State.Normal, false);
			button2.SetState(UIButtonColor.State.Pressed, false);

			//最大Lvメッセージ表示、非表示ボタン切り替え
			string spritename = "common_btn_setting01";
			button1.normalSprite = spritename;
			button1.pressedSprite = spritename;
			button1.hoverSprite = spritename;
			button1.disabledSprite = spritename;

			spritename = "common_btn_setting02";
			button2.normalSprite = spritename;
			button2.pressedSprite = spritename;
			button2.hoverSprite = spritename;
			button2.disabledSprite = spritename;
		}		
	}

	/// <summary>
	/// Each key handler passes its fixed index to the base OnClick before playing the confirm
	/// sound; the indices 0 to 8 match the label order set in Init.
	/// </summary>
	public void OnClickFriend(){
		OnClick(0);
        OokamiSoundManager.PlaySeOk();
	}
	public void OnClickLogin(){
		OnClick(1);
        OokamiSoundManager.PlaySeOk();
	}
	public void OnClickCoin(){
		OnClick(2);
        OokamiSoundManager.PlaySeOk();
	}
	public void OnClickRank(){
		OnClick(3);
        OokamiSoundManager.PlaySeOk();
	}
	public void OnClickPower(){
		OnClick(4);
        OokamiSoundManager.PlaySeOk();
	}
	public void OnClickAttribute(){
		OnClick(5);
        OokamiSoundManager.PlaySeOk();
	}
    public void OnClickHp()
    {
        OnClick(6);
        OokamiSoundManager.PlaySeOk();
    }
    public void OnClickAtk()
    {
        OnClick(7);
        OokamiSoundManager.PlaySeOk();
    }
    public void OnClickDef()
    {
        OnClick(8);
        OokamiSoundManager.PlaySeOk();
    }

	public void OnClickClose(){

	  //Msg_Desc選択フラグ
		int IsAscDescNow = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().m_SelectSortPartnerUserIsAsc;
		bool SelectAscDescFlgNow = (IsAscDescNow==1)?true:false;

		// If the direction changed, the last sort key is sent again through OnClick instead of
		// closing here; otherwise the popup is closed. For example, opened with 0 and switched to
		// 1: m_AscDescStatusBefore is false and the current flag is true, so OnClick(m_index)
		// runs.
		if( m_AscDescStatusBefore != SelectAscDescFlgNow )
        {
			OnClick(m_index);
		}
		else
		{
			SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup( code );
		}

        if( m_callback != null ) {
            // The callback gets the direction from open time, not the current one.
            m_callback(m_AscDescStatusBefore==true?1:0);
        }
        OokamiSoundManager.PlaySeCancel();
	}


	//昇順ボタンクリック時
	public void OnClickIsAsc(){
		//PlayerManagerのフィールドに反映
		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().m_SelectSortPartnerUserIsAsc = 0;
		//昇順(A)降順(D)ボタン すぷらいと
		SetSpriteLvMaxDispButton(true,buttonAsc, buttonDesc);
        OokamiSoundManager.PlaySeOk();
	}
	//降順ボタンクリック時
	public void OnClickIsDesc(){
		//PlayerManagerのフィールドに反映
		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().m_SelectSortPartnerUserIsAsc = 1;
		//昇順(A)降順(D)ボタン すぷらいと
		SetSpriteLvMaxDispButton(false,buttonAsc, buttonDesc);
        OokamiSoundManager.PlaySeOk();
	}

    /// <summary>
    /// ステータスによる絞り込み
    /// </summary>
    public void OnClickGoToFilter(){
        // Sends 14 to the callback taken from param.btnFunc in Init; nothing is sent if Init got
        // no btnFunc.
        if( callback != null ) {
            if( callback(14) )
            {
            }
        }
        OokamiSoundManager.PlaySeOk();
    }
}
