// Stand-in for NGUI's UITexture: a widget that shows a whole texture; MakePixelPerfect takes the texture's size.
using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;

	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if( mTexture != null && mTexture.width > 0 && mTexture.height > 0 ) SetDimensions( mTexture.width, mTexture.height );
	}
}
