/*
 * Drop target that passes the user unit id of a dropped IconListGridItem to the registered
 * callback, ignoring other objects or no callback. Hiding is deferred by a coroutine.
 */
using UnityEngine;
using System.Collections;

public class GuildMenuCorpsOrganizationTrash : MonoBehaviour
{
    private System.Action<int> m_CallbackOnDrop = null;

    private void OnDrop(GameObject obj)
    {
        IconListGridItem item = obj.GetComponent<IconListGridItem>();
        if (item == null)
        {
            return;
        }

        if (m_CallbackOnDrop != null)
        {
            m_CallbackOnDrop(item.m_user_unit_id);
        }
    }

    /// <summary>
    /// Sets the callback on drop.
    /// </summary>
    /// <param name="callback">Callback.</param>
    public void SetCallbackOnDrop(System.Action<int> callback)
    {
        m_CallbackOnDrop = callback;
    }

    public void SetActive(bool flg)
    {
        if (flg)
        {
            gameObject.SetActive(flg);
        }
        else
        {
            StartCoroutine(DisableProc());
        }
    }

    public IEnumerator DisableProc()
    {
        // The object stays active for two more frames before it is switched off.
        yield return null;
        yield return null;
        gameObject.SetActive(false);
    }
}
