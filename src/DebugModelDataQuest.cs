/*
 * Sets up a quest screen without a live quest: on start it fades the screen in, matches the 2D/3D
 * camera rig's scale to the quest root, loads the quest master tables and lays out the
 * speed-button marks. Speed changes go through ChangeSpeed, which keeps the previous mode, passes
 * the new one to the UnitManager singleton and redraws the six marks. The speed button steps Slow,
 * Normal, Fast and back to Slow, and does nothing while the mode is Auto. A second class replaces
 * NGUI's sprite-animation step so that it advances by RealTime.deltaTime.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// デバッグ用のクエストクラス
/// </summary>
public class DebugModelDataQuest : SingletonMonoBehaviour<DebugModelDataQuest>
{

	/// <summary>ユニットマネージャー</summary>
	[SerializeField]
	private UnitManager m_UnitManager;

	/// <summary>クエストシーン</summary>
	[SerializeField]
	private QuestScene m_QuestScene;

	/// <summary>現在のステージ情報</summary>
	private Stage m_Stage;

	/// <summary>ステージの速度変化マーク</summary>
	[SerializeField]
	private List<UISprite> m_SpeedModeMarks;

	/// <summary>親オブジェクト</summary>
	[SerializeField]
	private Transform m_ParentStage;

	/// <summary>親オブジェクト</summary>
	[SerializeField]
	private Transform m_ParentPopup;

	/// <summary>速度モード</summary>
	private QuestConstants.eKindSpeed		m_SpeedMode = QuestConstants.eKindSpeed.Slow;

	/// <summary>ひとつ前の速度モード</summary>
	private QuestConstants.eKindSpeed		m_SpeedModeBefore = QuestConstants.eKindSpeed.Slow;
		
	/// <summary>速度テーブル</summary>
	private float[]							m_SpeedTable = new float[] { 0.0f, 1.0f, 2.0f, 3.0f};

	/// <summary>デバッグ用ステージID</summary>
	private string							m_StageName = "1001";

	/// <summary>デバッグ用ステージオブジェクトID</summary>
	private string							m_StageObjName = "10010";

	/// <summary>デバッグ用ステージ背景</summary>
	private string							m_StageBackgroundName = "background_asset_sougen";

	/// <summary>
	/// 更新処理
	/// </summary>
	void Update ()
	{

	}

	/// <summary>
	/// 生成時処理
	/// </summary>
	void Start()
	{
		SingletonMonoBehaviour<MenuManager>.Instance.ControlScreenFadeView(true, true, null, 1.0f, true);

		Init();
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	private void Init()
	{
		// カメラのスケールを合わせる
		Transform camera = SingletonMonoBehaviour<QuestEnvironment>.Instance.Camera2D3Dposition.transform.parent;
		// The camera rig is the parent of Camera2D3Dposition, and it takes the Root's local scale.
		camera.localScale = SingletonMonoBehaviour<QuestEnvironment>.Instance.Root.transform.localScale;

		// The master tables are loaded before the marks are laid out. A load failure raises the
		// error popup but does not stop the mark layout.
		LoadMaster();

		UpdateSpeedButtonImage();
	}

	/// <summary>
	/// エラーダイアログの初期化
	/// </summary>
	/// <param name="msg">出すエラー</param>
	public void InitErrorDialog( string msg )
	{
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("Quest_InitErrorDialogTitle"), msg, PopUpEnd, null, BaseDialog.eTextAnchor.Center, false);
		
		// Every child of m_ParentPopup is moved to its local origin, whether or not the popup
		// opened by the call above sits there.
		foreach (Transform child in m_ParentPopup)
		{
			child.localPosition = Vector3.zero;
		}
	}

	/// <summary>
	/// ファイル名を一旦獲得する
	/// </summary>
	private void GetModelFilenames()
	{
	}

	/// <summary>
	/// リソースの読み込み
	/// </summary>
	private void LoadResources()
	{
	}

	/// <summary>
	/// マスターデータを読み込む
	/// </summary>
	private void LoadMaster()
	{
		// The tables are created in this order, and the first exception skips every table after
		// it.
		try
		{
			// ユニット
			MasterBase<MasterUnit, MasterUnit.MasterUnitData>.Create("unit", false);

			// 敵
			MasterBase<MasterEnemy, MasterEnemy.MasterEnemyData>.Create("enemy", false);

			// 敵スキル
			MasterBase<MasterEnemySkill, MasterEnemySkill.MasterEnemySkillData>.Create("enemySkill", false);

			// アクセサリー
			MasterBase<MasterAccessory, MasterAccessory.MasterAccessoryData>.Create("accessory", false);

			// クエスト
			MasterBase<MasterQuest, MasterQuest.MasterQuestData>.Create("quest", false);

			// クエストクラス
			MasterBase<MasterQuestClass, MasterQuestClass.MasterQuestClassData>.Create("questClass", false);

			// リーダースキル
			MasterBase<MasterLeaderSkill, MasterLeaderSkill.MasterLeaderSkillData>.Create("leaderSkill", false);

			// アビリティー
			MasterBase<MasterAbility, MasterAbility.MasterAbilityData>.Create("ability", false);

			// プリンセススキル
			MasterBase<MasterPrincessSkill, MasterPrincessSkill.MasterPrincessSkillData>.Create("princessSkill", false);
		}
		catch
		{				
			// Any exception, whatever its type, ends up in the same dialog with error code 107.
			InitErrorDialog(TextGetter.Get("Quest_FaildLoadData") + "\n" + string.Format(TextGetter.Get("Quest_Error_Code"), 107));
		}
	}

	/// <summary>
	/// ステージ情報の初期化
	/// </summary>
	private void InitStage()
	{
		// 背景を生成
		m_Stage = m_ParentStage.GetComponent<Stage>();
		m_Stage.Init(m_StageName, m_StageObjName, m_StageBackgroundName);
	}

	/// <summary>
	/// ステージ速度の変更
	/// </summary>
	/// <param name="kind">速度の種類</param>
	public void ChangeSpeed( QuestConstants.eKindSpeed kind )
	{
		// The mode being replaced is stored first, so SpeedModeBefore can report it afterwards.
		m_SpeedModeBefore = m_SpeedMode;
		m_SpeedMode = kind;

		// This goes through the UnitManager singleton, not the serialized m_UnitManager field.
		SingletonMonoBehaviour<UnitManager>.Instance.ChangeSpeedAnimation(m_SpeedMode);

		// Switching to Auto leaves the marks in the layout of the previous mode;
		// UpdateSpeedButtonImage has no Auto case anyway.
		if( kind != QuestConstants.eKindSpeed.Auto )
		{
			UpdateSpeedButtonImage();
		}
	}

	/// <summary>
	/// クエスト強制終了を生成
	/// </summary>
	/// <param name="screen">遷移先</param>
	public void CreateEndQuest( SceneManager.eScreenState screen )
	{
		// A new empty GameObject hosts QuestEnd. The next scene is set on it right after the
		// component is added.
		GameObject obj = new GameObject();
		QuestEnd script = obj.AddComponent<QuestEnd>();
		script.SetNextScene(screen);
	}

	/// <summary>
	/// マイページへ処理
	/// </summary>
	private void ToMypage()
	{
		// Only QuestMenu and TutorialQuestMenu are handled; any other current menu is left
		// unchanged.
		BaseMenu menu = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentMenu();

		if( menu is QuestMenu )
		{
			((QuestMenu)menu).OnClickReturn();
		}
		else
		if( menu is TutorialQuestMenu )
		{
			((TutorialQuestMenu)menu).OnClickReturn();
		}
	}

	/// <summary>
	/// ポップアップ終了時処理
	/// </summary>
	/// <returns></returns>
	private bool PopUpEnd()
	{
		return true;
	}

	/// <summary>
	/// タイトル画面へ行く
	/// </summary>
	private void ToTitleProc()
	{
		BaseMenu menu = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentMenu();
		
		if( menu is QuestMenu )
		{
			((QuestMenu)menu).GotoTitle();
		}
		else
		if( menu is TutorialQuestMenu )
		{
			((TutorialQuestMenu)menu).GotoTitle();
		}
	}

	/// <summary>
	/// 速度変更ボタンを押した
	/// </summary>
	public void OnClickChangeSpeed()
	{
		// While in Auto the button plays no sound and changes nothing.
		if( m_SpeedMode != QuestConstants.eKindSpeed.Auto )
		{
			OokamiSoundManager.PlaySeOneShot(eSeId.Common2_Positive, 0.0f, 0.0f);
			
			// 速度変更
			if(m_SpeedMode == QuestConstants.eKindSpeed.Slow)
			{
				ChangeSpeed(QuestConstants.eKindSpeed.Normal);
			}
			else
			if(m_SpeedMode == QuestConstants.eKindSpeed.Normal)
			{
				ChangeSpeed(QuestConstants.eKindSpeed.Fast);
			}
			else
			{
				// Fast, or any other mode that is not Auto, Slow or Normal, wraps back to Slow.
				ChangeSpeed(QuestConstants.eKindSpeed.Slow);			
			}

			UpdateSpeedButtonImage();
		}
	}

	/// <summary>
	/// 速度変更ボタンの画像更新
	/// </summary>
	private void UpdateSpeedButtonImage()
	{
		// 速度の種類
		switch( m_SpeedMode )
		{
			// スロー
			case QuestConstants.eKindSpeed.Slow:
				// Each layout covers mark indices 0 to 5, so m_SpeedModeMarks needs at least six
				// entries and each array exactly six. For Slow, marks 0, 3 and 4 are shown.
				ChangeSpeedImageActive( 0, 5, new bool[] {true, false, false, true, true, false} );	
				ChangeSpeedImagePos( 0, 5, new float[] {-5.0f, 0.0f, 0.0f, 28.0f, 35.0f, 0.0f} );	
				break;

			// 通常
			case QuestConstants.eKindSpeed.Normal:
				ChangeSpeedImageActive( 0, 5, new bool[] {true, true, false, true, false, false} );	
				ChangeSpeedImagePos( 0, 5, new float[] {-13.0f, 0.0f, 0.0f, 32.0f, 0.0f, 0.0f} );	
				break;
			
			// 早送り
			case QuestConstants.eKindSpeed.Fast:
				ChangeSpeedImageActive( 0, 5, new bool[] {true, true, true, true, false, false} );	
				// In Fast, marks 0 to 3 are shown at x -16, -5, 6 and 32, and marks 4 and 5 are
				// hidden.
				ChangeSpeedImagePos( 0, 5, new float[] {-16.0f, -5.0f, 6.0f, 32.0f, 0.0f, 0.0f} );								
				break;
		}
	}

	/// <summary>
	/// 速度変更ボタンの画像のアクティブを変更
	/// </summary>
	/// <param name="min">最低値</param>
	/// <param name="max">最大値</param>
	/// <param name="param">bool型の配列</param>
	private void ChangeSpeedImageActive(int min, int max, bool[] param)
	{
		int count = 0;
		// The range min..max is inclusive, and count reads param from index 0, so param must hold
		// max-min+1 values. For example, (0, 5) reads param[0] through param[5].
		for (int i = min; i <= max; i++)
		{
			m_SpeedModeMarks[i].gameObject.SetActive(param[count]);
			count++;
		}	
	}

	/// <summary>
	/// 速度変更ボタンの画像のX座標を変更
	/// </summary>
	/// <param name="min">最低値</param>
	/// <param name="max">最大値</param>
	/// <param name="param">float型の配列</param>	
	private void ChangeSpeedImagePos(int min, int max, float[] param)
	{
		int count = 0;
		for (int i = min; i <= max; i++)
		{
			// Only x is replaced; each mark keeps its current y and z.
			m_SpeedModeMarks[i].transform.localPosition = new Vector3(param[count], m_SpeedModeMarks[i].transform.localPosition.y, m_SpeedModeMarks[i].transform.localPosition.z);
			count++;
		}	
	}
			
	/// <summary>
	/// プロパティ
	/// </summary>
	public QuestConstants.eKindSpeed SpeedMode
	{
		get
		{
			return m_SpeedMode;
		}
		// Unlike ChangeSpeed, this setter does not store the previous mode, update UnitManager or
		// redraw the marks.
		set
		{
			m_SpeedMode = value;
		}
	}
	public QuestConstants.eKindSpeed SpeedModeBefore
	{
		get
		{
			return m_SpeedModeBefore;
		}
		set
		{
			m_SpeedModeBefore = value;
		}
	}
	public float[] SpeedTable
	{
		get
		{
			return m_SpeedTable;
		}
	}
	public Stage StageClass
	{
		get
		{
			return m_Stage;
		}
		set
		{
			m_Stage = value;
		}
	}
	
	/// <summary>
	/// 速度の種類から速度パラメータを取得する
	/// </summary>
	/// <param name="speed">速度の種類</param>
	public float GetSpeedParam(QuestConstants.eKindSpeed speed)
	{
		// The enum value is cast straight to an index into the four-entry table, so a value
		// outside 0 to 3 throws IndexOutOfRangeException.
		return m_SpeedTable[(int)speed];
	}
}

/// <summary>
/// NGUIのアニメーション拡張
/// </summary>
public class UISpriteAnimationExtension : UISpriteAnimation
{
	protected override void Update ()
	{
		// The animation stays still when inactive, outside play mode, or with one sprite or fewer.
		// It also stays still when mFPS is zero or below, which keeps the division below safe.
		if (!mActive || !Application.isPlaying || mSpriteNames.Count <= 1 || mFPS <= 0)
		{
			return;
		}
		mDelta += RealTime.deltaTime;
		float time = 1f / mFPS;
		
		// Elapsed time builds up in mDelta until at least one frame interval has passed.
		if (time > mDelta)
		{
			return;
		}
		
		// Several frames can pass at once. For example, with mFPS 10 the interval is 0.1, so an
		// mDelta of 0.25 gives 2 frames and leaves 0.05 for the next call.
		int frames = (int)(mDelta / time);
		mDelta -= time * frames;
		
		// When the step reaches or passes the last sprite, a non-looping animation turns itself
		// off.
		if (mIndex + frames >= mSpriteNames.Count)
		{
			mActive = mLoop;
		}
		
		// The index wraps by modulo. For example, with 5 sprites, index 4 plus 2 frames becomes 1.
		mIndex = (mIndex + frames) % mSpriteNames.Count;
		
		// When a non-looping animation has just stopped, the sprite is not changed on that final
		// step.
		if (mActive)
		{
			mSprite.spriteName = mSpriteNames[mIndex];
			
			if (mSnap)
			{
				mSprite.MakePixelPerfect();
			}
		}
	}
}
