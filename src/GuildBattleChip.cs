/*
 * Drives one unit icon on the guild battle map. It shows the support count, the block or help
 * sprite and the name plate, and it plays shake animations. It also holds pooled effect objects:
 * one chain tile and one slot per abnormal state, with the state code as the array index. Awake
 * calls ResetParameter, so the abnormal slot array exists before any other call. Pooled objects
 * are locked when stored and unlocked when replaced. In single battles, Update rotates which
 * active abnormal effect is shown every two seconds, using m_nPlayEffectIndex as the shared
 * cursor.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GuildBattleChip : MonoBehaviour
{
	public enum ChipViewCd : int
	{
		Visible = 0,			// 表示
		LeftUnVisible,			// 左側に非表示(半分以上が範囲外)
		RightUnVisible,			// 右側に非表示(半分以上が範囲外)
	}

	/// <summary>
	/// Side length in pixels of the support icon and its frame; UpdateSymolSupport offsets the icon
	/// by half of it (30 &gt;&gt; 1 = 15).
	/// </summary>
	private const int			CONST_SYMBOL_SUPPORT_SIZE = 30;
	/// <summary>
	/// Seconds between abnormal-effect rotations in AbnormalStateEffectUpdate.
	/// </summary>
	private const float			CONST_UPDATE_ABNORMAL_EFFECT_TIME = 2.0f;
	/// <summary>
	/// Added to the name label's starting depth so the shown name draws above other widgets in
	/// single battles.
	/// </summary>
	private const int 			CONST_NAME_ADD_DEPTH = 100000;
	/// <summary>
	/// Length of the abnormal slot array; any state code cast to int must stay below this or
	/// indexing throws.
	/// </summary>
	private const int			CONST_ABNORMAL_STATE_NUM = 14;
	/// <summary>
	/// Wrap point of the rotation cursor in ChangeAbnormalEffect.
	/// </summary>
	private const int			CONST_ABNORMAL_STATE_LAST_INDEX = 13;

	// 支援数
	[SerializeField] protected UILabel m_lblSupportNum;
	// ネームプレート
	[SerializeField] protected UILabel m_lblUnitName;
	// ゲージ
	[SerializeField] protected UISlider m_uiHpGauge;
	// 支援アイコン
	[SerializeField] protected UISprite m_sprSymbolSupport;
	[SerializeField] protected UISprite m_sprSymbolSupportFrame;
	// ゲージ前景(ゲージの見た目を段階によってかえて描画順を利用するために必要)
	[SerializeField] protected UISprite m_sprGaugeForeground;
	// ブロックorお願い
	[SerializeField] protected UISprite m_sprBlock;
	// ターゲットマーカー
	[SerializeField] protected UISprite m_sprTargetMarker;
	[SerializeField] protected DecorationUI m_Sprite;
	// Unit反応モーション用
	[SerializeField] protected Animator m_animShake;
	
	[SerializeField] protected int m_PlusRenderQueue = 20;

	// 行動中フラグ[移動中はtrue]
	protected bool	m_isMove;
	// マップチップ番号
	protected int m_nMapChipId;
	// 支援アイコンパーツ
	protected DecorationParts m_SupportParts;
	// チェインタイルオブジェクト
	protected PoolObject m_objChainTile;
	// 異常状態オブジェクト
	protected PoolObject[] m_objAbnormalStateEffectList;
	// 異常状態 切り替え時間
	protected float m_fStateEffectChangeTime;
	// 異常状態 現在再生しているIndex
	protected int m_nPlayEffectIndex;
	// 所属しているギルドのユニークID
	protected long m_nGuildId;
	// Bounds
	protected Bounds m_bounds;
	// ユニットが検索された時の表示状態
	private int m_nViewCd;
	
	// ネームプレート　値
	private int				m_defaultLblNameDepth;

	/// <summary>
	/// Used by IsDeath to look up this unit's info; reset to 0.
	/// </summary>
	protected long m_lUsrUserId;

	protected Vector2 m_vStartPos;	// 開始位置記憶
	
	#region cache

	/// <summary>
	/// Allocating the slot array here, rather than in Start, lets other code call the abnormal
	/// setters right after instantiation.
	/// </summary>
	private void Awake()
	{
		ResetParameter();
	}

	/// <summary>
	/// 開始処理
	/// </summary>
	private void Start()
	{
		if(m_lblUnitName != null)
		{
			// Starting depth saved so DisPlayName can raise the label relative to its own depth.
			m_defaultLblNameDepth = m_lblUnitName.depth;
		}
		m_sprSymbolSupport.width = CONST_SYMBOL_SUPPORT_SIZE;
		m_sprSymbolSupport.height = CONST_SYMBOL_SUPPORT_SIZE;
		m_sprSymbolSupportFrame.width = CONST_SYMBOL_SUPPORT_SIZE;
		m_sprSymbolSupportFrame.height = CONST_SYMBOL_SUPPORT_SIZE;
		// May be null; UpdateSymolSupport checks it before positioning.
		m_SupportParts = m_Sprite.GetParts("sprSymbolSupport");
		// Bounds are computed once here from the child widgets; GetBounds returns this value and
		// does not recalculate it.
		m_bounds = NGUIMath.CalculateRelativeWidgetBounds(transform);
	}
	
	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		OnUpdate();
		// Abnormal effect rotation runs only in single battles.
		if (SingletonMonoBehaviour<GuildBattleManager>.Instance.IsSingleBattle())
		{
			AbnormalStateEffectUpdate();
		}
	}

	/// <summary>
	/// アクティブ時の処理
	/// </summary>
	protected virtual void OnEnable()
	{
		// Keeps a reused chip idle; ShakeAnimStart only starts when the animator is disabled.
		if (m_animShake != null && m_animShake.enabled)
		{
			m_animShake.enabled = false;
		}
	}
	
	/// <summary>
	/// 非アクティブ時の処理
	/// </summary>
	private void OnDisable()
	{
		// A chip disabled mid-move clears the flag and puts the sprite back at zero, so it does
		// not reappear offset.
		if(m_isMove)
		{
			m_isMove = false;
			m_Sprite.transform.SetPos(Vector3.zero);	// 位置を戻しておく
		}
		
		if (m_animShake != null && m_animShake.enabled)
		{
			m_animShake.enabled = false;
		}
	}
	
	#endregion cache

	#region function

	/// <summary>
	/// 更新
	/// </summary>
	public virtual void OnUpdate()
	{
		
	}

	/// <summary>
	/// Chip側に存在するエフェクトチェック
	/// </summary>
	public bool HaveChainTileObject()
	{
		return !(m_objChainTile == null);
	}

	/// <summary>
	/// AbnormalStateオブジェクトチェック
	/// </summary>
	public bool HaveAbnormalStateObject(GuildBattleConst.eAbnormalStateCd cd)
	{
		// The code is used directly as the array index.
		return !(m_objAbnormalStateEffectList[(int)cd] == null);
	}
	
	/// <summary>
	/// ChainTileオブジェクトの設定
	/// </summary>
	public void SetChainTileObject(PoolObject obj)
	{
		// The previous object is unlocked before replacement; passing null just releases the
		// current one.
		if (m_objChainTile != null)
		{
			m_objChainTile.UnLock();
		}
		
		m_objChainTile = obj;
		if (m_objChainTile != null)
		{
			m_objChainTile.Lock();
		}
	}

	/// <summary>
	/// ChainTileオブジェクトの更新
	/// </summary>
	public void UpdateChainTileObject(bool isPlay)
	{
		if (!HaveChainTileObject()) { return; }
		// Starting only when unused and stopping only when used makes repeated calls with the same
		// flag do nothing.
		if (isPlay && !m_objChainTile.IsUsed())
		{
			m_objChainTile.StartUse(null, Vector3.zero, gameObject);
		}
		else if (!isPlay && m_objChainTile.IsUsed())
		{
			m_objChainTile.UnUsed(false);
		}
	}
	
	/// <summary>
	/// Abnormalオブジェクトの設定
	/// </summary>
	public void SetAbnormalStateObject(PoolObject obj, GuildBattleConst.eAbnormalStateCd cd)
	{
		if (m_objAbnormalStateEffectList[(int)cd] != null)
		{
			m_objAbnormalStateEffectList[(int)cd].UnLock();
		}
		
		m_objAbnormalStateEffectList[(int)cd] = obj;
		if (m_objAbnormalStateEffectList[(int)cd] != null)
		{
			m_objAbnormalStateEffectList[(int)cd].Lock();
		}
	}

	/// <summary>
	/// Abnormalオブジェクトの更新
	/// </summary>
	public void UpdateAbnormalStateObject(bool isPlay, GuildBattleConst.eAbnormalStateCd cd)
	{
		if (!HaveAbnormalStateObject(cd)) { return; }
		if (isPlay && !m_objAbnormalStateEffectList[(int)cd].IsUsed())
		{
			m_objAbnormalStateEffectList[(int)cd].StartUse(null, Vector3.zero, gameObject);
			// Starting a new effect hides the one currently shown, so the newest effect becomes
			// visible and the cursor moves to it.
			if (m_nPlayEffectIndex != (int)cd && HaveAbnormalStateObject((GuildBattleConst.eAbnormalStateCd)m_nPlayEffectIndex))
			{
				m_objAbnormalStateEffectList[m_nPlayEffectIndex].ObjectActive(false);
			}
			m_nPlayEffectIndex = (int)cd;
		}
		else if (!isPlay && m_objAbnormalStateEffectList[(int)cd].IsUsed())
		{
			m_objAbnormalStateEffectList[(int)cd].UnUsed(false);
		}
	}

	/// <summary>
	/// Abnormalオブジェクトの更新(全てを未使用終了させる
	/// </summary>
	public void UpdateAbNormalStateObjectAllNone()
	{
		// Stops every used effect but keeps the references and their locks.
		for (int cnt = 0; cnt < m_objAbnormalStateEffectList.Length; cnt++)
		{
			if (!HaveAbnormalStateObject((GuildBattleConst.eAbnormalStateCd)cnt))
			{
				continue;
			}
			if (m_objAbnormalStateEffectList[cnt].IsUsed())
			{
				m_objAbnormalStateEffectList[cnt].UnUsed(false);
			}
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public virtual void ResetParameter()
	{
		// -1 means no guild and no map chip; UpdateSymolSupport skips the icon lookup while the id
		// is negative.
		m_nGuildId = -1;
		m_nMapChipId = -1;
		m_lUsrUserId = 0;
		m_fStateEffectChangeTime = 0.0f;
		m_nPlayEffectIndex = 0;
		// A fresh, empty slot array replaces the old one.
		m_objAbnormalStateEffectList = new PoolObject[CONST_ABNORMAL_STATE_NUM];
	}
	
	/// <summary>
    /// GuildBattleChip 派生クラスのパラメーター設定
	/// </summary>
	public virtual void SetParameter(int reinforcement_num, bool isMyReinforcement, int icon_size, GuildBattleUnitInfo unit, bool isMoveCheck = true)
	{
	}

	/// <summary>
	/// 余力の更新
	/// </summary>
	protected void UpdateSymolSupport(int reinforcement_num, bool isMyReinforcement)
	{
		// Nonzero means support exists: negative is a block, positive is a request for help.
		bool isSupporter = (reinforcement_num != 0); // 余力を持っているかどうか
		// Everything is hidden first, so a count of 0 returns with nothing shown.
		m_sprSymbolSupport.gameObject.SetActive(false);
		m_lblSupportNum.gameObject.SetActive(false);
		m_sprBlock.enabled = false;
		
		if (!isSupporter)
		{
			return;
		}
		
		// ボス or 味方
		bool isMyGuild = (m_nGuildId == SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId()); // 味方かどうか
		
		// 支援バフの位置
		if(m_SupportParts != null)
		{
			m_SupportParts.SetPivotLeftRight((isMyGuild) ? DecorationParts.ePivotLeftRight.Right : DecorationParts.ePivotLeftRight.Left);
			// Own guild pivots right with offset -15; others pivot left with +15 (30 >> 1).
			m_SupportParts.SetOffsetX((isMyGuild) ? -(m_sprSymbolSupport.width >> 1) : (m_sprSymbolSupport.width >> 1));
		}	
		
		if(SingletonMonoBehaviour<GuildBattleManager>.Instance.IsSingleBattle()) // シングルは絵柄がわからないとだめなので
		{
			m_sprSymbolSupportFrame.gameObject.SetActive(false);
			if (m_nMapChipId >= 0)
			{
				List<GuildBattleUnitList> unitList = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitList();
				GuildBattleUnitInfo info = null;
				for (int cnt = 0; cnt < unitList.Count; cnt++)
				{
					// A unit matches only if it sits on this chip and has the Reinforcement bit.
					// The chip must also be in the player's own guild, so for other guilds info
					// stays null and the icon stays hidden.
					if (m_nMapChipId == unitList[cnt].m_nThipNo && unitList[cnt].IsBitStatus(GuildBattleConst.eBitStatus.Reinforcement) && isMyGuild)
					{
						info = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitInfo(unitList[cnt].m_nUsrUserId);
						break;
					}
				}

				if (info != null)
				{
					m_sprSymbolSupport.gameObject.SetActive(true);
					m_sprSymbolSupport.atlas = info.m_uiAtlas;
					m_sprSymbolSupport.spriteName = info.m_strSpriteName;
					m_sprSymbolSupportFrame.gameObject.SetActive(true);
				}
			}
		}
		else
		{
			if (isMyReinforcement) // 自分の余力
			{
				// Shows the player's own icon; the result of GetUnitInfo is not null-checked.
				GuildBattleUnitInfo unitInfo = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitInfo(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyUnitData().m_nUsrUserId);
				
				m_sprSymbolSupport.gameObject.SetActive(true);
				m_sprSymbolSupport.atlas = unitInfo.m_uiAtlas;
				m_sprSymbolSupport.spriteName = unitInfo.m_strSpriteName;     // 自分のアイコン
				m_sprSymbolSupportFrame.gameObject.SetActive(true);
			}
			else
			{
				m_sprSymbolSupportFrame.gameObject.SetActive(false);
			}
		}
		

		// 余力数 1以上で表示
		if (reinforcement_num > 0)
		{
			m_lblSupportNum.gameObject.SetActive(true);
			m_lblSupportNum.text = reinforcement_num.ToString();
		}
		
		// 余力のカラー変更
		m_sprSymbolSupportFrame.color = m_sprSymbolSupport.color;
		
		// 余力が負ならブロック、正ならお願い
		m_sprBlock.enabled = (reinforcement_num > 0 || reinforcement_num < 0);
		// Example: -2 gives the block sprite and no label; 3 gives the help sprite and the label
		// "3".
		m_sprBlock.spriteName = (reinforcement_num < 0) ? "guildbattle_icon_block01" : "guildbattle_icon_help01";
	}
	
	/// <summary>
	/// 異常状態 更新処理
	/// </summary>
	private void AbnormalStateEffectUpdate()
	{
		// Countdown; the body runs once it reaches zero or below.
		m_fStateEffectChangeTime -= Time.deltaTime;
		if (m_fStateEffectChangeTime > 0.0f) { return; }
		m_fStateEffectChangeTime = 0.0f;
		// 複数再生中のものがどうかを一つ一つチェックする
		// (使用中じゃないものは時間切れの合図らしい)
		int playCount = 0;
		// Ends as the highest used index, or 0 when none is used.
		int lastPlayIndex = 0;
		for (int cnt = 0; cnt < m_objAbnormalStateEffectList.Length; cnt++)
		{
			if (!HaveAbnormalStateObject((GuildBattleConst.eAbnormalStateCd)cnt))
			{
				continue;
			}
			if (m_objAbnormalStateEffectList[cnt].IsUsed())
			{
				lastPlayIndex = cnt;
				playCount++;
			}
		}
		// With zero or one used effect there is nothing to rotate. Only the cursor is synced, and
		// the effect is refreshed every two seconds.
		if (playCount < 2)
		{
			if (lastPlayIndex != m_nPlayEffectIndex)
			{
				m_nPlayEffectIndex = lastPlayIndex;
				if (HaveAbnormalStateObject((GuildBattleConst.eAbnormalStateCd)m_nPlayEffectIndex) &&
					m_objAbnormalStateEffectList[m_nPlayEffectIndex].IsUsed())
				{
					m_objAbnormalStateEffectList[m_nPlayEffectIndex].ObjectActive(true);
				}
			}
			// Toggling active off and on restarts an animator-driven effect each period.
			if (m_objAbnormalStateEffectList[m_nPlayEffectIndex] != null && m_objAbnormalStateEffectList[m_nPlayEffectIndex].IsAnimator())
			{
				m_objAbnormalStateEffectList[m_nPlayEffectIndex].ObjectActive(false);
				m_objAbnormalStateEffectList[m_nPlayEffectIndex].ObjectActive(true);
			}
			m_fStateEffectChangeTime = CONST_UPDATE_ABNORMAL_EFFECT_TIME;
			return;
		}

		// 複数あるとき
		m_objAbnormalStateEffectList[lastPlayIndex].ObjectActive(true);
		if (HaveAbnormalStateObject((GuildBattleConst.eAbnormalStateCd)m_nPlayEffectIndex))
		{
			m_objAbnormalStateEffectList[m_nPlayEffectIndex].ObjectActive(false);
		}
		// The starting index is passed as the stop marker, so the recursion ends after one full
		// lap with nothing found. A cursor of 0 uses 13 instead.
		ChangeAbnormalEffect((m_nPlayEffectIndex == 0) ? CONST_ABNORMAL_STATE_LAST_INDEX : m_nPlayEffectIndex);
		m_fStateEffectChangeTime = CONST_UPDATE_ABNORMAL_EFFECT_TIME;
	}
	
	/// <summary>
	/// 異常状態 切り替え処理
	/// </summary>
	private void ChangeAbnormalEffect(int index)
	{
		// At 13 the cursor wraps to 0 and is then incremented to 1, so the lap resumes at index 1.
		if (m_nPlayEffectIndex >= CONST_ABNORMAL_STATE_LAST_INDEX)
		{
			m_nPlayEffectIndex = 0;
		}
		m_nPlayEffectIndex++;

		if (HaveAbnormalStateObject((GuildBattleConst.eAbnormalStateCd)m_nPlayEffectIndex) &&
			m_objAbnormalStateEffectList[m_nPlayEffectIndex].IsUsed())
		{
			m_objAbnormalStateEffectList[m_nPlayEffectIndex].ObjectActive(true);
		}
		else
		{
			if (index == m_nPlayEffectIndex)
			{
				return;
			}
			ChangeAbnormalEffect(index);
		}
	}

	/// <summary>
	/// アニメ再生
	/// </summary>
	public virtual void PlayAnim()
	{
		// Shakes the chip locally for 0.5 seconds through iTween.
		iTween.ShakePosition(this.gameObject, iTween.Hash("x", 2, "isLocal", true, "amount", Vector3.one * 5.0f, "time", 0.5f));
	}

	/// <summary>
	/// ネームプレートの表示
	/// </summary>
	public void DisPlayName(bool display, string unitName = null)
	{
		// Icons that override IsRegularUnitIcon to false, or that lack a label, ignore the call.
		if(IsRegularUnitIcon() == false || m_lblUnitName == null)
		{
			return;
		}
		
		if(unitName != null)
		{
			m_lblUnitName.text = unitName;
		}

		if(SingletonMonoBehaviour<GuildBattleManager>.Instance.IsSingleBattle())
		{
			// The depth is raised only when showing in a single battle; hiding leaves it as it is.
			if(display)
			{
				// 最前線へ
				m_lblUnitName.depth = m_defaultLblNameDepth + CONST_NAME_ADD_DEPTH;
			}
		}

		m_lblUnitName.enabled = display;
	}
	
	/// <summary>
	/// 所属ギルドユニークIDを取得
	/// </summary>
	public long GetGuildId()
	{
		return m_nGuildId;
	}
	
	/// <summary>
	/// 地図チップ番号を取得
	/// </summary>
	public int GetMapChipId()
	{
		return m_nMapChipId;
	}
	
	/// <summary>
	/// ユーザID取得
	/// </summary>
	public long GetUsrUserId()
	{
		return m_lUsrUserId;
	}

	/// <summary>
	/// 死んでるかすぐにわかるように
	/// </summary>
	public bool IsDeath()
	{
		// ID指定で情報取得
		GuildBattleUnitInfo info = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitInfo(GetUsrUserId());
		// An unknown user id counts as alive.
		if(info != null)
		{
			return info.IsDeath();
		}
		return false;
	}
	
	/// <summary>
	/// 行動できるかどうか調べられる関数
	/// </summary>
	public bool IsActionEnabled()
	{
		bool isDeath = true; //default
		// False while moving or dead, true otherwise.
		return (m_isMove || IsDeath() == isDeath) ? false : true;
	}
	
	/// <summary>
	/// 移動中かどうか 取得
	/// </summary>
	public bool IsMove()
	{
		return m_isMove;
	}
	
	/// <summary>
	/// アニメーション開始
	/// </summary>
	public void ShakeAnimStart()
	{
		if (m_animShake == null) { return; }
		// Returns if already playing or if the chip is inactive, since a coroutine cannot start on
		// an inactive object.
		if (m_animShake.isActiveAndEnabled || !gameObject.activeSelf)
		{
			return;
		}
		m_animShake.enabled = true;
		StartCoroutine(ShakeAnimEnd());
	}

	/// <summary>
	/// アニメーション終了チェック
	/// </summary>
	public IEnumerator ShakeAnimEnd()
	{
		if (m_animShake == null)
		{
			yield break;
		}
		
		// Waits until layer 0 finishes one loop, or until the chip starts moving.
		while (m_animShake.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f && !IsMove())
		{
			yield return null;
		}
		
		// Rewinds to the first frame and waits one frame before disabling, so the next enable
		// starts from the beginning.
		m_animShake.Play(m_animShake.GetCurrentAnimatorStateInfo(0).nameHash, 0, 0f);
		yield return null;
		m_animShake.enabled = false;
	}

	public void GetIconWorldPos(out Vector3 worldPos)
	{
		// Uses the decoration sprite's transform, which moves during movement, instead of the chip
		// root.
		worldPos = m_Sprite.transform.GetWorldPos();
	}

	/// <summary>
	/// アイコン単体として確認
	/// </summary>
	public virtual bool IsRegularUnitIcon()
	{
		// The base icon always counts as regular; derived chips can return false to suppress the
		// name plate.
		return true;
	}

	/// <summary>
	/// 支援マークのサイズ
	/// </summary>
	public int GetSupportSize()
	{
		return CONST_SYMBOL_SUPPORT_SIZE;
	}

	/// <summary>
	/// マップチップ側の異常状態番号を変更する
	/// </summary>
	public void AddChipAbnormalEffectCd(bool isPlay, GuildBattleConst.eAbnormalStateCd cd)
	{
		// The map chip is looked up by this chip's id, and the result is not null-checked. Add and
		// Remove are guarded by Contains, so each code is stored at most once.
		GuildBattleMapChip chip = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMapChip(m_nMapChipId);
		if (isPlay && !chip.m_lMapChipEffectCds.Contains((int)cd)) // 入ってないなら入れる
		{
			chip.m_lMapChipEffectCds.Add((int)cd);
		}
		else if (!isPlay && chip.m_lMapChipEffectCds.Contains((int)cd)) // 付いてて 再生終了なら消す
		{
			chip.m_lMapChipEffectCds.Remove((int)cd);
		}
	}

	/// <summary>
	/// 四角いBounds取得
	/// </summary>
	public Bounds GetBounds()
	{
		return m_bounds;
	}

	/// <summary>
	/// UISpriteの参照を返す
	/// </summary>
	public DecorationUI GetSprite()
	{
		return m_Sprite;
	}

	#endregion function

}
