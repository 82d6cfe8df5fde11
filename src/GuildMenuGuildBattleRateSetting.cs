/*
 * Lets the guild choose, for each day of the week, whether the second and third match settings are
 * on. Setting data is loaded through NetworkAPI_GuildBattleRateSetting into m_RateSettingData.
 * CreateListCoroutine builds seven day rows and syncs each button from the per-day arrays. The
 * left and right buttons toggle a day's setting in memory only; changes are sent when the screen
 * is disabled, and only if the data reports a change. m_isRequestEnable keeps to one request at a
 * time, and m_isApiCall marks that setting data has arrived.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ギルドバトル（レート編成）
/// </summary>
public class GuildMenuGuildBattleRateSetting : OokamiBaseMenu {
	/// <summary>
	/// One list row per day of the week.
	/// </summary>
	private const int DAY_WEEK_NUM = 7;

	[SerializeField]
	private UIPanel	m_scrollView;
	[SerializeField]
	private DecorationUI	m_decoSprBg;
	[SerializeField]
	private UISprite	m_sprScrollBar;
	[SerializeField]
	private UISprite	m_sprBgScrollBar;
	
	private List<BattleRateSettingData>		m_RateMatchList;
	private BattleRateSettingData			m_RateSettingData;
	
	private bool	m_isApiCall = false;

	private new void Awake ()
	{
		SetScreenNo (SceneManager.eScreenState.GuildMenuGuildBattleRateSetting);

		m_PreLoadList.Add(m_ScreenNo);
		m_PreLoadList.Add((int)SceneManager.eScreenState.GuildMenuGuildBattleSchedule);
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	void Start()
	{
		// Reads m_RateSettingData, so the data must already be loaded, and at least five labels
		// must exist.
		m_Labels[0].text = TextGetter.Get( "Guild_BattleRate_Caution" );
		m_Labels[1].text = m_RateSettingData.m_strMatchName2;
		m_Labels[2].text = m_RateSettingData.m_strMatchTime2;
		m_Labels[3].text = m_RateSettingData.m_strMatchName3;
		m_Labels[4].text = m_RateSettingData.m_strMatchTime3;
	}

	/// <summary>
	/// 毎フレーム更新.
	/// </summary>
	void Update()
	{
		CheckSelfDelete();
	}

	/// <summary>
	/// アクティブステート変更コールバック.
	/// </summary>
	void OnEnable()
	{
		SetupTitleBar(OnClickReturn, null, 0.0f);

		SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine (CreateListCoroutine ());

		// deco
		float height = Configuration.DisplayToGame(Screen.height);
		// lock_size is 1% of the screen height in game units. For a height of 900 it is 9, giving
		// a background of (int)580.5 = 580, a scroll view 441 high at -117, and scroll bars 432
		// high raised by 18.
		float lock_size = height / 100.0f;
		if (height < 1000f) {
			float lock_height = lock_size * 49;
			m_decoSprBg.height = (int)(lock_size * 64.5f);
			m_scrollView.SetRect (m_scrollView.gameObject.transform.GetPosX(), 
									m_scrollView.gameObject.transform.GetPosY() - lock_size * 1, 
									m_scrollView.width, lock_height);
			m_scrollView.gameObject.transform.SetPosY(-(lock_size * 13));
			m_sprScrollBar.gameObject.transform.SetPosY(lock_size * 2);
			m_sprScrollBar.height = (int)(lock_size * 48);
			m_sprBgScrollBar.gameObject.transform.SetPosY(lock_size * 2);
			m_sprBgScrollBar.height = (int)(lock_size * 48);
		} else {
			// For a height of 1200 lock_size is 12, giving a background of 786 and a scroll view
			// 648 high at -132; the scroll bar positions are left as they are.
			m_decoSprBg.height = (int)(lock_size * 65.5f);
			m_scrollView.SetRect (m_scrollView.gameObject.transform.GetPosX(), 
									m_scrollView.gameObject.transform.GetPosY(), 
									m_scrollView.width, lock_size * 54);
			m_scrollView.gameObject.transform.SetPosY(-(lock_size * 11));
			m_sprScrollBar.height = (int)(lock_size * 49);
			m_sprBgScrollBar.height = (int)(lock_size * 49);
		}
		m_decoSprBg.Rebuilding();
	}

	/// <summary>
	/// アクティブステート変更コールバック.
	/// </summary>
	void OnDisable()
	{
		// Sends changes only when data has been loaded and it reports a change.
		if( !ReferenceEquals( m_RateSettingData, null ) &&
			m_RateSettingData.IsChangeMatch() ) {
			OnApiBattleChangeRateSetting();
		}
	}

	override protected void PreActions ()
	{
		m_creator.SetSetupAnim (true);

		// OnEnable's coroutine may also request; the m_isRequestEnable guard keeps a second
		// request from starting while one is in flight.
		OnApiBattleRateSetting();
	}

	/// <summary>
	/// API相関.
	/// </summary>
	private bool m_isRequestEnable = true;
	private void OnApiBattleRateSetting()
	{
		if(m_isRequestEnable == false) {
			return;
		}
		NetworkAPI_GuildBattleRateSetting api = new NetworkAPI_GuildBattleRateSetting ();
		m_isRequestEnable = false;
		api.Run (OnCallbackApiActivity);
	}
	private void OnApiBattleChangeRateSetting()
	{
		if(m_isRequestEnable == false) {
			return;
		}
		NetworkAPI_GuildBattleChangeRateSetting api = new NetworkAPI_GuildBattleChangeRateSetting ();
		m_isRequestEnable = false;
		api.Run(m_RateSettingData.ReStrChangeMatchSetting2(), m_RateSettingData.ReStrChangeMatchSetting3(), OnCallbackChangeRateSettingApiActivity);
	}

	IEnumerator CreateListCoroutine()
	{
		// If data has not arrived, this starts a request (a no-op if one is already in flight) and
		// waits. If requests become enabled again without data, which is the error path, it stops
		// without building.
		if( !m_isApiCall ) {
			m_creator.SetSetupAnim (true);
			OnApiBattleRateSetting();
			while(m_isApiCall == false) {
				if( m_isRequestEnable ) {
					m_creator.SetSetupAnim (false);
					yield break;
				}
				yield return null;
			}
		}

		List<GuildMenuGuildBattleRateSettingActivityGridItem.InitData> data_list = new List<GuildMenuGuildBattleRateSettingActivityGridItem.InitData> ();
		// Each row gets that day's flags, the current day of week and both toggle handlers.
		for( int day = 0; day < DAY_WEEK_NUM; ++day ) {
			data_list.Add(new GuildMenuGuildBattleRateSettingActivityGridItem.InitData( m_RateSettingData.IsMatchSetTwo( day ), 
																						m_RateSettingData.IsMatchSetThree( day ),
																						m_RateSettingData.IsRankUpChance( day ),
																						m_RateSettingData.IsMovePosition( day ),
																						m_RateSettingData.m_nDayWeek,
																						OnClickRateLeftBtn,
																						OnClickRateRightBtn));
		}
		CreateList (data_list, 1, TapCallback, LongTapCallback);
		
		// 終了待ちModalControl
		while (m_creator.initFinish == false) {
			yield return null;
		}
		m_creator.SetSetupAnim (false);
		m_isRequestEnable = true;
		
		List<BaseListItemContainer> containers = m_creator.GetListItems();
		// Container index equals the day, so it indexes the setting arrays directly; a value of 1
		// means the setting is on.
		for(int index = 0; index < containers.Count; ++index) {
			GridListItemContainer container = containers[index] as GridListItemContainer;
			// Expects each container to be a GridListItemContainer whose first item is the day
			// row.
			GuildMenuGuildBattleRateSettingActivityGridItem item = container.GetItems()[0] as GuildMenuGuildBattleRateSettingActivityGridItem;
			item.ChangeButtonView( 0, m_RateSettingData.m_strMatchSetting2[ index ] == 1 ? true : false );
			item.ChangeButtonView( 1, m_RateSettingData.m_strMatchSetting3[ index ] == 1 ? true : false );
		}
	}

	private void OnCallbackApiActivity(NetworkAPI_Base api)
	{
		if (api.IsError()) {
			// Re-enabling requests on error lets the waiting loop in CreateListCoroutine exit.
			m_isRequestEnable = true;
			if(m_PreActionCallback != null) {
				m_PreActionCallback( false );
			}
			return;
		}
		NetworkAPI_GuildBattleRateSetting mynApi = api as NetworkAPI_GuildBattleRateSetting;
		m_RateSettingData = mynApi.GetRateSettingData();

		if(m_PreActionCallback != null) {
			m_PreActionCallback( true );
		}
		// Set last, after the scene-entry callback, so the waiting coroutine goes on only with
		// data in place.
		m_isApiCall = true;
	}
	
	private void OnCallbackChangeRateSettingApiActivity(NetworkAPI_Base api)
	{
		// Requests are re-enabled whether the change succeeded or not.
		m_isRequestEnable = true;
		if (api.IsError()) {
			if(m_PreActionCallback != null) {
				m_PreActionCallback( false );
			}
			return;
		}
		m_isApiCall = true;
	}
	
	/// <summary>
	/// タップコールバック.
	/// </summary>
	/// <param name="obj">Parameter.</param>
	private void OnClickRateLeftBtn(System.Object obj)
	{
		GuildMenuGuildBattleRateSettingActivityGridItem item = obj as GuildMenuGuildBattleRateSettingActivityGridItem;

		OokamiSoundManager.PlaySeTap ();
		// Changes only the local data; the server sees it when OnDisable sends the change request.
		m_RateSettingData.ChangeMatchSetting2( item.GetIndex() );
		item.ChangeButtonView( 0, m_RateSettingData.m_strMatchSetting2[ item.GetIndex() ] == 1  ? true : false );
	}
	private void OnClickRateRightBtn(System.Object obj)
	{
		GuildMenuGuildBattleRateSettingActivityGridItem item = obj as GuildMenuGuildBattleRateSettingActivityGridItem;

		OokamiSoundManager.PlaySeTap ();
		m_RateSettingData.ChangeMatchSetting3( item.GetIndex() );
		item.ChangeButtonView( 1, m_RateSettingData.m_strMatchSetting3[ item.GetIndex() ] == 1 ? true : false );
	}

	/// <summary>
	/// タイトルバーのテキストを取得するメソッド
	/// </summary>
	public override string GetTitleBarText() { return TextGetter.Get ("Guild_BattleRateSetting_Title"); }
	
	public	void OnClickReturn () {
		OokamiSoundManager.PlaySeOk();
		ScreenTransitions (SceneManager.eScreenState.GuildMenuGuildBattleSchedule, true);
		// Shows the header again on leaving.
		SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().Show();
	}

	private void HeaderHide() {
		SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().Hide();
		// Raises this screen by the header height so its content fills the space the hidden header
		// leaves; OnClickReturn shows the header again.
		transform.SetPosY( transform.GetPosY() + SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().GetHeight() );
	}

	private void TapCallback(System.Object param)
	{
	}

	private void LongTapCallback(System.Object param)
	{
	}

	private bool IsChangeRateBattle () {
		bool bRateSetting = true;

		return bRateSetting;
	}
}
