/*
 * Draws a filled circle as 32 separate triangles, each from the center to two neighbouring rim
 * points from DbgLineCircle2D, so it matches the outline circle.
 */
using UnityEngine;

/// <summary>
/// デバッグ用の円（塗りつぶし）。中心からの三角形で埋める
/// </summary>
public class DbgCircle2D : DbgPrimitive
{
	public Vector3 m_Pos;
	public float m_fR;

	public override void Draw( Material mat )
	{
		GL.Begin( GL.TRIANGLES );
		GL.Color( m_Color );
		for( int i = 0; i < DbgLineCircle2D.DIVISION; ++i )
		{
			GL.Vertex( m_Pos );
			GL.Vertex( DbgLineCircle2D.GetCirclePos( m_Pos, m_fR, i ) );
			GL.Vertex( DbgLineCircle2D.GetCirclePos( m_Pos, m_fR, i + 1 ) );
		}
		GL.End();
	}
}
