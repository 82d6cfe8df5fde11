/*
 * Shows one quest area row in a grid, either over a downloaded banner texture or over a
 * world-coloured frame sprite, with a complete, clear or new badge, an event message and a live
 * countdown. Init picks the mode from the banner path, then SetUp fills the badges and labels and
 * sets m_isInitFinish. In banner mode a coroutine hosted on MenuManager downloads and loads the
 * image. If no texture results, it waits for m_isInitFinish and reruns SetUp in normal mode.
 * Update recomputes the countdown every frame, and ReleaseBanner frees the loaded texture before a
 * reload and on destroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestAreaMenuGridListItem : BaseGridItem
{
	/// <summary>
	/// Badge X positions for the normal frame layout, where the new and clear badges share
	/// CONST_NEW_POSITION_X; the BANNER pair is used while a banner is shown.
	/// </summary>
	private const float CONST_NEW_POSITION_X = -200f;
	private const float CONST_COMPLETE_POSITION_X = -184f;
	private const float CONST_BANNER_NEW_POSITION_X = -215f;
	private const float CONST_BANNER_COMPLETE_POSITION_X = -184f;

	#region "シリアライズ変数"

	[SerializeField]
	private UILabel m_title;
	[SerializeField]
	private UILabel m_subText;
	[SerializeField]
	private UILabel m_limit;
	[SerializeField]
	private UILabel m_subTextSpecial;
	[SerializeField]
	private UILabel m_limitSpecial;

	[SerializeField]
	private GameObject m_newObj;
	[SerializeField]
	private GameObject m_clear;
	[SerializeField]
	private GameObject m_complete;

	[SerializeField]
	private GameObject m_subObj;
	[SerializeField]
	private GameObject m_subObjSpecial;


	[SerializeField]
	private UISprite m_background;

	[SerializeField]
	private UITexture m_textureBackground;

	#endregion


	/// <summary>
	/// Area shown by this row; CalcTime clears its event flags once the event has ended.
	/// </summary>
	private QuestAreaData m_data;

	/// <summary>
	/// Loaded banner resource, null until the load callback stores it; this item releases it in
	/// ReleaseBanner.
	/// </summary>
	private ResourceObj m_Texture = null;

	/// <summary>
	/// Set true at the end of SetUp and never reset; OnSetupBanner waits on it before its fallback
	/// SetUp.
	/// </summary>
	private bool m_isInitFinish = false;

	/// <summary>
	/// 通常クエストかどうかのフラグ
	/// </summary>
	private bool			m_isNormalQuest = false;

	/// <summary>
	/// Grid内のIndex保存
	/// </summary>
	private int				m_index;

	#region "ユニティイベント"



	#endregion

	#region "publicメソッド"

	// 初期化
	public override void Init(int index, object param, bool reinit = false)
	{
		// Turning an inactive object on and off lets Unity run its first-activation callbacks
		// while leaving it inactive.
		if( base.gameObject.activeSelf == false )
		{
			base.gameObject.SetActive(true);
			base.gameObject.SetActive(false);
		}

		m_index = index;

		m_data = param as QuestAreaData;

		if (m_data.AreaListBannerPath != null &&
		    m_data.AreaListBannerPath != String.Empty)
		{
			// 開放中のメモリを解放
			ReleaseBanner();

			m_isNormalQuest = false;
			// Hosted on MenuManager because Unity cannot start a coroutine on an inactive object,
			// and so the load keeps running if this row is hidden.
			SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(OnSetupBanner( m_data.AreaListBannerPath, index, param, reinit ));

			m_background.gameObject.SetActive(false);
			m_textureBackground.gameObject.SetActive(true);

			// Banner-layout badge positions; SetUp only moves badges when m_isNormalQuest is true,
			// so these stay in place.
			m_newObj.transform.SetPosX(CONST_BANNER_NEW_POSITION_X);
			m_clear.transform.SetPosX(CONST_BANNER_NEW_POSITION_X);
			m_complete.transform.SetPosX(CONST_BANNER_COMPLETE_POSITION_X);
		}
		else
		{
			m_isNormalQuest = true;
		}

		// Runs in both modes, so labels and badges are filled while the banner is still loading.
		SetUp();
	}

	private void SetUp()
	{
		if(m_isNormalQuest)
		{
			m_background.gameObject.SetActive(true);
			m_textureBackground.gameObject.SetActive(false);
			m_newObj.transform.SetPosX(CONST_NEW_POSITION_X);
			m_clear.transform.SetPosX(CONST_NEW_POSITION_X);
			m_complete.transform.SetPosX(CONST_COMPLETE_POSITION_X);
		}

		// Badge priority is complete, then clear, then new; at most one badge is shown, and none
		// if no condition holds.
		if (m_data.IsComplete())
		{
			m_newObj.SetActive(false);
			m_clear.SetActive(false);
			m_complete.SetActive(true);
		}
		else if (m_data.IsClear())
		{
			m_newObj.SetActive(false);
			m_clear.SetActive(true);
			m_complete.SetActive(false);
		}
		else if (m_data.HasNew())
		{
			m_newObj.SetActive(true);
			m_clear.SetActive(false);
			m_complete.SetActive(false);
		}else{
			m_newObj.SetActive(false);
			m_clear.SetActive(false);
			m_complete.SetActive(false);
		}

		OokamiUtil.SetLabelS(m_subText, m_data.MstAreaId.ToString());
		OokamiUtil.SetLabelS(m_subTextSpecial, m_data.MstAreaId.ToString());
		OokamiUtil.SetLabelL(m_title, m_data.MasterData.area_name, UtilColor.CoconutsBrown);

		var worldMaster = MasterBase<MasterWorld, MasterWorld.MasterWorldData>.Get(m_data.MasterData.mst_world_id.ToString());
		// A non-empty event message shows both sub panels; the limit labels start empty and
		// CalcTime fills them each frame while the end-date flag is set.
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

		// The frame sprite name ends in the world code, e.g. world_cd 2 gives
		// "questlist_flame_list02"; the frame is only visible in normal mode.
		m_background.spriteName = "questlist_flame_list0" + worldMaster.world_cd.ToString();

		m_isInitFinish = true;
	}

	// Update
	protected void Update()
	{
		base.Update();
		// Runs every frame, so the countdown label follows the clock without a separate timer.
		CalcTime();
	}

	// OnDestroy
	void OnDestroy()
	{
		ReleaseBanner();
	}

	void ReleaseBanner()
	{
		if(m_Texture != null)
		{
			m_Texture.Release();
			m_Texture = null;
		}

		// Clearing mainTexture keeps the UITexture from pointing at a texture that was just
		// released.
		m_textureBackground.mainTexture = null;
	}

	private void CalcTime()
	{
		// イベント終了時刻を過ぎているかどうか
		if (m_data != null && m_data.AreaEventEndDateDrawFlag == true)
		{
			// Remaining time is shown in its largest non-zero unit: 1 day 5 hours shows 1 day, and
			// 3 hours 40 minutes shows 3 hours. Under a minute it still uses the minutes text with
			// 0.
			var ts = m_data.AreaEventEndDate - DateTime.Now;
			if (ts.TotalSeconds > 0)
			{
				if (ts.Days > 0)
				{
					OokamiUtil.SetLabelS(m_limit, String.Format(TextGetter.Get("EventArea_TimeLimitDay"), ts.Days));
					OokamiUtil.SetLabelS(m_limitSpecial, String.Format(TextGetter.Get("EventArea_TimeLimitDay"), ts.Days));
				}
				else if (ts.Hours > 0)
				{
					OokamiUtil.SetLabelS(m_limit, String.Format(TextGetter.Get("EventArea_TimeLimitHour"), ts.Hours));
					OokamiUtil.SetLabelS(m_limitSpecial, String.Format(TextGetter.Get("EventArea_TimeLimitHour"), ts.Hours));
				}
				else if (ts.Minutes > 0)
				{
					OokamiUtil.SetLabelS(m_limit, string.Format(TextGetter.Get("EventArea_TimeLimitMinutes"), ts.Minutes));
					OokamiUtil.SetLabelS(m_limitSpecial, string.Format(TextGetter.Get("EventArea_TimeLimitMinutes"), ts.Minutes));
				}
				else if (ts.Seconds > 0)
				{
					OokamiUtil.SetLabelS(m_limit, string.Format(TextGetter.Get("EventArea_TimeLimitMinutes"), 0));
					OokamiUtil.SetLabelS(m_limitSpecial, string.Format(TextGetter.Get("EventArea_TimeLimitMinutes"), 0));
				}
			}
			else
			{
				// Once the end time passes, the event text is hidden and both flags on the area
				// data are cleared, so later frames skip this branch.
				m_subObj.SetActive(false);
				m_subObjSpecial.SetActive(false);

				OokamiUtil.SetLabelS(m_subText, string.Empty);
				OokamiUtil.SetLabelS(m_subTextSpecial, string.Empty);

				OokamiUtil.SetLabelS(m_limit, string.Empty);
				OokamiUtil.SetLabelS(m_limitSpecial, string.Empty);


				m_data.AreaEventDrawFlag = false;
				m_data.AreaEventEndDateDrawFlag = false;
			}
		}
	}

	// 初期化
	public override void InitDefault()
	{

	}

	// アイテムがタップされた時
	public override void OnTapItem()
	{

		OokamiSoundManager.PlaySeOk();

		if (null != tapFunc)
		{
			// Passes the area data, not this item, to the tap callback.
			tapFunc(m_data);
		}
	}
	// アイテムが長押しされた時
	public override void OnLongTapItem()
	{

	}

	// 入力されている値を返す
	public override object GetParameter()
	{
		return m_data;
	}

	public void OnClickDetail()
	{
		// One-button popup showing the area's name and description, with no callback.
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(
			m_data.MasterData.area_name,
			m_data.MasterData.area_description,
			null);

	}

	private IEnumerator OnSetupBanner(string url, int index, object param, bool reinit = false )
	{
		string banner_fullpath = string.Empty;

		List<object>    download_list = new List<object> ();
		// ダウンロード対象か確認
		if ( !string.IsNullOrEmpty(url) &&
			SingletonMonoBehaviour<DownloadManager>.Instance.AddDownloadList(url, ref download_list ,  OokamiPathMaker.eResourceType.OneDownloadImgs ) )
		{
			// Downloads only when AddDownloadList added the url to download_list; otherwise the
			// image is loaded directly.
			yield return SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine( OnDownload(download_list) );
		}

		// Loading always follows, and m_Texture is set only if the load succeeded.
		yield return SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine( OnSetupResource( url ) );


		// 画像が読み込めなかったら通常表示に戻す
		if (m_Texture == null)
		{
			// Waits until SetUp has run at least once, then reruns it with m_isNormalQuest true,
			// which restores the frame sprite and normal badge positions.
			while (m_isInitFinish == false)
			{
				yield return null;
			}
			m_isNormalQuest = true;
			SetUp();
		}else{
			//画像指定
			m_textureBackground.mainTexture = m_Texture.GetRes(0) as Texture2D;

		}

		yield return null;
	}

	// ダウンロードが必要なら行う
	private IEnumerator OnDownload(List<object> download_list)
	{
		bool download_finish = false;
		if (download_list.Count > 0) 
		{
			SingletonMonoBehaviour<DownloadManager>.Instance.GetTransferOneDownloadList(
				(bool result) =>
			{
				// Completion is flagged whatever the result value, so a failed download still
				// moves on to the load step.
				download_finish = true;
			},
			(float result) =>
			{
			},
				download_list);
		} else {
			download_finish = true;
		}

		while( download_finish == false )
		{
			yield return null;
		}
	}

	/// <summary>
	/// 画像ロード処理
	/// </summary>
	/// <returns>The load.</returns>
	private IEnumerator OnSetupResource(string url)
	{
		if (url == string.Empty || url == String.Empty || url == "")
		{
			yield break;
		}
		// Keeps the part after the last "img/" and then drops the extension, e.g.
		// ".../img/area/b01.png" gives "area/b01.png" and then "area/b01". The name must contain a
		// '.' after that point.
		string file_name = url.Substring(url.LastIndexOf("img/") + "img/".Length);

		string file_name_none_type = file_name.Substring(0, file_name.LastIndexOf('.'));


		// The request key comes from the grid index, and the wait below polls that key.
		ResourceRequestData rrd	= ResourceOtherTexture.MakeQuestAreaBannerRequestData( (uint)m_index, file_name_none_type );

		List<ResourceRequestData>	load_list	= new List<ResourceRequestData>();
		load_list.Add(rrd);

		SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(
			ResourceManager.LoadFormWWW(load_list,(List<ResourceObj> obj)=>{

				// On an error the resource is released and m_Texture is left unchanged, so after
				// Init's ReleaseBanner it stays null and OnSetupBanner falls back to normal mode.
				if( obj[0].IsError() )
				{
					obj[0].Release();
					return;
				}

				// テクスチャを保存
				m_Texture = obj[0];
			}
		));

		// Polls each frame until the manager reports the request with this key as complete.
		while(  ResourceManager.IsLoadCompleate(rrd.m_uKey) == false )
		{
			yield return null;
		}

	}

	/// <summary>
	/// 通常クエストかどうかのフラグ（コンテナが使うので）
	/// </summary>
	public bool IsNormalQuest()
	{
		return m_isNormalQuest;
	}

	#endregion
}
