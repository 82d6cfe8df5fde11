/*
 * Runs the gacha result animation. On enable it finds the highest rarity among the drawn units and
 * runs four weighted lotteries (door, magic circle, sword, cut-in), writing each pick into
 * GachaManager.m_GachaData as a small index. It also takes the animation length from unitTime by
 * unit count, so 1 to 10 units are supported. Start hides the header effect, prepares
 * GachaEffectData and hands the length and ChangeSe to Init3DEffect. Start and Update both drive
 * PlaySound. OnFinish restores the header, raises GachaManager.isEffectEnd, stops the door SE,
 * restarts the page BGM, reports Finish and destroys the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ガチャ演出処理クラス
/// </summary>
public class GachaEffectController : BaseEffectController
{
	/***** Private properties *****/
	// アニメーション時間
	private float animationTime;
	// 扉を開けるSEのハンドル
	private HANDLE m_DoorSeHandle;
	// 現在再生したSE数
	private int m_nowSoundCount;
	// 結果のキャラ数
	private int m_unitCount;
	// SE再生タイム
	private float m_tempSoundTime;
	// 最も高いレアリティ
	private int MaxRarity;
	// ヘッダー
	private HeaderView header;
	// キャラ数ごとのアニメーション時間
	private float[] unitTime = new float[] { 11.5f, 11.2f, 11.8f, 12.3f, 12.8f, 13.5f, 13.8f, 14.3f, 15.1f, 17.2f };
	// SE再生タイミング
	private float[] playSoundTime = new float[] { 10.9f, 11.8f, 12.3f, 12.9f, 13.5f, 13.9f, 14.5f, 15.1f, 15.8f };
	// SE再生チェックフラグ
	private bool m_isCheckSound = true;

	/***** Private consts *****/
	private const string RAGGED = "ボロ";
	private const string WHITE = "白";
	private const string GOLD = "金";
	private const string RAINBOW = "虹";

	//ドアの種類
	private const string NOMAL_DOOR = "木の扉";
	private const string SHILVER_DOOR = "銀扉";
	private const string GOLD_DOOR = "金扉"; 
	private const string RAINBOW_DOOR = "虹扉"; 

	//魔法陣の色
	private const string NONE_MAGICSQUARE = "魔方陣なし";  
	private const string NOMAL_MAGICSQUARE = "ノーマル魔方陣"; 
	private const string RARE_MAGICSQUARE = "レア魔方陣"; 
	private const string REVERSE_MAGICSQUARE = "逆転演出魔方陣"; 

	//剣演出
	private const string SWORD_NONE = "ガチャ剣演出なし";
	private const string SWORD_CHANGE = "ガチャ剣演出有り";

	//カットイン演出
	private const string CUTIN_NONE = "カットイン演出なし";
	private const string CUTIN_START = "カットイン演出あり";


	/***** Private method *****/
	/// <summary>初期化時</summary>
	private void OnEnable()
	{
		//ガチャで取得したキャラ, 食事の中でレアリティの高いものを設定する処理
		SetGachaData();

		//結果のキャラ数
		m_unitCount = GachaManager.GetUnitList.Count;
		//アニメーション時間を設定
		animationTime = unitTime[m_unitCount - 1];
		//ガチャ演出終了フラグを初期化
		GachaManager.isEffectEnd = false;

		// The header is cached so that Start can hide its max effect and OnFinish can show it
		// again; both skip this when no header exists.
		header = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader();
	}


	/// <summary>Start処理</summary>
	private void Start()
	{
		if (header != null)
		{
			header.IsVisibleMaxEffect(false);

			SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();
		}

		//ガチャデータを取得
		GachaEffectData gedaData = m_AnimatorObj.GetComponent<GachaEffectData>();
		// The effect data is initialised here, in Start, after OnEnable has already written the
		// lottery results into GachaManager.m_GachaData.
		gedaData.InitGachaData();  //ガチャデータを設定

		//演出初期化
		StartCoroutine(Init3DEffect(true, animationTime, ChangeSe));

		//SE再生
		PlaySound();
	}


	/// <summary>アニメーションステートを取得して再生中かどうか</summary>
	private void Update()
	{	
		//アニメーションステートを取得
		CheckAnimationState();

		//SE再生
		PlaySound();
	}

	/// <summary>SEの再生を行う</summary>
	private void PlaySound()
	{
		//SE再生
		if( !m_isAnimationWait && m_isCheckSound && m_unitCount > 1)
		{
			//SE再生タイムを加算
			m_tempSoundTime += Time.deltaTime;
			
			//時間を過ぎたらSE再生
			if( m_tempSoundTime >= playSoundTime[m_nowSoundCount] )
			{
				// The timer is not reset between sounds, so the playSoundTime entries are
				// cumulative. With 3 units, two sounds play: one when the accumulated time reaches
				// 10.9 s and one at 11.8 s.
				OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Gacha_turn_Up, 0f, 0f);

				//現在再生しているSE数を加算
				m_nowSoundCount++;
				
				//要素数とオーバーしたらtrueをfalseにする
				if( m_nowSoundCount >= m_unitCount - 1 )
				{
					// Checking stops after m_unitCount - 1 sounds. With at most 10 units that is
					// nine sounds, so the nine-entry playSoundTime table is never read past its
					// end.
					m_isCheckSound = false;
					
					m_tempSoundTime = 0f;
				}
			}
		}
	}


	/***** Public method *****/
	/// <summary>
	/// 演出終了時
	/// </summary>
	public override void OnFinish()
	{
		if (header != null)
		{
			header.IsVisibleMaxEffect(true);

			SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();
		}

		//ガチャ演出終了フラグをtrueにする
		GachaManager.isEffectEnd = true;

		//ガチャの演出SEを止める
		if (m_DoorSeHandle != HANDLE.NULL)
		{
			// The door SE fades out over 0.5 s. The handle is then cleared, so a second OnFinish
			// call does not stop it again.
			OokamiSoundManager.StopSe(m_DoorSeHandle, 0.5f, true);
			m_DoorSeHandle = HANDLE.NULL;
		}

		// A single-unit result restarts the page BGM with a last argument of 3; a multi-unit
		// result uses 1.
		if(GachaManager.GetUnitList.Count <= 1)
		{
			OokamiSoundManager.PlayBGM(eBgmId.Bgm_MyPage_Bgm, 1, 3);
		}
		else
		{
			OokamiSoundManager.PlayBGM(eBgmId.Bgm_MyPage_Bgm, 1, 1);
		}

		//メインプロセスに終了を通知
		m_Callback(EffectManager.eEffectCode.UnitGacha, eCallbackKind.Finish);

		//オブジェクトを削除
		DestroyObj();
	}

	/// <summary>演出SEを変更</summary>
	public void ChangeSe()
	{
		//ガチャのドキドキ演出再生
		HANDLE handle = (HANDLE)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("GachaSeHandle", true);
		// The earlier gacha SE handle is fetched from scene transfer data under "GachaSeHandle".
		// When no handle was stored, only the door sound is started.
		if(handle != HANDLE.NULL)
		{
			StartCoroutine(SeStopCoroutine(handle));
		}
		
		//扉を開ける音を再生
		m_DoorSeHandle = OokamiSoundManager.PlaySe(eSeId.MyPage_Gacha_Door_Open, 0.2f, 0, false);
	}

	/// <summary>SEをストップする</summary>
	private IEnumerator SeStopCoroutine(HANDLE handle)
	{
		// Waits one frame at a time while the SE is still delayed, and only then fades it out over
		// 0.5 s.
		while(OokamiSoundManager.IsDelaySe(handle))
		{
			yield return null;
		}

		//ガチャのドキドキ演出を止める
		OokamiSoundManager.StopSe(handle, 0.5f, true);
		handle = HANDLE.NULL;
	}

	/// <summary>
	/// ガチャ演出の倍率を設定
	/// </summary>
	private void SetGachaData()
	{
		//最も高いレアリティを設定
		for (int i = 0; i < GachaManager.m_GachaData.m_userUnitData.Count; i++)
		{
			//今までの最高レアリティよりユニットのレアリティが高いなら更新
			if (MaxRarity < GachaManager.m_GachaData.m_userUnitData[i].Rarity)
			{
				// MaxRarity starts at 0. With no units it stays 0, and every switch below falls to
				// its default case.
				MaxRarity = GachaManager.m_GachaData.m_userUnitData[i].Rarity;
			}
		}

		// ガチャで出たユニットの中で最も高身分の表示
		GachaManager.m_GachaData.m_maxRarity = MaxRarity;

		// 勇者の画像に使用（アウトゲームは勇者状態では出ないがインゲームで食べて勇者になる場合があるので勇者の挙動も定義）
		GachaManager.m_GachaData.m_foodColore = MaxRarity;

		#region ドアの種類の抽選

		// Each case's weights add up to 10000, so a weight reads directly as hundredths of a
		// percent; for example 8000 means 80%.
		Dictionary<string, int> dictDoor = new Dictionary<string, int>();
		Dictionary<string, int> resultDictDoor = new Dictionary<string, int>();

		#region ガチャレアリティ確率

		//ドアの種類を確率で決める return の型名は 先ほどenum型で宣言したstring
		switch (MaxRarity)
		{
			// Rarity 1 and 2 both always give the wooden door; silver appears from rarity 3
			// onward.
			case 1:
				//NONE
				dictDoor.Add(NOMAL_DOOR, 10000);
				break;
			case 2:
				//SILVER
				dictDoor.Add(NOMAL_DOOR, 10000);
				break;
			case 3:
				//GOLD
				dictDoor.Add(SHILVER_DOOR, 10000);
				break;
			case 4:
				//PLATINUM
				dictDoor.Add(SHILVER_DOOR, 8000);
				dictDoor.Add(GOLD_DOOR, 2000);
				break;
			case 5:
				//SUPER_PLATINUM
				dictDoor.Add(SHILVER_DOOR, 2000);
				dictDoor.Add(GOLD_DOOR, 5000);
				dictDoor.Add(RAINBOW_DOOR, 3000);
				break;
			default:
				dictDoor.Add(NOMAL_DOOR, 10000);
				break;
		}
		#endregion

		//ドアの種類の抽選
		LotteryResult(dictDoor, resultDictDoor, SetLotteryIndex.SetDoor);

		#endregion

		#region 魔法陣の色の抽選

		Dictionary<string, int> dictMagicSquare = new Dictionary<string, int>();
		Dictionary<string, int> resultDictSquare = new Dictionary<string, int>();
		
		#region ガチャレアリティ確率

		//魔法陣の色を確率で決める return の型名は 先ほどenum型で宣言したstring
		switch (MaxRarity)
		{
			case 1:
				//NONE
				dictMagicSquare.Add(NONE_MAGICSQUARE, 10000);
				break;
			case 2:
				//SILVER
				dictMagicSquare.Add(NONE_MAGICSQUARE, 10000);
				break;
			case 3:
				//GOLD
				dictMagicSquare.Add(NONE_MAGICSQUARE, 9000);
				dictMagicSquare.Add(NOMAL_MAGICSQUARE, 1000);
				break;
			case 4:
				//PLATINUM
				dictMagicSquare.Add(NONE_MAGICSQUARE, 2000);
				dictMagicSquare.Add(NOMAL_MAGICSQUARE, 6000);
				dictMagicSquare.Add(RARE_MAGICSQUARE, 2000);
				break;
			case 5:
				//SUPER_PLATINUM
				dictMagicSquare.Add(NOMAL_MAGICSQUARE, 2000);
				dictMagicSquare.Add(RARE_MAGICSQUARE, 6000);
				dictMagicSquare.Add(REVERSE_MAGICSQUARE, 2000);
				break;
			default:
				dictMagicSquare.Add(NONE_MAGICSQUARE, 10000);
				break;
		}
		#endregion
		
		//魔法陣の色を抽選
		LotteryResult(dictMagicSquare, resultDictSquare, SetLotteryIndex.SetMagicSquare);

		#endregion



		#region ガチャ剣演出

		Dictionary<string, int> dictSword = new Dictionary<string, int>();
		Dictionary<string, int> resultDictSword = new Dictionary<string, int>();

		#region ガチャレアリティ確率

		//ガチャ剣演出を確率で決める(エフェクト発生 > 勇者状態で出る > アニメーション > 紙吹雪)
		switch (MaxRarity)
		{
			case 1:
				//NONE
				dictSword.Add(SWORD_NONE, 10000);
				break;
			case 2:
				//SILVER
				dictSword.Add(SWORD_NONE, 10000);
				break;
			case 3:
				//GOLD
				dictSword.Add(SWORD_NONE, 10000);
				break;
			case 4:
				//PLATINUM
				dictSword.Add(SWORD_NONE, 10000);
				break;
			case 5:
				//SUPER_PLATINUM
				dictSword.Add(SWORD_NONE, 8000);
				dictSword.Add(SWORD_CHANGE, 2000);
				break;
			// The default leaves the dictionary empty. lottery then returns an empty string, and
			// LotteryResult maps that to sword type 0.
			default:
				break;
		}
		#endregion

		//ガチャ剣演出を抽選
		LotteryResult(dictSword, resultDictSword, SetLotteryIndex.SetSwordChange);

		#endregion

		#region カットイン演出

		Dictionary<string, int> dictCutIn = new Dictionary<string, int>();
		Dictionary<string, int> resultDictCutIn = new Dictionary<string, int>();

		#region ガチャレアリティ確率

		//カットイン演出を出す確率を決める
		switch (MaxRarity)
		{
			case 1:
				//NONE
				dictCutIn.Add(CUTIN_NONE, 10000);
				break;
			case 2:
				//SILVER
				dictCutIn.Add(CUTIN_NONE, 10000);
				break;
			case 3:
				//GOLD
				dictCutIn.Add(CUTIN_NONE, 10000);
				break;
			case 4:
				//PLATINUM
				dictCutIn.Add(CUTIN_NONE, 10000);
				break;
			case 5:
				//SUPER_PLATINUM
				dictCutIn.Add(CUTIN_NONE, 7000);
				dictCutIn.Add(CUTIN_START, 3000);
				break;
			default:
				break;
		}

		#endregion

		//カットイン演出を抽選
		LotteryResult(dictCutIn, resultDictCutIn, SetLotteryIndex.SetCutIn);

		#endregion
		

	}

	/// <summary>
	/// 抽選を行い返り値に演出の情報を登録
	/// </summary>
	/// <param name="dict">抽選する辞書型個別imgの辞書 source</param>
	/// <param name="resultDict">抽選した結果を返す辞書型個別の辞書</param>
	/// <param name="setType">どの演出を登録するのかをenumで指定</param>
	private void LotteryResult(Dictionary<string, int> dict, Dictionary<string, int> resultDict, SetLotteryIndex setType)
	{
		#region 演出の情報を登録

		//情報を登録する演出を切り替える
		switch (setType)
		{
			//ドアの情報を登録
			case SetLotteryIndex.SetDoor:
				//ドアを抽選で決める
				string doorResult = lottery(dict);
				// Door names map to 0 (wooden) through 3 (rainbow). Any other result, including
				// the empty string, falls back to 0.
				switch (doorResult)
				{
					//登録
					case NOMAL_DOOR:
						GachaManager.m_GachaData.m_doorColore = 0;
						break;
					case SHILVER_DOOR:
						GachaManager.m_GachaData.m_doorColore = 1;
						break;
					case GOLD_DOOR:
						GachaManager.m_GachaData.m_doorColore = 2;
						break;
					case RAINBOW_DOOR:
						GachaManager.m_GachaData.m_doorColore = 3;
						break;
					default:
						GachaManager.m_GachaData.m_doorColore = 0;
						break;
				}
				break;
			//魔法陣の情報を登録
			case SetLotteryIndex.SetMagicSquare:
				//魔法陣を抽選で決める
				string magicResult = lottery(dict);
				// Magic-circle names map to 0 (none) through 3 (reverse). Unmatched results fall
				// back to 0.
				switch (magicResult)
				{
					//登録
					case NONE_MAGICSQUARE:
						GachaManager.m_GachaData.m_magicColore = 0;
						break;
					case NOMAL_MAGICSQUARE:
						GachaManager.m_GachaData.m_magicColore = 1;
						break;
					case RARE_MAGICSQUARE:
						GachaManager.m_GachaData.m_magicColore = 2;
						break;
					case REVERSE_MAGICSQUARE:
						GachaManager.m_GachaData.m_magicColore = 3;
						break;
					default:
						GachaManager.m_GachaData.m_magicColore = 0;
						break;
				}
				break;
			//剣の情報を登録
			case SetLotteryIndex.SetSwordChange:
				//剣演出を抽選で決める
				string swordResult = lottery(dict);
				// The sword effect is stored as 0 or 1, with unmatched results treated as 0.
				switch (swordResult)
				{
					//登録
					case SWORD_NONE:
						GachaManager.m_GachaData.m_swordType = 0;
						break;
					case SWORD_CHANGE:
						GachaManager.m_GachaData.m_swordType = 1;
						break;
					default:
						GachaManager.m_GachaData.m_swordType = 0;
						break;
				}
				break;
			//カットインの音声を登録
			case SetLotteryIndex.SetCutIn:
				//カットイン演出を抽選で決める
				string cutInResult = lottery(dict);
				// The cut-in is stored as 0 or 1, with unmatched results treated as 0.
				switch (cutInResult)
				{
					//登録
					case CUTIN_NONE:
						GachaManager.m_GachaData.m_cutInType = 0;
						break;
					case CUTIN_START:
						GachaManager.m_GachaData.m_cutInType = 1;
						break;
					default:
						GachaManager.m_GachaData.m_cutInType = 0;
						break;
				}
				break;


		}

		#endregion
	}

	/// <summary>
	/// 抽選を行う関数 割合は辞書型で渡す
	/// </summary>
	/// <param name="dict">抽選する辞書</param>
	/// <returns>string型の辞書のkeyに入った値</returns>
	private string lottery(Dictionary<string, int> dict)
	{
		//全体の割合を取る
		var wholeTtoalRate = 0;
		// The total of all weights sets the range of the random roll. For example, 8000 + 2000
		// gives a roll in 0..9999.
		foreach (KeyValuePair<string, int> rate in dict)
		{
			wholeTtoalRate += rate.Value;
		}

		// 0 〜 (割合の合計値 - 1)のランダムな値を生成
		int randValue = Random.Range(0, wholeTtoalRate);

		//ItemにGUIDを付与
		string[] items = new string[dict.Keys.Count];
		dict.Keys.CopyTo(items, 0);
		// The keys are put in random order by sorting on fresh GUIDs. Each key still wins only
		// through its own weight span, so the probabilities do not depend on the order.
		var shuffle = from n in items orderby System.Guid.NewGuid() select n;

		// 格納されているキーと値を全て取り出してforeach文を回す
		var result = "";
		var current = 0;
		foreach (string item in shuffle.ToArray())
		{
			// The running total marks the end of each key's span. Example: weights gold 2000 and
			// silver 8000 in that order, with a roll of 8500. Gold reaches 2000, which is not
			// above 8500; silver reaches 10000, which is above 8500, so silver wins.
			current += dict[item];
			result = item;
			// もし ランダムな値が現在計上した割合を超えていたら、それは当選したキャラってこと
			if (current > randValue)
			{
				// 抜けちゃおう
				break;
			}
		}
		// When the dictionary is empty, the loop never runs and the empty string is returned.
		return result;
	}

	/// <summary>
	/// ガチャボタンを押したとき
	/// </summary>
	protected void OnClickStart()
	{
		// The voice roll happens only when the result includes rarity 5 or higher. The base click
		// handling runs in every case.
		if(MaxRarity >= 5)
		{
			//ランダムで音声を再生する
			StartCoroutine(PlayGachaVoice());
		}

		//ベースの処理を実行
		base.OnClickStart();
	}

	/// <summary>
	/// ガチャ演出のボイス再生
	/// </summary>
	private IEnumerator PlayGachaVoice()
	{
		// Yields once, so the roll happens on a later frame rather than inside the click.
		yield return new WaitForSeconds(0f);

		//音声を出す確率
		int rand = UnityEngine.Random.Range(0, 100);
		// Random.Range(0, 100) returns 0 to 99. The test passes for 31 of those values, about a
		// 31% chance of the voice.
		if(rand <= 30) 
		{
			VoiceManager.PlayVoiceOneShot(OokamiConst.CONST_MYPAGE_COMMON_VOICE_BUNDLENAME, OokamiConst.CONST_MYPAGE_COMMON_GACHA_VOICE, 0f, 0f);
		}
	}

	/// <summary>
	/// 登録の種類を判別するタイプ
	/// </summary>
	private enum SetLotteryIndex
	{
		/// <summary>
		/// Numbering starts at 1. The values only choose which branch LotteryResult takes.
		/// </summary>
		SetDoor = 1,
		SetMagicSquare,
		SetSwordChange,
		SetCutIn,
	}

}
