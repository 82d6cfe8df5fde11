/*
 * Shows the guild battle record for one battle room. PreActions starts OnCallApi on MenuManager,
 * which reads the room id from SceneManager's transfer store and waits for the
 * NetworkAPI_BattleRecord reply. It then builds the list from the battle list and reports the
 * entry result through m_PreActionCallback. The return button always goes to the battle result
 * screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ギルドバトル(成績画面).
/// </summary>
public class GuildMenuGuildBattlePerformance : OokamiBaseMenu
{
	private const string TRANSFER_DATA_TAG = "GuildMenuGuildBattlePerformance";

	public struct TransferData
	{
		public TransferData(long inBattleRoomId)
		{
			battle_room_id = inBattleRoomId;
		}
		public long battle_room_id { get; private set; }
	}
	
	public static void SetTransferData (TransferData data)
	{
		// OnCallApi reads this back under the same tag, so it must be set before moving to this
		// screen.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData(TRANSFER_DATA_TAG, data);
	}
	
	private new void Awake ()
	{
		SetScreenNo (SceneManager.eScreenState.GuildMenuGuildBattlePerformance);
		
		m_PreLoadList.Add(m_ScreenNo);
		m_PreLoadList.Add((int)SceneManager.eScreenState.MainMenuHeaderMenu);
		m_PreLoadList.Add((int)SceneManager.eScreenState.GuildMenu);
		m_PreLoadList.Add((int)SceneManager.eScreenState.GuildMenuGuildBattleResult);
	}
	
	/// <summary>
	/// 初期化.
	/// </summary>
	void Start()
	{
		// Registered once in Start, so every later list build extends the last container.
		m_creator.SetInitFinishCallback (ScrollListInitCallback);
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
	void OnDisable()
	{}
	
	/// <summary>
	/// アクティブステート変更コールバック.
	/// </summary>
	void OnEnable()
	{
		base.OnEnable();
		SetupTitleBar(OnClickReturn, null, 0.0f);
	}
	
	/// <summary>
	/// 事前に一度だけ行われる初期化処理（毎回行われるとメモリ消費大となってしまうため、画面遷移等の処理では不可能だと判断します ）
	/// </summary>
	public override void PreviousInit ()
	{
		int footerHeight = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
		// Sizes the scroll list around the footer height.
		m_creator.AutoResize (-footerHeight, footerHeight + 30);
	}
	
	/// <summary>
	/// シーンに入る時にこちらが実行されます。
	/// </summary>
	override protected void PreActions ()
	{
		SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine (OnCallApi ());
	}

	private void ScrollListInitCallback ()
	{
		// 最下部コンテナの高さ分広げて、ボタンがスクロールに迷惑をかけないようにするか
		AddLastContainerPanelHeight (100);
	}

	IEnumerator OnCallApi()
	{
		GuildMenuGuildBattlePerformance.TransferData data = (GuildMenuGuildBattlePerformance.TransferData)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData (TRANSFER_DATA_TAG);

		NetworkAPI_BattleRecord battle_record = new NetworkAPI_BattleRecord ();
		// The reply callback clears isWait, and the loop below polls it once per frame until the
		// reply arrives.
		bool isWait = true;
		battle_record.Run(data.battle_room_id, 
			delegate(NetworkAPI_Base result){
				isWait = false;
				return;
			}
		);
		while(isWait)
			yield return null;
		
		// On error no list is built and scene entry is reported as failed.
		if (battle_record.IsError ()) {
			m_PreActionCallback(false);
			yield break;
		}
		
		List<BattleList> battle_list = battle_record.GetBattleList ();

		// The list is built before success is reported, so the screen opens with its items already
		// created.
		CreateList (battle_list);

		m_PreActionCallback(true);
	}

	/// <summary>
	/// タップ時のコールバック.
	/// </summary>
	/// <param name="param">Parameter.</param>
	void tapCallback(System.Object param)
	{
	}

	/// <summary>
	/// ボタンコールバック関連.
	/// </summary>
	public void OnClickReturn ()
	{
		OokamiSoundManager.PlaySeCancel ();
		ScreenTransitions (SceneManager.eScreenState.GuildMenuGuildBattleResult);
	}

	// <summary>
	/// タイトルバーのテキストを取得するメソッド
	/// </summary>
	override public string GetTitleBarText() { return "成績"; }
}
