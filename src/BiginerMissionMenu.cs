/*
 * Shows the beginner-mission screen. PreActions fetches the mission list over the network, and
 * OnInit stores the results, sends an all-clear tracking event, counts newly completed missions
 * and downloads the banner and main images before reporting success through m_PreActionCallback.
 * OnEnable sets up one BiginerMissionButton per mission and raises a tap guard; when the screen-in
 * transition completes, every button plays its animation and calls back into OnAnimCompleateEnd.
 * After the last callback the guard is lifted and, if any mission was newly completed, a popup
 * lists the rewards, followed on a full clear by a second popup and a transition to this screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BiginerMissionMenu : OokamiBaseMenu
{
    /// <summary>
    /// Values match the data's m_CompleteFlg field; BiginerMissionButton casts them to int for the
    /// comparison.
    /// </summary>
    public enum eCompleteFlg
    {
        nonComplete = 0,        //未達成
        complete
    }

    public enum eNewCompleteFlg
    {
        oldComplete = 0,            //前回と同じ
        newComplete                 //結果画面を表示する新規達成
    }

    //ミッション定数
    private const int BIGINERMISSION1 = 1;
    private const int BIGINERMISSION2 = 2;

    //テクスチャー
    private enum eTexture
    {
        Banner,             // バナー
        Main,               // メイン

        Num
    }

    /// <summary>
    /// Downloaded textures indexed by eTexture; this menu destroys them in ReleaseTexture.
    /// </summary>
    private Texture2D[] m_Textures = new Texture2D[ (int)eTexture.Num ];

    //バナーテクスチャ
    [SerializeField] private UITexture m_BannerTexture;

    //メインテクスチャ
    [SerializeField] private UITexture m_MainTexture;

    //ミッション説明
    [SerializeField] private UILabel m_MissionDesc;

    // ミッション用ボタン
    [SerializeField] private BiginerMissionButton[] m_MissionButtons;

    //全達成フラグ
    private bool m_IsAllCompleate;

    //達成数
    private int m_CompleteCount;

    //アニメーション終了数
    private int m_AnimationEndCount;

    //すべて達成説明文
    private string m_CompleteDesc;

    //バナー画像パス
    private string m_BannerImgPass;

    //メイン画像パス
    private string m_MainImgPass;

    //ミッション情報
    private List<BiginerMissionRewardData> m_MissionList;

    /// <summary>
    /// Link target for the banner, read by OnClickBanner; null or empty disables the banner tap.
    /// </summary>
    private string m_AppLayer;

    //ミッションID
    private int m_mission_cd;

    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
        SetScreenNo(SceneManager.eScreenState.MyPageBiginerMissionMenu);
        m_PreLoadList.Add(m_ScreenNo);

        m_PreLoadList.Add(2200);
    }

    /// <summary>
    /// Start
    /// </summary>
    private void Start()
    {

    }

    /// <summary>
    /// Update
    /// </summary>
    private void Update()
    {
        // Once a texture is assigned, its alpha rises by three per second up to 1, so a texture
        // that LoadTexture made transparent is fully opaque after about a third of a second; a
        // missing texture stays transparent.
        if (m_BannerTexture.mainTexture != null)
        {
            if (m_BannerTexture.color.a < 1.0f)
            {
                Color tempColor = m_BannerTexture.color;
                tempColor.a += TimeManager.deltaTime * 3;
                if (tempColor.a > 1.0f)
                {
                    tempColor.a = 1.0f;
                }
                m_BannerTexture.color = tempColor;
            }
        }

        if (m_MainTexture.mainTexture != null)
        {
            if (m_MainTexture.color.a < 1.0f)
            {
                Color tempColor = m_MainTexture.color;
                tempColor.a += TimeManager.deltaTime * 3;
                if (tempColor.a > 1.0f)
                {
                    tempColor.a = 1.0f;
                }
                m_MainTexture.color = tempColor;
            }
        }
    }
    private void OnDestroy()
    {
        ReleaseTexture();
    }

    //有効化時コール
    void OnEnable()
    {
        // The loop reads m_MissionList filled by OnInit and indexes m_MissionButtons by the same
        // index, so the array needs at least as many buttons as there are missions.
        base.OnEnable();

        //タイトルバー作成
        //ボタン１は非表示にする
        SetupTitleBar(OnClickReturn, null);

        //ミッションボタン一覧作成
        for(int i = 0; i < m_MissionList.Count; i++)
        {
            //有効化
            m_MissionButtons[i].gameObject.SetActive(true);

            //初期化
            m_MissionButtons[i].Init(OnAnimCompleateEnd, OnClickDetail, m_MissionList[i]); 
        }

        //タップガード表示
        MenuManager.Instance.ShowTapGuard();
    }

    /// <summary>
    /// Actionが終わる前に実行したいコールバック
    /// </summary>
    protected override void PreActions()
    {
        //データ通信する
        OnApiBiginerMission();
    }

    protected override void CompleteScreenInHandler(BaseMenu.OnComplete _callback)
    {
        base.CompleteScreenInHandler(_callback);

        //アニメーション終了数カウント初期化
        m_AnimationEndCount = 0;
                
        //ミッションボタン一覧再生
        for (int i = 0; i < m_MissionList.Count; i++)
        {
            // The end count was zeroed just above, so OnAnimCompleateEnd reaches the mission count
            // only through this round's callbacks.
            m_MissionButtons[i].PlayAnim();
        }
    }

    /// <summary>
    /// ReleaseTexture
    /// </summary>
    private void ReleaseTexture()
    {
        // Slots are set to null after Destroy so a later call skips them; the UI textures are
        // cleared too so nothing points at a destroyed texture.
        if (m_Textures != null)
        {
            for (int i = 0; i < (int)eTexture.Num; ++i)
            {
                if (m_Textures[i] != null)
                {
                    Destroy(m_Textures[i]);
                    m_Textures[i] = null;
                }
            }
        }

        m_BannerTexture.mainTexture = null;
        m_MainTexture.mainTexture = null;
    }

    /// <summary>
    /// On an API error the pre-action callback gets false and nothing is stored; on success OnInit
    /// runs as a coroutine on the menu manager and reports true when done.
    /// </summary>
    private void OnApiBiginerMission()
    {
        //APIオブジェクト取得
        var api = new NetworkAPI_BiginerMissionList();

        //API経由でXmlデータ取得
        api.Run((NetworkAPI_Base base_api) =>
        {
            //意図したデータではなかった
            if (api.IsError())
            {
                //データ取得失敗
                m_PreActionCallback(false);
                return;
            }

            //全情報初期化
            MenuManager.Instance.StartCoroutine(OnInit(api));

            return;
        });
    }

    //全ての情報の表示更新を行う
    private IEnumerator OnInit(NetworkAPI_BiginerMissionList api)
    {
        //全達成フラグ
        m_IsAllCompleate = api.m_IsAllCompleate;

        //クリアした時に表示する説明文
        m_CompleteDesc = api.m_CompleteDesc;

        //ミッション情報取得
        m_MissionList = api.GetMissionList();

        //ミッションID取得
        m_mission_cd = api.m_mission_cd;

        //全達成時はミッションに応じたトラッキングイベントを送信する
        if (m_IsAllCompleate)
        {
            // Only codes 1 and 2 send a tracking event; any other code sends nothing even on a
            // full clear.
            if (m_mission_cd == BIGINERMISSION1)
            {
                SingletonMonoBehaviour<AdjustManager>.Instance.SendToken(AdjustManager.eTrackingPoint.BeginnerMission1);

            }
            else if (m_mission_cd == BIGINERMISSION2)
            {
                SingletonMonoBehaviour<AdjustManager>.Instance.SendToken(AdjustManager.eTrackingPoint.BeginnerMission2);
            }
        }

        //新規達成数カウント初期化
        m_CompleteCount = 0;

        //ミッションの表示初期化
        for (int i = 0; i < m_MissionList.Count; i++)
        {
            //新規達成数カウント
            if (m_MissionList[i].IsNewComplete())
            {
                // OnAnimCompleateEnd shows the reward popup only when this count is above zero.
                m_CompleteCount++;
            }

            //オブジェクト無効化
            m_MissionButtons[i].gameObject.SetActive(false);
        }

        // ミッション説明
        OokamiUtil.SetLabelM(m_MissionDesc, api.m_MissionNotes);

        // バナーのテクスチャパス作成
        m_BannerImgPass = api.m_BannerImgPass;

        // メインテクスチャパス作成
        m_MainImgPass = api.m_MainImgPass;

        // 一度メモリを消す
        ReleaseTexture();

        // 画像更新
        yield return MenuManager.Instance.StartCoroutine(LoadTexture());

        //アプリケーションレイヤー取得
        m_AppLayer = api.m_ApplicationLayer;

        //事前処理完了通知
        m_PreActionCallback(true);

        yield return null;
    }

    /// <summary>
    /// Makes both UI textures transparent, then downloads the banner and main images in eTexture
    /// order. A failed download leaves its slot null, so that UI texture stays empty and Update
    /// does not fade it in. The indicator stays up for the whole download.
    /// </summary>
    private IEnumerator LoadTexture()
    {
        MenuManager.Instance.ShowIndicator(false);

        // 先に透明にしておく
        var color = Color.white;
        color.a = 0;
        m_BannerTexture.color = color;
        m_MainTexture.color = color;

        // The order must match eTexture: index 0 is the banner, index 1 the main image.
        string[] urls = { m_BannerImgPass, m_MainImgPass };
        for (int i = 0; i < (int)eTexture.Num; ++i)
        {
            using (var www = new WWW(urls[i]))
            {
                yield return www;

                if (www != null && www.error == null)
                {
                    m_Textures[i] = www.textureNonReadable;
                }
            }
        }
        // 画像をしっかり当てはめる
        m_BannerTexture.mainTexture = m_Textures[(int)eTexture.Banner];
        m_MainTexture.mainTexture = m_Textures[(int)eTexture.Main];

        MenuManager.Instance.CloseIndicator();
    }

    //ミッションボタンがアニメーション終了時のコールバック
    private void OnAnimCompleateEnd()
    {
        //終了数チェック
        if (++m_AnimationEndCount != m_MissionList.Count)
        {
            // Each button reports once per PlayAnim round; e.g. with 4 missions the first three
            // calls return here and the fourth goes on.
            return;
        }

        //タップガード非表示
        MenuManager.Instance.CloseTapGuard();

        //達成数が０の場合は何もしない
        if(m_CompleteCount <= 0)
        {
            // With no new completions the screen just becomes usable, with no popup.
            return;    
        }

        //新規達成数カウントを０に戻す
        m_CompleteCount = 0;

        //タイトルテキスト作成
        var title = TextGetter.Get("BignerMissionMenu_ClearTitle");

        //内容テキスト作成
        var text = TextGetter.Get("BignerMissionMenu_ClearMessage");

        //進捗数
        var count = m_MissionList.Count;
        // The message gets one extra line per newly completed mission, holding its reward name as
        // stored, color codes included.
        for (int i = 0; i < count; i++)
        {
            //ミッション情報取得
            var mission_data = m_MissionList[i];

            //未達成のミッションは飛ばす
            if (mission_data.IsNewComplete() == false)
            {
                continue;
            }

            //テキスト作成
            text += "\n" + mission_data.m_PresentName;
        }
        
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(title, text, () =>
        {
            //オールクリアで説明文再表示
            if (m_IsAllCompleate)
            {
                // On a full clear, closing the reward popup opens a second popup with the
                // all-clear text; closing that one transitions to this same screen.
                SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, m_CompleteDesc, () =>
                    {
                        ScreenTransitions(SceneManager.eScreenState.MyPageBiginerMissionMenu);
                        return true;
                    }
                    );
            }
            
            return true;
        });
    }

    //詳細ボタンクリックイベント
    private void OnClickDetail(BiginerMissionRewardData reward)
    {
        OokamiSoundManager.PlaySeOk();

        //リンク先無しのポップアップ表示
        if (reward.m_MissionAppLayer == string.Empty 
            || reward.m_MissionAppLayer == "ApplicationLayer://None" 
            || reward.m_MissionAppLayer == null)
        {
            MenuManager.Instance.ShowPopupOneBtnPlane(reward.m_MissionName,reward.m_MissionDesc);
        }
        //リンク先有りのポップアップ表示
        else
        {
            MenuManager.Instance.ShowPopupMissionInfoDialog(reward.m_MissionName, reward.m_MissionDesc, 
                                                            reward.m_MissionAppLayer , null, TextGetter.Get("BiginerMission_Button_Info"));
        }
    }
    
    /// <summary>
    /// 戻るボタンのクリックイベント
    /// </summary>
    public void OnClickReturn()
    {
        ScreenTransitions(SceneManager.eScreenState.MyPageMenu);
    }

    /// <summary>
    /// タイトルバー右ボタンのクリックイベント
    /// </summary>
    public void OnClickTitleBarRightButton()
    {
        ScreenTransitions(SceneManager.eScreenState.MyPageMissionMenu);
    }

    /// <summary>
    /// タイトルバーに表示するテキスト取得
    /// </summary>
    public override string GetTitleBarText()
    {
        return TextGetter.Get("BiginerMission_Title");
    }

    /// <summary>
    /// タイトルバーに表示する右ボタンのテキスト取得
    /// </summary>
    public override string GetTitleBarRightButtonText()
    {
        return TextGetter.Get("BiginerMission_Title_Side_NormalMission");
    }

    /// <summary>
    /// バナークリックイベント
    /// </summary>
    public void OnClickBanner()
    {
        //要求のアプリケーションレイヤーが省略されてたら遷移出来ない
        if (string.IsNullOrEmpty(m_AppLayer))
        {
            return;
        }

        //アプリケーションレイヤー作成
        ApplicationLayerObject appLayer = new ApplicationLayerObject(m_AppLayer);

        //遷移先が無い
        if (appLayer.ScreenState == 0)
        {
            // A layer that parses to screen state 0 has no destination, so nothing opens.
            return;
        }

        //アプリケーションレイヤーオープン
        ApplicationLayerManager.Open(appLayer);
    }

    //ミッション一覧ボタンのクリックイベント
    public void OnClickGoToMissionMenu()
    {
        OokamiSoundManager.PlaySeOk();

        ScreenTransitions(SceneManager.eScreenState.MyPageMissionMenu);
    }
}
