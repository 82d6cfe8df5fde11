using UnityEngine;

/// <summary>
/// デバッグ用2Dプリミティブの基底（座標は画面のピクセル、左下が原点）
/// </summary>
public abstract class DbgPrimitive
{
	/// <summary>色</summary>
	public Color m_Color;

	/// <summary>描画（マテリアルのパスは設定済み）</summary>
	public abstract void Draw( Material mat );
}
