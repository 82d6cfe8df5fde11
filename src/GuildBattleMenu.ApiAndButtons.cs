/*
 * Drives the guild battle screen's server calls, action results and button handlers. An action
 * starts in RunApiBattleReserveAction, which checks costs. In mission mode it builds a response
 * locally with GuildBattleMissionDataCreator and passes it straight to the callback; otherwise it
 * sends the reserve-action API. Both paths end in OnApiCallbackToReserveAction, which updates
 * GuildBattleManager, parses activity_list and, per action code, changes state or plays an effect.
 * The Play* methods turn parsed activities into board effects, and UpdateBattleChipVisible writes
 * a visibility code for each chip into the manager's shared dictionary.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// =====================================================
/// <summary>
/// ギルドバトル画面
/// </summary>
// =====================================================
public partial class GuildBattleMenu : OokamiBaseMenu
{
    /// <summary>
    /// Sends or simulates one battle action. It does nothing while m_isApiStop is set. The API
    /// object is created on first use and reused afterwards, so fields set on it by one call stay
    /// there for the next.
    /// </summary>
    void RunApiBattleReserveAction( 
                int thip_no, 
                GuildBattleConst.eActCd act_cd,
                long battle_arcana_id          = 0,
                GuildBattleConst.eObjectCd object_cd = GuildBattleConst.eObjectCd.None,
                int action_guild_id            = 0,
                long usr_user_id               = 0)
    {
        if (m_isApiStop)
            return;

        if (m_BattleReserveActionApi == null)
        {
            m_BattleReserveActionApi = new NetworkAPI_BattleReserveAction();
        }

        GuildBattleManager battle_manager = SingletonMonoBehaviour<GuildBattleManager>.Instance;

        // The operation time is refreshed before any cost check, so it is refreshed even when the
        // check below rejects the action.
        battle_manager.OnUpdateOperationTime();

        switch(act_cd)
        {
            // These five codes must pass CheckUseConst. On failure the no-cost popup is shown and
            // no request is made or simulated.
            case GuildBattleConst.eActCd.NormalAtk:
            case GuildBattleConst.eActCd.Reinforcement:
            case GuildBattleConst.eActCd.Stormed:
            case GuildBattleConst.eActCd.Withdrawal:
            case GuildBattleConst.eActCd.Interference:

                if (!battle_manager.CheckUseConst(act_cd, 0, object_cd))
                {
                    ShowErrorMessageUseCostNone();
                    return;
                }
                break;

            // Yell stores the guild's current combo count so the callback can play the yell effect
            // from this old value to the updated one.
            case GuildBattleConst.eActCd.Yell:

                Guild _Guild = battle_manager.GetGuildIdToGuild(GetMyGuildId());
                m_nTmpCheerComboCount = _Guild.m_nCheerComboCount;

                break;
        }

		// Mission mode makes no network call. The action code and thip number are set on the API
		// object by hand, because the callback's switch reads m_eActCd from that object.
		if(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission) {

			m_BattleReserveActionApi.SetActCd(act_cd);
			m_BattleReserveActionApi.SetThipNo(thip_no);

			// A user ID of 0 defaults to the own unit. The same ID goes to the callback, where any
			// other user's ID stops the effects from playing.
			if(usr_user_id == 0)
				usr_user_id = GetMyUnitInfo().m_nUsrUserId;

			int link_count = 0;

			// Only normal attacks compute link_count, as the number of entries
			// SearchAroundChainUsrUserId collects around the own unit. Every other action sends 0.
			if(act_cd == GuildBattleConst.eActCd.NormalAtk)
			{
				Dictionary< long, long >	d_usr_user_id = new Dictionary< long, long >();
				List<GuildBattleUnitList>	f_usr_user_id = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitList();
				// If the own unit is not in the list, the search starts from this empty
				// GuildBattleUnitList instance.
				GuildBattleUnitList			link_test = new GuildBattleUnitList();

				foreach( GuildBattleUnitList _unit in f_usr_user_id )
				{
					if( GetMyUnitInfo().m_nUsrUserId == _unit.m_nUsrUserId )
					{
						link_test = _unit;
						break;
					}
				}
				
				bool isKeepFlag = false;
				SearchAroundChainUsrUserId(ref d_usr_user_id, link_test, f_usr_user_id, ref isKeepFlag);

				link_count = d_usr_user_id.Count;
			}

			// m_nTmpCheerComboCount was set above for Yell. For other actions it holds whatever
			// value was stored last.
			var mission_request = GuildBattleMissionDataCreator.GetDataReserveAction(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo(), usr_user_id, -1, thip_no, act_cd, battle_arcana_id, m_nTmpCheerComboCount,link_count);

			// The target is set before the callback runs, so the indication and help cases read -1
			// as the target user ID.
			m_BattleReserveActionApi.SetTargetUsrUserId(-1);
			OnApiCallbackToReserveAction(m_BattleReserveActionApi, mission_request, usr_user_id);

		} else {

			// ギルドバトル行動要望API実行
			m_BattleReserveActionApi.Run( GetMyGuildId(), -1, thip_no, act_cd, battle_arcana_id, battle_manager.GetLastUpdateTime(), OnApiCallbackToReserveAction );

			// The target is set on the shared API object after Run is called. The callback reads
			// it through GetTargetUsrUserId on that same object.
			m_BattleReserveActionApi.SetTargetUsrUserId(-1);
		}
    }

	/// <summary>
	/// 部活メンバー取得
	/// </summary>
	void RunApiBattleMember(long trn_guild_id, System.Action<NetworkAPI_Base> callback)
	{
		// Created on first use. OnHalt sets it to null, so the next call builds a fresh object.
		if( m_BattleMemberList == null )
			m_BattleMemberList = new NetworkAPI_BattleMemberList();

		m_BattleMemberList.Run(trn_guild_id, callback);
	}

	/// <summary>
	/// ギルドバトル情報取得API
	/// </summary>
	void OnApiCallbackToBattleInfo(NetworkAPI_Base api_base, bool force = false)
	{
        // m_IsRunBattleInfoApiTime is cleared on every path, including an exception, because
        // ForceUpdate polls it. m_isRefreshDisp is set only when the response passes the error
        // check, and any exception clears it.
        try
        {
            m_IsRunBattleInfoApiTime = false;

            // エラー処理
            if (CheckApiResponseError(api_base))
                return;

            m_isRefreshDisp = true;

            SingletonMonoBehaviour<GuildBattleManager>.Instance.UpdateData(api_base);
        }
        catch
        {
            m_IsRunBattleInfoApiTime = false;
            m_isRefreshDisp = false;
        }
	}

	/// <summary>
	/// ギルドバトル行動要望取得API
	/// </summary>
	void OnApiCallbackToReserveAction(NetworkAPI_Base api_base)
	{
		// エラー処理
		if (CheckApiResponseError(api_base))
			return;

		// This overload passes no user ID, so the own-user check in the overload below always
		// passes for server responses.
		var dic = api_base.responce.GetResult();
		OnApiCallbackToReserveAction(api_base, dic);
	}


	/// <summary>
	/// Shared end of both paths. It closes the action panel and disables the default commands
	/// before updating the manager. The update uses the dictionary in mission mode when one is
	/// given, and the API object otherwise.
	/// </summary>
	void OnApiCallbackToReserveAction(NetworkAPI_Base api_base, Dictionary<string, object> dic, long usr_user_id = 0)
	{
		m_isRefreshDisp = true;

		m_ActionSelectPanel.Close();
		SetDefaultCommandEnabled(false);

        if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission && dic != null)
        {
            SingletonMonoBehaviour<GuildBattleManager>.Instance.UpdateData(dic);
        }
        else
        { 
		    SingletonMonoBehaviour<GuildBattleManager>.Instance.UpdateData(api_base);
        }

        GuildBattleActivityList _Activity = null;
		List<GuildBattleActivityList> activity_list = new List<GuildBattleActivityList>();

		// Every entry of activity_list is parsed into activity_list, and the first entry is also
		// kept in _Activity for the arcana case. If the key is missing or the list is empty,
		// activity_list stays empty and _Activity stays null.
		if(dic.ContainsKey("activity_list"))
		{
			List<object> _List = dic["activity_list"] as List<object>;

			if(_List.Count > 0)
                _Activity = GuildBattleActivityList.Parse( _List[0] as Dictionary<string, object> );

			for(int i = 0; i < _List.Count; i++)
			{
				activity_list.Add(GuildBattleActivityList.Parse(_List[i] as Dictionary<string, object>));
			}
		}

		// みた目に必要な値チェック
		if(usr_user_id != 0 && usr_user_id != GetMyUnitInfo().m_nUsrUserId)
			return;

		// The manager data is already updated at this point; only the effects and state changes
		// below depend on the user check above. The cast expects the reserve-action API object,
		// which both calls in this file pass.
		NetworkAPI_BattleReserveAction _Req = api_base as NetworkAPI_BattleReserveAction;
		switch( _Req.m_eActCd )
		{
			case GuildBattleConst.eActCd.NormalAtk:

				// A normal attack that returned no activities changes no state.
				if(activity_list.Count <= 0)
					break;

				// ギルドバトルにアタッカーがいるかどうか
				bool isChain = SingletonMonoBehaviour<GuildBattleManager>.Instance.IsMyUnitChaineState();
				// The list is cached under a fixed key for the state entered next. The chain state
				// needs the first activity's m_nChain to be at least 2 and IsMyUnitChaineState to
				// be true. For example, a chain of 3 while that check is false still gives the
				// normal attack state.
				m_StateCtrl.SetCacheData( CONST_STCTRL_CACHE_ACTIVITY_LIST, activity_list );

				// 通常アタック、かつアタッカースキル発動時の遷移演出指定。
				ChangeState( ( activity_list[0].m_nChain >= 2 && isChain ) 
							? GuildBattleMenu.eState.BattleChainAttack 
							: GuildBattleMenu.eState.BattleNormalAttack
				);

				break;

			case GuildBattleConst.eActCd.Arcana:

                // _Activity may be null here if the response had no activities.
                m_ArcanaPanel.OnSlideOut();
				m_StateCtrl.SetCacheData( CONST_STCTRL_CACHE_BATTLE_ARCANA_ATTACK, _Activity);
                SingletonMonoBehaviour<GuildBattleManager>.Instance.UpdateArcanaList( dic );
				ChangeState( GuildBattleMenu.eState.BattleArcana );

				break;

			case GuildBattleConst.eActCd.Yell:

				// 応援時は専用のボイスで
				PlayVoice( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyLeaderUnitId(), OokamiConst.eVoiceGroup.VoiceSupport);

				Guild _Guild = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetGuildIdToGuild(GetMyGuildId());
				// The effect is played from the count cached before the request to the new count.
				// The new count is then stored as the starting point for the next yell.
				GetEffectMan().PlayYellEffect(_Guild.m_nCheerComboCount, m_nTmpCheerComboCount);
				m_nTmpCheerComboCount = _Guild.m_nCheerComboCount;
				break;

			case GuildBattleConst.eActCd.InterferenceIndication:	///! 妨害指示
			case GuildBattleConst.eActCd.AttackIndication:			///! 攻撃指示

				// The message type and the text are both chosen from the same action code. When
				// the target's unit info is found, its name is appended, or the enemy castle text
				// if the target is a foothold.
				GuildBattleManager.eMessage _Type = _Req.m_eActCd == GuildBattleConst.eActCd.AttackIndication ?
					GuildBattleManager.eMessage.Attack_Instructions : GuildBattleManager.eMessage.Jam_Instructions;
				string _msg = _Req.m_eActCd == GuildBattleConst.eActCd.AttackIndication ?
					TextGetter.Get("Guild_Battle_Attack_Instructions") : TextGetter.Get("Guild_Battle_Interference_Instructions");

				GuildBattleUnitInfo unit_info = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitInfo( _Req.GetTargetUsrUserId() );
				if( unit_info != null )
				{
					// 陣地かテイマー名
					_msg += unit_info.IsFoothold() ? TextGetter.Get("Guild_Battle_Instructions_Enemy_Castle") : unit_info.m_strUserName;
				}

				SingletonMonoBehaviour<GuildBattleManager>.Instance.OnSendMessage( _Type, _msg);

				break;

			case GuildBattleConst.eActCd.FootholdTapGpCure:	// 陣地GP回復タップ
				GetEffectMan().PlayParameterUp( m_lblGP.gameObject );
				break;

			// The base text depends on whether the target is the own unit. A target name or castle
			// text is appended only when the target exists and is another unit.
			case GuildBattleConst.eActCd.Help:

				// 自分のユーザーID取得
				GuildBattleMyUnitData mydata = GetMyUnitData();

				// 援軍要請ターゲット情報
				GuildBattleUnitInfo help_unit = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitInfo(_Req.GetTargetUsrUserId());

				// リクエストしたテイマーが自分ならば援軍要請発信メッセージ
				string _msg2 = help_unit != null && mydata.m_nUsrUserId == help_unit.m_nUsrUserId ?
					TextGetter.Get("Guild_Battle_Call_Reinforcement") : TextGetter.Get("Guild_Battle_Call_Reinforcement_Instructions");

				// ターゲットが自分でなく、存在している場合は文言を足す
				if(help_unit != null && mydata.m_nUsrUserId != help_unit.m_nUsrUserId)
				{
                    _msg2 += help_unit.IsFoothold() ? TextGetter.Get("Guild_Battle_Instructions_Castle") : help_unit.m_strUserName;
				}

				SingletonMonoBehaviour<GuildBattleManager>.Instance.OnSendMessage(GuildBattleManager.eMessage.SendChatMessage, _msg2);

				break;

			case GuildBattleConst.eActCd.Withdrawal:	///! 撤退

				// 強制撤退演出
				GetEffectMan().PlaySupportWithDrawal(GBSupportWithdrawalEffect.eWithdrawalType.manual);
				break;

			//---------------------------------------------------------------
			case GuildBattleConst.eActCd.ManaCharge:	///! 部活マナチャージ

				// Plays the guild mana effect on the mana charge button.
				m_btnManaCharge.OnPlayUseGuilManaEffect();
				break;
		}
	}

	/// <summary>
	/// 強制的に更新する
	/// </summary>
	IEnumerator ForceUpdate()
	{
		/// 更新演出のスタート時間
		float time = TimeManager.realtimeSinceStartup;

		// 更新開始
		m_Activity.OnForceUpdate();

		// タイミングを合わせるため、最終更新時間をリセットしてから通信開始
		SingletonMonoBehaviour<GuildBattleManager>.Instance.ResetLastUpdateTime();

		// ギルドバトル情報API実行
		RunApiBattleInfo();

		// 残距離通信が終了するまで待機
		yield return null;
		// Waiting one frame first means the flag is read only after RunApiBattleInfo has been
		// started. The loop ends when OnApiCallbackToBattleInfo clears the flag.
		while (m_IsRunBattleInfoApiTime) { yield return null; }

		// 強制的に更新するモーション分待機させる
		time = 1f - (TimeManager.realtimeSinceStartup - time);
		// This pads the whole update to at least one second. For example, if 0.3 s have passed, it
		// waits 0.7 s; past 1 s, it does not wait.
		if (time > 0f) { yield return new WaitForSeconds(time); }

		// ダイアログを閉じる
		SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
	}

	/// <summary>
	/// 通信してくるものすべて、中止する
	/// </summary>
	void OnHalt()
	{
		// エフェクトマネージャーにも中断通知
		if( m_Activity != null )
			m_Activity.OnHalt();

		// ギルドバトル情報API
		if( m_BattleInfoApi != null )
		{
			// Only these two APIs are halted. Each reference is dropped so that later calls create
			// a new object.
			m_BattleInfoApi.Halt();
			m_BattleInfoApi = null;
		}

		// メンバー情報API
		if( m_BattleMemberList != null )
		{
			m_BattleMemberList.Halt();
			m_BattleMemberList = null;
		}
	}

	/// <summary>
	/// 連携攻撃
	/// </summary>
	void PlayChainAttackEffect(List<GuildBattleActivityList> activity_list)
	{
		// Collects the units around the own unit with SearchAroundUsrUserId. If one entry or fewer
		// is found, the chain effect is not played at all.
		Dictionary< long, long >	d_usr_user_id = new Dictionary< long, long >();
		List<GuildBattleUnitList>	f_usr_user_id = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitList();

		// 周囲のユニットリストを調べる
		bool isKeepFlag = false;
		SearchAroundUsrUserId(ref d_usr_user_id, GetMyUnitData(), f_usr_user_id, ref isKeepFlag);

		if(d_usr_user_id.Count <= 1)
		{
			// 周囲に味方がいなければ単発演出
			d_usr_user_id.Clear();
			return;
		}

		// 連携攻撃最大
		int[] _ThipArray = new int[ d_usr_user_id.Count ];

		// 盤上を調べる
		int i = 0;
		// Each value is used as a user ID to look up that unit's thip number. The numbers are
		// stored in the dictionary's enumeration order.
		foreach( long _long in d_usr_user_id.Values )
		{
			GuildBattleUnitInfo _gbui = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitInfo( _long );

			_ThipArray[i] = _gbui.m_nThipNo;
			i++;
		}

		GetEffectMan().PlayChainAttackEffect(activity_list, _ThipArray);
	}

	/// <summary>
	/// 通常アタック
	/// </summary>
	void PlayNormalAttackTrail(GuildBattleActivityList activity)
	{
		GuildBattleManager	_GbM		= SingletonMonoBehaviour<GuildBattleManager>.Instance;
		long				my_usr_id	= GetMyUnitData().m_nUsrUserId;

		// Outside mission mode, target IDs of 0 or less are skipped; in mission mode every entry
		// is used.
		for(int i = 0; i < activity.m_lTargetUnitIds.Length; i++)
		{
			if(activity.m_lTargetUnitIds[i] <= 0 && !SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission)
				continue;

			// 攻撃側
			long _at_usr_user_id = activity.m_lUsrUserId ; 

			// 防衛側
			long _df_usr_user_id = activity.IsInterference() ? 0 : _GbM.GetBattleUnitIdToUsrUserId(activity.m_lTargetUnitIds[i]) ; 

			// 攻撃側か防衛側か自身の陣地か
			GuildBattleConst.eDamageKind damageKind = 
					_df_usr_user_id == my_usr_id ? GuildBattleConst.eDamageKind.FromOtherOwnAttack :
					_at_usr_user_id == my_usr_id ? GuildBattleConst.eDamageKind.FromOwnOtherAttack : GuildBattleConst.eDamageKind.FromOtherOtherAttack;

			// Defender-is-me is tested first, so it wins if both sides are the own user.
			// Interference uses 0 as the defender, so only the attacker test can match. The index
			// i tells the effect which target entry to use.
			GetEffectMan().PlayTailPoolEffect(
				new GuildBattleManager.stMessageDamage(
					damageKind, i, activity) 
			);
		}
	}

	/// <summary>
	/// アルカナアタック演出
	/// </summary>
	void PlayArcanaEffect(GuildBattleActivityList activity)
	{
		// The master arcana entry is looked up by the ID as a string. If none is found, no effect
		// plays.
		MasterArcana.Data _Data = MasterArcana.Get( activity.m_nMstArcanaId.ToString() );

		if( _Data == null )
			return;

		for(int i = 0; i < activity.m_lTargetUnitIds.Length; i++)
		{
			// Damage of kind ArcanaAttack plays as a trail effect; any other kind is sent as a
			// Damage message. Both run once per target index.
			GuildBattleManager.stMessageDamage	_SDamage = new GuildBattleManager.stMessageDamage( _Data.GetDamageKind(), i, activity );

			if(_SDamage.damage_kind == GuildBattleConst.eDamageKind.ArcanaAttack)
			{
				GetEffectMan().PlayTailPoolEffect( _SDamage );
			}
			else
				SingletonMonoBehaviour<GuildBattleManager>.Instance.OnSendMessage(GuildBattleManager.eMessage.Damage, _SDamage );
		}

		// The attacker's chip is found by the activity's thip number, and the special-attack unit
		// effect plays on it.
		GameObject attacker = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMapChip( activity.m_nThipNo ).gameObject;

		// オウギユニットアタック演出
		SingletonMonoBehaviour<GuildBattleEffectManager>.Instance.PlayOugiUnit(attacker);
	}

	/// <summary>
	/// 異常状態発生
	/// </summary>
	void AbnormalStatus(GuildBattleActivityList activity)
	{
		// A target is skipped if its ID is 0 or less outside mission mode, or if the status bits
		// are zero. Confusion and paralysis are tested separately, so both icons can play on the
		// same chip.
		if (activity.m_lTargetAbnormalUnitIds == null)
			return;

		for(int i = 0; i < activity.m_lTargetAbnormalUnitIds.Length; i++)
		{
			// 最大ユーザー数チェック
			if(activity.m_lTargetAbnormalUnitIds[i] <= 0 && !SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission)
				continue;

			// ステータスが0なら飛ばす
			if( activity.m_uBitAbnormalStatus == 0 )
				continue;

			long usr_user_id = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleUnitIdToUsrUserId( activity.m_lTargetAbnormalUnitIds[i] );
			GuildBattleChip chip = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitInfo(usr_user_id).m_Chip;

			if(activity.IsConfusion())
			{
				// 混乱アイコン演出
				GetEffectMan().PlayMoveChangeConfusion( chip );
			}

			if(activity.IsParalysis())
			{
				// 麻痺アイコン演出
				GetEffectMan().PlayMoveBlockParalysis( chip );
			}
		}
    }

    /// <summary>
    /// Shows the one-button popup used whenever an action's cost cannot be paid.
    /// </summary>
    void ShowErrorMessageUseCostNone()
    {
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("Guild_Battle_Error_Message_Title_Use_Cost_None"), TextGetter.Get("Guild_Battle_Error_Message_Use_Cost_None"), null, null);
    }

	//================================================
	/// <summary>
	/// 画面遷移系
	/// </summary>
	public void OnClickReturn()
	{
		// Like most handlers here, it does nothing in mission mode.
		if(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission)
			return;

		OokamiSoundManager.PlaySeOk();
		ChangeStateScreenState(SceneManager.eScreenState.GuildMenu);
	}

	/// <summary>
	/// 戦闘状況を更新する
	/// </summary>
	public void OnClickForceUpdate()
	{
		if(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission)
			return;

		// Tutorial states also block a manual update.
		if( m_StateCtrl.GetState() == (int)(GuildBattleMenu.eState.TutorialWait) || m_StateCtrl.GetState() == (int)(GuildBattleMenu.eState.Tutorial))
			return;

		OokamiSoundManager.PlaySeOk();
		// Sets the update flag and halts running APIs before asking the current menu to reload the
		// screen, passing its own screen number, 5000 and true.
		m_isRunUpdate = true;
		OnHalt();

		BaseMenu _BaseMenu	= SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentMenu();
		_BaseMenu.OtherMenuCallScreenReloadTransitions(_BaseMenu.m_ScreenNo, 5000, true );
	}

	/// <summary>
	/// 蘇生
	/// </summary>
	public void OnClickRevival()
	{
		if(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission)
			return;

		OokamiSoundManager.PlaySeOk();

		// The dialog's result value is ignored: confirming sends a Revival action, and the
		// callback returns true.
		SingletonMonoBehaviour<MenuManager>.Instance.ShowGuildBattleActConfirmationDialog(GuildBattleConst.eActCd.Revival,
					(int result) =>
					{
						RunApiBattleReserveAction(GetMyUnitInfo(), GuildBattleConst.eActCd.Revival, 0, 0);
						return true;
					});
	}

	/// <summary>
	/// アルカナ
	/// </summary>
	public void OnClickArcana()
	{
		if(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission)
			return;

		OokamiSoundManager.PlaySeOk();

        m_ArcanaPanel.OnSlideIn();
	}

	/// <summary>
	/// 応援
	/// </summary>
	public void OnClickYell()
	{
		// In mission mode, a yell is allowed only when the mission state is one of three listed
		// values; outside mission mode it is always allowed. Yell is not in
		// RunApiBattleReserveAction's cost switch, so the cost is checked only here.
		if(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission && SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState != 26 && SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState != 32 && SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState != 37)
			return;

		OokamiSoundManager.PlaySeOk();

        if (SingletonMonoBehaviour<GuildBattleManager>.Instance.CheckUseConst(GuildBattleConst.eActCd.Yell))
        {
            SingletonMonoBehaviour<MenuManager>.Instance.ShowGuildBattleActConfirmationDialog(GuildBattleConst.eActCd.Yell,
                        (int resutl) =>
                        {
                            RunApiBattleReserveAction(GetMyUnitInfo(), GuildBattleConst.eActCd.Yell, 0, 0);
                            return true;
                        });
        }
        else
        {
            ShowErrorMessageUseCostNone();
        }
	}

	/// <summary>
	/// GP回復
	/// </summary>
	public void OnClickGPRecovery()
	{
		if(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission)
			return;

		OokamiSoundManager.PlaySeOk();

		// Recovery is offered when the own unit's cure flag is false. While m_isApiStop is set, it
		// is offered only if m_isLocalGpCureFlag is true.
		bool isGpCure = !SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyUnitData().m_IsCureGpFlag;

		if( m_isApiStop && !m_isLocalGpCureFlag )
			isGpCure = false;

		SingletonMonoBehaviour<MenuManager>.Instance.ShowGuildBattleGPRecoveryDialog(
					isGpCure,	// GP回復な常駐型なので回復済みか未回復なら回復にする
					(int result) => 
					{
						switch((GuildBattleGPRecoveryDialog.eResult)result )
						{
							case GuildBattleGPRecoveryDialog.eResult.Recovery:
								// Choosing recovery clears the local flag and sends a GPRecovery
								// message to the manager. The other results open the member list
								// or switch screens.
								m_isLocalGpCureFlag = false;
								SingletonMonoBehaviour<GuildBattleManager>.Instance.OnSendMessage(GuildBattleManager.eMessage.GPRecovery, null);
								break;

							case GuildBattleGPRecoveryDialog.eResult.Inspiration:
								ShowMyMemberList();
								break;

							case GuildBattleGPRecoveryDialog.eResult.Quest:
								ChangeStateScreenState(SceneManager.eScreenState.QuestWorldMenu);
								break;

							case GuildBattleGPRecoveryDialog.eResult.Garden:
								ChangeStateScreenState(SceneManager.eScreenState.GardenMenu);
								break;
						}

						return true;
					});
	}

	/// <summary>
	/// 準備中加入ボタン
	/// </summary>
	public void OnClickIntervalVanguardEntry()
	{
		if(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission)
			return;

		// Unlike most handlers, this one plays no sound. The entry action is sent with thip number
		// -1.
		SingletonMonoBehaviour<MenuManager>.Instance.ShowGuildBattleActConfirmationDialog(GuildBattleConst.eActCd.IntervalVanguardEntry,
					(int retuslt) => 
					{
						RunApiBattleReserveAction(-1, GuildBattleConst.eActCd.IntervalVanguardEntry, 0, GuildBattleConst.eObjectCd.None);
						return true;
					});
	}

	/// <summary>
	/// 自分の部活メンバー一覧を表示
	/// </summary>
	public void OnClickIntervalMyMemberList()
	{
		if(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission)
			return;

		OokamiSoundManager.PlaySeOk();

		ShowMyMemberList();
	}

	/// <summary>
	/// 相手の部活メンバー一覧を表示
	/// </summary>
	public void OnClickIntervalEnenmyMemberList()
	{
		if(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission)
			return;

		OokamiSoundManager.PlaySeOk();

		// isLock stops a second member request while one is pending. It is released on error and
		// after the dialog is shown.
		if(isLock)
			return;

		isLock = true;

		RunApiBattleMember(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetEnemyGuildId(),
				(NetworkAPI_Base result) =>
				{
					if(result.IsError())
					{
						isLock = false;
						return;
					}

					var dic = result.responce.GetResult();
					var list = dic["member_list"] as List<object>;
					var inspirationItems = new List<GuildBattleInspirationGridItem.InitData>();

					for(int i = 0; i < list.Count; i++)
					{
						var member = new GuildMemberData(list[i] as Dictionary<string, object>);

						var unit = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitInfo(member.m_nUsrUserId);

						// Members with no unit info in the manager are left out of the dialog.
						if(unit == null)
						{
							continue;
						}

						// The second argument is false here and true in the watching variant
						// below; the two handlers also differ in the guild ID they request.
						var d = new GuildBattleInspirationGridItem.InitData(false, false, unit.m_nNo, unit.m_nHp, unit.m_nMaxHp, unit.m_nAtkPlus, unit.m_nDefPlus, unit.m_uBitStatus, unit.m_eUnitType, member);

						inspirationItems.Add(d);
					}

					SingletonMonoBehaviour<MenuManager>.Instance.ShowGuildInspirationDialog(inspirationItems);

					isLock = false;
				});
	}

	// 部活メンバー観戦
	public void OnClickIntervalWatchingMemberList( long guild_id )
	{
		if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_isMission )
			return;

		OokamiSoundManager.PlaySeOk();

		// This uses the same isLock as the enemy list, so only one of the two member requests can
		// run at a time.
		if(isLock)
			return;

		isLock = true;

		RunApiBattleMember(guild_id,
				(NetworkAPI_Base result) =>
				{
					if(result.IsError())
					{
						isLock = false;
						return;
					}

					var dic = result.responce.GetResult();
					var list = dic["member_list"] as List<object>;
					var inspirationItems = new List<GuildBattleInspirationGridItem.InitData>();

					for(int i = 0; i < list.Count; i++)
					{
						var member = new GuildMemberData(list[i] as Dictionary<string, object>);

						var unit = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitInfo(member.m_nUsrUserId);

						if(unit == null)
						{
							continue;
						}

						// Built like the enemy list, but with the second argument set to true.
						var d = new GuildBattleInspirationGridItem.InitData(false, true, unit.m_nNo, unit.m_nHp, unit.m_nMaxHp, unit.m_nAtkPlus, unit.m_nDefPlus, unit.m_uBitStatus, unit.m_eUnitType, member);

						inspirationItems.Add(d);
					}

					SingletonMonoBehaviour<MenuManager>.Instance.ShowGuildInspirationDialog(inspirationItems);

					isLock = false;
				});
	}

	/// <summary>
	/// ゲーム終了ボタン
	/// </summary>
	public void OnClickGameEnd()
	{
		// Only sets the end flag; nothing else happens here.
		m_isEndStep = true;
	}

	/// <summary>
	/// Completes at once with no transition.
	/// </summary>
	public override void ScreenIn(BaseMenu.OnComplete _callback)
	{
		_callback();
	}

	/// <summary>
	/// Completes at once with no transition.
	/// </summary>
	public override void ScreenOut(BaseMenu.OnComplete _callback)
	{
		_callback();
	}

    /// <summary>
    /// 盤内可視フラグの更新
    /// </summary>
	void UpdateBattleChipVisible()
	{
		// Chips parked under m_objPlacementWait are skipped. For each other chip, its left edge in
		// panel space plus the panel offset is compared with the view width: 2 means past the
		// right edge, 1 means almost fully off the left, 0 otherwise. For example, with view width
		// 1000 and chip width 100, a left edge of 996 gives 2, -96 gives 1, and 0 gives 0.
		if(m_BattleChipList == null)
			return;

        Vector3 sz_pos = m_uiMapScrollView.panel.transform.localPosition;
        Vector2 sz_size = m_uiMapScrollView.panel.GetViewSize();

		for(int i = 0; i < m_BattleChipList.Count; i++)
		{
			if(m_BattleChipList[i].transform.parent == m_objPlacementWait.transform)
				continue;

			int id = m_BattleChipList[i].GetMapChipId();
            Bounds m_size = m_BattleChipList[i].GetBounds();
            Vector3 pos = GetPosScrollViewParent( m_BattleChipList[i].transform );
            
            // The offset is the panel's x position minus the fixed constant.
            float mainfestOffset = sz_pos.x - -303;
            int visible = 0;
            if (sz_size.x - 5.0f < (pos.x + mainfestOffset - (m_size.size.x / 2)))
            {
                visible = 2;
            }
            else if (-m_size.size.x + 5.0f > (pos.x + mainfestOffset - (m_size.size.x / 2)))
            {
                visible = 1;
            }
            else
            {
                visible = 0;
            }

			// The code is stored per map chip ID in the manager's shared dictionary, overwriting
			// an existing entry or adding a new one.
			if(SingletonMonoBehaviour<GuildBattleManager>.Instance.m_dicChipViewCd.ContainsKey(id))
				SingletonMonoBehaviour<GuildBattleManager>.Instance.m_dicChipViewCd[id] = visible;
			else
				SingletonMonoBehaviour<GuildBattleManager>.Instance.m_dicChipViewCd.Add(id, visible);
		}
    }

	/// <summary>
	/// Adds localPosition up the parent chain until it reaches the scroll panel's transform. If the
	/// chain ends without reaching the panel, it returns zero. Parent rotation and scale are not
	/// applied.
	/// </summary>
	Vector3 GetPosScrollViewParent(Transform form)
	{
		Vector3 ret = form.localPosition;

		for(Transform parent = form.parent; m_uiMapScrollView.panel.transform != parent; parent = parent.parent)
		{
			if(parent == null)
				return Vector3.zero;

			ret += parent.localPosition;
		}

		return ret;
	}
}
