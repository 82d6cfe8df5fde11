/*
 * A favourite-stamp cell that tracks its position in a selection order. Init loads the stamp atlas
 * and sprite and treats a positive m_nSelectNo as selected. Full-size cells show a count badge and
 * focus frame and hand their id and themselves to the InitData action. Small cells only keep their
 * state. ChangeSelect, ChangeNo and ClearSelectStamp later update the number and badges.
 * GetParameter returns the id to tap receivers.
 */
using System;
using UnityEngine;

public class GuildMenuFaboriteStampGridItem : BaseGridItem
{
  // Use this for initialization
  void Start ()
  {
  
  }

  /// <summary>
  /// The action is invoked only for full-size cells, during Init.
  /// </summary>
  public class InitData
  {
    public InitData(int id, MasterStamp.StampData dataStamp, int nSelectNo, Action<int, GuildMenuFaboriteStampGridItem> action, bool bSmall = false)
    {
      m_Id = id;
      m_dataStamp = dataStamp;
      m_nSelectNo = nSelectNo;
      m_action = action;
      m_isSmall = bSmall;
    }
    public int m_Id { get; private set; }
    public MasterStamp.StampData m_dataStamp { get; private set; }
    public int m_nSelectNo { get; private set; }
    public bool m_isSmall { get; private set; }
    public Action<int, GuildMenuFaboriteStampGridItem> m_action { get; private set; }
  }

  private int m_Id;
  /// <summary>
  /// -1 means unselected after InitDefault, ClearSelectStamp or ChangeSelect(false).
  /// </summary>
  public int m_nSelectNo;
  public bool m_isOn;
  private InitData m_initData;

  public bool m_isSmall;

  [SerializeField]
  private UISprite m_sprSelectForcus;

  [SerializeField]
  private UILabel m_lblCount;
  
  [SerializeField]
  private UISprite m_sprStamp;

  [SerializeField]
  private UISprite m_sprCountBg;

  public override void Init(int index, object param, bool reinit = true)
  {
    InitData data = (InitData)param;
    MasterStamp.StampData stampData = data.m_dataStamp;
    // A null stamp keeps the current atlas and sprite.
    if (stampData != null)
    {
      m_sprStamp.atlas = ResourceAtlas.GetAtlas(stampData.resourceKey);
    }
    m_initData = data;

    // Example: a select number of 3 marks the cell on and shows "3"; 0 leaves it off with the
    // badge hidden.
    bool isOn = ((data.m_nSelectNo > 0) ? true : false);
    m_isSmall = data.m_isSmall;

    if (m_isSmall == false)
    {
      m_Id = data.m_Id;
      m_nSelectNo = data.m_nSelectNo;
      m_sprStamp.spriteName = (data.m_dataStamp != null) ? data.m_dataStamp.sprite_name : m_sprStamp.spriteName;
      m_lblCount.text = data.m_nSelectNo.ToString();
      m_isOn = isOn;

      m_lblCount.gameObject.SetActive(isOn);
      m_sprCountBg.gameObject.SetActive(isOn);
      m_sprSelectForcus.gameObject.SetActive(isOn);

      // Lets the owner register each full-size cell under its id.
      if (data.m_action != null)
      {
        data.m_action(m_Id, this);
      }
    }
    else
    {
      m_Id = data.m_Id;
      m_nSelectNo = data.m_nSelectNo;
      m_sprStamp.spriteName = (data.m_dataStamp != null) ? data.m_dataStamp.sprite_name : m_sprStamp.spriteName;
      m_isOn = isOn;
    }
  }

  public override void InitDefault()
  {
    m_Id = -1;
    m_nSelectNo = -1;
    m_sprStamp.spriteName = m_sprStamp.spriteName;
    m_lblCount.text = string.Empty;
    m_isOn = false;

    m_lblCount.gameObject.SetActive(false);
    m_sprCountBg.gameObject.SetActive(false);
    m_sprSelectForcus.gameObject.SetActive(false);
  }

  public void ClearSelectStamp()
  {
    m_nSelectNo = -1;
    m_lblCount.text = string.Empty;
    m_isOn = false;

    m_lblCount.gameObject.SetActive(false);
    m_sprCountBg.gameObject.SetActive(false);
    m_sprSelectForcus.gameObject.SetActive(false);
  }

  public void SetActiveSmallStamp(bool isOn)
  {
    m_sprStamp.gameObject.SetActive(isOn);
  }

  public override void OnLongTapItem()
  {

  }

  public override void OnTapItem()
  {
    if (this.tapFunc != null)
    {
      // Full-size cells always respond to taps, while small cells respond only when selected.
      if (m_isOn == true || m_isSmall == false)
      {
        OokamiSoundManager.PlaySeOk();
        this.tapFunc(this);
      }
    }
  }

  public override object GetParameter()
  {
    return this.m_Id;
  }

  public void ChangeSelect(bool isOn, int nSelectNo)
  {
    m_isOn = isOn;
    // A deselected cell stores -1, while the label still receives the passed number.
    m_nSelectNo = (isOn == true ) ? nSelectNo : -1;
    m_lblCount.text = nSelectNo.ToString();

    m_sprSelectForcus.gameObject.SetActive(!m_sprSelectForcus.gameObject.activeSelf);
    // The final visibility of the badge, count and focus follows isOn.
    m_lblCount.gameObject.SetActive(isOn);
    m_sprCountBg.gameObject.SetActive(isOn);
    m_sprSelectForcus.gameObject.SetActive(isOn);
  }

  /// <summary>
  /// Only selected cells are renumbered; false tells the caller that nothing changed. The default
  /// argument of -1 writes "-1" to the label.
  /// </summary>
  public bool ChangeNo(int nChangeNo = -1)
  {
    if ( m_isOn == false )
    {
      return false;
    }

    m_nSelectNo = nChangeNo;

    m_lblCount.text = nChangeNo.ToString();

    return true;
  }

  public InitData GetInitData()
  {
    return m_initData;
  }
}
