/*
 * Plays a guild-battle attack cut-in showing the attacking unit and, when one is given, the enemy
 * unit. Init takes an InitData holding two unit ids and a status bit set, and enables the cut-in
 * meshes. It then requests each unit's detail texture, and each callback positions that texture on
 * its mesh and shadow through OnSetupUnitTex. FindEnemyAnimCheck later turns the stored status
 * bits into animator parameters for the block or attack result. OnPlay plays the battle sound
 * effect.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class GBAttackEffect : EffectController
{
	[StructLayout(LayoutKind.Sequential, Size = 1)]
	public struct InitData
	{
		public int m_nMyUnitId { get; private set; }

		public int m_nEnemyUnitId { get; private set; }

		public uint m_uActivityBitStatus { get; private set; }

		public InitData(int my_unit_id, int enemy_unit_id, uint activity_bit_status)
			: this()
		{
			m_nMyUnitId = my_unit_id;
			m_nEnemyUnitId = enemy_unit_id;
			m_uActivityBitStatus = activity_bit_status;
		}
	}

	/// <summary>
	/// These values match the integers that FindEnemyAnimCheck writes to attackResult: 1 when the
	/// 1u status check fails, and 2 when it passes.
	/// </summary>
	private enum eAttackResult
	{
		success = 1,
		miss = 2
	}

	private enum eBlockCheck
	{
		block = 1,
		none = 2
	}

	private const int SPRITE_HEIGHT = 230;

	[SerializeField]
	private UnityEngine.Animator m_mainAnim;

	[SerializeField]
	private UITexture m_myUintTex;

	[SerializeField]
	private UITexture m_enemyUintTex;

	[SerializeField]
	private UnityEngine.GameObject supportAnimObj;

	[SerializeField]
	private UnityEngine.GameObject blockAnimObj;

	[SerializeField]
	private UnityEngine.MeshRenderer m_myCutInMesh;

	[SerializeField]
	private UnityEngine.MeshRenderer m_enemyCutInMesh;

	[SerializeField]
	private UnityEngine.MeshRenderer m_myCutInShadow;

	[SerializeField]
	private UnityEngine.MeshRenderer m_enemyCutInShadow;

	[SerializeField]
	private UnityEngine.MeshRenderer m_castleCutInMesh;

	[SerializeField]
	private UnityEngine.MeshRenderer m_castleCutInShadow;

	private uint m_uActivityBitStatus;

	public override void Init(object param)
	{
		// param must be a boxed InitData, because casting any other object here throws.
		InitData initData = (InitData)param;
		if (m_enemyCutInMesh != null)
		{
			m_enemyCutInMesh.enabled = true;
		}
		if (m_enemyCutInShadow != null)
		{
			m_enemyCutInShadow.enabled = true;
		}
		if (m_castleCutInMesh != null)
		{
			m_castleCutInMesh.enabled = true;
		}
		if (m_castleCutInShadow != null)
		{
			m_castleCutInShadow.enabled = true;
		}
		m_uActivityBitStatus = initData.m_uActivityBitStatus;
		// The support animation starts hidden, and only FindEnemyAnimCheck turns it back on.
		supportAnimObj.SetActive(false);
		// The texture arrives through a callback. Inside it, the unit's master entry, looked up by
		// the id as a string, supplies the crop position, and the shared cut-in Y offset is added
		// to that position.
		SingletonMonoBehaviour<MenuManager>.Instance.GetUnitDetailTexture(initData.m_nMyUnitId, delegate(UnityEngine.Texture2D tex)
		{
			m_myUintTex.mainTexture = tex;
			MasterUnit.MasterUnitData masterUnitData = MasterBase<MasterUnit, MasterUnit.MasterUnitData>.Get(initData.m_nMyUnitId.ToString());
			UnityEngine.Vector2 unit_xy_position = masterUnitData.unit_xy_position;
			unit_xy_position.y += OokamiConst.CONST_QUEST_SKILL_CUTIN_OFFSET_Y;
			OnSetupUnitTex(m_myCutInMesh, m_myUintTex.mainTexture, unit_xy_position, m_myCutInShadow);
		});
		// An enemy texture is requested only for positive ids. Otherwise the enemy meshes stay
		// enabled with whatever texture they already hold.
		if (initData.m_nEnemyUnitId > 0)
		{
			SingletonMonoBehaviour<MenuManager>.Instance.GetUnitDetailTexture(initData.m_nEnemyUnitId, delegate(UnityEngine.Texture2D tex)
			{
				m_enemyUintTex.mainTexture = tex;
				MasterUnit.MasterUnitData masterUnitData = MasterBase<MasterUnit, MasterUnit.MasterUnitData>.Get(initData.m_nEnemyUnitId.ToString());
				UnityEngine.Vector2 unit_xy_position = masterUnitData.unit_xy_position;
				unit_xy_position.y += OokamiConst.CONST_QUEST_SKILL_CUTIN_OFFSET_Y;
				OnSetupUnitTex(m_enemyCutInMesh, m_enemyUintTex.mainTexture, unit_xy_position, m_enemyCutInShadow);
			});
		}
	}

	/// <summary>
	/// Assigns the texture to the mesh, and to its shadow tinted black at 0.3 alpha, then scrolls
	/// both by the negated position divided by 512, plus 0.5 on y. For example, an offset of (128,
	/// 64) gives a texture offset of (-0.25, 0.375).
	/// </summary>
	private void OnSetupUnitTex(UnityEngine.MeshRenderer mesh, UnityEngine.Texture tex, UnityEngine.Vector2 offset, UnityEngine.MeshRenderer meshshadow = null)
	{
		mesh.material.mainTexture = tex;
		float x = offset.x / 512f * -1f;
		float num = offset.y / 512f * -1f + 0.5f;
		mesh.material.SetTextureOffset("_MainTex", new UnityEngine.Vector2(x, num));
		if (meshshadow != null)
		{
			meshshadow.material.mainTexture = tex;
			meshshadow.material.SetTextureOffset("_MainTex", new UnityEngine.Vector2(x, num));
			meshshadow.material.color = new UnityEngine.Color(0f, 0f, 0f, 0.3f);
		}
	}

	private void FindEnemyAnimCheck()
	{
		// A set 2u bit makes isBlockCheck 1 and hides the support object. Otherwise isBlockCheck
		// becomes 2, and attackResult becomes 2 with support shown when 1u is set, or 1 with
		// support hidden when it is not.
		int nameHash = UnityEngine.Animator.StringToHash("isBlockCheck");
		if (Util.IsBit(m_uActivityBitStatus, 2u))
		{
			blockAnimObj.SetActive(true);
			m_mainAnim.SetInteger(nameHash, 1);
			supportAnimObj.SetActive(false);
		}
		else
		{
			blockAnimObj.SetActive(false);
			m_mainAnim.SetInteger(nameHash, 2);
			int nameHash2 = UnityEngine.Animator.StringToHash("attackResult");
			if (Util.IsBit(m_uActivityBitStatus, 1u))
			{
				supportAnimObj.SetActive(true);
				m_mainAnim.SetInteger(nameHash2, 2);
			}
			else
			{
				supportAnimObj.SetActive(false);
				m_mainAnim.SetInteger(nameHash2, 1);
			}
		}
	}

	protected override void OnPlay()
	{
		OokamiSoundManager.PlaySeOneShot(eSeId.GuildBattle_GB_Battle_Effect, 0f, 0f);
	}
}
