using UnityEngine;

/// <summary>
/// Debug behaviour with only a parent reference; no checks are run yet.
/// </summary>
public class GachaEffectCheck : MonoBehaviour
{
    [SerializeField] GameObject m_parentObj;

    // Use this for initialization
	void Start ()
    {

    }
	
	// Update is called once per frame
	void Update ()
    {
	    
	}
}
