/*
 * Reports an install (CPI) and later conversion points (CPA) through eeafPlugin, with CSID as the
 * first argument of both. Each Awake initializes the plugin, and each OnEnable queues a CPI send
 * that sets finishCPI once the plugin call is made.
 */
using UnityEngine;
using System.Collections;

public class EEAFManager : SingletonMonoBehaviour<EEAFManager> {

	//CPIとCPAでだけ使用する
	private const int CSID = 0;

	// EEAFのタグを確認するための列挙子
	public enum eTrackingPoint {
		AfterTutorialGacha = 1,  // チュートリアル直後のガチャを終えた瞬間
		TutorialEnd,  // チュートリアル完了時
		MoonPurchase120,  // ムーン購入イベント１２０課金時
		MoonPurchase620,  // ムーン購入イベント６２０課金時
		MoonPurchase1320,  // ムーン購入イベント１３２０課金時
		MoonPurchase2700,  // ムーン購入イベント２７００課金時
		MoonPurchase6100,  // ムーン購入イベント６１００課金時
		MoonPurchase10500,  // ムーン購入イベント１０５００課金時
		MoonPurchaseOther,  // ムーン購入イベントその他分額課金時
	}

	// EEAFにインストール直後は発行しなければならないので、
	// その場をつくるためにプロパティで管理
	public bool finishCPI { get; set; }

	private void ADINIT()
	{
		eeafPlugin.ADINIT();
	}

	public void SendCPI()
	{
		StartCoroutine(SendCPIProc());
	}

	private IEnumerator SendCPIProc() {
		yield return null;
		eeafPlugin.CPI(CSID.ToString(), "okami-hime", "eeaf", string.Empty);
		yield return null;

		// CPIは一度送ったらそれ以上送っちゃダメなので、直ぐ止める。
		finishCPI = true;
	}

	public void SendCPA(eTrackingPoint cp, string uid = "", string sales = "")
	{
		// The point is sent as its number, so TutorialEnd becomes "2"; uid and sales default to
		// empty strings.
		eeafPlugin.CPA(CSID.ToString(), ((int)cp).ToString(), uid, sales);
	}

	//　SingletonMonoBehaviourで実装されてる関数を置き換える
	private new void	Awake()
	{
		// Read before base.Awake so that a true isInstance afterwards, with a false value here,
		// shows this object became the instance during this call; ADINIT runs either way.
		bool isAlreadyLaunch = isInstance;
		base.Awake();
		// 自分が一番古い子だったとき（つまり親（自分）がまだなかったとき）
		if( !isAlreadyLaunch && isInstance )
		{
			DontDestroyOnLoad(this);
		}
		// 表示にバナー広告を伴うアプリにおける表示画面を1つのActivityで完結しているアプリを除き、
		// ADINIT()はすべての表示用ActivityのonCreateメソッド内で実行する
		ADINIT();
	}

	//　SingletonMonoBehaviourのStart()を封印し、OnEnable()に変更しておく
	void	OnEnable()
	{
		SendCPI();
	}
}
