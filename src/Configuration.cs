using UnityEngine;

/// <summary>
/// 画面の基準サイズと、端末の解像度との変換
/// </summary>
public static class Configuration
{
	/// <summary>基準の画面幅（ゲーム座標）</summary>
	public const float WIDTH = 640.0f;
	/// <summary>基準の画面高さ（ゲーム座標）</summary>
	public const float HEIGHT = 960.0f;

	/// <summary>
	/// 端末のピクセル数をゲーム座標の長さに変換する（横幅を基準サイズに合わせる）
	/// </summary>
	public static int DisplayToGame(float value)
	{
		return (int)(value * WIDTH / Screen.width);
	}

	/// <summary>
	/// ゲーム座標の長さを端末のピクセル数に変換する
	/// </summary>
	public static float GameToDisplay(float value)
	{
		return value * Screen.width / WIDTH;
	}
}
