/*
 * Wraps one chat message. It lazily creates a GuildMenuChatGridItemParts as a sibling under this
 * item's parent, forwards init data and animation calls to it, and sizes its own widget and
 * collider to match. Taps on the message are passed on to the item's long-tap callback.
 */
using UnityEngine;

public class GuildMenuChatGridItem : BaseGridItem
{
    //----------------------------------------------
    // Private
    //----------------------------------------------
    [SerializeField]
    private UIWidget m_Widget;

    [SerializeField]
    private BoxCollider m_Collider;

    [SerializeField]
    private GuildMenuChatGridItemParts m_prefab;

    private GuildMenuChatGridItemParts m_Parts;

    //----------------------------------------------
    // Function
    //----------------------------------------------
    public override void Init(int index, object param, bool reinit = false)
    {
        // The parts are created once and reused by later Init calls. They receive the container's
        // index, not this item's.
        if (m_Parts == null) {
            m_Parts = Instantiate(m_prefab) as GuildMenuChatGridItemParts;
            m_Parts.transform.AttachParent(transform.parent);
            m_Parts.SetClickCallback(this.onClickMessage);
        }
        m_Parts.Init(GetParentContainerIndex(), param, reinit);
        m_Parts.transform.SetPosY(0.0f);

        int width  = (int)GetWidth();
        int height = (int)GetHeight();

        m_Widget.SetDimensions(width, height);
        Vector3 size = m_Collider.size;
        size.y = height;
        m_Collider.size = size;
        // Integer halving: a height of 131 shifts the item by -65.
        transform.SetPosY(-(height >> 1));
    }

    public override void OnLongTapItem()
    {
    }

    public override void OnTapItem()
    {
    }

    public override void InitDefault()
    {
    }

    public override object GetParameter()
    {
        return null;
    }

    private void onClickMessage(object param)
    {
        if (longTapFunc != null) {
            longTapFunc(this);
        }
    }

    public float GetWidth()
    {
        // Both return 0 until Init has created the parts, whereas PlayAnim and AnimStop need Init
        // to have run first.
        return (m_Parts != null) ? m_Parts.GetWidth() : 0.0f;
    }

    public float GetHeight()
    {
        return (m_Parts != null) ? m_Parts.GetHeight() : 0.0f;
    }

    public bool PlayAnim(float delay)
    {
        return m_Parts.OnPlayAnim(delay);
    }

    public void AnimStop()
    {
        m_Parts.OnAnimStop();
    }
}
