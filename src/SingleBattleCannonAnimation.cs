/*
 * Flies a cannon shot from its current position to the map chip named in the damage message, then
 * reports the damage. Init must run before Play: it stores the damage, the start and target
 * positions, and their distance. OnPlay runs a 1 second linear iTween value from 0 to 1, which
 * OnAnimUpdate turns into positions. When the tween ends, a coroutine waits another second, sends
 * the Damage message, stops the effect, and returns it to its pool if one is attached.
 */
using System;
using UnityEngine;

using System.Collections;

/// <summary>
/// 1vs1大砲演出.
/// </summary>
public class SingleBattleCannonAnimation : EffectController
{
    /// <summary>
    /// 初期化デスク.
    /// </summary>
    public struct InitData
    {
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="damage">ダメージ情報.</param>
		public InitData(GuildBattleManager.stMessageDamage damage)
		{
			this.damage = damage;
		}

		/// <summary>
		/// ダメージ情報.
		/// </summary>
		public GuildBattleManager.stMessageDamage damage { get; private set; }
    }


    private const float MOVE_TIME = 1.0f;				// 目標到達時間.
    private const float DELAY_DESTROY_TIME = 1.0f;		// 遅延時間.

	private float				m_fR ;
	private float				m_fDistance;
	private Vector3				m_vStartWorldPos;       // 攻撃開始位置.
	private Vector3				m_vTargetWorldPos;      // 攻撃対象位置.
	private GuildBattleManager.stMessageDamage m_Damage;   // ダメージ情報.
	
    //===================================================================
    /// <summary>
    /// 初期化処理.
    /// </summary>
    //===================================================================
    public override void Init(object param)
    {
        // param must be a boxed InitData; anything else throws InvalidCastException when unboxed.
        InitData initData = (InitData)param;

        m_Damage = initData.damage;
		m_vStartWorldPos = this.transform.GetWorldPos();

		// ターゲットのワールド座標を取得.
		m_vTargetWorldPos = GetTargetPos();

		m_fDistance = Vector3.Distance (m_vStartWorldPos, m_vTargetWorldPos);
    }

    //===================================================================
    /// <summary>
    /// 開始処理.
    /// </summary>
    //===================================================================
    protected override void OnPlay()
    {
		OokamiSoundManager.PlaySeOneShot(eSeId.GuildBattle_fl_jing_005_fort_normal_attack, 0.0f, 0.0f);

		this.transform.SetWorldPos (m_vStartWorldPos);

		Hashtable hash = new Hashtable();
		hash["from"] = 0.0f;
		hash["to"] = 1.0f;
		hash["time"] = MOVE_TIME;
		hash["onupdate"] = "OnAnimUpdate";
		hash["oncomplete"] = "OnComplete";
		hash["easetype"] = iTween.EaseType.linear;
		iTween.ValueTo(this.gameObject, hash);

		m_fR = UnityEngine.Random.Range(20 , 50) / 100.0f;
        m_fR = 0.2f;

        // The battle manager is asked to wait for the flight time, which matches the tween length.
        SingletonMonoBehaviour<GuildBattleManager>.Instance.SingleBattleWaitGame(MOVE_TIME);
    }
    
	private void OnAnimUpdate( float rate )
	{
		float t;
		t = m_fDistance * rate;
		Vector3 v = (m_vTargetWorldPos - m_vStartWorldPos).normalized;

		// The position is the start plus direction times distance times rate on x and y, with an
		// arc added only to y and z fixed at -1. Taking UtilMath.PI as π, the arc is zero at rates
		// 0 and 1 and reaches m_fR, here 0.2, at rate 0.5.
		v.y = v.y * t + Mathf.Sin(rate * UtilMath.PI) * m_fR + m_vStartWorldPos.y;
		v.x = v.x * t + m_vStartWorldPos.x;
        v.z = -1.0f;
		this.transform.SetWorldPos( v );
	}

	private void OnComplete()
    {
        // The coroutine runs on SceneManager rather than on this object, so the delay keeps
        // running even if this object is deactivated.
        SingletonMonoBehaviour<SceneManager>.Instance.StartCoroutine(StopDelay(DELAY_DESTROY_TIME));
	}

	IEnumerator StopDelay( float delay )
    {
        yield return new WaitForSeconds(delay);

        // 通知.
        SingletonMonoBehaviour<GuildBattleManager>.Instance.OnSendMessage(GuildBattleManager.eMessage.Damage, m_Damage);

        Stop (false);

        // 自身にあるコンポーネントを取得.
        EffectPoolComponent efpool = this.gameObject.GetComponent<EffectPoolComponent>();
        if (null != efpool) {
            efpool.EndUse();
        }
	}

	/// <summary>
	/// ターゲット座標を取る.
	/// </summary>
	/// <returns>ターゲットのワールド座標.</returns>
	private Vector3 GetTargetPos()
	{
        GuildBattleMapChip chip = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMapChip(m_Damage.target_thip_no);

		Vector3 v = chip.transform.GetWorldPos ();
		// The flight uses only the x and y of the target. z is zeroed before the distance is
		// measured.
		v.z = 0.0f;

		return v;
	}
}
