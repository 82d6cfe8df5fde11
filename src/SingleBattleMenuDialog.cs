/*
 * Runs a battle menu popup that shows the win condition, the continue count and a scrollable
 * reward list, with close and give-up buttons. Init fills the labels from the exParam Hashtable,
 * stores the callback and starts building the list while the scroll panel is hidden. When the
 * dialog receives its depth, SetDepth starts a coroutine that waits for the list creator to
 * finish, then shows the panel and lays out the list. Close calls OnClick(0) at once; give-up
 * calls OnClick(1) only after the player confirms.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SingleBattleMenuDialog : SubDialog
{
    /// <summary>
    /// Each value is cast to an index into m_labels, so the inspector order of the labels must
    /// match: WinCondition is 0 and BtnGiveUp is 3.
    /// </summary>
    public enum eLabelType
    {
        WinCondition,
        ContinueCount,
        BtnClose,
        BtnGiveUp
    }

    // 初期化データ
    public class InitData
    {
        /// <summary>
        /// The setters are private, so the values are fixed once the constructor has run.
        /// </summary>
        public InitData(string pStageName, string pStageDesc, string pWinCondition, int pContinueCount, string pItemList)
        {
            stageName      = pStageName;
            stageDesc      = pStageDesc;
            winCondition   = pWinCondition;
            continueCount  = pContinueCount;
            itemList       = pItemList;
        }
        public string stageName     { get; private set; }
        public string stageDesc     { get; private set; }
        public string winCondition  { get; private set; }
        public int continueCount    { get; private set; }
        public string itemList      { get; private set; }
    };

    // シーン上に生成されているオブジェクトにアタッチ
    [SerializeField]
    private GameObject m_rootObj;                       // コンテンツのルートオブジェクト
    [SerializeField]
    private GridListItemContainer m_prefab;             // リストで使用するプレハブ
    [SerializeField]
    private ScrollListCreator m_creator;                // 各アイテムリスト生成用クラス
    [SerializeField]
    private UIScrollView m_ScrollView;                  // リストビュー（初期化が終わったらPanelを表示する）
    [SerializeField]
    private UIPanel m_ScrollViewPanel;                  // リストビューのパネル（初期化が終わったら表示する）
    [SerializeField]
    private UIScrollBar m_ScrollBar;                    // スクロールバー（リストビューで使用するのでスクロールできない場面では非表示にする）
    [SerializeField]
    private UISprite m_foreground;                      // スクロールバー前景画像
    [SerializeField]
    private UISprite m_background;                      // スクロールバー後景画像
    [SerializeField]
    private DecorationUI m_decoWindow;                  // 装飾窓枠オブジェクト
    [SerializeField]
    private UILabel[] m_labels;                         // ラベル

    private List<SingleBattleGetItemGridItem.InitData> m_InitList; // 初期化データ

    /// <summary>
    /// Passed by ref to MenuManager.CreateList, which can read and change it.
    /// </summary>
    private bool m_isInit = true;   // リスト生成中かどうかの判定フラグ（外からの呼び出しでResetメソッドが呼ばれる対策）

    public override void Init(BaseDialog.stDialogEntity param)
    {
        m_ScrollViewPanel.alpha = 0f;                                  // 描画開始したらスクロールビュー用のパネルは不可視状態にしておく（親のSetPosition()を呼び終わるまで表示したくない）

        OokamiUtil.SetLabelL(lbTitle, param.title);
        OokamiUtil.SetLabelSForDialog(lbMessage, param.message);
        // exParam must be a Hashtable. RewardList and callback are read without a ContainsKey
        // check, so a missing key gives null.
        Hashtable htParam = param.exParam as Hashtable;
        if (htParam.ContainsKey("WinCondition"))
        {
            SetText(eLabelType.WinCondition, htParam["WinCondition"].ToString());
        }
        if (htParam.ContainsKey("ContinueCount"))
        {
            // The unboxing cast needs a boxed int. A negative count is shown as "∞": -1 gives "∞"
            // and 3 gives "3" in the format text.
            int ccount = (int)htParam["ContinueCount"];
            SetText(eLabelType.ContinueCount, string.Format(TextGetter.Get("FrontLine_Continue_Count"), (ccount < 0 ? "∞" : ccount.ToString())));
        }

        SetText(eLabelType.BtnClose, TextGetter.Get("Single_Battle_Menu_Popup_Close"));
        SetText(eLabelType.BtnGiveUp, TextGetter.Get("Single_Battle_Menu_Popup_GiveUp"));

        m_InitList = htParam["RewardList"] as List<SingleBattleGetItemGridItem.InitData>;
        callback = htParam["callback"] as DialogCallback;

        m_creator.SetSetupAnim(false);  // セットアップアニメーションを再生させない（出現演出で問題が出るので）
        OnCreateList(m_InitList); 
    }

    /// <summary>
    /// The size that is passed in is ignored.
    /// </summary>
    public override void SetSize(Vector2 size)
    {
        // 何もしない
    }

    // 深度を更新する
    public override int SetDepth(int index, ePopupKind kind = ePopupKind.Normal)
    {
        int ret = base.SetDepth(index, kind);
        // The coroutine runs on the MenuManager instance, not on this dialog, and the depth
        // argument comes from the base result.
        MenuManager.Instance.StartCoroutine(OnSetupDepth(ret + 1)); // 深度が更新されたらリスト生成を行う（リストはスクロールビューを使用しているので深度更新後に行う必要がある）
        return ret;
    }

    // リストのセットアップコルーチン
    private IEnumerator OnSetupDepth(int depth)
    {
        // Checks once per frame. If initFinish never becomes true, the panel stays at alpha 0.
        while (!m_creator.initFinish)
        {
            yield return null;  // リストの初期化と初期位置復元が終わるまで待つ
        }
        m_ScrollViewPanel.alpha = 1f;               // スクロールビュー用のパネルを表示状態にする
        m_creator.Reposition();
        m_creator.GetScrollView().UpdatePosition();
        // スクロールビューが有効だったら
        if (m_ScrollView.enabled)
        {   // クリッピングのソフトネスを設定する
            // Fades the clipped edges over 10 pixels on the vertical axis only.
            m_ScrollViewPanel.clipSoftness = new Vector2(0, 10);
        }
    }

    private void SetText(eLabelType ekind, string text)
    {
        // A label index beyond the array length throws.
        m_labels[(int)ekind].text = text;
    }

    public void OnCreateList(List<SingleBattleGetItemGridItem.InitData> initList)
    {
        // The list builds while the panel is still invisible. OnSetupDepth reveals it later.
        MenuManager.CreateList(m_creator, m_prefab, ref m_isInit, initList);
    }

    public void OnClickClose()
    {
        OokamiSoundManager.PlaySeCancel(0f);
        OnClick(0);
    }

    public void OnClickGiveUp()
    {
        OokamiSoundManager.PlaySeOk(0f);
        // Only the yes delegate plays a sound and calls OnClick(1). The no delegate does nothing
        // else.
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane(string.Empty,
        TextGetter.Get("Single_Battle_Menu_Popup_ReCheckContinueMessage"),
        delegate()
        {
            OokamiSoundManager.PlaySeOk(0f);
            OnClick(1);
            return true;
        }, TextGetter.Get("Single_Battle_Menu_Popup_ReCheckContinueYes"),
        delegate()
        {
            return true;
        }, TextGetter.Get("Single_Battle_Menu_Popup_ReCheckContinueNo"));
    }
}
