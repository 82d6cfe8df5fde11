/*
 * Shows the result of a unit's grade-up (awakening) from data the previous screen left in
 * SceneManager transfer data. Init runs on every enable and fills the unit card, the before-status
 * labels, the experience gauge and the leader skill name. PreActions starts a composite effect,
 * and that effect's callback starts StartSoulUpAnimation. StartSoulUpAnimation fills the
 * after-status labels, writes the new values onto the player's stored unit and plays a UI effect.
 * When that effect ends, RunAnimation optionally plays a skill level-up effect, then sets
 * m_FinishAnimation, which unblocks the return button and ends the waiting coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnitPreResultGradeUpMenu : OokamiBaseMenu
{
	/// <summary>
	/// 強化ユニット表示用オブジェクト
	/// </summary>
	[SerializeField()]
    private UnitListGridItem m_unitDisp;

	/// <summary>
	/// ステータス表示用オブジェクト(覚醒前)
	/// </summary>
	[SerializeField()]
	private UnitPreResultPowerUpMenu.StatusLabels m_beforeStatus;

	/// <summary>
	/// ステータス表示用オブジェクト(覚醒後)
	/// </summary>
	[SerializeField()]
	private UnitPreResultPowerUpMenu.StatusLabels m_afterStatus;

	/// <summary>
	/// 覚醒上限表示用オブジェクト
	/// </summary>
	[SerializeField()]
	private UILabel m_levelMax;

	/// <summary>
	/// スキル名表示用オブジェクト
	/// </summary>
    [SerializeField()]
    private UILabel m_skillName;

	/// <summary>
	/// ユニット名表示用オブジェクト
	/// </summary>
	[SerializeField()]
	private UILabel m_unitName;

	/// <summary>
	/// 経験値ゲージ設定用オブジェクト
	/// </summary>
	[SerializeField()]
	private GageSetter m_gageSetterExp;

	/// <summary>
	/// パラメータデータ
	/// </summary>
    private PowerUpParam m_param;

	/// <summary>
	/// 強化対象ユニットデータ
	/// </summary>
	private UserUnitListData m_baseData;

	/// <summary>
	/// 演出エフェクト
	/// </summary>
    private BaseUIEffectController m_TmpEffect;

	/// <summary>
	/// 表示アニメーションフラグ
	/// </summary>
    private bool m_runAnimation = false;

	/// <summary>
	/// 演出終了フラグ
	/// </summary>
    private bool m_FinishAnimation = false;

	/// <summary>
	/// プリンセスコイン獲得フラグ
	/// </summary>
    private bool m_getPrico = false;

	/// <summary>
	/// プリンセスコイン獲得枚数
	/// </summary>
    private int m_princessCoin = 0;

	/// <summary>
	/// 既に再生済みフラグ
	/// </summary>
    private bool m_isAlreadyVoice = false;

	/// <summary>
	/// ボイスハンドル
	/// </summary>
    private HANDLE m_voiceHandle;

	/// <summary>
	/// 起動処理
	/// </summary>
	private void Awake()
	{
		// 画面番号設定
		SetScreenNo( SceneManager.eScreenState.UnitPreResultGradeUpMenu );

		// 事前ロードリストに画面番号を追加する
		m_PreLoadList.Add( m_ScreenNo );

		// A fixed id is added to the preload list alongside this screen's own number.
		m_PreLoadList.Add( 2300 );

		// The GradeUpUnit transfer entry is set to null when this menu is created.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData( "GradeUpUnit", null );
		// Extra preload ids from PreLoad2 are appended only when that entry is a List<int>; the
		// as-cast gives null otherwise, and then nothing is added.
		List<int> preLoadList = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData( "PreLoad2", false ) as List<int>;
		if( preLoadList != null ) m_PreLoadList.AddRange( preLoadList );
	}

	#region Monobehavior function

	/// <summary>
	/// ユニット強化結果メニューが表示された時
	/// </summary>
	private void OnEnable()
	{
		// Init runs on every enable, so the labels are rebuilt from the transfer data current at
		// each showing.
		base.OnEnable();
		Init();
		SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();
	}

	/// <summary>
	/// 更新開始前の初期化
	/// </summary>
	private void Start()
	{
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	private void Update()
	{
		CheckSelfDelete();
	}

	#endregion

	#region private function

	/// <summary>
	/// メニュー初期化処理
	/// </summary>
	private void Init()
	{
		// タイトルバーの初期化
		this.SetupTitleBar( OnClickReturn );

		// Both entries must be present with these types: the as-casts yield null otherwise, and
		// the code below dereferences both without checks.
		m_param = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData( "PowerUpResult" ) as PowerUpParam;
		m_baseData = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData( "BaseUnit" ) as UserUnitListData;

		//プリンセスコインの獲得しているかどうか
		m_getPrico = (bool)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData( "GetPrico" );
		//プリンセスコイン獲得枚数
		m_princessCoin = (int)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData( "GetPricoCount" );

		m_unitDisp.Init(0,m_baseData);
		// The unit's core ids go into both the before and after snapshots so the two carry the
		// same cores; each core is copied only when it is present.
		if(m_baseData.Core1 != null)
		{
			m_param.before.userCoreId1 = m_baseData.Core1.UserCoreId;
			m_param.after.userCoreId1 = m_baseData.Core1.UserCoreId;
		}
		if(m_baseData.Core2 != null)
		{
			m_param.before.userCoreId2 = m_baseData.Core2.UserCoreId;
			m_param.after.userCoreId2 = m_baseData.Core2.UserCoreId;
		}

		// ユニット名の表示
		OokamiUtil.SetLabelM( m_unitName, m_baseData.MasterData.name, UtilColor.CoconutsBrown );
		// レベルの表示
		OokamiUtil.SetLabelS(m_beforeStatus.m_lv, TextGetter.Get("Label_Level") + m_baseData.Level.ToString());
		// ステータスの表示
		OokamiUtil.SetLabelS( m_beforeStatus.m_hp, m_param.before.DisplayStatusString( OokamiConst.eStatusType.Hp, UserUnitListData.eCoreSelect.both ) );
		OokamiUtil.SetLabelS( m_beforeStatus.m_atk, m_param.before.DisplayStatusString( OokamiConst.eStatusType.Atk, UserUnitListData.eCoreSelect.both ) );
		OokamiUtil.SetLabelS( m_beforeStatus.m_def, m_param.before.DisplayStatusString( OokamiConst.eStatusType.Def, UserUnitListData.eCoreSelect.both ) );
		OokamiUtil.SetLabelS( m_beforeStatus.m_cure, m_param.before.DisplayStatusString( OokamiConst.eStatusType.Cure, UserUnitListData.eCoreSelect.both ) );
		OokamiUtil.SetLabelS( m_beforeStatus.m_soulUpCnt, m_param.before.SoulUpCnt.ToString() );
		// 覚醒上限の表示
		OokamiUtil.SetLabelS( m_levelMax, string.Format( TextGetter.Get( "Format_LevelMax" ), m_baseData.MasterData.unit_max_lv.ToString() ) );

		// 強化後にMAXレベルになるかどうかを判定する
		if( m_baseData.Level == m_param.after.LimitLevel )
		{
			// At the after-snapshot limit level the gauge is drawn full (1 of 1) with the
			// max-level text instead of the remaining experience.
			m_gageSetterExp.Initialize( 1, 1, TextGetter.Get( "Header_ExpGageMaxLevel" ) );
		}
		else
		{
			// 経験値ゲージの調整
			MasterUnitExpTable.MasterUnitExpTableData dat;
			dat = MasterUnitExpTable.GetData( m_baseData.MasterData.unit_exp_table_cd, m_baseData.Level );
			// Progress is measured within the current level. For example, Exp 1250, unit_level_exp
			// 1000 and unit_level_next_exp 500 give a gauge of 250/500 and the label "250", the
			// experience still needed.
			m_gageSetterExp.Initialize( m_baseData.Exp - dat.unit_level_exp, dat.unit_level_next_exp, (dat.unit_level_next_exp-( m_baseData.Exp - dat.unit_level_exp )).ToString() );
		}

		// 指揮官スキル名等の表示
		string skillName = "-";
		// The skill id is looked up as a string. With no master entry the name stays "-"; with
		// one, the before leader-level label is cleared here and filled later in
		// StartSoulUpAnimation.
		MasterLeaderSkill.MasterLeaderSkillData mls = MasterLeaderSkill.Get( m_baseData.ActiveSkillId.ToString() );
		if( mls != null ) 
		{
			skillName = mls.leader_skill_name;
			OokamiUtil.SetLabelS( m_beforeStatus.m_leaderLv, string.Empty );
		}
		OokamiUtil.SetLabelS( m_skillName, skillName );

		//覚醒時ボイス
		m_isAlreadyVoice = false;
	}

	/// <summary>
	/// 覚醒演出開始
	/// </summary>
    IEnumerator StartSoulUpAnimation()
	{
        //ボイス再生
        if( ! m_isAlreadyVoice)
        {
			// The flag is set before playing, so the voice plays at most once per Init, since Init
			// resets it.
			m_isAlreadyVoice = true;

			// The voice is played only for units whose master data has is_other_voice set.
			if(m_baseData.MasterData.is_other_voice )
			{
				VoiceManager.PlayVoice(m_baseData.MasterData.mst_id, OokamiConst.eVoiceGroup.VoiceSoulUp, ref m_voiceHandle, true, 0f, 0.5f);
			}
		}

		// レベルの表示
		OokamiUtil.SetLabelS( m_afterStatus.m_lv, string.Empty );

		// ステータスの表示
		OokamiUtil.SetLabelS( m_afterStatus.m_hp, TextGetter.Get("Label_ArrowRight") + NGUIColorFormatUtil.ChangeColorToString(m_param.after.GetStatus( OokamiConst.eStatusType.Hp, UserUnitListData.eCoreSelect.both ).ToString(),UtilColor.OrangeFont) );
		OokamiUtil.SetLabelS( m_afterStatus.m_atk, TextGetter.Get("Label_ArrowRight") + NGUIColorFormatUtil.ChangeColorToString(m_param.after.GetStatus( OokamiConst.eStatusType.Atk, UserUnitListData.eCoreSelect.both ).ToString(),UtilColor.OrangeFont) );
		OokamiUtil.SetLabelS( m_afterStatus.m_def, TextGetter.Get("Label_ArrowRight") + NGUIColorFormatUtil.ChangeColorToString(m_param.after.GetStatus( OokamiConst.eStatusType.Def, UserUnitListData.eCoreSelect.both ).ToString(),UtilColor.OrangeFont) );
		OokamiUtil.SetLabelS( m_afterStatus.m_cure, TextGetter.Get("Label_ArrowRight") + NGUIColorFormatUtil.ChangeColorToString(m_param.after.GetStatus( OokamiConst.eStatusType.Cure, UserUnitListData.eCoreSelect.both ).ToString(),UtilColor.OrangeFont) );

		// 覚醒上限の表示
		if( m_param.before.LimitLevel != m_param.after.LimitLevel )
			OokamiUtil.SetLabelS( m_levelMax, string.Format( TextGetter.Get( "Format_LevelMax" ), m_baseData.LimitLevel.ToString() + " " + TextGetter.Get("Label_ArrowRight") + NGUIColorFormatUtil.ChangeColorToString(m_param.after.LimitLevel.ToString(),UtilColor.OrangeFont) ) );

		// 指揮官スキルレベルの表示
		if( m_param.before.ActiveSkillLevel != m_param.after.ActiveSkillLevel )
			OokamiUtil.SetLabelS( m_afterStatus.m_leaderLv, TextGetter.Get("Label_ArrowRight") + NGUIColorFormatUtil.ChangeColorToString(m_param.after.ActiveSkillLevel.ToString(),UtilColor.OrangeFont) );

		// 覚醒回数の表示
		OokamiUtil.SetLabelS( m_afterStatus.m_soulUpCnt, TextGetter.Get("Label_ArrowRight") + NGUIColorFormatUtil.ChangeColorToString( m_param.after.SoulUpCnt.ToString(),UtilColor.OrangeFont ) );

		// The skill is looked up again. When it exists, the before level is shown, and the after
		// arrow is shown only if the level changed; otherwise both after skill labels are blanked.
		MasterLeaderSkill.MasterLeaderSkillData mls = MasterLeaderSkill.Get( m_baseData.ActiveSkillId.ToString() );

		if( mls != null )
		{
			OokamiUtil.SetLabelS( m_beforeStatus.m_leaderLv, TextGetter.Get("Label_Level") + m_param.before.ActiveSkillLevel.ToString() );
			if( m_param.before.ActiveSkillLevel != m_param.after.ActiveSkillLevel )
				OokamiUtil.SetLabelS( m_afterStatus.m_leaderLv, TextGetter.Get("Label_ArrowRight") + NGUIColorFormatUtil.ChangeColorToString(m_param.after.ActiveSkillLevel.ToString(),UtilColor.OrangeFont) );
		}
		else
		{
			OokamiUtil.SetLabelS( m_afterStatus.m_leaderLv, string.Empty );
			OokamiUtil.SetLabelS( m_afterStatus.m_skillLv, string.Empty );
		}

		// ユニットステータスの更新
		MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		// This runs before UpdateUnitStatus, which then sets level, stats, skill level, limit
		// level and awakening count on the same stored unit from the after snapshot.
		myData.GetUnit( m_baseData.UserUnitId ).Copy( m_baseData );

		// 覚醒演出スタート
        m_TmpEffect = SingletonMonoBehaviour<EffectManager>.Instance.UIEffectStart( SingletonMonoBehaviour<SceneManager>.Instance.GetUIEffectBase(), EffectManager.e2DEffectCode.UnitGradeup, new Vector3( 0f, 0f, 0f ), ( ) =>
		{
			// The grade-up effect is destroyed before RunAnimation starts, because RunAnimation
			// may assign a different effect to m_TmpEffect.
			UnityEngine.GameObject.Destroy( m_TmpEffect.gameObject);
			StartCoroutine( this.RunAnimation() );
		},true );

		// Stored unit values are updated right away, without waiting for the effect to finish.
		UpdateUnitStatus();

		// The coroutine stays alive, yielding once per frame, until RunAnimation sets the finish
		// flag.
		while( !m_FinishAnimation )
		{
			yield return null;
		}
	} // StartSoulUpAnimation() End.

	/// <summary>
	/// 演出再生開始
	/// </summary>
	/// <returns>The animation.</returns>
	IEnumerator RunAnimation()
	{	
        // Local flag captured by the effect callback below; the loop polls it each frame.
        bool flg = false;

		// The leader skill level-up effect plays only when the skill level changed between the
		// before and after snapshots.
		if( m_param.before.ActiveSkillLevel != m_param.after.ActiveSkillLevel )
		{
            m_TmpEffect = SingletonMonoBehaviour<EffectManager>.Instance.UIEffectStart( SingletonMonoBehaviour<SceneManager>.Instance.GetUIEffectBase(), EffectManager.e2DEffectCode.LeaderSkillLevelUp, new Vector3( 0f, 0f, 0f ), ( ) =>
			{
				flg = true;
                UnityEngine.GameObject.Destroy( m_TmpEffect.gameObject);
			},true );

			while( !flg )
			{
				yield return null;
			}
		}

		// Setting this lets OnClickReturn proceed and lets StartSoulUpAnimation leave its wait
		// loop on its next frame.
		m_FinishAnimation = true;

		// 演出ここまで
		FinishAnimation();
	} // RunAnimation() End.

	/// <summary>
	/// ゲーム内のユニットデータの更新
	/// </summary>
	private void UpdateUnitStatus()
	{
		// The player's stored unit is found by UserUnitId and overwritten field by field from the
		// after snapshot.
		UserUnitListData unit = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetUnit(m_baseData.UserUnitId);
		unit.Level = m_param.after.Level;
		unit.Hp = m_param.after.Hp;
		unit.Atk = m_param.after.Atk;
		unit.Def = m_param.after.Def;
		unit.Cure = m_param.after.Cure;
		unit.ActiveSkillLevel = m_param.after.ActiveSkillLevel;
		unit.LimitLevel = m_param.after.LimitLevel;
		unit.SoulUpCnt = m_param.after.SoulUpCnt;
	}

	/// <summary>
	/// メニュー移動後アクション呼び出し前処理
	/// </summary>
	protected override void PreActions()
	{
		// インディケータを閉じる
		SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicatorImmediate();

        //演出バトンを取得
        List<object> list = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("EffectList") as List<object>;

        //ベースデータ取得
        m_baseData = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("BaseUnit", false) as UserUnitListData;

		//演出開始
        SingletonMonoBehaviour<EffectManager>.Instance.EffectStart(SingletonMonoBehaviour<SceneManager>.Instance.GetEffectBase(), EffectManager.eEffectCode.CompositeSoulUp, m_baseData, list, ( ) =>
		{
			// The whole result sequence starts only from this completion callback of the composite
			// effect.
			StartCoroutine( StartSoulUpAnimation() );
		} );

		// 演出終了フラグをリセットする
		m_FinishAnimation = false;

		// PreActions reports completion after the effect has been requested and the finish flag
		// reset.
		m_PreActionCallback( true );
	}

	#endregion

	#region public function

	/// <summary>
	/// 戻るボタンが押された時
	/// </summary>
	public void OnClickReturn()
	{
		// Return presses are ignored while the animation sequence is still running.
		if( !m_FinishAnimation )
		{
			return;
		}

		m_FinishAnimation = true;
		OokamiSoundManager.PlaySeOk( 0f );
		// Returns to the grade-up menu screen.
		ScreenTransitions( SceneManager.eScreenState.UnitGradeUpMenu, true, false );
	}

	/// <summary>
	/// 演出終了時の処理
	/// </summary>
	public void FinishAnimation()
	{
		// プリンセスコイン獲得時はポップアップを表示する
		if( m_getPrico )
		{
			// Shown only when GetPrico was true; the coin count from GetPricoCount is formatted
			// into the message.
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane( string.Empty, string.Format( TextGetter.Get( "PopupMessage_SoulUpGetPincessCoin" ), m_princessCoin ), null, null, BaseDialog.eTextAnchor.Center, false );
		}
	}

	/// <summary>
	/// タイトルバーの文字を返却する
	/// </summary>
	/// <returns>The title bar text.</returns>
	public override string GetTitleBarText()
	{
		// The title text comes from the text table under this key.
		return TextGetter.Get( "Unit_TitleBarText_UnitGradeUpResult" );
	}

    #endregion
}
