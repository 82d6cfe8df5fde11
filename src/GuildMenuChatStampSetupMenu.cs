/*
 * Runs a screen where the player picks up to 24 favourite chat stamps from a grid and sees them in
 * numbered preview slots. OnEnable starts Init, which waits for the stamp atlases to load, builds
 * the grid from the first master stamp group, then calls InitFaboriteList to mark the player's
 * saved favourites. m_lSelectFaboriteStampNo holds the picks in slot order and m_nFaboriteSetCount
 * counts them; every tap handler updates both, then refreshes the preview row and the count label.
 * OnClickOk saves the picks as comma-separated IDs and returns to the screen stored under
 * "oldScreenNo".
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

/// <summary>
/// ギルドメニュー内 ギルメンチャットスタンプ選択
/// </summary>
public class GuildMenuChatStampSetupMenu : OokamiBaseMenu
{
    #region defines

    // 一行に表示するスタンプの数
    private const int CONST_STAMP_WIDTH_MAX_NUM = 5;
    // 選択可能なスタンプの数
    private const int CONST_STAMP_FABORITE_MAX_NUM = 24;

    #endregion

    #region Serialize

    [SerializeField]
    private GameObject m_bottomLayout;

    /// <summary>
    /// Preview slots: entry i shows the stamp at m_lSelectFaboriteStampNo[i], so slot i is
    /// selection number i + 1.
    /// </summary>
    [SerializeField]
    private GuildMenuFaboriteStampGridItem[] m_faboriteStampItems; 

    [SerializeField]
    private UILabel m_lblSelectNum;

    #endregion

    // 登録されているスタンプ
    private Dictionary<int, GuildMenuFaboriteStampGridItem> m_dicStampItems = new Dictionary<int, GuildMenuFaboriteStampGridItem>();
    // 設定できるスタンプ
    private int m_nFaboriteSetCount;
    // 選択出来るスタンプのリスト
    private List<int> m_lSelectFaboriteStampNo = new List<int>();

    /// <summary>
    /// スクリーンNo、プリロード、レイアウトの設定
    /// </summary>
    void Awake()
    {
        SetScreenNo(SceneManager.eScreenState.GuildMenuChatStampSetupMenu);
        m_PreLoadList.Add(m_ScreenNo);

        m_PreLoadList.Add(2601);

        m_PreLoadList.Add(2806);

        // Moves the bottom layout down by the gap between the clipping size's y and w components,
        // then back up by 80 units.
        m_bottomLayout.transform.localPosition = new Vector3(0f , - (SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().y - SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().w) + 80f, 0f);
    }

    /// <summary>
    /// スタート
    /// </summary>
    void Start()
    {
    }

    void OnDisable()
    {
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    void OnEnable()
    {
        base.OnEnable();

        SetupTitleBar(OnClickReturn , OnClickFixedPhrase);
        
        // Starting the coroutine on the SceneManager means it is not stopped when this menu's own
        // GameObject is disabled.
        SingletonMonoBehaviour<SceneManager>.Instance.StartCoroutine(Init());
    }

    private IEnumerator Init()
    {
        SingletonMonoBehaviour<MenuManager>.Instance.ShowIndicator(false);

        // スタンプ情報取ってくる
        var request_list = MasterStamp.GetRquestData();
        ResourceAtlas.Request(request_list);

        // Waits for every requested atlas key in turn, so the grid is built only after all stamp
        // sprites are ready.
        for (int i = 0; i < request_list.Count; ++i)
        {
            ResourceRequestData data = request_list[i];
            while (!ResourceAtlas.IsLoadCompleate(data.m_uKey))
            {
                yield return null;
            }
        }

        // 作成
        yield return SingletonMonoBehaviour<SceneManager>.Instance.StartCoroutine(CreateListCoroutine());

        SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
    }

    public override void PreviousInit()
    {
        var foot_ref = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();

        // Resizes the list area using the footer height, with a further 80-unit offset on the
        // second argument.
        m_creator.AutoResize(-foot_ref , foot_ref - 80);
    }

    /// <summary>
    /// 登録されているスタンプの初期化設定
    /// </summary>
    /// <param name="isSet"> プレイヤーの登録情報を見て初期化をするかのフラグ </param>
    private void InitFaboriteList(bool isSet = true)
    {
        MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();

        // 登録済みのスタンプを設定
        if (isSet)
        {
            m_lSelectFaboriteStampNo.Clear();
            m_nFaboriteSetCount = 0;
        }
        string ids = myData.GetChatStampFaboriteIds();
        // For saved IDs "3,7,12" the list becomes [3, 7, 12]. int.Parse throws if any entry is not
        // an integer.
        if (ids != null && ids != string.Empty && isSet)
        {
            string[] stamp = ids.Split(',');
            for (int i = 0; i < stamp.Length; i++)
            {
                m_lSelectFaboriteStampNo.Add(int.Parse(stamp[i]));
            }
        }

        if (m_lSelectFaboriteStampNo != null && m_lSelectFaboriteStampNo.Count != 0)
        {
            for (int i = 0; i < m_lSelectFaboriteStampNo.Count; i++)
            {
                int nStampId = m_lSelectFaboriteStampNo[i];

                // IDs that have no grid item stay in the list but mark nothing.
                if(m_dicStampItems.ContainsKey(nStampId))
                {
                    m_dicStampItems[nStampId].ChangeSelect(true, i + 1);
                }
            }

            // The count is the list length, so it also includes IDs that have no grid item.
            m_nFaboriteSetCount = m_lSelectFaboriteStampNo.Count;
        }

        if (isSet)
        {
            SetFaboriteStamp();
        }
        else
        {
            InitFaboriteStampItems();
        }

        SetLabelFaboriteNum();
    }

    /// <summary>
    /// 戻るボタン
    /// </summary>
    public virtual void OnClickReturn()
    {
        //初期化せずに前の画面に戻る
        OokamiSoundManager.PlaySeCancel();
        // The unboxing cast requires "oldScreenNo" to have been stored as an int.
        int old = (int)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("oldScreenNo");
        ScreenTransitions((SceneManager.eScreenState)old);
    }

    /// <summary>
    /// 固定文設定画面に移行
    /// </summary>
    private void OnClickFixedPhrase()
    {
        OokamiSoundManager.PlaySeOk();
        ScreenTransitions((SceneManager.eScreenState)SceneManager.eScreenState.GuildMenuFixedPhraseSettingMenu);
    }

    /// <summary>
    /// スタンプリスト作成
    /// </summary>
    /// <returns></returns>
    private IEnumerator CreateListCoroutine()
    {
        // マスターの取得
        var groupData = MasterStamp.ToArray();
        // With no master groups the grid is never built and the saved favourites are not applied.
        if (groupData == null || groupData.Length <= 0)
        {
            yield break;
        }

        // データの取得
        var stamp_list = new List<MasterStamp.StampData>(groupData[0].ToArray());

        List<GuildMenuFaboriteStampGridItem.InitData> data_list = new List<GuildMenuFaboriteStampGridItem.InitData>();
        for (int i = 0; i < stamp_list.Count; ++i)
        {
            // Passing AddBaseStampList here is how m_dicStampItems gets its entries; each item's
            // parameter is its stamp ID.
            data_list.Add(new GuildMenuFaboriteStampGridItem.InitData(stamp_list[i].mst_stamp_id, stamp_list[i], 0, AddBaseStampList, false));
        }

        // Five items per row, with TapCallback used for both callbacks.
        this.CreateList<GuildMenuFaboriteStampGridItem.InitData>(data_list, CONST_STAMP_WIDTH_MAX_NUM, TapCallback, TapCallback);

        // Waiting for initFinish lets the items register before InitFaboriteList looks them up.
        while (!m_creator.initFinish)
        {
            yield return null;
        }

        // 登録情報からセットする
        InitFaboriteList();

        m_creator.SetSetupAnim(true);
    }

    /// <summary>
    /// タイトルバーテキストの取得
    /// </summary>
    /// <returns></returns>
    public override string GetTitleBarText()
    {
        return TextGetter.Get("Guild_Menu_Header_Title_Setup_Stamp");
    }

    public override string GetTitleBarRightButtonText()
    {
        return TextGetter.Get("Guild_Menu_Sub_Button_Fixed_Phrase");
    }

    /// <summary>
    /// グリッドアイテムをタップしたら呼ばれる
    /// </summary>
    /// <param name="param"></param>
    private void TapCallback(object param)
    {
        GuildMenuFaboriteStampGridItem item = (GuildMenuFaboriteStampGridItem)param;

        // 選択数が最大であれば何もしない
        if (m_nFaboriteSetCount >= CONST_STAMP_FABORITE_MAX_NUM && item.m_isOn == false)
        {
            return;
        }

        int nSelectNo = m_nFaboriteSetCount + 1;
        bool isSetNo = false;

        // 選択されていないスタンプを選択した場合
        if (item.m_isOn == false)
        {
            // Reuses the first freed slot. For list [3, 0, 12], tapping stamp 9 gives [3, 9, 12]
            // and selection number 2.
            for (int i = 0; i < m_lSelectFaboriteStampNo.Count; i++)
            {
                if (m_lSelectFaboriteStampNo[i] == 0)
                {
                    m_lSelectFaboriteStampNo[i] = (int)item.GetParameter();
                    isSetNo = true;
                    nSelectNo = i + 1;
                    break;
                }
            }

            // With no free slot the stamp is appended and keeps nSelectNo = count + 1.
            if (!isSetNo)
            {
                m_lSelectFaboriteStampNo.Add((int)item.GetParameter());
            }

            ++m_nFaboriteSetCount;
            item.ChangeSelect(true, nSelectNo);
        }
        else
        {
            // Writes 0 instead of removing the entry so later stamps keep their slot numbers.
            m_lSelectFaboriteStampNo[item.m_nSelectNo - 1] = 0;

            --m_nFaboriteSetCount;
            item.ChangeSelect(false, item.m_nSelectNo - 1);
        }

        SetFaboriteStamp();

        SetLabelFaboriteNum();
    }

    private void SortStampList(List<int> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            for (int j = 0; j < m_dicStampItems.Count; j++)
            {
                if (j == list[i])
                {
                    m_dicStampItems[j].ChangeNo(i + 1);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// If an ID is registered twice, the first item is kept.
    /// </summary>
    private void AddBaseStampList(int nId, GuildMenuFaboriteStampGridItem item)
    {
        if (!m_dicStampItems.ContainsKey(nId))
        {
            m_dicStampItems.Add(nId, item);            
        }
    }

    /// <summary>
    /// セットされているスタンプをセットする
    /// </summary>
    private void SetFaboriteStamp()
    {
        // Mirrors the selection list into the preview row. Positions past the end of the list, or
        // holding 0 or an unknown ID, are hidden. Otherwise the slot copies the grid item's init
        // data as a small stamp, and tapping it goes to OnClickSelectedSmallFaboriteStamp.
        for (int i = 0; i < m_dicStampItems.Count; i++)
        {
            if (i >= m_lSelectFaboriteStampNo.Count)
            {
                if (i >= m_faboriteStampItems.Length)
                {
                    break;
                }

                m_faboriteStampItems[i].SetActiveSmallStamp(false);
                m_faboriteStampItems[i].m_isOn = false;
                continue;
            }

            int nFaboriteStampNo = m_lSelectFaboriteStampNo[i];
            if (nFaboriteStampNo == 0 || !m_dicStampItems.ContainsKey(nFaboriteStampNo))
            {
                m_faboriteStampItems[i].SetActiveSmallStamp(false);
                m_faboriteStampItems[i].m_isOn = false;
                continue;
            }

            GuildMenuFaboriteStampGridItem item = m_dicStampItems[nFaboriteStampNo];

            // スタンプIDが違っていたら処理をしない
            if ((int)item.GetParameter() != nFaboriteStampNo)
            {
                continue;
            }

            GuildMenuFaboriteStampGridItem.InitData p = item.GetInitData();
            if(p == null)
            {
                continue;
            }
            m_faboriteStampItems[i].Init(0, p , false);
            m_faboriteStampItems[i].m_isSmall = true;
            m_faboriteStampItems[i].m_isOn = true;
            m_faboriteStampItems[i].SetActiveSmallStamp(true);
            m_faboriteStampItems[i].SetTapAction(OnClickSelectedSmallFaboriteStamp, null);
        }
    }

    /// <summary>
    /// Hides every preview slot, whatever the list holds.
    /// </summary>
    private void InitFaboriteStampItems()
    {
        for (int i = 0; i < m_faboriteStampItems.Length; i++)
        {
            m_faboriteStampItems[i].SetActiveSmallStamp(false);
            m_faboriteStampItems[i].m_isOn = false;
        }
    }

    /// <summary>
    /// 選択されているfavloteのスタンプをタッチしたとき
    /// </summary>
    /// <param name="param"> Initで渡されたデータが入ってきます  </param>
    private void OnClickSelectedSmallFaboriteStamp(object param)
    {
        GuildMenuFaboriteStampGridItem smallData = (GuildMenuFaboriteStampGridItem)param;
        // Ignores a tap if the matching grid item is unknown or no longer selected.
        if(!m_dicStampItems.ContainsKey((int)smallData.GetParameter()))
        {
            return;
        }

        if(!m_dicStampItems[(int)smallData.GetParameter()].m_isOn)
        {
            return;
        }

        m_dicStampItems[(int)smallData.GetParameter()].ClearSelectStamp();

        // FindIndex returns the first slot holding this ID, and that slot is zeroed like a grid
        // deselect.
        int nIndex = m_lSelectFaboriteStampNo.FindIndex(x => x == (int)smallData.GetParameter());
        m_lSelectFaboriteStampNo[nIndex] = 0;
        --m_nFaboriteSetCount;

        SetFaboriteStamp();
        SetLabelFaboriteNum();
    }
    
    /// <summary>
    /// サーバ側と同期を取りシーンを戻す
    /// </summary>
    public void OnClickOk()
    {
        OokamiSoundManager.PlaySeOk();

        // Compacts the list: [3, 0, 12] is saved as "3,12", so the numbering closes up on the next
        // load.
        m_lSelectFaboriteStampNo.RemoveAll(x => x == 0);

        string stampIds            = string.Empty;
        List<string> list_ids  = m_lSelectFaboriteStampNo.ConvertAll(x => x.ToString());
        stampIds               = string.Join(",", list_ids.ToArray());


        MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
        string retCode = myData.UpdateChatStampFaboriteIds(stampIds);
        
        // Returns to the same saved screen as OnClickReturn does.
        int old = (int)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("oldScreenNo");
        ScreenTransitions((SceneManager.eScreenState)old);
    }

    /// <summary>
    /// 選択されているスタンプをクリアする
    /// </summary>
    public void OnClickSelectClear()
    {
        OokamiSoundManager.PlaySeCancel();
        // Clears each grid item's selection first, because emptying the list below removes the IDs
        // needed to find them.
        for (int i = 0; i < m_lSelectFaboriteStampNo.Count; ++i)
        {
            if(m_dicStampItems.ContainsKey(m_lSelectFaboriteStampNo[i]))
            {
                m_dicStampItems[m_lSelectFaboriteStampNo[i]].ClearSelectStamp();
            }
        }

        m_lSelectFaboriteStampNo.Clear();
        m_nFaboriteSetCount = 0;

        SetLabelFaboriteNum();
        // Passes false so the just-cleared list is not refilled from saved data and every preview
        // slot is hidden.
        InitFaboriteList(false);
    }

    /// <summary>
    /// 選択しているスタンプの数を変更
    /// </summary>
    private void SetLabelFaboriteNum()
    {
        // With 3 picks this shows "3", then the localized separator text, then "24".
        m_lblSelectNum.text = m_nFaboriteSetCount + TextGetter.Get("Guild_Menu_Select_Faborite_Num_Slash") + CONST_STAMP_FABORITE_MAX_NUM;
    }
}
