/*
 * Shows one front-line area as an entry in a grid list, with its title, a status badge (complete,
 * clear or new), an optional event message and a countdown to the event's end. Init binds a
 * FrontLineAreaData. If the data has a banner path, Init switches to the texture background and
 * starts a coroutine on MenuManager that downloads, loads and swaps in the banner. SetUp fills the
 * labels and badges, and Update refreshes the countdown every frame. Each Init increments
 * m_bannerRequestId, so coroutines and load callbacks from an earlier binding stop or release
 * their result instead of applying it. If no banner texture is obtained, the entry falls back to
 * the normal sprite layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FrontLineAreaMenuGridListItem : BaseGridItem
{
	/*=====================================================================================*/
	/*===STATIC                                                                          ===*/
	/*=====================================================================================*/

	private const float CONST_NEW_POSITION_X = -200;
	private const float CONST_COMPLETE_POSITION_X = -184;
    private const float CONST_BANNER_NEW_POSITION_X = -235;
    private const float CONST_BANNER_COMPLETE_POSITION_X = -204;

	/*=====================================================================================*/
	/*===FIELD                                                                           ===*/
	/*=====================================================================================*/

	[SerializeField]
	UILabel m_title = null;

	[SerializeField]
	UILabel m_subText = null;

	[SerializeField]
	UILabel m_limit = null;

    [SerializeField]
    UILabel m_subTextSpecial = null;

    [SerializeField]
    UILabel m_limitSpecial = null;

    [SerializeField]
	GameObject m_newObj = null;

	[SerializeField]
	GameObject m_clear = null;

	[SerializeField]
	GameObject m_complete = null;

	[SerializeField]
	GameObject m_subObj = null;

    [SerializeField]
    GameObject m_subObjSpecial = null;

    [SerializeField]
	UISprite m_background = null;

    [SerializeField]
    UITexture m_textureBackground = null;

	private FrontLineAreaData m_data;
    private ResourceObj m_Texture;

	private bool m_isInitFinish = false;
    private bool m_isNormalQuest = false;
    private int m_index = 0;
    private int m_bannerRequestId = 0;

	/*=====================================================================================*/
	/*===BaseGridListItem                                                                ===*/
	/*=====================================================================================*/
	
	public override void Init(int index, object param, bool reinit = false)
	{
		// Briefly activating an inactive object lets Unity run its first-activation callbacks,
		// such as Awake, before the entry is filled; the inactive state is then restored.
		if (gameObject.activeSelf == false)
		{
			gameObject.SetActive(true);
			gameObject.SetActive(false);
		}
        m_index = index;
        // Invalidates any banner coroutine or load callback still running for the previous
        // binding, because each of them compares its captured id against this field.
        m_bannerRequestId++;
        // The param is expected to be a FrontLineAreaData, since its members are read right after
        // the cast.
        m_data = param as FrontLineAreaData;

        if (!String.IsNullOrEmpty(m_data.AreaListBannerPath))
        {
            // Drops any texture from the previous binding before a new banner is requested.
            ReleaseBanner();
            m_isNormalQuest = false;           
            // Running the coroutine on MenuManager keeps it independent of whether this entry is
            // active. The coroutine itself checks whether the entry was destroyed or rebound.
            MenuManager.Instance.StartCoroutine(OnSetupBanner(m_data.AreaListBannerPath, index, param, reinit));
            m_background.gameObject.SetActive(false);
            m_textureBackground.gameObject.SetActive(true);
            // In the banner layout the clear badge shares the new badge's x offset, and the
            // complete badge uses its own offset.
            m_newObj.transform.SetPosX(CONST_BANNER_NEW_POSITION_X);
            m_clear.transform.SetPosX(CONST_BANNER_NEW_POSITION_X);
            m_complete.transform.SetPosX(CONST_BANNER_COMPLETE_POSITION_X);
        }
        else
        {
            // No banner path, so SetUp applies the sprite background and the normal badge offsets.
            m_isNormalQuest = true;
        }

        SetUp();
	}

    /// <summary>
    /// セットアップ
    /// </summary>
	private void SetUp()
	{
		// Banner entries skip this block and keep the background and offsets set in Init.
		if (m_isNormalQuest)
		{
			m_background.gameObject.SetActive(true);
            m_textureBackground.gameObject.SetActive(false);
            m_newObj.transform.SetPosX(CONST_NEW_POSITION_X);
			m_clear.transform.SetPosX(CONST_NEW_POSITION_X);
			m_complete.transform.SetPosX(CONST_COMPLETE_POSITION_X);
		}

		// At most one badge is shown, with precedence complete, then clear, then new; if none of
		// these holds, all three are hidden.
		if (m_data.IsComplete() == true)
		{
			m_newObj.SetActive(false);
			m_clear.SetActive(false);
			m_complete.SetActive(true);
		}
		else if (m_data.IsClear() == true)
		{
			m_newObj.SetActive(false);
			m_clear.SetActive(true);
			m_complete.SetActive(false);
		}
		else if (m_data.HasNew() == true)
		{
			m_newObj.SetActive(true);
			m_clear.SetActive(false);
			m_complete.SetActive(false);
		}
		else
		{
			m_newObj.SetActive(false);
			m_clear.SetActive(false);
			m_complete.SetActive(false);
		}

		// 海域の名前を設定
		OokamiUtil.SetLabelS(m_subText, m_data.MstAreaId.ToString());
        OokamiUtil.SetLabelS(m_subTextSpecial, m_data.MstAreaId.ToString());
        OokamiUtil.SetLabelL(m_title, m_data.MasterData.quest_name, UtilColor.CoconutsBrown);
        
		// 海域のマスターデータを設定
        var mwd = MasterWorld.Get(m_data.MasterData.mst_world_id.ToString());

        // The limit labels start empty in both branches. CalcTime fills them each frame while the
        // end-date flag on the data is set.
        if (m_data.AreaEventMessage.Length > 0)
        {
            m_subObj.SetActive(true);
            m_subObjSpecial.SetActive(true);
            OokamiUtil.SetLabelS(m_subText, m_data.AreaEventMessage);
            OokamiUtil.SetLabelS(m_subTextSpecial, m_data.AreaEventMessage);
            OokamiUtil.SetLabelS(m_limit, string.Empty);
            OokamiUtil.SetLabelS(m_limitSpecial, string.Empty);
        }
        else
        {
            m_subObj.SetActive(false);
            m_subObjSpecial.SetActive(false);
            OokamiUtil.SetLabelS(m_subText, string.Empty);
            OokamiUtil.SetLabelS(m_subTextSpecial, string.Empty);
            OokamiUtil.SetLabelS(m_limit, string.Empty);
            OokamiUtil.SetLabelS(m_limitSpecial, string.Empty);
        }


		// 背景
        m_background.spriteName = "questlist_flame_list0" + mwd.world_cd;

		// 設定が終わった事をフラグで保持
		m_isInitFinish = true;
	}

    /// <summary>
    /// Runs the base per-frame work, then refreshes the countdown text.
    /// </summary>
    protected void Update()
    {
        base.Update();
        CalcTime();
    }


    /// <summary>
    /// Releases the loaded banner resource so it is not held after the entry is gone.
    /// </summary>
    private void OnDestroy()
    {
        ReleaseBanner();
    }

    /// <summary>
    /// The texture slot is cleared even when no resource was held, so a reused entry never shows an
    /// old banner.
    /// </summary>
    private void ReleaseBanner()
    {
        if (m_Texture != null)
        {
            m_Texture.Release();
            m_Texture = null;
        }

        m_textureBackground.mainTexture = null;
    }

    /// <summary>
    /// Shows the remaining time in its largest non-zero unit. For example, 1 day 5 hours left gives
    /// the day text with 1, 2 hours 40 minutes gives the hour text with 2, and 30 seconds gives the
    /// minute text with 0. When less than a second remains but the span is still positive, the
    /// labels keep their previous text.
    /// </summary>
    private void CalcTime()
    {
        // イベント海域の表示はここで
        if(m_data != null && m_data.AreaEventEndDateDrawFlag)
        {
            // The end date is compared with local time from DateTime.Now.
            var span = m_data.AreaEventEndDate - System.DateTime.Now;
            if(span.TotalSeconds > 0)
            {
                if (span.Days > 0)
                {
                    OokamiUtil.SetLabelS(m_limit, string.Format(TextGetter.Get("EventArea_TimeLimitDay"), span.Days));
                    OokamiUtil.SetLabelS(m_limitSpecial, string.Format(TextGetter.Get("EventArea_TimeLimitDay"), span.Days));
                }
                else if (span.Hours > 0)
                {
                    OokamiUtil.SetLabelS(m_limit, string.Format(TextGetter.Get("EventArea_TimeLimitHour"), span.Hours));
                    OokamiUtil.SetLabelS(m_limitSpecial, string.Format(TextGetter.Get("EventArea_TimeLimitHour"), span.Hours));
                }
                else if (span.Minutes > 0)
                {
                    OokamiUtil.SetLabelS(m_limit, string.Format(TextGetter.Get("EventArea_TimeLimitMinutes"), span.Minutes));
                    OokamiUtil.SetLabelS(m_limitSpecial, string.Format(TextGetter.Get("EventArea_TimeLimitMinutes"), span.Minutes));
                }
                else if (span.Seconds > 0)
                {
                    OokamiUtil.SetLabelS(m_limit, string.Format(TextGetter.Get("EventArea_TimeLimitMinutes"), 0));
                    OokamiUtil.SetLabelS(m_limitSpecial, string.Format(TextGetter.Get("EventArea_TimeLimitMinutes"), 0));
                }
            }
            else
            {
                // 0になったら表示を消す
                m_subObj.SetActive(false);
                m_subObjSpecial.SetActive(false);
                OokamiUtil.SetLabelS(m_subText, string.Empty);
                OokamiUtil.SetLabelS(m_subTextSpecial, string.Empty);
                OokamiUtil.SetLabelS(m_limit, string.Empty);
                OokamiUtil.SetLabelS(m_limitSpecial, string.Empty);

                // 表示フラグを消しておく
                m_data.AreaEventDrawFlag = false;
                // Both flags live on the data object, so later frames, and any later Init with the
                // same data, skip the countdown for this area.
                m_data.AreaEventEndDateDrawFlag = false;
            }
        }
    }

	public override void InitDefault()
	{
	}

	/// <summary>
	/// 弱参照化されているので別途コールする
	/// </summary>
	public override void OnTapItem()
	{
        // Plays the confirm sound, then passes the bound data to the tap callback if one is set.
        OokamiSoundManager.PlaySeOk();

		if (tapFunc != null)
		{
			tapFunc(m_data);
		}
	}

	public override void OnLongTapItem()
	{
	}

	/// <summary>
	/// Returns the same data object that OnTapItem hands to the tap callback.
	/// </summary>
	public override object GetParameter()
	{
		return m_data;
	}

	/// <summary>
	/// 詳細ボタンタップ時
	/// </summary>
	public void OnClickDetail()
	{
		// Shows the quest name and description in a one-button popup.
		MenuManager.Instance.ShowPopupOneBtnPlane(m_data.MasterData.quest_name, m_data.MasterData.quest_desc);
	}

    /// <summary>
    /// 海域のバナーを初期化
    /// </summary>
    private IEnumerator OnSetupBanner(string url, int index, object param, bool reinit = false)
    {
        var banner_fullpath = string.Empty;
        // Captures the binding id. After each yield, a mismatch means Init ran again and this
        // coroutine must not touch the entry.
        var request_id = m_bannerRequestId;

        var download_list = new List<object>();

        if (!String.IsNullOrEmpty(url))
        {
            // The coroutine waits for a download only when AddDownloadList reports true; otherwise
            // it goes straight to loading.
            if (DownloadManager.Instance.AddDownloadList(url, ref download_list, OokamiPathMaker.eResourceType.OneDownloadImgs) == true)
            {
                yield return MenuManager.Instance.StartCoroutine(OnDownload(download_list));
            }
        }

        // For a Unity object, == null is true once the object is destroyed, so this check also
        // covers an entry that was destroyed during the wait.
        if (this == null || request_id != m_bannerRequestId)
        {
            yield break;
        }

        yield return MenuManager.Instance.StartCoroutine(OnSetupResource(url));
        if (this == null || request_id != m_bannerRequestId)
        {
            yield break;
        }
        // A null texture here means the load failed or returned an error. The coroutine waits
        // until SetUp has finished once, then reruns it with the normal layout.
        if (m_Texture == null)
        {
            while (!m_isInitFinish)
            {
                yield return null;
            }
            if (this == null || request_id != m_bannerRequestId)
            {
                yield break;
            }
            m_isNormalQuest = true;
            SetUp();
            yield break;
        }
        
        // ダウンロード済みであれば差し替える
        m_textureBackground.mainTexture = m_Texture.GetRes(0) as Texture2D;

        yield return null;
    }

    /// <summary>
    /// バナーをダウンロード
    /// </summary>
    private IEnumerator OnDownload(List<object> download_list)
    {
        // Waits until the completion callback fires. The result value and the progress values are
        // ignored, so a failed transfer also ends the wait. An empty list finishes at once.
        var download_finish = false;
        if (0 < download_list.Count)
        {
            SingletonMonoBehaviour<DownloadManager>.Instance.GetTransferOneDownloadList(
                (bool result) =>
                {
                    download_finish = true;
                }
                , (float result) =>
                {
                }
                , download_list, MasterDownloader.eDownLoadStatus.IndividualDownload);
        }
        else
        {
            download_finish = true;
        }

        while (!download_finish)
        {
            yield return null;
        }
    }

    /// <summary>
    /// リソースの読み込み
    /// </summary>
    private IEnumerator OnSetupResource(string url)
    {
        // An empty url makes no request, which leaves m_Texture null and triggers the
        // normal-layout fallback in the caller.
        if (url == String.Empty || url == string.Empty)
        {
            yield break;
        }

        // Takes the path after the last "img/" and strips the extension; for example,
        // "x/img/area/b1.png" gives "area/b1" here.
        var file_name = url.Substring(url.LastIndexOf("img/") + "img/".Length);
        var file_name_none_type = file_name.Substring(0, file_name.LastIndexOf('.'));

        // The request is built from the entry's index and the file name without its extension.
        var rrd = ResourceOtherTexture.MakeQuestFrontLineAreaBannerRequestData(
            (uint)m_index
            , file_name_none_type
        );

        var request_list = new List<ResourceRequestData>();
        request_list.Add(rrd);
        var request_id = m_bannerRequestId;
        MenuManager.Instance.StartCoroutine(ResourceManager.LoadFormWWW(request_list, (obj) =>
        {
            // Releases a result that arrives after the entry was destroyed or rebound, so it is
            // not kept.
            if (this == null || request_id != m_bannerRequestId)
            {
                obj[0].Release();
                return;
            }

            if (obj[0].IsError())
            {
                // そもそもファイルが無い場合はエラーなので、ここでは何も処理しない(通常のボタンのまま表示する)
                obj[0].Release();
                return;
            }

            // Stores the texture for OnSetupBanner, which assigns it after this coroutine ends.
            this.m_Texture = obj[0];

        }));

        // Polls the manager until it reports the request's key as complete.
        while (!ResourceManager.IsLoadCompleate(rrd.m_uKey))
        {
            yield return null;
        }
    }


    /// <summary>
    /// Returns true when there is no banner path, or after the banner failed and the coroutine fell
    /// back; it is false while a banner is pending or shown.
    /// </summary>
    public bool IsNormalQuest() { return m_isNormalQuest; }
}
