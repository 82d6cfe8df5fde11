/*
 * Shows the result of a finished guild battle as a scrolling list, built from data another screen
 * stores in the scene manager under a fixed tag. On enable, if that data exists, a coroutine reads
 * the matching, present and MVP lists and builds row descriptors in a fixed order: a top summary,
 * info buttons for battlefield battles only, a reward row when presents exist, then an MVP header
 * followed by one row per MVP. When the list creator finishes, it calls back so the last row can
 * be padded taller. The second list callback waits for the screen-in transition, or one second at
 * most, before animating the battle icon. Tapping an MVP row opens that user's profile, and the
 * title-bar buttons lead back to the schedule or on to the battle log.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



	public class GuildMenuGuildBattleResult : OokamiBaseMenu
	{
		/// <summary>
		/// GetPrefab casts a kind to int and uses it to index m_prefabArray, so element i of that
		/// array is the prefab for kind i. Num is a count, not a row kind.
		/// </summary>
		public enum ePrefabKind
		{
			Top,
			Reward,
			MvpBar,
			MvpInfo,
			InfoButtons,
			Num
		}
		private const string TRANSFER_DATA_TAG = "GuildMenuGuildBattleResult";
		private const string CONST_TEX_NAME_FRIEND = "common_other_usermark13";
		private const string CONST_TEX_NAME_FOLLOW = "common_other_usermark11";
		private const string CONST_TEX_NAME_FOLLOWER = "common_other_usermark12";

		#region PrefabData
		/// <summary>
		/// Ordered like ePrefabKind. For example, MvpInfo (value 3) reads element 3.
		/// </summary>
		[SerializeField]
		private GuildMenuGuildBattleResultListGridItem[] m_prefabArray;
		#endregion
		
		#region VariableData
		private int m_selectIndex = -1;
		/// <summary>
		/// Kept from the transfer data so OnClickBattleLog can pass the same match on.
		/// </summary>
		private MatchingData m_MatchingData;
		/// <summary>
		/// Set true only once the screen-in transition completes; StartAnimation polls it.
		/// </summary>
		private bool m_moveComplete = false;
		#endregion		
		
		#region Transfer
		/// <summary>
		/// Carries the match, its presents and its MVPs from the screen that ran the battle-finish
		/// request to this one.
		/// </summary>
		public struct TransferData
		{
			public TransferData( MatchingData inMatchingData, List<PresentList> inPresentList,List<GuildMvp> mvpList) : this()
			{
				matching_data = inMatchingData;
				present_list = inPresentList;
				mvp_list = mvpList;
			}

			public MatchingData matching_data{ get; private set; }
			public List<PresentList> present_list{ get; private set; }
			public List<GuildMvp> mvp_list{ get; private set; }
		}	
		public static void SetTransferData(TransferData data)
		{
			SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData (TRANSFER_DATA_TAG, data);
		}
		#endregion
		
		#region Unity
		private void Awake()
		{
			SetScreenNo (SceneManager.eScreenState.GuildMenuGuildBattleResult);

			m_PreLoadList.Add(m_ScreenNo);
			m_PreLoadList.Add(2200);
			m_PreLoadList.Add(2824);
		}
		
		void Start()
		{
			m_creator.SetSetupAnim(false);
			m_creator.SetInitFinishCallback(ScrollListInitCallback);
		}
		
		void Update()
		{
			CheckSelfDelete();
		}

		void OnDisable()
		{
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			// タイトルバー
			SetupTitleBar(OnClickReturn, OnClickBattleLog);

			// With no data under the tag, the title bar is still set up, but no list is built.
			if(SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled(TRANSFER_DATA_TAG) == false)
				return;

			StartCoroutine(OnSetupCoroutine());
		}

		public override void PreviousInit()
		{
			int height = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
			m_creator.AutoResize( - height , height + 30);
		}
		
		private void ScrollListInitCallback()
		{
			List<BaseListItemContainer> list = GetListData();
			// With no rows or only one row, nothing is padded.
			if(list == null || list.Count <= 1)
				return;

			const int EXPAND = 100;
			int lastIdx = list.Count-1;
			int height =  list[lastIdx].GetPanelHeight();
			var item = list[lastIdx] as GuildMenuGuildBattleResultGridItemContainer;
			// Only the last row grows. A last MvpInfo row of height 120 becomes 220, and a last
			// Reward row of 120 becomes 270. InfoButtons has no case, so it keeps its height.
			switch( item.GetPrefabKind() )
			{
			case ePrefabKind.Top:
			case ePrefabKind.MvpBar:
			case ePrefabKind.MvpInfo:
				list[lastIdx].SetPanelHeight( height + EXPAND );
				break;
			case ePrefabKind.Reward:
				list[lastIdx].SetPanelHeight( height + EXPAND + 50);
				break;
			}
		}
		#endregion

		private GuildMenuGuildBattleResultListGridItem GetPrefab( ePrefabKind kind )
		{
			return m_prefabArray[(int)kind];
		}

		protected override void CompleteScreenInHandler( OnComplete _callback )
		{
			base.CompleteScreenInHandler (_callback);
			m_moveComplete = true;
		}

		IEnumerator OnSetupCoroutine()
		{
			List<GuildMenuGuildBattleResultGridItemContainer.InitData> init_list = new List<GuildMenuGuildBattleResultGridItemContainer.InitData>();
			long my_guild_id = GuildDataManager.GetGuildId();
			// The cast expects the stored object to be this struct, as SetTransferData writes it.
			TransferData data = (TransferData) SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData(TRANSFER_DATA_TAG, true);

			m_MatchingData = data.matching_data;
			GuildDataManager.SetTrnGuildId(data.matching_data.trn_guild_id1);

			init_list.Add( new GuildMenuGuildBattleResultGridItemContainer.InitData(GetPrefab(ePrefabKind.Top), new GuildMenuGuildBattleResultTopInfoListGridItem.InitData(my_guild_id, data.matching_data), ePrefabKind.Top));
			if( m_MatchingData.battle_kind == GuildBattleConst.eBattleKind.Battlefield )
			{
				init_list.Add( new GuildMenuGuildBattleResultGridItemContainer.InitData( GetPrefab(ePrefabKind.InfoButtons ), new GuildMenuGuildBattleResultInfoButtonsGridItem.InitData(my_guild_id, data.matching_data), ePrefabKind.InfoButtons));
			}

			// Both lists must be non-null. An empty list just leaves out its rows.
			if (data.present_list.Count > 0 )
			{
				init_list.Add( new GuildMenuGuildBattleResultGridItemContainer.InitData(GetPrefab(ePrefabKind.Reward), new GuildMenuGuildBattleResultRewardListGridItem.InitData(data.present_list) , ePrefabKind.Reward ) );
			}
			if (data.mvp_list.Count > 0)
			{
				// The header row takes null as its data. Each MVP then gets its own row carrying
				// that GuildMvp.
				init_list.Add( new GuildMenuGuildBattleResultGridItemContainer.InitData(GetPrefab(ePrefabKind.MvpBar), null, ePrefabKind.MvpBar));
				for(int i = 0; i < data.mvp_list.Count; i++)
				{
					init_list.Add( new GuildMenuGuildBattleResultGridItemContainer.InitData( GetPrefab(ePrefabKind.MvpInfo), data.mvp_list[i],ePrefabKind.MvpInfo));
				}
			}
			
			CreateList(init_list, 1, tapCallback, topCallback);
			yield return null;
		}

		// プロフィール
		void CloseUserProfileDialog(int userid, int friendCd)
		{
		}

		/// <summary>
		/// The row passes itself as the parameter. A user id of 0 is ignored, so no profile opens.
		/// </summary>
		private void tapCallback(object param)
		{
			var target = param as GuildMenuGuildBattleMvpUserInfo;
			GuildUserMvp userData = target.GetUser();
				
			if( userData.usr_user_id == 0 )
				return;


			OnTransitionsUserProfile( userData.usr_user_id, CloseUserProfileDialog );
		}

		private void topCallback(object param)
		{
			StartCoroutine( StartAnimation(param) );
		}

		/// <summary>
		/// Uses real time, so time scale does not affect the wait. If screen-in finishes at 0.4 s,
		/// the icon animates then; if it never finishes, the loop gives up at 1.0 s. A parameter of
		/// any other type is skipped.
		/// </summary>
		private IEnumerator StartAnimation(object param)
		{
			float time = Time.realtimeSinceStartup;
			while( m_moveComplete == false )
			{
				if( Time.realtimeSinceStartup - time >= 1.0f )
					break;
				yield return null;
			}

			var item = param as GuildMenuGuildBattleResultTopInfoListGridItem;
			if( item != null )
			{
				item.BattleIconAnimation();
			}
		}
		private void OnClickReturn()
		{
			OokamiSoundManager.PlaySeOk();
			ScreenTransitions( SceneManager.eScreenState.GuildMenuGuildBattleSchedule );
		}
		
		/// <summary>
		/// Hands the stored match to the log screen. m_MatchingData stays null if setup never ran.
		/// </summary>
		public void OnClickBattleLog()
		{
			OokamiSoundManager.PlaySeOk();
			GuildMenuGuildBattleLog.SetTransferData(new GuildMenuGuildBattleLog.TransferData( m_MatchingData));
			ScreenTransitions( SceneManager.eScreenState.GuildMenuGuildBattleLog );			
		}

		#region BaseMenu
		public override string GetTitleBarText()
		{
			return TextGetter.Get("Guild_Menu_Guild_Battle_Result_Title");
		}
		public override string GetTitleBarRightButtonOverlaySpriteName()
		{
			return "guild_other_logbtn01";
		}
		#endregion
	}
