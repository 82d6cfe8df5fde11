/*
 * Holds an inspector-assigned array of debug prefabs, one slot per ePrefabKind, on a singleton
 * that is kept alive across scene loads once it becomes the instance.
 */
using UnityEngine;

public class DebugCtrl : SingletonMonoBehaviour<DebugCtrl>
{

    public enum ePrefabKind
    {
        SoundDebug,
        QuestCutIn,
        LeaderSkillEffect,
        UnitDetail,
		EventInfo,
		SECheck,
        Num,
    }

    void Awake()
    {
        // The flag is read before base.Awake, so DontDestroyOnLoad runs only when this call
        // changed it from false to true.
        bool result = isInstance;
        base.Awake();
        if (!result && isInstance)
            DontDestroyOnLoad(this);
    }

    // Use this for initialization
    void Start()
    {

    }
    
    // Update is called once per frame
    void Update()
    {
    
    }

    public GameObject GetPrefab(ePrefabKind eKind)
    {
        // Num sizes the array, so every kind below Num has a slot.
        return m_prefab[(int)eKind];
    }

    [SerializeField]
    GameObject[] m_prefab = new GameObject[(int)ePrefabKind.Num];
}
