/*
 * Generic list cell that wraps any BaseGridItem prefab. InitData pairs the prefab with the payload
 * for that prefab's Init. Init reads InitData from element 0 of an ArrayList, instantiates the
 * prefab under icons, wires the taps and passes the payload on. It then sizes the tap area and
 * background from the item's BoxCollider.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public class GuildMenuGridItemCreaterContainer : GridListItemContainer
{
  // アイテムグリッドに渡すパラメータ
  [StructLayout(LayoutKind.Sequential, Size = 1)]
  public struct InitData
  {
    public BaseGridItem prefab { get; private set; }
    public object param { get; private set; }

    public InitData(BaseGridItem inPrefab, object inParam)
    {
      prefab = inPrefab;
      param = inParam;
    }
  }

  public override IEnumerator Init(int index, object param, bool reinit = false)
  {
    
    ArrayList list = (ArrayList)param;
    // Element 0 must be a boxed InitData.
    InitData data = (InitData)list[0];

    BaseGridItem item = Instantiate(data.prefab) as BaseGridItem;
    item.transform.AttachParent(icons.gameObject);
    item.SetParentContainerIndex(index);
    item.SetTapAction(tapFunc, longTapFunc);
    item.Init(0, data.param, reinit);

    // アイテムグリッドのサイズを使用してボタンサイズを計算
    BoxCollider col = item.gameObject.GetComponent<BoxCollider>();
    Vector2 size = col.size;
    collSize.x = size.x;
    collSize.y = size.y;
    bg.width = (int)size.x;
    bg.height = (int)size.y;

    yield return null;
  }
	
}
