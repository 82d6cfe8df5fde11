// Stand-in for NGUI's UILabel: a text widget. It keeps its text, color, font values and effect; when its overflow
// lets it resize, its size follows the printed size of the text (NGUIText.CalculatePrintedSize).
using UnityEngine;

/// <summary>
/// Holds a label's text and style values; under the two resize overflows, changing the text, font
/// size, spacing, line count or overflow resizes the widget to the measured text.
/// </summary>
public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }

	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] Font mTrueTypeFont;
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
	[SerializeField] NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
	[SerializeField] Effect mEffectStyle = Effect.None;
	[SerializeField] Color mEffectColor = Color.black;
	[SerializeField] Vector2 mEffectDistance = Vector2.one;
	[SerializeField] bool mApplyGradient = false;
	[SerializeField] Color mGradientTop = Color.white;
	[SerializeField] Color mGradientBottom = new Color( 0.7f, 0.7f, 0.7f );
	[SerializeField] int mSpacingX = 0;
	[SerializeField] int mSpacingY = 0;
	[SerializeField] int mMaxLineCount = 0;

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			ProcessText();
		}
	}

	public int fontSize { get { return mFontSize; } set { mFontSize = Mathf.Clamp( value, 0, 256 ); ProcessText(); } }

	/// <summary>The size the font was made for.</summary>
	public int defaultFontSize { get { return mFontSize; } }

	public Font trueTypeFont { get { return mTrueTypeFont; } set { mTrueTypeFont = value; } }

	public Overflow overflowMethod { get { return mOverflow; } set { mOverflow = value; ProcessText(); } }

	public NGUIText.Alignment alignment { get { return mAlignment; } set { mAlignment = value; } }

	public Effect effectStyle { get { return mEffectStyle; } set { mEffectStyle = value; } }

	public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }

	/// <summary>Offset of the shadow or outline.</summary>
	public Vector2 effectDistance { get { return mEffectDistance; } set { mEffectDistance = value; } }

	public bool applyGradient { get { return mApplyGradient; } set { mApplyGradient = value; } }

	public Color gradientTop { get { return mGradientTop; } set { mGradientTop = value; } }

	public Color gradientBottom { get { return mGradientBottom; } set { mGradientBottom = value; } }

	public int spacingX { get { return mSpacingX; } set { mSpacingX = value; ProcessText(); } }

	public int spacingY { get { return mSpacingY; } set { mSpacingY = value; ProcessText(); } }

	/// <summary>Maximum number of lines (0 = no limit).</summary>
	public int maxLineCount { get { return mMaxLineCount; } set { mMaxLineCount = Mathf.Max( 0, value ); ProcessText(); } }

	/// <summary>Size of the text as printed.</summary>
	public Vector2 printedSize
	{
		get
		{
			int maxWidth = mOverflow == Overflow.ResizeFreely ? 0 : mWidth;
			return NGUIText.CalculatePrintedSize( mText, mFontSize, mSpacingX, mSpacingY, maxWidth );
		}
	}

	// サイズ可変のラベルは文字に合わせて大きさを変える
	void ProcessText()
	{
		// ShrinkContent and ClampContent leave size and text untouched here, and maxLineCount is
		// never applied, unlike NGUI, which shrinks the print size or cuts the text to fit.
		if( mOverflow == Overflow.ResizeFreely ) {
			Vector2 size = printedSize;
			SetDimensions( Mathf.RoundToInt( size.x ), Mathf.RoundToInt( size.y ) );
		} else if( mOverflow == Overflow.ResizeHeight ) {
			SetDimensions( mWidth, Mathf.RoundToInt( printedSize.y ) );
		}
	}

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if( mOverflow == Overflow.ResizeFreely || mOverflow == Overflow.ResizeHeight ) ProcessText();
	}
}
