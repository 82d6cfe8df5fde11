/*
 * Shows a skill count, hiding the object when the count is zero or negative.
 */
using UnityEngine;

public class SkillCounter : MonoBehaviour
{
	// Counter Text
	[SerializeField]
	private UILabel m_CountLabel;

	public void UpdateLabel(int num)
	{
		if(num <= 0){
			SetActive(false);
		}else {
			SetActive(true);
		}
		// Text is set even when hidden.
		m_CountLabel.text = num.ToString();
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}

}
