/*
 * Plays visual effect objects and owns their cleanup. Play wraps a prefab loaded from Resources,
 * or a caller's object, in an OokamiEffect with a 5-second life, parents it under the attach
 * object or this manager, and files it under its asset name. Update ticks each life by
 * TimeManager.deltaTime and destroys auto-destroy effects whose life reached 0, and OnDestroy
 * releases them all. The dictionary is created in Start, so Play works only after Start has run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class QuestEffectManager : SingletonMonoBehaviour<QuestEffectManager>
{
    private Dictionary<string, List<OokamiEffect>> m_dicEffect;

    private void Start()
    {
        m_dicEffect = new Dictionary<string, List<OokamiEffect>>();
    }

    private void Update()
    {
        // Iterates a snapshot of the values and walks each list backwards, so removing an effect
        // mid-loop neither skips entries nor breaks the enumeration.
        foreach (var effectList in m_dicEffect.Values.ToArray<List<OokamiEffect>>()) {

            for (int index = effectList.Count - 1; index >= 0; index--) {
                OokamiEffect effect = effectList[index];

                effect.Update(TimeManager.deltaTime);

                if (effect.m_isAutoDestroy == true) {
                    if (effect.IsAlive() == false) {
                        effect.Attach(null);
                        GameObject.Destroy(effect.m_objEffect);
                        effect.SetEffect(null);
                        effectList.Remove(effect);
                    }
                }

            }
        }
    }

    private void OnDestroy()
    {
        AllRelease();
    }

    private void AllRelease()
    {
        // The dictionary is null after an earlier release, which makes a second call do nothing.
        if (m_dicEffect == null) {
            return;
        }

        var effectLists = m_dicEffect.Values.ToArray<List<OokamiEffect>>();
        for (int listIndex = effectLists.Length - 1; listIndex >= 0; listIndex--) {

            var effectList = effectLists[listIndex];
            for (int index = effectList.Count - 1; index >= 0; index--) {
                OokamiEffect effect = effectList[index];

                effect.Attach(null);
                GameObject.Destroy(effect.m_objEffect);
                effect.SetEffect(null);

                effectList.Remove(effect);
            }

            effectList.Clear();
            effectList = null;
        }

        m_dicEffect.Clear();
        m_dicEffect = null;
    }

    public void Play( string assetName, Vector3 pos, GameObject attachObject = null )
    {
        // The prefab is loaded and instantiated on every call, with no caching between calls.
        GameObject newObj = (GameObject) GameObject.Instantiate( Resources.Load( "Debug/Effect/Prefab/" + assetName ) );
        OokamiEffect effect = new OokamiEffect( pos, newObj, attachObject );
        List<OokamiEffect> effectList;
        if (m_dicEffect.TryGetValue( assetName, out effectList ) == false) {
            effectList = new List<OokamiEffect>();
            effectList.Add( effect );
            m_dicEffect.Add( assetName, effectList );
        } else {
            effectList.Add( effect );
        }
        effect.Play();
    }

    public void Play( GameObject obj, string assetName, float assetTime, Vector3 pos, GameObject attachObject = null )
    {
        OokamiEffect effect = new OokamiEffect( pos, obj, attachObject );
        List<OokamiEffect> effectList;
        if (m_dicEffect.TryGetValue( assetName, out effectList ) == false) {
            effectList = new List<OokamiEffect>();
            effectList.Add( effect );
            m_dicEffect.Add( assetName, effectList );
        } else {
            effectList.Add( effect );
        }

        effect.Play();

        // The caller's object is destroyed after assetTime seconds on its own timer, while the
        // wrapper stays listed until its own 5-second life runs out in Update.
        GameObject.Destroy( obj, assetTime );
    }

    private class OokamiEffect
    {
        /// <summary>
        /// Defaults to auto-destroy after 5 seconds. The effect object is positioned right away, so
        /// it must be non-null.
        /// </summary>
        public OokamiEffect( Vector3 pos, GameObject effect, GameObject attach = null )
        {
            m_isAutoDestroy = true;
            m_fLife = 5.0f;

            SetEffect( effect );
            Attach( attach );

            m_objEffect.transform.SetPos( pos );
        }

        public bool m_isAutoDestroy { get; set; }
        public float m_fLife { get; set; }
        public GameObject m_objEffect { get; private set; }

        public void SetEffect( GameObject effect )
        {
            m_objEffect = effect;
        }

        public void Play()
        {
            if (m_objEffect != null) {
                // Turning the object off and on again reruns its enable-time behaviour, so
                // replaying an already active object restarts it.
                m_objEffect.gameObject.SetActive( false );
                m_objEffect.gameObject.SetActive( true );
            }
        }

        public bool IsAlive()
        {
            return m_fLife > 0f ? true : false;
        }

        public void Attach( GameObject attach = null)
        {
            if (m_objEffect != null) {
                // A null attach parents the effect under this manager's GameObject instead.
                m_objEffect.transform.AttachParent( attach == null ? SingletonMonoBehaviour<QuestEffectManager>.Instance.gameObject : attach );
            }
        }

        public void Update( float deltaTime )
        {
            // Life is clamped at 0, so IsAlive turns false once the elapsed time reaches the
            // initial life.
            m_fLife -= deltaTime;

            if (m_fLife < 0.0f) {
                m_fLife = 0.0f;
            }
        }
    }
}
