// Stand-in for NGUI's UISpriteAnimation: shows, one after another at mFPS frames a second, the sprites of the
// sprite's atlas whose names start with mPrefix (in name order).
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	[SerializeField] protected int mFPS = 30;
	[SerializeField] protected string mPrefix = "";
	[SerializeField] protected bool mLoop = true;
	[SerializeField] protected bool mSnap = true;

	[System.NonSerialized] protected UISprite mSprite;
	[System.NonSerialized] protected float mDelta = 0f;
	[System.NonSerialized] protected int mIndex = 0;
	[System.NonSerialized] protected bool mActive = true;
	[System.NonSerialized] protected List<string> mSpriteNames = new List<string>();

	protected virtual void Start() { RebuildSpriteList(); }

	protected virtual void Update()
	{
		if( !mActive || mSpriteNames.Count <= 1 || mFPS <= 0 ) return;
		mDelta += RealTime.deltaTime;
		float rate = 1f / mFPS;
		if( rate > mDelta ) return;
		mDelta = rate > 0f ? mDelta - rate : 0f;
		if( ++mIndex >= mSpriteNames.Count ) {
			mIndex = 0;
			mActive = mLoop;
		}
		if( mActive ) {
			mSprite.spriteName = mSpriteNames[mIndex];
			if( mSnap ) mSprite.MakePixelPerfect();
		}
	}

	/// <summary>Collects the names of the atlas's sprites that start with the prefix.</summary>
	public void RebuildSpriteList()
	{
		if( mSprite == null ) mSprite = GetComponent<UISprite>();
		mSpriteNames.Clear();
		if( mSprite == null || mSprite.atlas == null ) return;
		foreach( string name in mSprite.atlas.GetListOfSprites() ) {
			if( string.IsNullOrEmpty( mPrefix ) || name.StartsWith( mPrefix ) ) mSpriteNames.Add( name );
		}
		mSpriteNames.Sort( string.CompareOrdinal );
	}
}
