/*
 * Fills the cut-in texture slots from a Hashtable holding "textures" and "offsets" arrays, both
 * matched to m_texUnits by index.
 */
using System.Collections;
using UnityEngine;

public class SGBStartCutinEffect : EffectController
{
	
	#region SerializeField
	
	[SerializeField] private UITexture[] m_texUnits = new UITexture[0];
	
	#endregion
	
	
	#region field
	Texture2D[] m_textures;
	Vector3[] m_offsets;
	#endregion
	
	// 初期化
	public override void Init(object param)
	{
		
		Hashtable data = param as Hashtable;
		m_textures = data["textures"] as Texture2D[];
		m_offsets = data["offsets"] as Vector3[];

		for(int i = 0;i < m_textures.Length;i++){
			// A null texture leaves that slot's texture and size unchanged; any other texture
			// sizes the widget to its pixels.
			if(m_textures[i] != null)
			{
				m_texUnits[i].mainTexture = m_textures[i];
				m_texUnits[i].width = m_textures[i].width;
				m_texUnits[i].height = m_textures[i].height;
			}
		}

		// Offsets are applied separately, so a slot can move even without a texture.
		for(int i = 0;i < m_offsets.Length;i++){	
				m_texUnits[i].transform.SetPos(m_offsets[i]);
		}
	}
}
