/*
 * Holds a serialized UI texture reference and defines ParticleInfo, a plain holder that pairs a
 * particle system with a material and a movement flag.
 */
using UnityEngine;

/// <summary>
/// EffectDropアイテムにつくエフェクト
/// </summary>
public class QuestDropEffect : MonoBehaviour {
	
    [SerializeField]
    private UITexture m_Texture;

    public class ParticleInfo
    {
        public ParticleSystem dropObject;
        public Material material;
        public bool moveFlag;

        public ParticleInfo(ParticleSystem obj, Material mat, bool flag)
        {
            this.dropObject = obj;
            this.material = mat;
            this.moveFlag = flag;
        }
    }
}
