/*
 * Returns one of three serialized objects by size, SMALL, HALF and MAX taking slots 0, 1 and 2.
 */
using UnityEngine;

public class DanganItem : MonoBehaviour {

    [SerializeField] GameObject[] m_DanganItem;

    public enum DanganSize
    {
        SMALL,
        HALF,
        MAX
    };

    public GameObject GetItem(DanganSize size)
    {
        // An enum value outside the three cases keeps slot 0.
        int index = 0;
        switch (size)
        {
            case DanganSize.SMALL: index = 0; break;
            case DanganSize.HALF: index = 1; break;
            case DanganSize.MAX: index = 2; break;
        }

        return m_DanganItem[index];
    }
}
