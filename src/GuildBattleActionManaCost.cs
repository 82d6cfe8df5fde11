/*
 * On first enable, builds a row of small mana pip sprites under this object, one for each point of
 * the battle manager's maximum mana. Points below the configured action's cost get the filled
 * sprite and the rest get the empty one; then the background is widened to fit. The flag stops a
 * rebuild on later enables.
 */
using UnityEngine;

public class GuildBattleActionManaCost : MonoBehaviour
{
	[SerializeField]
	private GuildBattleConst.eActCd		m_eActCd;
	[SerializeField]
	private UISprite					m_sprBg;
	[SerializeField]
	private GuildBattleConst.eObjectCd	m_eObjectCd;
	private bool	m_isCreate;

	void Start()
	{
	}
	
	void Update()
	{
	
	}

	void OnEnable()
	{
		if( m_isCreate )
		{
			return;
		}

		int		cost = GuildBattleConst.GetUseManaCost( m_eActCd, 0, m_eObjectCd );
		int		max = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMaxMana();
		float	offset = 10.0f;
		for( int i = 0; i < max; ++i )
		{
			GameObject	self = new GameObject();
			self.layer = 8;
			UISprite	sprite = self.AddComponent<UISprite>();
			sprite.atlas = m_sprBg.atlas;
			sprite.depth = m_sprBg.depth + 1;
			sprite.transform.AttachParent( this.transform );
			sprite.transform.SetPosX( offset );
			sprite.spriteName = cost > i ? "guildbattle_icon_manapoint01" : "guildbattle_icon_manapoint02";
			sprite.width = sprite.height = 10;

			// Only gaps between pips are added, so with max 3 the pips sit at x 10, 20 and 30 and
			// offset ends at 30.
			if( i < max - 1 )
			{
				offset += sprite.width;
			}
		}
		// Continuing that example, the background becomes 30 + 10 = 40 wide.
		m_sprBg.width = (int)( offset + 10.0f );

		m_isCreate = true;
	}
}
