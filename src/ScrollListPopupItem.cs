/*
 * Base row for popup lists, with serialized name, detail, count and icon widgets. The virtual Init
 * does nothing here.
 */
using UnityEngine;

public class ScrollListPopupItem : UnityEngine.MonoBehaviour
{
    [SerializeField]
    protected UILabel m_ItemName;

	[SerializeField]
    protected UILabel m_ItemDetail;

    [SerializeField]
    protected UILabel m_ItemCount;

    [SerializeField]
    protected UISprite m_icon;

    public virtual void Init(object param)
    {

    }
}
