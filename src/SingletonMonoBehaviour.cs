/*
 * Gives each MonoBehaviour subclass T one shared instance. The Instance getter caches the first
 * scene object of type T that it finds, and Awake destroys the GameObject of any other copy.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T s_Instance;

    public static T Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = (T)FindObjectOfType (typeof(T));
            }

            return s_Instance;
        }
    }

	public static bool isInstance
	{
		get
		{
			// Reads only the cached field and never searches the scene, so it stays false until
			// Instance has been read or an Awake has run.
			if(null != s_Instance) return true;
			return false;
		}
	}

    protected void Awake ()
    {
        CheckInstance ();
    }

    protected bool CheckInstance ()
    {
        if (this == Instance) {
            return true;
        } else {
            Destroy (this.gameObject);
            return false;
        }
    }

	public static Object WrapToInstantiate(Object original, Vector3 position, Quaternion rotation) { return Object.Instantiate(original, position, rotation); }
	public static Object WrapToInstantiate(Object original) { return Object.Instantiate(original); }

}
