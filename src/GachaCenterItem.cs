/*
 * Shows one gacha entry in a centred list: a name label, one or two execute buttons and up to six
 * downloadable images, all built from the UserGachaData passed to Init. Init sets up the buttons
 * and decides which are visible. It parses the image names into stGachaImageData, waits for
 * DownloadManager to fetch the files, then asks ResourceManager to load them as textures. Both
 * coroutines run on the MenuManager singleton, so their callbacks can arrive after this item is
 * gone; the m_isDestroyed flag makes the late callback release what it received. Loaded objects
 * are held in m_lResourceObj and in the matching image slot until OnDestroy or Release frees them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GachaCenterItem : ICenterItem
{
    [SerializeField] private UILabel m_LehtBtnDesc;
    [SerializeField] private UILabel m_RightBtnDesc;
    [SerializeField] private UITexture m_MainImg;
    [SerializeField] private UITexture m_LeftBtnImg;
    [SerializeField] private UITexture m_LehtPlusImg;
    [SerializeField] private UITexture m_RightBtnImg;
    [SerializeField] private UITexture m_RightPlusImg;
    [SerializeField] private UITexture m_PossibillityImg;
    [SerializeField] private UITexture m_BtnRecommend;
    [SerializeField] private GameObject m_GoRecommend;
    [SerializeField] private UISprite m_LehtCurrency;
    [SerializeField] private UISprite m_RightCurrency;
    /// <summary>
    /// Init gives the left button a count of 1 priced at m_CurrencyCount, and the right button
    /// m_GachaCountN priced at m_CurrencyCountN.
    /// </summary>
    [SerializeField] private GachaExecBtn m_LeftBtns;
    [SerializeField] private GachaExecBtn m_RightBtns;
    [SerializeField] private GachaExecBtn m_RecommendBtns;
    [SerializeField] private GameObject m_BtnExecGroup;
    [SerializeField] private UILabel m_GachaNaem;

    #region

    /// <summary>
    /// Copied from each button's btnData after InitBtn has run; a disabled button shows the next
    /// image number for its picture.
    /// </summary>
    private bool m_leftBtnEnabled;
    private bool m_rightBtnEnabled;

    /// <summary>
    /// The data given to Init; GetParameter returns it and OnClickInfo reads its master gacha id.
    /// </summary>
    private UserGachaData m_param;
    /// <summary>
    /// Parsed image slots, each also holding the ResourceObj shown in it once loading completes.
    /// Because this is a struct field, LoadCompleate writes its slots in place.
    /// </summary>
    private stGachaImageData m_gachaData;

    #endregion

    /// <summary>
    /// Loaded objects currently in use; OnReleaseResource releases and empties it.
    /// </summary>
    private List<ResourceObj> m_lResourceObj = new List<ResourceObj>();	//ダウンロード管理

    /// <summary>
    /// Set in OnDestroy and checked by LoadCompleate, whose coroutine runs on MenuManager and can
    /// outlive this object.
    /// </summary>
    private bool m_isDestroyed;

    private enum eUICategory : int
    {
        Button,
        InfoBtn,
        LabelTexture,
        MainTexture,
    }


    void OnDestroy()
    {
        m_isDestroyed = true;
        // Frees textures already shown; loads still in flight are freed by LoadCompleate through
        // the flag set above.
        OnReleaseResource();
    }

    /// <summary>
    /// Runs the setup in a fixed order: labels, button layout, image parsing, downloads, then
    /// texture loading. Image numbers are adjusted before any download, so the fetched files
    /// already match each button's state.
    /// </summary>
    protected override IEnumerator Init(int index, object obj)
    {
        // obj must be a UserGachaData; any other type throws InvalidCastException here.
        m_param = (UserGachaData)obj;

        OokamiUtil.SetLabelL(m_GachaNaem, m_param.m_Name);
        OokamiUtil.SetLabelS(m_LehtBtnDesc, TextGetter.Get("Gacha_Count"));

        // The same callback goes to both buttons below. The group shift that follows moves it by a
        // quarter of the w difference between the current and native screen positions; a
        // difference of 40 moves it by 10.
        System.Action<int> buttonAction = m_param.m_callback;

        //////// 実行ボタンのY軸位置をずらす
        m_BtnExecGroup.transform.AddPosY((SceneManager.Instance.m_CurrentScene.m_ScreenPos
            - SceneManager.Instance.m_CurrentScene.m_NativeScreenPos).w / 4.0f);

        // Both buttons must be initialised here, because their btnData is read further down.
        m_LeftBtns.InitBtn(m_param.m_Name, m_param.m_MstGachaId, m_param.m_CurrencyCd, m_param.m_CurrencyId, m_param.m_CurrencyCount, 1, buttonAction);
        m_RightBtns.InitBtn(m_param.m_Name, m_param.m_MstGachaId, m_param.m_CurrencyCd, m_param.m_CurrencyId, m_param.m_CurrencyCountN, m_param.m_GachaCountN, buttonAction);

        // Absent names (empty or "0") become slots with exist 0, whose file name formats to
        // "_0_00".
        m_gachaData = new stGachaImageData(m_param);

        // Without an info image the recommend group is hidden. That slot's key is 0, so nothing is
        // requested for it either.
        if (m_gachaData.InfoBtn.exist == 0)
        {
            m_GoRecommend.SetActive(false);
        }

        // With currency code 4 only the left button stays, moved to the centre. Otherwise each
        // button is hidden when its image name is empty or "0", and the other one is centred; if
        // both names are missing, both buttons are hidden.
        if (m_param.m_CurrencyCd == 4)
        {
            this.m_RightBtns.gameObject.SetActive(false);
            this.m_LeftBtns.transform.localPosition = Vector3.zero;
        }
        else
        {
            if (string.IsNullOrEmpty(this.m_param.m_RightBtnImg) || this.m_param.m_RightBtnImg == "0")
            {
                this.m_RightBtns.gameObject.SetActive(false);
                this.m_LeftBtns.transform.localPosition = Vector3.zero;
            }

            if (string.IsNullOrEmpty(this.m_param.m_LeftBtnImg) || this.m_param.m_LeftBtnImg == "0")
            {
                this.m_LeftBtns.gameObject.SetActive(false);
                this.m_RightBtns.transform.localPosition = Vector3.zero;
            }
        }

        m_leftBtnEnabled = m_LeftBtns.btnData.m_enable;
        m_rightBtnEnabled = m_RightBtns.btnData.m_enable;

        // A disabled button with an image uses the next image number. For example, "gacha_3_5"
        // formats to "gacha_3_05" and, when disabled, to "gacha_3_06". Slots with exist 0 stay
        // "_0_00", so they are still skipped.
        if (!m_leftBtnEnabled && m_gachaData.LeftBtn.exist != 0) { m_gachaData.LeftBtn.imageNo++; }
        if (!m_rightBtnEnabled && m_gachaData.RightBtn.exist != 0) { m_gachaData.RightBtn.imageNo++; }

        yield return null;

        // LoadTexture runs only after the download coroutine has returned.
        yield return SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(TextureDownloads());
        LoadTexture();
    }



    /// <summary>
    /// リソース開放処理
    /// </summary>
    void OnReleaseResource()
    {
        // Each entry is released once and set to null, then the list is emptied, so a second call
        // does nothing.
        if (m_lResourceObj != null)
        {
            for (int iCnt = 0; iCnt < m_lResourceObj.Count; iCnt++)
            {
                if (m_lResourceObj[iCnt] != null)
                {
                    m_lResourceObj[iCnt].Release();
                    m_lResourceObj[iCnt] = null;
                }
            }
            m_lResourceObj.Clear();
        }
    }



    /// <summary> ダウンロードの開始処理 </summary>
    private void LoadTexture()
    {
        // Only slots with a nonzero key are requested. The key is zero unless the file name
        // contains "gacha", so absent slots ("_0_00") are never requested.
        List<ResourceRequestData> list = new List<ResourceRequestData>();

        this.CreateResourceRequestData(this.m_gachaData.Background, ref list);
        this.CreateResourceRequestData(this.m_gachaData.LeftBtn, ref list);
        this.CreateResourceRequestData(this.m_gachaData.LeftLabel, ref list);
        this.CreateResourceRequestData(this.m_gachaData.RightBtn, ref list);
        this.CreateResourceRequestData(this.m_gachaData.RightLabel, ref list);
        this.CreateResourceRequestData(this.m_gachaData.InfoBtn, ref list);

        // This runs on MenuManager rather than on this object, so the load continues even if this
        // item is destroyed; LoadCompleate handles that case.
        SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(ResourceManager.LoadFormWWW(list, LoadCompleate));
    }

    /// <summary> ResourceRequestDataの作成</summary>
    private void CreateResourceRequestData(stImageData data, ref List<ResourceRequestData> list)
    {
        if (data.uKey != 0)
        {
            list.Add(ResourceDetail.MakeGachaRequestData(data.uKey, data.fileName));
        }
    }


    /// <summary>
    /// リソース管理クラスからのコールバック
    /// リソース読み込み終了後リソース管理クラスからコールされる
    /// </summary>
    private void LoadCompleate(List<ResourceObj> texList)
    {
        // The item may already be destroyed; the loaded objects are then released at once.
        if (m_isDestroyed)
        {
            for (int i = 0; i < texList.Count; i++)
            {
                if (texList[i] != null)
                {
                    texList[i].Release();
                }
            }
            return;
        }
        // Earlier results are released first, so a repeated callback does not keep old textures
        // alive.
        OnReleaseResource();

        for (int i = 0; i < texList.Count; i++)
        {
            ResourceObj load_data = texList[i];
            // Failed entries are released and skipped; they never reach the list or a slot.
            if (load_data.IsError())
            {
                load_data.Release();
                continue;
            }

            // Added to the list before matching, so OnReleaseResource frees it on destroy.
            m_lResourceObj.Add(load_data);

            UITexture uiTexture = null;

            // m_uFlg is compared with each slot key in this order, and the first equal key decides
            // which texture the object fills. The slot keeps the object so Release can free it.
            if (load_data.m_uFlg == this.m_gachaData.Background.uKey)
            {
                uiTexture = this.m_MainImg;
                this.m_gachaData.Background.resourseObj = load_data;
            }
            else if (load_data.m_uFlg == this.m_gachaData.LeftBtn.uKey)
            {
                uiTexture = this.m_LeftBtnImg;
                this.m_gachaData.LeftBtn.resourseObj = load_data;
            }
            else if (load_data.m_uFlg == this.m_gachaData.LeftLabel.uKey)
            {
                uiTexture = this.m_LehtPlusImg;
                this.m_gachaData.LeftLabel.resourseObj = load_data;
            }
            else if (load_data.m_uFlg == this.m_gachaData.RightBtn.uKey)
            {
                uiTexture = this.m_RightBtnImg;
                this.m_gachaData.RightBtn.resourseObj = load_data;
            }
            else if (load_data.m_uFlg == this.m_gachaData.RightLabel.uKey)
            {
                uiTexture = this.m_RightPlusImg;
                this.m_gachaData.RightLabel.resourseObj = load_data;
            }
            else if (load_data.m_uFlg == this.m_gachaData.InfoBtn.uKey)
            {
                uiTexture = this.m_BtnRecommend;
                this.m_gachaData.InfoBtn.resourseObj = load_data;
            }

            // The first resource is shown as a Texture2D, or as null if it is another type. The
            // widget is then resized to the texture's pixel size.
            uiTexture.mainTexture = load_data.GetRes(0) as Texture2D;
            uiTexture.MakePixelPerfect();
        }
    }




    /// <summary>
    /// 情報ボタンイベント.
    /// </summary>
    public void OnClickInfo()
    {
        OokamiSoundManager.PlaySeOk();

        // Opens the gacha info web page for this item's master gacha id; CallbackWebView receives
        // the page's messages.
        string url = WebViewWindow.GetUrlWithParameter(OokamiPathMaker.eWebViewType.GachaInfo, new string[] { m_param.m_MstGachaId.ToString()});
        ApplicationLayerManager.OpenUrlFullWithCloseBar(url, CallbackWebView);
    }

    /// <summary>
    /// WebViewからのコールバック.
    /// </summary>
    /// <param name="message"></param>
    private void CallbackWebView(WebMediatorMessage message)
    {
        // Only the "/gacha_close" path is handled: it plays the sound and closes the web view.
        // Other messages are ignored.
        if (message.path == "/gacha_close")
        {
            OokamiSoundManager.PlaySeOk();
            MenuManager.Instance.CloseWeb();
        }
    }

    /// <summary>返却</summary>
    public object GetParameter()
    {
        // Returns the UserGachaData given to Init, or null before Init has run.
        return m_param;
    }

    public void Release()
    {
        // Releases the objects stored in the six slots; the entries in m_lResourceObj are freed
        // separately by OnReleaseResource.
        m_gachaData.AllRelease();
    }
    /// <summary>
	/// 各Download処理
	/// </summary>
	private IEnumerator TextureDownloads()
	{
		//各テクスチャのダウンロードパスの読み込み
		string download_path = SystemManager.GetDownloadApiUrl(TextGetter.Get("Gacha_Download_Url"));

		//テクスチャファイル種別の取得
		string download_type = TextGetter.Get("Gacha_Download_File_Type");

		//個別でDLを行う為、List形式で保有
		List<object> download_list = new List<object>();

        // Each slot is queued as download URL plus file name plus file type, unless its name is
        // the "_0_00" form of an absent slot. Unlike LoadTexture, this check does not require
        // "gacha" in the name.
        if (!string.IsNullOrEmpty(m_gachaData.Background.fileName) && m_gachaData.Background.fileName != "_0_00")
        {
            SingletonMonoBehaviour<DownloadManager>.Instance.AddDownloadList(download_path + m_gachaData.Background.fileName + download_type,
                ref download_list, OokamiPathMaker.eResourceType.GachaImg);
        }
        if (!string.IsNullOrEmpty(m_gachaData.InfoBtn.fileName) && m_gachaData.InfoBtn.fileName != "_0_00")
        {
            SingletonMonoBehaviour<DownloadManager>.Instance.AddDownloadList(download_path + m_gachaData.InfoBtn.fileName + download_type,
                ref download_list, OokamiPathMaker.eResourceType.GachaImg);
        }
        if (!string.IsNullOrEmpty(m_gachaData.LeftBtn.fileName) && m_gachaData.LeftBtn.fileName != "_0_00")
        {
            SingletonMonoBehaviour<DownloadManager>.Instance.AddDownloadList(download_path + m_gachaData.LeftBtn.fileName + download_type,
                ref download_list, OokamiPathMaker.eResourceType.GachaImg);
        }
        if (!string.IsNullOrEmpty(m_gachaData.LeftLabel.fileName) && m_gachaData.LeftLabel.fileName != "_0_00")
        {
            SingletonMonoBehaviour<DownloadManager>.Instance.AddDownloadList(download_path + m_gachaData.LeftLabel.fileName + download_type,
                ref download_list, OokamiPathMaker.eResourceType.GachaImg);
        }
        if (!string.IsNullOrEmpty(m_gachaData.RightBtn.fileName) && m_gachaData.RightBtn.fileName != "_0_00")
        {
            SingletonMonoBehaviour<DownloadManager>.Instance.AddDownloadList(download_path + m_gachaData.RightBtn.fileName + download_type,
                ref download_list, OokamiPathMaker.eResourceType.GachaImg);
        }
        if (!string.IsNullOrEmpty(m_gachaData.RightLabel.fileName) && m_gachaData.RightLabel.fileName != "_0_00")
        {
            SingletonMonoBehaviour<DownloadManager>.Instance.AddDownloadList(download_path + m_gachaData.RightLabel.fileName + download_type,
                ref download_list, OokamiPathMaker.eResourceType.GachaImg);
        }


        // Waits until OnDownload reports that the whole list has finished.
        yield return SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(OnDownload(download_list));

    }

    /// <summary>
    /// インゲームの為マスタDLとは違うファイルに記載する為こちらで実装
	/// ダウンロードの実行
	/// DLマネージャの存在明示化やシーン遷移やゲーム再起動に伴うマネージャ自体の
	/// 存在が消える為、こちらで実装
	/// </summary>
	private IEnumerator OnDownload(List<object> download_list)
    {
        //ダウンロードを行う
        //全体の終了
        bool download_finish = false;

        // With an empty list the download counts as finished at once. Otherwise only the
        // completion callback sets the flag, whatever its result; the progress callback is
        // ignored.
        if (0 < download_list.Count)
        {
            //ダウンロードを行う
            SingletonMonoBehaviour<DownloadManager>.Instance.GetTransferOneDownloadList(
                delegate (bool result)
                {
                    download_finish = true;
                },
                delegate (float result)
                {
                },
                (List<object>)download_list,
                MasterDownloader.eDownLoadStatus.IndividualDownloadNotChangePath);
        }
        else
        {
            //ダウンロードを行う
            download_finish = true;
        }

        // Polls once per frame until the flag is set.
        while (!download_finish)
        {
            yield return null;
        }

    }

    /// <summary>
    /// Six image slots, each read from the matching name field of UserGachaData.
    /// </summary>
    public struct stGachaImageData
    {
        public stImageData Background;
        public stImageData LeftBtn;
        public stImageData LeftLabel;
        public stImageData RightBtn;
        public stImageData RightLabel;
        public stImageData InfoBtn;

        public stGachaImageData(UserGachaData data)
        {
            this.Background = new stImageData(data.m_MainImg);
            this.LeftBtn = new stImageData(data.m_LeftBtnImg);
            this.LeftLabel = new stImageData(data.m_LeftPlusBtnImg);
            this.RightBtn = new stImageData(data.m_RightBtnImg);
            this.RightLabel = new stImageData(data.m_RightPlusBtnImg);
            this.InfoBtn = new stImageData(data.m_InfoBtnImg);
        }

        /// <summary>
        /// Releases each slot's object, where one was assigned.
        /// </summary>
        public void AllRelease()
        {
            Background.Release();
            LeftBtn.Release();
            LeftLabel.Release();
            RightBtn.Release();
            RightLabel.Release();
            InfoBtn.Release();
        }
    }

    public struct stImageData
    {
        /// <summary>
        /// Rebuilds names as root_category_imageNo, with imageNo padded to two digits.
        /// </summary>
        private const string TMPRATE = "{0}_{1}_{2:D2}";

        /// <summary>
        /// Public so that Init can move a slot to the next image; the change shows up in fileName
        /// and uKey.
        /// </summary>
        public uint imageNo;

        private string fileRoot;

        /// <summary>
        /// A name other than empty or "0" must have at least three '_'-separated parts, and the second
        /// and third must parse as unsigned integers. Otherwise Split indexing or uint.Parse throws.
        /// </summary>
        public stImageData(string _fileName) : this()
        {
            if (!string.IsNullOrEmpty(_fileName) && _fileName != "0")
            {
                string[] splitName = _fileName.Split('_');

                this.fileRoot = splitName[0];
                this.category = uint.Parse(splitName[1]);
                this.imageNo = uint.Parse(splitName[2]);

                exist = 1;
            }
            else
            {
                // These values format to "_0_00", the name that TextureDownloads skips.
                this.fileRoot = string.Empty;
                this.category = 0;
                this.imageNo = 0;
                exist = 0;
            }
        }

        public uint category { get; private set; }

        /// <summary>リソース生成フラグ</summary>
        public uint exist { get; private set; }

        /// <summary>
        /// Zero when the name lacks "gacha", which covers every absent slot. Otherwise
        /// ResourceDetail builds it from category, imageNo and exist. LoadTexture and LoadCompleate
        /// both depend on this key.
        /// </summary>
        public ulong uKey
        {
            get
            {
                return fileName.Contains("gacha") ? ResourceDetail.MakeGachaResourceKey(category, imageNo, exist) : 0;
            }
        }

        public string fileName
        {
            get
            {
                // Computed on every read, so it reflects later changes to imageNo.
                return string.Format(TMPRATE, fileRoot, category, imageNo);
            }
        }

        /// <summary>
        /// Set by LoadCompleate when a loaded object matches this slot's key.
        /// </summary>
        public ResourceObj resourseObj { get; set; }

        public void Release()
        {
            // Does nothing when no object was assigned; the reference itself is kept after
            // release.
            if (resourseObj != null)
            {
                resourseObj.Release();
            }
        }
    }
}
