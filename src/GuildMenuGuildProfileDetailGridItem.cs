using UnityEngine;

/// <summary>
/// The guild info row at the top of a guild's profile screen: the guild detail panel and, when
/// the screen allows it, the join button (or the mark of a request already sent). The leader icon
/// sends its unit id through longTapFunc; the row itself reports no tap, since the screen's tap
/// handler takes member rows.
/// </summary>
public class GuildMenuGuildProfileDetailGridItem : BaseGridItem
{
	public struct InitData
	{
		public GuildData guildData { get; private set; }
		public bool enableJoin { get; private set; }		// 加入申請できる

		public InitData(GuildData guild_data, bool enable_join)
		{
			guildData = guild_data;
			enableJoin = enable_join;
		}
	}

	[SerializeField] private GuildDetailPrefab m_prefabDetail;
	[SerializeField] private UIButton m_btnJoin;					// 加入申請
	[SerializeField] private GameObject m_objEntryRequest;			// 申請中

	private GuildDetailPrefab m_Detail;
	private GuildData m_GuildData;

	public override void Init(int index, object param, bool reinit = false)
	{
		base.Init(index, param, reinit);
		InitData data = (InitData)param;
		m_GuildData = data.guildData;

		if (m_Detail == null)
		{
			m_Detail = Instantiate(m_prefabDetail) as GuildDetailPrefab;
			m_Detail.transform.AttachParent(gameObject);
			m_Detail.SetCallbackIconTap(OnTapIcon);
		}
		m_Detail.OnRefresh(m_GuildData);

		m_btnJoin.gameObject.SetActive(data.enableJoin && !m_GuildData.m_isEntryRequest);
		m_objEntryRequest.SetActive(m_GuildData.m_isEntryRequest);
	}

	public override void OnTapItem() {}
	public override void OnLongTapItem() {}

	private void OnTapIcon(object obj)
	{
		if (longTapFunc != null)
		{
			longTapFunc(m_Detail.GetUnitIconId());
		}
	}

	// 加入申請ボタン
	public void OnClickJoin()
	{
		OokamiSoundManager.PlaySeOk();
		SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(
			GuildDataManager.CallApiGuildJoinMemberCoroutine(m_GuildData.m_nId, m_GuildData.m_strName, m_GuildData.m_nJoinProcessCd, OnCallbackApiJoinMember));
	}

	private void OnCallbackApiJoinMember(NetworkAPI_Base api)
	{
		NetworkAPI_GuildJoinMember apiData = api as NetworkAPI_GuildJoinMember;
		if (apiData.IsEnlistmentCompleted())
		{
			// 加入したのでギルドトップへ
			SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.Instance;
			sceneManager.ScreenTransitions(sceneManager.m_CurrentScene.GetCurrentScreenNo(), (int)SceneManager.eScreenState.GuildMenu, true);
		}
		else if (apiData.IsApplicationCompletion())
		{
			m_GuildData.m_isEntryRequest = true;
			m_btnJoin.gameObject.SetActive(false);
			m_objEntryRequest.SetActive(true);
		}
	}
}
