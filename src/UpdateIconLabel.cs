/*
 * Shows a label that cycles through the strings given to SetText. Each frame, both the index and
 * the alpha come from the manager.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 複数の文字列を UpdateIconLabelManager の周期で切り替えて表示するラベル（UpdateIconSprite のラベル版）
/// </summary>
public class UpdateIconLabel : MonoBehaviour
{
	[SerializeField]
	private UILabel					m_label			= null;
	[SerializeField]
	private UpdateIconLabelManager	m_mgr			= null;

	int								index;
	ArrayList						texts			= null;

	void Awake()
	{
		if( m_label == null ){
			// Falls back to the label on this object and to the singleton manager when none is
			// assigned.
			m_label		= GetComponent<UILabel>();
		}
		if( m_mgr == null ){
			m_mgr		= SingletonMonoBehaviour<UpdateIconLabelManager>.Instance;
		}
	}

	void Update()
	{
		// 文字列が渡されるまでは今の表示のまま
		if( texts == null || texts.Count == 0 )
			return;

		Color	color		= m_label.color;
		// Example: a manager index of 5 with two strings shows texts[1].
		color.a				= m_mgr.ResultValue(out index);
		m_label.color		= color;

		// 管理クラスの番号を文字列数で回す
		m_label.text		= texts[ index % texts.Count ].ToString();
	}

	/// <summary>
	/// 切り替える文字列を設定する
	/// </summary>
	public void SetText( ArrayList list )
	{
		texts	= list;
	}
}
