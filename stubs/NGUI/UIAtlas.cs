// Stand-in for NGUI's UIAtlas: the list of sprites that one atlas texture holds, looked up by name.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();

	public List<UISpriteData> spriteList { get { return mSprites; } set { mSprites = value ?? new List<UISpriteData>(); } }

	/// <summary>The sprite of that name, or null if the atlas has none.</summary>
	public UISpriteData GetSprite( string name )
	{
		if( string.IsNullOrEmpty( name ) ) return null;
		for( int i = 0; i < mSprites.Count; ++i ) {
			if( mSprites[i] != null && mSprites[i].name == name ) return mSprites[i];
		}
		return null;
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
