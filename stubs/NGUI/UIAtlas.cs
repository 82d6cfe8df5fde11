// Stand-in for NGUI's UIAtlas: the list of sprites that one atlas texture holds, looked up by name.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();

	public List<UISpriteData> spriteList { get { return mSprites; } set { mSprites = value ?? new List<UISpriteData>(); } }

	// 絵の無い (空の置き換えの) アトラスが名前ごとに返す空のスプライト
	[System.NonSerialized] Dictionary<string, UISpriteData> mBlankSprites;

	/// <summary>
	/// The sprite of that name, or null if the atlas has none. A blank atlas (art that is not here, holding no sprite
	/// data at all) answers every name with a blank sprite of that name and no size.
	/// </summary>
	public UISpriteData GetSprite( string name )
	{
		if( string.IsNullOrEmpty( name ) ) return null;
		for( int i = 0; i < mSprites.Count; ++i ) {
			if( mSprites[i] != null && mSprites[i].name == name ) return mSprites[i];
		}
		if( mSprites.Count > 0 ) return null;
		if( mBlankSprites == null ) mBlankSprites = new Dictionary<string, UISpriteData>();
		UISpriteData blank;
		if( !mBlankSprites.TryGetValue( name, out blank ) ) {
			blank = new UISpriteData { name = name };
			mBlankSprites[name] = blank;
		}
		return blank;
	}

	/// <summary>The names of all sprites, in order.</summary>
	public List<string> GetListOfSprites()
	{
		List<string> list = new List<string>();
		foreach( UISpriteData sp in mSprites ) {
			if( sp != null && !string.IsNullOrEmpty( sp.name ) ) list.Add( sp.name );
		}
		return list;
	}
}
