/*
 * Runs the depot hub screen, where six buttons lead through ScreenTransitions to the enhancement,
 * accessory create and list, core create and list, and material list screens. Awake registers this
 * screen and five follow-up screens for preloading. OnEnable runs each time the menu shows: it
 * repositions the root, fills and lays out the labels, starts the depot tutorial while its
 * category is active, and grays out the accessory buttons. Graying only changes button colors, so
 * the accessory click handlers recheck the same conditions and show a one-button popup instead of
 * moving on. Both checks combine PlayerManager's player data with TutorialManager's category
 * flags.
 */
using System;
using UnityEngine;

/// <summary>
/// デポメニュー メニュー画面
/// </summary>
public class DepotMenu : OokamiBaseMenu
{
    //--------------------------------
    // 定数
    //--------------------------------
    /// <summary>装備を作成できるボタンを押せるのに必要な数</summary>
    private const int CONST_MIN_EQUIP_COUNT = 2;
    /// <summary>アクセサリー作成ができる最低限の数</summary>
    private const int CONST_MIN_ACCEROYCREATE_COUNT = 1;

    /// <summary>アイコン横のラベル間隔</summary>
    private const int ICON_LABEL_BUFFER = 5; 

    /// <summary>デポメニュー DepotMenu.prefab シーン定数</summary>
    private enum eTutorialIndex
    {
        //チュートリアルイメージ用
        DepotTutorialStart = 0, //デポメニューチュートリアル開始
        DepotTutorial01,                //該当箇所
        DepotTutorial02,                //該当箇所
        DepotTutorial03,                //該当箇所
        DepotTutorial04,                //該当箇所
        DepotTutorial05,                //該当箇所
        DepotTutorialFinish,       //チュートリアル終了

    }
    private enum eTutorialTarget
    {
        Big = 0,    //大きいやつ
        Small = 1,  //小さいやつ
        Num = 2,   //領域
    }



    //--------------------------------
    // メンバ変数
    //--------------------------------

    /// <summary>background text</summary>
    [SerializeField]
    private IconBadge[] m_texts;

    /// <summary>menu sprite</summary>
    [SerializeField]
    private UISprite[] m_menuSprites;

    /// <summary>チュートリアル</summary>
    [SerializeField]
    private TutorialObj m_TutorialObj;

    /// <summary>アクセサリボタン </summary>
    [SerializeField]
    private UIButton m_accessoryBtn;

    /// <summary>アクセサリ作成ボタン</summary>
    [SerializeField]
    private UIButton m_accessoryCreateBtn;

    //--------------------------------
    // Sceneで制御できるメソッド
    //--------------------------------

    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
        // SetInfoMySelf runs first so that this screen's own number is the first preload entry,
        // ahead of the five added by SetPreLoadList.
        SetInfoMySelf();
        SetPreLoadList();
    }

    /// <summary>
    /// OnEnable
    /// </summary>
    private void OnEnable()
    {
        // 開始位置を調整
        var menuRoot = GetRootMenuObj();
        // The root's Y offset is a third of the gap between the design height and the screen
        // height converted to game units. For example, a gap of 90 moves it by 30. PreActions
        // repeats the same adjustment.
        menuRoot.transform.SetPosY((Configuration.HEIGHT - Configuration.DisplayToGame(Screen.height)) / 3f);

        //ラベル表示
        InitLabels();

        //チュートリアルを開始
        if (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorialCategory((uint)TutorialManager.DateType.DEPOT))
        {
            // This block runs only while the depot tutorial category is reported active. It saves
            // progress, reports the action step through the network API, then starts the tutorial
            // half a second later.
            SingletonMonoBehaviour<TutorialManager>.Instance.SaveTutorial((uint)TutorialManager.DateType.DEPOT);
             var network = new NetworkAPI_TutorialActionStep();
            network.Run((int)TutorialManager.TutorialActInfo.ACTION_CD_DEPOT, false);
            // Invoke finds the method by its name string, so this text must keep matching
            // StartTutorial.
            Invoke("StartTutorial", 0.5f);
        }

        //装備を作ることができるならボタン活性化
        if (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserEquipList.Count < CONST_MIN_EQUIP_COUNT && 
            SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorialCategory((uint)TutorialManager.DateType.DEPOT_EQUIP))
        {
            // Grayed only when the player owns fewer than CONST_MIN_EQUIP_COUNT (2) equipment
            // items and the DEPOT_EQUIP category is active. With 1 item and the category active it
            // is grayed; with 1 item and the category inactive it is not.
            isButtonActive(m_accessoryBtn, false);
        }
        else
        {
            isButtonActive(m_accessoryBtn, true);
        }

        //アクセサリ作成ができるならボタン活性化
        if (IsAccesoryCreate() == false && 
            SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorialCategory((uint)TutorialManager.DateType.DEPOT_ACCESORY))
        {
            // Same pattern for accessory creation: grayed only if IsAccesoryCreate finds no
            // affordable plan and the DEPOT_ACCESORY category is active.
            isButtonActive(m_accessoryCreateBtn, false);
        }
        else
        {
            isButtonActive(m_accessoryCreateBtn, true);
        }
    }

    /// <summary>
    /// チュートリアル開始
    /// </summary>
    private void StartTutorial()
    {
        m_TutorialObj.Init(null, null);
    }

    /// <summary>
    /// 前処理
    /// </summary>
    protected override void PreActions()
    {
        base.PreActions();

        // 開始位置を調整
        var menuRoot = GetRootMenuObj();
        // Same Y adjustment as in OnEnable, applied here after the base pre-actions have run.
        menuRoot.transform.SetPosY((Configuration.HEIGHT - Configuration.DisplayToGame(Screen.height)) / 3f);
    }

    private void Start()
    {
    }

    private void Update()
    {

     }

    #region ラベル関係
    /// <summary>
    /// ラベル全てを初期化
    /// </summary>
    private void InitLabels()
    {
        // タイトル
        OokamiUtil.SetLabelL(m_Labels[0], TextGetter.Get("Depot_MenuTitle"));
        // m_Labels[1] to [6] are the button titles. SetIconLabelPosX pairs m_Labels[i + 1] with
        // m_menuSprites[i], so these indexes must stay one ahead of the sprites.
        OokamiUtil.SetLabelOutlineL(m_Labels[1], TextGetter.Get("Depot_Btn_Title1"), UtilColor.White, UtilColor.GreenOutLine);
        OokamiUtil.SetLabelOutlineL(m_Labels[2], TextGetter.Get("Depot_Btn_Title2"), UtilColor.White, UtilColor.GreenOutLine);
        OokamiUtil.SetLabelOutlineM(m_Labels[3], TextGetter.Get("Depot_Btn_Title3"), UtilColor.White, UtilColor.GreenOutLine);
        OokamiUtil.SetLabelOutlineM(m_Labels[4], TextGetter.Get("Depot_Btn_Title4"), UtilColor.White, UtilColor.GreenOutLine);
        OokamiUtil.SetLabelOutlineM(m_Labels[5], TextGetter.Get("Depot_Btn_Title5"), UtilColor.White, UtilColor.GreenOutLine);
        OokamiUtil.SetLabelOutlineM(m_Labels[6], TextGetter.Get("Depot_Btn_Title6"), UtilColor.White, UtilColor.GreenOutLine);

        // アイコンとラベルの位置調整
        for (int i = 0; i < m_menuSprites.Length; i++)
        {
            // Runs after the titles are set, because the layout reads each label's current width.
            SetIconLabelPosX(i);
        }

        //大項目
        m_texts[0].SetText(TextGetter.Get("Depot_Btn_Label1"), true); //コア強化
        // Indexes 0 to 5 are written here, so m_texts needs at least six entries.
        m_texts[1].SetText(TextGetter.Get("Depot_Btn_Label2"), true); //コアアクセサリー枠
        m_texts[2].SetText(TextGetter.Get("Depot_Btn_Label3"), true); //戦闘に使う装備作成
        m_texts[3].SetText(TextGetter.Get("Depot_Btn_Label4"), true); //戦闘に使う装備一覧
        m_texts[4].SetText(TextGetter.Get("Depot_Btn_Label5"), true); //コア
        m_texts[5].SetText(TextGetter.Get("Depot_Btn_Label6"), true); //素材一覧        
    }

    /// <summary>
    /// アイコンとラベルの位置をテキストの長さによって調整
    /// </summary>
    /// <param name="index">index</param>
    private void SetIconLabelPosX(int index)
    {
        // Making the sprite pixel-perfect first means localSize below reports its resized size.
        m_menuSprites[index].MakePixelPerfect();

        // Offset by one because m_Labels[0] is the menu title.
        var labelIndex = index + 1;
        var spriteIndex = index;

        //比較処理を書きやすくするために
        //Labelのみの幅を取るため、サイズだけを取って算出（右寄せして見栄えが 不格好なため）
        float testLabelSize = m_Labels[labelIndex].localSize.x; 
        // Take label width L = 100, sprite width S = 40 and buffer 5. The sprite moves to -50 - 20
        // - 5 = -75, and the label to (40 + 5 + 100) / 2 - 50 = 22.5. Both positions follow the
        // text width.
        float spriteLabelSize = m_menuSprites[spriteIndex].localSize.x;

        //スプライト
        m_menuSprites[spriteIndex].transform.SetPosX((-testLabelSize / 2.0f) - (spriteLabelSize / 2.0f) - ICON_LABEL_BUFFER);

        //ラベルのオフセットを引いて、初期表示時のPivotを表示
        //アイコンとラベルの中央に来る値
        float textPosX = (spriteLabelSize + ICON_LABEL_BUFFER + testLabelSize) / 2.0f - (testLabelSize / 2.0f);

        //ラベル
        m_Labels[labelIndex].transform.SetPosX(textPosX);
    }

    #endregion

    #region ボタン操作
    /// <summary>
    /// ボタン操作またはチュートリアル
    /// アクセサリ作成
    /// </summary>
    public void OnClickAccessoryCreate()
    {
        // Sound
        OokamiSoundManager.PlaySeOk();

        //こちらの条件が優先
        if (IsAccesoryCreate() == false &&
            SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorialCategory((uint)TutorialManager.DateType.DEPOT_ACCESORY))
        {
            //メニューマネージャに(ポップアップDialog生成)を依頼
            var menuManager = SingletonMonoBehaviour<MenuManager>.Instance;
            // Shows a popup with an empty title and no callbacks; the error text goes through
            // string.Format with no arguments.
            menuManager.ShowPopupOneBtnPlane(string.Empty, string.Format(TextGetter.Get("DialogMessage_AccessoryCreate_Transition_Error")), null, null, BaseDialog.eTextAnchor.Center);

            // Returns without a transition in exactly the case that OnEnable grays this button.
            return;
        }
        else
        {
            ScreenTransitions(SceneManager.eScreenState.DepotAccessoryCreateMenu);
        }
    }

    /// <summary>
    /// ボタン操作
    /// コア作成
    /// </summary>
    public void OnClickCoreCreate()
    {
        // Sound
        OokamiSoundManager.PlaySeOk();

        ScreenTransitions(SceneManager.eScreenState.DepotCoreCreateSelectBaseMenu);
    }

    /// <summary>
    /// ボタン操作
    /// 装備リスト
    /// </summary>
    public void OnClickAccessoryList()
    {
        // Sound
        OokamiSoundManager.PlaySeOk();

        //条件が優先されるように変更
        if (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserEquipList.Count < CONST_MIN_EQUIP_COUNT &&
                SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorialCategory((uint)TutorialManager.DateType.DEPOT_EQUIP))
        {
            //メニューマネージャに(ポップアップDialog生成を依頼)
            var menuManager = SingletonMonoBehaviour<MenuManager>.Instance;
            // The minimum count, 2, is inserted into the error text as a string argument.
            menuManager.ShowPopupOneBtnPlane(string.Empty, string.Format(TextGetter.Get("DialogMessage_Accessory_Transition_Error"), CONST_MIN_EQUIP_COUNT.ToString()), null, null, BaseDialog.eTextAnchor.Center);


            return;
        }
        else
        {
            ScreenTransitions(SceneManager.eScreenState.DepotCoreAccessoryListMenu);
        }
    }

    /// <summary>
    /// ボタン操作
    /// コアリスト
    /// </summary>
    public void OnClickCoreList()
    {
        // Sound
        OokamiSoundManager.PlaySeOk();

        // This static flag is set before the transition so that DepotCoreListMenu can read it when
        // it opens.
        DepotCoreListMenu.isReset = true;
        ScreenTransitions(SceneManager.eScreenState.DepotCoreListMenu);
    }

    /// <summary>
    /// ボタン操作
    /// コア強化
    /// </summary>
    public void OnClickEnhancement()
    {
        // Sound
        OokamiSoundManager.PlaySeOk();

        ScreenTransitions(SceneManager.eScreenState.DepotEnhancementListMenu);
    }

    /// <summary>
    /// ボタン操作
    /// 素材リスト
    /// </summary>
    public void OnClickMaterial()
    {
        // Sound
        OokamiSoundManager.PlaySeOk();

        ScreenTransitions(SceneManager.eScreenState.DepotMaterialListMenu);
    }
    #endregion

    /// <summary>
    /// 自身の情報設定
    /// </summary>
    private void SetInfoMySelf()
    {
        SetScreenNo(SceneManager.eScreenState.DepotMenu);
        // Added right after SetScreenNo, so the list starts with this screen.
        m_PreLoadList.Add(m_ScreenNo);
    }
    
    /// <summary>
    /// 次画面のPreLoadリスト設定
    /// 画面負荷改善のため、順秒に読み込み
    /// </summary>
    private void SetPreLoadList()
    {
        //  索引を優先
        m_PreLoadList.Add((int)SceneManager.eScreenState.DepotCoreAccessoryListMenu);
        // These follow the accessory list entry above; the list keeps them in the order they are
        // added, ending with core create.
        m_PreLoadList.Add((int)SceneManager.eScreenState.DepotCoreListMenu);
        m_PreLoadList.Add((int)SceneManager.eScreenState.DepotMaterialListMenu);
        m_PreLoadList.Add((int)SceneManager.eScreenState.DepotAccessoryCreateMenu);
        m_PreLoadList.Add((int)SceneManager.eScreenState.DepotCoreCreateSelectBaseMenu);
    }
    // --------------------- チュートリアル --------------------- //
    /// <summary>
    /// チュートリアルボタンが押された時
    /// </summary>
    public void OnClickTutorial()
    {
        CallbackNextTutorial();
    }

    /// <summary>
    /// チュートリアル
    /// </summary>
    private void CallbackNextTutorial()
    {
    }

    /// <summary>
    /// アクセサリ作成出来るか?
    /// </summary>
    /// <returns></returns>
    private bool IsAccesoryCreate()
    {
        //アクセサリ作成可能を取得
        bool isCreate = false;

        //作り方リストを取得して、アクセサリを作っていないかを取得
        var Clist = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserCreatePlanList;
        // Returns true at the first plan that is enabled, has create_type 12 and costs no more
        // than the player's coins. A need_coin of 500 qualifies with 500 coins but not with 499.
        // An empty plan list gives false.
        for (int i = 0; i < Clist.Count; i++)
        {
            if (Clist[i].m_IsCreateEnable)
            {
                //マスターデータを取得
                var Mcreate = Clist[i].m_Mastar;
                if (Mcreate.create_type == 12)
                {
                    //作るのに必要なコインを保持しているか？
                    if (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetCoin() >= Mcreate.need_coin)
                    {
                        isCreate = true;
                        break;
                    }
                }
            }
        }

        return isCreate;
    }


    /// <summary>
    /// ボタンの使用可能不可能化
    /// </summary>
    /// <param name="button">ボタン自身</param>
    /// <param name="isActive">活性化するか？</param>
    private void isButtonActive(UIButton button, bool isActive)
    {
        // The enabled case sets only defaultColor, to white. The disabled case sets default, hover
        // and pressed to half gray. Clicks still reach the handlers in both cases.
        if (isActive == true)
        {
            button.defaultColor = new Color(1.0f, 1.0f, 1.0f);
        }
        else
        {
            button.defaultColor = new Color(0.5f, 0.5f, 0.5f);
            button.hover = new Color(0.5f, 0.5f, 0.5f);
            button.pressed = new Color(0.5f, 0.5f, 0.5f);
        }
    }
 
}
