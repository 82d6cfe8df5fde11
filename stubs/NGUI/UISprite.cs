// Stand-in for NGUI's UISprite: a widget that shows one sprite of an atlas. It keeps its atlas and sprite name,
// its fill amount, and sizes itself to the sprite's data on MakePixelPerfect.
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;
	[SerializeField] float mFillAmount = 1f;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01( value ); } }

	/// <summary>The atlas's data for the current sprite name, or null if the atlas lacks it.</summary>
	public UISpriteData GetAtlasSprite()
	{
		return mAtlas != null ? mAtlas.GetSprite( mSpriteName ) : null;
	}

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		UISpriteData sp = GetAtlasSprite();
		if( sp != null && sp.width > 0 && sp.height > 0 ) SetDimensions( sp.width, sp.height );
	}
}
