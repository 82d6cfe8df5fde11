/*
 * Schedules and cancels local notifications through a native helper class, gated by a per-category
 * bitmask held in m_LocalPushFlag. Each public SetLocalPush method asks CheckPushEnable whether
 * both the Global bit and its own category bit are set. It then picks a notification ID derived
 * from eLocalPush and a delay in seconds, and passes them to SetLocalNotification. The same enum
 * values serve as mask bits and as base notification IDs, and guild battle, repeat and comeback
 * pushes add an index to their base. Awake resets the mask to all-enabled, and turning Global off
 * cancels everything already scheduled.
 */
using UnityEngine;
using System;

// ローカルプッシュ管理クラス
public class LocalPushManager : SingletonMonoBehaviour<LocalPushManager> {
	/// <summary>
	/// Each value is both a bit in m_LocalPushFlag and a base notification ID; guild battle pushes
	/// use 32 plus an index, repeat pushes 512 plus three per index, and comeback pushes 256 plus
	/// an index.
	/// </summary>
	public enum eLocalPush {
		Global				= 1 << 0,	// プッシュを全て拒否したかどうか
		ApFull				= 1 << 1,	// Apが回復しきったとき
		GardenCafeGetEnable	= 1 << 2,	// 庭カフェ取得ランプがついたとき
		GardenFactoryGetEnable	= 1 << 3,	// 庭工場取得ランプがついたとき
		GardenFarmGetEnable	= 1 << 4,	// 庭畑取得ランプがついたとき
		GuildBattleStart		= 1 << 5,	// ギルドバトルが開始したとき
		LimitQuestStart		= 1 << 6,	// 期間限定クエストが開始したとき
		GardenSupport		= 1 << 7,	// サポート募集開始されたとき
		ComeBack7Days		= 1 << 8,	// Comeback7days用ビットマスク

		//-----------
		GuildBattleStartRepeat = 		0x200,	// 毎日用に２００使っている
	}

	// 庭施設プッシュの間隔
	private const int GARDEN_PUSH_INTERBAL = 600;
	// 庭施設プッシュの発火時間
	private const int GARDEN_PUSH_DELAY = 14400;
	// サポート募集プッシュの発火時間
	private const int SUPPORT_PUSH_DELAY = 129600;

	// ローカルプッシュフラグ
	private int _GlobalPushFlag;

	/// <summary>
	/// Exposes the raw mask; assigning it replaces every bit at once, including Global, without
	/// cancelling or rescheduling anything.
	/// </summary>
	public uint LocalPushFlag { get { return m_LocalPushFlag; } set { m_LocalPushFlag = value; } }
	private uint m_LocalPushFlag;
	// 収穫ができる状態になった時間（ランプが点いた時間）
	private DateTime m_EnableGardenTime;

	//----------------------------------------------------
	// Method
	//----------------------------------------------------
	void Awake()
	{
		// The singleton flag is read before base.Awake so the code can tell whether this call is
		// the one that established the instance; only in that case is DontDestroyOnLoad applied.
		bool m_isInstance = SingletonMonoBehaviour<LocalPushManager>.isInstance;
		base.Awake();
		if (m_isInstance == false && SingletonMonoBehaviour<LocalPushManager>.isInstance == true) {
			DontDestroyOnLoad(this);
		}
		
		// 初期化
		PushInit();
	}
	
	// Use this for initialization
	void Start () {
		
	}

	// プッシュ許可を初期化
	public void PushInit() {
		// 0x3FF sets bits 0 through 9, that is Global, every category bit and the 0x200 repeat
		// bit, so every push is enabled again each time Awake runs.
		m_LocalPushFlag = 0x3FF;
	}

	// Global以外の個々のフラグを立てる
	// 特にOptionのGlobalのトグルを用いて立てる時は多分使わない場合が多い
	public void UpdateFlagOn(uint updateFlag) {
		// Only sets bits; nothing cancelled earlier is rescheduled here.
		Util.SetBit(ref m_LocalPushFlag, updateFlag);
	}
	// Global以外の個々のフラグを折る
	// 特にOptionのGlobalのトグルを用いて折る時は多分使わない場合が多い
	public void UpdateFlagOff(uint updateFlag) {
		Util.ResetBit(ref m_LocalPushFlag, updateFlag);

		// Global指定なら全てのPushをキャンセルしておく
		if (updateFlag == (uint)eLocalPush.Global) {
			// Clearing Global also drops every pending notification, since CheckPushEnable only
			// guards new schedules and cannot stop ones already queued.
			LocalPushAllDelete();
		}

	}

	// e:	通知ID
	// message:	表示したいテキスト
	// fireDelay:	何秒後に発火させるか
	private static void SetLocalNotification( int notifiId, string message, int fireDelay ) 
	{
		// 会社アセットのオブジェクトを生成するStaticメソッドを読んで、プッシュメッセージをセットする
		OokamiUtil.SetNaitiveLocalNotification(notifiId, message, fireDelay);
	}

	// 次の発火時間までの秒数を返す
	// notifiId: 通知ID
	private static int CheckNotificationDelay(int notifiId)
	{
		// Returns the seconds left until the given ID fires; GardenPushEnable skips a result of 0.
		return OokamiUtil.CheckNaitiveNotificationDelay(notifiId);
	}

	private static void DeleteLocalNotification()
	{
		// Clears all scheduled notifications at once, unlike DeleteLocalNotificationWithId, which
		// removes a single ID.
		OokamiUtil.DeleteNativeLocalNotification();
	}

	public static void DeleteLocalNotificationWithId(int notifiId)
	{
		OokamiUtil.DeleteNativeLocalNotificationWithId(notifiId);
	}

	// 指定日時にプッシュするようにセットする
	private void SetLocalNotification( int notifiId, string message, DateTime fireDate, DateTime sinceDate = default(DateTime) )
	{

		System.DateTime m_sinceDate;
		m_sinceDate = new System.DateTime();

		// An omitted sinceDate is default(DateTime), which equals DateTime.MinValue, so it is
		// replaced by the current time; the string overload relies on this by passing an unparsed
		// new DateTime().
		if (sinceDate.Equals(DateTime.MinValue)) {
			// 日時指定がなければ、現在日時にセットする
			m_sinceDate = DateTime.Now;
		}
		else {
			// 日時指定があれば、その日時からの経過秒数とする
			m_sinceDate = sinceDate;
		}

		// 現在から指定日時までの経過秒数差分を取ってローカルプッシュメッセージをセットする
		TimeSpan span = fireDate.Subtract(m_sinceDate);
		// The span's total seconds are truncated to int; for example, a fireDate 1 h 30 m 20.7 s
		// after the base gives 5420. A fireDate in the past yields a negative delay that is passed
		// on unchanged.
		SetLocalNotification(notifiId, message, (int)span.TotalSeconds);
	}

	// 指定日時にプッシュするようにセットする
	// （文字列フォーマットで引数を扱いたい場合
	private void SetLocalNotification( int notifiId, string message, string fireDateStr, string sinceDateStr = null )
	{
		System.DateTime m_sinceDate;
		m_sinceDate = new System.DateTime();
		System.DateTime m_fireDate;
		m_fireDate = new System.DateTime();

		// ParseExact requires fireDateStr to match the shared date format exactly and throws
		// FormatException otherwise.
		m_fireDate = DateTime.ParseExact(fireDateStr, OokamiConst.FORMAT_DATEPARAM, null);

		// A null or empty sinceDateStr leaves m_sinceDate at new DateTime(), which is MinValue,
		// and the DateTime overload turns that into now.
		if (sinceDateStr != null && sinceDateStr != string.Empty) {
			m_sinceDate = DateTime.ParseExact(sinceDateStr, OokamiConst.FORMAT_DATEPARAM, null);
		}

		// 書式変換して実際のメソッドを読んでる
		SetLocalNotification(notifiId, message, m_fireDate, m_sinceDate);
	}
	
	// ローカルプッシュを許可しているか
	// マスクビットの論理OR(|)で複数選択（eLocalPushの値）
	private bool CheckPushEnable(int flag)
	{
		// プッシュ全許可されてないなら基本的にダメ
		if( (m_LocalPushFlag & (uint)eLocalPush.Global) == 0 )
			return false;

		// Any overlap counts, so several ORed categories pass if at least one is enabled. For
		// example, mask 0x3FB (cafe bit cleared) fails for flag 4 but passes for flag 4|8.
		if( ((uint)m_LocalPushFlag & flag) > 0 )
			return true;
		
		return false;
	}

	// 庭施設プッシュかどうか
	private bool GardenPushEnable()
	{
		int m_delay;
		m_delay = 0;

		// Refuses a new garden push if any of the three garden IDs is already due within
		// GARDEN_PUSH_INTERBAL (600 s); a cafe push with 300 s left blocks, one with 900 s left
		// does not.
		m_delay = CheckNotificationDelay ((int)eLocalPush.GardenCafeGetEnable);
		if (m_delay != 0) {
			if(m_delay < GARDEN_PUSH_INTERBAL){
				return false;
			}
		}

		m_delay = CheckNotificationDelay ((int)eLocalPush.GardenFactoryGetEnable);
		if (m_delay != 0) {
			if(m_delay < GARDEN_PUSH_INTERBAL){
				return false;
			}
		}

		m_delay = CheckNotificationDelay ((int)eLocalPush.GardenFarmGetEnable);
		if (m_delay != 0) {
			if(m_delay < GARDEN_PUSH_INTERBAL){
				return false;
			}
		}

		return true;
	}



	// APフル回復時prush
	// 引数．回復完了するまでの秒数
	public void SetLocalPushApFull (int delay)
	{
		// delay is the number of seconds until AP is full and is scheduled as is, with no spacing
		// check.
		int m_apushNo = (int)eLocalPush.ApFull;

		// ローカルプッシュを許可してなかったら終わり
		if( !CheckPushEnable(m_apushNo) )
			return;

		string push_message;
		push_message = TextGetter.Get("LocalPush_ApFullRecover");

		SetLocalNotification (m_apushNo, push_message, delay);
	}

	// 庭施設カフェcampプッシュ
	public void SetLocalPushGardenCafe ()
	{
		// The three garden methods differ only in ID and text key; each fires GARDEN_PUSH_DELAY
		// (14400 s, four hours) after the call.
		int m_apushNo = (int)eLocalPush.GardenCafeGetEnable;
		
		// ローカルプッシュを許可してなかったら終わり
		if( !CheckPushEnable(m_apushNo) )
			return;
		
		// Runs after the permission test, so the native delay queries happen only when this
		// category is enabled.
		if( !GardenPushEnable() ) {
			return;
		}

		string push_message;
		push_message = TextGetter.Get("LocalPush_GardenCafe");

		SetLocalNotification (m_apushNo, push_message, GARDEN_PUSH_DELAY);
	}

	// 庭施設工場campプッシュ
	public void SetLocalPushGardenFactory ()
	{
		int m_apushNo = (int)eLocalPush.GardenFactoryGetEnable;
		
		// ローカルプッシュを許可してなかったら終わり
		if( !CheckPushEnable(m_apushNo) )
			return;
		
		if( !GardenPushEnable() ) {
			return;
		}

		string push_message;
		push_message = TextGetter.Get("LocalPush_GardenFactory");

		SetLocalNotification (m_apushNo, push_message, GARDEN_PUSH_DELAY);
	}

	// 庭施設畑campプッシュ
	public void SetLocalPushGardenFarm ()
	{
		int m_apushNo = (int)eLocalPush.GardenFarmGetEnable;
		
		// ローカルプッシュを許可してなかったら終わり
		if( !CheckPushEnable(m_apushNo) )
			return;
		
		if( !GardenPushEnable() ) {
			return;
		}

		string push_message;
		push_message = TextGetter.Get("LocalPush_GardenFarm");

		SetLocalNotification (m_apushNo, push_message, GARDEN_PUSH_DELAY);
	}

	// ギルドバトルが始まったよプッシュ
	public void SetLocalPushGuildBattleStart (PushList push, int num)
	{
		// num must be below 32 so the ID, 32 plus num, stays within 32..63, the range
		// LocalPushDelete clears.
		if (num >= 32) {
			return ;
		}
		int m_apushNo = (int)eLocalPush.GuildBattleStart;
		
		// ローカルプッシュを許可してなかったら終わり
		if( !CheckPushEnable(m_apushNo) )
			return;

		// Permission is tested with the plain GuildBattleStart bit and the index is added
		// afterward; num 3 gives ID 35.
		m_apushNo += num;
		SetLocalNotification (m_apushNo, push.message, push.push_time);
	}

	// ギルドバトルが始まったよプッシュ（毎日用）
	public void SetLocalPushGuildBattleStartRepeat (PushList push, int num)
	{
		// Gated by the GuildBattleStart bit rather than a bit of its own.
		int m_apushNo = (int)eLocalPush.GuildBattleStartRepeat;
		
		// GuildBattleStartを許可してなかったら終わり
		if( !CheckPushEnable((int)eLocalPush.GuildBattleStart) ) {
			return;
		}

		// Repeat用のidを計算
		m_apushNo += 3*num;
		// Each index owns three consecutive IDs from 0x200 + 3*num; num 2 schedules IDs 518, 519
		// and 520 at push_time_repeat and one and two days later.
		DateTime repeatTime = push.push_time_repeat;

		// 3日分のローカルプッシュ
		for (int i = 0; i < 3; i++) {
			SetLocalNotification (m_apushNo, push.message, repeatTime);
			m_apushNo++;
			repeatTime = repeatTime.AddDays(1);
		}
	}


	// 期間限定クエスト開始プッシュ
	public void SetLocalPushLimitQuestStart ()
	{
		int m_apushNo = (int)eLocalPush.LimitQuestStart;

		// ローカルプッシュを許可してなかったら終わり
		if( !CheckPushEnable(m_apushNo) )
			return;
	}

	// サポート募集プッシュ
	public void SetLocalPushGardenSupport ()
	{
		int m_apushNo = (int)eLocalPush.GardenSupport;

		// ローカルプッシュを許可してなかったら終わり
		if( !CheckPushEnable(m_apushNo) )
			return;

		// Removing the pending support push first means a repeat call restarts its
		// SUPPORT_PUSH_DELAY (129600 s, 36 hours).
		DeleteLocalNotificationWithId(m_apushNo);
		
		string push_message;
		push_message = TextGetter.Get("LocalPush_GardenSupport");
		
		SetLocalNotification (m_apushNo, push_message, SUPPORT_PUSH_DELAY);
	}

	// COMEBACK 7DAYS push
	public void SetLocalPushComeBack7Days(int num) {
		// The ID is 256 plus the caller's num, but num is then incremented, so text keys are
		// one-based: num 0 reads Push_ComeBack1, Push_ComeBack_AfterDate1 and so on.
		int m_apushNo = (int)eLocalPush.ComeBack7Days + num;
		num++;
		
		string push_message;
		push_message = TextGetter.Get("Push_ComeBack" + num.ToString());

		DateTime  now;
		now = DateTime.Now;
		DateTime  fireDate;
		fireDate = now;
		int afterDate;

		// Day offset, hour and minute each come from a text entry when it parses as an integer,
		// otherwise from the switch; with the incremented num, a call with num 0 falls back to 5
		// days at 23:10.
		if (!int.TryParse(TextGetter.Get("Push_ComeBack_AfterDate" + num.ToString()), out afterDate)) {
			switch (num) {
			case 0:
				afterDate = 3;
				break;
			case 1:
				afterDate = 5;
				break;
			case 2:
				afterDate = 10;
				break;
			default:
				afterDate = 10;
				break;
			}
		}

		int fireHours;

		if (!int.TryParse(TextGetter.Get("Push_ComeBack_FireHours" + num.ToString()), out fireHours)) {
			switch (num) {
			case 0:
				fireHours = 20;
				break;
			case 1:
				fireHours = 23;
				break;
			case 2:
				fireHours = 21;
				break;
			default:
				fireHours = 21;
				break;
			}
		}

		int fireMinutes;

		if (!int.TryParse(TextGetter.Get("Push_ComeBack_FireMinutes" + num.ToString()), out fireMinutes)) {
			switch (num) {
			case 0:
				fireMinutes = 30;
				break;
			case 1:
				fireMinutes = 10;
				break;
			case 2:
				fireMinutes = 10;
				break;
			default:
				fireMinutes = 10;
				break;
			}
		}

		fireDate = fireDate.AddDays((double)afterDate);

		// Fires on the calendar day afterDate days from now, at fireHours:fireMinutes:00; from
		// 14:00 with 5 days and 23:10, the delay is 465000 seconds. An out-of-range hour or minute
		// makes this constructor throw ArgumentOutOfRangeException.
		DateTime m_SetDate = new DateTime(fireDate.Year, fireDate.Month, fireDate.Day, fireHours, fireMinutes, 0);
		TimeSpan m_span = m_SetDate - now;

		// The delay is computed before the permission check, which uses the base ComeBack7Days bit
		// for every index.
		int m_delaySeconds = (int)m_span.TotalSeconds ;
		
		// ローカルプッシュを許可してなかったら終わり
		if( !CheckPushEnable((int)eLocalPush.ComeBack7Days) )
			return;

		SetLocalNotification (m_apushNo, push_message, m_delaySeconds);
	}


	// 起動時や非公開中の例外時に全てキャンセルしといた方がいいか
	public void LocalPushAllDelete()
	{
		// 一部のプッシュを解除する意味でもここで
		LocalPushDelete((uint)(eLocalPush.ComeBack7Days));
		// The guild and comeback ID ranges are deleted one by one before the blanket delete.
		LocalPushDelete((uint)(eLocalPush.GuildBattleStartRepeat | eLocalPush.GuildBattleStart));
		DeleteLocalNotification();
	}

	// NOTE: パラメータでキャンセル番号（くらい）指定してるのだが、ビット演算しないとダメだよね
	public void LocalPushDelete(uint param)
	{
		// param is compared for exact equality with a few combined masks that stand for ID ranges;
		// any other value is used directly as one notification ID.
		if (param == (((uint)eLocalPush.GardenCafeGetEnable) | ((uint)eLocalPush.GardenFactoryGetEnable) | ((uint)eLocalPush.GardenFarmGetEnable))) {
			DeleteLocalNotificationWithId ((int)eLocalPush.GardenCafeGetEnable);
			DeleteLocalNotificationWithId ((int)eLocalPush.GardenFactoryGetEnable);
			DeleteLocalNotificationWithId ((int)eLocalPush.GardenFarmGetEnable);
		} else if (param == ((uint)(eLocalPush.GuildBattleStartRepeat | eLocalPush.GuildBattleStart))) {
			// 一覧から消去してる
			for (int i = 0; i < 32; i++) {
				// Covers IDs 32 through 63, matching the num limit in
				// SetLocalPushGuildBattleStart.
				DeleteLocalNotificationWithId ((int)eLocalPush.GuildBattleStart + i);
			}

			for (int i = 0; i < 10*2; i++) {
				for (int k = 0; k < 3; k++) {
					// Clears IDs 512 through 571, three per repeat index for indices 0 to 19.
					DeleteLocalNotificationWithId ((int)eLocalPush.GuildBattleStartRepeat + 3 * i + k);
				}
			}
		} 
		else if (param == ((uint)(eLocalPush.ComeBack7Days))) {

			// 一覧から消去してる
			for (int i = 0; i < 3; i++) {
				// Clears IDs 256 through 258, the comeback indices 0, 1 and 2.
				DeleteLocalNotificationWithId ((int)eLocalPush.ComeBack7Days + i);
			}
		}
		else {
			// For example, passing GardenSupport removes ID 128.
			DeleteLocalNotificationWithId ((int)param);
		}
	}
}
