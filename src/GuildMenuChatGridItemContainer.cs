/*
 * Container for one chat row. It scales itself by a scale shared by all chat containers and sizes
 * its widget to the wrapped item. On each PlayAnim it decides whether the entrance animation runs
 * or the item snaps to its end state.
 */
using UnityEngine;
using System.Collections;

public class GuildMenuChatGridItemContainer : GridListItemContainer
{
    //----------------------------------------------
    // Private
    //----------------------------------------------
    [SerializeField]
    UIWidget m_widget;

    private GuildMenuChatGridItem m_Item;

    private bool m_isFirstAnimPlay = true;

    //----------------------------------------------
    // Property
    //----------------------------------------------
    static public Vector3 g_ContainerScale = Vector3.one;

    //----------------------------------------------
    // Function
    //----------------------------------------------
    public override IEnumerator Init(int index, object param, bool reinit = false)
    {
        // g_ContainerScale is static, so a change affects every container initialised afterwards.
        // Only the height of collSize is multiplied by it.
        transform.SetScale(g_ContainerScale);

        MenuManager.Instance.StartCoroutine(base.Init(index, param, reinit));
        // グリッド左詰め
        icons.transform.SetPosX(0);

        m_Item = GetItems()[0] as GuildMenuChatGridItem;

        // サイズ設定
        collSize.x = m_Item.GetWidth();
        collSize.y = m_Item.GetHeight() * g_ContainerScale.y;
        m_widget.SetDimensions((int)collSize.x, (int)collSize.y);

        // Without animation setup, the item is put straight into its final state.
        if (!m_isSetupAnim) {
            m_Item.AnimStop();
        }

        yield return null;
    }

    public override bool PlayAnim(float delay)
    {
		//初回のみ遅延する
		if(!m_isFirstAnimPlay && index != 0)
		{
			//スキップ、終わってるアニメ
			m_Item.AnimStop();
			return false;
		}
        // Only the first call may animate a row with a non-zero index; later calls for such rows
        // stop it and return false. Row 0 goes through the checks below on every call.
        m_isFirstAnimPlay = false;

        if (index == 0) {
            if (!icons.activeSelf) {
                // 再初期化した場合
                m_isAnimPlay = false;
                m_Item.AnimStop();
                return false;
            }
       }
		else if(index > 0)
		{
            if (!(m_isSetupAnim && gameObject.activeSelf && icons.activeSelf)) {
                // 再初期化した場合
                m_isAnimPlay = false;
                m_Item.AnimStop();
                return false;
            }
        }

       // A negative index skips both checks. The result is false when the parts were
       // re-initialised for a row other than 0.
       return m_Item.PlayAnim(delay);
    }
}
