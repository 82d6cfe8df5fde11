/*
 * Links the one serialized status grid item to this container when it wakes, so the item can reach
 * the container that holds it.
 */
using UnityEngine;

public class PanelStatusListGridItemContainer : GridListItemContainer
{
	// 内部プロパティ
	[SerializeField]
	private PanelStatusGridItem m_PanelStatusGridItem;	// パネルステータスアイテム(常時1つのみ使用)

	private void Start() {
	}
	
	private void Update() {
	}
	
	/// <summary>
	/// 表示状態切り替え時
	/// </summary>
	private void OnEnable() {
	}

	void Awake()
	{
		m_PanelStatusGridItem.m_ParentContainer = this;
	}

	private void SetCollSize()
	{
	}
}
