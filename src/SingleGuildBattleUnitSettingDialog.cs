using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>シングルバトルのユニット決定ダイアログ</summary>
public class SingleGuildBattleUnitSettingDialog : SubDialog
{
    #region ENUM
    /// <summary>シングルバトルユニット決定ダイアログの表示状態</summary>
    public enum eSingleBattleDialogStatus
    {
        UnitSetting = 0,
        StageDetails,

        Num
    }

    /// <summary>シングルバトルメンバーポジション</summary>
    public enum eSingleBattleMenberPosition
    {
        Player = 0,
        Vanguard1,
        Vanguard2,
        Support,

        Num
    }
    /// <summary> フレンドか </summary>
    public enum eFollowCd
    {
        None = 0,
        Friend,
        Follow,
        Follower
    }
    #endregion

    #region CONST
    /// <summary>リストの設定数</summary>
    private const int CONST_NUM_LIST = 4;

    /// <summary>フキダシサイズ調整用</summary>
    private const int CONST_ADD_SIZE_MESSAGE_BG = 24;

    /// <summary>アニメーション時間</summary>
    private const float CONST_TIME_ANIMATION = 0.12f;
    /// <summary>アニメーション時間</summary>
    private const float CONST_WAIT_TIME_ANIMATION = 0.2f;

    /// <summary>ON画像</summary>
    private const string CONST_SPRITE_NAME_BATTLESKIP_ON = "singlebattle_btn_special03";
    /// <summary>OFF画像</summary>
    private const string CONST_SPRITE_NAME_BATTLESKIP_OFF = "singlebattle_btn_specialoff01";

    /// <summary>ON画像</summary>
    private const string CONST_SPRITE_NAME_RECOMMEND_ON = "singlebattle_btn_special04";
    /// <summary>OFF画像</summary>
    private const string CONST_SPRITE_NAME_RECOMMEND_OFF = "singlebattle_btn_specialoff04";

    /// <summary>文字数毎の高さ設定限界値</summary>
    private const int CONST_MAX_TEXT_HEIGHT_NUM = 3;

    /// <summary>文字数毎の高さ</summary>
    private const float CONST_HEIGHT_WIN_TEXT = 22;
    /// <summary>モブ名等と勝利条件の間の幅</summary>
    private const float CONST_HEIGHT_MARGIN = 22;

    /// <summary>勝利条件から報酬同の幅</summary>
    private const float CONST_MOVE_GETITEMS = 102;
    /// <summary>報酬同からスクロールに進む幅</summary>
    private const float CONST_MOVE_SCROLL_CREATOR = 78;
    /// <summary>スクロールから連続出撃に進む幅</summary>
    private const float CONST_MOVE_SCROLL_CONTINUE = 110;
    #endregion

    #region UI
    /// <summary>表示ラベル</summary>
    [SerializeField]
    private UILabel[] m_lblLabels;
    [SerializeField]
    private UILabel m_lblNeedSp;
    /// <summary>表示ユニットアイコン</summary>
    [SerializeField]
    private UISprite[] m_sprUnitIcons;

    /// <summary>アイコン画像</summary>
    [SerializeField]
    private UISprite[] m_sprIcons;
    /// <summary>SP設定スクリプト</summary>
    [SerializeField]
    private SpSetter m_SpSetter;
    /// <summary>ステージ名ラベル</summary>
    [SerializeField]
    private UILabel m_lblStageName;

    /// <summary>イベント時フキダシ</summary>
    [SerializeField]
    private GameObject m_objStageEvent;
    /// <summary>イベント用フキダシスプライト</summary>
    [SerializeField]
    private UISprite m_sprStageEventBg;
    /// <summary>イベント時文言ラベル</summary>
    [SerializeField]
    private UILabel m_lblStageEvent;

    /// <summary>はねる危険性</summary>
    [SerializeField]
    private UITexture m_texCaution;

    /// <summary>チケット情報表示フキダシ</summary>
    [SerializeField]
    private GameObject m_objTicketBallon;
    /// <summary>チケット表示ラベル</summary>
    [SerializeField]
    private UILabel m_lblNumTicket;

    /// <summary>救援ユニットデータ</summary>
    [SerializeField]
    private UnitStatusItem m_unitItemPlayer;
    /// <summary>派遣ユニットデータ</summary>
    [SerializeField]
    private UnitStatusItem[] m_unitItemsPartner;

    /// <summary>編成画面UI</summary>
    [SerializeField]
    private GameObject[] m_objDialogItems;
    /// <summary>ステージ詳細UI</summary>
    [SerializeField]
    private GameObject[] m_objDialogTopItems;

    /// <summary>アイテムリストコンテナ</summary>
    [SerializeField]
    private BaseListItemContainer m_ContainerPrefab;
    /// <summary>アイテムリスト生成</summary>
    [SerializeField]
    private ScrollListCreator m_creator;
    [SerializeField]
    private UIScrollView m_ScrollView;
    [SerializeField]
    private UIPanel m_ScrollViewPanel;
    [SerializeField]
    private UIScrollBar m_ScrollBar;
    /// <summary>前面</summary>
    [SerializeField]
    private UISprite m_foreground;
    /// <summary>背景</summary>
    [SerializeField]
    private UISprite m_background;
    /// <summary>連続出撃可能回数ラベル</summary>
    [SerializeField]
    private UILabel m_lblContinueCount;
    /// <summary>勝利条件ラベル</summary>
    [SerializeField]
    private UILabel m_lblVictoryCondition;

    /// <summary>ステージ名</summary>
    [SerializeField]
    private UILabel m_lblStageDetailName;
    /// <summary>ステージ詳細</summary>
    [SerializeField]
    private UILabel m_lblStageDetail;

    /// <summary>バトルスキップボタン</summary>
    [SerializeField]
    private UISprite m_sprBattleSkipBtn;
    /// <summary>バトルスキップボタン文言</summary>
    [SerializeField]
    private UILabel m_lblBattleSkipBtn;

    /// <summary>クリア状態画像</summary>
    [SerializeField]
    private UISprite[] m_sprClearItems;
    #endregion

    #region 編成アニメーション
    [SerializeField]
    private GameObject m_objHeader;
    [SerializeField]
    private GameObject m_objWinCondition;
    [SerializeField]
    private GameObject m_objGetItems;
    [SerializeField]
    private GameObject m_objContinueItem;
    [SerializeField]
    private UIButton m_btnRecommended;
    [SerializeField]
    private UILabel m_lblRecommended;
    #endregion

    #region プライベート変数
    private enum eClearStatus
    {
        NONE = 0,
        CLEAR,
        COMPLETE,
    }

    /// <summary>閉じる時のコールバック</summary>
    private Action<bool> m_callback;

    /// <summary>派遣ユニットデータのリスト</summary>
    private List<UserSearchData> m_lPartnerUnitData = new List<UserSearchData>();

    private List<UserSearchData> m_lAllPartnerUnitData = new List<UserSearchData>();

    /// <summary> 救援ユニットのデータ </summary>
    private GuildCorpsData m_playerPresetCorpsData = null;

    /// <summary>表示状態</summary>
    private eSingleBattleDialogStatus m_dialogStatus = eSingleBattleDialogStatus.UnitSetting;

    /// <summary>勝利条件</summary>
    private int m_nWinCd;

    /// <summary>イベント可否</summary>
    private bool m_isEvent = false;

    /// <summary>遷移情報エリアデータ</summary>
    private FrontLineAreaData m_areaData;

    /// <summary>ステージID</summary>
    private int m_mstQuestId;

    /// <summary>バトルスキップ</summary>
    private bool m_isBattleSkip = false;

    private string m_strBattleSkipAleat = null;

    private Transform m_animationTransform;

    private readonly Vector3 OPEN_SCALE_VALUE = Vector3.one;

    private readonly Vector3 CLOSE_SCALE_VALUE = Vector3.zero;

    private bool m_itemsAnimationRunning;

    private bool m_itemsAnimationFinish = true;

    private bool m_isAnimationOpen;

    private float m_animationDuration = CONST_TIME_ANIMATION;

    /// <summary>アイテムリスト初回生成フラグ</summary>
    private bool m_isInit = true;



    private bool m_isClose = false;

    /// <summary>ステージ詳細ラベルの基準Y座標</summary>
    private float m_fBasePosY;

    #endregion
    private GuildCorpsData m_tmpCorpsData = null;
    private GuildCorpsPresetList m_tmpCorpsPresetList = null;
    private int m_tmpCurrentPresetNo = 0;
    private int m_tmpCode = 0;
    private int m_tmpMaxCorpsCostHp = 0;
    private int m_tmpMaxCorpsCostAtk = 0;
    private int m_tmpMaxCorpsCostDef = 0;
    private ResourceObj m_resObj;
    private bool m_isOnSallyCalling = false;

    private bool m_tmpIsSkip = false;
    private string m_tmpSkipAreatText;
    private string m_tmpStrCautionTex;
    private int m_tmpClearStatusCd;
    private string m_tmpApplicationUrl = null;
    private List<RewardListItemData> m_tmpStageData;
    private int m_tmpNeedSp = 0;
    private string m_tmpStrNeedSp = null;

    private int m_nTestTicket;

    private string m_sTestEventMessage;

    private string m_sApplicationlayerUrl = null;

    private UserSearchData m_lUserData;

    List<SingleBattleGetItemGridItem.InitData> m_InitList = new List<SingleBattleGetItemGridItem.InitData>();

    /// <summary>
    /// 破棄処理
    /// </summary>
    void OnDestroy()
    {
        // Texture破棄
        ResourceDestory(m_texCaution);
    }

    /// <summary>Init時に1回</summary>
    public override void Init(stDialogEntity param)
    {
        // Tap guard and indicator stay up until one of the two success paths below closes them.
        SingletonMonoBehaviour<MenuManager>.Instance.ShowTapGuard();

        SingletonMonoBehaviour<MenuManager>.Instance.ShowDepthIndicator(999, false);

        // areaData stays null without an "Area" entry. SetStageDetailDialog and SetStageInfo both
        // dereference it, so the caller must store "Area" first.
        FrontLineAreaData areaData = null;
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("Area"))
        {
            areaData = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("Area", false) as FrontLineAreaData;
        }
        int userId = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;

        // Read without consuming, so it is still there when this dialog is rebuilt.
        // DestroyTrashDatas removes it.
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("stageId"))
        {
            m_mstQuestId = (int)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("stageId", false);
        }

        // GetTempData consumes every cached key it reads. SetTempData further down puts them back,
        // so the next return to this dialog can skip the network call again.
        if (GetTempData())
        {
            SetUnitDetails();

            SetSkipButton(m_tmpIsSkip, m_tmpSkipAreatText);

            SetCautionTex(m_tmpStrCautionTex);

            SetClearSprite(m_tmpClearStatusCd);

            m_sApplicationlayerUrl = m_tmpApplicationUrl;

            // exParam must be a Hashtable containing a "callback" entry for this line to work.
            Hashtable args = param.exParam as Hashtable;
            SetStageDetailDialog(m_tmpStageData, areaData, args["callback"] as Action<bool>);

            SetStageInfo(areaData);

            SetWindowItemView();

            SetTempData();

            SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
            SingletonMonoBehaviour<MenuManager>.Instance.CloseTapGuard();
        }
        else
        {
            NetworkAPI_FrontLineDetail api = new NetworkAPI_FrontLineDetail();
            api.Run(userId, m_mstQuestId, (NetworkAPI_Base base_api) =>
            {
                if (!base_api.IsError())
                {
                    m_lAllPartnerUnitData = api.GetList();
                    m_tmpCorpsData = api.GetCorpsList();
                    m_tmpCurrentPresetNo = api.GetCurrentPresetNo();
                    m_tmpCorpsPresetList = api.GetCorpsPresetList();
                    m_tmpMaxCorpsCostHp = api.GetMaxCorpsCost(GuildDataManager.eCorpsType.Hp);
                    m_tmpMaxCorpsCostAtk = api.GetMaxCorpsCost(GuildDataManager.eCorpsType.Atk);
                    m_tmpMaxCorpsCostDef = api.GetMaxCorpsCost(GuildDataManager.eCorpsType.Def);

                    SetUnitDetails();

                    MyUserData playerData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
                    // The player's SP and recovery times are overwritten with the response, so
                    // other SP displays match the server.
                    playerData.SpPt = api.GetSpCurrent();
                    playerData.SppHealTime = api.GetSpCureTime();
                    playerData.SppAllRecoveryTime = api.GetSpCureTimeAll();

                    // Skip is offered whenever at least one skip remains.
                    m_tmpIsSkip = (api.GetSkipCount() > 0) ? true : false;
                    m_tmpSkipAreatText = api.GetSkipAlartText();

                    SetSkipButton(m_tmpIsSkip, m_tmpSkipAreatText);

                    m_tmpNeedSp = api.GetNeedSpCurrent();
                    m_tmpStrNeedSp = api.GetNeedSpCurrentColorCd();
                    m_tmpStrCautionTex = api.GetBtnCautionTex();
                    SetCautionTex(m_tmpStrCautionTex);

                    m_tmpClearStatusCd = api.GetClearStatus();
                    SetClearSprite(m_tmpClearStatusCd);

                    m_tmpApplicationUrl = api.GetAppLayerUrl();
                    m_sApplicationlayerUrl = m_tmpApplicationUrl;

                    Hashtable args = param.exParam as Hashtable;
                    m_tmpStageData = api.GetRewardList();
                    SetStageDetailDialog(m_tmpStageData, areaData, args["callback"] as Action<bool>);

                    SetStageInfo(areaData);

                    SetTempData();
                    SetWindowItemView();

                    SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
                    SingletonMonoBehaviour<MenuManager>.Instance.CloseTapGuard();
                }
                else
                {
                }
            });
        }
        callback = param.btnFunc;
    }

    private void SetUnitDetails()
    {
        // 出撃カードチーム番号を取得
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("SelectCurrentPresetNo"))
        {
            // This consumes the squad number picked on the selection screen, and it overrides the
            // server or cached value. A value of -1 leaves the player slot empty.
            m_tmpCurrentPresetNo = (int)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("SelectCurrentPresetNo", true);
        }

        // 救援部隊取得
        if (m_tmpCurrentPresetNo != -1)
        {
            if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("SelectPresetCorpsItem"))
            {
                m_playerPresetCorpsData = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("SelectPresetCorpsItem") as GuildCorpsData;
            }
            else
            {
                m_playerPresetCorpsData = m_tmpCorpsData;
            }

            UserSearchData userSearchData = (m_playerPresetCorpsData != null) ? UserSearchData.ConvertData(m_playerPresetCorpsData) : null;
            string corpsName = m_playerPresetCorpsData.m_strCorpsName;

            // レンタル戦力の場合
            if (m_playerPresetCorpsData.m_nPresetNo == 99)
            {
                corpsName = (GuildDataManager.GetFrontlinesRentalName() != string.Empty) ? GuildDataManager.GetFrontlinesRentalName() : corpsName;
            }
            // フロントライン隊の場合
            else if (m_playerPresetCorpsData.m_nPresetNo == 0)
            {
                corpsName = (GuildDataManager.GetFrontlineCorpsName() != string.Empty) ? GuildDataManager.GetFrontlineCorpsName() : corpsName;
            }

            m_unitItemPlayer.InitData(userSearchData, eSingleBattleMenberPosition.Player, corpsName);
            m_unitItemPlayer.SetCallback(this.OnTapCallback);
        }
        else
        {
            UserSearchData userSearchData = null;
            m_unitItemPlayer.InitData(userSearchData, eSingleBattleMenberPosition.Player, string.Empty);
            m_unitItemPlayer.SetCallback(this.OnTapCallback);
        }

        // 救援部隊以外の部隊を初期化
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("ListData"))
        {
            // Read without consuming, so the chosen helpers survive the round trip through the
            // selection screens. DestroyTrashDatas removes the list on exit.
            m_lPartnerUnitData = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("ListData", false) as List<UserSearchData>;
        }
        else
        {
            // Pads with one null per partner slot so that later index access and the null checks
            // have an entry for every slot.
            for (int i = 0; i < m_unitItemsPartner.Length; i++)
            {
                m_lPartnerUnitData.Add(null);
            }
        }

        for (int i = 0; i < m_unitItemsPartner.Length; i++)
        {
            UserSearchData userSearchData;
            if (m_lPartnerUnitData.Count > 0)
            {
                // Only indices 0 to 2 (below CONST_NUM_LIST - 1) can take data, and any further
                // partner slot always shows empty. Slot i gets position i + 1: Vanguard1,
                // Vanguard2, then Support.
                userSearchData = (i < CONST_NUM_LIST - 1 && m_lPartnerUnitData[i] != null) ? m_lPartnerUnitData[i] : null;
            }
            else
            {
                userSearchData = null;
            }

            m_unitItemsPartner[i].InitData(userSearchData, (eSingleBattleMenberPosition)(i + 1));
            m_unitItemsPartner[i].SetCallback(this.OnTapCallback, this.OnTapCallbackLong);
        }
    }

    /// <summary>
    /// The alert text is kept to explain why skip is unavailable when the button is tapped.
    /// </summary>
    private void SetSkipButton(bool isOn, string areatText)
    {
        m_isBattleSkip = isOn;
        m_sprBattleSkipBtn.spriteName = m_isBattleSkip ? CONST_SPRITE_NAME_BATTLESKIP_ON : CONST_SPRITE_NAME_BATTLESKIP_OFF;
        m_lblBattleSkipBtn.effectColor = m_isBattleSkip ? new Color(0.2078431f, 0.2784314f, 0.03529412f, 1f) : new Color(0.3019608f, 0.2901961f, 0.2823529f, 0.6980392f);
        m_strBattleSkipAleat = areatText;
    }

    private void SetCautionTex(string texName)
    {
        // A null or empty name hides the caution texture and loads nothing.
        if (texName != null && texName != string.Empty)
        {
            m_texCaution.gameObject.SetActive(true);
            ResourceRequestData(m_texCaution, texName);
        }
        else
        {
            m_texCaution.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// m_sprClearItems is indexed by eClearStatus and needs at least three entries. An unknown code
    /// leaves both sprites as they were.
    /// </summary>
    private void SetClearSprite(int tmpClearFlag)
    {
        switch (tmpClearFlag)
        {
            case (int)eClearStatus.NONE:
                m_sprClearItems[(int)eClearStatus.CLEAR].gameObject.SetActive(false);
                m_sprClearItems[(int)eClearStatus.COMPLETE].gameObject.SetActive(false);
                break;
            case (int)eClearStatus.CLEAR:
                m_sprClearItems[(int)eClearStatus.CLEAR].gameObject.SetActive(true);
                m_sprClearItems[(int)eClearStatus.COMPLETE].gameObject.SetActive(false);
                break;
            case (int)eClearStatus.COMPLETE:
                m_sprClearItems[(int)eClearStatus.CLEAR].gameObject.SetActive(false);
                m_sprClearItems[(int)eClearStatus.COMPLETE].gameObject.SetActive(true);
                break;
        }
    }
    [SerializeField]
    private GameObject m_objFirstClearItem;

    [SerializeField]
    private LoadIcon m_iconFirstClearItem;

    [SerializeField]
    private UILabel m_lblNameFirstClearItem;


    private void SetStageDetailDialog(List<RewardListItemData> tmpData, FrontLineAreaData getItem, Action<bool> callback = null)
    {
        // The completion flag is 1 when the area is cleared and 0 otherwise. It is passed to every
        // reward entry.
        int nCompFlag = (getItem.IsClear()) ? 1 : 0;

        m_callback = callback;

        for (int i = 0; i < tmpData.Count; i++)
        {
            m_InitList.Add(new SingleBattleGetItemGridItem.InitData(tmpData[i].m_PresentCd, tmpData[i].m_PresentId, tmpData[i].m_PresentCount,
                tmpData[i].m_nPresentInit, 0, tmpData[i].m_bNew, nCompFlag));
        }

        m_creator.SetSetupAnim(false, true);

        // Every branch starts CreateListCoroutine, even with an empty list, because that coroutine
        // is what calls base.Show. Without it the dialog would never become visible. With exactly
        // one reward the scroll list is built empty and the reward goes to the single first-clear
        // display instead.
        if (tmpData.Count > 1)
        {
            m_objFirstClearItem.SetActive(false);

            SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(CreateListCoroutine(m_InitList));
        }
        else if (tmpData.Count == 1)
        {
            BaseItem item = SingletonMonoBehaviour<PlayerManager>.Instance.GetItemToPresent(tmpData[0].m_PresentCd, tmpData[0].m_PresentId);

            m_objFirstClearItem.SetActive(true);

            // Example: item name, the count separator text, then 3.
            string itemName = item.name + TextGetter.Get("SingleBattle_UnitSettingDialog_CountComma") + tmpData[0].m_PresentCount;

            m_lblNameFirstClearItem.text = itemName;

            m_iconFirstClearItem.SetIconSprite(tmpData[0].m_PresentCd, tmpData[0].m_PresentId);

            SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(CreateListCoroutine(new List<SingleBattleGetItemGridItem.InitData>()));
        }
        else
        {
            m_objFirstClearItem.SetActive(false);

            SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(CreateListCoroutine(m_InitList));
        }
    }

    /// <summary>
    /// Caches the detail response in the transfer store, so coming back from squad or partner
    /// selection rebuilds from memory instead of the API. Each key must match the one GetTempData
    /// and DestroyTempData use.
    /// </summary>
    private void SetTempData()
    {
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("m_tmpCorpsData", m_tmpCorpsData);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("m_lAllPartnerUnitData", m_lAllPartnerUnitData);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("m_tmpCorpsPresetList", m_tmpCorpsPresetList);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("m_tmpMaxCorpsCostHp", m_tmpMaxCorpsCostHp);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("m_tmpMaxCorpsCostAtk", m_tmpMaxCorpsCostAtk);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("m_tmpMaxCorpsCostDef", m_tmpMaxCorpsCostDef);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("m_tmpIsSkip", m_tmpIsSkip);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("m_tmpSkipAreatText", m_tmpSkipAreatText);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("m_tmpClearStatusCd", m_tmpClearStatusCd);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("m_tmpApplicationUrl", m_tmpApplicationUrl);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("m_tmpStageData", m_tmpStageData);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("m_tmpNeedSp", m_tmpNeedSp);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("m_tmpStrNeedSp", m_tmpStrNeedSp);
    }
    /// <summary>
    /// All or nothing: the first missing key returns false. Keys read before that point are already
    /// consumed and their fields overwritten, and the network path below then refills every field.
    /// </summary>
    private bool GetTempData()
    {
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("m_tmpCorpsData"))
        {
            m_tmpCorpsData = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("m_tmpCorpsData", true) as GuildCorpsData;
        }
        else
        {
            return false;
        }
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("m_tmpCurrentPresetNo"))
        {
            m_tmpCurrentPresetNo = (int)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("m_tmpCurrentPresetNo", true);
        }
        else
        {
            return false;
        }
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("m_lAllPartnerUnitData"))
        {
            m_lAllPartnerUnitData = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("m_lAllPartnerUnitData", true) as List<UserSearchData>;
        }
        else
        {
            return false;
        }
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("m_tmpCorpsPresetList"))
        {
            m_tmpCorpsPresetList = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("m_tmpCorpsPresetList", true) as GuildCorpsPresetList;
        }
        else
        {
            return false;
        }
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("m_tmpMaxCorpsCostHp"))
        {
            m_tmpMaxCorpsCostHp = (int)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("m_tmpMaxCorpsCostHp", true);
        }
        else
        {
            return false;
        }
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("m_tmpMaxCorpsCostAtk"))
        {
            m_tmpMaxCorpsCostAtk = (int)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("m_tmpMaxCorpsCostAtk", true);
        }
        else
        {
            return false;
        }
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("m_tmpMaxCorpsCostDef"))
        {
            m_tmpMaxCorpsCostDef = (int)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("m_tmpMaxCorpsCostDef", true);
        }
        else
        {
            return false;
        }
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("m_tmpIsSkip"))
        {
            m_tmpIsSkip = (bool)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("m_tmpIsSkip", true);
        }
        else
        {
            return false;
        }
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("m_tmpSkipAreatText"))
        {
            m_tmpSkipAreatText = (string)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("m_tmpSkipAreatText", true);
        }
        else
        {
            return false;
        }
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("m_tmpClearStatusCd"))
        {
            m_tmpClearStatusCd = (int)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("m_tmpClearStatusCd", true);
        }
        else
        {
            return false;
        }
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("m_tmpApplicationUrl"))
        {
            m_tmpApplicationUrl = (string)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("m_tmpApplicationUrl", true);
        }
        else
        {
            return false;
        }
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("m_tmpStageData"))
        {
            m_tmpStageData = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("m_tmpStageData", true) as List<RewardListItemData>;
        }
        else
        {
            return false;
        }
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("m_tmpNeedSp"))
        {
            m_tmpNeedSp = (int)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("m_tmpNeedSp", true);
        }
        else
        {
            return false;
        }
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("m_tmpStrNeedSp"))
        {
            m_tmpStrNeedSp = (string)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("m_tmpStrNeedSp", true);
        }
        else
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// A consuming read serves as delete. Each exit path calls this so that an opening from
    /// elsewhere asks the server again.
    /// </summary>
    private void DestroyTempData()
    {
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("m_tmpCorpsData"))
        {
            SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("m_tmpCorpsData", true);
        }
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("m_lAllPartnerUnitData"))
        {
            SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("m_lAllPartnerUnitData", true);
        }
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("m_tmpCorpsPresetList"))
        {
            SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("m_tmpCorpsPresetList", true);
        }
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("m_tmpMaxCorpsCostHp"))
        {
            SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("m_tmpMaxCorpsCostHp", true);
        }
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("m_tmpMaxCorpsCostAtk"))
        {
            SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("m_tmpMaxCorpsCostAtk", true);
        }
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("m_tmpMaxCorpsCostDef"))
        {
            SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("m_tmpMaxCorpsCostDef", true);
        }
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("m_tmpIsSkip"))
        {
            SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("m_tmpIsSkip", true);
        }
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("m_tmpSkipAreatText"))
        {
            SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("m_tmpSkipAreatText", true);
        }
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("m_tmpClearStatusCd"))
        {
            SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("m_tmpClearStatusCd", true);
        }
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("m_tmpApplicationUrl"))
        {
            SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("m_tmpApplicationUrl", true);
        }
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("m_tmpStageData"))
        {
            SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("m_tmpStageData", true);
        }
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("m_tmpNeedSp"))
        {
            SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("m_tmpNeedSp", true);
        }
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("m_tmpStrNeedSp"))
        {
            SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("m_tmpStrNeedSp", true);
        }
    }


    /// <summary>
    /// Always returns to the unit setting view. m_objDialogTopItems must be at least as long as
    /// m_objDialogItems, with indexes matching eSingleBattleDialogStatus.
    /// </summary>
    private void SetWindowItemView()
    {
        m_dialogStatus = eSingleBattleDialogStatus.UnitSetting;
        // 編成一覧UI表示
        for (int i = 0; i < m_objDialogItems.Length; i++)
        {
            m_objDialogItems[i].SetActive(i == (int)m_dialogStatus);

            m_objDialogItems[i].transform.SetScale(Vector3.one);

            m_objDialogTopItems[i].SetActive(i == (int)m_dialogStatus);
        }

    }

    /// <summary>Show時に1回</summary>
    public override void Show(int code)
    {
        // base.Show is not called here. It is deferred to CreateListCoroutine, which calls it with
        // m_tmpCode once the reward list is built, so the dialog appears only after its contents
        // exist.
        this.code = code;

        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("beforeCode", code);
        m_tmpCode = code;
    }

    /// <summary> リスト生成コルーチン </summary>
    /// <param name="list"> 初期設定データ </param>
    private IEnumerator CreateListCoroutine(List<SingleBattleGetItemGridItem.InitData> list)
    {
        this.OnCreateList(list);

        base.Show(m_tmpCode);

        yield return null;
    }

    /// <summary>壁紙等でサイズが正しくもらえないもの用</summary>
    /// <param name="size">プレハブデフォルトサイズ</param>
    public override void SetSize(Vector2 size)
    {
    }

    public override int SetDepth(int index, BasePopup.ePopupKind kind = BasePopup.ePopupKind.Normal)
    {
        int ret = base.SetDepth(index, kind);

        SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(OnSetupDepth(ret + 1));

        return ret;
    }
    /// <summary>
    /// Repositioning waits until the list creator has finished initialising. Soft clipping is
    /// applied only while the scroll view is enabled.
    /// </summary>
    private IEnumerator OnSetupDepth(int depth)
    {
        while (!m_creator.initFinish)
        {
            yield return null;
        }

        m_creator.Reposition();

        m_creator.GetScrollView().UpdatePosition();

        if (m_ScrollView.enabled == true)
        {
            m_ScrollViewPanel.clipSoftness = new Vector2(10, 0);
        }
    }

    private static Predicate<UserSearchData> all;

    /// <summary>アイテムリスト設定</summary>
    /// <param name="initList">アイテム表示に使用する各値</param>
    public void OnCreateList(List<SingleBattleGetItemGridItem.InitData> initList)
    {
        MenuManager.CreateList<SingleBattleGetItemGridItem.InitData>(m_creator, m_ContainerPrefab, ref m_isInit, initList, 1, null, null);
    }

    /// <summary>ユニット選択</summary>
    /// <param name="param">選択されたUnitStatusItem</param>
    private void OnTapCallback(object param)
    {
        OokamiSoundManager.PlaySeOk();

        UnitStatusItem data = param as UnitStatusItem;
        // Cost limits and presets are handed to the selection screen before this dialog closes.
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("corpsPresetList", m_tmpCorpsPresetList);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("maxCorpsCostHp", m_tmpMaxCorpsCostHp);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("maxCorpsCostAtk", m_tmpMaxCorpsCostAtk);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("maxCorpsCostDef", m_tmpMaxCorpsCostDef);

        this.Returnback(data);
        SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(this.code);
    }

    /// <summary>選択されたユニットの位置に応じて選択画面へ遷移</summary>
    /// <param name="data">選択されたUnitStatusItem</param>
    private void Returnback(UnitStatusItem data)
    {
        BaseScene currentScene = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene;
        if (data == null)
        {
            return;
        }

        // Stores the area, stage and helper list so this dialog can rebuild itself when the
        // selection screen returns. m_areaData must already be set by SetStageInfo.
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("IsEvent", m_isEvent ? 1 : 0);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("Area", m_areaData);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("stageId", m_areaData.MstQuestId);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ListData", m_lPartnerUnitData);

        // Helper slots invoke the close callback with false before changing screen. The player
        // slot changes screen without it.
        if ((int)data.GetPosition() != (int)eSingleBattleMenberPosition.Player)
        {
            if (m_callback != null)
            {
                m_callback(false);
            }
            SingletonMonoBehaviour<SceneManager>.Instance.ScreenTransitions(currentScene.GetCurrentScreenNo(), 2614, true);
        }
        else
        {
            SingletonMonoBehaviour<SceneManager>.Instance.ScreenTransitions(currentScene.GetCurrentScreenNo(), 2615, true);
        }
    }

    /// <summary> ロングタップコールバック </summary>
    private void OnTapCallbackLong(object param)
    {
        UnitStatusItem data = param as UnitStatusItem;
        UserSearchData userSearchData = data.GetParameter();

        if (userSearchData == null)
        {
            return;
        }

        tapCorpsDetail(userSearchData);
    }

    /// <summary> 部隊詳細にスライドダイアログを表示 </summary>
    private void tapCorpsDetail(UserSearchData data)
    {
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("partnerSelectMenuUserData", data);
        PartnerCorpsPresetDialog.PresetStatusInfo info = new PartnerCorpsPresetDialog.PresetStatusInfo(data.m_unitAttribute, data.m_GradeCd,
            data.m_CorpsHp, data.m_CorpsAtk, data.m_CorpsDef, data.m_UserLv, data.m_UserPrisetComment, data.m_UserName, data.m_friendType);

        // 中央詳細データ
        List<GuildMenuGuildBattlePositionActivityGridItem.InitData> sideDetailData = new List<GuildMenuGuildBattlePositionActivityGridItem.InitData>();
        // アルカナのデータを作成
        GuildMenuGuildBattlePositionActivityGridItem.InitData arcanaData;

        // Entries are added in the order regular, support, common, and the index restarts at 0 for
        // each list. Each arcana id list must be at least as long as its unit id list. A unit id
        // of 0 produces an empty slot.
        for (int i = 0; i < data.m_lFrontArcanaUnitIds.Count; i++)
        {
            long unit_id = data.m_lFrontArcanaUnitIds[i];
            int arcana_id = data.m_lFrontArcanaIds[i];
            Dictionary<string, object> dummyData = new Dictionary<string, object>();
            dummyData = SetDummyData(dummyData);
            dummyData.Add("mst_unit_id", unit_id);
            dummyData.Add("mst_arcana_id", arcana_id);

            UserUnitListData mstData = unit_id != 0 ? new UserUnitListData(dummyData) : null;
            arcanaData = new GuildMenuGuildBattlePositionActivityGridItem.InitData(GuildMenuGuildBattlePositionActivityGridItem.eLayout.SettingIconNone, false, mstData, i, GuildMenuGuildBattlePositionActivityGridItem.eArcanaListType.Regular, data.m_unitAttribute);
            sideDetailData.Add(arcanaData);
        }

        for (int i = 0; i < data.m_lSupportArcanaUnitIds.Count; i++)
        {
            long unit_id = data.m_lSupportArcanaUnitIds[i];
            int arcana_id = data.m_lSupportArcanaIds[i];
            Dictionary<string, object> dummyData = new Dictionary<string, object>();
            dummyData = SetDummyData(dummyData);
            dummyData.Add("mst_unit_id", unit_id);
            dummyData.Add("mst_arcana_id", arcana_id);

            UserUnitListData mstData = unit_id != 0 ? new UserUnitListData(dummyData) : null;
            arcanaData = new GuildMenuGuildBattlePositionActivityGridItem.InitData(GuildMenuGuildBattlePositionActivityGridItem.eLayout.SettingIconNone, false, mstData, i, GuildMenuGuildBattlePositionActivityGridItem.eArcanaListType.Support, data.m_unitAttribute);
            sideDetailData.Add(arcanaData);
        }

        for (int i = 0; i < data.m_lArcanaUnitIds.Count; i++)
        {
            long unit_id = data.m_lArcanaUnitIds[i];
            int arcana_id = data.m_lArcanaIds[i];
            Dictionary<string, object> dummyData = new Dictionary<string, object>();
            dummyData = SetDummyData(dummyData);
            dummyData.Add("mst_unit_id", unit_id);
            dummyData.Add("mst_arcana_id", arcana_id);

            UserUnitListData mstData = unit_id != 0 ? new UserUnitListData(dummyData) : null;
            arcanaData = new GuildMenuGuildBattlePositionActivityGridItem.InitData(GuildMenuGuildBattlePositionActivityGridItem.eLayout.SettingIconNone, false, mstData, i, GuildMenuGuildBattlePositionActivityGridItem.eArcanaListType.Common, data.m_unitAttribute);
            sideDetailData.Add(arcanaData);
        }

        // 指定の場所にスクロールする
        object temp = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("ReturnScrollBarPoint", true);
        float scrollBarPoint = 0;
        if (temp != null)
        {
            float.TryParse(temp.ToString(), out scrollBarPoint);
        }

        SingletonMonoBehaviour<MenuManager>.Instance.ShowPartnerCorpsPresetDialog(info, sideDetailData, DialogCallback, scrollBarPoint);
    }

    /// <summary> ダミーデータを設定 </summary>
    private Dictionary<string, object> SetDummyData(Dictionary<string, object> dic)
    {
        dic.Add("usr_user_unit_id", 0);
        dic.Add("user_unit_lv", 99);
        dic.Add("user_unit_exp", 999);
        dic.Add("user_unit_hp", 1);
        dic.Add("user_unit_atk", 1);
        dic.Add("user_unit_def", 1);
        dic.Add("user_unit_cure", 1);
        dic.Add("user_unit_personality_cd", 1);
        dic.Add("user_unit_limit_lv", 99);
        dic.Add("user_unit_favorite_flag", 0);
        dic.Add("ability_lv", 1);
        dic.Add("leader_skill_lv", 1);
        dic.Add("user_unit_soulup_cnt", 0);
        dic.Add("get_date", string.Empty);
        dic.Add("usr_user_core_id1", 0);
        dic.Add("usr_user_core_id2", 0);

        return dic;
    }

    private void DialogCallback(object param)
    {
        PartnerCorpsPresetDialog tmpDialog = param as PartnerCorpsPresetDialog;
        switch (tmpDialog.GetBtnType())
        {
            // ユニット詳細
            case PartnerCorpsPresetDialog.ePreCallbackType.Detail:
                MasterUnit.MasterUnitData mstData = tmpDialog.GetMasterUnitData();

                SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ReturnScrollBarPoint", tmpDialog.GetScrollBarPoint());

                OnTransitionsUnitDetail(mstData.mst_id, SceneManager.eScreenState.UnitDetailMenu);
                break;
            // アルカナダイアログ
            case PartnerCorpsPresetDialog.ePreCallbackType.Arcana:

                SingletonMonoBehaviour<MenuManager>.Instance.ShowArcanaDetailDialog(tmpDialog.GetArcanaData().mst_arcana_id, ArcanaDetailDialog.eLayout.Detail, (result) =>
                {
                    // Only result 2 sends the reserve action for the arcana. The handler always
                    // returns true.
                    if (result == 2)
                    {
                        SingletonMonoBehaviour<GuildBattleManager>.Instance.OnSendMessage(GuildBattleManager.eMessage.RunReserveActionForArcana, tmpDialog.GetArcanaData().mst_arcana_id);
                    }

                    return true;
                }, tmpDialog.GetArcanaData().use_count);
                break;
        }
    }

    /// <summary>
    /// Returns false when the unit id has no master data and true otherwise.
    /// </summary>
    private bool OnTransitionsUnitDetail(int mst_unit_id, SceneManager.eScreenState screen = SceneManager.eScreenState.UnitDetailMenu)
    {
        MasterUnit.MasterUnitData mstUnit = MasterBase<MasterUnit, MasterUnit.MasterUnitData>.Get(mst_unit_id.ToString());
        if (mstUnit == null)
        {
            return false;
        }

        return true;
    }

    /// <summary>出撃ボタンタップ処理</summary>
    public void OnClickSally()
    {
        // アニメーション中の操作をキャンセル
        if (m_itemsAnimationRunning || m_isOnSallyCalling || AnimationRunning)
        {
            return;
        }
        // This flag blocks repeated taps while a start request is in flight. The final callback
        // sets it to the result, so it stays true on success while the scene changes, and it goes
        // false on failure so the player can retry.
        m_isOnSallyCalling = true;
        SingletonMonoBehaviour<MenuManager>.Instance.ShowDepthIndicator(999);

        if (SingletonMonoBehaviour<PlayerManager>.Instance.CheckUnitNumMax())
        {
            m_isOnSallyCalling = false;
            // 編成数が上限 表示
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOverUnitDialog(true, (result) =>
            {
                if (result)
                {
                    SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(this.code);
                }
            });

            SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
            return;
        }
        // SE再生
        OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Quest_sortie, 0, 0);

        // 出撃開始
        RunApiSally((result) =>
        {
            m_isOnSallyCalling = result;
            SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
        });
    }

    /// <summary>出撃ボタンを押下されたときのシングルバトル開始API実行処理 </summary>
    /// <param name="callback"> シングルバトル開始時のコールバック(true:正常に終了した場合) </param>
    /// <param name="isFriendCheck"> フレンドかどうかのチェック </param>
    ///   true : フレンドかチェック行う
    ///   false: フレンドかチェック行わない
    private void RunApiSally(System.Action<bool> callback, bool isFriendCheck = true)
    {
        SingletonMonoBehaviour<SceneManager>.Instance.StartCoroutine(RunApiSallyCoroutine(
            result => callback(result),
            isFriendCheck
        ));
    }

    public IEnumerator RunApiSallyCoroutine(System.Action<bool> callback, bool isFriendCheck)
    {
        bool isWait = true;
        NetworkAPI_SingleBattleSetupStart setup = new NetworkAPI_SingleBattleSetupStart();
        List<long> partnerUserIds = new List<long>();
        int nPartnerNum = 0;
        // Always sends exactly three helper ids, with 0 for an empty or missing slot. Example:
        // list [A, null] gives [A's id, 0, 0] and nPartnerNum 1.
        for (int i = 0; i < 3; i++)
        {
            if (i < m_lPartnerUnitData.Count)
            {
                if (m_lPartnerUnitData[i] != null)
                {
                    nPartnerNum++;
                    partnerUserIds.Add(m_lPartnerUnitData[i].m_UsrUserId);
                }
                else
                {
                    partnerUserIds.Add(0);
                }
            }
            else
            {
                partnerUserIds.Add(0);
            }
        }

        // The helper prompt appears only when the friend check is on, fewer than three helpers are
        // set and the stage costs SP. Yes fills slots with recommendations and checks again, No
        // starts with the gaps, and the third choice closes the dialog.
        bool isCheck = (isFriendCheck) ? nPartnerNum < 3 : false;
        if (isCheck && m_tmpNeedSp != 0)
        {
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoClosePlane(string.Empty, TextGetter.Get("SingleBattle_UnitSettingDialog_AleatPartnerLack"), () =>
            {
                SingletonMonoBehaviour<MenuManager>.Instance.ShowDepthIndicator(999);
                OnClickRecommend();
                // オススメ編成させたあと再チェック
                RunApiSally((result) =>
                {
                    m_isOnSallyCalling = result;
                }, true);
                return true;
            }, () =>
            {
                SingletonMonoBehaviour<MenuManager>.Instance.ShowDepthIndicator(999);
                // そのまま続ける
                setup.Run(m_mstQuestId,
                    m_tmpNeedSp,
                    m_tmpCurrentPresetNo,
                    partnerUserIds[0],
                    partnerUserIds[1],
                    partnerUserIds[2],
                    0,
                    0,
                    0,
                    0,
                    (NetworkAPI_Base api_base) => isWait = false,
                    this.OnSpRecoveryCallback,
                    this.OnSpRecoveryRunCallback);

                return true;
            }, () =>
            {
                SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(this.code);
                return true;
            }, BaseDialog.eTextAnchor.Center);
        }
        else
        {
            setup.Run(m_mstQuestId,
                m_tmpNeedSp,
                m_tmpCurrentPresetNo,
                partnerUserIds[0],
                partnerUserIds[1],
                partnerUserIds[2],
                0,
                0,
                0,
                0,
                (NetworkAPI_Base api_base) => isWait = false,
                this.OnSpRecoveryCallback,
                this.OnSpRecoveryRunCallback);
        }

        while (isWait)
        {
            yield return null;
        }

        if (setup.IsError())
        {
            callback(false);
            SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
        }
        else
        {
            // The callback runs first, then both transfer-store groups are cleared so a later
            // opening starts fresh. Only after that is the room id stored for the battle screen.
            callback(true);
            //  データを使い終わるので削除
            DestroyTrashDatas();
            DestroyTempData();

            // シングルバトル開始時のルームIDを遷移データ引き渡し用にStoreに格納
            SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("SingleBattleRoomId", setup.GetBattleRoomId());
            // 出撃したので閉じる（バトル終了後は結果ダイアログが開き直す）
            SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(this.code);
            // シーン遷移
            SingletonMonoBehaviour<SceneManager>.Instance.ScreenTransitions(SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo(), 13000, true);
        }
    }

    /// <summary>バトルスキップボタンタップ処理</summary>
    public void OnClickBattleSkip()
    {
        // アニメーション中の操作をキャンセル
        if (m_itemsAnimationRunning || AnimationRunning)
        {
            return;
        }

        OokamiSoundManager.PlaySeTap();

        // When skip is unavailable, the server's explanation text is shown instead of the skip
        // dialog.
        if (!m_isBattleSkip)
        {
            //くわしくダイアログを表示.
            string title = TextGetter.Get("SingleBattle_UnitSettingDialog_BattleSkipAlart_Title");
            string mes = m_strBattleSkipAleat;
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(title, mes, null, null, BaseDialog.eTextAnchor.Center, false);
        }
        else
        {
            // The helper list and this dialog's code are stored so that the skip dialog and the
            // return trip can find them.
            SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ListData", m_lPartnerUnitData);

            SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("SettingDialogCode", this.code);
            BaseDialog.stDialogEntity _param = new BaseDialog.stDialogEntity();
            _param.title = TextGetter.Get("SingleBattle_BattleSkip_Title");
            _param.message = string.Empty;
            _param.btnFunc = OnCallback;
            Hashtable param = new Hashtable();
            param["needSp"] = m_tmpNeedSp;
            param["needSpText"] = m_tmpStrNeedSp;
            param["currentSp"] = m_tmpNeedSp;
            param["areaData"] = m_areaData;

            SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("dialogCode", code);

            _param.exParam = param;

            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.FrontLineBattleSkipDialog, _param);
        }
    }

    /// <summary>エリア選択ボタンタップ処理</summary>
    public void OnClickAreaSelect()
    {
        // アニメーション中の操作をキャンセル
        if (m_itemsAnimationRunning || AnimationRunning || m_isClose)
        {
            return;
        }

        OokamiSoundManager.PlaySeOk();

        // Set before clearing so a second tap cannot run the exit twice. The stores are emptied
        // because this dialog will not read them again.
        m_isClose = true;

        DestroyTrashDatas();
        DestroyTempData();

        // URLに応じてアプリケーション内遷移
        string url = m_sApplicationlayerUrl;
        ApplicationLayerObject applicationLayerObject = ApplicationLayerManager.CreateApplicationLayerObject(url, 0);
        ApplicationLayerManager.Open(applicationLayerObject);

        SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(this.code);
    }

    /// <summary>
    /// 離脱処理
    /// </summary>
    public void CloseThisPopUp()
    {
        m_isClose = true;

        DestroyTrashDatas();
        DestroyTempData();

        SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(this.code);
    }

    /// <summary>「くわしく」タップ処理</summary>
    public void OnClickDetails()
    {
        if (m_itemsAnimationRunning || AnimationRunning)
        {
            return;
        }

        OokamiSoundManager.PlaySeOk();
        switch (m_dialogStatus)
        {
            // 編成
            case eSingleBattleDialogStatus.UnitSetting:
                SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(this.ChangeDialogDisp(eSingleBattleDialogStatus.StageDetails));
                break;
            //ステージ詳細	
            case eSingleBattleDialogStatus.StageDetails:
                SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(this.ChangeDialogDisp(eSingleBattleDialogStatus.UnitSetting));
                break;
        }
    }




    private void ItemUseCallback(NetworkAPI_Base api)
    {
        m_SpSetter.Init();
    }
    /// <summary>おすすめボタンタップ処理</summary>
    public void OnClickRecommend()
    {
        // アニメーション中の操作をキャンセル
        if (m_itemsAnimationRunning || AnimationRunning)
        {
            return;
        }


        OokamiSoundManager.PlaySeOk();

        // Sorts by recommend point, highest first. The sort happens in place on the full candidate
        // list.
        m_lAllPartnerUnitData.Sort((UserSearchData a, UserSearchData b) => UnitSort(a, b));

        for (int i = 0; i < m_lAllPartnerUnitData.Count; i++)
        {
            // Users already in a slot are skipped, so the same helper is never placed twice. Each
            // remaining user fills the first empty slot. Example: slots [A, null, null] and sorted
            // [A 90, B 80, C 70, D 60] give [A, B, C], and D is dropped once no slot is empty.
            if (m_lPartnerUnitData.Exists(x => x != null && x.m_UsrUserId == m_lAllPartnerUnitData[i].m_UsrUserId))
            {
                continue;
            }

            for (int ii = 0; ii < m_unitItemsPartner.Length; ii++)
            {
                // Indexing assumes m_lPartnerUnitData has at least as many entries as
                // m_unitItemsPartner. SetUnitDetails pads it with nulls when no list was stored.
                if (m_lPartnerUnitData[ii] == null)
                {
                    m_lPartnerUnitData[ii] = m_lAllPartnerUnitData[i];

                    // ユニット設定
                    m_unitItemsPartner[ii].InitData(m_lAllPartnerUnitData[i], (eSingleBattleMenberPosition)(ii + 1));
                    m_unitItemsPartner[ii].SetCallback(this.OnTapCallback, this.OnTapCallbackLong);
                    break;
                }
            }
        }

        SetBtnRecommended();
    }
    /// <summary>ステージ表示ラベル設定確認</summary>
    private void SetStageInfo(FrontLineAreaData getItem)
    {
        // IsEvent is consumed here. m_isEvent becomes true only when the stored value is 0, and a
        // missing key yields -1 and false.
        m_areaData = getItem;
        int eventFlag = -1;
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("IsEvent"))
        {
            eventFlag = (int)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("IsEvent", true);
        }
        m_isEvent = (eventFlag == 0) ? true : false;

        // 戦闘可能状態表示
        m_lblStageName.text = m_areaData.MasterData.quest_name;
        m_lblStageDetailName.text = m_areaData.MasterData.quest_name;
        MasterFrontLineArea.MasterFrontLineAreaData mstFrontLineData = MasterBase<MasterFrontLineArea, MasterFrontLineArea.MasterFrontLineAreaData>
            .Get(m_areaData.MstQuestId.ToString());
        m_lblStageDetail.text = mstFrontLineData.quest_desc;

        // Must run after m_lblStageDetail.text is set, because the layout uses that label's height
        // and text length.
        SetObjItems();

        m_lblNeedSp.text = m_tmpStrNeedSp;

        // チケット取得
        List<UserItemData> userItems = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetBattleTicketData();
        // The last matching ticket entry wins. With no match the count keeps its earlier value,
        // which starts at 0.
        for (int i = 0; i < userItems.Count; i++)
        {
            if (userItems[i].m_ItemId == OokamiConst.CONST_MST_BATTLE_TICKET_ID)
            {
                m_nTestTicket = userItems[i].m_ItemCount;
            }
        }

        // The message shows only until its end date, checked against the device's local clock.
        if (m_areaData.AreaEventMessage != null && m_areaData.AreaEventEndDate.CompareTo(System.DateTime.Now) > 0)

        {
            m_sTestEventMessage = m_areaData.AreaEventMessage;
            m_objStageEvent.SetActive(true);
        }
        else
        {
            m_objStageEvent.SetActive(false);
        }

        m_SpSetter.Init(ItemUseCallback);

        // イベント文言の表示
        if (m_sTestEventMessage != null && m_sTestEventMessage.Length > 0)
        {
            m_lblStageEvent.text = m_sTestEventMessage;
            // The bubble is as wide as the text plus 24 on each side. Example: a 200-wide label
            // gives a 248-wide bubble.
            m_sprStageEventBg.width = m_lblStageEvent.width + CONST_ADD_SIZE_MESSAGE_BG * 2;
        }

        // チケット可否
        SetTicketBallon(m_nTestTicket);

        // 連続出撃回数
        if (mstFrontLineData.continue_count != -1)
        {
            m_lblContinueCount.text = string.Format(TextGetter.Get("SingleBattle_UnitSettingDialog_Continue"), mstFrontLineData.continue_count);
        }
        else
        {
            m_lblContinueCount.text = TextGetter.Get("SingleBattle_UnitSettingDialog_Infinity");
        }
        // 勝利条件
        m_lblVictoryCondition.text = mstFrontLineData.win_condition_text;

        // おすすめボタンタップ可否
        SetBtnRecommended();
    }

    /// <summary>チケットフキダシの表示更新</summary>
    /// <param name="ticket_num">表示チケット数</param>
    private void SetTicketBallon(int ticket_num)
    {
        bool isActive = false;

        // A negative count hides the balloon, and 0 shows the "none" text instead of a number.
        if (ticket_num >= 0)
        {
            isActive = true;
            m_lblNumTicket.text = (ticket_num > 0) ? ticket_num.ToString() : TextGetter.Get("SingleBattle_UnitSettingDialog_TicketNone");
        }

        m_objTicketBallon.SetActive(isActive);
    }



    /// <summary>ユニット編成並び替え</summary>
    /// <param name="aUnit">ユニットデータ</param>
    /// <param name="bUnit">ユニットデータ</param>
    /// <returns>ソート結果</returns>
    private int UnitSort(UserSearchData aUnit, UserSearchData bUnit)
    {
        int temp;
        bool up_asc = false;
        temp = DiffTwoValue(aUnit.m_nRecommendPoint, bUnit.m_nRecommendPoint, up_asc);
        return temp;
    }
    
    /// <summary>
    /// 差を比較する
    /// </summary>
    /// <param name="a">比較A</param>
    /// <param name="b">比較B</param>
    /// <param name="asc">比較方向</param>
    private int DiffTwoValue(int a, int b, bool asc)
    {
        // With asc false this returns b - a, so the larger value sorts first. Example: a = 10, b =
        // 30 gives 20, which places a after b.
        return asc ? a - b : b - a;
    }

    /// <summary>編成ダイアログ表示の切り替え</summary>
    /// <param name="status">切り替え後の表示状態(eSingleBattleDialogStatus)</param>
    private IEnumerator ChangeDialogDisp(eSingleBattleDialogStatus status)
    {
        // The top items switch and m_dialogStatus changes at once. ChangeDialogAnimation sets
        // m_itemsAnimationRunning before its first yield, so button input is blocked immediately.
        switch (status)
        {
            case eSingleBattleDialogStatus.UnitSetting:
                m_objDialogTopItems[(int)eSingleBattleDialogStatus.UnitSetting].SetActive(true);
                m_objDialogTopItems[(int)eSingleBattleDialogStatus.StageDetails].SetActive(false);
                SingletonMonoBehaviour<SceneManager>.Instance.StartCoroutine(this.ChangeDialogAnimation(eSingleBattleDialogStatus.StageDetails, eSingleBattleDialogStatus.UnitSetting));
                break;
            case eSingleBattleDialogStatus.StageDetails:
                m_objDialogTopItems[(int)eSingleBattleDialogStatus.UnitSetting].SetActive(false);
                m_objDialogTopItems[(int)eSingleBattleDialogStatus.StageDetails].SetActive(true);
                SingletonMonoBehaviour<SceneManager>.Instance.StartCoroutine(this.ChangeDialogAnimation(eSingleBattleDialogStatus.UnitSetting, eSingleBattleDialogStatus.StageDetails));
                break;

            default:
                break;
        }

        m_dialogStatus = status;

        yield return null;
    }

    /// <summary>
    /// Scales linearly over m_animationDuration (0.12 s). At 0.016 s per frame each step is about
    /// 0.133, which is roughly eight frames. At the end the scale snaps to exactly 1 or 0 to drop
    /// accumulated drift.
    /// </summary>
    private void PlayAnimationDialog(float deltaTime)
    {
        this.time += deltaTime;

        if (this.time < this.delay)
        {
            return;
        }

        Vector3 addScale = Vector3.one;

        if (m_animationDuration <= this.time - this.delay)
        {
            this.time = 0;

            // The running flag is cleared only after the opening phase. That keeps input blocked
            // through the close, the pause and the open.
            if (m_isAnimationOpen)
            {
                m_itemsAnimationRunning = false;
            }
            m_itemsAnimationFinish = true;
            m_animationTransform.localScale = m_isAnimationOpen ? OPEN_SCALE_VALUE : CLOSE_SCALE_VALUE;
            return;
        }

        m_animationTransform.localScale += addScale * (m_isAnimationOpen ? deltaTime : -deltaTime) / m_animationDuration;
    }
    /// <summary>Dialog開閉のアニメーション処理</summary>
    /// <param name="closeStatus">閉じるDialog表示状態</param>
    /// <param name="openStatus">表示するDialog表示状態</param>
    private IEnumerator ChangeDialogAnimation(eSingleBattleDialogStatus closeStatus, eSingleBattleDialogStatus openStatus)
    {
        // 閉じるDialog
        m_animationTransform = m_objDialogItems[(int)closeStatus].gameObject.transform;
        m_isAnimationOpen = false;
        m_itemsAnimationRunning = true;
        m_itemsAnimationFinish = false;

        // Waits at least one frame so OnUpdate can drive the scale before the finish flag is
        // polled.
        yield return null;
        while (!m_itemsAnimationFinish)
        {
            yield return null;
        }

        m_animationTransform.gameObject.SetActive(false);
        // Pause of 0.2 s between the closing and opening halves.
        yield return new WaitForSeconds(CONST_WAIT_TIME_ANIMATION);

        m_animationTransform = m_objDialogItems[(int)openStatus].gameObject.transform;
        m_animationTransform.SetScale(Vector3.zero);
        m_animationTransform.gameObject.SetActive(true);
        if (openStatus == eSingleBattleDialogStatus.StageDetails)
        {
            // The scroll panel stays invisible while the detail view scales in. Its alpha is
            // restored at the end.
            m_ScrollViewPanel.alpha = 0.0f;
        }
        // 開くDialog

        m_isAnimationOpen = true;
        m_itemsAnimationRunning = true;
        m_itemsAnimationFinish = false;

        yield return null;
        while (!m_itemsAnimationFinish)
        {
            yield return null;
        }

        if (openStatus == eSingleBattleDialogStatus.StageDetails)
        {
            // Turning the panel off and on again re-runs its disable and enable steps before it
            // becomes visible. The scroll bar is then put back to its start.
            m_ScrollViewPanel.gameObject.SetActive(false);
            m_ScrollViewPanel.gameObject.SetActive(true);
            m_ScrollViewPanel.alpha = 1.0f;
            m_ScrollBar.value = 0.0f;
        }
    }

    /// <summary>Dialogのアニメーション 単体</summary>
    protected override void OnUpdate()
    {
        // アニメーション中
        if (m_itemsAnimationRunning && !m_itemsAnimationFinish)
        {
            float deltaTime = Time.deltaTime;
            this.PlayAnimationDialog(deltaTime);
        }
    }

    private bool OnCallback(int i)
    {
        return true;
    }

    /// <summary>Resourceより対象画像を取得する</summary>
    /// <param name="tex">対象のTexture</param>
    /// <param name="pathName">登録ファイル名</param>
    private void ResourceRequestData(UITexture tex, string pathName)
    {
        uint guild_pts_btn_caution_texture_id = 2610;
        List<ResourceRequestData> list = new List<ResourceRequestData>();
        string tmpPath = (pathName != null ? pathName : string.Empty);

        list.Add(ResourceDetail.MakeFrontlineBtnCautionTexRequestData(guild_pts_btn_caution_texture_id, tmpPath));

        // An empty result leaves the texture unchanged. Otherwise the widget takes the texture's
        // own size, and m_resObj holds only the latest load for OnDestroy to release.
        ResourceDetail.Load(list, (List<ResourceObj> resList) =>
        {
            if (resList.Count == 0)
                return;
            m_resObj = resList[0];
            Texture2D tex_2d = m_resObj.GetRes() as Texture2D;
            tex.mainTexture = tex_2d;
            tex.width = tex_2d.width;
            tex.height = tex_2d.height;
            return;
        });
    }

    /// <summary>
    /// Destroys the assigned texture and releases the loaded resource. The release is skipped when
    /// nothing was loaded.
    /// </summary>
    private void ResourceDestory(UITexture tex)
    {
        if (tex.mainTexture != null)
        {
            Destroy(tex.mainTexture);
        }
        if (m_resObj != null)
        {
            m_resObj.Release();
            m_resObj = null;
        }
    }

    /// <summary>
    /// Stacks the blocks under the stage description. Example: base Y 0, label height 44 and
    /// non-empty text give -(22 + 44 + 22) = -88 for the win condition, then -190 for rewards, -268
    /// for the list and -378 for continue count. Empty text starts at -66 instead.
    /// </summary>
    private void SetObjItems()
    {
        m_fBasePosY = m_lblStageDetail.transform.localPosition.y;
        float addObjPosY = -1 * (m_lblStageDetail.height + CONST_HEIGHT_MARGIN);
        if (m_lblStageDetail.text.Length > 0)
        {
            addObjPosY = -1 * (CONST_HEIGHT_WIN_TEXT + m_lblStageDetail.height + CONST_HEIGHT_MARGIN);
        }

        Vector3 posWC = m_objWinCondition.gameObject.transform.localPosition;
        posWC.y = m_fBasePosY + addObjPosY;
        m_objWinCondition.gameObject.transform.localPosition = posWC;
        Vector3 posGI = m_objGetItems.gameObject.transform.localPosition;
        posGI.y = posWC.y - CONST_MOVE_GETITEMS;
        m_objGetItems.gameObject.transform.localPosition = posGI;
        Vector3 posSC = m_creator.gameObject.transform.localPosition;
        posSC.y = posGI.y - CONST_MOVE_SCROLL_CREATOR;
        m_creator.gameObject.transform.localPosition = posSC;
        Vector3 posCI = m_objContinueItem.gameObject.transform.localPosition;
        posCI.y = posSC.y - CONST_MOVE_SCROLL_CONTINUE;
        m_objContinueItem.gameObject.transform.localPosition = posCI;
    }

    private void OnSpRecoveryCallback(NetworkAPI_Base api)
    {
        m_SpSetter.Init();
    }

    /// <summary>
    /// After SP recovery the start request is repeated with the friend check off, so the
    /// missing-helper prompt is not asked twice.
    /// </summary>
    private void OnSpRecoveryRunCallback(NetworkAPI_Base api)
    {
        m_SpSetter.Init();
        RunApiSally((result) => {
            m_isOnSallyCalling = result;
        }, false);
    }

    public void InitSpSetter()
    {
        SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(this.code);
    }

    /// <summary>
    /// The recommend button is active only while at least one helper slot is empty. An empty list
    /// keeps it off.
    /// </summary>
    private void SetBtnRecommended()
    {
        bool isSettingUnit = false;
        for (int i = 0; i < m_lPartnerUnitData.Count; i++)
        {
            if (m_lPartnerUnitData.Exists(x => x == null))
            {
                isSettingUnit = true;
                break;
            }
        }

        m_btnRecommended.enabled = isSettingUnit;
        m_btnRecommended.normalSprite = isSettingUnit ? CONST_SPRITE_NAME_RECOMMEND_ON : CONST_SPRITE_NAME_RECOMMEND_OFF;
        m_lblRecommended.effectColor = isSettingUnit ? new Color(0.654902f, 0.2941177f, 0.07843138f, 1f) : new Color(0.3019608f, 0.2901961f, 0.2823529f, 1f);
    }


    /// <summary>
    /// Removes the navigation keys this dialog reads, so a later opening does not pick up a stale
    /// squad or helper selection.
    /// </summary>
    private void DestroyTrashDatas()
    {
        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("IsEvent"))
        {
            SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("IsEvent", true);
        }

        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("Area"))
        {
            SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("Area", true);
        }

        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("stageId"))
        {
            SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("stageId", true);
        }

        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("SelectPresetCorpsItem"))
        {
            SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("SelectPresetCorpsItem", true);
        }

        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("SelectCurrentPresetNo"))
        {
            SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("SelectCurrentPresetNo", true);
        }

        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("ListData"))
        {
            SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("ListData", true);
        }
    }
}
