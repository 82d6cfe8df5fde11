/*
 * Draws a circle outline as 32 line segments and supplies the rim-point helper that DbgCircle2D
 * also uses.
 */
using UnityEngine;

/// <summary>
/// デバッグ用の円（枠線）
/// </summary>
public class DbgLineCircle2D : DbgPrimitive
{
	/// <summary>円周の分割数</summary>
	public const int DIVISION = 32;

	public Vector3 m_Pos;
	public float m_fR;

	/// <summary>円周上のi番目の点</summary>
	public static Vector3 GetCirclePos( Vector3 center, float r, int i )
	{
		float rad = Mathf.PI * 2.0f * i / DIVISION;
		return new Vector3( center.x + Mathf.Cos( rad ) * r, center.y + Mathf.Sin( rad ) * r, center.z );
	}

	public override void Draw( Material mat )
	{
		GL.Begin( GL.LINES );
		GL.Color( m_Color );
		for( int i = 0; i < DIVISION; ++i )
		{
			GL.Vertex( GetCirclePos( m_Pos, m_fR, i ) );
			// For i = 31 the next point is i + 1 = 32, angle 2π, which lands back on the first
			// point and closes the ring.
			GL.Vertex( GetCirclePos( m_Pos, m_fR, i + 1 ) );
		}
		GL.End();
	}
}
