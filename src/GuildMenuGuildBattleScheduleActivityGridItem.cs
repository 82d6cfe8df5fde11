/*
 * Fills one row of the guild battle schedule list from the MatchingData passed to Init, setting
 * its labels, sprites, result/start button and frame. Init cannot build the ScheduleState it needs
 * by itself. It raises a GetScheduleState notice through longTapFunc and expects the listener to
 * hand a state back through SetSchedulestate before that call returns. It then reads that state to
 * choose between the in-progress layout and the finished layout. The enemy-name tap also goes
 * through longTapFunc, with the reason kept in m_State, while the result button uses tapFunc.
 * Listeners read GetState, GetMatchData and GetBattleTiming to decide what to do.
 */
using System;
using UnityEngine;

// バトル・スケジュール 画面
public class GuildMenuGuildBattleScheduleActivityGridItem : BaseGridItem {

    // 勝利数の背面表示の横幅バッファ
    private const int CONST_WINS_BACK_WIDTH = 35;

    // ==============================================
    // 定義

    // ロジック側に通知するイベントの種類
    public enum eCallbackKind{
		None,							// 無し
		/// <summary>
		/// Raised from Init, and the listener answers by calling SetSchedulestate while it handles
		/// this notice.
		/// </summary>
		GetScheduleState,				// 表示に必要な情報の取得
        /// <summary>
        /// Raised from OnClickEnemyName, and like GetScheduleState it goes through longTapFunc
        /// rather than tapFunc.
        /// </summary>
        OnClickEnemyName,               // 現在のバトル詳細の取得
    }

	// ==============================================
	// ローカル変数

	// ラベルの表示位置
	private enum eLabelKind{
        /// <summary>
        /// Each value is the index of its label in m_lblLabels, so the Inspector order of that
        /// array must follow this enum, and Num sets the array length.
        /// </summary>
        btnResultPosition = 0,           // ボタン配置のラベル
        BattleNumber,           // 戦数
		Time,					// 時刻
		EnemyGuildName,			// 敵ギルド名
		EnemyGuildRank,			// 敵ギルドランク
		EnemyGuildRateNum,		// 敵ギルドランク（数値）
		TitleEnemyGuildName,	// 「敵ギルド」文字列
		TitleEnemyGuildRank,	// 「敵ギルドランク」文字列
		TitleEnemyGuildRate,	// 「敵ギルドレート」文字列
		WinningStreak,			// 「連勝」文字列
		EnemyGuildRate,			// 敵ギルドレート
        EnemyGuildRanking,      // 敵ギルドの順位
		Num,					// 個数
	}

    /// <summary>
    /// Active only for finished battles, always the opposite of m_BattleNow.
    /// </summary>
    [SerializeField] private GameObject m_AfterState;           // バトル終了後用
    /// <summary>
    /// In the finished branch of Init, a win activates this shield and deactivates the ribbon
    /// below, and any other result does the reverse.
    /// </summary>
    [SerializeField] private GameObject m_BattleRibonShield;    // 勝利：シールド用
    [SerializeField] private GameObject m_BattleRibon;          // 勝利：リボン用
    // ラベル表示用
    [SerializeField] private UISprite m_BattleNow;              // 進行中：対戦中
    [SerializeField] private UISprite m_BattleStateImg;         // 進行中：対戦状況
    [SerializeField] private UISprite m_WinStateImg;            // 進行中：勝利数
    [SerializeField] private UISprite m_BG;                     // レッドフレーム
    /// <summary>
    /// Init sets its width to the WinningStreak label width plus CONST_WINS_BACK_WIDTH, so a
    /// 120-pixel label gives a 155-pixel backing.
    /// </summary>
    [SerializeField] private UISprite m_sprWins;                // 赤ベタ
    [SerializeField] private UISprite m_sprStrongEnemy;         // 【強敵】
    [SerializeField] private UIButton m_btnResultPosition;      // ボタン
    // ラベル表示用（【備考】登録数字とenum）
    // 0 btnResultPosition;   // ボタン表示用
    // 1 BattleNumber;        // バトル周回数
    // 2 Time;                // 開始時刻
    // 3 EnemyGuildName;      // 敵ギルド名
    // 4 EnemyGuildRank;      // 敵ギルドのランク（例：S）
    // 5 EnemyGuildRateNum;   // 敵ギルドのランク（数値）
    // 6 TitleEnemyGuildName; // 敵ギルド：タイトル
    // 7 TitleEnemyGuildRank; // 敵ギルドランク：タイトル
    // 8 TitleEnemyGuildRate; // 敵ギルドレート：タイトル
    // 9 WinningStreak;       // 連勝状況
    // 10 EnemyGuildRate;      // 敵ギルドのランク（例：S）
    // 11 EnemyGuildRanking;   // 順位
    [SerializeField] private UILabel[] m_lblLabels = new UILabel[(int)eLabelKind.Num];

	// ==============================================
    // メンバ変数

	// バトル情報
	private MatchingData				m_MatchData;			// バトル情報

	// バトル状態（勝利、敗北、対戦中、対戦時間、対戦後）
	private MatchingData.ScheduleState	m_ScheduleState;		// バトル状態

    // ギルドバトル状態（未来/前日/当日/終了後 バトル対象外）
	private GuildDataManager.eBattleTiming m_BattleTiming;		// ギルドバトル状態

	// 表示制御
	private eCallbackKind				m_State;				// 内部使用イベント

	// ==============================================
	// 公開メンバ関数
	/*
	init(index, param, reinit)
	概要：プレハブ生成時に実行
	引数：param[バトル情報(MatchingData型で値を受け取る)]
		  reinit[再生成処理のフラグ(他と同じなので今回は何も扱わない)]
	*/
	public override void Init(int index, System.Object param, bool reinit = false) {

        // バトル情報の入力
        m_MatchData			= (MatchingData)param;

        // バトルの戦数・表記を始めとした、共通文言の設定
        SetText(eLabelKind.BattleNumber, m_MatchData.battle_text);

        // 強敵の場合は、ギルドランクの色を色をSランクの金色にする
        m_lblLabels[1].color = m_MatchData.GetColorTint();
        // Index 1 is the BattleNumber slot, so the tint and bottom gradient from MatchingData are
        // applied to the battle-number label.
        m_lblLabels[1].gradientBottom = m_MatchData.GetColorButtom();
        
        // The localized start-time text is used as a format string, and the start date formatted
        // with OokamiConst.FORMAT_HH_MM is its argument.
        SetText(eLabelKind.Time, string.Format(
            TextGetter.Get( "Guild_Battle_Start_Time")
            , m_MatchData.start_date.ToString(OokamiConst.FORMAT_HH_MM)));

		// 敵ギルド名を入力
		SetText(eLabelKind.EnemyGuildName, m_MatchData.enemy_guild_name);

		// 敵ギルド・ランクを入力
		SetText(eLabelKind.EnemyGuildRank, m_MatchData.guild_rank);

        // 引数が観戦対象である場合、「観戦対象」を入れる
        if (m_MatchData.battle_kind == GuildBattleConst.eBattleKind.Watching){
            // Only Watching rows get this title, and every other battle kind falls to the
            // enemy-name title in the else branch.
            SetText(eLabelKind.TitleEnemyGuildName, TextGetter.Get("Guild_Battle_Schedule_Title_WatchName"));
        }
        else{
            SetText(eLabelKind.TitleEnemyGuildName, TextGetter.Get("Guild_Battle_Schedule_Title_EnemyName"));
        }

        // 敵ギルド・ランクのタイトルを入力
        SetText(eLabelKind.TitleEnemyGuildRank, TextGetter.Get("Guild_Battle_Schedule_Title_EnemyRank"));

        // 敵ギルドの順位・レート・順位変動をそれぞれ入力/非入力
        // ①順位変動が入力されているか判定
        if (m_MatchData.guild_ranking_label != string.Empty){
            // 順位変動の整備(ランキング戦のみ)
            SetText(eLabelKind.TitleEnemyGuildRate, m_MatchData.guild_ranking_label);
        }
        else{
            // 順位変動の整備(サーチのみ)
            SetText(eLabelKind.TitleEnemyGuildRate, TextGetter.Get("Guild_Battle_Schedule_Title_EnemyRate"));
        }

        // ②順位が入力されているか判定
        if (m_MatchData.guild_ranking_text != string.Empty) {
            // 順位の整備(ランキング戦のみ)
            SetText(eLabelKind.EnemyGuildRanking, m_MatchData.guild_ranking_text);
            // Rows with ranking text show only the ranking label and hide both rate labels, and
            // the else branch does the reverse, so the two layouts never show together. A null
            // ranking text is not equal to string.Empty, so it also takes this branch.
            m_lblLabels[(int)eLabelKind.EnemyGuildRanking].gameObject.SetActive(true);
            m_lblLabels[(int)eLabelKind.EnemyGuildRate].gameObject.SetActive(false);
            m_lblLabels[(int)eLabelKind.EnemyGuildRateNum].gameObject.SetActive(false);
        }
        else{
            // ギルドレート数値の整備(サーチのみ)
            SetText(eLabelKind.EnemyGuildRateNum, m_MatchData.guild_rate_text);
            // ギルドレートの整備(サーチのみ)
            SetText(eLabelKind.EnemyGuildRate, GuildDataManager.GetRateGrade(m_MatchData.guild_rate, UtilColor.SkyBlueFont));
            m_lblLabels[(int)eLabelKind.EnemyGuildRanking].gameObject.SetActive(false);
            m_lblLabels[(int)eLabelKind.EnemyGuildRate].gameObject.SetActive(true);
            m_lblLabels[(int)eLabelKind.EnemyGuildRateNum].gameObject.SetActive(true);
        }

		// 連勝情報に付与メッセージ情報を入力
		SetText(eLabelKind.WinningStreak, m_MatchData.plus_message);

		// 連勝情報の付与メッセージ情報の表示可否
		GetLabel(eLabelKind.WinningStreak).gameObject.SetActive(m_MatchData.IsPlusMessage());

        // 強敵【強敵】スプライト表示非表示
        m_sprStrongEnemy.gameObject.SetActive(m_MatchData.IsSpriteStrongEnemy());

        // 赤フレームの横幅調整
        m_sprWins.width = GetLabel(eLabelKind.WinningStreak).width + CONST_WINS_BACK_WIDTH;

        // 勝利数のスプライトの表示可否(Searchのみ)
        m_sprWins.gameObject.SetActive(m_MatchData.IsSpriteWins());

		// Callback関数の呼び出し(MatchingData.ScheduleStateの作成)
        Callback(eCallbackKind.GetScheduleState);
        // m_ScheduleState is read right after Callback returns, and SetSchedulestate is its only
        // setter here, so the listener must call it synchronously while handling GetScheduleState.
        // The timing copied here replaces any earlier SetBattleTiming value.
        m_BattleTiming = m_ScheduleState.battle_timing;

		// ギルドバトルの進行中の左下部分が出るかbool設定
		m_WinStateImg.enabled =		m_ScheduleState.IsWinState();			// デッキアイコン部分(バトル中)
        // Both enable flags are set for every state, but their sprite names and sizes are
        // refreshed only in the finished-battle branch below.
        m_BattleStateImg.enabled =	m_ScheduleState.IsBattleState();		// デッキアイコン部分(バトル後)

        // バトル後の場合と進行中の場合の処理
        if (!m_ScheduleState.IsBattleAfter()){ // 進行中
            // [現在対戦中]ラベル表示
            m_BattleNow.gameObject.SetActive(true);
            // While the battle is in progress, m_BattleNow shows the state sprite at scale 1.0 and
            // the whole after-battle group is hidden.
            m_AfterState.SetActive(false);
            // 各セルに表示させる対戦状態に準じたSpriteのサイズ調整
            m_BattleNow.spriteName = m_ScheduleState.sprite_name_battle_state;
            m_MatchData.SpriteResize(m_BattleNow, 1.0f);
        }
        else{ // バトル後で、状態により対戦ボタンの非表示
            m_BattleNow.gameObject.SetActive(false);
            m_AfterState.SetActive(true);
            // The win flag picks the shield and its negation picks the ribbon, so exactly one of
            // them is shown.
            m_BattleRibonShield.SetActive(m_ScheduleState.win);     // シールドの表示
            m_BattleRibon.SetActive(!m_ScheduleState.win);          // リボンの表示
            // 各セルに表示させる対戦状態に準じたSpriteのサイズ調整
            m_BattleStateImg.spriteName = m_ScheduleState.sprite_name_battle_state;
            // Each sprite gets its own scale from the schedule state: SpriteMagnification for the
            // state image and WinStateSpriteMagnification for the win image.
            m_MatchData.SpriteResize(m_BattleStateImg, m_ScheduleState.SpriteMagnification());
            m_WinStateImg.spriteName = m_ScheduleState.sprite_name_win_state;
            m_MatchData.SpriteResize(m_WinStateImg, m_ScheduleState.WinStateSpriteMagnification());
        }

		// ボタン無効/表示設定
		m_btnResultPosition.isEnabled = m_ScheduleState.IsResPos();	// ボタン表示/押下可否
		// The button's enabled flag and its label both come from the schedule state, and the label
		// is set even when the button is disabled.
		SetText(eLabelKind.btnResultPosition, m_ScheduleState.battle_state_btn_label); // ボタンラベル

		// 赤枠の表示可否
		m_BG.enabled = m_ScheduleState.bg;

		// 色の初期化
        m_BG.color = new Color32(120, 16, 16, 255);

        // ギルドランキング戦の場合、赤枠を常に表示し、勝敗でカラーを変える
        if (m_MatchData.battle_kind == GuildBattleConst.eBattleKind.Ranking) {
            // Ranking rows override the bg flag. The frame is always shown, keeping the dark red
            // set just above when bg is true and turning green when bg is false. Because the red
            // is set again on every Init, a green left from an earlier Ranking row does not
            // survive a later fill.
            m_BG.enabled = true;
            if (!m_ScheduleState.bg){
                m_BG.color = new Color32(40, 120, 16, 255);
            }
        }
	}


	/*
	SetText(eLabelKind,text)
	概要：各ラベルのtextを設定する
	引数：eKind[対象ラベルのkind]
		  text[表示させたい文字列]
	*/
	private void SetText(eLabelKind eKind, string text) {
		// eKind must be below Num, because Num itself is past the end of the array.
		m_lblLabels[(int)eKind].text = text;
	}


	/*
	GetLabel(eLabelKind)
	概要：指定したラベルのlabel情報をリターンする
	引数：eKind[対象ラベルのkind]
	*/
	private UILabel GetLabel(eLabelKind eKind) {
		return m_lblLabels[(int)eKind];
	}


	/*
	Callback(state)
	概要：指定したstateのイベントが入力された場合の処理
	引数：state[コールバックのイベント種を伝達するため状態を引数で受け取る]
	*/
	private void Callback(eCallbackKind state) {

		// ステートをセットしてロジックに通知
		m_State = state;
		// The reason is stored before the call so the listener can read it with GetState. It is
		// not reset afterwards, so it keeps the last reason sent.
		longTapFunc(this);
	}

	// ==============================================
	// アクセスメソッド

    /*
    SetBattleTiming()
    概要：GuildMenuGuildBattleScheduleActivityでギルドバトルのスケジュールが決定
    　　　された際に、ギルドバトルスケジュールアクティビティグリッドアイテムにバトル情報
    　　　をセットする。
           バトルセル上には追加表示の制御のためのキーであるギルドバトル・ギルドバトル
    　　　タイミング情報が入っている。
    引数:timing [ギルドバトルのスケジュール]
    */
    public void SetBattleTiming(GuildDataManager.eBattleTiming timing) {
        // Lets the list owner replace the timing that Init copied from the schedule state, and
        // GetBattleTiming returns whichever was set last.
        m_BattleTiming = timing;
    }

    /*
    SetSchedulestate()
    概要：GuildMenuGuildBattleScheduleActivityGridItemに、演出用のScheduleState情報の付与
    　　　メッセージ情報をセットする。(スプライトの表示を管理するclass ScheduleState)
    　　　所持しているScheduleState情報[勝利／敗北／対戦／対戦後 時間]
    引数：付与メッセージ情報[ギルド対戦予定]
    */
    public void SetSchedulestate(MatchingData.ScheduleState scheduleState) {
        // Meant to be called by the listener while it handles GetScheduleState. A call made after
        // Init returns does not redraw the row.
        m_ScheduleState = scheduleState;
    }

	// ==============================================
	// 各ボタンから呼び出される処理

	// 「結果／対戦開始」ボタン押された時の処理
	public void OnPosResClick(){
		if(tapFunc != null) {
			// Unlike the Callback path, this uses tapFunc and sends nothing when no listener is
			// set, leaving m_State as it was.
			tapFunc(this);
		}
	}

    // 「ギルドバトルの対戦者のギルド名」ボタンが押された時の処理
    public void OnClickEnemyName(){
        // Goes through longTapFunc just like the GetScheduleState request, so the listener can
        // tell the two apart only by GetState.
        Callback(eCallbackKind.OnClickEnemyName);
    }

	// ==============================================
	// BaseGridItemで宣言が必須となっているメソッド

	// ロングタップされた時に呼ばれる想定
	public override void OnLongTapItem() {}

	// タップされた時に呼ばれる想定
	public override void OnTapItem() {}

	// GridItem表示到達時に呼ばれる関数
	public override void InitDefault() {}

	// 自身の再初期化を行う際、Container経由で呼ばれる関数
	public override System.Object GetParameter() { return null; }

    // ==============================================
    // ロジックへ返却用の外部関数

    // MatchingDataの取得
    public MatchingData GetMatchData() { return m_MatchData; }

    // BattleTimingの取得
    public GuildDataManager.eBattleTiming GetBattleTiming() { return m_BattleTiming; }

	// enum型eState(ロジックへ返却するステータス情報)
	public eCallbackKind GetState() { return m_State; }
};
