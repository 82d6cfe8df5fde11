/*
 * Displays a wanted present for a want code. Init receives the code as an int, looks up its
 * MasterWantCd entry by the code's string form, resolves the present item, and fills the name,
 * detail and icon.
 */
using UnityEngine;
using System.Collections;

public class GuildMenuGardenPresentCenterItem : ICenterItem
{
  [SerializeField]
  private UILabel m_lblItemName;

  [SerializeField]
  private UILabel m_lblItemDetail;

  [SerializeField]
  private LoadIcon m_sprIcon;

  private int m_nWantCd;

  protected override IEnumerator Init(int index, object param)
  {
    // param must be a boxed int.
    m_nWantCd = (int)param;
    MasterWantCd.Data data = MasterBase<MasterWantCd, MasterWantCd.Data>.Get(m_nWantCd.ToString());

    BaseItem item = PlayerManager.Instance.GetItemToPresent(data.present_cd, data.present_id);

    m_lblItemName.text = item.name;
    m_lblItemDetail.text = item.description;

    // An empty name or description ends the coroutine before the icon is set.
    if (string.IsNullOrEmpty(item.name) == true ||
        string.IsNullOrEmpty(item.description) == true )
    {
      yield break;
    }

    m_sprIcon.SetIconSprite(data.present_cd, (uint)item.resource_id, item.atlas_name, item.sprite_name, 0, 0);

    yield return null;
  }

  public int GetWantCd()
  {
    return m_nWantCd;
  }

}
