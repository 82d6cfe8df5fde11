/*
 * A button row with one text label: the text is set through SetButtonText, a click forwards the
 * row to tapFunc, and every BaseGridItem override does nothing.
 */
using UnityEngine;

public class GuildMenuGardenReachPresentAllPresentListGridItem : BaseGridItem
{
  [SerializeField]
  private UILabel m_lblText;

  // Use this for initialization
  void Start () {
	
	}
	
  void OnEnable()
  {
    
  }

  public override void Init (int index, object param, bool reinit = false)
  {

  }

  public override void OnLongTapItem ()
  {
  }

  public override void OnTapItem ()
  {
  }

  public override void InitDefault ()
  {
  }

  /// <summary>
  /// Carries no data, so receivers identify the button by the item itself.
  /// </summary>
  public override object GetParameter ()
  {
    return null;
  }

  public void SetButtonText(string text)
  {
    m_lblText.text = text;
  }

  public void OnClickAllPresent()
  {
    if(this.tapFunc != null)
    {
      this.tapFunc(this);
    }
  }
}
