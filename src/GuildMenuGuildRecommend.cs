/*
 * Shows the guilds the server recommends, reusing the grid and item handling of the search-result
 * screen it extends. PreActions requests the recommendations once and caches them in
 * m_TmpGuildList, so later entries succeed without another request. An empty answer shows a popup
 * and reports failure. OnClickUpdate requests again and rebuilds the grid. In the tutorial,
 * TutorialReloadCallback removes the per-item tap targets and sets a flag, so OnClickUpdate's
 * response places new ones after the grid creator reports initFinish.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ギルドおすすめ.
/// </summary>
public class GuildMenuGuildRecommend : GuildMenuSearchGuildResult 
{
	[SerializeField]
	TutorialObj m_TutorialObjOne;
	[SerializeField]
	TutorialObj m_TutorialObjSkip;
	[SerializeField]
	TutorialObj m_TutorialObjItemTarget;
	[SerializeField]
	TutorialTapTargetCustom m_TapTargetItem;
	[SerializeField]
	BoxCollider m_colTutorialFooter;
	[SerializeField]
	BoxCollider m_colTutorialHeader;

	/// <summary>
	/// Tap-target objects created under the grid items during the tutorial. They are destroyed on
	/// disable and before a tutorial reload, but the list itself is kept.
	/// </summary>
	List<GameObject> m_TapTargetList = null;
	/// <summary>
	/// Set by TutorialReloadCallback and cleared by OnClickUpdate's response handler, which then
	/// places fresh tap targets.
	/// </summary>
	bool m_isWaitTutorialReload = false;

	NetworkAPI_GuildRecommend       m_NetworkGuildRecommend = new NetworkAPI_GuildRecommend();
	/// <summary>
	/// Recommendation cache: once it is non-null, PreActions reports success at once.
	/// </summary>
	List<GuildData>                 m_TmpGuildList = null;

	void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.GuildMenuGuildRecommend);
		m_PreLoadList.Add(m_ScreenNo);
		// Both this screen and the base search-result screen are preloaded.
		m_PreLoadList.Add((int)SceneManager.eScreenState.GuildMenuSearchGuildResult);
	}

	void OnEnable()
	{
		base.OnEnable();
		SetupTitleBar(OnClickReturn, OnClickUpdate);

        if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("Tutorial_Flag"))
        {
            m_isTutorial = (bool)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("Tutorial_Flag");
            // m_isTutorial is only changed when the transfer data exists, and the tutorial then
            // starts after a 0.5 second delay.
            Invoke("StartTutorial", 0.5f);
        }
    }

	void OnDisable()
	{
		if( m_TapTargetList != null )
		{
			foreach(GameObject obj in m_TapTargetList )
			{
				Destroy(obj);
			}
		}
	}

	void Update()
	{
		CheckSelfDelete();
	}

	protected override void PreActions()
	{
		if (m_TmpGuildList != null)
		{
			m_PreActionCallback(true);
			return;
		}
		SceneManager.eScreenState nowScene = (SceneManager.eScreenState)SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo();
		m_NetworkGuildRecommend.Run((base_api) =>
		{
			if (base_api.IsError())
			{
				m_PreActionCallback(false);
				return;
			}

			List<GuildData> lGuildList = m_NetworkGuildRecommend.GetData();
			// With no guilds the cache stays null, so the next entry requests again.
			if (lGuildList.Count <= 0)
			{
				SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("Guild_Recommend_NotFound"));
				m_PreActionCallback(false);
				return;
			}

			// Started on the MenuManager singleton rather than this component, so the coroutine
			// does not stop if this object is deactivated.
			SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(OnCreateList(lGuildList));

			m_TmpGuildList = lGuildList;
			m_PreActionCallback(true);
		});
	}

	System.Collections.IEnumerator OnCreateList(List<GuildData> data)
	{
		SingletonMonoBehaviour<MenuManager>.Instance.ShowIndicator(false);
		m_GuildDataList = data;
		CreateList(data, 1, tapCallback, iconLongTap);

		// The loading indicator stays up until the grid creator finishes building its items.
		while (!m_creator.initFinish)
		{
			yield return null;
		}

		SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
	}

	void StartTutorial()
	{
		// The first callback moves on to the item step and places tap targets once the grid is
		// ready. The second marks the skip object tapped and fires it, which leads to
		// TutorialSkip.
		m_TutorialObjOne.Init(() =>
		{
			m_TutorialObjItemTarget.Init(null, null);
			StartCoroutine(CreateListFinishSetItem());
		},
					() => {
						m_TutorialObjSkip.isTap = true;
						m_TutorialObjSkip.Init(() =>
						{
							TutorialSkip();
							},null);

						m_TutorialObjSkip.OnClickTutorial();
					}
		);
	}

	//チュートリアルのアイテムのタップターゲットの設定を行う.
	public void SetTutorialTargetItem()
	{
		m_TapTargetList = new List<GameObject>();
		var items = m_creator.GetListItems();

		// Each grid row gets one tap target, on its first item only, at local offset (125, -85).
		// The target is wired to that item's OnClickAccede.
		for (int _cnt = 0; _cnt < items.Count; _cnt++)
		{
			GridListItemContainer gridListItem = items[_cnt] as GridListItemContainer;

			GuildMenuSearchGuildResultGridItem item = gridListItem.GetItems()[0] as GuildMenuSearchGuildResultGridItem;

			TutorialTapTargetCustom obj = Instantiate(m_TapTargetItem) as TutorialTapTargetCustom;
			obj.transform.SetParent(item.transform);
			obj.transform.SetPos(new Vector3(125f, -85f, 0f));
			obj.transform.SetScale(1f);
			obj.SetTapCallback(item.OnClickAccede);
			m_TapTargetList.Add(obj.gameObject);
		}

		//一個しか存在しない特定オブジェのコライダーの設定を行う.
		//フッター.
		FooterView footer = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter();
		m_colTutorialFooter.transform.SetWorldPosY(footer.transform.GetWorldPosY());
		// The footer blocker is moved to the footer's world Y and then raised by the footer height
		// plus 10 local units. For example, a height of 100 lifts it by 110.
		m_colTutorialFooter.transform.SetPosY(m_colTutorialFooter.transform.GetPosY() + footer.GetHeight() + 10);
		//ヘッダー
		HeaderView header = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader();
		m_colTutorialHeader.transform.SetWorldPosY(header.transform.GetWorldPosY());
		m_colTutorialHeader.transform.SetPosY(m_colTutorialHeader.transform.GetPosY());
		// The header blocker's height matches the header, and its centre sits half that height
		// lower. With a height of 80 the centre is at -40, so the box spans 0 to -80 below the
		// header position.
		m_colTutorialHeader.size = new Vector3(m_colTutorialHeader.size.x, header.GetHeight(), 1f);
		m_colTutorialHeader.center = new Vector3(0f, -(header.GetHeight() / 2), 0f);
	}

	public void TutorialReloadCallback()
    {
		if (m_TapTargetList != null)
		{
			foreach (GameObject obj in m_TapTargetList)
			{
				Destroy(obj);
			}
		}
		// New tap targets are placed once the refresh response has arrived and the list is rebuilt.
		m_isWaitTutorialReload = true;
		// The list refetch is what eventually places new targets, through m_isWaitTutorialReload.
		OnClickUpdate();
	}

	System.Collections.IEnumerator CreateListFinishSetItem()
	{
		while (!m_creator.initFinish)
		{
			yield return null;
		}
		SetTutorialTargetItem();
	}

	protected override void OnReturn()
	{
		if (m_isTutorial)
        {
			SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("GuildRecommendTutorialBack", true);
		}
		OnTransfer(SceneManager.eScreenState.GuildMenuGuildInformationOffice);
	}

	public void OnClickUpdate()
	{
		//最新情報に更新 レスポンスの受け取り
		m_NetworkGuildRecommend.Run((base_api) =>
		{
			// On error the grid and cache are left as they were, but a pending tutorial reload
			// still places targets on the existing grid.
			if (!base_api.IsError())
			{
				//gridの中身が同じでも通知が飛ぶようにリロードさせる処理を入れる.
				m_creator.resetEnabled = true;
				m_creator.ResetPos();
				List<GuildData> data = m_NetworkGuildRecommend.GetData();

				//View組み換え
				m_TmpGuildList = data;
				SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(OnCreateList(data));
			}
			if (m_isWaitTutorialReload)
			{
				m_isWaitTutorialReload = false;
				// Waits for the creator's initFinish before placing targets on the rebuilt items.
				StartCoroutine(CreateListFinishSetItem());
			}
		});
	}

	public override string GetTitleBarRightButtonOverlaySpriteName()
	{
		return "guild_other_kousin01";
	}

	public override string GetTitleBarText()
	{
		return TextGetter.Get("Guild_Recommend_Title");
	}
}
