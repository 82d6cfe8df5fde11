/*
 * Shows a gimmick image popup for a battle chip, hiding the chip's front effect from Init until
 * OnStop turns it back on.
 */
using System.Xml.Serialization;
using System.Collections;
using UnityEngine;

public class SGBBallPopup : EffectController
{
	#region SerializeField

	[SerializeField] private UISprite m_sprite = null;

	#endregion

	#region private

	private GuildBattleChipGimmick m_chip;

	#endregion

	// 初期化
	public override void Init(object param)
	{
		// param must be a Hashtable holding the gimmick data under "data" and the chip under
		// "chip".
		Hashtable data = param as Hashtable;
		MasterGimmick.MasterGimmickData gimmickData = data["data"] as MasterGimmick.MasterGimmickData;

		m_chip = data["chip"] as GuildBattleChipGimmick;
		m_chip.SetFrontEffectActive(false);

		// The common atlas wins over the main one; if neither name is set, or the atlas is not
		// found, the sprite is left as it was.
		if(!string.IsNullOrEmpty(gimmickData.common_atlas))
		{
			UIAtlas atlas = ResourceAtlas.GetAtlas(ResourceAtlas.GetGimmickResourceKey((uint)gimmickData.common_resource_id ,gimmickData.common_atlas));
			if(atlas != null)
			{
				m_sprite.atlas = atlas;
				m_sprite.spriteName = gimmickData.common_image;
				// Free aspect lets width and height be set separately, matching the atlas sprite's
				// pixel size.
				m_sprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
				m_sprite.width = m_sprite.GetAtlasSprite().width;
				m_sprite.height = m_sprite.GetAtlasSprite().height;
			}
		}
		else if(!string.IsNullOrEmpty(gimmickData.main_atlas))
		{
			UIAtlas atlas = ResourceAtlas.GetAtlas(ResourceAtlas.GetGimmickResourceKey((uint)gimmickData.main_resource_id ,gimmickData.main_atlas));
			if(atlas != null)
			{
				m_sprite.atlas = atlas;
				m_sprite.spriteName = gimmickData.main_image;
				m_sprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
				m_sprite.width = m_sprite.GetAtlasSprite().width;
				m_sprite.height = m_sprite.GetAtlasSprite().height;
			}
		}
	}
	
	protected override void OnStop()
	{
		m_chip.SetFrontEffectActive(true);
	}
}
