/*
 * Shows the player's header bar (name, guild, title, level, currencies, AP and BP counters and
 * gauges, and an experience gauge) and slides it in and out. It also slides a large texture popup
 * in and out, and routes header button taps to the guild, profile, item-boost and shop screens.
 * Init reads the player data snapshot from PlayerManager once and caches it in m_myData. The item
 * dialog and the max-level effect code read that cached copy later. Update drives two linear
 * tweens, one for the header and one for the popup, using flags that Show/Hide and
 * ShowPopup/HidePopup set. Screen changes from the guild and shop buttons go through
 * TransitionsCheck, which defers to an optional registered delegate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ヘッダー.
/// </summary>
[RequireComponent(typeof(UIPanel))]
public class HeaderView : OokamiBaseMenu
{
	/// <summary>
	/// 誠の、ブストドリンク
	/// </summary>
	private const int ITEM_PORTION_MSTID = 801;

	/// <summary>
	/// 極上の、誠のブストドリンク
	/// </summary>
	private const int ITEM_HARFPORTION_MSTID = 802;

	#region serialize variables
	/// <summary>
	/// The background sprite's height is what GetHeight returns, so it also sets how far GetToPos
	/// moves the header and the popup when hidden.
	/// </summary>
	[SerializeField]
	private UISprite m_background;
	
	/// <summary>
	/// シーン管理用
	/// </summary>
	public SceneManager.eSceneState m_HeaderSceneNo;

	[SerializeField]
	private UILabel m_userName; // ユーザー名

	[SerializeField]
	private UILabel m_userAchievement; // 称号
	
	[SerializeField]
	private UILabel m_guildName; // ギルド名

	[SerializeField]
	private UILabel m_guildRank; // ギルドランク

	[SerializeField]
	private UILabel m_rankNum; // ではなく、レベル

	[SerializeField]
	private UILabel m_staminaNum; // AP の左側テキスト(NOTE: ラベルの変更は、スタミナ -> 行動力(AP)に変更したので、名前は変えない

	[SerializeField]
	private UILabel m_lowCoinNum; // 草

	[SerializeField]
	private UILabel m_highCoinNum; // 月

	[SerializeField]
	private UILabel m_orbNum; // リング

	[SerializeField]
	private UILabel m_materialNum; // 資材

	[SerializeField]
	private UILabel m_gbpNum; // bpの左側テキスト

	[SerializeField]
	private UILabel m_timer;

    /// <summary>
    /// timerっていうラベルをすぐに消してあげないといけなくなったのでtimerの真横にラベル構成する
    /// </summary>
    [SerializeField]
    private TimerView m_timerView;

	/// <summary>
	/// GetTitleBar indexes this array with 0 and 1, so it needs at least two entries.
	/// </summary>
	[SerializeField]
	private TitleBarPrefab[] m_TitleBars;

	/// <summary>
	/// One duration, in the same time units as TimeManager.deltaTime, is shared by both the header
	/// tween and the popup tween in Update.
	/// </summary>
	[SerializeField]
	private float m_duration;

	[SerializeField]
	private GageSetter m_expGage;
	
	[SerializeField]
	private GageSetter m_actPtGage;	// 左:行動力ゲージ
	
	[SerializeField]
	private GageSetter m_gbpPtGage;  // 右

	[SerializeField]
	private GameObject m_nextUnit;

	/// <summary>
	///  タップガード
	/// </summary>
	[SerializeField]
	private GameObject m_tapGuard;

	/// <summary>
	/// デカいポップアップ?
	/// </summary>
	[SerializeField]
	private GameObject m_appdriverBtnObj;
	
	/// <summary>
	/// デカいポップアップ用のテクスチャ
	/// </summary>
	[SerializeField]
	private UITexture m_appdriverBtnTex;

   

    /// <summary>
    ///  ranstar
    /// </summary>
    [SerializeField]
    private RanstarItemBoost m_RanstarItemBoost;

	#endregion
	
	/// <summary>
	/// m_runAnimation and m_runAnimationOverlay start the tweens in Update; m_hide and m_hidePopup
	/// choose which end of the tween is the target.
	/// </summary>
	private bool m_runAnimation = false;
	private bool m_runAnimationOverlay = false;
	private bool m_hide = false;
	/// <summary>
	/// The popup starts out treated as hidden, so the first ShowPopup call is the one that slides
	/// it in.
	/// </summary>
	private bool m_hidePopup = true;
	
	/// <summary>
	/// HeaderViewが閉じている場合、ヘッダーのボタンが動かないようにする為のフラグ
	/// </summary>
	private bool m_isOpen = true;

	/// <summary>
	/// appdiverボタンが押下中かどうか
	/// </summary>
	private bool m_isOpenPopup = false;
	/// <summary>
	/// Set by InterceptShowAppDriver and cleared at the start of each texture load; a load that
	/// finishes while it is set only applies the texture and does not show the popup.
	/// </summary>
	private bool m_showPopupIntercept = false;
	/// <summary>
	/// Flipped on each GetTitleBar call and reset to false in Start, so the first call after Start
	/// returns the second title bar.
	/// </summary>
	private bool m_bTitleBarFlg = false;
	/// <summary>
	/// These flags are recomputed each time ShowItemBoostDialog runs; the dialog's button callbacks
	/// read them later to pick the use path or the fallback path.
	/// </summary>
	private bool m_isExpToRecovery = true;
	private bool m_isItem1Use;
	private bool m_isItem2Use;
	private string m_PopupMessage = string.Empty;
	private MasterItem.MasterItemData m_Item1MstData;
	private MasterItem.MasterItemData m_Item2MstData;
	/// <summary>
	/// 行動力回復時の全回復時間
	/// </summary>
	int m_ActAllRecoveryTime = 0;
	/// <summary>
	/// Elapsed-time accumulators for the two tweens; each is reset to zero when its tween reaches
	/// the duration.
	/// </summary>
	private float m_time = 0;
	private float m_timePopup = 0;
	private float m_DeltaTime;
	/// <summary>
	/// Read by Init when the experience gauge shows the max state, to decide whether the max-level
	/// effect plays; ShowPopup turns it off and HidePopup turns it back on.
	/// </summary>
	bool m_isMaxEffect = true;
	/// <summary>
	/// Cached player data; ShowItemBoostDialog, ExpToRecovryHelp and VisibleMaxEffect read this
	/// copy, so they depend on Init or UpdateExp having run first.
	/// </summary>
	MyUserData m_myData;
    /// <summary>
    /// メニュー遷移チェックデリゲート定義
    /// </summary>
	/// <param name="result_callback">結果コールバック</param>
    public delegate void TransitonsCheckDelegate(System.Action<bool> result_callback);

    /// <summary>
    /// メニュー遷移チェックデリゲート
    /// </summary>
    private TransitonsCheckDelegate m_TransitionsCheckDelegate = null;

	/// <summary>
	/// 開いてるか閉じてるか
	/// </summary>
	public bool isOpen { get { return m_isOpen; } }

	/// <summary>
	/// 大きいポップアップを出しているかどうか
	/// </summary>
	public bool isOpenPopup { get { return m_isOpenPopup; } }

	/// <summary>
	/// Filling the labels in Awake means the header shows data before the first frame; the first of
	/// the base class's m_Labels then gets the localized "Label_After" text.
	/// </summary>
	void Awake()
	{
		Init();

		OokamiUtil.SetLabelS(m_Labels[0], TextGetter.Get("Label_After"));
	}

	void OnEnable() {
	}

	#region UpdateView
	/// <summary>
	/// 経験値の更新
	/// </summary>
	/// <param name="currentExpSub"></param>
	/// <param name="nextExp"></param>
	/// <param name="rank"></param>
	public void UpdateExp(int currentExpSub, int nextExp, int rank)
    {
        // The gauge gets no text here (null), unlike in Init; the player data is fetched again so
        // the level colour follows the current potion state.
        m_expGage.Initialize(currentExpSub, nextExp, null);
		
		// 経験値ポーション使用中は表示色を変えるため追加
		m_myData = PlayerManager.Instance.GetMyData();
		if(m_myData.PotionMaxExp != 0){
			OokamiUtil.SetLabelS(m_rankNum, rank.ToString(), UtilColor.Green);
		}else{
			OokamiUtil.SetLabelS(m_rankNum, rank.ToString());
		}
    }
	#endregion

	void Start()
	{
		// The starting hidden state is taken from where the header sits in the scene rather than
		// from m_isOpen, which starts true.
		m_hide = base.gameObject.transform.localPosition.y < 0f;

		m_bTitleBarFlg = false;
	}

	void Update()
	{
		// Each frame adds (target − start) × deltaTime / duration, so the header moves at a
		// constant rate. Example: height 100, duration 0.5, dt 0.1 gives 20 units per frame.
		if (m_runAnimation == true)
		{
			m_time += TimeManager.deltaTime;
			// When the accumulated time reaches the duration, the position snaps exactly onto the
			// target, which absorbs any overshoot from the last frame. With a duration of zero the
			// first frame snaps at once.
			if (m_time >= m_duration)
			{
				m_runAnimation = false;
				m_time = 0;
				base.gameObject.transform.localPosition = GetToPos(m_hide);
				return;
			}
			else
			{
				// NOTE:LeanTweenみたいなクラスを使った方がたぶんすっきりするけどこれでも問題ないので使う。
				// 所属Menuクラスに依存してもなぁ感あるけど。
				base.gameObject.transform.localPosition += (GetToPos(m_hide) - GetToPos(!m_hide)) * TimeManager.deltaTime / m_duration;
			}
		}

		// The popup tween uses the same step and snap scheme as the header, with the header's
		// height as its travel distance.
		if (m_runAnimationOverlay == true)
		{
			m_timePopup += TimeManager.deltaTime;
			if (m_timePopup >= m_duration)
			{
				m_runAnimationOverlay = false;
				m_timePopup = 0;
				m_appdriverBtnObj.transform.localPosition = GetToPos(m_hidePopup);

				// hidePopupだった場合は終了処理
				if (m_hidePopup == true) 
				{
					// Hiding happens here, at the end of the slide-out, instead of in HidePopup,
					// so the popup stays visible while it moves; the loaded texture is then handed
					// back to AppDriverManager.
					m_appdriverBtnObj.SetActive(false);
					AppDriverManager.ReleaseObj(AppDriverManager.eAppDriverBtnState.Gacha);
				}
			}
			else
			{
				// NOTE:LeanTweenみたいなクラスを使った方がたぶんすっきりするけどこれでも問題ないので使う。
				// 所属Menuクラスに依存してもなぁ感あるけど。
				m_appdriverBtnObj.transform.localPosition += (GetToPos(m_hidePopup) - GetToPos(!m_hidePopup)) * TimeManager.deltaTime / m_duration;
			}
		}
	}

	/// <summary>
	/// 初期化
    /// </summary>
	public void Init()
	{
		// タイマーも停止させる
		m_timerView.Pause();

		// Stop any running recovery timer first, so an earlier countdown's callbacks do not keep
		// rewriting the AP label while it is rebuilt below.
		m_myData = PlayerManager.Instance.GetMyData();
		
		MyUserData.stPlayerData param = m_myData.GetUserHeraderData();

		// A missing user name or guild name shows as "-"; the guild rank is written as given.
		if (param.userName == null) {
			OokamiUtil.SetLabelS(m_userName, "-");
		} else {
			OokamiUtil.SetLabelS(m_userName, param.userName);
		}

		// ギルド
		if (param.guildName == null) {
			OokamiUtil.SetLabelS(m_guildName, "-");
		} else {
			OokamiUtil.SetLabelS(m_guildName, param.guildName);
		}
		OokamiUtil.SetLabelS(m_guildRank, param.guildRank);

		// 称号
		if (param.userAchievementId == 0) {
			// 称号未習得なら
			OokamiUtil.SetLabelS(m_userAchievement, "-");
		} else {
			OokamiUtil.SetLabelS(m_userAchievement, param.userAchievement);
		}

		// 経験値ポーション使用中は表示色を変える
		if(m_myData.PotionMaxExp != 0){
			OokamiUtil.SetLabelS(m_rankNum, param.level.ToString(), UtilColor.Green);
		}else{
			OokamiUtil.SetLabelS(m_rankNum, param.level.ToString());
		}

		// リング
		OokamiUtil.SetLabelS(m_orbNum, param.orb.ToString());

		// 草
		OokamiUtil.SetLabelS(m_lowCoinNum, param.coin.ToString());

		// 月
		OokamiUtil.SetLabelS(m_highCoinNum, param.moon.ToString());

		// 資材
		OokamiUtil.SetLabelS(m_materialNum, param.build.ToString());


		// 行動力:左
		string maxActText = param.maxActPt.ToString();
		string actText = param.actPt.ToString();
		int maxAct = param.maxActPt;
		int sendAct = param.actPt;
		// 最大値　＞＝　現在の行動力だったら全回復のタイマーを止める
		if(maxAct <= sendAct)
		{
			// With AP at or above the maximum there is nothing to count down, so the full-recovery
			// timer label is hidden.
			m_timer.gameObject.SetActive(false);
		}

		string leftAPText = actText + "/ " + maxActText;

		// 現在の行動力が最大値を超えていた場合の表示
		if(maxAct < sendAct)
		{
			// Only a value strictly above the maximum gets coloured; the text is wrapped in NGUI
			// colour markup, with "[-]" ending the colour before the slash.
			leftAPText = "[FF8855]" + actText + "[-]/ " + maxActText;
		}

		OokamiUtil.SetLabelS(m_staminaNum, leftAPText);

		// 行動力経験回復タイマー
		m_ActAllRecoveryTime = param.actionAllRecoveryTime;
		// This test uses m_myData's ActionPt/ActionPtMax, not the param snapshot used above. The
		// label is also written right after StartTimer so it shows before the first tick, using
		// total seconds / 60 % 3 and seconds % 60. Example: 250 s gives 4 % 3 = 1 and 10, so
		// "1:10".
		if (m_myData.ActionPtMax > m_myData.ActionPt) {
			m_timer.gameObject.SetActive(true);
            m_timerView.StartTimer(m_ActAllRecoveryTime, 1, (ts) =>
            {
                // HHMMSSに表示は変える
                int MinTimes = (int)ts.TotalMinutes % 3;
                int SecTimes = ts.Seconds;
                OokamiUtil.SetLabelS(m_timer, MinTimes + ":" + SecTimes.ToString("D2"));

                // Each tick works out AP from the TimeSpan: TotalSeconds / actionPointTime steps,
                // plus one, taken from the maximum. Example: max 10, actionPointTime 180, 400 s
                // gives 2 steps, so AP 7. The result is written back into m_myData.ActionPt.
                int DeltaID = (int)ts.TotalSeconds / param.actionPointTime;
                int Result_Num = m_myData.ActionPtMax - (DeltaID + 1);

                m_myData.ActionPt = Result_Num;
                string TopValue = m_myData.ActionPtMax.ToString();
                string BottomValue = Result_Num.ToString();
                string Ans = string.Format(TextGetter.Get("Format_Slash"), BottomValue, TopValue);

                // 行動力に対して回復中につき減らしていく
                OokamiUtil.SetLabelS(m_staminaNum, Ans);
                m_actPtGage.Initialize(Result_Num, m_myData.ActionPtMax, Ans);
            }, () =>
            {
                // タイマー非表示の処理
                m_timer.gameObject.SetActive(false);

                // 行動力を最大値に戻す（超えてる場合はだめですので補正）
                string ResultAnsMaxActPt = string.Format(TextGetter.Get("Format_Slash"), m_myData.ActionPt > m_myData.ActionPtMax ? m_myData.ActionPt : m_myData.ActionPtMax, m_myData.ActionPtMax);
                // When the timer completes, the label shows the larger of the current AP and the
                // maximum over the maximum, so an over-max value is kept; the gauge is drawn full.
                OokamiUtil.SetLabelS(m_staminaNum, ResultAnsMaxActPt);
                m_actPtGage.Initialize(m_myData.ActionPtMax, m_myData.ActionPtMax, ResultAnsMaxActPt);
            },true);

			// 3分はタイマーをいきなり特化とさせない処置をとる
			OokamiUtil.SetLabelS(m_timer, (m_ActAllRecoveryTime / 60 % 3) + ":" + (m_ActAllRecoveryTime % 60).ToString("D2"));
		}

		// 行動力ゲージ
		string actPtText = string.Format(TextGetter.Get("Format_Slash"), param.actPt, param.maxActPt);

		// The gauge is first drawn from the param snapshot; if the timer started above, its tick
		// callback replaces this with the computed value.
		m_actPtGage.Initialize(param.actPt, param.maxActPt, actPtText);

		if(m_myData.PotionMaxExp != 0)
		{
			// 演出表示
			m_expGage.SetForegroundSprite(true);
			
			// With an experience potion active, the gauge shows potion progress and its text is
			// the amount left until full. Example: 300 of 500 shows "200".
			int betweenExp = m_myData.PotionMaxExp - m_myData.PotionExp;
			
			m_expGage.Initialize(m_myData.PotionExp, m_myData.PotionMaxExp, betweenExp.ToString());
			// A full potion shows the max-rank text on a full 1/1 gauge, plays the max effect only
			// if m_isMaxEffect allows it, and hides the next-unit marker.
			if(betweenExp == 0){
				m_expGage.Initialize(1, 1, TextGetter.Get("Header_ExpGageMaxRank"));
				if(m_isMaxEffect == true)
				{
					m_expGage.SetMaxLevelEffect(true);
				}
				else
				{
					m_expGage.SetMaxLevelEffect(false);
				}
				m_nextUnit.SetActive(false);
			}else{
				m_expGage.SetMaxLevelEffect(false);
				m_nextUnit.SetActive(true);
			}
		}
		else
		{
			// 経験値ゲージ
			// 残りexpを計算する
			string expText = string.Format(TextGetter.Get("Header_ExpGage"), param.exp);

			// ゲージ描画
			m_expGage.Initialize(param.exp, param.maxActPt, expText);
			
			m_expGage.SetForegroundSprite(false);
			
			// for Ranking Expのゲージ表示
			MasterUserLevel.MasterUserLevelData levelMstData = MasterUserLevel.Get(m_myData.Level.ToString());
			// The level master row is looked up by the level as a string; if there is no row, the
			// gauge keeps the values set just above.
			if(levelMstData!=null){
				if (levelMstData.next_exp == 0) {
					m_expGage.Initialize(1, 1, TextGetter.Get("Header_ExpGageMaxRank"));
					m_expGage.SetForegroundSprite(true);
					if(m_isMaxEffect == true)
					{
						m_expGage.SetMaxLevelEffect(true);
					}
					else
					{
						m_expGage.SetMaxLevelEffect(false);
					}
					m_nextUnit.SetActive(false);
					
				} else {
					// Progress is measured within the current level. Example: Exp 1500, total_exp
					// 1200, next_exp 500 gives 300/500, with text "200". A next_exp of zero is
					// handled above as the max level.
					int userTotalExp = m_myData.Exp - levelMstData.total_exp;
					m_expGage.Initialize(userTotalExp, levelMstData.next_exp, (levelMstData.next_exp - userTotalExp).ToString());
				}
			}
		}
		// BPゲージ
		string gbpPtText = string.Format(TextGetter.Get("Format_Slash"), param.gbp, param.maxGbp);
		m_gbpPtGage.Initialize(param.gbp, param.maxGbp, gbpPtText);
				
		// A maximum of zero or less shows "-" instead of a "current/max" pair.
		if(m_myData.GbpMax <= 0)
		{
			OokamiUtil.SetLabelS(m_gbpNum, "-");
		}
		else
		{
			OokamiUtil.SetLabelS(m_gbpNum, m_myData.Gbp + "/" + m_myData.GbpMax);
		}
	}

	void ActTimeTimer()
	{

	}

	/// <summary>
	/// Gets the height.
	/// </summary>
	/// <returns>The height.</returns>
	public int GetHeight()
	{
		// m_backgroudのサイズを優先する。
		return m_background.height;
	}

	/// <summary>
	/// Hidden means shifted up by the background height; shown is the origin. Both tweens go
	/// between these two points.
	/// </summary>
	Vector3 GetToPos(bool hide)
	{
		if (hide == true)
		{
			return new Vector3(0f, GetHeight(), 0f);
		}
		else
		{
			return Vector3.zero;
		}
	}

	/// <summary>
	/// 残骸版
	/// </summary>
	public void Reload() 
	{
	}

	/// <summary>
	/// 残骸版
	/// </summary>
	public void ShowDetailLayout()
	{
	}

	public void Show()
	{
		// m_isOpen makes repeated Show calls do nothing, so a slide already under way is not
		// restarted.
		if(m_isOpen){
			return;
		}

		m_isOpen = true;

		m_hide = false;
		m_runAnimation = true;
		// The header is placed at the opposite end first, so the tween in Update always covers the
		// full distance.
		base.gameObject.transform.localPosition = GetToPos(!m_hide);
	}

	public void Hide()
	{
		// This mirrors Show: it returns if already closed, otherwise it jumps to the shown
		// position and slides up to the hidden one.
		if(!m_isOpen){
			return;
		}

		m_isOpen = false;

		m_hide = true;
		m_runAnimation = true;
		base.gameObject.transform.localPosition = GetToPos(!m_hide);
	}

	#region appDriver
	public void ShowAppDriverBtn(string path = null)
	{
		// pathがnullだった場合の対処
		if (string.IsNullOrEmpty(path) == true) 
		{
			// A null or empty path is treated as a request to hide the popup instead of loading.
			HidePopup();
			return;
		}
		
		LoadAppDriverTex(path);
	}

	public void InterceptShowAppDriver()
	{
		m_showPopupIntercept = true;
	}

	private void LoadAppDriverTex(string path)
	{
		// Clearing the intercept here means an InterceptShowAppDriver call only affects a load
		// that is already under way.
		m_showPopupIntercept = false;

		// nullをセットしとかないとおかしい見た目になる
		m_appdriverBtnTex.mainTexture = null;

		// On success the texture is applied first, and the popup is shown only if no intercept
		// arrived meanwhile. On failure the popup object is deactivated without a slide.
		AppDriverManager.LoadTexture(AppDriverManager.eAppDriverBtnState.Gacha, path, 
			(tex2D) => 
			{
				// 読み込んだテクスチャを貼る
				m_appdriverBtnTex.mainTexture = tex2D;

				// 読み込み完了してて更にインターセプトが有効の場合は表示処理を止める
				if (m_showPopupIntercept == true) 
				{
					return;
				}

				// おかしい見た目になってるのでちゃんと最後のテクスチャが貼られた時点で表示させる
				ShowPopup();
			},
			() => 
			{
				// 読み込み失敗時
				m_appdriverBtnObj.SetActive(false);
			}
		);
	}

	private void ShowPopup()
	{
		// The max-effect flag and the header refresh run before the guard, so they take effect
		// even when the popup is already open.
		IsVisibleMaxEffect(false);
		MenuManager.Instance.UpdateHeaderView();

		// 大きいポップアップ表示中は実行しない
		if (m_isOpenPopup == true) 
		{
			return;
		}

		// Marking the popup open before the slide starts keeps a second ShowPopup during the tween
		// from restarting it.
		m_isOpenPopup = true;
		m_hidePopup = false;
		m_runAnimationOverlay = true;
		m_appdriverBtnObj.transform.localPosition = GetToPos(!m_hidePopup);

		// デフォは閉じてるので、ここで開ける
		m_appdriverBtnObj.SetActive(true);
	}

	public void HidePopup()
	{
		// This turns the max effect back on and refreshes the header, even when the popup is
		// already closed.
		IsVisibleMaxEffect(true);
		MenuManager.Instance.UpdateHeaderView();

		// 大きいポップアップ表示中ではない場合は実行しない
		if ( m_isOpenPopup == false ) 
		{
			return;
		}

		m_isOpenPopup = false;
		m_hidePopup = true;
		m_runAnimationOverlay = true;
		// The popup starts from its shown position and slides to hidden; Update deactivates it at
		// the end.
		m_appdriverBtnObj.transform.localPosition = GetToPos(!m_hidePopup);
		// 非表示はアニメーション終了時にUpdateで行う
	}

	public void EnableButtons(bool val)
	{
		// Buttons are disabled by turning the tap-guard object on, and enabled by turning it off.
		m_tapGuard.SetActive(!val);
	}

	/// <summary>
	/// AppDriverボタンが押されたとき
	/// </summary>
	public void OnClickAppDriver() 
	{
		AppDriverManager.OpenOfferWall();
	}

	#endregion

	/// <summary>
	/// 開いてたら隠す、閉じてたら開く
	/// </summary>
	public void ShowOrHide()
	{
		// This toggles based on m_hide, while Show and Hide themselves check m_isOpen.
		if (m_hide == true) 
		{
			Show();
		} 
		else 
		{
			Hide();
		}
	}

	public TitleBarPrefab GetTitleBar()
	{
		// The flag is flipped before the lookup, so calls go 1, 0, 1, ... starting from false.
		m_bTitleBarFlg = !m_bTitleBarFlg;
		return m_TitleBars[ m_bTitleBarFlg ? 1 : 0 ];
	}

	/// <summary>
	///  リボンを消すかどうか
	/// </summary>
	public void RanstarRibbonInVisible(){

        // This clears the ribbon on whatever header the current scene returns, which need not be
        // this instance; nothing happens when the scene has no header.
        HeaderView Header = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader();
        if (Header != null)
        {
            Header.GetItemBoostRibbon.RanstarDisplayClear();
        }
    }

    #region EventFunction

    /// <summary>
    /// ギルドボタン
    /// </summary>
    public void OnClickGuild()
	{
		// チュートリアルの場合そのままreturn
		if( TutorialManager.Instance.IsTutorial == true )
		{
			// During the tutorial the header buttons do nothing; the profile, item and shop
			// handlers below use the same check.
			return;
		}

		// @ingame時はシーン遷移しない
		if( SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo() == (int)SceneManager.eScreenState.MatchingGroupScreen || 
			SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo() == (int)SceneManager.eScreenState.BattleMenuGroupScreen || 
			SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo() == (int)SceneManager.eScreenState.BattleResultGroup ||
			SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo() == (int)SceneManager.eScreenState.BattleResultGroup2)
		{
			// In matching, battle-menu and either battle-result screen, no header button changes
			// the screen.
			return;
		}

		OokamiSoundManager.PlaySeOk();
        RanstarRibbonInVisible();
        
		// Members and non-members both must pass the rank check. Only members then go through
		// TransitionsCheck before the coroutine runs on MenuManager.
		if(PlayerManager.Instance.GetMyData().IsBelongGuild()) {

            /// ギルド遷移チェック
            if (GuildDataManager.IsValidGuildMenuTransition() == false)
            {
                // ギルド画面へ遷移できない
                string param = string.Format(TextGetter.Get("Guild_Menu_Valid_Transition_Error"), GuildDataManager.GetGuildMenuTransitionValidRank());
                ((MenuManager)MenuManager.Instance).ShowPopupOneBtnPlane("", param);
                return;
            }

            GuildDataManager.SetCallApiForGuildInfo(true);

            // The footer popup is hidden only after the check passes, so a failed check leaves the
            // current screen unchanged.
            TransitionsCheck((result) =>
            {
                // 遷移チェック結果が通らなければ終了
                if (result == false)
                {
                    return;
                }

                // フッターポップアップを非表示にする
                SceneManager.Instance.m_CurrentScene.GetFooter().HidePopup();

                MenuManager.Instance.StartCoroutine(ApplicationLayerManager.TransitionGuildMenuGroupScreen(SceneManager.eScreenState.GuildMenu));
            });
		} else {

            /// ギルド遷移チェック
            if (GuildDataManager.IsValidGuildMenuTransition() == false)
            {
                // ギルド画面へ遷移できない
                string param = string.Format(TextGetter.Get("Guild_Menu_Valid_Transition_Error"), GuildDataManager.GetGuildMenuTransitionValidRank());
                ((MenuManager)MenuManager.Instance).ShowPopupOneBtnPlane("", param);
                return;
            }

            // Non-members skip TransitionsCheck and go straight to the guild information office
            // screen.
            GuildDataManager.SetCallApiForGuildInfo(true);

			// フッターポップアップを非表示にする
			SceneManager.Instance.m_CurrentScene.GetFooter().HidePopup();
			ScreenTransitions(SceneManager.eScreenState.GuildMenuGuildInformationOffice);
		}
	}

	/// <summary>
	/// プロフィールボタン
	/// </summary>
	public void OnClickProfile()
	{
		// チュートリアルの場合そのままreturn
		if( TutorialManager.Instance.IsTutorial == true )
		{
			return;
		}
		// @ingame時はシーン遷移しない
		if( SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo() == (int)SceneManager.eScreenState.MatchingGroupScreen || 
			SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo() == (int)SceneManager.eScreenState.BattleMenuGroupScreen || 
			SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo() == (int)SceneManager.eScreenState.BattleResultGroup ||
			SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo() == (int)SceneManager.eScreenState.BattleResultGroup2)
		{
			return;
		}

		OokamiSoundManager.PlaySeOk();
        RanstarRibbonInVisible();

        // フッターポップアップを非表示にする
        SceneManager.Instance.m_CurrentScene.GetFooter().HidePopup();

		ScreenTransitions(SceneManager.eScreenState.OtherProfileMenu);
	}

	/// <summary>
	/// アイテムボタン
	/// </summary>
	public void OnClickItem()
	{
		// チュートリアルの場合そのままreturn
		if( TutorialManager.Instance.IsTutorial == true )
		{
			return;
		}

		// @ingame時はシーン遷移しない
		if( SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo() == (int)SceneManager.eScreenState.MatchingGroupScreen || 
			SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo() == (int)SceneManager.eScreenState.BattleMenuGroupScreen || 
			SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo() == (int)SceneManager.eScreenState.BattleResultGroup ||
			SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo() == (int)SceneManager.eScreenState.BattleResultGroup2)
		{
			return;
		}

		OokamiSoundManager.PlaySeOk();

		// The two constant item IDs fill the dialog's two item buttons, in that order.
		ShowItemBoostDialog(ITEM_PORTION_MSTID, ITEM_HARFPORTION_MSTID);

	}

    /// <summary>
    /// アイテムダイアログの呼び出し
    /// </summary>
    private void ShowItemBoostDialog(int Item1MstId, int Item2MstId)
    {
		// 誠ぽ
		if(PlayerManager.Instance.GetMyData().CheckUserItem(Item1MstId) > 0)
		{
			// An item button counts as usable only when the player holds more than zero of that
			// item.
			m_isItem1Use = true;
		}
		else
		{
			m_isItem1Use = false;
		}

		// 極上誠ぽ
		if(PlayerManager.Instance.GetMyData().CheckUserItem(Item2MstId) > 0)
		{
			m_isItem2Use = true;
		}
		else
		{
			m_isItem2Use = false;
		}

		// EXP to 行動力
		if(m_myData.PotionMaxExp == 0 || m_myData.PotionExp != m_myData.PotionMaxExp)
		{
			// EXP-to-AP recovery is offered only when a potion exists (maximum not zero) and it is
			// full; any other case takes the help path.
			m_isExpToRecovery = false;
		}
		else if(m_myData.PotionMaxExp != 0 && m_myData.PotionExp == m_myData.PotionMaxExp)
		{
			m_isExpToRecovery = true;
		}

		// boost ditailのMstID取得
		m_Item1MstData = MasterItem.Get(Item1MstId.ToString());
		// Both master rows must exist, because their names are read when the dialog is built.
		m_Item2MstData = MasterItem.Get(Item2MstId.ToString());

		/// ダイアログの表示
		SingletonMonoBehaviour<MenuManager>.Instance.ShowItemBoostDialog( 
            TextGetter.Get("Boost_Title_AP"),
            m_Item1MstData.name,
            m_Item2MstData.name,
            TextGetter.Get("Boost_Item_EXP_Portion"),
            m_isItem1Use,
            m_isItem2Use,
            m_isExpToRecovery,
            true,
            () => 
            {
            // callback
            // Right Button
            if(m_isItem1Use==true){
					// Each button calls the use flow when its flag is set. Otherwise the first two
					// buttons go to the shop prompt and the third to the help popup.
					ItemUseSet(m_Item1MstData);
				}else{
					NotItemUse(m_Item1MstData);
				}
			},() => {
					// Left Button
					if(m_isItem2Use==true){
						ItemUseSet(m_Item2MstData);
					}else{
						NotItemUse(m_Item2MstData);
					}
			},() => {
					// Under Button
					if(m_isExpToRecovery==true){
						ExpToRecovry();
					}else{
						ExpToRecovryHelp();
					}
			});
    }

	/// <summary>
	/// 所持してないアイテムを使用選択された時の動作
	/// </summary>
	/// <param name="item">所持してないアイテム</param>
	private void NotItemUse(MasterItem.MasterItemData item){
			// The right button goes to the shop, and the left one reopens the item dialog through
			// Error.
			string param = string.Format(TextGetter.Get("Gacha_ErrorShop"),item.name);
			
			/// ダイアログの表示
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane( 
              TextGetter.Get("Boost_Title_AP"),
              param,
              MoveItemShop,
              TextGetter.Get("Dialog_DefaultBtn_Right"),
              Error,
              TextGetter.Get("Dialog_DefaultBtn_Left")
            );
	}

	/// <summary>
	/// エラー時の処理
	/// </summary>
	private bool Error(){
		// Reopening the item dialog recomputes all usage flags from current data.
		OnClickItem();
		return true;
	}

	/// <summary>
	/// 誠のブーストドリンク購入画面へ
	/// </summary>
	/// <returns><c>true</c>, if item shop was moved, <c>false</c> otherwise.</returns>
	private bool MoveItemShop(){
		OokamiSoundManager.PlaySeOk();

		// リボンを消すかを選択する
		HeaderView Header = SceneManager.Instance.m_CurrentScene.GetHeader();
		if (Header != null)
		{
			Header.GetItemBoostRibbon.RanstarDisplayClear();
		}
		
		// Screen numbers are grouped by integer division by 1000. For the group giving 2, the shop
		// item screen is reached directly without fetching the shop list.
		if( (SceneManager.Instance.m_CurrentScene.GetCurrentScreenNo() / 1000) == 2 ){

			// フッターポップアップを非表示にする
			SceneManager.Instance.m_CurrentScene.GetFooter().HidePopup();
			// ショップ内の場合はトータルで２つ以上は同じページにいるので飛ばす
			SceneManager.Instance.ScreenTransitions(SceneManager.Instance.m_CurrentScene.GetCurrentScreenNo(), (int)SceneManager.eScreenState.ShopItemMenu);

		}else{
			// ショップ処理
			NetworkAPI_ShopItemList param = new NetworkAPI_ShopItemList();
			Hashtable parameter = new Hashtable();
			parameter["usr_user_id"] = PlayerManager.Instance.GetMyData().UserId;
			// Only the first shop entry with ShopCd 2 is prepared and transitioned to. An empty
			// list, or one with no match, leaves the screen as it is, and a failure is ignored.
			param.Run(parameter, true, (api)=>{
				List<ShopListData> data = ((NetworkAPI_ShopItemList)api).GetShopListData();
				foreach(ShopListData cnd in data){
					if(cnd.ShopCd==2){
						// アイテムのほうに飛ばす
						SceneManager.Instance.SetTransferData("IsGardenItemBoostTransition", 1);
						ShopListData shopData = cnd;
						ShopMenuItem.Prepare(shopData);
						SceneManager.Instance.ScreenTransitions(SceneManager.Instance.m_CurrentScene.GetCurrentScreenNo(), (int)SceneManager.eScreenState.ShopItemMenu);
						break;
					}
				}
			}, (api)=>{});
		}		

		return true;
	}

		/// <summary>
		/// アイテムを使用選択されたとき
		/// </summary>
		/// <param name="item">Item.</param>
		private void ItemUseSet(MasterItem.MasterItemData item){
			
			// A null master row means nothing is shown.
			if(item == null){
				return;
			}
			
			UserItemData userData = PlayerManager.Instance.GetMyData().GetUserItem(item.mst_id);
			
			// アイテムが使えるかどうか
			// ここではアイテムを使用していいかの問いかけだけしておく
			string param = string.Format(TextGetter.Get("OtherItem_ItemUseText"), item.name);
			
			//今回のアイテムのポップアップのメッセージに出したい
			m_PopupMessage = param;
			
			// The user's item record is handed over by scene transfer data under "ItemData",
			// before the confirmation popup opens.
			SceneManager.Instance.SetTransferData("ItemData", userData);
			
			BaseDialog.stDialogEntity iface = new BaseDialog.stDialogEntity();
			iface.btnType = BaseDialog.eBtnType.OkNg;
			iface.btnFunc = delegate(int i) {
				
				switch (i) {
				// Button 0 goes back to the item dialog and button 1 sends the use request;
				// buttons 2 and 3 only close the popup, since every branch returns true.
				case 0:
					// アイテムダイアログに戻る
					OnClickItem();
					break;
				case 1:
					// アイテム使用する
					SendItemUseAPI(item.mst_id);
					break;
				case 2:
					break;
				case 3:
					break;
				}
				return true;
			};
			
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.ItemPopUp, iface);

		}

		/// <summary>
		/// アイテムを使用
		/// </summary>
		private void SendItemUseAPI(int mst_item_id)
		{	
			// アイテムを使用できる状態でない場合のAPIを実行しないようにする
			NetworkAPI_UseItem param = new NetworkAPI_UseItem();
			// The item id is sent as a string together with the user id.
			Hashtable parameter = new Hashtable();
			parameter["usr_user_id"] = PlayerManager.Instance.GetMyData().UserId;
			parameter["mst_item_id"] = mst_item_id.ToString();
			param.Run (parameter, false, SuccessItemUse, FailedItemUse);
		}
		
		/// <summary>
		/// 適用後のパッチ適用が成功した時！
		/// </summary>
		/// <param name="api"></param>
		private void SuccessItemUse(NetworkAPI_Base api)
		{
			// responseから、use_itemを除きます。
			// item_cd が帰ってきているので、ゲームの内容ごとにデータを取得する。
			// エラー：Gelobalなエラー処理 OpErrorPopupPlane.cs で処理できる
			ResponseData dt = api.responce;
			Dictionary<string, object> dict = dt.GetResult();
			
			UserItemData.ItemCode ItemCode;
			// A response without "use_item" ends here with no popup. When it is present, the item
			// code and the server's message replace the earlier confirmation text.
			if(dict.ContainsKey("use_item"))
			{
				Dictionary<string, object> useItem = dict["use_item"] as Dictionary<string, object>;
				ItemCode = (UserItemData.ItemCode)DataGetter.GetDictDataIntZ(useItem, "item_cd");
				m_PopupMessage = DataGetter.GetDictData<String>(useItem, "item_message");
			}
			else
			{
				// Nothing is shown for this response.
				return;
			}

			// DataLayer Data Set
			switch (ItemCode) {
			// For AP recovery, the popup adds a line showing AP before and after, filled from the
			// API's before/after user data.
			case UserItemData.ItemCode.PORTION:
				MyUserData.stPlayerData fromParam;
				MyUserData.stPlayerData toParam;
				((NetworkAPI_UseItem)api).GetUserData(out fromParam, out toParam);

				// 表示を書き換える
				m_PopupMessage = m_PopupMessage + "\n\n" + string.Format(TextGetter.Get("Format_APRecoverMsg"), fromParam.actPt, toParam.maxActPt, toParam.actPt);
	
				SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, m_PopupMessage);
				break;

			// A gacha-type item hides the footer popup and goes to the gacha screen, with no
			// message.
			case UserItemData.ItemCode.GACHA:
				// フッターポップアップを非表示にする
				SceneManager.Instance.m_CurrentScene.GetFooter().HidePopup();
				ScreenTransitions(SceneManager.eScreenState.GachaMenu2);
				break;

			case UserItemData.ItemCode.ITEM:
				// 使用したらポップアップ文を出す
				SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, m_PopupMessage);
				break;

			default:
				// アイテム持っていなくても成功してしまっていた || サーバ側BUG
				SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, m_PopupMessage);
				break;
			}
		}
		
		/// <summary>
		/// アイテム使用失敗！
		/// </summary>
		/// <param name="api"></param>
		private void FailedItemUse(NetworkAPI_Base api)
		{
		}

    /// <summary>
    ///  所持してない場合とウェイト中でない場合の表示
    /// </summary>
    private void ExpToRecovryHelp()
    {
        // 経験値回復ポーションを持っていない
        if(m_myData.PotionMaxExp == 0)
        {
			// With no potion, the "Hint2" text is shown; with a potion that is not full, the
			// "Hint1" text. Either way, OK reopens the item dialog.
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("Boost_Title_AP"), TextGetter.Get("Boost_Item_EXP_Portion_DialogHint2"), () => {
				OnClickItem();
				return true;
			});
        }
        else if(m_myData.PotionMaxExp != 0 && m_myData.PotionExp != m_myData.PotionMaxExp)
        {
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("Boost_Title_AP"), TextGetter.Get("Boost_Item_EXP_Portion_DialogHint1"), () => {
				OnClickItem();
				return true;
			});
		}
    }

    /// <summary>
    ///  AP回復してあげるダイアログの表示
    /// </summary>
    private void ExpToRecovry()
    {
		// The right button starts the recovery request; the left button returns to the item
		// dialog.
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane(
            TextGetter.Get("Boost_Title_AP"), 
			TextGetter.Get("Boost_Item_EXP_Portion_UseDialogMessage"), 
			() => {
                APRecovry();
                return true;
			}, 
			TextGetter.Get("Dialog_DefaultBtn_Right"), 
			() => {
				OnClickItem();
				return true;
			}, 
			TextGetter.Get("Dialog_DefaultBtn_Left")
			);
    }

    /// <summary>
    /// API発行
    /// </summary>
    private void APRecovry()
    {
        // The request takes no parameters here; both result handlers are empty, so nothing on
        // screen changes after it returns.
        NetworkAPI_UserExpPotionRecovery param = new NetworkAPI_UserExpPotionRecovery();
        param.Run(APRecovrySuccess, APRecovryFaild);
    }

    /// <summary>
    /// 行動力回復API--成功
    /// </summary>
    /// <param name="api"></param>
    private void APRecovrySuccess(NetworkAPI_Base api)
    {
    }

    /// <summary>
    /// エラー時の処理
    /// </summary>
    private void APRecovryFaild(NetworkAPI_Base api)
    {
    }

    #endregion



    /// <summary>
    /// ショップボタン
    /// </summary>
    public void OnClickShop()
    {
        // チュートリアルの場合そのままreturn
        if (TutorialManager.Instance.IsTutorial == true)
        {
            return;
        }

        // @ingame時はシーン遷移しない
        if (SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo() == (int)SceneManager.eScreenState.MatchingGroupScreen ||
            SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo() == (int)SceneManager.eScreenState.BattleMenuGroupScreen ||
            SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo() == (int)SceneManager.eScreenState.BattleResultGroup ||
            SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo() == (int)SceneManager.eScreenState.BattleResultGroup2)
        {
            return;
        }

        // On the moon shop screen the shop button does nothing.
        if(SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo() == (int)SceneManager.eScreenState.ShopMoonMenu )
        {
            return;
        }

        OokamiSoundManager.PlaySeOk();
        RanstarRibbonInVisible();

        // 現在の画面が月ショップなら月ショップ用パラメータをセット
        SceneManager.eScreenState currentScreen = (SceneManager.eScreenState)SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo();
        if (currentScreen == SceneManager.eScreenState.ShopMainMenu)
        {
            // A transfer flag is set for the main shop screen before the transition, so the target
            // screen can tell it was opened from the header.
            SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("IsHeaderTransition", 1);
        }
        else if (currentScreen == SceneManager.eScreenState.ShopMoonMenu)
        {
            SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("IsInMoonHeaderTransition", 1);
        }

        // The move to the moon shop happens only after TransitionsCheck reports true.
        TransitionsCheck((result) =>
        {
            // 遷移チェック結果が通らなければ終了
            if (result == false)
            {
                return;
            }
            MenuManager instance = (MenuManager)MenuManager.Instance;
            instance.HeaderTransitionMoveMoonShop();
        });
	}

    /// <summary>
    /// 最大演出を非表示にするか
    /// </summary>
    public void IsVisibleMaxEffect(bool isMaxEffect = true)
    {
        // This only stores the flag; it takes effect the next time Init draws a full experience
        // gauge.
        m_isMaxEffect = isMaxEffect;
    }

	/// <summary>
	/// 演出を表示する
	/// </summary>
	/// <param name="resultPotionExp">経験値回復Itemで設定するべきの値</param>
	public void VisibleMaxEffect(int resultPotionExp, bool isMaxEffect = true)
	{
		//経験値回復のアイテムを使用していなければください
		if(m_myData.PotionMaxExp != 0 &&  m_myData.PotionMaxExp - resultPotionExp == 0)
		{
			// The effect is toggled only when a potion is active and resultPotionExp equals its
			// maximum; otherwise the gauge is left as it is.
			m_expGage.SetMaxLevelEffect(isMaxEffect);	
		}
	}

    /// <summary>
    ///  取得
    /// </summary>
    public RanstarItemBoost GetItemBoostRibbon
    {
        get
        {
            return m_RanstarItemBoost;
        }
    }

    /// <summary>
    /// メニュー遷移チェック処理を登録する
    /// </summary>
    public void SetTransitionsCheckDelegate(TransitonsCheckDelegate callback)
    {
        // Only one check is kept; registering again replaces it, and passing null restores the
        // default of always allowing.
        m_TransitionsCheckDelegate = callback;
    }

    /// <summary>
    /// メニュー遷移チェック実行
    /// </summary>
    private void TransitionsCheck(System.Action<bool> callback_result)
    {
        // With a registered delegate, the result comes from the delegate, which may answer later;
        // without one, the callback is run at once with true.
        if (m_TransitionsCheckDelegate != null)
        {
            m_TransitionsCheckDelegate(callback_result);
            return;
        }
        callback_result(true);
    }

}
