/*
 * Two components that show guild-battle MVP results. GuildMenuGuildBattleMvpInfo shows one
 * record's name and count. GuildMenuGuildBattleMvpUserInfo shows a user's name, rank crown, leader
 * icon and grade. It stacks one info row per mvp_list entry under m_rootMvpInfo with 9-unit gaps.
 * Depending on which is taller, it then centres the list on the icon or the icon on the list.
 * GetHeight is read from the underline position, and OnClick passes the component to the callback
 * given to Init.
 */
using UnityEngine;

public class GuildMenuGuildBattleMvpInfo : MonoBehaviour 
{
  [SerializeField]
  private UILabel m_lblTitle;

  [SerializeField]
  private UILabel m_lblValue;

  public void Init(GuildMvpList data) 
  {
    m_lblTitle.text = data.record_name;
    m_lblValue.text = data.count.ToString();
  }

  public int GetHeight()
  {
    // The height is the negated bottom edge of the title's drawn area, measured from its pivot.
    return (int)(-m_lblTitle.drawingDimensions.y);
  }
}

public class GuildMenuGuildBattleMvpUserInfo : MonoBehaviour 
{
  [SerializeField]
  private GuildMenuGuildBattleMvpInfo m_prefabMvpInfo;

  [SerializeField]
  private GameObject m_rootMvpInfo;

  [SerializeField]
  private UILabel m_lblUserName;
  
  [SerializeField]
  private UISprite m_sprRanking;

  [SerializeField]
  private UISprite m_sprGrade;

  [SerializeField]
  private UISprite m_sprUnderLine;

  [SerializeField]
  private UISprite m_sprIcon;
  
  [SerializeField]
  private LoadIcon m_LoadIcon;

  private GuildUserMvp m_User;
  private System.Action<GuildMenuGuildBattleMvpUserInfo> m_Callback;

  public GuildUserMvp GetUser() 
  {
    return m_User;
  }

  public void Init(int ranking, GuildUserMvp user, System.Action<GuildMenuGuildBattleMvpUserInfo> callback) 
  {
    m_User = user;
    m_Callback = callback;

    m_lblUserName.text = user.user_name;

	// Ranking 1 gets gold and 2 silver; every other value, including 0, gets brown.
	switch(ranking)
	{
		case 1: m_sprRanking.spriteName = "guildbattleresult_other_clowngold01"; break;
		case 2: m_sprRanking.spriteName = "guildbattleresult_other_clownsilver01"; break;
		default: m_sprRanking.spriteName = "guildbattleresult_other_clownbrown01"; break;
	}

    
	m_LoadIcon.SetIconSprite(1, user.leader_unit_id, 0);
    m_sprGrade.spriteName = GuildDataManager.GetGradeRankIconSpriteName(user.grade_cd);

    int height;
    var posy = 0f;

    for (int j = 0; j < user.mvp_list.Count; ++j) 
    {
      var prefab = Instantiate(m_prefabMvpInfo) as GuildMenuGuildBattleMvpInfo;
      prefab.gameObject.SetActive(true);
      prefab.transform.AttachParent(m_rootMvpInfo);
      prefab.transform.SetPosY(posy);

      prefab.Init(user.mvp_list[j]);

      // Each row moves the next one down by its own height plus a 9-unit gap.
      posy -= prefab.GetHeight() + 9;
    }

    // The trailing gap is removed. Example: two rows of height 30 leave posy at -78, so the height
    // is 69. An empty list gives -9.
    height = (int)(-posy) - 9;

    // If the icon is at least as tall as the list, the list root is raised by half the list height
    // relative to the icon (69 >> 1 = 34). Otherwise the icon is moved to the list's midpoint and
    // the underline goes 10 units below the list.
    if (m_sprIcon.height >= height)
    {
      m_rootMvpInfo.transform.SetPosY(m_LoadIcon.transform.GetPosY() + (height >> 1));
    }
    else
    {
      posy = m_rootMvpInfo.transform.GetPosY();
      m_LoadIcon.transform.SetPosY(posy - (height >> 1));
      m_sprUnderLine.transform.SetPosY(posy - height - 10f);
    }
  }

  public int GetHeight()
  {
    // This assumes the underline sits below the origin, so its negated y is the block height.
    return (int)(-m_sprUnderLine.transform.GetPosY());
  }

  public void SetUnderLineEnabled(bool isEnabled)
  {
    m_sprUnderLine.enabled = isEnabled;
  }

  public void OnClick()
  {
    // Init must have run with a non-null callback before any click.
    m_Callback(this);
  }
}
