/*
 * Init assigns the passed atlas and then the sprite name to the unit sprite, and does nothing
 * else.
 */
using UnityEngine;

/// <summary>
/// ユニット死亡演出（そのユニットの絵で）
/// </summary>
public class GBDeadEffect : EffectController
{
	public struct InitData
	{
		public UIAtlas	atlas;
		public string	spriteName;
	}

	[SerializeField] private UISprite m_sprUnit;

	public override void Init(object param)
	{
		InitData data = (InitData)param;
		m_sprUnit.atlas = data.atlas;
		m_sprUnit.spriteName = data.spriteName;
	}
}
