/*
 * Fills one battle record row with a title, the count with the rank in brackets, and a background
 * shown only on even rows.
 */
using UnityEngine;


public class GuildMenuGuildBattleRecordItem : MonoBehaviour
{
	[SerializeField] private UILabel m_lblTitle;
	[SerializeField] private UILabel m_lblInfo;
	[SerializeField] private UISprite m_sprBg;

	public void Init( int index, RecordList record )
	{
		m_sprBg.enabled = ( ( index % 2 == 0 ) ? true : false );

		m_lblTitle.text = record.record_name;
		// For example, count 12 and rank 3 show as 12[3].
		m_lblInfo.text = record.count + "[" + record.rank + "]";
	}

	public int GetHeight()
	{
		return m_sprBg.height;
	}


} // class
