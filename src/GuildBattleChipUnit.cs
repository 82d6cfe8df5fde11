/*
 * Presents one unit piece on the guild battle map. SetParameter copies a unit's data into the
 * sprite, number, frame, attribute, HP gauge and target marker widgets. When the unit has changed
 * tiles, it offsets the sprite to the old tile and tweens it back to its local origin with iTween,
 * and CompleteScreenOutHandler runs when that tween ends. Drawing order goes through AddDepth,
 * which shifts a fixed group of widgets by one offset: ResetParameter and the completion handler
 * return the sprite to a base depth, and a move raises it above that base while it slides.
 * OnUpdate and OnRenderObject keep an attached chain tile object on the sprite's position and
 * render queue, while m_nMapChipId, m_nGuildId and m_isMove are shared with the base class and
 * between these methods.
 */
using UnityEngine;
using System.Collections;

public class GuildBattleChipUnit : GuildBattleChip
{
	private const int CONST_DEFAULT_SORT_LAYER = -1;
	private const int CONST_MOVE_SORT_LAYER = 1;
	
    /// <summary>種族番号ラベル</summary>
    [SerializeField]
    private UILabel m_lblIndex;

    /// <summary>種族番号スプライト</summary>
    [SerializeField]
    private UISprite m_sprNo;

    /// <summary>枠スプライト</summary>
    [SerializeField]
    private UISprite m_sprWaku;

    /// <summary>属性スプライト</summary>
    [SerializeField]
    private UISprite m_sprAttribute;

    /// <summary>援軍スプライト</summary>
    [SerializeField]
    private UISprite m_sprHelp;

    /// <summary>RenderTexture</summary>
    [SerializeField]
    private MeshRenderer m_MeshDisp = null;
    
    /// <summary>
    /// Layer indices resolved by name in Awake; LayerMask.NameToLayer returns -1 when the project
    /// has no layer of that name.
    /// </summary>
    private int m_defaultLayer = 0;
    private int m_moveLayer = 0;

	// Use this for initialization
	void Awake ()
    {
        m_defaultLayer = LayerMask.NameToLayer("BaseUI");
        m_moveLayer = LayerMask.NameToLayer("EffectAnimation");

    }
    
    /// <summary>
    /// Runs on each update, including while the move tween is sliding the sprite, so the chain tile
    /// follows the sprite instead of staying on the old tile.
    /// </summary>
    public override void OnUpdate()
    {
        // チップオブジェクトの位置更新
        if( HaveChainTileObject() )
        {
            m_objChainTile.SetPos( m_Sprite.transform.GetPos() );
        }
    }
    
    protected override void  OnEnable()
    {
		// The base OnEnable runs first; the name is then hidden on each enable, but only when a
		// name label is assigned.
		base.OnEnable();
		
		if( m_lblUnitName != null ){
			DisPlayName(false, null);
		}
    }

    private void OnWillRenderObject()
    {
    }

    private void OnRenderObject()
    {
        // The render queue is passed on only once the sprite has a draw call; before one is built,
        // drawCall is null and nothing is passed. For example, finalRenderQueue 3000 and
        // m_PlusRenderQueue 2 give the chain tile 3002, which places it relative to the sprite's
        // own draw call.
        if( HaveChainTileObject() )
        {
            // Drawcallがあったら
            if( m_Sprite.drawCall != null )
            {
                // Finalqueueの値をチェインオブジェクトに渡してリセットしておく
                int value = m_Sprite.drawCall.finalRenderQueue + m_PlusRenderQueue;
                m_objChainTile.SetRenderQueue( value );
            }
        }
    }

    /// <summary>
    /// Adds the same offset to every listed widget, so their order relative to each other is kept
    /// while the whole piece moves up or down among other pieces. Callers set an absolute depth
    /// with AddDepth(-m_Sprite.depth + target): a sprite at 13 with target 3 gets -10 and ends at
    /// 3, and each other widget also drops by 10. A widget left off this list will not move with
    /// the rest.
    /// </summary>
    private void AddDepth(int value)
    {
        // デプス値の更新
        m_Sprite.depth += value;
        m_sprNo.depth += value;
        m_lblIndex.depth += value;
        m_sprSymbolSupport.depth += value;
        m_uiHpGauge.foregroundWidget.depth += value;   // HPゲージの前景
        m_uiHpGauge.backgroundWidget.depth += value;     // HPゲージの背景
        m_sprWaku.depth += value;
        m_sprAttribute.depth += value;
        m_sprHelp.depth += value;
        m_lblSupportNum.depth += value;
        m_sprSymbolSupportFrame.depth += value;
        m_sprBlock.depth += value;
        m_sprTargetMarker.depth += value;
        m_lblUnitName.depth += value;
    }

	/// <summary>
	/// Sets only each listed GameObject's own layer; children keep their layers, because
	/// GameObject.layer is not applied recursively.
	/// </summary>
	private void SetLayer(int value)
	{
        // デフォルトレイヤーから違うレイヤーに
		m_Sprite.gameObject.layer = value;
        m_sprNo.gameObject.layer = value;
        m_lblIndex.gameObject.layer = value;
        m_sprSymbolSupport.gameObject.layer = value;
        m_sprWaku.gameObject.layer = value;
        m_sprHelp.gameObject.layer = value;
        m_lblSupportNum.gameObject.layer = value;
        m_sprSymbolSupportFrame.gameObject.layer = value;
        m_sprBlock.gameObject.layer = value;
        m_sprTargetMarker.gameObject.layer = value;
        m_lblUnitName.gameObject.layer = value;
	}

    /// <summary>
    /// パラメータリセット
    /// </summary>
	public override void ResetParameter()
    {
        // 基底クラスの処理を呼び出し
        base.ResetParameter();

        // フロントになる
        if( SingletonMonoBehaviour<GuildBattleManager>.Instance.IsSingleBattle() )
        {
            // Brings the sprite to an absolute base depth of 10000 in single battle and 3
            // otherwise, the same bases the move completion handler restores.
            AddDepth( -m_Sprite.depth + 10000);
        }
        else
        {
            AddDepth( -m_Sprite.depth + 3);
        }
    }

    /// <summary>
    /// カスタムパラメータのセット
    /// </summary>
    ///
    /// <param name="unit_data">ユニットの情報</param>
    /// <param name="isMoveCheck">移動チェックする？</param>
    public override void SetParameter(int reinforcement_num, bool isMyReinforcement, int icon_size, GuildBattleUnitInfo unit, bool isMoveCheck = true)
    {
        // 中間状態イベント開始時は更新しない
        if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleStatusCd() == (int)GuildBattleConst.eBattleStatusCd.IntervalInit )
        {
            // While the status is IntervalInit (14), nothing is updated, not even the tile id, so
            // a later call still sees the old m_nMapChipId and can start the move then.
            return;
        }
        
        // True when the unit has the same user id as my own unit data; it only picks which of the
        // two raised depths a moving piece gets.
        bool is_self_guild = (SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyUnitData().m_nUsrUserId == unit.m_nUsrUserId);

        // 移動チェック
        if(isMoveCheck && unit.m_nPrevThipNo != -1 && unit.m_nPrevThipNo != unit.m_nThipNo && m_nMapChipId != unit.m_nThipNo)
        {
            // Distance between neighbouring tiles, used to turn a row or column difference into a
            // local offset.
            int tochip = 80;

            // 動かす前の位置に動かす(そうしないとBasePositionからのずれが発生するため。)
            m_nMapChipId = unit.m_nPrevThipNo;
            
            // Example: moving from row 2, column 3 to row 4, column 1 gives row_diff 2, so y =
            // 160, and col_diff -2, so x = -(-160) = 160. The sprite starts at (160, 160), and the
            // tween below brings it to (0, 0).
            var row_diff = SingletonMonoBehaviour<GuildBattleManager>.Instance.ConvertThipNoToRowIdx( unit.m_nThipNo ) 
                - SingletonMonoBehaviour<GuildBattleManager>.Instance.ConvertThipNoToRowIdx( m_nMapChipId );
            int distanceFromBase_y = (int)(row_diff * tochip);
            m_Sprite.transform.SetPosY( distanceFromBase_y );
            var col_diff = SingletonMonoBehaviour<GuildBattleManager>.Instance.ConvertThipNoToColumnIdx( unit.m_nThipNo ) 
                - SingletonMonoBehaviour<GuildBattleManager>.Instance.ConvertThipNoToColumnIdx( m_nMapChipId );
            int distanceFromBase_x = -(int)(col_diff * tochip);
            m_Sprite.transform.SetPosX( distanceFromBase_x );

            // 移動フラグON
            m_isMove = true;

            //移動演出開始
            m_vStartPos.x = m_Sprite.transform.GetPosX();
            // The start position is read after the offset is applied, so it holds the old-tile
            // offset, not (0, 0).
            m_vStartPos.y = m_Sprite.transform.GetPosY();
            // The same duration is passed to SingleBattleWaitGame below, so the wait and the tween
            // stay equal in length.
            float time = 0.7f;
			Hashtable hashtable = new Hashtable();
			hashtable.Add("x", 0);
			hashtable.Add("y", 0);
			hashtable.Add("time", time);
			hashtable.Add("isLocal", true);
			// iTween calls the completion method by this name on oncompletetarget. If
			// CompleteScreenOutHandler is renamed without changing this string, the piece keeps
			// m_isMove set and its raised depth.
			hashtable.Add("oncomplete", "CompleteScreenOutHandler");
			hashtable.Add("oncompletetarget", gameObject);
			hashtable.Add("easetype", iTween.EaseType.easeOutQuad);
			iTween.MoveTo(m_Sprite.gameObject, hashtable);
			
			// Se移動
			OokamiSoundManager.PlaySeOneShot( eSeId.GuildBattle_GB_Move, 0f, 0f );

			// The raise is added to the current depth, not set. From the single-battle base of
			// 10000, a piece of my own user ends at 110001 and others at 110000; from the base of
			// 3, they end at 14 and 13. The moving piece therefore draws above resting ones until
			// the completion handler resets it.
			if( SingletonMonoBehaviour<GuildBattleManager>.Instance.IsSingleBattle() )
			{
				// シングルバトル用の終了を
				SingletonMonoBehaviour<GuildBattleManager>.Instance.SingleBattleWaitGame(time);

				// デプス値の更新
				AddDepth
                (
                    is_self_guild ? 
                    100001 :
                    100000
                );
			}
			else
			{
				// デプス値の更新
				AddDepth
                (
                    is_self_guild ? 
                    11 :
                    10
                );
			}

        }

        // ギルドID変更
        bool is_my_guild = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId() == unit.m_nTrnGuildId;

        // Orientation and colours are rebuilt only when the guild id changes, so repeated calls
        // for the same guild leave them as they are.
        if(unit.m_nTrnGuildId != m_nGuildId)
        {
            m_nGuildId = unit.m_nTrnGuildId;

            // 自ギルドのユニットならカットイン素材のデコッレーションパーツの向きを反転する
            var parts1 = m_Sprite.GetParts(0);
            // The offset's size is kept and only its sign is chosen. An offset of 12 or -12
            // becomes -12 with a left pivot for my guild, or 12 with a right pivot otherwise; in
            // the second case the number sprite and label are also turned 180 degrees about Y.
            float x = Mathf.Abs( parts1.GetOffsetX() );
            if(is_my_guild)
            {				
                parts1.SetOffsetX( -x );
                parts1.SetPivotLeftRight( DecorationParts.ePivotLeftRight.Left  );
				m_sprNo.transform.SetRotY( 0f );
                m_lblIndex.transform.SetRotY( 0f );
            }
            else
            {    
                parts1.SetOffsetX( x );
                parts1.SetPivotLeftRight( DecorationParts.ePivotLeftRight.Right );
				m_sprNo.transform.SetRotY( 180f );
                m_lblIndex.transform.SetRotY( 180f );
            }

			// 色はそれに対応したギルドを通す
			m_sprGaugeForeground.color = GuildDataManager.GetGaugeColor( unit, SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId() );

			// 色は「ギルドによる色」と「自ギルドIDを渡し、自ギルドによる色」で上書き
			m_lblIndex.color = GuildDataManager.GetNumberColor( m_nGuildId, unit.m_nUsrUserId, SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId() );	

            // スプライト名は通常と遠征は別
			m_sprNo.spriteName = GuildDataManager.GetNumberSpriteName( unit.m_nUsrUserId );
        }

        // These are written after the move block, so m_nMapChipId ends on the new tile and the
        // move test fails on the next call with the same data.
        m_nMapChipId   = unit.m_nThipNo;
        m_lUsrUserId   = unit.m_nUsrUserId;
        m_lblIndex.text = unit.m_nNo.ToString();
        // HP ratio for the gauge: 30 of 120 gives 0.25, and a max HP of 0 or less shows an empty
        // gauge instead of dividing by zero.
        float hp = (unit.m_nMaxHp>0) ? (float)unit.m_nHp / (float)unit.m_nMaxHp : 0f;
        m_uiHpGauge.value = hp;

        // 画像差し替え
        m_Sprite.atlas      = unit.m_uiAtlas;
        m_Sprite.spriteName = unit.m_strSpriteName;
        m_Sprite.enabled    = true;

        m_sprWaku.gameObject.SetActive(true);
		m_sprWaku.color = GuildDataManager.GetUnitLineColor( m_nGuildId, unit.m_nUsrUserId, SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId() );

        m_sprAttribute.gameObject.SetActive(true);

        // HPバーの位置を変更
        m_Sprite.GetParts("ProgressBar").SetOffsetX(-19);

        // 種族アイコンセット
        m_sprAttribute.spriteName = GuildDataManager.GetAttributeSpriteName( unit.m_eUnitType );

        // ターゲットマーカー更新
        if(unit.IsVisibleMarker())
		{
			m_sprTargetMarker.enabled = true;
            // Interference markers use the block target sprite; every other visible marker uses
            // the attack target sprite.
            m_sprTargetMarker.spriteName = unit.IsInterferenceMarker() ? "guildbattle_icon_blocktarget01" : "guildbattle_icon_attacktarget01";
        }
		else
		{
        	m_sprTargetMarker.enabled=false;
        }

        // 援軍取得
        UpdateSymolSupport( reinforcement_num, isMyReinforcement );

        // ユニット番号表示判定
        m_sprNo.gameObject.SetActive( unit.m_nNo > 0 );

        // アイコンの種類によってチップサイズ変更
        ChangeSize( (int)icon_size );
    }

    /// <summary>
    /// 移動演出終了時処理
    /// </summary>
    private void CompleteScreenOutHandler()
    {
        // Clears the move flag and puts the sprite back at its local origin, so a tween that ended
        // short of (0, 0) leaves no offset.
        m_isMove = false;

        // デフォルトの位置に戻す
        m_Sprite.transform.SetPos(Vector3.zero);

        // In single battle, the chips on the tile just reached are scanned for a special gimmick
        // to sound; that tile is m_nMapChipId, set to the new tile by SetParameter. The depth then
        // returns to the base of 10000 whatever the scan found.
        if( SingletonMonoBehaviour<GuildBattleManager>.Instance.IsSingleBattle() )
        {
            // マップチップデータを取得
            GuildBattleMapChip mapChip = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMapChip(m_nMapChipId);
            // No sound plays when there is no chip data for the tile. The first special gimmick
            // found ends the scan: a support effect above 10000 plays the up sound, below 10000
            // the down sound, and exactly 10000 plays nothing. Either way, later chips are not
            // checked.
            if (mapChip != null)
            {
                // マップチップ上の配置物を取得
                GuildBattleChip[] chips = mapChip.GetBattleChips();

                // マップチップの上で配置物がある
                if (chips != null && chips.Length > 0)
                {
                    // 全配置物を確認
                    for(int i = 0, imax = chips.Length; i < imax; i++)
                    {
                        // 配置物のユニット情報を取得
                        GuildBattleUnitInfo unitInfo = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitInfo(chips[i].GetUsrUserId());
                        // Chips with no unit info, non-gimmick units, and gimmicks lacking front
                        // line or gimmick master data are skipped, and the scan goes on.
                        if (unitInfo != null)
                        {
                            // ギミックの場合
                            if (unitInfo.IsGimmick())
                            {
                                // フロントライン情報を取得
                                MasterFrontLineObject.ObjectData getFrontline = MasterFrontLineObject.Get(unitInfo.m_lObjectId.ToString());

                                // 取得する友軍施設の情報の中身が入っている場合
                                if (getFrontline != null)
                                {
                                    // ギミック情報を取得
                                    MasterGimmick.MasterGimmickData getGimmick = MasterGimmick.Get(getFrontline.mst_fl_gimmick_id.ToString());
                                    
                                    // 取得したギミック情報が入っていた場合
                                    if (getGimmick != null)
                                    {
                                        // タイプが特殊だった場合
                                        if (getGimmick.gimmick_cd == (int)GuildBattleConst.eGimmickCd.Special)
                                        {
                                            // 効果値がプラスだった場合
                                            if (getFrontline.support_effect > 10000)
                                            {
                                                // プラス判定
                                                OokamiSoundManager.PlaySeOneShot(eSeId.GuildBattle_fl_se_011_on_special_mass_up, 0f, 0f);
                                            }
                                            // 効果度がマイナスだった場合
                                            else if (getFrontline.support_effect < 10000)
                                            {
                                                // マイナス判定
                                                OokamiSoundManager.PlaySeOneShot(eSeId.GuildBattle_fl_se_012_on_special_mass_down, 0f, 0f);
                                            }

                                            // 処理終了
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // デプス値の更新
            AddDepth( -m_Sprite.depth + 10000 );
        }
        else
        {
			// デプス値の更新
            AddDepth( -m_Sprite.depth + 3 );
        }
    }

    /// <summary>
    /// チップサイズ変更
    /// </summary>
    /// <param name="size">サイズ</param>
	private void ChangeSize(int size)
	{
		// Called at the end of every SetParameter call that gets past the interval check.
		m_Sprite.width = size;
		m_Sprite.height = size;
        m_Sprite.Rebuilding();
    }
}
