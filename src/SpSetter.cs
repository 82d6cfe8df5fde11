/*
 * Draws the player's SP panel as a label, a row of soul icons and a recovery countdown, all read
 * from the user data held by PlayerManager. Init stores an optional callback, paints the icons
 * from SpPt and then starts the timer. Each timer tick writes SpPt and SppAllRecoveryTime back
 * onto that shared user data and repaints the icons. OnClickItem opens the item dialog, re-runs
 * Init when it returns and passes the API object on to the stored callback.
 */
using UnityEngine;
using System;

/// <summary>
/// SpSetter
/// </summary>
public class SpSetter : MonoBehaviour
{
	//########## 定数 ##########
	/** 有効なSPアイコンを示すスプライト名 */
	private const string CONST_SP_SOUL_NAME_ENABLE = "raidbattle_icon_soulon01";
	/** 無効なSPアイコンを示すスプライト名 */
	private const string CONST_SP_SOUL_NAME_DISABLE = "raidbattle_icon_souloff01";
	/** 有効な最大数以上用SPアイコンを示すスプライト名 */
	private const string CONST_SP_SOUL_NAME_ENABLE_REDUNDANT = "raidbattle_icon_soulon02";
	/** SPパネルの背景を示すスプライト名 */
	private const string CONST_SPRITE_NAME_BG_RAID = "raidbattle_frame_soul01";
	/** SPパネルの背景を示すスプライト名 */
	private const string CONST_SPRITE_NAME_BG_SINGLE_BATTLE = "autoOff";

	//########## メンバ変数 ##########
	/** SPテキスト */
	[SerializeField]
	private UILabel
		m_lblSpText;
	/** タイマーテキスト */
	[SerializeField]
	private UILabel
		m_lblTimer;
	[SerializeField]
	private TimerView
		m_timerView;

	/** SPアイコン */
	[SerializeField]
	private UISprite[]
		m_sprSpSouls = new UISprite[OokamiConst.CONST_SP_MAX_POINT];

	private Action<NetworkAPI_Base> m_callback;

	public void Init(Action<NetworkAPI_Base> callback = null)
	{
		m_callback = callback;
		//ラベル名セット
		OokamiUtil.SetLabelSSM(m_lblSpText, TextGetter.Get("Quest_RaidMain_Sp"));
		//SPの数によって、アイコン描画を変化させる。
		SetSpSouleSprite();
		//SPタイマー描画
		SetTimer();
	}

	/// <summary>
	/// SPアイコンのスプライト名をセットする
	/// </summary>
	private void SetSpSouleSprite()
	{
		//有効なSPアイコンを描画
		for (int l_i = 0; l_i < SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SpPt; l_i++)
		{
			//i がSP回復力を指定する場合
			if ((l_i >= OokamiConst.CONST_SP_MAX_POINT) && (l_i < OokamiConst.CONST_SP_CURE_MAX_POINT))
			{
				//余りを求める。
				int l_tmp = l_i % OokamiConst.CONST_SP_MAX_POINT;
				//赤い花形のアイコンを表示する。
				m_sprSpSouls[l_tmp].spriteName = CONST_SP_SOUL_NAME_ENABLE_REDUNDANT;
			}
			//通常SPアイコンの場合
			else 
			{
				// Below the max, each point lights the icon with its own index.
				m_sprSpSouls[l_i].spriteName = CONST_SP_SOUL_NAME_ENABLE;
			}
		}
		//無効なSPアイコンを描画
		for (int l_i = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SpPt; l_i < OokamiConst.CONST_SP_MAX_POINT; l_i++)
		{
			// Starts at SpPt, so this does nothing once SpPt reaches the max.
			m_sprSpSouls[l_i].spriteName = CONST_SP_SOUL_NAME_DISABLE;
		}
	}


	/// <summary>
	/// タイマーラベルをセットする
	/// </summary>
	private void SetTimer()
	{
		// Stops any countdown left running by an earlier Init before a new one starts.
		m_timerView.Pause();
		MyUserData myUser = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();

		int remainSeconds = myUser.SppAllRecoveryTime;
		// Only an SP total below the max runs a countdown; otherwise the full text is shown.
		if (myUser.SpPt < OokamiConst.CONST_SP_MAX_POINT)
		{
			m_timerView.StartTimer(
				remainSeconds,
				1.0f,
				(ts) => {
					// Example: with SppHealTime 300 and 650 seconds left, spCure is 2, the label
					// shows 0:50 and SpPt becomes the max minus 3.
					int spCure = (int)ts.TotalSeconds / myUser.SppHealTime;
					TimeSpan work = new TimeSpan(0, 0, (int)ts.TotalSeconds - (myUser.SppHealTime * spCure));
					int minutes = (int)work.TotalMinutes;
					int seconds = work.Seconds;
					OokamiUtil.SetLabelS(m_lblTimer, minutes + ":" + seconds.ToString("D2"));

					//マイユーザデータ上のSPを書き換える。
					int spPoint = OokamiConst.CONST_SP_MAX_POINT - (spCure + 1);
					// SetSpSouleSprite reads SpPt from this same user data, so it must be written
					// first.
					myUser.SpPt = spPoint;
					//SPアイコンを書き換える。
					SetSpSouleSprite();

					//再度開始した時の残り経過秒数を再設定
					myUser.SppAllRecoveryTime = (int)ts.TotalSeconds;

				},
				() => {
					OokamiUtil.SetLabelS(m_lblTimer, TextGetter.Get("Quest_RaidMain_SpFull"));

					//マイユーザデータを満タン状態にし、SPアイコンを書き換える。
					myUser.SpPt++;
					// Completion adds the last point and clears the remaining time.
					SetSpSouleSprite();
					myUser.SppAllRecoveryTime = 0;

				},
				true);
		}
		else
		{
			OokamiUtil.SetLabelS(m_lblTimer, TextGetter.Get("Quest_RaidMain_SpFull"));

		}
	}

	/// <summary>
	/// アイテムボタン押下処理
	/// </summary>
	public void OnClickItem()
	{
		OokamiSoundManager.PlaySeOk(0);

		//アイテム使用ダイアログ生成
		QuestRaidDataManager.ShowItemBoostDialog((NetworkAPI_Base api) =>
			{
				//再描画
				Init(m_callback);
				// The callback is null when Init was called without one.
				if (m_callback != null)
				{
					m_callback(api);
				}
			});
	}
}
