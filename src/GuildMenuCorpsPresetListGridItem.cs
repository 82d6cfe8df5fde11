/*
 * Shows one guild corps preset row and reports which of its buttons was pressed. Init casts its
 * param to GuildCorpsData and hands it to ItemUpdate. ItemUpdate fills the labels and sprites, and
 * switches the frame and the raid-battle parts on IsRaidBattleCorps. Each click handler first
 * stores its action in m_eButtonState and then calls the shared tapFunc with this item. A single
 * callback can therefore tell the buttons apart through GetClickButtonItem. GetParameter hands
 * back the stored corps data.
 */
using UnityEngine;

public class GuildMenuCorpsPresetListGridItem : BaseGridItem {
  public enum eLabelKind
  {
    CorpsName = 0,
    RaidBattlePreset,
    CorpsHp,
    CorpsAtk,
    CorpsDef,
    RegistButtonLabel,
    ChangeButtonLabel,
    Num,
  }

  public enum eTapState
  {
    None = 0,
    Detail,
    Regist,
    Change,
    NameChange,
    CommentChange
  }

  [SerializeField]
  private GameObject m_objRaidBattlePreset;
  [SerializeField]
  private UISprite m_sprBG;
  [SerializeField]
    private UISprite m_sprUnitIcon;
    [SerializeField]
    private UISprite m_sprCorpsGrade;
    [SerializeField]
    private UILabel m_lblRaidBattleLimit;

  [SerializeField]
  private UILabel[] m_lblLabels = new UILabel[(int)eLabelKind.Num];

  [SerializeField]
  private UILabel m_lblFrontLineName;

  /// <summary>
  /// Starts as None and is never reset after a callback, so it always holds the most recent button
  /// pressed.
  /// </summary>
  private eTapState m_eButtonState = eTapState.None;
  private GuildCorpsData m_guildCorpsData;

  public int m_index;

  public override void Init( int index, object param, bool reinit = false) {
    this.ItemUpdate( (GuildCorpsData)param, index);
  }

  /// <summary>
  /// The index argument is not used; m_index comes from the parent container instead.
  /// </summary>
  public void ItemUpdate( GuildCorpsData item, int index) {
    m_index = GetParentContainerIndex();
    m_guildCorpsData = item;

    // Raid-battle corps get the alternate frame, the limit label and the preset marker, and only
    // they set the RaidBattlePreset label text.
    if (item.IsRaidBattleCorps() == true) {
      m_sprBG.spriteName = "common_frame_newlist05";
      m_lblRaidBattleLimit.gameObject.SetActive(true);
      m_lblRaidBattleLimit.text = TextGetter.Get("GuildCorpsPreset_RaidBattle");
      m_objRaidBattlePreset.SetActive(true);
      SetText(eLabelKind.RaidBattlePreset, TextGetter.Get("GuildCorpsPreset_RaidBattlePreset"));
    } else {
      m_sprBG.spriteName = "common_frame_newlist04";
      m_lblRaidBattleLimit.gameObject.SetActive(false);
      m_objRaidBattlePreset.SetActive(false);
    }

    SetText(eLabelKind.CorpsName, item.m_strCorpsName);
    SetText(eLabelKind.CorpsHp, item.m_nCorpsHp.ToString());
    SetText(eLabelKind.CorpsAtk, item.m_nCorpsAtk.ToString());
    SetText(eLabelKind.CorpsDef, item.m_nCorpsDef.ToString());
    SetText(eLabelKind.RegistButtonLabel, TextGetter.Get("GuildCorpsPreset_RegistButton_Label"));
    SetText(eLabelKind.ChangeButtonLabel, TextGetter.Get("GuildCorpsPreset_ChangeButton_Label"));

    // The front-line label may be absent from the prefab, so it is filled only when it is
    // assigned.
    if (m_lblFrontLineName != null) {
      m_lblFrontLineName.text = TextGetter.Get("GuildCorpsPreset_FrontLinePresetName");
    }

    // The shot type is stored as an int and cast to eUnitType to pick the attribute icon; the
    // grade icon is derived from the total parameter through MasterGrade.
    m_sprUnitIcon.spriteName = GuildDataManager.GetAttributeBigSpriteName((OokamiConst.eUnitType)item.m_nUnitShotType);
    m_sprCorpsGrade.spriteName = GuildDataManager.GetGradeRankIconSpriteName(MasterGrade.GetTotalParamToGradeCd(item.m_nCorpsTotalParam));
  }

  public void SetText( eLabelKind eKind, string text) {
    m_lblLabels[(int)eKind].text = text;
  }

  /// <summary>
  /// Meant to be read inside tapFunc, after a click handler has set the state.
  /// </summary>
  public eTapState GetClickButtonItem() {
    return m_eButtonState;
  }

  /// <summary>
  /// If no tapFunc is set, the click is ignored and the stored state stays unchanged; the other
  /// handlers below follow the same rule.
  /// </summary>
  public void OnClickRegistPreset() {
    if (this.tapFunc != null) {
      m_eButtonState = eTapState.Regist;
      this.tapFunc(this);
    }
  }

  public void OnClickChangePreset() {
    if (this.tapFunc != null) {
      m_eButtonState = eTapState.Change;
      this.tapFunc(this);
    }
  }

  public void OnClickDetailPreset() {
    if (this.tapFunc != null) {
      m_eButtonState = eTapState.Detail;
      this.tapFunc(this);
    }
  }
  public void OnClickChangeName() {
    if (this.tapFunc != null) {
      m_eButtonState = eTapState.NameChange;
      this.tapFunc(this);
    }
  }

  public void OnClickChangeComment() {
    if (this.tapFunc != null) {
      m_eButtonState = eTapState.CommentChange;
      this.tapFunc(this);
    }
  }

  public override void InitDefault() {
  }
  public override void OnTapItem() {
  }
  public override void OnLongTapItem() {
  }
  public override object GetParameter() {
    return m_guildCorpsData;
  }
}
