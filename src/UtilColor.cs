/*
 * Holds a shared palette of fixed colors as static readonly Color32 fields, grouped as general
 * colors, font colors, outline colors, background colors and a status color. Each value is given
 * as byte channels from 0 to 255, and an alpha of 255 is opaque.
 */
using UnityEngine;

/// <summary>
/// 色系ユーティリティクラス.
/// </summary>
public static class UtilColor
{
	//--------------------------------------------------
	//! @name 色系.
	//@{
	public static readonly Color32	DeepSkyBlue				= new Color32(  0, 191, 255, 255);	//!< 濃い青.
	/// <summary>
	/// Readonly rather than const, because a Color32 struct cannot be a compile-time constant.
	/// </summary>
	public static readonly Color32	Orange					= new Color32(239, 169,   2, 255);	//!< オレンジ.
	public static readonly Color32	Green					= new Color32( 47, 209,  34, 255);	//!< グリーン.
	public static readonly Color32	Red						= new Color32(255,   0,   0, 255);	//!< 赤.
	public static readonly Color32	Black					= new Color32(  0,   0,   0, 255);	//!< 黒.
	public static readonly Color32	White					= new Color32(255, 255, 255, 255);	//!< 白.
	/// <summary>
	/// Same channels as Gray below, but alpha 128 gives roughly half opacity.
	/// </summary>
	public static readonly Color32	AlphaGray				= new Color32(128, 128, 128, 128);	//!< 半透明グレー.
	public static readonly Color32	Gray					= new Color32(128, 128, 128, 255);	//!< グレー.
	public static readonly Color32	Yellow					= new Color32(255, 234,   0, 255);	//!< 黄.

	/// <summary>
	/// Despite the name, (255, 0, 210) is a strong magenta-pink rather than a pale one.
	/// </summary>
	public static readonly Color32	LightPink				= new Color32(255,   0, 210, 255);	//!< 薄いピンク.
	public static readonly Color32	LightYellow				= new Color32(255, 252,   0, 255);	//!< 薄い黄.
	public static readonly Color32	LightBlue				= new Color32(  0, 240, 255, 255);	//!< 薄い青.

	public static readonly Color32	CoconutsBrown			= new Color32( 45,  22,   0, 255);	//!< ココナツ.

	public static readonly Color32	PointUpRed				= new Color32(231,  68,  67, 255);	//!< 赤色赤色.
	//@}

	//--------------------------------------------------
	//! @name 文字色系.
	//@{
	public static readonly Color32	GrayFont				= new Color32(172, 172, 172, 255);	//!< グレー文字.
	/// <summary>
	/// Assigning a Color32 to a Color divides each channel by 255, so 218 becomes about 0.855.
	/// </summary>
	public static readonly Color32	YellowFont				= new Color32(244, 218,   0, 255);	//!< 黄文字.
	public static readonly Color32	GreenFont				= new Color32( 60, 232,  76, 255);	//!< 緑文字.
	public static readonly Color32	OrangeFont				= new Color32(255, 204, 102, 255);	//!< 橙文字.
	public static readonly Color32	BrownFont				= new Color32( 69,  34,   0, 255);	//!< 茶文字.
	public static readonly Color32	GrayFont2				= new Color32(200, 200, 200, 255);	//!< グレー文字.
	/// <summary>
	/// Holds the same values as Gray, so either one gives an identical opaque mid gray.
	/// </summary>
	public static readonly Color32	GrayFont3				= new Color32(128, 128, 128, 255);	//!< グレー文字.
	public static readonly Color32	PurpleFont				= new Color32(255,  84, 253, 255);	//!< 紫文字.
	public static readonly Color32	EnhancedRedFont			= new Color32(232,  60,  60, 255);	//!< 強赤文字.

	public static readonly Color32	PrologueEndFont			= new Color32(102,   0,   0, 255);	//!< プロローグ終了用文字色.
	public static readonly Color32	CyanFont				= new Color32(  0, 255, 234, 255);	//!< シアン文字.
	public static readonly Color32	RedFont					= new Color32(255,  60,  60, 255);	//!< 赤文字.
	public static readonly Color32	SkyBlueFont				= new Color32( 60, 232, 226, 255);	//!< 水色文字.
	//@}

	//--------------------------------------------------
	//! @name 縁取り色系.
	//@{
	public static readonly Color32	BlackOutLine			= new Color32(  0,   0,   0, 128);	//!< 黒縁取り.
	public static readonly Color32	GreenOutLine			= new Color32( 53,  71,   9, 255);	//!< 緑縁取り.
	public static readonly Color32	RedOutLine				= new Color32( 71,   9,  40, 255);	//!< 赤縁取り.
	public static readonly Color32	RedOutLine2				= new Color32(168,  75,  20, 255);	//!< 赤縁取り.
	public static readonly Color32	GrayOutLine				= new Color32( 77,  74,  72, 255);	//!< グレー縁取り.
	public static readonly Color32	BrownOutLine			= new Color32(218, 180, 112, 255);	//!< 茶縁取り.
	/// <summary>
	/// Two similar dark blues are kept apart, and they differ only slightly in the green and blue
	/// channels.
	/// </summary>
	public static readonly Color32	BuleOutLine				= new Color32(  0,  31,  88, 255);	//!< 青縁取り.
	public static readonly Color32	BuleOutLine2			= new Color32(  0,  30,  60, 255);	//!< 青縁取り.
	public static readonly Color32	BuleOutLineItem			= new Color32(  4,  63, 112, 255);	//!< 青縁取り(アイテム用).

	public static readonly Color32	PrologueOutLine			= new Color32(240, 217, 165, 255);	//!< プロローグ用縁取り.
	public static readonly Color32	Shadow					= new Color32(  0,   0,   0, 128);	//!< 影用.
	/// <summary>
	/// White at alpha 128, so it tints toward white at about half strength.
	/// </summary>
	public static readonly Color32	HalfClear				= new Color32(255, 255, 255, 128);	//!< 半透明.
	//@}

	//--------------------------------------------------
	//! @name 汎用背景色系.
	//@{
	public static readonly Color32	SkillBgLeader			= new Color32(118,  65,  46, 255);	//!< 茶赤背景.
	/// <summary>
	/// Background colors are fully opaque, so whatever lies behind them does not show through.
	/// </summary>
	public static readonly Color32	SkillBgAbility			= new Color32(113, 100,  50, 255);	//!< 黄土背景.
	public static readonly Color32	SkillBgNone				= new Color32( 51,  51,  51, 255);	//!< 薄黒背景.
	//@}

	//--------------------------------------------------
	//! @name 状態表示系
	//@{
	public static readonly Color32	CoreStatusParam			= new Color32(255,   150,  150,  255);	//!< コアステータスの数字
	//@}
}
