/*
 * Overrides the render queues of this object's renderer materials once at Awake, by index.
 */
using UnityEngine;

[AddComponentMenu("Rendering/MaterialMask")]
public class MaterialMask : MonoBehaviour
{
	[SerializeField]
	protected int[]				m_queues = new int[] { 3000 };

	protected void Awake()
	{
		Material[]				materials = renderer.materials;
		// Stops at the shorter array, so extra queue values or extra materials are left alone.
		for (int i = 0; i < materials.Length && i < m_queues.Length; ++i)
		{
			materials[i].renderQueue = m_queues[i];
		}
	}
}
