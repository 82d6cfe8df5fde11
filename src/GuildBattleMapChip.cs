/*
 * Represents one cell of the guild battle map. Awake sizes its sprites and collider to the
 * manager's cell size. It turns press, drag-out and click events into tap and long-tap callbacks,
 * which are shared by all cells through static delegates. ChangeThip restyles the cell for its
 * highlight type. A 14-slot array, indexed by abnormal state code, holds effect objects, and
 * Update rotates which active one is shown every two seconds. Queries inspect child
 * GuildBattleChip units against the manager's own guild id.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildBattleMapChip : MonoBehaviour
{
    [SerializeField] protected BoxCollider	m_Box2D;	// 自身の当たり判定
    [SerializeField] protected UISprite		m_Sprite;	// 自身のSprite
	[SerializeField] UILabel				m_lblAreaNo; // エリア番号テキスト
    [SerializeField] protected UISprite m_BackGroundSprite;    // アクションエリア時からある背景表示用Sprite
    [SerializeField] UILabel m_BackGroundLblAreaNo; // 背景用のエリア番号テキスト
    [SerializeField] UIPanel m_MapPanel;

	/// <summary>
	/// Read only by IsHaveMapChipEffectCd; nothing in this class adds to it, so callers fill it.
	/// </summary>
	public List<int>		m_lMapChipEffectCds = new List<int>();

	// エフェクト再生中の異常状態cd(複数エフェクトを再生状態にするとUI表示がおかしくなる為)
	protected int m_nPlayEffectIndex;
	// 異常状態エフェクト
	public PoolObject[] m_objAbnormalStateEffectList;
    bool m_isResetInit = true;  // Resetを初期化したかどうか

	/// <summary>
	/// Countdown in seconds to the next effect switch. It starts at zero, so the first Update
	/// switches at once.
	/// </summary>
	protected float m_fStateEffectChangeTime;

	// const変数.
	const float CONST_UPDATE_ABNORMAL_EFFECT_TIME = 2f; // 異常状態エフェクト切り替え時間

	// マップチップの状態
	public enum eThipType
	{
		Default = 0,			// 基本状態
		Move,					// 移動範囲
		MovePlus,				// 移動範囲(+攻撃範囲)
		MoveDisabled,			// 移動エリア(何かが上に乗っているので移動できない状態)
		MovePlusDisabled,		// 移動エリア(+攻撃エリア)(何かが上に乗っているので移動できない状態)
		Attack,					// 攻撃エリア
		AttackDisabled,			// 攻撃エリア(何かが上に乗っているので攻撃できない状態)
		Reinforcement,			// 援護エリア
		Interference,			// 妨害エリア
		DispMoveArea,			// 移動範囲予測エリア

		Num,
	}
	/// <summary>
	/// Static, so one handler serves every cell; setting a new one replaces the old one, and null
	/// means taps do nothing.
	/// </summary>
	private static System.Action<GuildBattleMapChip> s_ClickCallback = null;
	private static System.Action<GuildBattleMapChip> s_LongTapCallback = null;

	eThipType m_eThipType = eThipType.Default;
	bool m_IsTap = false;	// タップしたかどうか
	int m_No = 0;
	public uint m_status;
	/// <summary>
	/// Holds the realtimeSinceStartup value at the moment the press began, which Update compares
	/// against for the long-tap threshold.
	/// </summary>
	float m_fLastTapTime = 0;	// 最後にタップしてからの時間
	bool m_IsPressing = false;	// 押下中かどうか

	public static void SetClickCallback( System.Action<GuildBattleMapChip> callback ) {
		s_ClickCallback = callback;
	}

	public static void SetLongTapCallback( System.Action<GuildBattleMapChip> callback ) {
		s_LongTapCallback = callback;
	}

	// Use this for initialization
	void Awake()
	{
		// Width and height both come from CONST_MAP_CELL_SIZE, so the cell, its background and its
		// collider are all the same square; the collider has zero depth.
		m_Sprite.width = GetWidth();
		m_Sprite.height = GetHeight();
        m_BackGroundSprite.width = GetWidth();
        m_BackGroundSprite.height = GetHeight();
        m_Box2D.size = new Vector3(m_Sprite.width, m_Sprite.height, 0.0f);
		ResetParameter();
	}

	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		// A long tap fires once per press: clearing m_IsTap stops a repeat and also stops the
		// later OnClick from firing a click. Example: pressed at 10.0 s, the first Update at or
		// after 10.5 s fires it.
		if( m_IsTap && m_IsPressing ) {
			float fTime = TimeManager.realtimeSinceStartup - m_fLastTapTime;
			if( fTime >= 0.5f ) {
				m_IsTap = false;
				if( s_LongTapCallback != null ) s_LongTapCallback(this);
			}
		}
		AbnormalStateEffectUpdate();
	}

	void OnClick()
	{
		// A click only fires if the tap was not used up by a long tap or cancelled by OnDragOut.
		// The flag is cleared either way.
		if( m_IsTap && s_ClickCallback != null )
			s_ClickCallback(this);

		m_IsTap = false;
	}

	// 横幅
	public int GetWidth(){ return GuildBattleManager.CONST_MAP_CELL_SIZE; }
	// 縦幅
	public int GetHeight(){ return GuildBattleManager.CONST_MAP_CELL_SIZE; }

	public void SetNo(int no)
	{
		m_No = no;
	}
	public int GetNo() { return m_No; }

	// マスの色（配置画面で置けるマスは白）
	public void ChangeColor(Color color) { m_Sprite.color = color; }
	public Color GetColor() { return m_Sprite.color; }

	public void SetAreaNo(string text)
	{
		m_lblAreaNo.text = text;
		m_BackGroundLblAreaNo.text = text;
	}
	// 初期値にリセット
	public void Reset()
	{
        // When m_isResetInit is set, the background object is turned off and on again, which runs
        // its disable/enable handlers, before the cell returns to Default.
        if( m_isResetInit )
        { // 初期化して良い場合
            m_BackGroundSprite.gameObject.SetActive(false);
            m_BackGroundSprite.gameObject.SetActive(true);
        }
		ChangeThip(eThipType.Default);
	}

	public virtual void ResetParameter()
	{
		m_nPlayEffectIndex = 0;
		// One slot per abnormal state code, 0 to 13. HaveAbnormalStateObject and the rotation
		// logic index this array directly.
		m_objAbnormalStateEffectList = new PoolObject[14];
	}
    ///<summary>
    ///エフェクトを再生するかどうかの設定
    ///</summary>
    public bool m_isEffectPlay = true;

	// 種類変更
	public void ChangeThip( eThipType type, int addDepth = 0 )
	{
		m_eThipType = type;
		// DispMoveArea has no case here, so it keeps the previous sprite name, depth and label
		// visibility and only turns yellow below. Attack, Reinforcement and Interference draw at
		// depth 4 and hide the area number.
		switch( type ) {
		case eThipType.Default:
			m_Sprite.spriteName = "guildbattle_other_panel01";
			m_Sprite.depth = -2;
			m_lblAreaNo.gameObject.SetActive(true);
			break;
		case eThipType.Move:
		case eThipType.MoveDisabled:
			m_Sprite.spriteName = "guildbattle_other_panel02";
			m_Sprite.depth = -2;
			m_lblAreaNo.gameObject.SetActive(true);
			break;
		case eThipType.MovePlus:
		case eThipType.MovePlusDisabled:
			m_Sprite.spriteName = "guildbattle_other_panel05";
			m_Sprite.depth = -2;
			m_lblAreaNo.gameObject.SetActive(true);
			break;
		case eThipType.Attack:
		case eThipType.AttackDisabled:
			m_Sprite.spriteName = "guildbattle_other_panel03";
			m_Sprite.depth = 4;
			m_lblAreaNo.gameObject.SetActive(false);
			break;
		case eThipType.Reinforcement:
			m_Sprite.spriteName = "guildbattle_other_panel06";
			m_Sprite.depth = 4;
			m_lblAreaNo.gameObject.SetActive(false);
			break;
		case eThipType.Interference:
			m_Sprite.spriteName = "guildbattle_other_panel07";
			m_Sprite.depth = 4;
			m_lblAreaNo.gameObject.SetActive(false);
			break;
		}

        // The background sprite mirrors the main sprite's name, depth and colour, so both always
        // look the same.
        m_BackGroundSprite.spriteName = m_Sprite.spriteName;
        m_BackGroundSprite.depth = m_Sprite.depth;

        if (m_Sprite.gameObject.activeSelf == false)
        {
            m_Sprite.gameObject.SetActive(true);
        }

		// The offset is added after the base depth, e.g. Attack with addDepth 2 gives depth 6 for
		// both sprites and the panel.
		if( addDepth != 0 ) {
			m_Sprite.depth += addDepth;
            m_BackGroundSprite.depth = m_Sprite.depth;
		}

        // Only in single battle is the panel layer switched. Highlighted cells go to
        // EffectAnimation with sortingOrder -1, and Default returns to BaseUI with 0; otherwise
        // the layer is left as it is.
        if (SingletonMonoBehaviour<GuildBattleManager>.Instance.IsSingleBattle())
        {
            if (type != eThipType.Default)
            { // ハイライト(タップ可能)状態にあるか
                m_MapPanel.gameObject.layer = LayerMask.NameToLayer("EffectAnimation");
                m_MapPanel.sortingOrder = -1;
            }
            else if (type == eThipType.Default)
            { // デフォルト状態にあるか
                m_MapPanel.gameObject.layer = LayerMask.NameToLayer("BaseUI");
                m_MapPanel.sortingOrder = 0;
            }
        }

        m_MapPanel.depth = m_Sprite.depth;

		switch( type ) {
		case eThipType.DispMoveArea:
			m_Sprite.color = Color.yellow;
			break;
		case eThipType.MoveDisabled:
		case eThipType.MovePlusDisabled:
		case eThipType.AttackDisabled:
			// Disabled variants keep their normal sprite but are dimmed to grey.
			m_Sprite.color = new Color(0.3f, 0.3f, 0.3f);
			break;
		default:
			m_Sprite.color = Color.white;
			break;
		}
        m_BackGroundSprite.color = m_Sprite.color;
    }

	// 状態取得
	public eThipType GetThipType()
	{
		return m_eThipType;
	}

	// 上に乗っているユニットが死んでいるかどうか
	public bool CheckDeathUnit()
	{
		// Child chips are found including inactive ones, so a hidden dead unit still counts.
		GuildBattleChip[] aChip = GetBattleChips();
		if( aChip != null ) {
			for( int i=0;i<aChip.Length;++i ) {
				if( aChip[i].IsDeath() ) return true;
			}
		}
		return false;
	}

	/////////////////////////////////////////////
	// 判定系

	public bool IsActionArea() { return (m_eThipType != eThipType.Default); }
	/// <summary>
	/// IsMoveArea leaves out the disabled variants, while IsAttackArea includes AttackDisabled.
	/// </summary>
	public bool IsMoveArea(){ return (m_eThipType == eThipType.Move || m_eThipType == eThipType.MovePlus); }
	public bool IsAttackArea(){ return (m_eThipType == eThipType.Attack || m_eThipType == eThipType.AttackDisabled); }

	public GuildBattleChip[] GetBattleChips()
	{
		// Passing true includes inactive children. With no children the result is an empty array,
		// so the null checks in callers simply pass.
		return GetComponentsInChildren<GuildBattleChip>(true);
	}

	public bool IsThereEnemyUnit()
	{
		GuildBattleChip[] aChip = GetBattleChips();
		if( aChip != null ) {
			long guildId = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId();
			for( int i=0;i<aChip.Length;++i ) {
				GuildBattleChip chip = aChip[i];
				// Chips with a negative map chip id are skipped; any other guild id counts as
				// enemy.
				if( chip.GetMapChipId() >= 0 && chip.GetGuildId() != guildId ) return true;
			}
		}
		return false;
	}

	public bool IsThereTeamUnit()
	{
		GuildBattleChip[] aChip = GetBattleChips();
		if( aChip != null ) {
			long guildId = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId();
			for( int i=0;i<aChip.Length;++i ) {
				GuildBattleChip chip = aChip[i];
				if( chip.GetMapChipId() >= 0 && chip.GetGuildId() == guildId ) return true;
			}
		}
		return false;
	}

	void OnPress( bool pressed )
	{
		// The tap timer starts only on the change from released to pressed, so repeated
		// pressed=true events do not restart it.
		if( !m_IsPressing && pressed ) {
			m_IsTap = true;
			m_fLastTapTime = TimeManager.realtimeSinceStartup;
		}
		m_IsPressing = pressed;
	}

	void OnDragOut( GameObject go )
	{
		// Dragging off this cell cancels the tap, so neither a click nor a long tap follows.
		if( m_IsTap && go == this.gameObject ) {
			m_IsTap = false;
		}
	}

	// 異常状態エフェクト切り替え
	void AbnormalStateEffectUpdate()
	{
		m_fStateEffectChangeTime -= TimeManager.deltaTime;
		if(m_fStateEffectChangeTime > 0)
		{ // 時間になるまで切り替えしない
			return;
		}
		else 
		{ // 時間になったので切り替え
			m_fStateEffectChangeTime = 0;
			int num = 0;
			int index = 0;
			// Counts slots whose effect is in use. index ends as the highest such slot, or 0 if
			// none are in use.
			for( int i=0; i<m_objAbnormalStateEffectList.Length; ++i ) { // オブジェクト数分切り替わり確認
				if( !HaveAbnormalStateObject((GuildBattleConst.eAbnormalStateCd)i) ) continue; // オブジェクト入ってないのスルー
				if( m_objAbnormalStateEffectList[i].IsUsed() ) { // オブジェクト表示状態
					index = i;
					num++;
				}
			}

			// With zero or one active effect, that slot becomes current and is shown. Animator
			// effects are switched off and on to restart every 2 s. Example: only slot 5 in use
			// gives index 5.
			if( num < 2 ) { // 切り替わり条件を確認
				if( index != m_nPlayEffectIndex ) {
					m_nPlayEffectIndex = index;
					if( HaveAbnormalStateObject((GuildBattleConst.eAbnormalStateCd)m_nPlayEffectIndex) && m_objAbnormalStateEffectList[m_nPlayEffectIndex].IsUsed() )
						m_objAbnormalStateEffectList[m_nPlayEffectIndex].ObjectActive(true);
				}
				if( m_objAbnormalStateEffectList[m_nPlayEffectIndex] != null && m_objAbnormalStateEffectList[m_nPlayEffectIndex].IsAnimator() ) { // 再生し直す必要のあるものか(アニメーター設定しているかどうか)
					m_objAbnormalStateEffectList[m_nPlayEffectIndex].ObjectActive(false);
					m_objAbnormalStateEffectList[m_nPlayEffectIndex].ObjectActive(true);
				}
				m_fStateEffectChangeTime = CONST_UPDATE_ABNORMAL_EFFECT_TIME;
			}
			else {
				if( HaveAbnormalStateObject((GuildBattleConst.eAbnormalStateCd)m_nPlayEffectIndex) )
					m_objAbnormalStateEffectList[m_nPlayEffectIndex].ObjectActive(false);
				ChangeAbnormalEffect(m_nPlayEffectIndex==0?13:m_nPlayEffectIndex);
				m_fStateEffectChangeTime = CONST_UPDATE_ABNORMAL_EFFECT_TIME;
			}
		}
	}

	// 異常状態エフェクト切り替え
	void ChangeAbnormalEffect( int index )
	{
		// Slot 13 wraps to 0 before the increment, so stepping cycles through 1..13 and never
		// lands on 0. Unused slots recurse onward until the stop index is reached. Example:
		// current 3 with slots 3 and 7 in use skips 4 to 6 and shows 7.
		if( m_nPlayEffectIndex >= 13 )
			m_nPlayEffectIndex = 0;
		m_nPlayEffectIndex++;
		if( HaveAbnormalStateObject((GuildBattleConst.eAbnormalStateCd)m_nPlayEffectIndex) && m_objAbnormalStateEffectList[m_nPlayEffectIndex].IsUsed() )
			m_objAbnormalStateEffectList[m_nPlayEffectIndex].ObjectActive(true);
		else
		{ // オブジェクトがない場合スルー(エフェクトが一つでもあれば問題なく動くし、エフェクトがない時は無限ループから出られないので)
			if( index == m_nPlayEffectIndex ) return;
			ChangeAbnormalEffect(index);
		}
	}

	#region エフェクト系
	// エフェクトを持っているかどうか
	public bool IsHaveMapChipEffectCd( int cd )
	{
		bool bRet = true;

		// Comparing with true gives the same result as Contains alone.
		return m_lMapChipEffectCds.Contains( cd ) == bRet;
	}

	// 指定の異常状態オブジェクトを持っているか
	public bool HaveAbnormalStateObject(GuildBattleConst.eAbnormalStateCd cd)
	{
		return m_objAbnormalStateEffectList[(int)cd] != null;
	}

	// 異常状態オブジェクト設定(エフェクトobj, どの異常状態か)
	public void SetAbnormalStateObject(PoolObject obj, GuildBattleConst.eAbnormalStateCd cd)
	{
		// Unlocks the pool object previously in the slot and locks the new one; passing null just
		// empties the slot.
		if( m_objAbnormalStateEffectList[(int)cd] != null ) m_objAbnormalStateEffectList[(int)cd].UnLock();
		m_objAbnormalStateEffectList[(int)cd] = obj;
		if( m_objAbnormalStateEffectList[(int)cd] != null ) m_objAbnormalStateEffectList[(int)cd].Lock();
	}

	// 異常状態アップデート
	public void UpdateAbnormalStateObject(bool isPlay, GuildBattleConst.eAbnormalStateCd cd)
	{
		if( !HaveAbnormalStateObject( cd ) ) return;

		// A newly started effect hides the one currently shown and becomes current, so the latest
		// started state is displayed first.
		if( m_isEffectPlay && isPlay && !m_objAbnormalStateEffectList[(int)cd].IsUsed() )
		{ // エフェクト再生
			m_objAbnormalStateEffectList[(int)cd].StartUse(null, Vector3.zero, this.gameObject);
			if( HaveAbnormalStateObject((GuildBattleConst.eAbnormalStateCd)m_nPlayEffectIndex) )
				m_objAbnormalStateEffectList[m_nPlayEffectIndex].ObjectActive(false);
			m_nPlayEffectIndex = (int)cd;
		}
        else if( !isPlay && m_objAbnormalStateEffectList[(int)cd].IsUsed() )
		{ // エフェクト終了
			m_objAbnormalStateEffectList[(int)cd].UnUsed(false);
		}
        else if (!m_isEffectPlay && m_objAbnormalStateEffectList[(int)cd].IsUsed()) { // 各キャラの動きの際には、エフェクトを表示させないようにする
            m_objAbnormalStateEffectList[(int)cd].UnUsed(false);
        }
	}

	// 異常状態アップデート(効果なし)
	public void UpdateAbNormalStateObjectAllNone()
	{
		// Stops every running effect but leaves the objects in their slots, so they can be started
		// again later.
		for( int i=0; i<m_objAbnormalStateEffectList.Length; ++i ) { // オブジェクト数分切り替わり確認
			if( !HaveAbnormalStateObject((GuildBattleConst.eAbnormalStateCd)i) ) continue; // オブジェクト入ってないのスルー
			if( m_objAbnormalStateEffectList[i].IsUsed() ) { // オブジェクト表示状態
				m_objAbnormalStateEffectList[i].UnUsed(false);
			}
		}
	}

	public UISprite GetSprite()
	{
		return m_Sprite;
	}
	#endregion
}
