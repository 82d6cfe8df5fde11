/*
 * Shows the continue window's score, build, coin and three treasure counts in NGUI labels, and
 * toggles a moon background sprite.
 */
using UnityEngine;

public class QuestContinue : MonoBehaviour
{
    /// <summary>
    /// Values shown by UpdateContinueWindow; treasures must hold at least three entries.
    /// </summary>
    public struct ContinueInfo
    {
        public int score;
        public int build;
        public int coin;
        public int[] treasures;
    }

    [SerializeField] private UILabel m_ScoreLabel;
    [SerializeField] private UILabel m_BuildLabel;
    [SerializeField] private UILabel m_CoinLabel;
    [SerializeField] private UILabel[] m_TreasureLabels;
    
    [SerializeField] private UISprite m_MoonBackground;

    public void UpdateContinueWindow(ContinueInfo info)
    {
        m_ScoreLabel.text = info.score.ToString();
        m_BuildLabel.text = info.build.ToString();
        m_CoinLabel.text = info.coin.ToString();
        // Only indices 0 to 2 are read, so m_TreasureLabels and info.treasures each need at least
        // three elements; a shorter array throws IndexOutOfRangeException.
        m_TreasureLabels[0].text = info.treasures[0].ToString();
        m_TreasureLabels[1].text = info.treasures[1].ToString();
        m_TreasureLabels[2].text = info.treasures[2].ToString();
    }

    public void ActiveMoonBackground(bool active)
    {
        m_MoonBackground.gameObject.SetActive(active);
    }
}
