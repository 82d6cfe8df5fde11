/*
 * Static helpers for 2D math: converting degrees to radians, measuring the distance between two
 * points and finding the direction from one point to another.
 */
using UnityEngine;

/// <summary>
/// 計算系ユーティリティクラス
/// </summary>
public static class UtilMath
{
	public const float PI = Mathf.PI;

	/// <summary>度をラジアンに</summary>
	public static float DegToRad(float deg)
	{
		return deg * Mathf.Deg2Rad;
	}

	/// <summary>2点間の距離</summary>
	public static float GetDistance2D(Vector2 from, Vector2 to)
	{
		return (to - from).magnitude;
	}

	/// <summary>fromからtoへの向き（度、右が0で反時計回り、-180〜180）</summary>
	public static float GetAngleToDeg(Vector2 from, Vector2 to)
	{
		// Atan2 takes y before x. From (0,0), the point (0,1) gives 90 and (-1,0) gives 180.
		return Mathf.Atan2(to.y - from.y, to.x - from.x) * Mathf.Rad2Deg;
	}
}
