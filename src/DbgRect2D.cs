/*
 * Fills a quadrilateral with one GL quad. GL.QUADS joins the four points in the given order, so
 * they must go around the shape.
 */
using UnityEngine;

/// <summary>
/// デバッグ用の矩形（塗りつぶし）
/// </summary>
public class DbgRect2D : DbgPrimitive
{
	public Vector3 m_Pos1;
	public Vector3 m_Pos2;
	public Vector3 m_Pos3;
	public Vector3 m_Pos4;

	public override void Draw( Material mat )
	{
		GL.Begin( GL.QUADS );
		GL.Color( m_Color );
		GL.Vertex( m_Pos1 );
		GL.Vertex( m_Pos2 );
		GL.Vertex( m_Pos3 );
		GL.Vertex( m_Pos4 );
		GL.End();
	}
}
