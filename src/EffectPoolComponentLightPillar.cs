/*
 * Wraps a pooled light pillar effect. Starting use initialises and plays the serialized
 * EffectController with the given data. Each _Update returns the object to the pool once the
 * effect stops playing, and ending use stops the effect.
 */
using UnityEngine;

//  =======================================================================
/// <summary>
/// 柱エフェクト管理用コンポーネント
/// </summary>
//  =======================================================================
public class EffectPoolComponentLightPillar : PoolComponent
{
	[SerializeField]
	protected EffectController m_EffectCtrl;

	void Start()
	{
	}

	protected override void _Update()
	{
		if (!this.IsPlaying())
		{
			this.EndUse();
		}
	}

	protected override void OnStartUse(object initData)
	{
		m_EffectCtrl.Init(initData);
		m_EffectCtrl.Play();
	}
	
	public virtual bool IsPlaying()
	{
		return m_EffectCtrl.IsPlaying ();
	}

	public override void SetRenderQueue(int queue)
	{
		m_EffectCtrl.SetRenderQueue (queue);
	}

	public override void ObjectActive(bool active, int index = -1)
	{

	}

	protected override void OnEndUse()
	{
		m_EffectCtrl.Stop (false);
	}
}
