/*
 * Shows the score multiplier as text and replays the fade tween from its start each time.
 */
using UnityEngine;

/// <summary>
/// コンボが途切れた時に、そのコンボのスコア倍率を表示する演出（ポイントクエスト）
/// </summary>
public class QuestScoreBreak : MonoBehaviour
{
	[SerializeField]
	private UILabel m_Label;
	[SerializeField]
	private TweenAlpha m_Tween;

	public void StartEffect(float bonus)
	{
		// One decimal place: a bonus of 2 shows "x2.0", and 1.5 shows "x1.5".
		m_Label.text = "x" + bonus.ToString("0.0");
		gameObject.SetActive(true);
		// Reset first so a call during a running fade restarts it from the beginning.
		m_Tween.ResetToBeginning();
		m_Tween.PlayForward();
	}
}
