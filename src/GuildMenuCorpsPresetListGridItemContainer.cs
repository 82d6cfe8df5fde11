/*
 * Hosts a single corps-preset dialog item inside a list cell. Init expects an ArrayList whose
 * first element is InitData. It clears the icons root, instantiates the prefab under it, wires the
 * taps and initialises the item with the payload. It then sizes the collider and background to the
 * item. The prefab kind is kept so that callers can query it through GetPrefabKind.
 */
using System.Collections;
using System.Runtime.InteropServices;
using UnityEngine;

//対象リストのアイテムを表示するグリッドアイテムのコンテナ
public class GuildMenuCorpsPresetListGridItemContainer : GridListItemContainer
{
  [StructLayout(LayoutKind.Sequential, Size = 1)]
  public struct InitData
  {
    public BaseGridItem prefab { get; private set; }
    public object param { get; private set; }
    public GuildCorpsPresetDialog.ePrefabKind prefabKind { get; private set; }

    public InitData(BaseGridItem inPrefab, object inParam, GuildCorpsPresetDialog.ePrefabKind inPrefabKind)
    {
      prefab = inPrefab;
      param = inParam;
      prefabKind = inPrefabKind;
    }   
  }


  private GuildCorpsPresetDialog.ePrefabKind m_prefabKind;



  public override IEnumerator Init(int index, object param, bool reinit = false)
  {
    ArrayList list = (ArrayList)param;
    // Only element 0 is read, and it must be a boxed InitData or the cast throws.
    InitData data = (InitData)list[0];

    // Existing children are removed first, so a reinit replaces the item instead of stacking a
    // second one.
    SingletonMonoBehaviour<PlayerManager>.Instance.DelChildren(icons.gameObject);
    m_prefabKind = data.prefabKind;
    // The prefab must be a GuildMenuCorpsPresetListDialogGridItem, because the item is used as
    // that type from here on.
    GuildMenuCorpsPresetListDialogGridItem item = Instantiate(data.prefab) as GuildMenuCorpsPresetListDialogGridItem;
    item.transform.AttachParent(icons.gameObject);
    item.SetParentContainerIndex(index);
    item.SetTapAction(tapFunc, longTapFunc);
    item.Init(0, data.param, reinit);

    // The item's reported size drives both the tap area and the background, with the background
    // rounded down to whole units.
    Vector2 size = item.GetSize();
    collSize.x = size.x;
    collSize.y = size.y;
    bg.width = (int)size.x;
    bg.height = (int)size.y;

    yield return null;
  }

  public override void SetActive(bool isActive)
  {
    // The container at index 0 ignores requests to hide it, while requests to show it still go
    // through.
    if (index == 0 && !isActive)
    {
      return;
    }

    base.SetActive(isActive);
  }

  public GuildCorpsPresetDialog.ePrefabKind GetPrefabKind()
  {
    return m_prefabKind;
  }
}
