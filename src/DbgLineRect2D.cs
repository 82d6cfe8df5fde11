/*
 * Draws a quadrilateral outline as four line pairs, the last from m_Pos4 back to m_Pos1, so the
 * points must be given in order around the shape.
 */
using UnityEngine;

/// <summary>
/// デバッグ用の矩形（枠線）。4点を順に結ぶ
/// </summary>
public class DbgLineRect2D : DbgPrimitive
{
	public Vector3 m_Pos1;
	public Vector3 m_Pos2;
	public Vector3 m_Pos3;
	public Vector3 m_Pos4;

	public override void Draw( Material mat )
	{
		GL.Begin( GL.LINES );
		GL.Color( m_Color );
		GL.Vertex( m_Pos1 ); GL.Vertex( m_Pos2 );
		GL.Vertex( m_Pos2 ); GL.Vertex( m_Pos3 );
		GL.Vertex( m_Pos3 ); GL.Vertex( m_Pos4 );
		GL.Vertex( m_Pos4 ); GL.Vertex( m_Pos1 );
		GL.End();
	}
}
