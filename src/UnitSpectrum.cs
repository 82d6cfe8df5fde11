/*
 * Holds per-shot state for a projectile unit: the firing UnitDangan, trail effects for three
 * charge levels, and the hit and launch flags.
 */
using UnityEngine;

/// <summary>
/// 弾ユニットが撃つ弾（スペクトラム）一発分：撃ったユニット、飛行中の状態、軌跡エフェクト
/// </summary>
public class UnitSpectrum : UnitBase
{
	/// <summary>撃ったユニット</summary>
	public UnitDangan ParentDangan { get; set; }
	/// <summary>軌跡エフェクト（通常・ハーフチャージ・マックスチャージ）</summary>
	public GameObject WalkEffect;
	public GameObject WalkEffectHalf;
	public GameObject WalkEffectMax;
	/// <summary>何かに当たった</summary>
	public bool FlagHit;
	/// <summary>発射済み（飛行中）</summary>
	public bool isStart;

	/// <summary>
	/// Alias of isStart. Both names read and write the same field.
	/// </summary>
	public bool FlagStart
	{
		get { return isStart; }
		set { isStart = value; }
	}
}
