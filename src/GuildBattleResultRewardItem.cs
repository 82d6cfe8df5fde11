/*
 * Fills one reward row from a PresentList entry. The title and count come from the entry itself,
 * and the info label comes from the item that PlayerManager finds by present code and id. The icon
 * is loaded from the code, id and slot. GetHeight reports a fixed row height.
 */
using UnityEngine;

public class GuildBattleResultRewardItem : MonoBehaviour {
	[SerializeField]
	private LoadIcon m_LoadIcon;
	[SerializeField]
	private UILabel m_lblTitle;
	[SerializeField]
	private UILabel m_lblInfo;
	[SerializeField]
	private UILabel m_lblValue;
	[SerializeField]
	private UISprite m_sprUnderLine;
	public void Init(PresentList present)
	{
		BaseItem baseItem = SingletonMonoBehaviour<PlayerManager>.Instance.GetItemToPresent(present.present_cd, present.present_id);
		m_lblTitle.text = present.reward_name;
		m_lblInfo.text = baseItem.name;
		m_lblValue.text = present.present_count;
		m_LoadIcon.SetIconSprite(present.present_cd, present.present_id, present.slot_cd);
	}
	public float GetHeight()
	{
		// A constant, so it does not depend on the label contents.
		return 70f;
	}
	public void SetUnderLineDisp(bool disp)
	{
		m_sprUnderLine.gameObject.SetActive(disp);
	}
}
