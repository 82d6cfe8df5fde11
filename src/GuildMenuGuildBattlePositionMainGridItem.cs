/*
 * Makes the top row of the placement screen. After the base Init, the row asks the screen for its
 * data through longTapFunc, and the screen fills it in with the Set methods. ItemInit then shows
 * the enemy guild, the front or support label and the leader icon, and it asks for the move area
 * once a unit list is set.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 配置確認画面の先頭の行：相手軍団・自分の部隊・移動範囲と、前衛/サポートの切り替え
/// 画面への問い合わせは長押しのコールバックで送る（GetState で種類を見る）
/// </summary>
public class GuildMenuGuildBattlePositionMainGridItem : BaseListItemContainer
{
	public enum eCallbackKind
	{
		MainItemInitSetting,	// 画面からデータをもらう
		MoveArea,				// 移動範囲を並べてもらう
		OnClickChange,			// 前衛/サポートの切り替え
	}

	[SerializeField] private UILabel	m_lblEnemyGuildName;
	[SerializeField] private UILabel	m_lblFrontSupport;
	[SerializeField] private LoadIcon	m_LoadIcon;
	[SerializeField] private GameObject	m_rootArea;

	private eCallbackKind		m_eState;
	private bool				m_isFront;
	private MatchingData		m_MatchingData;
	private GuildBattleUnitList	m_MyUnitList;
	private long				m_lLeaderUnitId;

	public override IEnumerator Init(int index, object param, bool reinit = false)
	{
		yield return StartCoroutine(base.Init(index, param, reinit));
		// This must run before ItemInit, because the handler sets the fields that ItemInit reads;
		// without longTapFunc the row shows an empty name, the support text and leader id 0.
		SendCallback(eCallbackKind.MainItemInitSetting);
		ItemInit();
	}

	/// <summary>
	/// もらったデータで表示して、移動範囲を並べてもらう
	/// </summary>
	public void ItemInit()
	{
		m_lblEnemyGuildName.text = (m_MatchingData != null) ? m_MatchingData.enemy_guild_name : string.Empty;
		m_lblFrontSupport.text = TextGetter.Get(m_isFront ? "Guild_Battle_Position_Front" : "Guild_Battle_Position_Support");
		m_LoadIcon.SetIconSprite(1, m_lLeaderUnitId, 0);
		// The move area is requested only after the screen has given the row's own unit list.
		if (m_MyUnitList != null)
		{
			SendCallback(eCallbackKind.MoveArea);
		}
	}

	public void OnClickChange()
	{
		SendCallback(eCallbackKind.OnClickChange);
	}

	private void SendCallback(eCallbackKind kind)
	{
		// The kind is set first so the handler can read it through GetState; all three requests
		// share longTapFunc, not tapFunc.
		m_eState = kind;
		if (longTapFunc != null)
		{
			longTapFunc(this);
		}
	}

	public eCallbackKind GetState()						{ return m_eState; }
	public GameObject GetRootArea()						{ return m_rootArea; }
	public void SetFront(bool is_front)					{ m_isFront = is_front; }
	public void SetMatchiData(MatchingData data)		{ m_MatchingData = data; }
	public void SetMyUnitList(GuildBattleUnitList unit)	{ m_MyUnitList = unit; }
	public void SetLeaderUnitId(long leader_unit_id)	{ m_lLeaderUnitId = leader_unit_id; }
}
