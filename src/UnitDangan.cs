/*
 * Runs one launcher unit in a quest battle. The unit slides sideways along a track, fills a charge
 * gauge, and on a touch or an automatic lottery fires one, three or five UnitSpectrum projectiles
 * that climb the field, hit enemies through collision messages and end at a range limit. Update
 * drives each frame: CheckTask dispatches the unit task (EndInit, MovePos) and steps each
 * projectile by its own task, and the gauge, its glow effects and touch input are refreshed around
 * that. A shield can send a projectile back through an iTween rise and fall (Upper, EndApper,
 * Fall, EndFall) into a reverse run that seeks friendly units. Combo results are settled once per
 * volley, when every projectile is Idle again. WriteSaveData and LoadSaveData store the unit as
 * newline-separated values in one fixed order, which InitSaveDangan later consumes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static FileIO;

/// <summary>
/// SetParam and the MyManager setter must run before InitDangan or InitSaveDangan, because both
/// initialisers read m_UnitData and m_MyManager. Unit number 0 gets no projectiles, no glow effects
/// and no gauge cache.
/// </summary>
public class UnitDangan : UnitBase{

	// **********************************
	//       メンバ変数はここに宣言
	// **********************************

    // マネージャーへの参照
    DanganManager m_MyManager;

    /// <summary>
    /// Gauge component found under the child object named "cargo". It is cached only for unit
    /// numbers above 0, and Update passes it the current and maximum charge on every frame.
    /// </summary>
    Cargo m_CargoObj;

    // 次の射撃の準備が可能か
    protected bool m_NextMoveFlag = false;

    /// <summary>
    /// Becomes true when CheckPosition wraps the unit back to m_InitPos. ShootInit, ResetPosition,
    /// Continue and both initialisers clear it.
    /// </summary>
    protected bool m_FlagReturnPos = false;

    /// <summary>
    /// A unit-level hit marker. GetComboFlag counts it as a hit alongside each projectile's own
    /// FlagHit, and ComboCheck clears it when it reports a volley.
    /// </summary>
    protected bool m_FlagHit = false;

    /// <summary>
    /// True while the projectile being stepped has no target to chase. It is a single field shared
    /// by all projectiles of this unit.
    /// </summary>
    protected bool m_FlagTargetNull = false;

    /// <summary>
    /// Holds m_FlagTargetNull from the previous projectile step. The change from false to true is
    /// the moment m_StayX is latched to the projectile's x, so the projectile then moves in a
    /// straight vertical line.
    /// </summary>
    protected bool m_FlagTargetNullBefore = false;
    
    /// <summary>
    /// World y at which a climbing projectile ends, taken from CalcLong. LotteryAutoShoot also
    /// ignores enemies at or above this height.
    /// </summary>
    protected float m_EndPositionY;

    /// <summary>
    /// Projectiles owned by this unit, in creation order. Index i also selects spectramRot[i] at
    /// creation and dirs[i] in CheckTask, and both tables hold five entries, which matches the
    /// largest volley.
    /// </summary>
    protected List<UnitSpectrum> m_Spectrums = new List<UnitSpectrum>();

    // バトル中の溜めポイント
    protected float m_ChargeNowPoint = 0;

    // 溜めの最大値
    protected float m_ChargeMaxPoint = 50;

    //最後にターゲットにしたグリッド位置
    protected int m_BeforeGrid = -100;

    // スクロールスピード
    protected float m_ScrollSpeed = 0.0f;

    // 基本スクロールスピード
    protected float m_ScrollSpeedBase = 0.0f;

    // 射撃時の固定位置
    protected float m_StayX;

    /// <summary>
    /// Strength stored by HitShield and passed to ActionHoming2 when a reflected projectile strikes
    /// a friendly unit. It keeps the last value given, which defaults to 1.
    /// </summary>
    protected float m_ReverseParam = 1;
    
    /// <summary>
    /// Task of the visible child model, kept apart from the base m_Task. In this class it takes
    /// Init, Idle, Appeal (full-charge stance), Walk (volley in flight) or Lose.
    /// </summary>
    protected e_KindTask m_ChildTask = e_KindTask.Init;
	
	/// <summary>
	/// Child task before the latest change. CheckTask re-applies the animation switch while this
	/// differs from m_ChildTask, and the state changes in this class copy the old task here before
	/// writing the new one.
	/// </summary>
	protected e_KindTask m_ChildTaskBefore = e_KindTask.Init;

    /// <summary>
    /// Local position (0, 0, -0.2) the child model returns to on reset, wrap-around and retry.
    /// ResetSpectram also assigns this value as a parked projectile's world position.
    /// </summary>
    protected Vector3 m_InitChildPos;

    /// <summary>
    /// Unit a projectile is chasing. It is an enemy for code 4, the most weakened friend for code
    /// 10, or the nearest friend during a reverse run. ActionHoming only deals damage to this unit,
    /// and WriteSaveData records its standing and number.
    /// </summary>
    protected UnitBase m_HomingTarget = null;

    /// <summary>
    /// Status sprite parented under QuestEnvironment's Parent2D3D. MoveStatusIcon moves it to this
    /// unit's screen position on every frame, and it stays hidden until DrawStatus shows it.
    /// </summary>
    protected UISprite m_StatusIcon;

    /// <summary>
    /// Gauge glow shown while the charge rate is below 0.5. SetChargeEffect creates it for units
    /// numbered other than 0, and CheckChargeEffect keeps exactly one of the three glows active.
    /// </summary>
    GameObject m_ChargeEffect;

    /// <summary>
    /// Glow for a charge rate from 0.5 up to, but not including, 1.
    /// </summary>
    GameObject m_ChargeEffectHalf;

    /// <summary>
    /// Glow for a full gauge, meaning a rate of 1 or more.
    /// </summary>
    GameObject m_ChargeEffectMax;

    /// <summary>
    /// Gauge band derived from the charge rate: Low below 0.5, Half from 0.5, Max at 1 or above.
    /// Every hit effect is created with the current band.
    /// </summary>
    protected e_KindChargeState m_ChargeState = e_KindChargeState.None;
	
	/// <summary>
	/// Band seen on the previous CheckChargeEffect call. Starting from None ensures the first call
	/// registers a change and switches on a glow.
	/// </summary>
	protected e_KindChargeState m_ChargeStateBefore = e_KindChargeState.None;

    /// <summary>
    /// Set during a point quest when a projectile hits an enemy whose EnemySpecialCd is 6.
    /// ComboCheck then reports the volley as a miss, and MoveStart clears the marker for the next
    /// pass.
    /// </summary>
    bool isNotPointHit = false;


	// **********************************
	//       メンバ関数はここに宣言
	// **********************************
    /// <summary>
    /// 弾を生成したときに呼ばれる
    /// </summary>
    public void InitDangan(int num){
        // 列番号を記憶
        m_MyNumber = num;
        // Only units numbered above 0 carry a gauge, so unit 0 leaves m_CargoObj unassigned.
        if(m_MyNumber>0){
            // ゲージをキャッシュ
            m_CargoObj = this.transform.FindChild("cargo").gameObject.GetComponent<Cargo>();
        }

        // タスクを初期化
		m_Task = e_KindTask.Init;
        // Both child tasks start equal at Init, which is outside the CheckTask animation switch,
        // so no stance is applied until a later change.
        m_ChildTask = e_KindTask.Init;
		m_ChildTaskBefore = e_KindTask.Init;

        // 溜め最大値を得る
        m_ChargeMaxPoint = m_UnitData.Data.DanganCharge;
        // Because the previous band is None, the first CheckChargeEffect sees a change and turns
        // on a glow. The maximum just above is written straight to the field, so the 0.01 floor of
        // the ChargeMaxPoint setter does not apply here.
        m_ChargeStateBefore = e_KindChargeState.None;

        // 溜めポイントを初期化
        m_ChargeNowPoint = m_ChargeMaxPoint * 0.3f;
        // The charge starts at 30% of the maximum (15 of 50, for example), but the band is set to
        // Half directly rather than computed from the rate. CheckChargeEffect shows the Half glow
        // first and then recomputes the band from m_ChargeNowPoint and GetChargeMax().
        m_ChargeState = e_KindChargeState.Half;

        // 速度を得る
        m_WalkSpeed = m_UnitData.Data.DanganSpeed;
        // MovePos reads m_ScrollSpeed as the sideways speed and can see later changes through
        // ScrollSpeed. m_ScrollSpeedBase keeps the starting 1.5.
        m_ScrollSpeed = 1.5f;
        m_ScrollSpeedBase = 1.5f;

        // HpMaxを1に
        m_HpMax = 1;

        // HpRestを０に
        m_HpRest = 0;
        
        // 一撃が当たったかのフラグ初期化
        m_FlagHit = false;
        
        // 行動対象数を０に初期化
        m_ActionNum = 0;
        // Codes 9 and 10 set m_ActionNum to 1. That routes collisions to ActionRecovery on
        // friendly units and makes LotteryAutoShoot weigh friends rather than enemies.
        if(m_UnitData.Data.BulletCd == 9 || m_UnitData.Data.BulletCd == 10){
            m_ActionNum = 1;
        }

        // 左上で出現
        if(QuestMain.Instance.HandMode == 2){
            // The start point depends on HandMode. In mode 2 the unit starts at x 4 and MovePos
            // drives it left; in other modes it starts at x -4 and moves right. The start height
            // -11.3 is also the base of CalcLong.
            m_InitPos = new Vector3(4.0f, -11.3f, 0.0f);
        }else{
            m_InitPos = new Vector3(-4.0f, -11.3f, 0.0f);
        }
        

        // 子の初期位置をセット
        m_InitChildPos = new Vector3(0, 0, -0.2f);

        // 自身のポジションを跳ね橋の上に移動
        this.transform.localPosition = m_InitPos;

        // 標的リストをつくる
        m_AttackTargets = new List<UnitBase>();

        // 自分が当たった判定リストをつくる
        m_HitAreaTargets = new List<UnitBase>();

        // フレームカウンタを初期化
        m_AttackFrameCnt = 0;

        if(m_ChildObj != null){
            // The idle animation and face are applied only when a child model exists.
            ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Idle, 0, UnitData.eKindAnimation.None, false);

            // 顔を変更
            ChangeFace(m_ChildObj, UnitData.eKindAnimation.Idle);
        }

        m_FlagReturnPos = false;

        // 雷の矢・車輪・長い矢・下向きスコープ以外
        if(MyNumber != 0){

            // Projectile count by code: codes 2 and 5 get three, code 6 gets five, and every other
            // code gets one.
            int specNum = 1;
            switch(m_UnitData.Data.BulletCd){
                // 属性解放した矢・車輪・筒５連・短い矢
                case 2:
                case 5:
                    specNum = 3;
                    break;
                case 6:
                    specNum = 5;
                    break;
                default:
                    specNum = 1;
                    break;
            }

            // 角度テーブル
            float[] spectramRot = {0, -10, 10, -20, 20};

            // Each pass builds one projectile. It makes a parent object from UnitFactory under the
            // child model and three inactive effect copies (small, half, max) under that parent,
            // then adds a UnitSpectrum registered with both UnitManager and m_Spectrums.
            for (int i = 0; i < specNum; i++)
            {
                GameObject specTramObj;
                
                // 弾を出す親オブジェクト
                GameObject parent = UnitFactory.CreateSpectrums(this.m_ChildObj.transform);
                // 表現するエフェクト
                DanganItem item = null;

                // Point quests use the event effect set for every code. Other quests choose by
                // code and then by m_UnitData.Type, where 1 to 4 select a variant and any other
                // value falls back to the Y variant.
                if(SingletonMonoBehaviour<QuestMain>.Instance.isPointQuest){
                    item = GetEventDanganItem(m_UnitData.Type);
                }else{
                    // 弾のカウント
                    switch(m_UnitData.Data.BulletCd){
                        // 火の矢
                        case 1:
                            switch(m_UnitData.Type){
                                case 1: item = m_MyManager.DanganFlameGainEffectObjR; break;
                                case 2: item = m_MyManager.DanganFlameGainEffectObjB; break;
                                case 3: item = m_MyManager.DanganFlameGainEffectObjG; break;
                                case 4: item = m_MyManager.DanganFlameGainEffectObjY; break;
                                default: item = m_MyManager.DanganFlameGainEffectObjY; break;
                            }
                            break;
                        
                        // 追尾する矢
                        case 4:
                            switch(m_UnitData.Type){
                                case 1: item = m_MyManager.DanganFlameHomingEffectObjR; break;
                                case 2: item = m_MyManager.DanganFlameHomingEffectObjB; break;
                                case 3: item = m_MyManager.DanganFlameHomingEffectObjG; break;
                                case 4: item = m_MyManager.DanganFlameHomingEffectObjY; break;
                                default: item = m_MyManager.DanganFlameHomingEffectObjY; break;
                            }
                            break;
                        
                        // 貫通する矢
                        case 3:
                            switch(m_UnitData.Type){
                                case 1: item = m_MyManager.DanganFlamePenetoreitoEffectObjR; break;
                                case 2: item = m_MyManager.DanganFlamePenetoreitoEffectObjB; break;
                                case 3: item = m_MyManager.DanganFlamePenetoreitoEffectObjG; break;
                                case 4: item = m_MyManager.DanganFlamePenetoreitoEffectObjY; break;
                                default: item = m_MyManager.DanganFlamePenetoreitoEffectObjY; break;
                            }
                            break;
                        
                        // 素早く薙ぎ払う矢・短い矢
                        case 2:
                        case 5:
                            switch(m_UnitData.Type){
                                case 1: item = m_MyManager.DanganFlameTridentEffectObjR; break;
                                case 2: item = m_MyManager.DanganFlameTridentEffectObjB; break;
                                case 3: item = m_MyManager.DanganFlameTridentEffectObjG; break;
                                case 4: item = m_MyManager.DanganFlameTridentEffectObjY; break;
                                default: item = m_MyManager.DanganFlameTridentEffectObjY; break;
                            }
                            break;
                        
                        // 筒
                        case 6:
                            switch(m_UnitData.Type){
                                case 1: item = m_MyManager.DanganFlameShotgunEffectObjR; break;
                                case 2: item = m_MyManager.DanganFlameShotgunEffectObjB; break;
                                case 3: item = m_MyManager.DanganFlameShotgunEffectObjG; break;
                                case 4: item = m_MyManager.DanganFlameShotgunEffectObjY; break;
                                default: item = m_MyManager.DanganFlameShotgunEffectObjY; break;
                            }
                            break;
                        
                        // 派手に矢を
                        case 7:
                        case 8:
                            switch(m_UnitData.Type){
                                case 1: item = m_MyManager.DanganFlameBurstEffectObjR; break;
                                case 2: item = m_MyManager.DanganFlameBurstEffectObjB; break;
                                case 3: item = m_MyManager.DanganFlameBurstEffectObjG; break;
                                case 4: item = m_MyManager.DanganFlameBurstEffectObjY; break;
                                default: item = m_MyManager.DanganFlameBurstEffectObjY; break;
                            }
                            break;
                        
                        // かばう矢・かばう下向きスコープ
                        case 9:
                        case 10:
                            switch(m_UnitData.Type){
                                case 1: item = m_MyManager.DanganFlameCareEffectObjR; break;
                                case 2: item = m_MyManager.DanganFlameCareEffectObjB; break;
                                case 3: item = m_MyManager.DanganFlameCareEffectObjG; break;
                                case 4: item = m_MyManager.DanganFlameCareEffectObjY; break;
                                default: item = m_MyManager.DanganFlameCareEffectObjY; break;
                            }
                            break;
                    }
                }
                
                // One copy is made per charge band. ShootInit later activates only the copy
                // matching the charge rate at the moment of firing.
                specTramObj = (GameObject)GameObject.Instantiate(item.GetItem(DanganItem.DanganSize.SMALL));
                GameObject specTramObj2 = (GameObject)GameObject.Instantiate(item.GetItem(DanganItem.DanganSize.HALF));
                GameObject specTramObj3 = (GameObject)GameObject.Instantiate(item.GetItem(DanganItem.DanganSize.MAX));

                specTramObj.transform.parent = parent.transform;
                specTramObj.transform.localPosition = Vector3.zero;
                specTramObj.transform.localScale = Vector3.one;
                specTramObj.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);

                // ５連の筒の場合は発射角度を調整
                if(m_UnitData.Data.BulletCd == 6 || m_UnitData.Data.BulletCd == 5){
                    // Codes 5 and 6 fan their projectiles about z using spectramRot[i]. Three
                    // projectiles get 0, -10 and 10 degrees; five get 0, -10, 10, -20 and 20.
                    specTramObj.transform.localRotation = Quaternion.Euler(0, 0, spectramRot[i]);
                }
                specTramObj.name = "effectS";
                specTramObj.SetActive(false);

                specTramObj2.transform.parent = parent.transform;
                specTramObj2.transform.localPosition = Vector3.zero;
                specTramObj2.transform.localScale = Vector3.one;
                specTramObj2.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);

                // ５連の筒の場合は発射角度を調整
                if(m_UnitData.Data.BulletCd == 6 || m_UnitData.Data.BulletCd == 5){
                    specTramObj2.transform.localRotation = Quaternion.Euler(0, 0, spectramRot[i]);
                }
                specTramObj2.name = "effectH";
                specTramObj2.SetActive(false);

                specTramObj3.transform.parent = parent.transform;
                specTramObj3.transform.localPosition = Vector3.zero;
                specTramObj3.transform.localScale = Vector3.one;
                specTramObj3.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);

                // ５連の筒の場合は発射角度を調整
                if(m_UnitData.Data.BulletCd == 6 || m_UnitData.Data.BulletCd == 5){
                    specTramObj3.transform.localRotation = Quaternion.Euler(0, 0, spectramRot[i]);
                }
                specTramObj3.name = "effectM";
                specTramObj3.SetActive(false);

                // ユニットのスペクトラムとして登録する
                UnitSpectrum spec = parent.AddComponent<UnitSpectrum>();
                spec.ParentDangan = this;
                spec.WalkEffect = specTramObj;
                spec.WalkEffectHalf = specTramObj2;
                spec.WalkEffectMax = specTramObj3;
                spec.MyStanding = UnitData.eKindStanding.Spectrum;

                // ユニットマネージャースクリプトに登録
                UnitManager.Instance.Spectrums.Add(spec);

                // 弾スクリプトに登録
                m_Spectrums.Add(spec);
            }

            // Glow objects exist only for units numbered other than 0 and are created after the
            // projectiles.
            SetChargeEffect();

            m_EndPositionY = CalcLong();
            
            // Numbered units start with status sprite 02. DrawStatus later swaps these units
            // between 02 and 03.
            GameObject statusIcon = (GameObject)GameObject.Instantiate(m_MyManager.StatusIcon);
            m_StatusIcon = statusIcon.GetComponent<UISprite>();
            m_StatusIcon.transform.localPosition = Vector3.zero;
            m_StatusIcon.transform.localScale = Vector3.one;
            m_StatusIcon.transform.parent = QuestEnvironment.Instance.Parent2D3D;
            m_StatusIcon.atlas = QuestEnvironment.Instance.Atlas;
            m_StatusIcon.spriteName = "questbattle_other_battlestatus02";
            m_StatusIcon.gameObject.SetActive(false);

        }else{

            // Unit 0 gets only a status icon, with sprite 01, and DrawStatus never changes that
            // sprite.
            GameObject statusIcon = (GameObject)GameObject.Instantiate(m_MyManager.StatusIcon);
            m_StatusIcon = statusIcon.GetComponent<UISprite>();
            m_StatusIcon.transform.localPosition = Vector3.zero;
            m_StatusIcon.transform.localScale = Vector3.one;
            m_StatusIcon.atlas = QuestEnvironment.Instance.Atlas;
            m_StatusIcon.transform.parent = QuestEnvironment.Instance.Parent2D3D;
            m_StatusIcon.spriteName = "questbattle_other_battlestatus01";
            m_StatusIcon.gameObject.SetActive(false);
        }

        // 当たり判定を消す
        if(ChildObj != null){
            // With the child's BoxCollider gone, a touch ray in CheckTouch cannot stop on the
            // child model. A hit on the child would fail the hitObj == this.gameObject test.
            UnityEngine.Object col = ChildObj.GetComponent<BoxCollider>();
            if (col != null) {
                UnityEngine.Object.Destroy(col);
            }
        }

    }

    /// <summary>
    /// Event effect set by unit type: 1 to 4 pick the R, B, G or Y field, and any other value falls
    /// back to the Y field.
    /// </summary>
    DanganItem GetEventDanganItem(int type){
        DanganItem item = null;

        switch(type){
            case 1: item = m_MyManager.DanganEffectObjEventR; break;
            case 2: item = m_MyManager.DanganEffectObjEventB; break;
            case 3: item = m_MyManager.DanganEffectObjEventG; break;
            case 4: item = m_MyManager.DanganEffectObjEventY; break;
            default: item = m_MyManager.DanganEffectObjEventY; break;
        }

        return item;
    }

    /// <summary>
    /// Instantiates the three gauge glows for the unit type, with types outside 1 to 4 using the Y
    /// set. Each glow is parented to this unit at the origin with unit scale, named, and left
    /// inactive for CheckChargeEffect to switch.
    /// </summary>
    void SetChargeEffect(){
        GameObject effectObjCharge;
        GameObject chargeEffectHalf;
        GameObject chargeEffectMax;

        switch(m_UnitData.Type){
            case 1:
                effectObjCharge = (GameObject)GameObject.Instantiate(m_MyManager.DanganChargeEffectObjR);
                chargeEffectHalf = (GameObject)GameObject.Instantiate(m_MyManager.DanganChargeEffectObjRHalf);
                chargeEffectMax = (GameObject)GameObject.Instantiate(m_MyManager.DanganChargeEffectObjRMax);
                break;
            case 2:
                effectObjCharge = (GameObject)GameObject.Instantiate(m_MyManager.DanganChargeEffectObjB);
                chargeEffectHalf = (GameObject)GameObject.Instantiate(m_MyManager.DanganChargeEffectObjBHalf);
                chargeEffectMax = (GameObject)GameObject.Instantiate(m_MyManager.DanganChargeEffectObjBMax);
                break;
            case 3:
                effectObjCharge = (GameObject)GameObject.Instantiate(m_MyManager.DanganChargeEffectObjG);
                chargeEffectHalf = (GameObject)GameObject.Instantiate(m_MyManager.DanganChargeEffectObjGHalf);
                chargeEffectMax = (GameObject)GameObject.Instantiate(m_MyManager.DanganChargeEffectObjGMax);
                break;
            case 4:
                effectObjCharge = (GameObject)GameObject.Instantiate(m_MyManager.DanganChargeEffectObjY);
                chargeEffectHalf = (GameObject)GameObject.Instantiate(m_MyManager.DanganChargeEffectObjYHalf);
                chargeEffectMax = (GameObject)GameObject.Instantiate(m_MyManager.DanganChargeEffectObjYMax);
                break;
            default:
                effectObjCharge = (GameObject)GameObject.Instantiate(m_MyManager.DanganChargeEffectObjY);
                chargeEffectHalf = (GameObject)GameObject.Instantiate(m_MyManager.DanganChargeEffectObjYHalf);
                chargeEffectMax = (GameObject)GameObject.Instantiate(m_MyManager.DanganChargeEffectObjYMax);
                break;
        }

        effectObjCharge.transform.parent = this.transform;
        effectObjCharge.transform.localPosition = Vector3.zero;
        effectObjCharge.transform.localScale = Vector3.one;
        effectObjCharge.name = "chargeEffect";
        effectObjCharge.SetActive(false);

        chargeEffectHalf.transform.parent = this.transform;
        chargeEffectHalf.transform.localPosition = Vector3.zero;
        chargeEffectHalf.transform.localScale = Vector3.one;
        // These glows share the names effectH and effectM with the projectile effect copies, but
        // they sit directly under this unit rather than under a projectile parent.
        chargeEffectHalf.name = "effectH";
        chargeEffectHalf.SetActive(false);

        chargeEffectMax.transform.parent = this.transform;
        chargeEffectMax.transform.localPosition = Vector3.zero;
        chargeEffectMax.transform.localScale = Vector3.one;
        chargeEffectMax.name = "effectM";
        chargeEffectMax.SetActive(false);

        m_ChargeEffect = effectObjCharge;
        m_ChargeEffectHalf = chargeEffectHalf;
        m_ChargeEffectMax = chargeEffectMax;
    }

    /// <summary>
    /// Range end in world y. A DanganLong of 0 means a fixed 8.0; otherwise each unit adds 0.1
    /// above the start height -11.3, so 50 gives -6.3 and 200 gives 8.7.
    /// </summary>
    protected float CalcLong(){
        return m_UnitData.Data.DanganLong == 0 ? 8.0f : -11.3f + m_UnitData.Data.DanganLong * 0.1f;
    }

    /// <summary>
    /// Rebuilds a unit from a saved record with the same setup as InitDangan. The unit task,
    /// next-move flag, charge and world position come from info, and the gauge band is derived from
    /// the saved charge instead of being fixed at Half.
    /// </summary>
    public void InitSaveDangan(QuestSave.UnitSaveParam info){

        // 列番号を記憶
        m_MyNumber = info.myNumber;
        if(m_MyNumber>0){
            // ゲージをキャッシュ
            m_CargoObj = this.transform.FindChild("cargo").gameObject.GetComponent<Cargo>();
        }

        // タスクを初期化
		m_Task = info.task;
        // Only the unit task comes from the save. The child tasks restart at Init, so the stance
        // is rebuilt by later task changes.
        m_ChildTask = e_KindTask.Init;
		m_ChildTaskBefore = e_KindTask.Init;


        // Restores whether this unit still has to start the next unit in the chain when it passes
        // the chain point.
        m_NextMoveFlag = info.flagNextMove;
        
        // 溜め最大値を得る
        m_ChargeMaxPoint = m_UnitData.Data.DanganCharge;
        
        // 溜めポイントを初期化
        m_ChargeNowPoint = info.skillRest;
        m_ChargeStateBefore = e_KindChargeState.None;

        // Band from the restored charge: skillRest 30 with GetChargeMax() at 50 gives 0.6, which
        // is Half; 50 or more gives Max.
        float rate = m_ChargeNowPoint / GetChargeMax();
        if(rate < 0.5f){
            m_ChargeState = e_KindChargeState.Low;
        }else if(rate < 1.0f){
            m_ChargeState = e_KindChargeState.Half;
        }else{
            m_ChargeState = e_KindChargeState.Max;
        }


        // 速度を得る
        m_WalkSpeed = m_UnitData.Data.DanganSpeed;
        m_ScrollSpeed = 1.5f;
        m_ScrollSpeedBase = 1.5f;

        // HpMaxを1に
        m_HpMax = 1;

        // HpRestを０に
        m_HpRest = 0;
        
        // 一撃が当たったかのフラグ初期化
        m_FlagHit = false;
        
        // 行動対象数を０に初期化
        m_ActionNum = 0;
        if(m_UnitData.Data.BulletCd == 9 || m_UnitData.Data.BulletCd == 10){
            m_ActionNum = 1;
        }

        // 左上で出現
        if(QuestMain.Instance.HandMode == 2){
            m_InitPos = new Vector3(4.0f, -11.3f, 0.0f);
        }else{
            m_InitPos = new Vector3(-4.0f, -11.3f, 0.0f);
        }
        

        // 子の初期位置をセット
        m_InitChildPos = new Vector3(0, 0, -0.2f);

        // 自身のポジションを跳ね橋の上に移動
        this.transform.position = info.pos;

        // 標的リストをつくる
        m_AttackTargets = new List<UnitBase>();

        // 自分が当たった判定リストをつくる
        m_HitAreaTargets = new List<UnitBase>();

        // フレームカウンタを初期化
        m_AttackFrameCnt = 0;

        // The restored unit starts in the idle pose, whatever the child was doing when the save
        // was written.
        if(m_ChildObj != null){
            ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Idle, 0, UnitData.eKindAnimation.None, false);

            // 顔を変更
            ChangeFace(m_ChildObj, UnitData.eKindAnimation.Idle);
        }

        m_FlagReturnPos = false;

        // 雷の矢・車輪・長い矢・下向きスコープ以外
        if(m_MyNumber != 0){

            // Projectiles are rebuilt with the same count, effects and registration as in
            // InitDangan. No per-projectile state is read from the save.
            int specNum = 1;
            switch(m_UnitData.Data.BulletCd){
                
                // 属性解放した矢・車輪・筒５連・短い矢
                case 2:
                case 5:
                    specNum = 3;
                    break;
                case 6:
                    specNum = 5;
                    break;
                default:
                    specNum = 1;
                    break;
            }

            // 角度テーブル
            float[] spectramRot = {0, -10, 10, -20, 20};

            for (int i = 0; i < specNum; i++)
            {
                GameObject specTramObj;
                
                // 弾を出す親オブジェクト
                GameObject parent = UnitFactory.CreateSpectrums(this.m_ChildObj.transform);
                // 表現するエフェクト
                DanganItem item = null;

                if(SingletonMonoBehaviour<QuestMain>.Instance.isPointQuest){
                    item = GetEventDanganItem(m_UnitData.Type);
                }else{
                    // 弾のカウント
                    switch(m_UnitData.Data.BulletCd){
                        // 火の矢
                        case 1:
                            switch(m_UnitData.Type){
                                case 1: item = m_MyManager.DanganFlameGainEffectObjR; break;
                                case 2: item = m_MyManager.DanganFlameGainEffectObjB; break;
                                case 3: item = m_MyManager.DanganFlameGainEffectObjG; break;
                                case 4: item = m_MyManager.DanganFlameGainEffectObjY; break;
                                default: item = m_MyManager.DanganFlameGainEffectObjY; break;
                            }
                            break;
                        
                        // 追尾する矢
                        case 4:
                            switch(m_UnitData.Type){
                                case 1: item = m_MyManager.DanganFlameHomingEffectObjR; break;
                                case 2: item = m_MyManager.DanganFlameHomingEffectObjB; break;
                                case 3: item = m_MyManager.DanganFlameHomingEffectObjG; break;
                                case 4: item = m_MyManager.DanganFlameHomingEffectObjY; break;
                                default: item = m_MyManager.DanganFlameHomingEffectObjY; break;
                            }
                            break;
                        
                        // 貫通する矢
                        case 3:
                            switch(m_UnitData.Type){
                                case 1: item = m_MyManager.DanganFlamePenetoreitoEffectObjR; break;
                                case 2: item = m_MyManager.DanganFlamePenetoreitoEffectObjB; break;
                                case 3: item = m_MyManager.DanganFlamePenetoreitoEffectObjG; break;
                                case 4: item = m_MyManager.DanganFlamePenetoreitoEffectObjY; break;
                                default: item = m_MyManager.DanganFlamePenetoreitoEffectObjY; break;
                            }
                            break;
                        
                        // 素早く薙ぎ払う矢・短い矢
                        case 2:
                        case 5:
                            switch(m_UnitData.Type){
                                case 1: item = m_MyManager.DanganFlameTridentEffectObjR; break;
                                case 2: item = m_MyManager.DanganFlameTridentEffectObjB; break;
                                case 3: item = m_MyManager.DanganFlameTridentEffectObjG; break;
                                case 4: item = m_MyManager.DanganFlameTridentEffectObjY; break;
                                default: item = m_MyManager.DanganFlameTridentEffectObjY; break;
                            }
                            break;
                        
                        // 筒
                        case 6:
                            switch(m_UnitData.Type){
                                case 1: item = m_MyManager.DanganFlameShotgunEffectObjR; break;
                                case 2: item = m_MyManager.DanganFlameShotgunEffectObjB; break;
                                case 3: item = m_MyManager.DanganFlameShotgunEffectObjG; break;
                                case 4: item = m_MyManager.DanganFlameShotgunEffectObjY; break;
                                default: item = m_MyManager.DanganFlameShotgunEffectObjY; break;
                            }
                            break;
                        
                        // 派手に矢を
                        case 7:
                        case 8:
                            switch(m_UnitData.Type){
                                case 1: item = m_MyManager.DanganFlameBurstEffectObjR; break;
                                case 2: item = m_MyManager.DanganFlameBurstEffectObjB; break;
                                case 3: item = m_MyManager.DanganFlameBurstEffectObjG; break;
                                case 4: item = m_MyManager.DanganFlameBurstEffectObjY; break;
                                default: item = m_MyManager.DanganFlameBurstEffectObjY; break;
                            }
                            break;
                        
                        // かばう矢・かばう下向きスコープ
                        case 9:
                        case 10:
                            switch(m_UnitData.Type){
                                case 1: item = m_MyManager.DanganFlameCareEffectObjR; break;
                                case 2: item = m_MyManager.DanganFlameCareEffectObjB; break;
                                case 3: item = m_MyManager.DanganFlameCareEffectObjG; break;
                                case 4: item = m_MyManager.DanganFlameCareEffectObjY; break;
                                default: item = m_MyManager.DanganFlameCareEffectObjY; break;
                            }
                            break;
                    }
                }
                
                specTramObj = (GameObject)GameObject.Instantiate(item.GetItem(DanganItem.DanganSize.SMALL));
                GameObject specTramObj2 = (GameObject)GameObject.Instantiate(item.GetItem(DanganItem.DanganSize.HALF));
                GameObject specTramObj3 = (GameObject)GameObject.Instantiate(item.GetItem(DanganItem.DanganSize.MAX));

                specTramObj.transform.parent = parent.transform;
                specTramObj.transform.localPosition = Vector3.zero;
                specTramObj.transform.localScale = Vector3.one;
                specTramObj.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);

                // ５連の筒の場合は発射角度を調整
                if(m_UnitData.Data.BulletCd == 6 || m_UnitData.Data.BulletCd == 5){
                    specTramObj.transform.localRotation = Quaternion.Euler(0, 0, spectramRot[i]);
                }
                specTramObj.name = "effectS";
                specTramObj.SetActive(false);

                specTramObj2.transform.parent = parent.transform;
                specTramObj2.transform.localPosition = Vector3.zero;
                specTramObj2.transform.localScale = Vector3.one;
                specTramObj2.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);

                // ５連の筒の場合は発射角度を調整
                if(m_UnitData.Data.BulletCd == 6 || m_UnitData.Data.BulletCd == 5){
                    specTramObj2.transform.localRotation = Quaternion.Euler(0, 0, spectramRot[i]);
                }
                specTramObj2.name = "effectH";
                specTramObj2.SetActive(false);

                specTramObj3.transform.parent = parent.transform;
                specTramObj3.transform.localPosition = Vector3.zero;
                specTramObj3.transform.localScale = Vector3.one;
                specTramObj3.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);

                // ５連の筒の場合は発射角度を調整
                if(m_UnitData.Data.BulletCd == 6 || m_UnitData.Data.BulletCd == 5){
                    specTramObj3.transform.localRotation = Quaternion.Euler(0, 0, spectramRot[i]);
                }
                specTramObj3.name = "effectM";
                specTramObj3.SetActive(false);

                // ユニットのスペクトラムとして登録する
                UnitSpectrum spec = parent.AddComponent<UnitSpectrum>();
                spec.ParentDangan = this;
                spec.WalkEffect = specTramObj;
                spec.WalkEffectHalf = specTramObj2;
                spec.WalkEffectMax = specTramObj3;
                spec.MyStanding = UnitData.eKindStanding.Spectrum;

                // ユニットマネージャースクリプトに登録
                UnitManager.Instance.Spectrums.Add(spec);

                // 弾スクリプトに登録
                m_Spectrums.Add(spec);
            }

            SetChargeEffect();

            // The range end is recomputed from the restored unit data rather than saved
            // separately.
            m_EndPositionY = CalcLong();
            
            GameObject statusIcon = (GameObject)GameObject.Instantiate(m_MyManager.StatusIcon);
            m_StatusIcon = statusIcon.GetComponent<UISprite>();
            m_StatusIcon.transform.localPosition = Vector3.zero;
            m_StatusIcon.transform.localScale = Vector3.one;
            m_StatusIcon.transform.parent = QuestEnvironment.Instance.Parent2D3D;
            m_StatusIcon.atlas = QuestEnvironment.Instance.Atlas;
            m_StatusIcon.spriteName = "questbattle_other_battlestatus02";
            m_StatusIcon.gameObject.SetActive(false);

        }else{

            GameObject statusIcon = (GameObject)GameObject.Instantiate(m_MyManager.StatusIcon);
            m_StatusIcon = statusIcon.GetComponent<UISprite>();
            m_StatusIcon.transform.localPosition = Vector3.zero;
            m_StatusIcon.transform.localScale = Vector3.one;
            m_StatusIcon.transform.parent = QuestEnvironment.Instance.Parent2D3D;
            m_StatusIcon.atlas = QuestEnvironment.Instance.Atlas;
            m_StatusIcon.spriteName = "questbattle_other_battlestatus01";
            m_StatusIcon.gameObject.SetActive(false);
        }

        // 当たり判定を消す
        if(ChildObj != null){
            UnityEngine.Object col = ChildObj.GetComponent<BoxCollider>();
            if (col != null) {
                UnityEngine.Object.Destroy(col);
            }
        }

    }

	/// <summary>
	/// Must run before either initialiser, which read m_UnitData for speed, charge, code, type and
	/// range.
	/// </summary>
	public void SetParam(DataDangan data) {
        m_UnitData = data;
    }

    /// <summary>
    /// Applies a shield's reaction to one projectile. Lapse ends it the way a range-out does. Back
    /// hides its effects, attaches a ShieldDangan effect that is destroyed after 5 seconds, and
    /// starts the Upper, EndApper, Fall, EndFall chain that ends in a reverse run. Other kinds only
    /// store reverseParam.
    /// </summary>
    public void HitShield(ShieldMain.eKindReaction type, UnitSpectrum spec, float reverseParam = 1){
        m_ReverseParam = reverseParam;
        if(ShieldMain.eKindReaction.Lapse == type){
            // The dead effect is skipped for a projectile that already struck something.
            if(!spec.FlagHit)m_MyManager.CreateDeadEffect(m_UnitData.Type, spec);
            ResetSpectram(spec.gameObject, spec);
            ComboCheck();
            // This runs after ComboCheck, which clears the charge only once every projectile is
            // idle. This line zeroes the charge for the unit in either case.
            m_ChargeNowPoint = 0;
        }else if(ShieldMain.eKindReaction.Back == type){

            spec.WalkEffect.SetActive(false);
            spec.WalkEffectHalf.SetActive(false);
            spec.WalkEffectMax.SetActive(false);
            
            GameObject obj = (GameObject)GameObject.Instantiate(m_MyManager.ShieldDangan);
            obj.name = "ShieldDangan";
            obj.transform.parent = spec.transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;

            GameObject.Destroy(obj, 5);

            // Upper is outside the task dispatch in CheckTask, so only the tween moves the
            // projectile until EndFall hands it to ReverseSpec.
            spec.Task = e_KindTask.Upper;
            Upper(spec, 90);
        }
    }

    // **********************************
	// 更新
	// **********************************
	void Update () {
		
        // While the unit has not lost, CheckTask runs first. A projectile ending inside it that
        // zeroes the charge shows on the gauge in the same frame, while charge gained by
        // CalcChargePoint shows on the next frame.
        if(m_Task != e_KindTask.Lose){

            CheckTask();

            m_CargoObj.UpdateCharge(m_ChargeNowPoint, GetChargeMax());

            CheckChargeEffect();

            // Touch and charge gain pause while a volley is in flight, that is, while the child
            // task is Walk.
            if(m_ChildTask != e_KindTask.Walk){
                CheckTouch();
            }

            // 発射していないとき、バトル中ならEXゲージを増やしていく
            if(QuestMain.Instance.Task == QuestConstants.eKindQuestTask.Battle && m_ChildTask != e_KindTask.Walk){
                CalcChargePoint();
            }

        }
        //回復スキルステータス管理
        CheckRegen();
        
        // 毒状態の場合の処理
        CheckPoison();

        // Regen, poison, the icon position and CheckEndStatus keep running after the unit has
        // lost.
        MoveStatusIcon();

        CheckEndStatus();
	}

    protected void MoveStatusIcon(){
        // Converts this unit's position to screen space and places the status sprite there. It
        // does nothing until an initialiser has created the sprite.
        if(m_StatusIcon != null)QuestEnvironment.Instance.ConvertToScreenPos(this.transform, m_StatusIcon.transform, false, Vector3.zero);
    }

    /// <summary>
    /// Shows the glow for the band computed on the previous call, then recomputes the band as
    /// m_ChargeNowPoint / GetChargeMax(), so a band change appears one frame later. With a maximum
    /// of 50: 24 is 0.48 (Low), 25 is 0.5 (Half), 50 is 1.0 (Max).
    /// </summary>
    void CheckChargeEffect(){
        // 状態が移り変わった場合はエフェクトを更新
        if(m_ChargeState != m_ChargeStateBefore){
            switch(m_ChargeState){
            case e_KindChargeState.Low:
                m_ChargeEffect.SetActive(true);
                m_ChargeEffectHalf.SetActive(false);
                m_ChargeEffectMax.SetActive(false);
                break;
            case e_KindChargeState.Half:
                m_ChargeEffect.SetActive(false);
                m_ChargeEffectHalf.SetActive(true);
                m_ChargeEffectMax.SetActive(false);
                break;
            case e_KindChargeState.Max:
                m_ChargeEffect.SetActive(false);
                m_ChargeEffectHalf.SetActive(false);
                m_ChargeEffectMax.SetActive(true);
                break;
            default:
                break;
            }
        }

        // Recorded before the band is recomputed, so the next call compares the new band with the
        // one just shown.
        m_ChargeStateBefore = m_ChargeState;

        // バトルの状態を更新
        float rate = m_ChargeNowPoint / GetChargeMax();
        if(rate < 0.5f){
            m_ChargeState = e_KindChargeState.Low;
        }else if(rate < 1.0f){
            m_ChargeState = e_KindChargeState.Half;
        }else{
            m_ChargeState = e_KindChargeState.Max;
        }
    }

    /// <summary>
	/// タスク変更に応じて大枠の制御のスイッチング変更
	/// </summary>
    private void CheckTask() {

        CheckChargeMax();

        // 子のタスクの前回のタスクと変更检出制御切り替え
		if(m_ChildTask != m_ChildTaskBefore) {
            // Nothing in this method updates m_ChildTaskBefore. The Appeal or Idle animation and
            // face are therefore re-applied on every frame while the two tasks differ.
            switch(m_ChildTask){
                case e_KindTask.Appeal:
                    // Appeal turns the child to 270 degrees about x before the stance animation
                    // starts.
                    m_ChildObj.transform.localEulerAngles = new Vector3(270, 0f, 0f);
                    // 構えモーションに変更
                    ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Appeal, 0, UnitData.eKindAnimation.None, false);

                    // 顔を変更
                    ChangeFace(m_ChildObj, UnitData.eKindAnimation.Appeal);
                    break;
                case e_KindTask.Idle:
                    // 通常モーションに変更
                    ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Idle, 0, UnitData.eKindAnimation.None, false);

                    // 顔を変更
                    ChangeFace(m_ChildObj, UnitData.eKindAnimation.Idle);
                    break;
                default:
                    break;
            }
        }

        // Records the unit task as seen at this frame's dispatch, before EndInit or MovePos can
        // change it.
        m_TaskCheckBeforeFrame = m_Task;

        // Only EndInit and MovePos have per-frame work here; units in Idle or Lose do nothing in
        // this switch.
        switch(m_Task) {
			case e_KindTask.EndInit:
				EndInit();
				break;
			case e_KindTask.MovePos:
				MovePos();
				break;
            default:
                break;
        }

        // 子供の処理を行う
        switch(m_ChildTask) {
            case e_KindTask.Walk:
                Walk();
                break;
            default:
                break;
        }

        // 各spectramの場合の処理を行う
        float[] dirs = {90, 82, 98, 74, 106};
        // The index follows list position, so projectile i uses heading dirs[i]: 90 for the first,
        // then 82, 98, 74 and 106. Only codes 5 and 6 read the heading.
        int i = 0;
        // Each projectile is stepped by its own task: Walk climbs and ReverseRun seeks friends.
        // Idle, Upper and Fall are left to other code.
        foreach(UnitSpectrum spec in m_Spectrums){
            switch(spec.Task){
                case e_KindTask.Walk:
                    WalkSpec(spec, dirs[i]);
                    break;
                case e_KindTask.ReverseRun:
                    ReverseSpec(spec, dirs[i]);
                    break;
                default:
            break;
            }
            i++;
        }
    }

    /// <summary>
	/// 攻撃時の共通処理
	/// </summary>
    protected override void OnCollisionEnterMessage(object obj){

        if(m_Task != e_KindTask.Lose){

            // The message carries two objects. Index 0 is the touched object, whose parent holds
            // the UnitBase; index 1 is this unit's colliding object, which is a projectile when
            // named "spectrum".
            GameObject[] objArray = (GameObject[])obj;
            
            // モデルの判定に触れた場合
            if(objArray[0].gameObject.name == "model"){
                // Recovery units (m_ActionNum 1) react only to friendly units and pass them,
                // together with the colliding object, to ActionRecovery.
                if(m_ActionNum == 1){
                    // とりあえず友軍か見て配置が異なればOK
                    if(objArray[0].transform.parent.gameObject.GetComponent<UnitBase>()){
                        UnitBase recoveryTarget = objArray[0].transform.parent.gameObject.GetComponent<UnitBase>();
                        if(UnitManager.Instance.CheckStandingFriend(recoveryTarget)){

                            // ターゲットを取ってくる
                            UnitBase target = objArray[0].gameObject.transform.parent.GetComponent<UnitBase>();
                            if(target != null){

                                // 回復の行動をおこす
                                ActionRecovery(target, objArray[1]);
                            }
                        }
                    }
                }else{
                    // Damage units act only through projectiles. Enemies are recognised by
                    // comparing the parent object's name with the Enemy and BossEnemy standings.
                    if(objArray[1].name == "spectrum"){
                        UnitSpectrum spec = objArray[1].GetComponent<UnitSpectrum>();
                        UnitBase target = null;
                        // 敵
                        if( objArray[0].gameObject.transform.parent.name == UnitData.eKindStanding.Enemy.ToString() ||
                            objArray[0].gameObject.transform.parent.name == UnitData.eKindStanding.BossEnemy.ToString()){

                            // Only climbing projectiles hurt enemies; a reflected projectile
                            // passes through them.
                            if(spec.Task == e_KindTask.Walk){
                                // ターゲットを取ってくる
                                target = objArray[0].gameObject.transform.parent.GetComponent<UnitBase>();

                                if(target != null){
                                    if(QuestMain.Instance.isPointQuest && ((UnitEnemy)target).EnemyData.EnemySpecialCd == 6){
                                        isNotPointHit = true;
                                    }
                                    // A target that is down, or playing its down animation, is
                                    // ignored and the projectile keeps flying.
                                    if(!target.CheckDownOrDownAnim())
                                    switch(m_UnitData.Data.BulletCd){
                                        // 火の矢
                                        case 0:
                                        // Codes 0 and 1 share the straight hit. Codes 9 and 10
                                        // have no case here because their m_ActionNum of 1 sends
                                        // them down the recovery branch.
                                        case 1:
                                            ActionStraight(target, spec, 1);
                                            break;
                                        // 素早く薙ぎ払う矢
                                        case 2:
                                            ActionRapidFire(target, spec, 1);
                                            break;
                                        // 貫通する矢
                                        case 3:
                                            ActionPierce(target, spec, 1);
                                            break;
                                        //　追尾する矢
                                        case 4:
                                            ActionHoming(target, spec, 1);
                                            break;
                                        // 短い矢
                                        case 5:
                                            ActionTrident(target, spec, 1);
                                            break;
                                        // 筒弓
                                        case 6:
                                            ActionShotgun(target, spec, 1);
                                            break;
                                        // 派手に攻撃
                                        case 7:
                                            ActionBurstS(target, spec, 1);
                                            break;
                                        case 8:
                                            ActionBurstL(target, spec, 1);
                                            break;
                                        
                                    }
                                }
                            }
                        }
                        // 味方
                        else if( objArray[0].gameObject.transform.parent.name == UnitData.eKindStanding.Wall.ToString() ||
                                 objArray[0].gameObject.transform.parent.name == UnitData.eKindStanding.Guard.ToString() ||
                                 objArray[0].gameObject.transform.parent.name == UnitData.eKindStanding.Princess.ToString()){

                            // Friendly units are hit only by projectiles that a shield sent back,
                            // during the fall or the reverse run, using the strength stored by
                            // HitShield.
                            if(spec.Task == e_KindTask.ReverseRun || spec.Task == e_KindTask.Fall){

                                target = objArray[0].gameObject.transform.parent.GetComponent<UnitBase>();
                                if(target != null && !target.CheckDownOrDownAnim()){
                                    ActionHoming2(target, spec, m_ReverseParam);
                                }
                            }

                        }
                    }
                }
            }
        }
	}

    protected override void OnCollisionExitMessage(object obj){

    }

    /// <summary>
    /// Finishes start-up by setting both the unit task and the child task to Idle. The child's
    /// previous task is kept, so CheckTask then applies the idle animation.
    /// </summary>
    private void EndInit() {
		ChangeTask(e_KindTask.Idle, false);

		m_ChildTaskBefore = m_ChildTask;
		m_ChildTask = e_KindTask.Idle;
	}

    /// <summary>
    /// Starts this unit sliding. The next-move flag lets CheckPosition start the following unit
    /// once, and the point-quest miss marker is cleared for the new pass.
    /// </summary>
    public void MoveStart() {
        ChangeTask(e_KindTask.MovePos, false);
        m_NextMoveFlag = true;
        isNotPointHit = false;
    }

    /// <summary>
    /// Only units numbered above 0 play the dead pose, switch both tasks to Lose and stop the gauge
    /// animation. After that, Update skips charging, touch and projectile stepping.
    /// </summary>
    public void Lose() {

        if(m_MyNumber > 0){
            // やられモーションに変更
            ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Dead, 0, UnitData.eKindAnimation.None, false);

            // 顔を変更
            ChangeFace(m_ChildObj, UnitData.eKindAnimation.Dead);

            ChangeTask(e_KindTask.Lose, false);
            
            m_ChildTaskBefore = m_ChildTask;
            m_ChildTask = e_KindTask.Lose;

            // Stops the gauge's Animation; Continue plays it again on retry.
            Animation anim = m_CargoObj.gameObject.GetComponent<Animation>();
            anim.Stop();
        }
	}

    /// <summary>
	/// リザルトからリトライ時に呼び出す初期化処理
	/// </summary>
    public void Continue() {

        // A retry starts from Idle, with the status icon hidden, ailments cleared and the unit
        // back at its start position.
        ChangeTask(e_KindTask.Idle, true);

        m_FlagReturnPos = false;

        m_StatusIcon.gameObject.SetActive(false);
        m_MyStatusAilment.Clear();

        this.transform.localPosition = m_InitPos;

        // Numbered units also switch off their projectiles' effects, start with a full gauge and
        // go straight into the Appeal stance.
        if(m_MyNumber > 0){
            m_ChildObj.transform.localPosition = m_InitChildPos;

            foreach(UnitSpectrum spec in m_Spectrums){
                spec.WalkEffect.SetActive(false);
                spec.WalkEffectHalf.SetActive(false);
                spec.WalkEffectMax.SetActive(false);
            }

            // 弾のEXゲージをMaxにセット
            m_ChargeNowPoint = GetChargeMax();

            m_ChildTaskBefore = m_ChildTask;
            m_ChildTask = e_KindTask.Appeal;
            // 構えモーションに変更
            ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Appeal, 0, UnitData.eKindAnimation.None, false);

            // 顔を変更
            ChangeFace(m_ChildObj, UnitData.eKindAnimation.Appeal);
            
            // Restarts the gauge animation that Lose stopped.
            Animation anim = m_CargoObj.gameObject.GetComponent<Animation>();
            anim.Play();
        }

        // Every unit's Continue calls this, so UnitManager receives one StartDanganMove request
        // per unit.
        UnitManager.Instance.StartDanganMove();
    }

    /// <summary>
	/// 子供のワークを初期化
	/// </summary>
	private void Walk() {
        MoveWalk();
	}
    

    /// <summary>
	/// 強制的に位置をリセットさせる
	/// </summary>
    public void CompelResetPosition() {
        
        // Unit 0 has no projectiles and is skipped. Other units return the child model and every
        // projectile to rest, which also cancels running tweens.
        if(m_MyNumber != 0){

            ResetPosition();

            // 弾スクリプトに登録
            foreach(UnitSpectrum spec in m_Spectrums){
                ResetSpectram(spec.gameObject, spec);
            }
        }
	}


    /// <summary>
	/// 位置をリセットさせる
	/// </summary>
	private void ResetPosition() {

        // Uses the same world rotation that ShootInit sets before firing.
        m_ChildObj.transform.eulerAngles = new Vector3(-90, 0, 0);

        // 子は初期位置から動かすのみ
		m_ChildObj.transform.localPosition = m_InitChildPos;

        if(m_FlagReturnPos){
            m_FlagReturnPos = false;
        }

        // A full-charge Appeal stance survives the reset; any other child task goes back to Idle.
        if(m_ChildTask != e_KindTask.Appeal){
            m_ChildTaskBefore = m_ChildTask;
            m_ChildTask = e_KindTask.Idle;
        }

        // 標的リストをつくる
        m_AttackTargets.Clear();

	}

    /// <summary>
	/// spectramを初期位置に戻す
	/// </summary>
    private void ResetSpectram(GameObject go, UnitSpectrum spec) {

        // Returns one projectile to rest: Idle and not started, with all three effects off,
        // hidden, and parked at m_InitChildPos used as a world position.
        spec.Task = e_KindTask.Idle;
        spec.FlagStart = false;

		go.transform.eulerAngles = new Vector3(-90.0f, 0f, 0f);
		go.transform.position = m_InitChildPos;

        spec.WalkEffect.SetActive(false);
        spec.WalkEffectHalf.SetActive(false);
        spec.WalkEffectMax.SetActive(false);
        go.SetActive(false);

        // Destroying the iTween component stops a running Upper or Fall tween, so its completion
        // callback cannot later move a projectile that has been reset.
        iTween tw = spec.gameObject.GetComponent<iTween>();
        if (tw != null) {
            UnityEngine.Object.Destroy(tw);
        }
	}

    /// <summary>
    /// Called after a projectile ends or hits. The combo is counted only once the last projectile
    /// of the volley is Idle, so ResetSpectram must run first. With five shotgun projectiles, for
    /// example, the first four endings find a busy projectile and do nothing, and the fifth reports
    /// a hit or a miss for the whole volley.
    /// </summary>
    private void ComboCheck(){
        // Code 9 in a point quest never reports a combo here and never clears the charge here.
        if(QuestMain.Instance.isPointQuest && m_UnitData.Data.BulletCd == 9)return;
        // Passing true clears each projectile's FlagHit, but only when all of them are idle.
        bool flag = GetComboFlag(true);

        // ゴール地点と交戦していたら0コンボ
        if(QuestMain.Instance.isPointQuest && isNotPointHit){
            flag = false;
        }

        // The charge is cleared only when the volley is complete. The range-out, reverse-end and
        // Lapse paths also zero it after calling this method.
        if(GetAllIdleFlag()){
            m_FlagHit = false;
            QuestMain.Instance.UpdateComboCnt(flag);
            m_ChargeNowPoint = 0;
        }
    }

    /// <summary>
    /// Returns true when no projectile is outside Idle. An empty list, as for unit 0, counts as all
    /// idle.
    /// </summary>
    private bool GetAllIdleFlag(){
        bool flag = true;
        foreach(UnitSpectrum spec in m_Spectrums){
            if(spec.Task != e_KindTask.Idle){
                flag = false;
            }
        }
        return flag;
    }

    /// <summary>
    /// Returns false while any projectile is still busy. Otherwise it returns true if any
    /// projectile's FlagHit or m_FlagHit is set. With reset set, it also clears each FlagHit so the
    /// volley is counted only once.
    /// </summary>
    private bool GetComboFlag(bool reset = false){
        bool flag = false;
        if(GetAllIdleFlag()){
            foreach(UnitSpectrum spec in m_Spectrums){
                if(spec.FlagHit){
                    flag = true;
                }
                if(reset){ spec.FlagHit = false; }
            }

            if(m_FlagHit){
                flag = true;
            }
        }
        return flag;
    }

    // 全てのプロジェクトがダメージを与えていないかどうか
    public bool GetHitFlagAll(){
        // Starts true and becomes false at the first projectile with FlagHit set, so an empty list
        // gives true.
        bool flag = true;

        foreach(UnitSpectrum spec in m_Spectrums){
            if(spec.FlagHit){
                flag = false;
            }
        }
        
        return flag;
    }


    private void MoveWalk(){

        // 移動処理はトリガー上で行うため必要なし
        // 各プロジェクトでも上に登る処理のみ
    }


    /// <summary>
    /// Tweens a reflected projectile 0.25 down in y and 5 back in z with ease-out. The duration
    /// 1.25 × (2 − SpeedTable entry) is 1.25 s for an entry of 1.0 and 0.625 s for 1.5. iTween then
    /// calls EndApper on this object by name, passing the projectile.
    /// </summary>
    private void Upper(UnitSpectrum spec, float dir) {
        
        iTween.MoveTo(spec.gameObject, iTween.Hash( "x", spec.transform.position.x, 
                                                    "y", spec.transform.position.y - 0.25f, 
                                                    "z", spec.transform.position.z - 5.0f, 
                                                    "time", 1.25f * (2 - QuestMain.Instance.SpeedTable[(int)QuestMain.Instance.SpeedMode]), 
                                                    "easeType", "easeOutCubic", 
                                                    "oncomplete", "EndApper", 
                                                    "oncompletetarget", this.gameObject, 
                                                    "oncompleteparams", spec));
	}

    /// <summary>
    /// For code 4, the homing target switches to the nearest friendly unit, found with the same
    /// call ReverseSpec uses. Every code then starts to fall.
    /// </summary>
    private void EndApper(System.Object obj){
        UnitSpectrum spec = (UnitSpectrum)obj;

        if(m_UnitData.Data.BulletCd == 4){
            UnitBase target = UtilCalc.FindNearEnemyClassAtk(spec, UnitManager.Instance.GetFriends(true), false);
            if(target != null){
                m_HomingTarget = target;
            }
        }

        // The Fall task already lets friendly-unit collisions count during the drop.
        spec.Task = e_KindTask.Fall;
        Fall(spec, 90);
    }

    /// <summary>
    /// Tweens the projectile 5 forward in z, which cancels the z shift from Upper while the 0.25
    /// drop in y remains. It takes 0.75 × (2 − SpeedTable entry) seconds with ease-in, then EndFall
    /// is called by name.
    /// </summary>
    private void Fall(UnitSpectrum spec, float dir) {
        
        iTween.MoveTo(spec.gameObject, iTween.Hash( "x", spec.transform.position.x, 
                                                    "y", spec.transform.position.y, 
                                                    "z", spec.transform.position.z + 5.0f, 
                                                    "time", 0.75f * (2 - QuestMain.Instance.SpeedTable[(int)QuestMain.Instance.SpeedMode]), 
                                                    "easeType", "easeInQuad", 
                                                    "oncomplete", "EndFall", 
                                                    "oncompletetarget", this.gameObject, 
                                                    "oncompleteparams", spec));
	}

    private void EndFall(System.Object obj){
        UnitSpectrum spec = (UnitSpectrum)obj;
        // From ReverseRun onward, CheckTask steps the projectile with ReverseSpec on every frame.
        spec.Task = e_KindTask.ReverseRun;
    }

    /// <summary>
    /// Per-frame step of a reflected projectile. It spins about y at m_WalkSpeed × 150 degrees per
    /// second (scaled by the speed mode) and chases the nearest friendly unit if one is found.
    /// Otherwise it drops straight down at a latched x. It ends once it is more than 0.5 below the
    /// Princess's y.
    /// </summary>
    private void ReverseSpec(UnitSpectrum spec, float dir){

        spec.transform.Rotate(0, m_WalkSpeed * 150f * TimeManager.deltaTime * QuestMain.Instance.GetSpeedParam(QuestMain.Instance.SpeedMode), 0);

        // A position one step lower, used only when there is no target to chase.
        float specY = spec.transform.position.y - m_WalkSpeed * TimeManager.deltaTime * QuestMain.Instance.GetSpeedParam(QuestMain.Instance.SpeedMode);

        // Every code from 0 to 10 shares this branch. Any other code only spins.
        switch(m_UnitData.Data.BulletCd){
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
                m_FlagTargetNull = false;
                if(UnitManager.Instance.GetFriends(true).Count > 0){
                    UnitBase target = UtilCalc.FindNearEnemyClassAtk(spec, UnitManager.Instance.GetFriends(true), false);

                    if(target != null){
                        m_HomingTarget = target;

                        // ホーミングの場合追尾する
                        Vector3 targetPos = UtilCalc.WalkToNearEnemy(spec.transform.position, m_HomingTarget.transform.position, m_WalkSpeed);
                        // WalkToNearEnemy's result is added as a per-second offset scaled by frame
                        // time and speed mode, and z is forced to 0 while chasing.
                        spec.transform.position = new Vector3(spec.transform.position.x + targetPos.x * TimeManager.deltaTime * QuestMain.Instance.GetSpeedParam(QuestMain.Instance.SpeedMode), spec.transform.position.y + targetPos.y * TimeManager.deltaTime * QuestMain.Instance.GetSpeedParam(QuestMain.Instance.SpeedMode), 0);
                        
                    }else{
                        m_FlagTargetNull = true;
                    }
                }else{
                    m_FlagTargetNull = true;
                }


                if(m_FlagTargetNull){
                    // x is latched only on the frame the target is lost, so the projectile keeps a
                    // straight line rather than taking a new x on each frame. z follows the child
                    // model.
                    if(!m_FlagTargetNullBefore)m_StayX = spec.transform.position.x;
                    spec.transform.position = new Vector3(m_StayX, specY, m_ChildObj.transform.position.z);
                }

                m_FlagTargetNullBefore = m_FlagTargetNull;
                break;

            default:
                break;
        }

        // 0.5マス手前で強制終了
        if(spec.transform.position.y < UnitManager.Instance.Princess.transform.position.y - 0.5f)
        {
            // An ending here counts like a range-out: a dead effect only if the projectile never
            // hit, then the reset, the combo check and an empty gauge.
            if(!spec.FlagHit)m_MyManager.CreateDeadEffect(m_UnitData.Type, spec);
            ResetSpectram(spec.gameObject, spec);
            ComboCheck();
            m_ChargeNowPoint = 0;
        }
    }


    /// <summary>
    /// Per-frame climb of one projectile according to its code, followed by the range check. At or
    /// past m_EndPositionY the projectile ends, shows a dead effect unless it hit, is reset, and
    /// the combo and charge are settled.
    /// </summary>
    private void WalkSpec(UnitSpectrum spec, float dir){

        // Target y for a straight climb: m_WalkSpeed units per second, scaled by frame time and
        // the speed mode.
        float specY = spec.transform.position.y + m_WalkSpeed * TimeManager.deltaTime * QuestMain.Instance.GetSpeedParam(QuestMain.Instance.SpeedMode);

        switch(m_UnitData.Data.BulletCd){
            // 火
            case 0:
            case 1:
            // 貫通
            case 3:
            // パパランド
            case 7:
            case 8:
            case 9:
                // Codes 0, 1, 3, 7, 8 and 9 rise straight at m_StayX, the child's x as latched by
                // ShootInit.
                spec.transform.position = new Vector3(m_StayX, specY, spec.transform.position.z);
                break;
            case 10:
                // Code 10 chases the most weakened friendly unit while one exists and otherwise
                // rises straight.
                m_FlagTargetNull = false;
                UnitBase weakTarget = UtilCalc.FindWeakenedUnit(UnitManager.Instance.GetFriends(true));
                if(weakTarget != null){
                    m_HomingTarget = weakTarget;

                    // ホーミングの場合追尾する
                    Vector3 targetPos = UtilCalc.WalkToNearEnemy(spec.transform.position, m_HomingTarget.transform.position, m_WalkSpeed);
                    spec.transform.position = new Vector3(spec.transform.position.x + targetPos.x * TimeManager.deltaTime * QuestMain.Instance.GetSpeedParam(QuestMain.Instance.SpeedMode), spec.transform.position.y + targetPos.y * TimeManager.deltaTime * QuestMain.Instance.GetSpeedParam(QuestMain.Instance.SpeedMode), 0);
                    
                }else{
                    m_FlagTargetNull = true;
                }

                if(m_FlagTargetNull){
                    if(!m_FlagTargetNullBefore)m_StayX = spec.transform.position.x;
                    spec.transform.position = new Vector3(m_StayX, specY, m_ChildObj.transform.position.z);
                }

                m_FlagTargetNullBefore = m_FlagTargetNull;
                break;
            // 追尾
            case 4:
                // Code 4 chases the enemy that FindNearEnemyClassAtk picks for this projectile,
                // but only if that enemy's x lies within -5 to 5. An enemy outside that range
                // counts as no target.
                m_FlagTargetNull = false;

                if(UnitManager.Instance.GetAllEnemyGameObjects(true, true).Count > 0){
                    UnitBase target = UtilCalc.FindNearEnemyClassAtk(spec, UnitManager.Instance.GetAllEnemyClass(true, true), false);
                    if(target != null){
                        if(target.transform.position.x < -5f || target.transform.position.x > 5f){
                            target = null;
                        }
                    }

                    if(target != null){
                        m_HomingTarget = target;

                        // ホーミングの場合追尾する
                        Vector3 targetPos = UtilCalc.WalkToNearEnemy(spec.transform.position, m_HomingTarget.transform.position, m_WalkSpeed);
                        // The rotation eases 2% of the way toward a look rotation built from
                        // targetPos minus the projectile's position on each frame, so the
                        // projectile curves rather than turning at once. It then advances along
                        // its forward axis at 1.2 × m_WalkSpeed, with z pinned to 0.
                        spec.transform.rotation = Quaternion.Slerp(spec.transform.rotation, Quaternion.LookRotation(targetPos - spec.transform.position), 0.02f);
                        
                        spec.transform.position += spec.transform.forward * m_WalkSpeed * Time.deltaTime * QuestMain.Instance.GetSpeedParam(QuestMain.Instance.SpeedMode) * 1.2f;
                        spec.transform.SetPosZ(0);
                        
                    }else{
                        // Losing the target clears the projectile's isStart before it falls back
                        // to a straight climb.
                        spec.isStart = false;
                        m_FlagTargetNull = true;
                    }
                }else{
                    m_FlagTargetNull = true;
                }

                if(m_FlagTargetNull){
                    if(!m_FlagTargetNullBefore)m_StayX = spec.transform.position.x;
                    spec.transform.position = new Vector3(m_StayX, specY, m_ChildObj.transform.position.z);
                }

                m_FlagTargetNullBefore = m_FlagTargetNull;

                break;
            // 素早く薙ぎ払う矢
            case 2:
                // Code 2 releases its three projectiles in sequence, each rising once its
                // FlagStart is set. The second starts when the first is more than 2 above it, and
                // the third likewise behind the second. The fixed indices rely on code 2 always
                // creating three projectiles.
                if(spec.FlagStart){
                    spec.transform.position = new Vector3(m_StayX, spec.transform.position.y + m_WalkSpeed * TimeManager.deltaTime * QuestMain.Instance.GetSpeedParam(QuestMain.Instance.SpeedMode), spec.transform.position.z);
                }
                if(m_Spectrums[0].transform.position.y > m_Spectrums[1].transform.position.y + 2f){
                    m_Spectrums[1].FlagStart = true;
                }
                if(m_Spectrums[1].transform.position.y > m_Spectrums[2].transform.position.y + 2f){
                    m_Spectrums[2].FlagStart = true;
                }

                break;
            // 短い矢
            case 5:
                // Codes 5 and 6 move along the fixed heading dirs[i] through UnitMoveController.
                UnitMoveController.Move(UnitMoveController.e_KindMove.Dir, spec.transform, m_WalkSpeed, spec.transform.position , dir);

                break;
            // 筒
            case 6:
                UnitMoveController.Move(UnitMoveController.e_KindMove.Dir, spec.transform, m_WalkSpeed, spec.transform.position , dir);
                break;


            default:
                break;
        }

        // 射程の終わりに来たら終了
        if(spec.transform.position.y >= m_EndPositionY){
            // FlagHit keeps the dead effect off for a projectile that struck something, such as a
            // piercing projectile that carries on after its hits.
            if(!spec.FlagHit)m_MyManager.CreateDeadEffect(m_UnitData.Type, spec);
            ResetSpectram(spec.gameObject, spec);
            ComboCheck();
            m_ChargeNowPoint = 0;
        }

    }

    /// <summary>
    /// Per-frame slide of the unit: left in HandMode 2, otherwise right, at m_ScrollSpeed. In auto
    /// mode it runs one shooting lottery per newly entered grid column, then CheckPosition handles
    /// chaining and wrap-around.
    /// </summary>
    private void MovePos() {
        // 子供を初期位置に移動
        if(QuestMain.Instance.HandMode == 2){
            UnitMoveController.Move(UnitMoveController.e_KindMove.Left, this.transform, m_ScrollSpeed);
        }else{
		    UnitMoveController.Move(UnitMoveController.e_KindMove.Right, this.transform, m_ScrollSpeed);
        }

        // オートモードなら射撃を飛ばす

        // 自分はどこのグリッドにいるか


        if(QuestMain.Instance.AutoModeFlag && m_ChildTask != e_KindTask.Walk){

            // The column is sampled half a unit behind the child's x, toward the start side. The
            // unit therefore counts as inside a column only once it is half a unit into it.
            float pluls = 0.5f;
            if(QuestMain.Instance.HandMode == 2){
                pluls = -0.5f;
            }
            Vector3 pos = new Vector3(m_ChildObj.transform.position.x - pluls, m_ChildObj.transform.position.y, m_ChildObj.transform.position.z);
            int myGridX = QuestHitAreaFactory.GetGridNumber(pos)[0];
            // m_BeforeGrid starts at -100, so the first column is always tried. After that each
            // column gets one lottery, and only columns -2 to 2 qualify.
            if(m_BeforeGrid != myGridX){
                m_BeforeGrid = myGridX;
                if(myGridX >= -2 && myGridX <= 2){
                    bool check = LotteryAutoShoot(myGridX);
                    if(check){
                        ShootInit();
                    }
                }
            }
        }

        // Runs after the lottery, so a shot fired on this frame starts from the position before
        // any wrap-around.
        CheckPosition();
    }

    /// <summary>
    /// Returns true with a probability set by rate. rate × 100 is truncated to an int and compared
    /// with a random value from 0 to 99, so 0.62 fires 62 times in 100 and any rate of 1 or more
    /// always fires.
    /// </summary>
    bool LotteryAutoShoot(int myGridX){
        bool flag = false;
        float rate = 0.0f;
        float chargeRate = m_ChargeNowPoint / GetChargeMax();
        // Recovery units weigh friends in this column. rate is half the charge rate plus 0.8 × (1
        // − (GetHp() − HpRest) / GetHp()) for the most weakened friend. A charge rate of 0.6 and a
        // term of 0.4 give 0.3 + 0.32 = 0.62. With no friend in the column, rate stays 0.
        if(m_ActionNum == 1){
            List<UnitBase> targets = new List<UnitBase>();
            List<UnitBase> alliances = UnitManager.Instance.GetFriends(true);
            foreach(UnitBase target in alliances){
                int[] hitGrid = QuestHitAreaFactory.GetGridNumber(target.ChildObj.transform.position);
                if(myGridX == hitGrid[0]){
                    targets.Add(target);
                }
            }

            if(targets.Count > 0){
                UnitBase target = UtilCalc.FindWeakenedUnit(targets);
                rate = (chargeRate / 2.0f) + ((1.0f - ((target.GetHp() - target.HpRest) / target.GetHp())) * 0.8f);

            }else{
                rate = 0.0f;
            }

        }else{
            // Damage units consider enemies in this column that lie below m_EndPositionY. When
            // raidAppearEffectCd is 1, the height test is skipped.
            List<UnitBase> targets = new List<UnitBase>();
            List<UnitBase> enemys = UnitManager.Instance.GetAllEnemyClass(true, true);
            foreach(UnitEnemy target in enemys){

                int[] hitGrid = QuestHitAreaFactory.GetGridNumber(target.ChildObj.transform.position);

                if(QuestMain.Instance.raidAppearEffectCd == 1){
                    if(myGridX == hitGrid[0]){
                        targets.Add(target);
                    }
                }else{
                    if(myGridX == hitGrid[0]){
                        if(m_EndPositionY > target.ChildObj.transform.position.y){
                            targets.Add(target);
                        }
                    }
                }
                
            }

            if(targets.Count > 0){
                // The enemy FindNearEnemyClassAtk picks relative to the Princess decides the rate.
                // Its second grid index minus the Princess's, floored at 0, lowers a bonus of (5 −
                // difference) / 20. Charge rate 0.2 with a difference of 3 gives 0.3, and a
                // difference of 0 adds the full 0.25. Above 5 the bonus turns negative.
                UnitBase target = UtilCalc.FindNearEnemyClassAtk(UnitManager.Instance.Princess, targets, false);
                if(target == null)return false;

                int[] hitGrid = QuestHitAreaFactory.GetGridNumber(target.ChildObj.transform.position);
                if(QuestMain.Instance.raidAppearEffectCd == 1){
                    // With raidAppearEffectCd 1, the target's second grid index is taken as 1.
                    hitGrid[1] = 1;
                }

                int[] hitGridPri = QuestHitAreaFactory.GetGridNumber(UnitManager.Instance.Princess.ChildObj.transform.position);
                
                int minusParam = hitGrid[1] - hitGridPri[1];
                if(minusParam < 0){
                    minusParam = 0;
                }

                rate = chargeRate + ((5.0f - minusParam)/20.0f);

            }else{
                rate = 0.0f;
            }
        }

        // Random.Range with int bounds excludes the upper bound, so rand runs from 0 to 99.
        int rand = UnityEngine.Random.Range(0, 100);
        int rateScore = (int)(rate * 100.0f);

        if(rateScore > rand){
            flag = true;
        }

        return flag;
    }

    /// <summary>
    /// Adds frame time scaled by the speed mode while the charge is below GetChargeMax(). At a
    /// speed factor of 1 the gauge gains 1 point per second, so a 50-point gauge fills from empty
    /// in 50 seconds. The step that reaches the maximum can overshoot it; that step also switches
    /// the child to Appeal and spawns the max effect.
    /// </summary>
    void CalcChargePoint(){
        if(GetChargeMax() > m_ChargeNowPoint){
            m_ChargeNowPoint += TimeManager.deltaTime * QuestMain.Instance.GetSpeedParam(QuestMain.Instance.SpeedMode);

            // 満タンになったら構えておく
            if(GetChargeMax() <= m_ChargeNowPoint && m_ChildTask != e_KindTask.Appeal){
                m_ChildTaskBefore = m_ChildTask;
                m_ChildTask = e_KindTask.Appeal;
                m_MyManager.CreateMaxEffect(m_UnitData.Type, this);
            }
        }
    }


    /// <summary>
	/// プロジェクトをタッチしたときの処理
	/// </summary>
    void CheckTouch(){

        // Touch is accepted during tutorial step BattleTutorial06 at any speed, or in any speed
        // mode other than Normal. It is never accepted while a volley is in flight.
        bool shootReady = false;
        if(TutorialManager.Instance.IsTutorial){
            if(QuestMain.Instance.m_TutorialIndex == (int)QuestMain.eTutorialIndex.BattleTutorial06 && m_ChildTask != e_KindTask.Walk){
                shootReady = true;
            }else if(QuestMain.Instance.SpeedMode != QuestConstants.eKindSpeed.Normal && m_ChildTask != e_KindTask.Walk){
                shootReady = true;
            }
        }else if(QuestMain.Instance.SpeedMode != QuestConstants.eKindSpeed.Normal && m_ChildTask != e_KindTask.Walk){
            shootReady = true;
        }

        if(shootReady){
            // A new or held touch casts a ray from the 3D camera through the pointer position.
            // Only a hit on this unit's own object can fire, and SlayerShotEnable must allow this
            // unit number.
            if(InputManager.IsTouchDown(0) || InputManager.IsTouch(0)){
                RaycastHit hit;
                Vector3 mousePos = Input.mousePosition;
                Ray ray = QuestEnvironment.Instance.Camera3D.ScreenPointToRay(mousePos);

                if(Physics.Raycast(ray, out hit)){
                    GameObject hitObj = hit.collider.gameObject;

                    // 子供を初期位置に移動
                    if(hitObj == this.gameObject){

                        if(QuestMain.Instance.SlayerShotEnable(m_MyNumber)){
                            if(QuestMain.Instance.m_TutorialIndex == (int)QuestMain.eTutorialIndex.BattleTutorial06){
                                QuestMain.Instance.HideTutorialBattle06();
                            }

                            // SE
                            OokamiSoundManager.PlaySeOneShot(eSeId.Quest_Shot);

                            // Firing sets the child task to Walk, which stops Update from calling
                            // this method until the volley is over.
                            ShootInit();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fires a volley. It latches m_StayX from the child's x, puts the child in Walk with the dead
    /// pose, counts the shot unless the Princess is down, then activates every projectile at the
    /// child's position with the effect for the current band. The charge is not spent here; it is
    /// cleared when the volley ends.
    /// </summary>
    public void ShootInit(){
        m_ChildObj.transform.eulerAngles = new Vector3(-90, 0, 0);
        m_StayX = this.m_ChildObj.transform.position.x;

        m_FlagReturnPos = false;

        m_ChildTaskBefore = m_ChildTask;
        m_ChildTask = e_KindTask.Walk;
        

        // 構えモーションからやられモーションに変更
        ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Dead, 0, UnitData.eKindAnimation.None, false);

        // 顔を変更
        ChangeFace(m_ChildObj, UnitData.eKindAnimation.Dead);

        // The rate at firing picks each projectile's effect. With GetChargeMax() at 50: 20 (0.4)
        // gives small, 30 (0.6) gives half, 50 (1.0) gives max.
        float chargeRate = m_ChargeNowPoint / GetChargeMax();

        // ダウンアニメの時はヒットカウントを増やさない
        if(!UnitManager.Instance.Princess.CheckDownOrDownAnim()){
            QuestMain.Instance.DanganTotalFireCnt++;
            QuestMain.Instance.QuestScoreDataClass.ShotUnit();
            QuestMain.Instance.DanganFireCntLeader++;
            QuestMain.Instance.DanganFireCntCore1++;
            QuestMain.Instance.DanganFireCntCore2++;
        }

        // ReflectionAbility is called on every shot, whether or not the fire counters were
        // updated.
        UnitManager.Instance.ReflectionAbility();

        foreach(UnitSpectrum spec in m_Spectrums){
            spec.Task = e_KindTask.Walk;

            spec.gameObject.SetActive(true);
            spec.transform.position = m_ChildObj.transform.position;
            spec.transform.eulerAngles = new Vector3(0, 0, 0);
            
            // ゲージがたまっている場合そうでない場合の処理
            if(chargeRate < 0.5f){
                spec.WalkEffect.SetActive(true);
            }else if(chargeRate < 1.0f){
                spec.WalkEffectHalf.SetActive(true);
            }else{
                spec.WalkEffectMax.SetActive(true);
            }

            // Removes any leftover iTween, so a tween from an earlier shield bounce cannot move
            // the new shot.
            iTween tw = spec.gameObject.GetComponent<iTween>();
            if (tw != null) {
                UnityEngine.Object.Destroy(tw);
            }
        }

        // 素早く薙ぎ払う矢ならウィスパーを動かし始める
        if(m_UnitData.Data.BulletCd == 2){
            // Only the first of the three projectiles starts here; WalkSpec releases the other two
            // as the gaps open.
            m_Spectrums[0].FlagStart = true;
        }
    }

    /// <summary>
    /// Called from MovePos on every frame. An idle child spins about y at m_WalkSpeed × 10 degrees
    /// per second. A unit still holding m_NextMoveFlag starts the next unit, or restarts unit 0 if
    /// it is the last. Past x 3 (x -3 or less in HandMode 2) the unit jumps back to m_InitPos and
    /// goes Idle.
    /// </summary>
    public void CheckPosition() {
        
        if(m_ChildObj != null && m_ChildTask == e_KindTask.Idle){
            m_ChildObj.transform.Rotate(0, m_WalkSpeed * 10f * TimeManager.deltaTime * QuestMain.Instance.GetSpeedParam(QuestMain.Instance.SpeedMode), 0);
        }

        // 次に移動する矢は間隔距離で移動する

        // 1マス目の移動
        if(m_NextMoveFlag){
            bool passedChainPoint = false;
            if(QuestMain.Instance.HandMode == 2){
                if(this.transform.localPosition.x <= m_InitPos.x - 0.8f){
                    passedChainPoint = true;
                }
            }else{
                if(this.transform.localPosition.x > m_InitPos.x + 0.8f){
                    passedChainPoint = true;
                }
            }

            // For the normal hand mode with start x -4, the next unit starts once this unit passes
            // x -3.2. The last unit instead restarts unit 0 past x -2.4. The flag is cleared so
            // each pass triggers only once.
            if(passedChainPoint){
                if(m_MyNumber < UnitManager.Instance.Dangans.Count - 1){
                    UnitManager.Instance.StartMoveTorpedoUnits(m_MyNumber + 1);
                    m_NextMoveFlag = false;
                }else{

                    bool passedLoopPoint = false;
                    if(QuestMain.Instance.HandMode == 2){
                        if(this.transform.localPosition.x <= m_InitPos.x - 1.6f){
                            passedLoopPoint = true;
                        }
                    }else{
                        if(this.transform.localPosition.x > m_InitPos.x + 1.6f){
                            passedLoopPoint = true;
                        }
                    }

                    if(passedLoopPoint){
                        UnitManager.Instance.StartMoveTorpedoUnits(0);
                        m_NextMoveFlag = false;
                    }
                }


            }
               
        }

        bool flagMax = false;
        if(QuestMain.Instance.HandMode == 2){
            if(this.transform.localPosition.x <= -3f){
                flagMax = true;
            }
        }else{
            if(this.transform.localPosition.x > 3f){
                flagMax = true;
            }
        }

        // Wrap-around: the unit returns to its start, a child not in Appeal goes back to Idle with
        // its idle animation, and m_FlagReturnPos records the wrap.
        if(flagMax){
            this.transform.localPosition = m_InitPos;

            // 子は初期位置から動かすのみ
            if(m_ChildObj != null){
                m_ChildObj.transform.localPosition = m_InitChildPos;

                m_ChildTaskBefore = m_ChildTask;
                if(m_ChildTask != e_KindTask.Appeal){
                    m_ChildTask = e_KindTask.Idle;
                    ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Idle, 0, UnitData.eKindAnimation.None, false);

                    // 顔を変更
                    ChangeFace(m_ChildObj, UnitData.eKindAnimation.Idle);
                }
            }


            ChangeTask(e_KindTask.Idle, false);

            m_FlagReturnPos = true;
        }
    }

    void KnockBack(UnitBase target){
        // Knocks the target back only on a full gauge, meaning a charge rate of 1 or more.
        float chargeRate = m_ChargeNowPoint / GetChargeMax();

        // ノックバック
        if(chargeRate >= 1){
            target.HitKnockBack(this);
        }
    }

    #region Action


    /// <summary>
	/// 行動を終了したらidleに戻す
	/// </summary>
    public override void EndAction() {
        
    }

    void ReportHitDangan(UnitBase target){
        // Counts the hit only on enemies and boss enemies; other standings are ignored.
        if(target.MyStanding == UnitData.eKindStanding.Enemy || target.MyStanding == UnitData.eKindStanding.BossEnemy){
            UnitEnemy target_enemy = (UnitEnemy)target;
            target_enemy.AddHitDangan();
        }

    }

    /// <summary>
	/// 火の矢用
	/// </summary>
    public void ActionStraight(UnitBase target, UnitSpectrum spec, float param){
        // 行動のアクション、ダメージ計算
        UnitActionController.Instance.Action1(this, target, spec, param);
        
        // Damage comes first, then a knockback decided by the charge, then FlagHit. FlagHit makes
        // the later combo check treat this projectile as a hit.
        KnockBack(target);

        spec.FlagHit = true;
        
        // 各行動のエフェクト生成
        m_MyManager.CreateHitEffect(m_UnitData.Data.BulletCd, m_ChargeState, m_UnitData.Type, target, spec.transform.position);
        m_MyManager.CreateHitEffect2(m_UnitData.Data.BulletCd, m_ChargeState, m_UnitData.Type, target, spec.transform.position);

        // The hit consumes the projectile. ComboCheck runs after the reset so it can see that the
        // volley is complete.
        ResetSpectram(spec.gameObject, spec);

        // ここでダウン条件の処理
        ReportHitDangan(target);

        ComboCheck();
    }

    /// <summary>
	/// 貫通機械弓矢用
	/// </summary>
    public void ActionPierce(UnitBase target, UnitSpectrum spec, float param){
        // 行動のアクション、ダメージ計算
        UnitActionController.Instance.Action1(this, target, spec, param);
        
        // A piercing projectile keeps flying: there is no reset and no combo check here, so it can
        // hit several enemies and the volley settles at the range end.
        KnockBack(target);

        spec.FlagHit = true;
        
        // 各行動のエフェクト生成
        m_MyManager.CreateHitEffect(m_UnitData.Data.BulletCd, m_ChargeState, m_UnitData.Type, target, spec.transform.position);
        m_MyManager.CreateHitEffect2(m_UnitData.Data.BulletCd, m_ChargeState, m_UnitData.Type, target, spec.transform.position);

        // ここでダウン条件の処理
        ReportHitDangan(target);
    }

    /// <summary>
	/// 追尾機械弓矢用
	/// </summary>
    public void ActionHoming(UnitBase target, UnitSpectrum spec, float param){
        // 自分の追尾対象の場合
        if(target.gameObject == m_HomingTarget.gameObject){
            // 行動のアクション、ダメージ計算
            UnitActionController.Instance.Action1(this, target, spec, param);
            
            // Reached only for the current homing target. A hit on any other enemy leaves the
            // projectile in flight.
            KnockBack(target);

            spec.FlagHit = true;
            
            // 各行動のエフェクト生成
            m_MyManager.CreateHitEffect(m_UnitData.Data.BulletCd, m_ChargeState, m_UnitData.Type, target, spec.transform.position);
            m_MyManager.CreateHitEffect2(m_UnitData.Data.BulletCd, m_ChargeState, m_UnitData.Type, target, spec.transform.position);

            ResetSpectram(spec.gameObject, spec);

            // ここでダウン条件の処理
            ReportHitDangan(target);

            ComboCheck();
        }
    }

    /// <summary>
	/// 追尾機械弓矢用2
	/// </summary>
    public void ActionHoming2(UnitBase target, UnitSpectrum spec, float param){
        // 行動のアクション、ダメージ計算
        UnitActionController.Instance.Action1(this, target, spec, param);
        
        // Used when reflected projectiles hit friendly units, with the strength stored by
        // HitShield as param.
        KnockBack(target);

        spec.FlagHit = true;
        
        // 各行動のエフェクト生成
        m_MyManager.CreateHitEffect(m_UnitData.Data.BulletCd, m_ChargeState, m_UnitData.Type, target, spec.transform.position);
        m_MyManager.CreateHitEffect2(m_UnitData.Data.BulletCd, m_ChargeState, m_UnitData.Type, target, spec.transform.position);

        ResetSpectram(spec.gameObject, spec);

        // ここでダウン条件の処理
        ReportHitDangan(target);

        ComboCheck();
    }

    /// <summary>
	/// のびる矢用
	/// </summary>
    public void ActionTrident(UnitBase target, UnitSpectrum spec, float param){
        // 行動のアクション、ダメージ計算
        UnitActionController.Instance.Action1(this, target, spec, param);
        
        KnockBack(target);

        spec.FlagHit = true;
        
        // 各行動のエフェクト生成
        m_MyManager.CreateHitEffect(m_UnitData.Data.BulletCd, m_ChargeState, m_UnitData.Type, target, spec.transform.position);
        m_MyManager.CreateHitEffect2(m_UnitData.Data.BulletCd, m_ChargeState, m_UnitData.Type, target, spec.transform.position);

        // After the reset, GetComboFlag(false) is true only if this hit leaves every projectile
        // idle and at least one of them hit. The enemy's hit counter therefore rises once per
        // volley rather than once per projectile.
        ResetSpectram(spec.gameObject, spec);

        // ここでダウン条件の処理
        if(GetComboFlag(false)){
            ReportHitDangan(target);
        }

        ComboCheck();
    }

    /// <summary>
	/// 筒弓矢用
	/// </summary>
    public void ActionShotgun(UnitBase target, UnitSpectrum spec, float param){
        // 行動のアクション、ダメージ計算
        UnitActionController.Instance.Action1(this, target, spec, param);
        
        KnockBack(target);

        spec.FlagHit = true;
        
        // 各行動のエフェクト生成
        m_MyManager.CreateHitEffect(m_UnitData.Data.BulletCd, m_ChargeState, m_UnitData.Type, target, spec.transform.position);
        m_MyManager.CreateHitEffect2(m_UnitData.Data.BulletCd, m_ChargeState, m_UnitData.Type, target, spec.transform.position);

        // Same once-per-volley hit report as the code 5 action, here across five projectiles.
        ResetSpectram(spec.gameObject, spec);

        // ここでダウン条件の処理
        if(GetComboFlag(false)){
            ReportHitDangan(target);
        }

        ComboCheck();
    }

    /// <summary>
	/// パパランドスモール用
	/// </summary>
    public void ActionBurstS(UnitBase target, UnitSpectrum spec, float param){
        // 行動のアクション、ダメージ計算
        UnitActionController.Instance.Action1(this, target, spec, param);
        
        // 各行動のエフェクト生成
        m_MyManager.CreateHitEffect(m_UnitData.Data.BulletCd, m_ChargeState, m_UnitData.Type, target, spec.transform.position);
        m_MyManager.CreateHitEffect2(m_UnitData.Data.BulletCd, m_ChargeState, m_UnitData.Type, target, spec.transform.position);

        // Splash damage: every other enemy inside target area 421 around the projectile also takes
        // the action and a hit effect. The primary target is skipped by comparing both standing
        // and number.
        List<UnitBase> targets = UnitManager.Instance.GetAllEnemyClass(true, true);

        foreach(UnitBase tar in targets){
            if(tar.MyStanding != target.MyStanding || tar.MyNumber != target.MyNumber){
                // マップに存在していない特定の移動タイプの敵なら何もしない
                DataEnemy dataEnemy = tar.UnitData as DataEnemy;
                if(dataEnemy != null && tar.MyStanding == UnitData.eKindStanding.Enemy && tar.ChildObj.activeSelf != true && (dataEnemy.MoveType == 15 || dataEnemy.MoveType == 16)){
                    continue;
                }

                if(QuestHitAreaFactory.CheckTargetArea(421, spec, tar)){
                    UnitActionController.Instance.Action1(this, tar, spec, param);

                    // 当たったターゲットに対して火の矢のエフェクトを生成する
                    m_MyManager.CreateHitEffect(m_UnitData.Data.BulletCd, m_ChargeState, m_UnitData.Type, tar, spec.transform.position);
                }
                        
            }
        }

        // Knockback and the hit report apply only to the primary target.
        KnockBack(target);

        spec.FlagHit = true;
        ResetSpectram(spec.gameObject, spec);

        ComboCheck();

        // ここでダウン条件の処理
        ReportHitDangan(target);
    }

    /// <summary>
	/// パパランド用ラージ・かばう下向き機械弓矢用
	/// </summary>
    public void ActionBurstL(UnitBase target, UnitSpectrum spec, float param){
        // 行動のアクション、ダメージ計算
        UnitActionController.Instance.Action1(this, target, spec, param);
        
        // 各行動のエフェクト生成
        m_MyManager.CreateHitEffect(m_UnitData.Data.BulletCd, m_ChargeState, m_UnitData.Type, target, spec.transform.position);
        m_MyManager.CreateHitEffect2(m_UnitData.Data.BulletCd, m_ChargeState, m_UnitData.Type, target, spec.transform.position);

        // Same splash as ActionBurstS, checked against target area 441.
        List<UnitBase> targets = UnitManager.Instance.GetAllEnemyClass(true, true);
        foreach(UnitBase tar in targets){
            if(tar.MyStanding != target.MyStanding || tar.MyNumber != target.MyNumber){
                // マップに存在していない特定の移動タイプの敵なら何もしない
                DataEnemy dataEnemy = tar.UnitData as DataEnemy;
                if(dataEnemy != null && tar.MyStanding == UnitData.eKindStanding.Enemy && tar.ChildObj.activeSelf != true && (dataEnemy.MoveType == 15 || dataEnemy.MoveType == 16)){
                    continue;
                }
                if(QuestHitAreaFactory.CheckTargetArea(441, spec, tar)){
                    UnitActionController.Instance.Action1(this, tar, spec, param);
                    // 当たったターゲットに対して火の矢のエフェクトを生成する
                    m_MyManager.CreateHitEffect(m_UnitData.Data.BulletCd, m_ChargeState, m_UnitData.Type, tar, spec.transform.position);
                }
                        
            }
        }

        KnockBack(target);

        spec.FlagHit = true;
        ResetSpectram(spec.gameObject, spec);

        ComboCheck();

        // ここでダウン条件の処理
        ReportHitDangan(target);
    }

    /// <summary>
	/// 素早く薙ぎ払う矢用
	/// </summary>
    public void ActionRapidFire(UnitBase target, UnitSpectrum spec, float param){
        // A hit by any of the three projectiles releases the second one at once, instead of
        // waiting for the 2-unit gap.
        m_Spectrums[1].FlagStart = true;

        // 行動のアクション、ダメージ計算
        UnitActionController.Instance.Action1(this, target, spec, param);
        
        KnockBack(target);

        spec.FlagHit = true;
        
        // 各行動のエフェクト生成
        m_MyManager.CreateHitEffect(m_UnitData.Data.BulletCd, m_ChargeState, m_UnitData.Type, target, spec.transform.position);
        m_MyManager.CreateHitEffect2(m_UnitData.Data.BulletCd, m_ChargeState, m_UnitData.Type, target, spec.transform.position);

        ResetSpectram(spec.gameObject, spec);
        
        // The hit is reported once per volley, as in ActionTrident.
        if(GetComboFlag(false)){
            ReportHitDangan(target);
        }

        ComboCheck();

    }

    /// <summary>
	/// かばう機械弓矢用
	/// </summary>
    public void ActionRecovery(UnitBase target, GameObject me){
        // Only a projectile heals, and it is not reset, so it keeps flying and can touch further
        // friendly units.
        if(me.name == "spectrum"){
            OokamiSoundManager.PlaySeOneShot(eSeId.Quest_Heal);
            // 行動のアクション、ダメージ計算
            UnitActionController.Instance.Action2(this, target);
            
            UnitSpectrum spec = me.GetComponent<UnitSpectrum>();
            spec.ParentDangan = this;

            spec.FlagHit = true;
            
            // 各行動のエフェクト生成
            m_MyManager.CreateHitEffect(m_UnitData.Data.BulletCd, m_ChargeState, m_UnitData.Type, target, spec.transform.position);
            m_MyManager.CreateHitEffect2(m_UnitData.Data.BulletCd, m_ChargeState, m_UnitData.Type, target, spec.transform.position);
        }
    }

    public void DisableSpectrums(){
        // Hides every projectile and removes any running tween, without changing its task or
        // position.
        foreach(UnitSpectrum spec in m_Spectrums){
            spec.gameObject.SetActive(false);
            if(spec.gameObject.GetComponent<iTween>() != null){
                UnityEngine.Object.Destroy(spec.gameObject.GetComponent<iTween>());
            }
        }
    }

    // ステータスUIの描画を行う。
    public void DrawStatus(bool active, bool upFlag){
        // Resets the icon scale first. For units above 0 it picks sprite 02 when upFlag is set and
        // 03 otherwise, but only while showing; hiding keeps the last sprite. Unit 0 only toggles
        // visibility.
        m_StatusIcon.transform.localScale = Vector3.one;

        if(m_MyNumber>0){
            if(active){
                if(upFlag){
                    m_StatusIcon.spriteName = "questbattle_other_battlestatus02";
                }else{
                    m_StatusIcon.spriteName = "questbattle_other_battlestatus03";
                }
            }
            m_StatusIcon.gameObject.SetActive(active);
        }else{
            m_StatusIcon.gameObject.SetActive(active);
        }

    }
    #endregion

    // SET,GET
    //ゲージの最大値
	public float ChargeMaxPoint {
        get { return m_ChargeMaxPoint; }
		set { 
            // The setter floors the maximum at 0.01, so 0 becomes 0.01. The initialisers assign
            // m_ChargeMaxPoint directly and bypass this floor.
            if (value >= 0.01f) {
				m_ChargeMaxPoint = value;
			} else {
				m_ChargeMaxPoint = 0.01f;
			}
		}
    }
    //ゲージ現在値
	public float ChargeNowPoint {
        get { return m_ChargeNowPoint; }
		// No clamping is applied. A value above the maximum reads as the Max band.
		set { m_ChargeNowPoint = value; }
    }
    // 移動フラグ
    public bool NextMoveFlag { get { return m_NextMoveFlag; } }
    // タスクがdamageになる前の1フレームの今のタスクの情報を得る
    public e_KindTask ChildTaskBefore {
		get { return this.m_ChildTaskBefore; }
		// Settable from outside. CheckTask compares this value with ChildTask to decide whether to
		// re-apply the stance animation.
		set { this.m_ChildTaskBefore = value; }
	}

    // 子供のタスクを取得セット
    public e_KindTask ChildTask {
		get { return this.m_ChildTask; }
		// The public setter changes the child task without copying the old value into
		// m_ChildTaskBefore.
		set { this.m_ChildTask = value; }
    }

    // ホーミングの標的を返す
    public UnitBase HomingTarget {
        // Read by WriteSaveData to record the chase target's standing and number.
        get { return m_HomingTarget; }
    }

    // 管理クラスを取得
    public DanganManager MyManager{
        // Write-only, and it must be set before an initialiser runs.
        set{ m_MyManager = value; }
    }

    // スクロールスピードプロパティ
    public float ScrollSpeed{
        get{ return m_ScrollSpeed; }
        // MovePos reads this on every frame, so a change takes effect immediately.
        set{ m_ScrollSpeed = value; }
    }

    // 基本スクロールスピード
    public float ScrollSpeedBase{
        // Read-only copy of the starting sideways speed.
        get{ return m_ScrollSpeedBase; }
    }

#region セーブ＆ロード
    
#region Write
    /// <summary>
	/// 書き出し処理
	/// </summary>
	public void WriteSaveData(ref IFileWriter writer){

        // The object is switched on for the write and returned to its previous active state at the
        // end.
        bool activeGo = this.gameObject.activeSelf;
        this.gameObject.SetActive(true);

        // Values are written one per line in a fixed order that LoadSaveData reads back: 28 lines,
        // or 30 when a homing target is recorded. Adding or moving a value means changing both
        // methods together.
        writer.Write((int)MyStanding + Environment.NewLine);
        writer.Write(MyNumber + Environment.NewLine);
        writer.Write(UnitData.Data.UnitId + Environment.NewLine);
        writer.Write(UnitData.Data.ModelName + Environment.NewLine);
        writer.Write(UnitData.Data.WeaponCd + Environment.NewLine);
        writer.Write(UnitData.Type + Environment.NewLine);
        writer.Write(UnitData.Data.SexCd + Environment.NewLine);
        writer.Write(UnitData.Data.BreedType + Environment.NewLine);
        writer.Write(UnitData.Data.Range + Environment.NewLine);
        writer.Write(UnitData.Data.DanganLong + Environment.NewLine);
        writer.Write(UnitData.Data.DanganCharge + Environment.NewLine);
        writer.Write(ChargeNowPoint + Environment.NewLine);
        writer.Write((int)Task + Environment.NewLine);
        // World position, which InitSaveDangan restores through transform.position.
        writer.Write(this.transform.position.x + Environment.NewLine);
        writer.Write(this.transform.position.y + Environment.NewLine);
        writer.Write(this.transform.position.z + Environment.NewLine);
        writer.Write(UnitData.Data.Hp + Environment.NewLine);
        writer.Write(HpRest + Environment.NewLine);

        // A missing core is written as 0.
        if(UnitData.Data.Core1 != null){
            writer.Write(UnitData.Data.Core1.UserCoreId + Environment.NewLine);
        }else{
            writer.Write(0 + Environment.NewLine);
        }

        if(UnitData.Data.Core2 != null){
            writer.Write(UnitData.Data.Core2.UserCoreId + Environment.NewLine);
        }else{
            writer.Write(0 + Environment.NewLine);
        }

        writer.Write(UnitData.Data.Atk + Environment.NewLine);
        writer.Write(UnitData.Data.Cure + Environment.NewLine);
        writer.Write(UnitData.AnimationNo + Environment.NewLine);
        writer.Write(UnitData.Data.BulletCd + Environment.NewLine);
        writer.Write(UnitData.Data.DanganSpeed + Environment.NewLine);
        // Booleans are written in their default text form, which bool.Parse accepts on load.
        writer.Write(NextMoveFlag + Environment.NewLine);

        // HomingTargetがあるならば、
        // 追跡相手のスタンディングとナンバーを保存しておく。
        if(HomingTarget != null){
            // A flag line is always written. The target's standing and number follow only when the
            // flag is true.
            bool haveUnit = true;
            writer.Write(haveUnit + Environment.NewLine);
            writer.Write((int)HomingTarget.MyStanding + Environment.NewLine);
            writer.Write(HomingTarget.MyNumber + Environment.NewLine);
        }else{
            bool haveUnit = false;
            writer.Write(haveUnit + Environment.NewLine);
        }
        writer.Write(UnitData.AbilityRandomNum + Environment.NewLine);

        this.gameObject.SetActive(activeGo);
    }
#endregion

#region read
    /// <summary>
    /// Parses one unit record starting at nIdx, leaves nIdx just past it, and splits the values
    /// between the init and save structures. The order must match WriteSaveData exactly, and a
    /// value that fails to parse throws from int.Parse, float.Parse or bool.Parse.
    /// </summary>
    public static void LoadSaveData(string[] strArray, ref int nIdx, ref QuestSave.UnitInitParam danganInit, ref QuestSave.UnitSaveParam danganSave){
        danganInit.standing = (UnitData.eKindStanding)int.Parse(strArray[nIdx++]);
        danganSave.myNumber = int.Parse(strArray[nIdx++]);
        danganInit.unitId = int.Parse(strArray[nIdx++]);
        danganInit.modelId = strArray[nIdx++];
        danganInit.weaponId = int.Parse(strArray[nIdx++]);
        danganInit.type = int.Parse(strArray[nIdx++]);
        danganInit.sexCd = int.Parse(strArray[nIdx++]);
        danganInit.breedCd = int.Parse(strArray[nIdx++]);
        danganInit.rangeCd = int.Parse(strArray[nIdx++]);
        danganInit.danganLong = int.Parse(strArray[nIdx++]);
        // The saved charge maximum goes into skillMax, and the current charge goes into skillRest,
        // which is the value InitSaveDangan restores.
        danganInit.skillMax = float.Parse(strArray[nIdx++]);
        danganSave.skillRest = float.Parse(strArray[nIdx++]);
        danganSave.task = (e_KindTask)int.Parse(strArray[nIdx++]);
        
        float tempPosX;
        float tempPosY;
        float tempPosZ;
        tempPosX = float.Parse(strArray[nIdx++]);
        tempPosY = float.Parse(strArray[nIdx++]);
        tempPosZ = float.Parse(strArray[nIdx++]);
        danganSave.pos = new Vector3(tempPosX, tempPosY, tempPosZ);

        danganInit.hpMax = int.Parse(strArray[nIdx++]);
        danganSave.hpRest = int.Parse(strArray[nIdx++]);

        danganInit.core1 = int.Parse(strArray[nIdx++]);
        danganInit.core2 = int.Parse(strArray[nIdx++]);

        danganInit.atk = int.Parse(strArray[nIdx++]);
        danganInit.cure = int.Parse(strArray[nIdx++]);
        danganInit.animationNo = strArray[nIdx++];
        danganInit.bulletCd = int.Parse(strArray[nIdx++]);
        danganInit.speed = float.Parse(strArray[nIdx++]);
        danganSave.flagNextMove = bool.Parse(strArray[nIdx++]);

        // The homing fields are read only when the flag is true, matching the optional lines
        // WriteSaveData writes.
        bool haveUnit = bool.Parse(strArray[nIdx++]);
        if(haveUnit){
            danganInit.homingStanding = (UnitData.eKindStanding)int.Parse(strArray[nIdx++]);
            danganInit.homingNum = int.Parse(strArray[nIdx++]);
        }
        danganInit.abilityRandomNum = int.Parse(strArray[nIdx++]);
    }
#endregion

#endregion

}
