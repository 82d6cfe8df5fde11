/*
 * Shows the single battle continue prompt with the reward list, the player's orb and moon counts
 * and a cost message, and reports the choice through OnClick indices. Init reads the Hashtable
 * from exParam, checks once whether the cost can be paid, sets the labels and builds the list.
 * SetDepth reveals the list after the creator has finished. Continue sends 1 when payable and 2
 * otherwise; the other button sends 0, at once when continuing is forced, else after a
 * confirmation popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// ==========================================================================
/// <summary>
/// 単体バトルの継続画面表示クラス
/// </summary>
// ==========================================================================
public class SingleBattleContinueDialog : SubDialog {
	[SerializeField] GameObject m_rootObj;
	[SerializeField] GridListItemContainer m_prefab;
	[SerializeField] ScrollListCreator m_creator;
	[SerializeField] UIScrollView m_ScrollView;
	[SerializeField] UIPanel m_ScrollViewPanel;
	[SerializeField] UIScrollBar m_ScrollBar;
	[SerializeField] UISprite m_foreground;
	[SerializeField] UISprite m_background;
	[SerializeField] UISprite m_costItem;
	[SerializeField] UILabel m_costOrbLabel;
	[SerializeField] UILabel m_costMoonLabel;
	[SerializeField] UILabel m_itemLabel;
	[SerializeField] UILabel m_lblContinue;
	[SerializeField] UILabel m_lblGiveUp;

	private bool m_isInit = true;
	private List<SingleBattleGetItemGridItem.InitData> m_InitList;
	/// <summary>
	/// Result of IsEnableBuy in Init; it is not checked again when Continue is tapped.
	/// </summary>
	private bool m_BuyFlag;
	/// <summary>
	/// -1 leaves out the count line in the message.
	/// </summary>
	private int m_continueCount;
	/// <summary>
	/// When true, the second button shows the default center label and sends 0 without
	/// confirmation.
	/// </summary>
	private bool m_isForceContinue;

	// ===========================================================================
	#region BaseDialogアクセッサ
	/// <summary>
	/// ダイアログ初期化関数
	/// </summary>
	/// <param name="param"></param>
	// ===========================================================================
	public override void Init(stDialogEntity param)
	{
		// The list stays invisible until OnSetupDepth has repositioned it.
		m_ScrollViewPanel.alpha = 0f;

		//コスト値段処理
		int val = OokamiConst.CONST_ORB_COST;
		OokamiConst.eCurrencyCd currencyCd = OokamiConst.eCurrencyCd.Orb;
		// val and currencyCd start as the orb cost and orb and are passed by ref; they are not
		// read again here.
		m_BuyFlag = PlayerManager.IsEnableBuy(ref val, ref currencyCd); // 否定のif文使いたくなかったので・・・

		m_costOrbLabel.text = PlayerManager.Instance.GetMyData().GetOrb().ToString();
		m_costMoonLabel.text = PlayerManager.Instance.GetMyData().GetMoon().ToString();

		Hashtable tmpHashtable = (param.exParam as Hashtable);

		// 引数から読み込み
		m_InitList = tmpHashtable["RewardList"] as List<SingleBattleGetItemGridItem.InitData>;
		this.callback = tmpHashtable["callback"] as DialogCallback;
		// Read without checks; the cast throws if "continueCount" is missing or not a boxed int.
		m_continueCount = (int)tmpHashtable["continueCount"];
		string str = string.Format(TextGetter.Get("Single_Battle_Continue_Message"), PlayerManager.Instance.GetCostMessage());
		// Any value but -1, 0 included, adds the count line to the message.
		if (m_continueCount != -1)
		{
			str += string.Format(TextGetter.Get("Single_Battle_Continue_Cont_message"), m_continueCount);
		}
		OokamiUtil.SetLabelL(this.lbTitle, param.title);
		OokamiUtil.SetLabelSForDialog(this.lbMessage, str);

		OokamiUtil.SetLabelM(m_lblContinue, TextGetter.Get("Single_Battle_Continue"));
		// The cast throws if "forceContinue" is missing.
		m_isForceContinue = (bool)tmpHashtable["forceContinue"];
		if (m_isForceContinue)
		{
			OokamiUtil.SetLabelS(m_lblGiveUp, TextGetter.Get("Dialog_DefaultBtn_Center"));
		}
		else
		{
			OokamiUtil.SetLabelS(m_lblGiveUp, TextGetter.Get("Single_Battle_Continue_GiveUp"));
		}

		m_creator.SetSetupAnim(false, true);
		OnCreateList(m_InitList);
	}

	// ===========================================================================
	/// <summary>
	/// サイズの設定
	/// </summary>
	/// <param name="size"></param>
	// ===========================================================================
	public override void SetSize(Vector2 size) {
	}
	#endregion

	// ===========================================================================
	/// <summary>
	/// 深度設定
	/// </summary>
	/// <param name="index"></param>
	// ===========================================================================
	public override int SetDepth(int index, BasePopup.ePopupKind kind = BasePopup.ePopupKind.Normal) {
		int bgDepth = base.SetDepth(index, kind);

		// The list layout is finished by a coroutine on MenuManager; the base depth is returned
		// unchanged.
		MenuManager.Instance.StartCoroutine(OnSetupDepth(bgDepth + 1));

		return bgDepth;
	}

	// ===========================================================================
	/// <summary>
	/// 深度設定後のコールバック
	/// </summary>
	/// <param name="depth"></param>
	/// <returns></returns>
	// ===========================================================================
	private IEnumerator OnSetupDepth(int depth){
		// Waits frame by frame until the creator has built its items.
		while (!m_creator.initFinish) {
			yield return null;
		}

		m_creator.Reposition();
		m_creator.GetScrollView().UpdatePosition();
		m_ScrollViewPanel.alpha = 1f;

		if(m_ScrollView.enabled){
			// A horizontal soft edge of 10 is applied only when scrolling is enabled.
			m_ScrollViewPanel.clipSoftness = new Vector2(10f, 0f);
		}
	}

	// ===========================================================================
	/// <summary>
	/// リスト生成
	/// </summary>
	/// <param name="initList"></param>
	// ===========================================================================
	public void OnCreateList(List<SingleBattleGetItemGridItem.InitData> initList) {
		MenuManager.CreateList(m_creator, m_prefab, ref m_isInit, initList);
	}

	//イベント
	//ボタン
	public void OnClickClose() {

		// Forced: cancel sound and index 0, with no confirmation.
		if (m_isForceContinue)
		{
			OokamiSoundManager.PlaySeCancel();
			OnClick(0);
		}
		else
		{
			OokamiSoundManager.PlaySeOk();
			// Yes plays the OK sound and sends 0; No does nothing else. Both handlers return true.
			MenuManager.Instance.ShowPopupTwoBtnPlane(string.Empty, TextGetter.Get("Single_Battle_Menu_Popup_ReCheckContinueMessage"),
                                                      () =>
			                                          {
				OokamiSoundManager.PlaySeOk();
				OnClick(0);
				return true;
			}, TextGetter.Get("Single_Battle_Menu_Popup_ReCheckContinueYes"),
                                                      () =>
			                                          {
				return true;
			}, TextGetter.Get("Single_Battle_Menu_Popup_ReCheckContinueNo"),
			                                          eTextAnchor.Center, false);
		}
	}

	public void OnClickContinue() {
		OokamiSoundManager.PlaySeOk();
		// 1 when the cost was payable at Init, 2 otherwise; the caller's callback decides what
		// each means.
		if (m_BuyFlag) {
			OnClick(1);
		} else {
			OnClick(2);
		}
	}
}
