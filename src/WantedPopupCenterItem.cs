/*
 * Shows one card of the wanted list in a popup, with either the data of one wanted target or a
 * placeholder when the slot holds no target. Init reads the index and a Hashtable of parameters,
 * fills labels, stars and the reward text, and starts asynchronous loads of the enemy image and
 * its background. When an end time is set and still in the future, LimitTimeUpdate drives a
 * TimerView countdown, and OnEnable restarts it each time the card is re-activated. The loaded
 * resources are kept in fields so that OnDestroy can release them through ResourceDestory.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 入手条件のアイテム
public class WantedPopupCenterItem : ICenterItem
{
    #region Constant Field

    private const int MAX_STAR_NUM = 4;             // 星数の最大数

    #endregion

    #region Field

    private UserWantedData m_userWantedData;

    private List<UserWantedData> wantedData = new List<UserWantedData>();

    #endregion

    #region Serialize Field

    [SerializeField]
    private UISprite m_spBg;                        // 背景

    [SerializeField]
    private UITexture m_texUnitBg;                  // ユニットの背景

    [SerializeField]
    private UITexture m_texGrayUnitBg;              // ユニットの背景（グレー）

    [SerializeField]
    private UITexture m_texUnit;                    // ユニット

    [SerializeField]
    private UITexture m_texGrayUnit;                // ユニット（グレー）

    [SerializeField]
    private UILabel m_lblMission;                   // 任務文章 

    [SerializeField]
    private UILabel m_lbHuntCnt;                    // ハント数

    [SerializeField]
    private UILabel m_lbNeedHuntCnt;                // ハント数の経過

    [SerializeField]
    private UILabel m_lbLmtTimeDesc;                // 期間限定

    [SerializeField]
    private UISprite m_spLmtTimeBg;                 // 期間限定の背景

    [SerializeField]
    private UISprite[] m_spStars = new UISprite[MAX_STAR_NUM];    // 星数

    [SerializeField]
    private UILabel m_lblTime;                      // 限定期間

    [SerializeField]
    private UILabel m_lblPresent;                   // 任務クリアの報酬

    [SerializeField]
    private UILabel m_lblPresentDesc;               // プレゼント

    [SerializeField]
    private TimerView m_timerView;

    [SerializeField]
    private BoxCollider m_colBoxCollider;           // ボックスコライダー

    #endregion

    #region Private Member

    // リソースオブジェクト
    private ResourceObj m_resObj;

    // リソースオブジェクト
    private ResourceObj m_resBgObj;

    private bool m_bFlagCountUp;

    private System.Action m_callback;

    // パラメーター
    private WantedListItem m_param;

    // 配置番号
    private int m_index;

    // 配置数
    private int m_itemCount;

    #endregion

    #region Method

    protected override IEnumerator Init(int index, object obj)
    {
        m_index = index;

        // The Hashtable must hold "WantedListItem" (may be null, meaning an empty slot) and
        // "ListCount" as a boxed int; a missing "ListCount" key fails on the unboxing cast.
        Hashtable ht = obj as Hashtable;
        m_param = ht["WantedListItem"] as WantedListItem;
        m_itemCount = (int)ht["ListCount"];

        if (m_param == null)
        {
            // 空枠の作成
            ResourceRequestData(null);
            m_lblMission.text = TextGetter.Get("Quest_WildHunt_Map_TryWantedReceive");
            m_lbHuntCnt.text = TextGetter.Get("Quest_WildHunt_None_Num");
            m_lbNeedHuntCnt.text = "/" + TextGetter.Get("Quest_WildHunt_None_Num") + TextGetter.Get("Quest_WildHunt_LblNum");
            // Placeholder slot: every star uses the unlit sprite, and the counts and texts use the
            // "none" strings.
            for (int i = 0; i < m_spStars.Length; i++)
            {
                m_spStars[i].spriteName = "questlist_other_starred01";
            }
            m_lblPresentDesc.text = TextGetter.Get("Quest_WildHunt_None_Text");
            m_lblTime.text = TextGetter.Get("Quest_WildHunt_None_Text");
        }
        else
        {
            ResourceRequestData(m_param);
            // 倒すべき相手と情報
            m_lblMission.text = m_param.m_strWantedMessage;

            // 現在の数と目標値の数 クリア条件
            m_lbHuntCnt.text = m_param.m_nAchievementCount.ToString();
            m_lbNeedHuntCnt.text = "/" + m_param.m_nClearAchievementCount.ToString() + TextGetter.Get("Quest_WildHunt_LblNum");

            // 星に参照先の修正
            for (int i = 0; i < m_spStars.Length; i++)
            {
                // Stars up to the rarity are lit; for example rarity 2 lights stars 0 and 1 yellow
                // and leaves stars 2 and 3 red, and a rarity of 4 or more lights all of them.
                m_spStars[i].spriteName = (m_param.m_nRarity > i) ? "questlist_other_staryellow01" : "questlist_other_starred01";
            }

            // 入手報酬
            BaseItem item = PlayerManager.Instance.GetItemToPresent(m_param.m_nPresentCd, m_param.m_nPresentId);
            m_lblPresentDesc.text = item.name + " × " + m_param.m_nPresentCount.ToString();

            if (m_param.m_strEndTime == null)
            {
                m_lblTime.text = TextGetter.Get("Quest_WildHunt_None_Text");
            }
            else
            {
                // ParseExact throws a FormatException when the end time string does not match
                // OokamiConst.FORMAT_DATEPARAM.
                DateTime endDate = DateTime.ParseExact(m_param.m_strEndTime, OokamiConst.FORMAT_DATEPARAM, null);
                endDate = DateTime.ParseExact(m_param.m_strEndTime, OokamiConst.FORMAT_DATEPARAM, null);
                // This check uses the server time, while LimitTimeUpdate measures against
                // WildHuntMap.GetRealTime, so the two clocks decide separately whether the period
                // is over.
                TimeSpan ts = endDate - NetworkAPI.GetServerTime();
                if (ts.TotalSeconds > 0)
                {
                    LimitTimeUpdate();
                }
                else
                {
                    m_lblTime.text = TextGetter.Get("Quest_WildHunt_None_Text");
                }
            }
        }

        // The collider is turned on only when the list holds more than one item, so a single card
        // gets no collider.
        m_colBoxCollider.enabled = (m_itemCount > 1);

        yield return null;
    }

    private void OnDestroy()
    {
        ResourceDestory();
    }

    // 残り時間の表示を更新する
    private void LimitTimeUpdate()
    {
        // OnEnable may run before Init has set m_param, so a missing item or a missing end time
        // leaves the timer untouched.
        if (m_param == null || m_param.m_strEndTime == null) { return; }

        DateTime endDate = DateTime.ParseExact(m_param.m_strEndTime, OokamiConst.FORMAT_DATEPARAM, null);
        TimeSpan ts = endDate - WildHuntMap.GetRealTime();
        if (ts.TotalSeconds > 0)
        {
            // The tick callback writes the remaining time through Util.GetTimeString, and the
            // finish callback pauses the timer and switches the label to the time-up text.
            m_timerView.StartTimer((float)ts.TotalSeconds, 1, (value) =>
            {
                m_lblTime.text = Util.GetTimeString(value, true);
            }, () =>
            {
                m_timerView.Pause();
                m_lblTime.text = TextGetter.Get("Quest_WildHunt_Timeup");
            }, true);
        }
        else
        {
            m_timerView.Pause();
            m_lblTime.text = TextGetter.Get("Quest_WildHunt_Timeup");
        }
    }

    // キャラクター画像を取得する
    private void ResourceRequestData(WantedListItem data)
    {
        List<ResourceRequestData> rList = new List<ResourceRequestData>();
        // A missing item falls back to the question-mark image and enemy id 0.
        string targetName = (data != null) ? (data.m_nTargetEnemyId.ToString() + "_b") : "questlist_other_question02";
        int enemyId = (data != null) ? data.m_nTargetEnemyId : 0;
        // The request id is built by joining digits as text: enemy id 123 at index 4 gives
        // "012344"... rather "0" + "123" + "4" = "01234", parsed as 1234, then cast to uint.
        rList.Add(ResourceDetail.MakeWantedImagesRequestData((uint)(int.Parse("0" + enemyId.ToString() + m_index.ToString())), targetName, WildHuntMap.eWantedImageType.LARGE));
        ResourceDetail.Load(rList, (list) =>
        {
            // An empty load result returns early and leaves the previous texture in place.
            if (list.Count == 0) { return; }
            m_resObj = list[0];
            m_texUnit.mainTexture = m_resObj.GetRes(0) as Texture2D;
            // The gray texture shares the colored texture, so both views always show the same
            // image.
            m_texGrayUnit.mainTexture = m_texUnit.mainTexture;
        });

        List<ResourceRequestData> rList2 = new List<ResourceRequestData>();
        string targetBgName = (data != null) ? data.m_strBgIconImg : "questlist_other_enemybg01";
        // An empty background name from the server falls back to the default enemy background.
        if (targetBgName == string.Empty) { targetBgName = "questlist_other_enemybg01"; }
        // The background id is "2" followed by the index, so index 3 gives 23.
        rList2.Add(ResourceDetail.MakeWantedImagesRequestData((uint)(int.Parse("2" + m_index.ToString())), targetBgName, WildHuntMap.eWantedImageType.LARGE_BG));
        ResourceDetail.Load(rList2, (list) =>
        {
            if (list.Count == 0) { return; }
            m_resBgObj = list[0];
            m_texUnitBg.mainTexture = m_resBgObj.GetRes(0) as Texture2D;
            m_texGrayUnitBg.mainTexture = m_texUnitBg.mainTexture;
        });
    }

    // キャラクター画像を解放する
    private void ResourceDestory()
    {
        // Each resource is released once and its field set to null, so a repeated call does
        // nothing.
        if (m_resObj != null)
        {
            m_resObj.Release();
            m_resObj = null;
        }
        if (m_resBgObj != null)
        {
            m_resBgObj.Release();
            m_resBgObj = null;
        }
    }

    // アクティブになった時
    private void OnEnable()
    {
        LimitTimeUpdate();
    }

    #endregion


}
