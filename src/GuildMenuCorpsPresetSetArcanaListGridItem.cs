/*
 * Builds a vertical stack of arcana rows under the title. Each InitData in arcanaList is wrapped
 * in its own ArrayList and given to a new container made from m_prefabArcana. Rows are placed
 * downward by their panel heights. The bar goes below the last row, and the collider and widget
 * are then sized to the total height.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class GuildMenuCorpsPresetSetArcanaListGridItem : GuildMenuCorpsPresetListDialogGridItem
{
  [SerializeField]
  private GridListItemContainer m_prefabArcana;

  [SerializeField]
  private UILabel m_lblTitle;

  [SerializeField]
  private UISprite m_sprBar;

  [StructLayout(LayoutKind.Sequential, Size=1)]
  public struct InitData
  {
    public InitData(object arcana_list)
    {
      arcanaList = arcana_list;
    }

    public object arcanaList { get; private set; }
  }

  public override void Init(int index, object param, bool reinit = false)
  {
    InitData initData = (InitData)param;

    // arcanaList must hold a List of that InitData type.
    List<GuildMenuGuildBattlePositionActivityGridItem.InitData> arcanaInitDatas = initData.arcanaList as List<GuildMenuGuildBattlePositionActivityGridItem.InitData>;
    // The first row starts 28 units below the title.
    float posy = ((Transform)m_lblTitle.transform).GetPosY() - (float)28;

    for (int i = 0; i < arcanaInitDatas.Count; i++)
    {
      GridListItemContainer item = Instantiate(m_prefabArcana) as GridListItemContainer;
      item.name = i.ToString() + "_" + item.name;
      item.transform.AttachParent(this.gameObject);
      item.transform.SetPosY(posy);
      item.SetTapAction(tapFunc, tapFunc);

      ArrayList list = new ArrayList();
      list.Add(arcanaInitDatas[i]);

      // StartCoroutine runs the container's Init up to its first yield right away, so the panel
      // height read below already reflects this row.
      SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(item.Init(i, list));
      item.SetActive(true);

      // Worked example: title at 0 gives a start of -28; two rows of height 100 bring it to -228;
      // a bar of height 20 gives -248; Abs minus 10 then gives a final height of 238.
      posy -= item.GetPanel().height;
    }

    int height = m_sprBar.height;

    ((Transform)m_sprBar.transform).SetPosY(posy);
    posy -= height;

    posy = Mathf.Abs(posy) - 10;

    Vector2 boxSize = m_boxCollider.size;
    boxSize.y = (int)posy;
    m_boxCollider.size = boxSize;
    m_uiWidget.height = (int)posy;

    Vector3 center = m_boxCollider.center;
    // Centring at minus half the height makes the collider extend downward from the top pivot.
    center.y = -(boxSize.y / 2);
    m_boxCollider.center = center;
  }
}
