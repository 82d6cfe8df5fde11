/*
 * Fills one list cell of the hunting screen from a Hashtable passed to Init, in one of three
 * modes: an event banner when both event entries are present, an empty prompt when no wanted item
 * is given, or a wanted card with target image, background, stars, progress, reward and countdown.
 * Images arrive through asynchronous ResourceDetail.Load calls whose callbacks keep the loaded
 * ResourceObj and assign its texture to a UITexture. The endTime field is set during Init and read
 * by LimitTimeUpdate, which drives the TimerView and the time label. OnEnable reruns that update
 * from the stored deadline. Clicking the info button fetches the wanted list from the server and
 * opens the wanted popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WantedCenterItem : ICenterItem {

	[SerializeField] private UISprite[] m_sprBGs;
	[SerializeField] private UITexture m_eventBanner;

	[SerializeField] private UITexture m_texWantedMonster;
	[SerializeField] private UITexture m_texWantedBg;
	[SerializeField] private UISprite[] m_sprStars;
	[SerializeField] private UISprite m_sprTimeBg;
	[SerializeField] private UILabel m_lblMission;
	[SerializeField] private UILabel m_lblNum;
	[SerializeField] private UILabel m_lblReward;
	[SerializeField] private UILabel m_lblRewardItem;
	[SerializeField] private UILabel m_lblAto;
	[SerializeField] private UILabel m_lblTime;
	[SerializeField] private UISprite m_sprNoneTitle;
	[SerializeField] private UILabel m_lblNoneMessage;
	[SerializeField] private UIButton m_btnWantedInfo;
	[SerializeField] private BoxCollider m_colBoxCollider;
	[SerializeField] private UISprite m_join;

	private ResourceObj m_Texture;
	private WantedListItem m_param;
	private List<WantedListItem> m_lParams;

	/// <summary>
	/// Event entry and list; both must be non-null for the cell to switch to banner mode.
	/// </summary>
	private HuntingQuestEventListItem m_param2;
	private List<HuntingQuestEventListItem> m_lParams2;

	/// <summary>
	/// Cell position from Init, mixed into the resource request ids built below.
	/// </summary>
	private int m_index;
	private ResourceObj m_resObj;
	private ResourceObj m_resBgObj;
	private ResourceObj m_resBannerObj;
	[SerializeField] private TimerView m_timerView;
	/// <summary>
	/// Deadline shared by Init, InitEventBanner and LimitTimeUpdate; until Init sets it, it holds
	/// DateTime.MinValue, so an earlier LimitTimeUpdate call shows the time-up text.
	/// </summary>
	private DateTime endTime;

	private bool m_isEventInfo;

	/// <summary>
	/// obj must be a Hashtable, or ContainsKey throws NullReferenceException. Event keys are probed
	/// with ContainsKey, while the wanted keys use the indexer, which yields null for a missing
	/// key, so an absent WantedListItem leads to the empty prompt.
	/// </summary>
	protected override IEnumerator Init(int index, object obj) {
		m_index = index;

		Hashtable ht = obj as Hashtable;

		if (ht.ContainsKey("m_lEventInfoListItem")) {
			m_param2 = ht["m_lEventInfoListItem"] as HuntingQuestEventListItem;
		}
		if (ht.ContainsKey("m_lEventInfoList")) {
			m_lParams2 = ht["m_lEventInfoList"] as List<HuntingQuestEventListItem>;
		}

		if (m_param2 != null && m_lParams2 != null) {
			m_isEventInfo = true;
		}

		// Banner mode ends the coroutine at once and skips the wanted layout entirely.
		if (m_isEventInfo) {
			InitEventBanner();
			yield break;
		}

		m_param = ht["WantedListItem"] as WantedListItem;
		m_lParams = ht["WantedList"] as List<WantedListItem>;

		// With no wanted entry, every card element is hidden and only the title sprite and prompt
		// message stay visible.
		if (m_param == null) {
			m_btnWantedInfo.gameObject.SetActive(false);
			m_sprTimeBg.gameObject.SetActive(false);

			m_lblNoneMessage.text = TextGetter.Get("Quest_WildHunt2_TryWantedMessage");
			m_sprNoneTitle.gameObject.SetActive(true);
			m_lblNoneMessage.gameObject.SetActive(true);
			m_lblMission.gameObject.SetActive(false);
			m_lblNum.gameObject.SetActive(false);
			m_lblReward.gameObject.SetActive(false);
			m_lblRewardItem.gameObject.SetActive(false);
			m_lblAto.gameObject.SetActive(false);
			m_lblTime.gameObject.SetActive(false);
			m_texWantedMonster.gameObject.SetActive(false);
			m_texWantedBg.gameObject.SetActive(false);
			m_join.gameObject.SetActive(false);

			for (int i = 0; i < m_sprStars.Length; ++i) {
				m_sprStars[i].gameObject.SetActive(false);
			}

		} else {
			m_btnWantedInfo.gameObject.SetActive(true);
			m_sprTimeBg.gameObject.SetActive(true);

			m_lblNoneMessage.text = TextGetter.Get("Quest_WildHunt2_TryWantedMessage");
			m_sprNoneTitle.gameObject.SetActive(false);
			m_lblNoneMessage.gameObject.SetActive(false);
			m_lblMission.gameObject.SetActive(true);
			m_lblNum.gameObject.SetActive(true);
			m_lblReward.gameObject.SetActive(true);
			m_lblRewardItem.gameObject.SetActive(true);
			m_lblTime.gameObject.SetActive(true);
			m_texWantedMonster.gameObject.SetActive(true);
			m_texWantedBg.gameObject.SetActive(true);
			// The join marker is shown only when the entry is flagged as joined.
			m_join.gameObject.SetActive(m_param.m_isJoin);

			List<ResourceRequestData> requests = new List<ResourceRequestData>();
			string strName = string.Empty;
			int nTempId = 0;
			if (m_param != null) {
				strName = m_param.m_nTargetEnemyId.ToString();
				nTempId = m_param.m_nTargetEnemyId;
			} else {
				strName = "questlist_other_question01";
			}
			// The request id is "1", the target enemy id and the cell index joined as digits;
			// enemy 25 at index 3 gives 1253. int.Parse throws OverflowException once the joined
			// digits exceed int.MaxValue.
			requests.Add(ResourceDetail.MakeWantedImagesRequestData((uint)(int.Parse("1" + nTempId.ToString() + m_index.ToString())), strName, WildHuntMap.eWantedImageType.SMALL));
			ResourceDetail.Load(requests, (List<ResourceObj> resList) => {
				// An empty result leaves the texture as it was.
				if (resList.Count == 0) {
					return;
				}
				m_resObj = resList[0];
				m_texWantedMonster.mainTexture = m_resObj.GetRes(0) as Texture2D;
			});

			List<ResourceRequestData> requestsBg = new List<ResourceRequestData>();

			string strBgName = string.Empty;
			if (m_param != null) {
				strBgName = m_param.m_strBgIconImg;
				// An empty background name falls back to the default enemy background sprite.
				if (strBgName == string.Empty) {
					strBgName = "questlist_other_enemybg01";
				}
			} else {
				strBgName = "questlist_other_enemybg01";
			}

			// Background ids are "3" followed by the index, so index 3 requests id 33.
			requestsBg.Add(ResourceDetail.MakeWantedImagesRequestData((uint)(int.Parse("3" + m_index.ToString())), strBgName, WildHuntMap.eWantedImageType.SMALL_BG));
			ResourceDetail.Load(requestsBg, (List<ResourceObj> resList) => {
				if (resList.Count == 0) {
					return;
				}
				m_resBgObj = resList[0];
				m_texWantedBg.mainTexture = m_resBgObj.GetRes(0) as Texture2D;
			});

			if (m_param == null) {
				m_lblMission.text = TextGetter.Get("Quest_WildHunt_Map_TryWantedReceive");
				m_lblNum.text = TextGetter.Get("Quest_WildHunt_None_Num") + "/" + TextGetter.Get("Quest_WildHunt_None_Num") + TextGetter.Get("Quest_WildHunt_LblNum");
				for (int i = 0; i < m_sprStars.Length; ++i) {
					m_sprStars[i].gameObject.SetActive(true);
					m_sprStars[i].spriteName = "questlist_other_starred01";
				}
				m_lblRewardItem.text = TextGetter.Get("Quest_WildHunt_None_Text");
				m_lblTime.text = TextGetter.Get("Quest_WildHunt_None_Text");

				m_btnWantedInfo.gameObject.SetActive(false);
			} else {
				m_lblMission.text = m_param.m_strWantedMessage;
				// Line breaks are stripped so the mission text stays on a single line.
				m_lblMission.text = m_lblMission.text.Replace("\r", string.Empty).Replace("\n", string.Empty);
				// With 2 achieved out of 5 this reads "2/5" followed by the localized suffix.
				m_lblNum.text = m_param.m_nAchievementCount.ToString() + "/" + m_param.m_nClearAchievementCount.ToString() + TextGetter.Get("Quest_WildHunt_LblNum");
				for (int i = 0; i < m_sprStars.Length; ++i) {
					m_sprStars[i].gameObject.SetActive(true);
					// Stars whose position is below the rarity get staryellow01, the rest
					// starred01; rarity 2 over three stars gives two staryellow01 and one
					// starred01.
					m_sprStars[i].spriteName = m_param.m_nRarity > i ? "questlist_other_staryellow01" : "questlist_other_starred01";
				}
				SetWantedBG(m_param.m_nRarity);
				BaseItem item = SingletonMonoBehaviour<PlayerManager>.Instance.GetItemToPresent(m_param.m_nPresentCd, m_param.m_nPresentId);
				m_lblRewardItem.text = item.name + " × " + m_param.m_nPresentCount.ToString();
				// The end string must match FORMAT_DATEPARAM or ParseExact throws FormatException.
				// Here the remaining time is checked against the server time, while the countdown
				// itself measures from WildHuntMap.GetRealTime.
				if (m_param.m_strEndTime == null) {
					m_lblTime.text = TextGetter.Get("Quest_WildHunt_None_Text");
				} else {
					endTime = DateTime.ParseExact(m_param.m_strEndTime, OokamiConst.FORMAT_DATEPARAM, null);
					TimeSpan ts = endTime - NetworkAPI.GetServerTime();
					if (ts.TotalSeconds > 0) {
						LimitTimeUpdate();
					} else {
						m_lblTime.text = TextGetter.Get("Quest_WildHunt_None_Text");
					}
				}

				m_btnWantedInfo.gameObject.SetActive(true);
			}
		}

		yield return null;
	}

	/// <summary>
	/// Recomputes the countdown from the stored endTime each time the object is enabled.
	/// </summary>
	protected void OnEnable() {
		LimitTimeUpdate();
	}

	/// <summary>
	/// Requires m_param2, which Init sets before calling; hides the card parts and background
	/// sprites, shows the banner and starts the event countdown.
	/// </summary>
	private void InitEventBanner() {
		m_btnWantedInfo.gameObject.SetActive(false);

		// Original
		m_lblMission.gameObject.SetActive(false);
		m_lblNum.gameObject.SetActive(false);
		m_lblReward.gameObject.SetActive(false);
		m_lblRewardItem.gameObject.SetActive(false);
		m_lblAto.gameObject.SetActive(false);
		m_texWantedMonster.gameObject.SetActive(false);
		m_texWantedBg.gameObject.SetActive(false);
		m_join.gameObject.SetActive(false);
		for (int i = 0; i < m_sprStars.Length; i++) {
			m_sprStars[i].gameObject.SetActive(false);
		}
		for (int i = 0; i < m_sprBGs.Length; ++i) {
			m_sprBGs[i].gameObject.SetActive(false);
		}

		// Event
		m_eventBanner.gameObject.SetActive(true);

		Load2DTextureInWantedFolder(m_param2.m_bannerFileName, m_index, m_eventBanner);

		// A deadline already passed pauses the timer and shows the none text instead of the
		// time-up text.
		endTime = DateTime.ParseExact(m_param2.m_strEndTime, OokamiConst.FORMAT_DATEPARAM, null);
		var ts = endTime - WildHuntMap.GetRealTime();
		if (ts.TotalSeconds > 0) {
			LimitTimeUpdate();
		} else {
			m_timerView.Pause();
			m_lblTime.text = TextGetter.Get("Quest_WildHunt_None_Text");
		}
	}

	private void Load2DTextureInWantedFolder(string filePath, int index, UITexture texture) {
		// The previous banner is freed first, so an empty or missing file leaves the banner blank
		// rather than keeping the old image.
		ReleaseEventBannerTexture();

		if (string.IsNullOrEmpty(filePath)) {
			return;
		}
		// filePath is a bare name; ".png" is appended only for the existence check, while the load
		// request receives the bare name.
		string path = OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.WantedEventBanner) + filePath + ".png";
		bool isExist = FileManager.IsFileExists(path);
		if (!isExist) {
			return;
		}

		DateTime now = DateTime.Now;
		// Index 2 at second 10 and millisecond 500 gives 4 + 2 + 10 + 500 = 516; the id depends on
		// the clock, so the same cell can request different ids on different calls.
		uint uniqueId = (uint) (4 + index + now.Second + now.Millisecond);
		List<ResourceRequestData> requests = new List<ResourceRequestData>();
		ResourceRequestData resReq = ResourceDetail.MakeWantedImagesRequestData(uniqueId, filePath, WildHuntMap.eWantedImageType.EVENT);
		requests.Add(resReq);

		ResourceDetail.Load(requests, resList => {
			m_resBannerObj = resList[0];
			texture.mainTexture = m_resBannerObj.GetRes(0) as Texture2D;
			// The banner widget is resized to the loaded texture's pixel size.
			texture.width = texture.mainTexture.width;
			texture.height = texture.mainTexture.height;
		});
	}

	/// <summary>
	/// Nulling the field after ReleaseForce means repeated calls release the resource only once.
	/// </summary>
	private void ReleaseEventBannerTexture() {
		if (m_resBannerObj != null) {
			m_resBannerObj.ReleaseForce();
			m_resBannerObj = null;
		}
		m_eventBanner.mainTexture = null;
	}

	public void OnClickWantedInfo() {
		OokamiSoundManager.PlaySeOk();
		// The user wanted id is stored under TrnUserWantedId before the request starts.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("TrnUserWantedId", m_param.m_nUserWantedId);
		NetworkAPI_HuntWantedList Network = new NetworkAPI_HuntWantedList();
		Network.Run(result => {
			// After a successful response the delta counter is reset and the popup opens with
			// callbacks that only return; a failed request is ignored.
			WildHuntMap.CountDeltaTimeReset();
			NetworkAPI_HuntWantedList HuntWanted = result as NetworkAPI_HuntWantedList;
			// An empty list from the server selects the in-order layout, otherwise the result
			// layout.
			WantedPopup.eLayout WantedPopupLayout = HuntWanted.GetHuntWantedData().Count == 0 ? WantedPopup.eLayout.InOrder : WantedPopup.eLayout.InOrderResult;
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupWantedPopup(WantedPopupLayout, HuntWanted.GetHuntWantedData(), () => {
				return true;
			}, () => {
				return true;
			}, () => {
				return;
			});
		}, result => {
			return;
		});
	}

	/// <summary>
	/// Remaining time is endTime minus WildHuntMap.GetRealTime; with 90 seconds left, StartTimer
	/// receives 90.0 and 1.0f, and its callbacks write Util.GetTimeString output while running and
	/// the time-up text when done.
	/// </summary>
	private void LimitTimeUpdate() {
		var dt = WildHuntMap.GetRealTime();
		var ts = endTime - dt;
		if (ts.TotalSeconds > 0) {
			m_timerView.StartTimer((float)ts.TotalSeconds, 1.0f,
				(TimeSpan time) => {
					m_lblTime.text = Util.GetTimeString(time, true);
				}, () => {
					m_lblTime.text = TextGetter.Get("Quest_WildHunt_Timeup");
				}, true);
		} else {
			m_timerView.Pause();
			m_lblTime.text = TextGetter.Get("Quest_WildHunt_Timeup");
		}
	}

	/// <summary>
	/// Rarity 1, 2 and 3 pick sprites 01, 02 and 04; any other value keeps the 01 default, which is
	/// applied to every background sprite.
	/// </summary>
	private void SetWantedBG(int nRarity = 0) {
		string spriteName = "questlist_other_bountiessmall01";
		switch (nRarity) {
			case 1:
				spriteName = "questlist_other_bountiessmall01";
				break;
			case 2:
				spriteName = "questlist_other_bountiessmall02";
				break;
			case 3:
				spriteName = "questlist_other_bountiessmall04";
				break;
		}

		if (spriteName != string.Empty) {
			for (int i = 0; i < m_sprBGs.Length; ++i) {
				m_sprBGs[i].spriteName = spriteName;
			}
		}
	}
}
