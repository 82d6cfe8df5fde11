/*
 * Turns named game milestones into analytics event reports through the Adjust SDK. Callers pick a
 * milestone from eTrackingPoint, or pass a raw token string from a web view or a server response.
 * Every public SendToken overload only starts a coroutine, and that coroutine waits one frame,
 * builds an AdjustEvent and calls Adjust.trackEvent. The eTrackingPoint overload looks its token
 * up in TrackingPointStr by enum value, so the enum order and the array order must stay aligned.
 * The class is reached as a singleton through SingletonMonoBehaviour.
 */
using UnityEngine;
using System.Collections;
using com.adjust.sdk;

public class AdjustManager : SingletonMonoBehaviour<AdjustManager> {

	// AdjustのTracking_pointを確認するための列挙
	public enum eTrackingPoint {
		/// <summary>
		/// Values run 0, 1, 2 and on with no gaps because they index TrackingPointStr directly, so
		/// a new entry needs its token inserted at the same position in that array.
		/// </summary>
		Launch = 0,				// アプリ起動時
		Sales,					// セール告知クリック時
		Tutorial,				// チュートリアル終了時			
		GuildBattle,			// ギルドバトルに参加した瞬間
		custom,					// customで使う用のダミー
		BeginnerMission1,		// ログイン(accountId確実にある？)してから10分以上 or クエスト実行40回以上
		BeginnerMission2,		// クエストを累計20回以上クリア
		// ここから追加分
		custom001, // custom用
		Z0000_TutorialStart, // チュートリアル服選択に飛んだとき
		Z0010_DownloadStart, // ダウンロード開始時
		Z0020_DownloadEnd, // ダウンロード終了時
		Z0030_Story00_Start, // ストーリ00画面に飛んだとき
		Z0040_Story00_End, // ストーリ00画面を抜けたとき
		Z0050_Quest00Start, // クエスト00を開始したとき（受注画面へ）
		Z0060_Quest00End, // クエスト00を終了したとき（受注画面を抜けたとき、受注失敗なら終了扱い）
		Z0070_UserRegister, // ユーザ情報登録完了時
		Z0080_Story01_OP_Start, // ストーリ01オープニング開始時
		Z0090_Quest01Start, // クエスト01を開始したとき（受注画面へ）
		Z0100_Story01_EP_Start, // ストーリ01エンディング開始時
		Z0110_Quest01End, // クエスト01を終了したとき（受注画面を抜けたとき、受注失敗なら終了扱い）
		Z0120_LotDone, // くじ完了時
		Z0130_Story02_OP_Start, // ストーリ02オープニング開始時
		Z0140_Quest02Start, // クエスト02を開始したとき（受注画面へ）
		Z0150_Story02_EP_Start, // ストーリ02エンディング開始時
		Z0160_Quest02End, // クエスト02を終了したとき（受注画面を抜けたとき、受注失敗なら終了扱い）
		Z0170_PartyMake, // パーティ作成完了時（つまり、再編成を行った時）
		Z0180_Story03_OP_Start, // ストーリ03オープニング開始時
		Z0190_Quest03Start, // クエスト03を開始したとき（受注画面へ）
		Z0200_Quest03A, // クエスト03で、戦闘画面へ移行したとき
		Z0210_Story03_EP_Start, // ストーリ03エンディング開始時
		Z0220_Quest03End, // クエスト03を終了したとき（受注画面を抜けたとき、受注失敗なら終了扱い）
		Z0230_TutorialEnd, // チュートリアルが終了した時
		Z0240_DownloadEnd, // ダウンロード終了時（WebViewやチュートリアルダウンロードが終わった後チュートリアルを開始し、その後のリソースをダウンロードするので、ここもやるんです）
		Z0250_TutorialFullSkip, // チュートリアルをスキップボタンから全てスキップ実行した時
		FL0010_WelcomeTutorialStart, // ウェルカムチュートリアルが開始した時
		FL0020_WelcomeTutorialEnd, // ウェルカムチュートリアルが終了した時
		FL0030_BasicTutorialStart, // 基礎チュートリアルが開始した時
		FL0040_BasicTutorialEnd, // 基礎チュートリアルが終了した時
		FL0050_ApplicationTutorialStart, // 応用チュートリアルが開始した時
		FL0060_ApplicationTutorialEnd, // 応用チュートリアルが終了した時
	}

	// AdjustのタグをToken指定
	private string[] TrackingPointStr =
		new string[(int)eTrackingPoint.FL0060_ApplicationTutorialEnd+1] {
			"ADJUST_EVENT_TOKEN_00",					// Launch
			"ADJUST_EVENT_TOKEN_01",					// Sales
			"ADJUST_EVENT_TOKEN_02",					// Tutorial
			"ADJUST_EVENT_TOKEN_03",					// GuildBattle
			"ADJUST_EVENT_TOKEN_04",					// custom
			"ADJUST_EVENT_TOKEN_05",					// BeginnerMission1
			"ADJUST_EVENT_TOKEN_06",					// BeginnerMission2

			// ここから追加分
			"ADJUST_EVENT_TOKEN_07",					// custom001
			"ADJUST_EVENT_TOKEN_08",					// Z0000_TutorialStart
			"ADJUST_EVENT_TOKEN_09",					// Z0010_DownloadStart
			"ADJUST_EVENT_TOKEN_10",					// Z0020_DownloadEnd
			"ADJUST_EVENT_TOKEN_11",					// Z0030_Story00_Start
			"ADJUST_EVENT_TOKEN_12",					// Z0040_Story00_End
			"ADJUST_EVENT_TOKEN_13",					// Z0050_Quest00Start
			"ADJUST_EVENT_TOKEN_14",					// Z0060_Quest00End
			"ADJUST_EVENT_TOKEN_15",					// Z0070_UserRegister
			"ADJUST_EVENT_TOKEN_16",					// Z0080_Story01_OP_Start
			"ADJUST_EVENT_TOKEN_17",					// Z0090_Quest01Start
			"ADJUST_EVENT_TOKEN_18",					// Z0100_Story01_EP_Start
			"ADJUST_EVENT_TOKEN_19",					// Z0110_Quest01End
			"ADJUST_EVENT_TOKEN_20",					// Z0120_LotDone
			"ADJUST_EVENT_TOKEN_21",					// Z0130_Story02_OP_Start
			"ADJUST_EVENT_TOKEN_22",					// Z0140_Quest02Start
			"ADJUST_EVENT_TOKEN_23",					// Z0150_Story02_EP_Start
			"ADJUST_EVENT_TOKEN_24",					// Z0160_Quest02End
			"ADJUST_EVENT_TOKEN_25",					// Z0170_PartyMake
			"ADJUST_EVENT_TOKEN_26",					// Z0180_Story03_OP_Start
			"ADJUST_EVENT_TOKEN_27",					// Z0190_Quest03Start
			"ADJUST_EVENT_TOKEN_28",					// Z0200_Quest03A
			"ADJUST_EVENT_TOKEN_29",					// Z0210_Story03_EP_Start
			"ADJUST_EVENT_TOKEN_30",					// Z0220_Quest03End
			"ADJUST_EVENT_TOKEN_31",					// Z0230_TutorialEnd
			"ADJUST_EVENT_TOKEN_32",					// Z0240_DownloadEnd
			"ADJUST_EVENT_TOKEN_33",					// Z0250_TutorialFullSkip
			"ADJUST_EVENT_TOKEN_34",					// FL0010_WelcomeTutorialStart
			"ADJUST_EVENT_TOKEN_35",					// FL0020_WelcomeTutorialEnd
			"ADJUST_EVENT_TOKEN_36",					// FL0030_BasicTutorialStart
			"ADJUST_EVENT_TOKEN_37",					// FL0040_BasicTutorialEnd
			"ADJUST_EVENT_TOKEN_38",					// FL0050_ApplicationTutorialStart
			"ADJUST_EVENT_TOKEN_39",					// FL0060_ApplicationTutorialEnd
		};

	/// <summary>
	/// Returns at once and SendTokenProc sends the event one frame later; because the coroutine
	/// runs on this component, nothing is sent if the object is destroyed or its GameObject
	/// deactivated before then.
	/// </summary>
	public void SendToken( eTrackingPoint tokenNum, int revenue = 0 ) {
		StartCoroutine( SendTokenProc( tokenNum, revenue ) );
	}
	private IEnumerator SendTokenProc( eTrackingPoint tokenNum, int revenue = 0 ) {
		yield return null;
		// The enum value is the array index, so Sales (1) reads the second token. The array length
		// is fixed at FL0060_ApplicationTutorialEnd + 1, so the initializer must list exactly one
		// token per enum value or it will not compile.
		string token = TrackingPointStr[(int)tokenNum];
		AdjustEvent adjustEvent = new AdjustEvent( token );
		// Revenue is attached only when positive, always in yen: SendToken(Sales, 120) sends 120
		// JPY, while the default 0 or a negative amount sends the event with no revenue.
		if( revenue > 0 ) {
			adjustEvent.setRevenue(revenue, "JPY");
		}
		Adjust.trackEvent( adjustEvent );
	}

	// WebView経由からトークンを送りたいので用意
	public void SendToken(string tokenStr, string cpn, string pid) {
		// The token is used as the caller gives it rather than read from TrackingPointStr, and cpn
		// and pid travel with the event as callback parameters under those names.
		StartCoroutine(SendTokenProcFromWebView(tokenStr, cpn, pid));
	}
	private IEnumerator SendTokenProcFromWebView(string token, string cpn, string pid) {
		yield return null;
		AdjustEvent adjustEvent = new AdjustEvent(token);
		adjustEvent.addCallbackParameter("cpn", cpn);
		adjustEvent.addCallbackParameter("pid", pid);
		Adjust.trackEvent(adjustEvent);
	}

	// レスポンス経由からトークンを送りたいので用意
	public void SendToken(string tokenStr) {
		StartCoroutine(SendTokenProcFromResponse(tokenStr));
	}
	private IEnumerator SendTokenProcFromResponse(string token) {
		yield return null;
		// Sends the raw token with no revenue and no parameters, one frame after the call.
		AdjustEvent adjustEvent = new AdjustEvent(token);
		Adjust.trackEvent(adjustEvent);
	}
}
