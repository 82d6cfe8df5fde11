/*
 * Pool component that switches a fixed set of particle systems and extra objects on and off
 * directly. Its empty _Update replaces the base check, so this component never returns itself to
 * the pool when its effect ends.
 */
using UnityEngine;

/// <summary>
///  エフェクトプールコンポーネント.
///  Active系のレアリティエフェクトプールコンポーネント
/// </summary>
public class ActiveEffectPoolComponent : EffectPoolComponent
{
	[SerializeField]
	private ParticleSystem[] m_particleActiveControlle;		// Particle操作用

	[SerializeField]
	private GameObject[] m_objOtherActive;					// 他に操作したいエフェクトオブジェクト用

	/// <summary> 更新処理 </summary>
	protected override void _Update()
	{
	}

	/// <summary> 操作するエフェクトの有効無効を制御します </summary>
	public override void ObjectActive(bool active, int index = -1)
	{
		// -1 means every entry; any other index touches only the particle array, not
		// m_objOtherActive, and must be within its bounds.
		if(index == -1)
		{
			// 全エフェクトを表示
			for(int i = 0 ; i < m_particleActiveControlle.Length; ++i)
			{
				m_particleActiveControlle[i].gameObject.SetActive(active);
				if (active) m_particleActiveControlle[i].Play();
			}
			
			for(int i = 0 ; i < m_objOtherActive.Length; ++i)
			{
				m_objOtherActive[i].gameObject.SetActive(active);
			}
		}
		else
		{
			m_particleActiveControlle[index].gameObject.SetActive(active);
			if (active) m_particleActiveControlle[index].Play();
		}
	}
}
