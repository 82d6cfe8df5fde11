/*
 * Adds a switch between a wall-side and a support-side layout to the party card. The switch button
 * only reports the requested side to the owner, which then calls ChangeLayout on every card so all
 * cards flip together.
 */
using UnityEngine;

/// <summary>
/// 出撃準備の部隊一枚分：ウォール側と支援側の表示を切り替えられる部隊表示
/// </summary>
public class UnitPartyPrepareInit : UnitPartyInitializer
{
	[SerializeField]
	private GameObject m_wallLayout;		//!< ウォール側の表示
	[SerializeField]
	private GameObject m_bulletLayout;		//!< 支援側の表示
	[SerializeField]
	private Transform m_centerLayout;		//!< 部隊の中央部分

	private System.Action<bool> m_callback;	//!< 切り替えボタンが押された（true:ウォール側へ）
	/// <summary>
	/// Starts on the wall side. Only ChangeLayout changes it.
	/// </summary>
	private bool m_isWall = true;

	public void SetCallback(System.Action<bool> callback)
	{
		m_callback = callback;
	}

	/// <summary>ウォール編成ボタンを使えるか</summary>
	public void SetWallEnable(bool enable)
	{
		m_btnKnights.SetActive(enable);
	}

	/// <summary>表示切り替えボタン：切り替えは呼び出し元が全部隊に対して行う</summary>
	public void OnClickChangeLayout()
	{
		if (m_callback != null)
		{
			// Requests the opposite of the side now shown.
			m_callback(!m_isWall);
		}
	}

	/// <summary>
	/// 表示の切り替え. With isAnim the shown side scales in over time seconds; isSe plays the swipe
	/// sound.
	/// </summary>
	public void ChangeLayout(bool toWall, bool isAnim, bool isSe = false, float time = 0.3f)
	{
		m_isWall = toWall;
		GameObject show = toWall ? m_wallLayout : m_bulletLayout;
		m_wallLayout.SetActive(toWall);
		m_bulletLayout.SetActive(!toWall);
		if (isAnim)
		{
			// X starts at 0, so the shown side unfolds sideways to full scale. The hidden side is
			// simply deactivated.
			show.transform.localScale = new Vector3(0f, 1f, 1f);
			TweenScale.Begin(show, time, Vector3.one);
		}
		if (isSe)
		{
			OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Common_Swipe);
		}
	}

	/// <summary>中央部分の高さを合わせる</summary>
	public void ChangeCenterLayout(float posY)
	{
		Vector3 pos = m_centerLayout.localPosition;
		// Only Y changes. X and Z are kept.
		m_centerLayout.localPosition = new Vector3(pos.x, posY, pos.z);
	}
}
