/*
 * Static helpers for quest code. They cover frame-time counters scaled by QuestMain's speed
 * setting; recursive walks over Transform children for particle durations, particle and animation
 * completion, and layer changes; 2D facing rotations about the Z axis; and an in-place list
 * shuffle. The recursive walks cover only descendants, never the Transform passed in.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// クエスト中によく使う式のユーティル
/// スタティック使用限定
/// </summary>
public static class QuestUtil {
	/// <summary>
	/// 進んだフレーム分カウントを足す
	/// </summary>
	public static float CountFrame(float cnt){
		// Adds this frame's deltaTime times the current speed multiplier; if the sum would reach
		// float.MaxValue, the count is returned unchanged instead.
		return cnt + TimeManager.deltaTime * QuestMain.Instance.GetSpeedParam( QuestMain.Instance.SpeedMode ) >= float.MaxValue ? cnt : cnt + TimeManager.deltaTime * QuestMain.Instance.GetSpeedParam( QuestMain.Instance.SpeedMode );
	}

	/// <summary>
	/// 進んだフレーム分カウントを引く
	/// </summary>
	public static float MinusCountFrame(float cnt){
		// Mirror of CountFrame, with a floor at float.MinValue, the most negative float.
		return cnt - TimeManager.deltaTime * QuestMain.Instance.GetSpeedParam( QuestMain.Instance.SpeedMode ) <= float.MinValue ? cnt : cnt - TimeManager.deltaTime * QuestMain.Instance.GetSpeedParam( QuestMain.Instance.SpeedMode );
	}

	/// <summary>
	/// オブジェのparticleのタームが一番長いのを帰す
	/// </summary>
	public static float CntParticleTime( Transform tr, float cnt ){
		// Keeps the largest duration seen, starting from cnt; recursion continues only beneath
		// children that have a ParticleSystem, so systems under a plain child are not reached.
		float ftCnt = cnt;
		foreach( Transform t in tr ){
			ParticleSystem data = t.GetComponent<ParticleSystem>();
			if(data != null){
				if(ftCnt < data.duration){ ftCnt = data.duration; }
				ftCnt = CntParticleTime(t, ftCnt);
			}
		}
		return ftCnt;
	}

	/// <summary>
	/// パーティクルの生死判定
	/// </summary>
	public static bool CheckAliveParticle( Transform tr, bool flag ){
		foreach( Transform t in tr ){
			ParticleSystem data = t.GetComponent<ParticleSystem>();
			if(data != null){
				// Returns false at the first live system; true means none were found alive,
				// including when there are no systems at all.
				if(data.IsAlive()){ return false; }
				if(!CheckAliveParticle(t, flag)){ return false; }
			}
		}
		return true;
	}

	/// <summary>
	/// アニメ再生判定
	/// </summary>
	public static bool CheckEndAnim( Transform tr, bool flag ){
		foreach( Transform t in tr ){
			Animation data = t.GetComponent<Animation>();
			if(data != null){
				if(data.isPlaying){ return false; }
				if(!CheckEndAnim(t, flag)){ return false; }
			}
		}
		return true;
	}

	/// <summary>
	/// レイヤー変更
	/// </summary>
	public static void ChangeLayer( Transform tr, string name ){
		foreach( Transform t in tr ){
			// Only descendants are changed; the Transform passed in keeps its own layer.
			t.gameObject.layer = LayerMask.NameToLayer(name);
			ChangeLayer(t, name);
		}
	}

	/// <summary>
	/// 対象に角度を合わせる
	/// </summary>
	public static void LookAtTarget( Transform me, UnitData.eKindStanding kind, Vector3 target, Vector2 forward ){
		float ftBase = GetForwardDiffPoint(forward, kind);
		Vector3 vdPos = target - me.position;
		// Angle in degrees of the direction to the target, e.g. a target straight above gives 90;
		// subtracting the base then makes an upward-facing non-enemy unit end at 0.
		float ftRadY = Mathf.Atan2(vdPos.y, vdPos.x) * Mathf.Rad2Deg;
		me.rotation = Quaternion.AngleAxis(ftRadY - ftBase, Vector3.forward);
	}

	/// <summary>
	/// 敵を狙ってない箱を自分に向ける
	/// </summary>
	public static void ResetLookDir( Transform me, UnitData.eKindStanding kind ){
		float ftBase = GetForwardDiffPoint(Vector2.right, kind);
		Vector3 vdPos = me.position - me.position;
		float ftRadY = Mathf.Atan2(vdPos.y, vdPos.x) * Mathf.Rad2Deg;
		me.rotation = Quaternion.AngleAxis(ftRadY - ftBase, Vector3.forward);
	}

	/// <summary>
	/// 初期時の向けたい方向
	/// </summary>
	public static void ResetLookInit( Transform me, UnitData.eKindStanding kind ){
		if(kind == UnitData.eKindStanding.Enemy || kind == UnitData.eKindStanding.BossEnemy){
			me.localEulerAngles = new Vector3(90, -180, 0);
		}else{
			me.localEulerAngles = new Vector3(270, 0, 0);
		}
	}

	private static float GetForwardDiffPoint(Vector2 forward, UnitData.eKindStanding kind){
		//上向きだったら９０度傾ける
		if(forward.Equals(Vector2.up)){
			// Only a forward exactly equal to Vector2.up shifts the angle, by -90 for enemies and
			// bosses and 90 for others; any other forward gives 0.
			return kind == UnitData.eKindStanding.Enemy || kind == UnitData.eKindStanding.BossEnemy ? -90 : 90;
		}
		
		return 0;
	}

	//リストをシャッフル
	public static List<UnitBase> GetRandomTargets(List<UnitBase> data){
		System.Random rnd = new System.Random();
		// Swaps a random index with index 0 once per element, reordering and returning the same
		// list it was given; an empty list comes back untouched.
		for(int i=0;i<data.Count;i++){
			int num = rnd.Next(data.Count);
			UnitBase temp = data[num]; 
			data[num] = data[0];
			data[0] = temp;
		}
		return data;
	}
}
