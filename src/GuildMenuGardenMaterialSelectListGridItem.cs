/*
 * One row in a list of wanted materials. Init takes a MasterWantCd.Data, keeps its want code and
 * resolves the present item through PlayerManager to fill the name, detail and icon.
 * SetActive(bool) flips the toggles, button text and outline colour between the current-setting
 * and settable looks. OnClickSelect plays the OK sound and passes the row to tapFunc, and callers
 * then read GetWantCd or GetPresentName.
 */
using UnityEngine;

public class GuildMenuGardenMaterialSelectListGridItem : BaseGridItem
{
  [SerializeField]
  private UILabel m_lblPresentName;

  [SerializeField]
  private UILabel m_lblPresentDetail;

  [SerializeField]
  private UILabel m_lblButton;

  [SerializeField]
  private LoadIcon m_sprIcon;

	[SerializeField]
	private UIToggle m_tglSelect;

	[SerializeField]
	private UIToggle m_tglBG;

  private int m_nWantCd;

  public override void Init(int index, object param, bool reinit = false)
  {
    // param must be a MasterWantCd.Data.
    MasterWantCd.Data data = param as MasterWantCd.Data;
    m_nWantCd = data.want_cd;

    BaseItem item = PlayerManager.Instance.GetItemToPresent(data.present_cd, data.present_id);

    m_lblPresentName.text = item.name;
    m_lblPresentDetail.text = item.description;

    // When the name or detail is empty, the icon is not loaded.
    if (string.IsNullOrEmpty(m_lblPresentName.text) == true ||
        string.IsNullOrEmpty(m_lblPresentDetail.text) == true )
    {
      return;
    }

    m_sprIcon.SetIconSprite(data.present_cd, (uint)item.resource_id, item.atlas_name, item.sprite_name, 0, 0);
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

	/// <summary>
	/// Changes only the selected look of the row; the GameObject's active state is left as it is.
	/// </summary>
	public void SetActive(bool val)
	{
		if(val)
		{
			m_tglSelect.value 	= true;
			m_tglBG.value 			= true;
			m_lblButton.text = TextGetter.Get("Guild_Want_NowSetting");
			m_lblButton.effectColor = new Color32(218,180,112, 255);
		}
		else
		{
			m_tglSelect.value 	= false;
			m_tglBG.value 			= false;
			m_lblButton.text = TextGetter.Get("Guild_Want_Setting");
			m_lblButton.effectColor = new Color32(4,63,112, 255);
		}
	}

  public int GetWantCd()
  {
    return m_nWantCd;
  }

  /// <summary>
  /// Reads the label, so it returns whatever Init last wrote there.
  /// </summary>
  public string GetPresentName()
  {
    return m_lblPresentName.text;
  }

  public void OnClickSelect()
  {
    OokamiSoundManager.PlaySeOk();
    
    if (this.tapFunc != null)
    {
      this.tapFunc(this);
    }
  }
}
