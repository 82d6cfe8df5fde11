/*
 * Exposes an inspector-assigned UILabel for message text through the Message property.
 */
using UnityEngine;

public class PrincessTalk : MonoBehaviour {
	[SerializeField]
	private UILabel m_Message = null;

	public UILabel Message
	{
		get
		{
			return m_Message;
		}
		set
		{
			m_Message = value;
		}
	}
}
