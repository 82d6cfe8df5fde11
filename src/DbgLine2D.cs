/*
 * Draws one line segment from m_Pos1 to m_Pos2 in m_Color with immediate-mode GL.
 */
using UnityEngine;

/// <summary>
/// デバッグ用の線
/// </summary>
public class DbgLine2D : DbgPrimitive
{
	public Vector3 m_Pos1;
	public Vector3 m_Pos2;

	public override void Draw( Material mat )
	{
		GL.Begin( GL.LINES );
		GL.Color( m_Color );
		GL.Vertex( m_Pos1 );
		GL.Vertex( m_Pos2 );
		GL.End();
	}
}
