/*
 * Shows one quest row in a quest list grid: title, best score, status badges, difficulty buttons
 * with lock states, a star completion gauge and a world-coloured frame. Init reads a
 * QuestClassData whose QuestListData entries are indexed 0, 1 and 2 and sets every widget from it.
 * When the first entry's difficulty_cd is 4, it switches to a single extra button. The button
 * handlers pick an entry, store the class and list data as scene transfer data, then hand the
 * entry to tapFunc. A first-play flag locks the row down to its first button and shows zero AP.
 */
using UnityEngine;

/// <summary>
/// クエスト一覧グリッドのアイテム
/// </summary>
public class QuestListGridItem : BaseGridItem
{
	// 難易度（QuestListDataの並び順）・ワールドの種類・フラグ
	private static class QuestPlayManager { public enum eQuestClass { NORMAL, HARD, EXTRA } }
	/// <summary>
	/// eQuestWorld values are compared directly with the world master's world_cd and used as the
	/// frame sprite suffix; eFlag.ON is 1, matched against m_UserQuestClassNewFlag.
	/// </summary>
	private static class QuestPlayMgr { public enum eQuestWorld { NORMAL = 1, SPECIAL = 2, SUPER = 3 } }
	private static class Constant { public enum eFlag { OFF, ON } }

	#region "シリアライズ変数"

	[SerializeField]
	private UILabel			m_title;
	[SerializeField]
	private UILabel			m_bestScore;

	[SerializeField]
	private GameObject		m_newIcon;
	[SerializeField]
	private GameObject		m_noAp;
	[SerializeField]
	private GameObject		m_clear;
	[SerializeField]
	private GameObject		m_complete;

	/// <summary>
	/// Regular difficulty buttons, one per QuestListData index; m_btnLock and m_btnUnlock use the
	/// same indices and must be at least as long.
	/// </summary>
	[SerializeField]
	private UIButton[]		m_difficultyBtns;

	[SerializeField]
	private UILabel[]		m_questDifficultyNum;

	[SerializeField]
	private UILabel[]		m_actionPoints;

	[SerializeField]
	private UILabel[]		m_starDesc;

	[SerializeField]
	private UISprite[]		m_starIcon;

	[SerializeField]
	private UILabel			m_starCompItem;

	[SerializeField]
	private UISprite		m_starSprite;

	[SerializeField]
	private UISprite		m_starFullSprite;

	[SerializeField]
	private UISprite		m_starGrassSprite;

	[SerializeField]
	private UISprite		m_background;

	[SerializeField]
	private UISprite[]		m_difficultyIcon;

	/// <summary>
	/// Single button shown instead of the regular ones when the first entry's difficulty_cd is 4.
	/// </summary>
	[SerializeField]
	private UIButton		m_difficultyBtnExtra;

	[SerializeField]
	private UISprite		m_difficultyIconExtra;

	[SerializeField]
	private UILabel			m_questDifficultyNumExtra;

	[SerializeField]
	private UILabel			m_actionPointExtra;

	[SerializeField]
	private GameObject[]	m_btnLock; 

	[SerializeField]
	private GameObject[]	m_btnUnlock; 

	[SerializeField]
	private UISprite[]      m_sprLockName;

	[SerializeField]
	private GameObject		m_arrowNext;

	[SerializeField]
	private GameObject		m_arrowStory;


	#endregion

	/// <summary>
	/// Class data for this row, set by Init and returned by GetParameter.
	/// </summary>
	private QuestClassData	m_data;

	private Transform		tmpParent;

	#region "ユニティイベント"



	#endregion

	#region "publicメソッド"

	// 初期化
	public override void Init(int index, object param, bool reinit = false)
	{
		m_data = param as QuestClassData;

		// Badge priority is complete, then clear, then new; the first-play check below overrides
		// it.
		if(m_data.IsComplete())
		{
			m_newIcon.SetActive(false);
			m_clear.SetActive(false);
			m_complete.SetActive(true);
		}
		else if(m_data.IsClear())
		{
			m_newIcon.SetActive(false);
			m_clear.SetActive(true);
			m_complete.SetActive(false);
		}
		else if(m_data.IsNew())
		{
			m_newIcon.SetActive(true);
			m_clear.SetActive(false);
			m_complete.SetActive(false);
		}else{
			m_newIcon.SetActive(false);
			m_clear.SetActive(false);
			m_complete.SetActive(false);
		}

		//初回プレイならロックをかける。
		if( m_data.m_UserQuestClassNewFlag == (int)Constant.eFlag.ON )
		{
			// On a first play buttons 1 and 2 (NORMAL+1 and HARD+1) are hidden, and every status
			// badge is turned off.
			m_noAp.SetActive(true);
			m_newIcon.SetActive(false);
			m_difficultyBtns[(int)QuestPlayManager.eQuestClass.NORMAL + 1].gameObject.SetActive(false);

			m_difficultyBtns[(int)QuestPlayManager.eQuestClass.HARD + 1].gameObject.SetActive(false);

			m_clear.SetActive(false);
			m_complete.SetActive(false);
		}

		OokamiUtil.SetLabelM(m_title, m_data.MasterData.quest_name, UtilColor.CoconutsBrown);
		int bestScore = GetBestScore();

		// A best score of 0, which includes the case where no entry scored above 0, shows "-".
		OokamiUtil.SetLabelS(m_bestScore, bestScore == 0 ? "-" : bestScore.ToString());

		var dataList = m_data.QuestListData;
		// The extra layout is skipped on a first play, so first-play rows always use the regular
		// buttons.
		if (dataList[(int)QuestPlayManager.eQuestClass.NORMAL].MasterData.difficulty_cd == 4 &&
			m_data.m_UserQuestClassNewFlag != (int)Constant.eFlag.ON) 
		{
			for ( int i = 0; i < m_difficultyBtns.Length; ++i )
			{
				m_difficultyBtns[i].gameObject.SetActive(false);
			}

			m_difficultyBtnExtra.gameObject.SetActive(true);

			m_difficultyIconExtra.spriteName = OokamiConst.GetQuestDifficultySprite(dataList[(int)QuestPlayManager.eQuestClass.NORMAL].MasterData.difficulty_cd);

			m_difficultyIconExtra.MakePixelPerfect();

			OokamiUtil.SetLabelM(m_questDifficultyNumExtra, dataList[(int)QuestPlayManager.eQuestClass.NORMAL].MasterData.difficulty_lv.ToString());

			// The extra button's AP comes from the first entry.
			OokamiUtil.SetLabelM(m_actionPointExtra, dataList[(int)QuestPlayManager.eQuestClass.NORMAL].QuestUseAct);
		}else {
			for (int i = 0; i < m_difficultyBtns.Length; ++i)
			{
				// Entries past the end of dataList or without master data hide their button; e.g.
				// with two entries the third button is hidden.
				if (dataList.Count <= i ||
				   dataList[i].MasterData == null)
				{
					m_difficultyBtns[i].gameObject.SetActive(false);
					continue;
				}

				//難易度アイコン
				m_difficultyIcon[i].spriteName = OokamiConst.GetQuestDifficultySprite(dataList[i].MasterData.difficulty_cd);
				// Sizes the icon to the atlas sprite's own size so it doesn't keep the previous
				// sprite's dimensions.
				m_difficultyIcon[i].width = m_difficultyIcon[i].GetAtlasSprite().width;
				m_difficultyIcon[i].height = m_difficultyIcon[i].GetAtlasSprite().height;

				OokamiUtil.SetLabelSM(m_questDifficultyNum[i], dataList[i].MasterData.difficulty_lv.ToString());

				//初回プレイなら必要APは０にしておく
				if (m_data.m_UserQuestClassNewFlag == (int)Constant.eFlag.ON)
				{
					OokamiUtil.SetLabelS(m_actionPoints[i], "0", new Color32((byte)248, (byte)19, (byte)1, (byte)255));
				}else
				{
					OokamiUtil.SetLabelS(m_actionPoints[i], dataList[i].QuestUseAct);
				}

				// NORMAL以下
				if (i != m_difficultyBtns.Length - 1)
				{
					// 前段がクリアしているかどうか
					//前段がクリア済みならアンロックしておく。その他はロック進行不能。
					bool isPreClear = dataList[i].IsClear();
					// Button i+1 is enabled only when entry i is cleared. E.g. entry 0 cleared and
					// entry 1 not gives button 1 unlocked and button 2 disabled with its lock
					// shown. A skipped entry leaves the next button's lock state untouched.
					m_difficultyBtns[i + 1].isEnabled = isPreClear;
					m_btnUnlock[i+1].gameObject.SetActive(isPreClear);
					m_btnLock[i+1].gameObject.SetActive(!isPreClear);

				}

			}
		}


		//コンプ出来てるかどうかの処理
		SetStarCompDesc();


		int worldCd = 0;

		// マスターの世界データIDが「通常」と違うならイラストを変更する
		var worldMaster = MasterBase<MasterWorld, MasterWorld.MasterWorldData>.Get(m_data.m_parentArea.MasterData.mst_world_id.ToString());
		// SPECIAL and SUPER keep their codes; any other world_cd is treated as NORMAL (1) and
		// shows the next arrow while the first entry is uncleared.
		switch (worldMaster.world_cd)
		{
			case (int)QuestPlayMgr.eQuestWorld.SPECIAL:
			{
				// 特別世界
				worldCd = (int)QuestPlayMgr.eQuestWorld.SPECIAL;
				break;
			}
			case (int)QuestPlayMgr.eQuestWorld.SUPER:
			{
				// 超越世界
					worldCd = (int)QuestPlayMgr.eQuestWorld.SUPER;
				break;
			}
			default:
			{
				worldCd = (int)QuestPlayMgr.eQuestWorld.NORMAL;

				if (dataList[(int)QuestPlayManager.eQuestClass.NORMAL].IsClear() == false)
				{
					m_arrowNext.SetActive(true);
				}

				break;
			}
		}

		//プロローグまたはエピローグがあったら、アイコンを出す。
		if (dataList[(int)QuestPlayManager.eQuestClass.NORMAL].MasterData.prologue_id != 0 ||
			dataList[(int)QuestPlayManager.eQuestClass.NORMAL].MasterData.epilogue_id != 0 )
		{
			m_arrowStory.SetActive(true);
		}

		// グリッドの色変える
		m_background.spriteName = "questlist_flame_list0" + worldCd.ToString();
	}

	/// <summary>
	/// コンプ出来てるかどうかのSetUp
	/// </summary>
	void SetStarCompDesc()
	{
		//完了数
		int clear_count = 0;
		//ページ内合計数
		int total_count = 0;

		// Only stars with a non-zero master id count toward the total, and each one adds its clear
		// flag to clear_count.
		if (m_data.MasterData.mst_star_id1 != 0)
		{
			total_count++;
			SetStarCount(m_data.m_StarClearFlag1, ref clear_count);
		}

		if (m_data.MasterData.mst_star_id2 != 0)
		{
			total_count++;
			SetStarCount(m_data.m_StarClearFlag2, ref clear_count);
		}

		if (m_data.MasterData.mst_star_id3 != 0)
		{
			total_count++;
			SetStarCount(m_data.m_StarClearFlag3, ref clear_count);
		}

		if (total_count == 0)
		{
			// With no stars defined the star sprite is hidden and the gauge is left as it is.
			m_starSprite.gameObject.SetActive(false);
		}
		else
		{
			m_starFullSprite.gameObject.SetActive(true);

			// The fill is rounded to tenths: 2 of 3 gives 0.667, times 10 is 6.67, rounded to 7,
			// so 0.7; 1 of 3 gives 0.3.
			m_starFullSprite.fillAmount = Mathf.Round((float)clear_count / (float)total_count * 10) / 10;

			// Integer division reaches 1 only when clear_count is at least total_count, e.g. 3/3,
			// while 2/3 gives 0.
			if (clear_count / total_count >= 1)
			{
				m_starGrassSprite.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// ベストスコア取得
	/// </summary>
	public int GetBestScore()
	{
		// Starting at 0 means a score at or below 0 never replaces it; null entries are skipped.
		int result = 0;
		for (int i = 0; i < m_data.QuestListData.Count; ++i)
		{
			QuestListData data = m_data.QuestListData[i];
			if (data == null)
			{
				continue;
			}

			if (result < ( int )data.QuestMaxScore)
			{
				result = data.QuestMaxScore;
			}
		}
		return result;
	}

	//表示クリア1～3の数値を出してくる。
	private void SetStarCount(int flg, ref int count)
	{
		// Adds the flag value as it is, so each star counts as one only when its flag is 1.
		count += flg;
	}

	// 初期化
	public override void InitDefault()
	{

	}

	// アイテムがタップされた時
	public override void OnTapItem()
	{
		OokamiSoundManager.PlaySeOk();

		if (tapFunc != null)
		{
			// Passes this item, whereas GoToQuest passes the chosen QuestListData.
			tapFunc(this);
		}
	}
	// アイテムが長押しされた時
	public override void OnLongTapItem()
	{
		OokamiSoundManager.PlaySeTap();
		if (longTapFunc != null)
		{
			longTapFunc(this);
		}
	}

	// 入力されている値を返す
	public override object GetParameter()
	{
		return m_data;
	}
	/// <summary>
	/// ランキング
	/// </summary>
	public void OnClickRanking()
	{
		OokamiSoundManager.PlaySeOk();

		HeaderView header = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader();
		if (header != null)
		{
			header.GetItemBoostRibbon.RanstarDisplayClear();
		}
		
		// Gives longTapFunc the class data rather than this item, as OnLongTapItem does, so the
		// callback can receive either type.
		longTapFunc(m_data);
	}

	// イージー
	public void OnClickEasy()
	{
		OokamiSoundManager.PlaySeOk();
		// The Easy, Normal and Hard handlers open QuestListData entries 0, 1 and 2 respectively.
		GoToQuest(m_data.QuestListData[(int)QuestPlayManager.eQuestClass.NORMAL]);
	}

	// ノーマル
	public void OnClickNormal()
	{
		OokamiSoundManager.PlaySeOk();
		GoToQuest(m_data.QuestListData[(int)QuestPlayManager.eQuestClass.HARD]);
	}

	// ハード
	public void OnClickHard()
	{
		OokamiSoundManager.PlaySeOk();

		// 未クリアならお知らせ
		if (m_data.QuestListData[(int)QuestPlayManager.eQuestClass.NORMAL].IsClear() == false)
		{
			// Reached when entry 0 is uncleared; the alert names entry 1's difficulty_cd, and
			// otherwise entry 2 is opened.
			ShowAleart(m_data.QuestListData[(int)QuestPlayManager.eQuestClass.HARD].MasterData.difficulty_cd);
		}
		else
		{
			GoToQuest(m_data.QuestListData[(int)QuestPlayManager.eQuestClass.EXTRA]);
		}
	}

	// ノーマルがロックされてて触られたら、
	public void OnClickNormalAleart()
	{
		ShowAleart(m_data.QuestListData[(int)QuestPlayManager.eQuestClass.NORMAL].MasterData.difficulty_cd);
	}

	// ハードがロックされてて触られたら、
	public void OnClickHardAleart()
	{
		ShowAleart(m_data.QuestListData[(int)QuestPlayManager.eQuestClass.HARD].MasterData.difficulty_cd);
	}

	//エピローグが触られたら警告出す
	public void OnClickStoryAlart()
	{
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(
			string.Empty,
			TextGetter.Get("Quest_Story_Alert"),null);
	}

	//難易度が解放されていない場合のメッセージ出力
	public void ShowAleart(int cd)
	{
		// The difficulty name key is built from the code, e.g. cd 2 reads "DifficultyName_2", and
		// is inserted into the release alert format.
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(
			string.Empty,
			string.Format(TextGetter.Get("FormatDifficultyReleaseAlertStirng"),
						  TextGetter.Get("DifficultyName_" + cd)),
			null);
	}

	//クエスト画面へ移動伝操作。
	public void GoToQuest(QuestListData data)
	{
		// Transfer data is stored before tapFunc runs, so whatever the callback opens can read
		// both the class and the chosen list entry.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("QuestClassData", m_data);
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("QuestListData", data);

		tapFunc(data);
	}

	/// <summary>
	/// スターページボタン
	/// </summary>
	public void OnPressBtn()
	{
		// Opens the star complete dialog for this row's class data.
		SingletonMonoBehaviour<MenuManager>.Instance.ShowStarCompleteDialog( m_data );

	}

	#endregion
}
