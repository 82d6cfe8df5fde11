/*
 * Turns incoming guild battle chat and activity lists into speech balloons that point at unit
 * icons. OnReciveChatList and OnReciveActivityList use their first non-empty batch only as a
 * baseline; later entries go to PlayChatList directly or, for activities, through a handler table
 * indexed by activity code that is built in Awake. Balloons, standalone unit icons and arcana
 * support icons are created on first need and kept in dictionaries keyed by user id, while arcana
 * balloons are pooled in a list and reused when free. Balloon animation callbacks then place each
 * icon on its map chip, in a random free slot of a bit-mask-tracked support grid, or in a left or
 * right row slot. Update re-sorts balloon depths after a play starts, and Init resets the
 * baselines and destroys everything pooled.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ギルドバトル その他の処理を持つ場所
/// チャット
/// アクティビティ
/// </summary>
public class GuildBattleChatMessagePoolGenerator : MonoBehaviour
{
	/// <summary>
	/// Adapts an activity into the chat-list shape so it can go through PlayChatList like a normal
	/// chat; the balloon text is chosen from the activity code.
	/// </summary>
	private class ActivityChatListBalloon : GuildActivityChatList {
		/// <summary>
		/// Kept so the GetActivityCd override can report which activity produced this balloon.
		/// </summary>
		private GuildBattleConst.eActivityCd m_eActivityCd;

		public ActivityChatListBalloon( GuildBattleActivityList activity )
		{
			m_ShoutFlag = false;
			m_UsrUserId = activity.m_lUsrUserId;
			m_TrnGuildChatId = activity.m_lTrnGuildId;
			m_strMessage = string.Empty ;
			m_eActivityCd = activity.m_eActivityCd;
			// Only these three codes get text; any other code leaves the message as the empty
			// string set just above.
			switch ( m_eActivityCd )
			{
			case GuildBattleConst.eActivityCd.NormalAtk:
				m_strMessage = TextGetter.Get( "Guild_Battle_Balloon_Activity_Atk" );
				break;
				
			case GuildBattleConst.eActivityCd.Yell:
				m_strMessage = TextGetter.Get( "Guild_Battle_Balloon_Activity_Yell" );
				break;
				
			case GuildBattleConst.eActivityCd.GuildMana:
				m_strMessage = TextGetter.Get( "Guild_Battle_Balloon_Activity_GuildMana" );
				break;
			}
			
			m_strRegistDate = activity.m_strRegistDate;
		}

		public override GuildBattleConst.eActivityCd GetActivityCd(){
			return m_eActivityCd;
		}
	}

	const int 						CONST_BALLOON_DEPTH = 50;
	const int 						CONST_ARCANA_BALLOON_DEPTH = 70;
	/// <summary>
	/// Added to every depth set in this class during a single battle, so the whole balloon and icon
	/// set shifts by the same amount.
	/// </summary>
	const int 						CONST_SINGLE_BATTLE_DEPTH = 100000;
	/// <summary>
	/// Used both as the ±x offset and the y offset of an arcana support icon relative to its map
	/// chip.
	/// </summary>
	const int 						CONST_ARCANA_UNIT_ICON_SETPOS = 30;

	[SerializeField] GuildBattleBalloon m_prefabBalloon;
	[SerializeField] GuildBattleBallonUnitIcon m_prefabBalloonUnitIcon;
	[SerializeField] GuildBattleBalloonArcana m_prefabBalloonArcana;
	[SerializeField] GuildBattleBallonSuportUnitIcon m_prefabBalloonSuportUnitIcon;

	/// <summary>
	/// Arcana balloons are not keyed by user; any entry whose IsUseEnabled returns true is reused
	/// for the next arcana activity.
	/// </summary>
	private List< GuildBattleBalloonArcana > m_lBalloonArcana = new List< GuildBattleBalloonArcana >();						// アルカナ
	/// <summary>
	/// One entry per user id, created on first need and removed only by AllDestroy.
	/// </summary>
	private Dictionary< long , GuildBattleBallonSuportUnitIcon > m_dicArcanaUnitIcon = new Dictionary< long , GuildBattleBallonSuportUnitIcon >();	// アルカナ使用ユニットアイコン
	private Dictionary< long , GuildBattleBallonUnitIcon > m_dicUnitIcon = new Dictionary< long , GuildBattleBallonUnitIcon >();
	/// <summary>
	/// One balloon per user id; a new chat from the same user replays that same balloon instead of
	/// creating another.
	/// </summary>
	private Dictionary< long , GuildBattleBalloon > m_dicPoolObject = new Dictionary< long , GuildBattleBalloon >();			// 吹き出し

	/// <summary>
	/// Set on each balloon PlayStart so UpdateBalloon recomputes depths once on the next frame and
	/// then clears it.
	/// </summary>
	private bool m_isUpdate = false;
	/// <summary>
	/// Bit n set means upper support slot n is taken; the search in SetupSupportBalloonIcon
	/// examines slots 0 to 23, eight per row.
	/// </summary>
	private uint m_uUseSupportAreaBit = 0;		// サポートユニットの使用中IDの記録

	private Dictionary< int , int > m_dicCheckRightBalloon = new Dictionary< int , int >();		// 右
	private Dictionary< int , int > m_dicCheckLeftBalloon = new Dictionary< int , int >();		// 左

	/* 一般ユニットアイコン */
	private Dictionary< int , GuildBattleBallonUnitIcon > m_enabled_indexs_Left = new Dictionary< int , GuildBattleBallonUnitIcon >();		// 左
	/// <summary>
	/// Maps a row index (0 to 5) to the icon occupying that off-screen row slot; the left
	/// dictionary does the same for the left edge.
	/// </summary>
	private Dictionary< int , GuildBattleBallonUnitIcon > m_enabled_indexs_Right = new Dictionary< int , GuildBattleBallonUnitIcon >();		// 右

	/// <summary>
	/// Indexed by the integer value of eActivityCd, so the array order must match the enum order;
	/// codes at or past the array length are skipped.
	/// </summary>
	private System.Action< GuildBattleActivityList >[] m_ActivityFuncs;

	/// <summary>
	/// Zero means no batch seen yet, which makes the next non-empty batch a baseline only.
	/// </summary>
	private long 					m_lLastChatId;				// 最後にゲットしたチャットID
	/// <summary>
	/// Despite the name, it holds the m_lTimeStamp of the newest activity, not an id.
	/// </summary>
	private long 					m_lLastActivityId;			// 最後にゲットしたアクティビティID

	/// <summary>
	/// ギルドバトル中にどんな処理が行われたか振り分ける
	/// </summary>
	void Awake()
	{
		// Only normal attack, arcana, yell and guild mana lead to a balloon; every other slot,
		// including the job skill, storm and admin handlers, has an empty body.
		m_ActivityFuncs = new System.Action< GuildBattleActivityList >[]{
			this.PlayActivityNone ,														// デフォルト 何もしない
			this.PlayActivityNormalAtk ,												// 通常攻撃/Lv不足
			this.PlayActivityArcana ,													// アルカナ
			this.PlayActivityJobSkill ,													// ジョブスキル
			this.PlayActivityYell ,														// 野次
			this.PlayActivityStormed ,													// 嵐発動
			this.PlayActivityGuildMana ,												// ギルドマナ
			this.PlayActivityNone ,														// コメント投稿
			this.PlayActivityNone ,														// 援軍設定
			this.PlayActivityNone ,														// 援軍解除
			this.PlayActivityAdminMessage ,												// 運営チャット
																						// 自分専用
			this.PlayActivityNone ,														// 配置移動
			this.PlayActivityNone ,														// 離脱
			this.PlayActivityNone ,														// 侵略対象選択
			this.PlayActivityNone ,														// カードDR抽選＋配置
			this.PlayActivityNone ,														// スーパー配置
			this.PlayActivityNone ,														// 敗北確認・無限ダンジョン2回目以降分岐前確認
			this.PlayActivityNone ,														// 早期離脱
			this.PlayActivityNone ,														// 援軍設定成功
			this.PlayActivityNone ,														// 復活開始
			this.PlayActivityNone ,														// 復活後の復活ミッション実行
			this.PlayActivityNone ,														// 襲撃ミッション成功
			this.PlayActivityNone ,														// コメント投稿成功
			this.PlayActivityNone ,
		};
	}
	void Update()
	{
		UpdateBalloon();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		// Zeroing both markers makes the next non-empty batches baselines again, so nothing queued
		// before Init is replayed.
		m_lLastChatId = 0;
		m_lLastActivityId = 0;
		// The support grid is fully freed because AllDestroy below destroys every icon that held a
		// slot.
		m_uUseSupportAreaBit = 0;
		m_isUpdate = false;
		AllDestroy();
		m_enabled_indexs_Left.Clear();
		m_enabled_indexs_Right.Clear();
	}

	/// <summary>
	/// サーバーから新しいチャットリストを受け取ってバルーンで再生
	/// </summary>
	/// <param name="list">List.</param>
	public void OnReciveChatList(List< GuildActivityChatList > list)
	{
		// An empty list leaves the last-seen id unchanged.
		if(list.Count == 0){ return; }
		// 初回は再生しない
		if(m_lLastChatId == 0)
		{
			// The first list only records the newest chat ID as a starting point and is not played
			// back.
			m_lLastChatId = list[ list.Count-1 ].m_TrnGuildChatId;
			return;
		}
		for(int i=0;i<list.Count;i++)
		{
			GuildActivityChatList chat = list[i];
			// Needed for both the battle-state check's branches below, which decide whether the
			// unit's icon is drawn.
			GuildBattleUnitInfo info = GuildBattleManager.Instance.GetUnitInfo(chat.m_UsrUserId);
			// While the battle code is 11 no chat is played, yet m_lLastChatId still advances
			// below, so those chats are never played later.
			if(GuildBattleManager.Instance.GetBattleCd() != 11/*バトル終了中*/
			)
			{
				// 制圧ユニットで配置されていて通常、またはスーパー援軍じゃなかったら表示
				if( info.m_BattleUnit.IsCorps() &&
				   ! GuildBattleManager.Instance.IsMapchipView(info) &&
				    !info.m_BattleUnit.IsSupport() )
				{
					//重複描画されてしまうのということで、表示させない
					this.PlayChatList( chat , info , false );
				}
				else
				{
					this.PlayChatList( chat , info );
				}
			}
		}
		// The last entry is taken as the newest, so the list is expected in ascending order.
		m_lLastChatId = list[ list.Count-1 ].m_TrnGuildChatId;
	}
	
	/// <summary>
	/// サーバーから新しいアクティビティを受け取って再生
	/// </summary>
	/// <param name="list">List.</param>
	public void OnReciveActivityList(List< GuildBattleActivityList > list)
	{
		if(list.Count == 0){ return; }
		// 初回は再生しない
		if(m_lLastActivityId == 0)
		{
			m_lLastActivityId = list[ list.Count-1 ].m_lTimeStamp;
			return;
		}
		
		// Activities from the local user are dropped below, as are, in single battle, those from
		// any of the user's own units.
		long myUsrId = GuildBattleManager.Instance.GetMyUnitData().m_nUsrUserId;
		for(int i=0;i<list.Count;i++)
		{
			GuildBattleActivityList activity = list[i];
			
			// 単独戦の際、自ユニットが対象のアクティビティは表示しない
			if (GuildBattleManager.Instance.IsSingleBattle())
			{
				List<long> imList = GuildBattleManager.Instance.GetSingleBattleMyUnitList();
				// A null list disables the single-battle filter rather than dropping everything.
				if ( imList != null )
				{
					if ( imList.Contains(activity.m_lUsrUserId) )
					{
						continue;
					}
				}
			}
			
			// 自分のユーザー user_idを省く
			if( myUsrId == activity.m_lUsrUserId ||
			    this.m_ActivityFuncs.Length <= (int)activity.m_eActivityCd )
			{
				continue;
			}
			
			// Dispatch by code, e.g. code 2 runs PlayActivityArcana and code 4 runs
			// PlayActivityYell.
			this.m_ActivityFuncs[ (int)activity.m_eActivityCd ](activity );
		}
		m_lLastActivityId = list[ list.Count-1 ].m_lTimeStamp;
	}
	
	/// なにもしない関数
	private void PlayActivityNone(GuildBattleActivityList activity)
	{}
	
	/// <summary>
	/// 通常攻撃活動
	/// </summary>
	/// <param name="activity">Activity.</param>
	private void PlayActivityNormalAtk(GuildBattleActivityList activity)
	{
		// Wraps the activity so its fixed balloon text plays on the acting unit like a chat line.
		this.PlayChatList(new ActivityChatListBalloon(activity) ,GuildBattleManager.Instance.GetUnitInfo(activity.m_lUsrUserId) );
	}
	
	// ジョブスキル活動
	private void PlayActivityJobSkill(GuildBattleActivityList activity)
	{}
	
	// 野次活動
	private void PlayActivityYell(GuildBattleActivityList activity)
	{
		// Yell balloons are shown only when the activity's guild id matches the local guild.
		if(activity.m_lTrnGuildId != GuildBattleManager.Instance.GetMyGuildId() )
		{
			// 別ギルドから来た野次活動はなにもしない
			return ;
		}
		this.PlayChatList(new ActivityChatListBalloon(activity) ,GuildBattleManager.Instance.GetUnitInfo(activity.m_lUsrUserId) );
	}
	
	// 嵐発動活動
	private void PlayActivityStormed(GuildBattleActivityList activity)
	{}
	
	// ギルドマナ活動
	private void PlayActivityGuildMana(GuildBattleActivityList activity)
	{
		if(activity.m_lTrnGuildId != GuildBattleManager.Instance.GetMyGuildId() )
		{
			// 別ギルドから来たギルドマナ活動はなにもしない
			return ;
		}
		// Same as yells: shown only for activities from the local guild.
		this.PlayChatList(new ActivityChatListBalloon(activity) ,GuildBattleManager.Instance.GetUnitInfo(activity.m_lUsrUserId) );
	}

	private void PlayActivityAdminMessage(GuildBattleActivityList activity)
	{
	}
	
	/// <summary>
	/// アルカナ
	/// </summary>
	/// <param name="activity">Activity.</param>
	private void PlayActivityArcana(GuildBattleActivityList activity)
	{
		// Searches the pool first; a new arcana balloon is instantiated only when no pooled one is
		// free.
		GuildBattleBalloonArcana balloon = null;
		
		// インスタンスから空きデータを探します
		for(int i=0;i<this.m_lBalloonArcana.Count;i++)
		{
			if( this.m_lBalloonArcana[i].IsUseEnabled() )
			{
				balloon = this.m_lBalloonArcana[i];
				break;
			}
		}
		
		// なかったので作る
		if(balloon==null)
		{
			balloon =  UnityEngine.Object.Instantiate(m_prefabBalloonArcana) as GuildBattleBalloonArcana;
			balloon.transform.AttachParent(this.gameObject);
			balloon.Init( OnCallbackArcanaAnimTrigger );
			// Depth is set once at creation, so the single-battle offset reflects the state at the
			// moment the balloon was first built.
			balloon.SetDepth( CONST_ARCANA_BALLOON_DEPTH + (GuildBattleManager.Instance.IsSingleBattle() ? CONST_SINGLE_BATTLE_DEPTH : 0) );
			this.m_lBalloonArcana.Add(balloon);
		}
		
		GuildBattleUnitInfo info = GuildBattleManager.Instance.GetUnitInfo(activity.m_lUsrUserId);
		
		// The master table is looked up with the arcana id converted to a string.
		MasterArcana.Data arcanaData = MasterArcana.Get( activity.m_nMstArcanaId.ToString() );
		
		//単独戦でスキル効果CDが 4.アルカナ(対象ユニット選択)の時、バルーンを表示しない
		if (GuildBattleManager.Instance.IsSingleBattle() &&
			activity.m_nActivityEffectCd == 4 )
		{
			// This return comes after the pool search and creation, so a newly built balloon may
			// still have been added to the pool without playing.
			return;
		}
		
		// アルカナ再生
		balloon.Play(arcanaData , activity.m_nThipNo , activity.m_lUsrUserId, GetTargetArcanaUnitIcon(info ));
	}
	
	/// <summary>
	/// フレーム処理
	/// </summary>
	void UpdateBalloon()
	{
		// Runs only after a PlayStart set the flag, and only when at least one chat balloon
		// exists.
		if( !m_isUpdate || m_dicPoolObject.Count <= 0 ){ return ; }
		m_isUpdate = false;
		
		// Works on a snapshot of the pool values, comparing every playing balloon with every
		// other.
		GuildBattleBalloon[] balloons = m_dicPoolObject.Values.ToArray();
		for(int i=0;i<balloons.Length;i++)
		{
			int idx = 0;
			GuildBattleBalloon a_balloon = balloons[i];
			// 吹き出しが出ないものは計算しない
			if( ! a_balloon.IsPlaying() ){ continue; }
			
			for(int y=0;y<balloons.Length;y++)
			{
				GuildBattleBalloon b_balloon = balloons[y];
				// 自分か未起動は知らん
				if(i == y || !b_balloon.IsPlaying() ){ continue; }
				
				// 自分よりはやく起動している奴ならindex足す
				if(b_balloon.GetStartTime() < a_balloon.GetStartTime() && a_balloon.IsAttachRegularIcon() == b_balloon.IsAttachRegularIcon() )
				{
					// Counts playing balloons that started earlier and share the same regular-icon
					// attachment; e.g. three such balloons started at t=1, 2, 3 get idx 0, 1, 2.
					idx++;
				}
			}
			// Continuing the example, depths become 50, 51, 52, so later-started balloons get
			// higher depth; equal start times give equal depth.
			a_balloon.SetDepth( idx + CONST_BALLOON_DEPTH + (GuildBattleManager.Instance.IsSingleBattle() ? CONST_SINGLE_BATTLE_DEPTH : 0) );
		}
	}
	
	/// <summary>
	/// バルーンで再生
	/// </summary>
	/// <param name="chat">Chat.</param>
	/// <param name="info">Info.</param>
	/// <param name="isDisp">重複描画を省くための修正触りました</param>
	private void PlayChatList(GuildActivityChatList chat , GuildBattleUnitInfo info, bool isDisp = true )
	{
		// 吹き出しを作る
		GuildBattleBalloon balloon = null;
		// Create on first chat from this user; afterwards the existing balloon is fetched and
		// replayed.
		if( ! this.m_dicPoolObject.ContainsKey( info.m_nUsrUserId ) )
		{
			balloon =  UnityEngine.Object.Instantiate(this.m_prefabBalloon) as GuildBattleBalloon;
			balloon.transform.AttachParent(this.gameObject);
			balloon.Init( info.m_nUsrUserId , OnCallbackAnimTrigger );
			
			this.m_dicPoolObject.Add(info.m_nUsrUserId , balloon) ;
		}
		
		// 持って来て再生
		balloon = this.m_dicPoolObject[ info.m_nUsrUserId ];
		// isDisp false comes from OnReciveChatList for corps, non-support units outside the map
		// view, and makes GetTargetUnitIcon return the standalone icon instead of the map chip.
		balloon.Play(new GuildBattleBalloon.stInitData( chat ,
		                                               GetTargetUnitIcon( info, isDisp ),
		                                               isDisp ,
		                                               info.IsRegular() ,
		                                               info.m_Chip.GetMapChipId() ,
		                                               GuildBattleManager.Instance.GetMapchipViewCd(info.m_nThipNo) ) );
	}
	
	/// <summary>
	/// 吹き出しのターゲットアイコンを作成して取得する
	/// </summary>
	/// <returns></returns>
	/// <param name="info">Info.</param>
	/// <param name="isDisp">重複描画を省くための修正触りました</param>
	private GuildBattleChip GetTargetUnitIcon(GuildBattleUnitInfo info, bool isDisp )
	{
		// 作る
		if( ! m_dicUnitIcon.ContainsKey(info.m_nUsrUserId) )
		{
			// The standalone icon is always created here, which OnCallbackAnimTrigger relies on
			// when it indexes m_dicUnitIcon on PlayStart.
			GuildBattleBallonUnitIcon icon =  UnityEngine.Object.Instantiate(m_prefabBalloonUnitIcon) as GuildBattleBallonUnitIcon;
			icon.transform.AttachParent(this.gameObject);
			icon.Init(info);
			// Depth 48 puts it below arcana support icons (49) and chat balloons (50 and up).
			icon.SetDepth( 48 + (GuildBattleManager.Instance.IsSingleBattle() ? CONST_SINGLE_BATTLE_DEPTH : 0) );
			
			m_dicUnitIcon.Add(info.m_nUsrUserId , icon);
		}
		
		//コメントしたユニットが配置マス目で戦っているなら、配置マス目のチップを返す
		//コメントしたユニットが援軍又は侵略で、配置マス目に参加していない。 又は
		//コメントユニットの投稿者が同じ人で攻撃中ユニットの情報を渡す
		if( info.IsRegular() ) {
			// A regular unit points at its own map chip unless isDisp is false, in which case the
			// standalone icon is used.
			return isDisp ? info.m_Chip : m_dicUnitIcon[info.m_nUsrUserId];
		}
		else if( info.IsReinforcement() || info.IsInterference())
		{
			// Reinforcement and interference units point at the arcana support icon, which is
			// created here if needed.
			return GetTargetArcanaUnitIcon(info);
		}

		// Any other unit points at the standalone icon.
		return m_dicUnitIcon[info.m_nUsrUserId];
	}

	/// <summary>
	/// アルカナ用のターゲットアイコンを作成して取得する
	/// </summary>
	/// <returns></returns>
	/// <param name="info">Info.</param>
	private GuildBattleChip GetTargetArcanaUnitIcon( GuildBattleUnitInfo info )
	{
		// 作る
		if( ! m_dicArcanaUnitIcon.ContainsKey( info.m_nUsrUserId ) )
		{
			GuildBattleBallonSuportUnitIcon icon =  UnityEngine.Object.Instantiate(m_prefabBalloonSuportUnitIcon) as GuildBattleBallonSuportUnitIcon;
			icon.transform.AttachParent(this.gameObject);
			icon.Init( info );
			icon.SetDepth( 49 + (GuildBattleManager.Instance.IsSingleBattle() ? CONST_SINGLE_BATTLE_DEPTH : 0) );

			m_dicArcanaUnitIcon.Add( info.m_nUsrUserId, icon );
		}
		
		// The support icon is created even for regular units, which still point at their map chip.
		if( info.IsRegular() )
		{
			return info.m_Chip;
		}
		else
		{
			return m_dicArcanaUnitIcon[ info.m_nUsrUserId ];
		}
	}
	
	private string GetUnitName(long usr_user_id)
	{
		GuildBattleUnitInfo info = GuildBattleManager.Instance.GetUnitInfo(usr_user_id);
		
		return info.m_strUserName;
	}

	// 吹き出しのアイコンがマップチップに表示されているか
	private bool IsOnMapChip( GuildBattleUnitInfo info )
	{
		// True for units placed on the grid: regular, reinforcement or interference.
		return (info.IsRegular() || info.IsReinforcement() || info.IsInterference());
	}

	/// <summary>
	/// アニメーションのイベントハンドラ
	/// </summary>
	/// <param name="trigger">Trigger.</param>
	private void OnCallbackAnimTrigger(GuildBattleBalloon.eAnimTrigger trigger , GuildBattleBalloon balloon)
	{
		// Named constant for passing true to the name display calls; !ICON_DISPLAY is used for
		// false.
		const bool ICON_DISPLAY = true;
		long usr_user_id =  balloon.GetUsrUserId();
		GuildBattleUnitInfo info = GuildBattleManager.Instance.GetUnitInfo(usr_user_id);
		bool is_attach_regular = this.IsAttachRegularIcon(info);
		// Marks corps units that are support, or are on the map but outside the map view; this
		// decides whether the standalone icon is shown.
		bool is_support = info.m_BattleUnit.IsCorps() && (info.IsSupport() || (!GuildBattleManager.Instance.IsMapchipView(info) && this.IsOnMapChip(info)));
		bool is_view = GuildBattleManager.Instance.IsMapchipView(info);
		// A unit treated as support never attaches the balloon to its regular map chip.
		is_attach_regular = is_attach_regular && !(is_support == ICON_DISPLAY);
		
		switch(trigger)
		{
			// 再生開始
		case GuildBattleBalloon.eAnimTrigger.PlayStart:
			// Requests a depth re-sort for the next frame now that this balloon is playing.
			m_isUpdate = true;
			// Indexed without a check; the entry exists because GetTargetUnitIcon always creates
			// it before the balloon plays.
			GuildBattleBallonUnitIcon icon = m_dicUnitIcon[usr_user_id];
			
			// アイコ設定
			if(is_attach_regular)
			{
				balloon.SetTargetUnitIcon( info.m_Chip);
				if( m_dicArcanaUnitIcon.ContainsKey( usr_user_id ) )
				{
					SetupArcanaSuportBalloonIcon( false, info, m_dicArcanaUnitIcon[usr_user_id] );
				}
			}
			else{
				if(info.IsReinforcement() || info.IsInterference())
				{
					if(! is_support)
					{
						// Reinforcement or interference units outside support show the balloon on
						// the arcana support icon, which is activated next to their map chip.
						balloon.SetTargetUnitIcon( m_dicArcanaUnitIcon[ usr_user_id ] );
						SetupArcanaSuportBalloonIcon( true, info, m_dicArcanaUnitIcon[usr_user_id] );
					}
					else
					{
						balloon.SetTargetUnitIcon( icon );
						if( m_dicArcanaUnitIcon.ContainsKey( usr_user_id ) && ! info.IsDeath() )
						{
							SetupArcanaSuportBalloonIcon( false, info, m_dicArcanaUnitIcon[usr_user_id] );
						}
					}
				}
				else
				{
					balloon.SetTargetUnitIcon( icon );
					
					if( m_dicArcanaUnitIcon.ContainsKey( usr_user_id ) && ! info.IsDeath())
					{
						SetupArcanaSuportBalloonIcon( false, info, m_dicArcanaUnitIcon[usr_user_id] );
					}
				}
			}
			
			// Shows the user name on whichever icon the balloon was just attached to.
			balloon.GetTargetUnitIcon().DisPlayName( ICON_DISPLAY , this.GetUnitName(balloon.GetUsrUserId()) );
			
			// is_force_support picks the upper random grid over the left or right rows;
			// is_support, passed as is_active, decides whether the icon shows at all.
			bool is_force_support = info.IsSupport();
			if( ! is_force_support )
			{
				// インターバル中かサポートユニットだったならサポートとして置く
				if( (GuildBattleManager.Instance.IsIntervalStatus() || info.IsDeath()) ){ 
					// 配置状態でもレイドボスに対する攻撃（死亡ステータス）はサポート枠を表示する
					if(info.IsDeath()){
						// A dead unit gets both flags, so its icon is shown in the support grid
						// even when placed.
						is_support = true;
					}

					is_force_support = true;
				}
			}
			
			// Places or hides the standalone icon and records its slot.
			SetupSupportBalloonIcon(is_support, icon, is_view, info.m_Chip , is_force_support , info );
			break;
			// 再生し終わり
		case GuildBattleBalloon.eAnimTrigger.PlayEnd:
			
			// アイコから名前を消す
			balloon.GetTargetUnitIcon().DisPlayName( !ICON_DISPLAY , null);
			
			// Balloons on a regular map chip need no cleanup; others hide the support icon and
			// free the standalone icon's slot.
			if(! balloon.IsAttachRegularIcon() )
			{
				if( m_dicArcanaUnitIcon.ContainsKey( usr_user_id ) )
				{
					SetupArcanaSuportBalloonIcon( false, info, m_dicArcanaUnitIcon[usr_user_id] );
				}
				// アイコから消す
				is_force_support = info.IsSupport();
				GuildBattleUnitInfo setInfo = info;
				// is_disp is irrelevant when deactivating, since only slot release and reset run.
				this.SetupSupportBalloonIcon(false, m_dicUnitIcon[usr_user_id] , true , null, is_force_support, setInfo);
			}
			break;
		}
	}

	/// <summary>
	/// アルカナ用アニメーションのイベントハンドラ
	/// </summary>
	/// <param name="trigger">Trigger.</param>
	private void OnCallbackArcanaAnimTrigger( GuildBattleBalloonArcana.eState trigger , GuildBattleBalloonArcana balloon )
	{
		long usr_user_id =  balloon.GetUsrUserId();
		GuildBattleUnitInfo info = GuildBattleManager.Instance.GetUnitInfo( balloon.GetUsrUserId() );
		// True only on PlayIn for units that are neither reinforcement nor interference; on Wait
		// or PlayOut it is always false, so the support icon is hidden for every unit.
		bool is_dummy_arcana = ( trigger == GuildBattleBalloonArcana.eState.PlayIn && ! info.IsReinforcement() && ! info.IsInterference() );

		switch( trigger )
		{
			// 再生開始
		case GuildBattleBalloonArcana.eState.PlayIn:
			if( ! GuildBattleManager.Instance.IsIntervalStatus() )
			{
				// The name is shown on the attacking chip except during the interval status.
				balloon.GetAttackChip().DisPlayName( true , this.GetUnitName(balloon.GetUsrUserId()) );
			}

			if( is_dummy_arcana )
			{
				return;
			}

			// Shown and moved next to the unit's map chip before the balloon is positioned from
			// it.
			GuildBattleBallonSuportUnitIcon icon = m_dicArcanaUnitIcon[ usr_user_id ];
			SetupArcanaSuportBalloonIcon( true, info, icon );

			// The icon's x was just set to ±30 relative to its chip, so the balloon shifts by that
			// much in x and by half the icon size in y.
			float x = balloon.transform.GetPosX() + icon.transform.GetPosX();
			float y = balloon.transform.GetPosY() + (icon.GetIconSize()/2);
			balloon.transform.SetPos( x,y,0 );

			break;
			
			// 再生し終わり
		case GuildBattleBalloonArcana.eState.Wait:
		// Wait and PlayOut share the cleanup: the name is removed and the support icon is hidden.
		case GuildBattleBalloonArcana.eState.PlayOut:

			balloon.GetAttackChip().DisPlayName( false , null);
			
			if( is_dummy_arcana )
			{
				return;
			}

			// アイコから消す
			SetupArcanaSuportBalloonIcon( false, info, m_dicArcanaUnitIcon[ usr_user_id ] );

			break;
		}
	}
	
	/// <summary>
	/// 配置中アイコンの吹き出し表示をするか
	/// </summary>
	/// <returns><c>true</c>, if attach regular icon was ised, <c>false</c> otherwise.</returns>
	private bool IsAttachRegularIcon( GuildBattleUnitInfo info )
	{
		// Attachment to the map chip is possible only in battle, start-prior, game end, or
		// interval when the unit's interval flag is set.
		if( GuildBattleManager.Instance.IsBattleStatus() || GuildBattleManager.Instance.IsStartPriorStatus()
		   || (GuildBattleManager.Instance.IsIntervalStatus() && info.IsInterValSet()) ||  GuildBattleManager.Instance.IsGameEnd() )
		{
			// Even then only regular units attach; e.g. a reinforcement unit in battle returns
			// false.
			return info.IsRegular();
		}
		return false;
	}
	
	/// <summary>
	/// 吹き出しアイコンのセットアップ
	/// </summary>
	/// <param name="is_active">If set to <c>true</c> is active.</param>
	/// <param name="icon">Icon.</param>
	private void SetupSupportBalloonIcon(bool is_active ,GuildBattleBallonUnitIcon icon , bool is_disp=true , GuildBattleChip chip = null , bool is_support = false , GuildBattleUnitInfo info = null)
	{
		// Support grid geometry: 52 units between columns, 8 cells per row, 50 units between rows.
		const int CONST_BALLOON_INTERVAL = 52 ;
		const int CONST_SUPPORT_COLUMN_CELLS = 8;
		const int CONST_SUPPORT_ROW_GAP = 50;
		
		// An area index of -1 means the icon holds no slot.
		int area_idx = icon.GetAreaIdx();
		int new_idx = area_idx;
		GuildBattleBallonUnitIcon.eICON_TYPE setIconType = GuildBattleBallonUnitIcon.eICON_TYPE.None;

		if( ! is_active )
		{
			// Deactivation frees whatever slot the icon held according to its current type, then
			// resets the type to None.
			new_idx = -1;
			if( area_idx >= 0 )
			{
				switch( icon.m_iconTypeCd )
				{
				case GuildBattleBallonUnitIcon.eICON_TYPE.Support:
					// For example area index 10 clears bit 1 << 10 in the support mask.
					Util.ResetBit(ref m_uUseSupportAreaBit , (uint)( 1 << area_idx ) );
					break;
				case GuildBattleBallonUnitIcon.eICON_TYPE.Right:
					if( m_enabled_indexs_Right.ContainsValue( icon ) )
					{
						// Removed by key area_idx, and only when this icon is stored somewhere in
						// that dictionary.
						m_enabled_indexs_Right.Remove(area_idx);
					}
					break;
				case GuildBattleBallonUnitIcon.eICON_TYPE.Left:
					if( m_enabled_indexs_Left.ContainsValue( icon ) )
					{
						m_enabled_indexs_Left.Remove(area_idx);
					}
					break;
				default:
					break;
				}

				icon.m_iconTypeCd = setIconType;
			}
		}
		
		// 上枠ならランダムな位置に配置
		else if( is_active && is_support )
		{
			setIconType = GuildBattleBallonUnitIcon.eICON_TYPE.Support;
			List< int > list = new List<int>();
			int bit_idx = 0;
			// Collects free bits one row of eight at a time, stopping at the first row with a free
			// slot; if slots 0 to 23 are all taken, bit_idx reaches 24 and the method returns
			// without showing the icon.
			while( true )
			{
				for(int j=0;j<CONST_SUPPORT_COLUMN_CELLS;j++)
				{
					uint bit_no = (uint)( 1 << bit_idx );
					if(! Util.IsBit(m_uUseSupportAreaBit , bit_no ) )
					{
						list.Add(bit_idx);
					}
					bit_idx++;
				}
				if(list.Count > 0){ break; }
				if(bit_idx >= 20)
				{
					// もう置けない
					return ;
				}
			}
			// Random.Range with ints excludes the upper bound, so any collected free slot can be
			// picked.
			new_idx = list[ UnityEngine.Random.Range( 0 , list.Count ) ];
			Util.SetBit( ref m_uUseSupportAreaBit , (uint)( 1 << new_idx ) );

		}
		// 一般ユニットが援軍、または侵略中ユニットなら左右にいれる
		else if( is_active && area_idx == -1 && !is_disp )
		{
			// 位置は取得後に使う
			new_idx = -1;

			// This branch runs only for an icon without a slot outside the map view; an icon
			// already holding a slot keeps it.
			Dictionary< int , GuildBattleBallonUnitIcon > dic;
			// マップチップ外にいるか
			if( GuildBattleManager.Instance.IsMapchipViewRightUnVisible(info.m_nThipNo) )
			{
				// 右
				dic = m_enabled_indexs_Right;
				setIconType = GuildBattleBallonUnitIcon.eICON_TYPE.Right;
			}
			else
			{
				// 左
				dic = m_enabled_indexs_Left;
				setIconType = GuildBattleBallonUnitIcon.eICON_TYPE.Left;
			}
			
			// Probing starts at the row of the unit's map chip and moves down, wrapping from 5 to
			// 0, for at most five attempts.
			int row_idx = GuildBattleManager.Instance.ConvertThipNoToRowIdx(info.m_nThipNo);
			for(int i=0;i<5;i++)
			{
				if( ! dic.ContainsKey( row_idx ) )
				{
					// E.g. starting at row 4 with rows 4 and 5 taken, the icon ends up in row 0.
					dic.Add( row_idx , icon );
					new_idx = row_idx;
					break;
				}
				
				row_idx ++;
				if(row_idx > 5){ row_idx = 0; }
			}
			
			// 横に置けんかった...
			if(new_idx == -1){ return ; }
		}
		
		// Shown or hidden before the position is computed; early returns above leave its
		// visibility unchanged.
		icon.gameObject.SetActive(is_active);

		//アイコンタイプ(ResetBit等)の判定の精査処理
		if( icon.m_iconTypeCd != setIconType )
		{
			// When the icon changes type, e.g. from a right row to the support grid, the slot of
			// the old type is released first.
			switch( icon.m_iconTypeCd )
			{
			case GuildBattleBallonUnitIcon.eICON_TYPE.Support:
				Util.ResetBit(ref m_uUseSupportAreaBit , (uint)( 1 << area_idx ) );
				break;
			case GuildBattleBallonUnitIcon.eICON_TYPE.Right:
				if( m_enabled_indexs_Right.ContainsValue( icon ) )
				{
					m_enabled_indexs_Right.Remove(area_idx);
				}
				break;
			case GuildBattleBallonUnitIcon.eICON_TYPE.Left:
				if( m_enabled_indexs_Left.ContainsValue( icon ) )
				{
					m_enabled_indexs_Left.Remove(area_idx);
				}
				break;
			default:
				break;
			}
			
			icon.m_iconTypeCd = setIconType;
		}

		// Only a newly assigned slot moves the icon; an icon keeping its slot stays where it is.
		if( area_idx != new_idx && is_active)
		{
			// Falls back to the chip's user when no unit info was passed.
			info = ( info == null) ? GuildBattleManager.Instance.GetUnitInfo(chip.GetUsrUserId()) : info;
			//援軍or侵略or支援の場合はそのままの位置、コメントしたユニットが配置中の場合はマップチップ行から取る
			int cell_idx = ( info == null || is_support ) ? new_idx % CONST_SUPPORT_COLUMN_CELLS :
			GuildBattleManager.Instance.ConvertThipNoToColumnIdx(info.m_nThipNo) ;
			// Support example: new_idx 10 gives cell 2 and row 1, so x = 2*52-265 = -161 and y =
			// -600+50 = -550.
			int row = ( info == null || is_support ) ? new_idx / CONST_SUPPORT_COLUMN_CELLS : new_idx;
			
			// 上枠
			// 下枠
			int up_offset = 0;
			int bottom_offset = 0;
			if(is_support)
			{
				up_offset = cell_idx * CONST_BALLOON_INTERVAL - 265;
				bottom_offset = -600 + row * CONST_SUPPORT_ROW_GAP;
			}
			else
			{
				// Row placement needs a chip for its support size; without one the method ends
				// before the slot index is stored.
				if(chip == null){ return ; }

				if( GuildBattleManager.Instance.IsMapchipViewRightUnVisible(info.m_nThipNo) )
				{
					// 表示領域外の右に置く
					up_offset = Configuration.DisplayToGame( (float)Screen.width ) / 2 - chip.GetSupportSize();
					// Right edge: x is half the screen width in game units minus the support size;
					// y = -600 + (5-row)*80 plus that size, so row 5 sits lowest.
					bottom_offset = -600 + (5-row) * 80 + chip.GetSupportSize();
				}
				else if( GuildBattleManager.Instance.IsMapchipViewLeftUnVisible(info.m_nThipNo) )
				{
					// 表示領域外の左に置く
					up_offset = -( Configuration.DisplayToGame( (float)Screen.width ) / 2 ) +  chip.GetSupportSize();
					// Left edge mirrors the right; if neither edge test holds, both offsets stay
					// 0.
					bottom_offset = -600 + (5-row) * 80 + chip.GetSupportSize();
				}
			}
			icon.transform.SetPos(up_offset , bottom_offset , 0f);
		}

		else if(! is_active)
		{
			// A hidden icon is returned to the origin.
			icon.transform.SetPos(Vector3.zero);
		}
		// Stores -1 for a deactivated icon, marking it as holding no slot.
		icon.SetAreaIdx( new_idx );
	}
	
	/// <summary>
	/// Shows or hides an arcana support icon; when shown it is reparented to the unit's map chip
	/// and offset toward the map's center.
	/// </summary>
	private void SetupArcanaSuportBalloonIcon( bool is_active, GuildBattleUnitInfo info, GuildBattleBallonSuportUnitIcon icon )
	{
		icon.gameObject.SetActive(is_active);

		if( is_active )
		{
			// 位置移動
			int cell_idx = GuildBattleManager.Instance.ConvertThipNoToColumnIdx( info.m_nThipNo );
			float x = ((float)GuildBattleManager.GetMapCellX() / 2);
			// E.g. with 8 map columns the midpoint is 4: column 5 gives x = -30 and column 4 gives
			// x = +30.
			int px = cell_idx > x ? - CONST_ARCANA_UNIT_ICON_SETPOS : CONST_ARCANA_UNIT_ICON_SETPOS;
			// Reparents the dictionary entry for the unit, which callers pass as icon as well.
			m_dicArcanaUnitIcon[info.m_nUsrUserId].SetParent( GuildBattleManager.Instance.GetMapChip( info.m_nThipNo ).transform );
			icon.transform.SetPos( px,CONST_ARCANA_UNIT_ICON_SETPOS,0 );
		}
	}

	// 全て破棄する
	private void AllDestroy()
	{
		// Names are cleared on target chips before destroying, since a target can be the unit's
		// map chip, which this method does not destroy.
		if(m_dicPoolObject.Count > 0)
		{
			foreach(GuildBattleBalloon b in m_dicPoolObject.Values)
			{
				GuildBattleChip icon = b.GetTargetUnitIcon();
				if( icon != null )
				{
					icon.DisPlayName(false, null);
				}
				
				UnityEngine.Object.Destroy(b.gameObject);
			}
			m_dicPoolObject.Clear();
		}
		
		if(m_dicUnitIcon.Count > 0)
		{
			foreach(GuildBattleBallonUnitIcon i in m_dicUnitIcon.Values)
			{
				UnityEngine.Object.Destroy(i.gameObject);
			}
			m_dicUnitIcon.Clear();
		}
		
		if( m_lBalloonArcana.Count > 0 )
		{
			for( int i=0; i<m_lBalloonArcana.Count; i++ )
			{
				GuildBattleChip icon = m_lBalloonArcana[ i ].GetAttackChip();
				if( icon != null )
				{
					icon.DisPlayName(false, null);
				}
				UnityEngine.Object.Destroy( m_lBalloonArcana[ i ].gameObject );
				// Entries are nulled and then the list is cleared, so no destroyed balloon stays
				// reachable from the pool.
				m_lBalloonArcana[ i ] = null;
			}
			m_lBalloonArcana.Clear();
		}
		
		// Support icons are parented to map chips when active, so they are destroyed here by
		// reference from the dictionary.
		if( m_dicArcanaUnitIcon.Count > 0 )
		{
			foreach( GuildBattleBallonSuportUnitIcon i in m_dicArcanaUnitIcon.Values )
			{
				UnityEngine.Object.Destroy(i.gameObject);
			}
			m_dicArcanaUnitIcon.Clear();
		}
	}
}
