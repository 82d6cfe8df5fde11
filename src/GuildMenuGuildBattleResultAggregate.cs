/*
 * Waiting screen shown after a guild battle ends. It repeatedly calls the battle-finish request
 * for a room id stored in the scene manager, until the guild data reports that calculation has
 * ended. It then hands the match, present and MVP data to the result screen and moves there. The
 * request object and the running coroutine are both kept in fields, so StopCoroutine can halt them
 * when the player leaves through the guild-menu button or another menu's transition. The screen
 * stays up for at least three seconds in all: one second before the first request, then two
 * seconds measured from that point.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


	public class GuildMenuGuildBattleResultAggregate : OokamiBaseMenu
	{
		private const string TRANSFER_DATA_TAG = "GuildMenuGuildBattleResultAggregate";

		#region PrefabData
		[SerializeField]
		private UILabel m_lblInfo = null;
		[SerializeField]
		private UILabel m_lblGuildMenuBtn = null;
		[SerializeField]
		private UISprite m_sprStamp = null;
		#endregion
		
		#region VariableData
		/// <summary>
		/// Taken after the first one-second wait; the final check holds the screen until two
		/// seconds past it.
		/// </summary>
		private float m_fSetupTime;
		private long m_BattleRoomId;
		private NetworkAPI_BattleFinish m_apiBattleFinish = null;
		private IEnumerator m_SetupCoroutine = null;
		#endregion		
		
		#region Transfer
		public static void SetTransferData(long battle_room_id)
		{
			SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData (TRANSFER_DATA_TAG, battle_room_id );
		}
		#endregion
		
		#region Unity
		private void Awake()
		{
			SetScreenNo (SceneManager.eScreenState.GuildMenuGuildBattleResultAggregate);
			m_PreLoadList.Add(m_ScreenNo);
			m_PreLoadList.Add(2200);
			m_PreLoadList.Add(2800);
		}
		
		void Start()
		{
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
			m_lblInfo.text = TextGetter.Get("Guild_Battle_Result_Aggregate_Info");
			m_lblGuildMenuBtn.text = TextGetter.Get("Guild_Battle_Result_Aggregate_GuildMenu_Btn");
			
			// The value is unboxed, so it must have been stored as a long by SetTransferData.
			m_BattleRoomId = (long)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData(TRANSFER_DATA_TAG, true);
			m_SetupCoroutine = OnSetupCoroutine();
			StartCoroutine( m_SetupCoroutine );
		}
		#endregion
		
		
		/// <summary>
		/// Stops the pending request and polling before moving to the screen another menu chose.
		/// </summary>
		public override void OtherMenuCallScreenTransitions( int oldScreen, int newScreen, bool isHidden )
		{
			StopCoroutine();
			ScreenTransitions( (SceneManager.eScreenState)newScreen, isHidden );
		}
		
		/// <summary>
		/// Clears both fields, so a second call does nothing. The coroutine is only stopped while
		/// the MenuManager instance exists.
		/// </summary>
		private void StopCoroutine()
		{
			if( m_apiBattleFinish != null )
			{
				m_apiBattleFinish.Halt();
				m_apiBattleFinish = null;
			}
			
			// The coroutine runs on this screen (started in OnEnable), so it is stopped here.
			if( m_SetupCoroutine != null && SingletonMonoBehaviour<MenuManager>.isInstance == true )
			{
				base.StopCoroutine( m_SetupCoroutine );
				m_SetupCoroutine = null;
			}
		}
		
		IEnumerator OnSetupCoroutine()
		{
			yield return new WaitForSeconds( 1 );
			m_fSetupTime = Time.realtimeSinceStartup;
			
			bool wait = true;
			m_apiBattleFinish = new NetworkAPI_BattleFinish();
			while( true )
			{
				wait = true;
				// The same request object is rerun on every pass. Its callback only clears wait,
				// which the loop below checks once per frame.
				m_apiBattleFinish.Run( m_BattleRoomId, ( NetworkAPI_Base result ) =>
				{
					wait = false;
				});
				
				while( wait == true )
					yield return null;
					
				// エラー
				if( m_apiBattleFinish.IsError() == true )
				{
					// On error, a one-button popup appears, and confirming it moves to the guild
					// menu; the loop ends without retrying.
					SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane( 
						string.Empty,
						"エラー",
						() => { 
							ScreenTransitions( SceneManager.eScreenState.GuildMenu );
							return true;
							},
						null,
						BaseDialog.eTextAnchor.Center);
					break;
				}
				
				// まだ終わっていない
				if( GuildDataManager.IsBattleStatusFinishCalcEnd() == false )
				{
					// Calculation not yet ended: the request is repeated every two seconds until
					// it is.
					yield return new WaitForSeconds( 2 );
					continue;
				}
				
				// The data is read out before the request object is dropped.
				GuildMenuGuildBattleResult.SetTransferData( 
					new GuildMenuGuildBattleResult.TransferData(m_apiBattleFinish.GetMatchingData(),m_apiBattleFinish.GetPresentList(),m_apiBattleFinish.GetMvpList()));
				
				// 表示時間を確保する
				while( Time.realtimeSinceStartup - m_fSetupTime <= 2 )
					yield return null;
				
				m_apiBattleFinish = null;
				ScreenTransitions( SceneManager.eScreenState.GuildMenuGuildBattleResult );
				break;
			}
			
			// Reached after either an error or a hand-off, so the fields no longer point at
			// finished work.
			m_SetupCoroutine = null;
			m_apiBattleFinish = null;
			yield return null;
		}

		// ギルドメニューへ
		public void OnClickGuildMenu()
		{
			OokamiSoundManager.PlaySeOk();
			StopCoroutine();
			ScreenTransitions( SceneManager.eScreenState.GuildMenu );
		}
	}
