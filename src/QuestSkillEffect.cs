/*
 * Plays a skill's particle effect and deals the skill's damage in portions timed to its hit
 * particles. SetEffect starts LoadEffect, which instantiates the effect, hides it, and collects
 * its descendants whose names start with "hit_". PlayEffectWithDamage restarts the effect and
 * stores the caller's damage list. Update then deals a portion of that damage each time a hit
 * particle starts playing: 40% for each "hit_big_" particle, and 60% split among the other hit
 * particles. ReflectionDamage deals whatever restDamage is left. PlayDamage deals damage with no
 * effect, and PlayEffect shows the effect with no damage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestSkillEffect : MonoBehaviour
{
	/// <summary>
	/// One target's damage for a skill. restDamage starts equal to damage and is lowered as hit
	/// particles deal their portions, so it holds what ReflectionDamage still has to deal.
	/// </summary>
	public class DamageInfo
	{
		public UnitBase		target;
		public float		damage;
		public float		restDamage;

		public DamageInfo( UnitBase unit, float num, bool validDef = false )
		{
			// With validDef, the target's adjusted Def is subtracted and the result is clamped to
			// 1. For example, num 500 against an adjusted Def of 600 gives -100, which becomes 1.
			// Without validDef, num is kept as given, even if it is zero or negative.
			if ( validDef == true )
			{
				float offsetAttack = (float)unit.UnitData.Data.GetStatus( OokamiConst.eStatusType.Def, UserUnitListData.eCoreSelect.both );
				float skillUp1 = QuestAbility.CalcAbilityParam( unit , UnitBase.e_KindUnitStatus.DefUp   , 1 )[ 0 ];
				float skillUp2 = QuestAbility.CalcAbilityParam( unit , UnitBase.e_KindUnitStatus.DefUp   , 2 )[ 0 ];
				// For each source, the kind-1 Up and Down values are added and the kind-2 values
				// are multiplied. The combined CalcSkillParam call below then sums all kind-1
				// results and multiplies all kind-2 results.
				float laederD1 = QuestLeaderSkill.CalcLeaderSkillParam( unit , UnitBase.e_KindUnitStatus.DefUp   , 1 )
							   + QuestLeaderSkill.CalcLeaderSkillParam( unit , UnitBase.e_KindUnitStatus.DefDown , 1 );
				float laederD2 = QuestLeaderSkill.CalcLeaderSkillParam( unit , UnitBase.e_KindUnitStatus.DefUp   , 2 )
							   * QuestLeaderSkill.CalcLeaderSkillParam( unit , UnitBase.e_KindUnitStatus.DefDown , 2 );
				float princessD1 = QuestPrincessSkill.CalcPrincessSkillParam( unit , UnitBase.e_KindUnitStatus.DefUp   , 1 )
								 + QuestPrincessSkill.CalcPrincessSkillParam( unit , UnitBase.e_KindUnitStatus.DefDown , 1 );
				float princessD2 = QuestPrincessSkill.CalcPrincessSkillParam( unit , UnitBase.e_KindUnitStatus.DefUp   , 2 )
								 * QuestPrincessSkill.CalcPrincessSkillParam( unit , UnitBase.e_KindUnitStatus.DefDown , 2 );
				float enemyD1 = QuestEnemySkill.CalcEnemySkillParam( unit , UnitBase.e_KindUnitStatus.DefUp   , 1 )
							  + QuestEnemySkill.CalcEnemySkillParam( unit , UnitBase.e_KindUnitStatus.DefDown , 1 );
				float enemyD2 = QuestEnemySkill.CalcEnemySkillParam( unit , UnitBase.e_KindUnitStatus.DefUp   , 2 )
							  * QuestEnemySkill.CalcEnemySkillParam( unit , UnitBase.e_KindUnitStatus.DefDown , 2 );

				offsetAttack = QuestAbility.CalcSkillParam( offsetAttack , skillUp1 , skillUp2 , laederD1 + princessD1 + enemyD1 , laederD2 * princessD2 * enemyD2);

				num -= offsetAttack;
				if (num <= 0) {
					num = 1;
				}
			}

			target		= unit;
			damage		= num;
			restDamage	= num;
		}
	}
	/// <summary>
	/// One hit particle. playFlag is set once Update has dealt this particle's portion, and it is
	/// cleared on a new play or by EndEffect, so each particle deals damage once per play.
	/// </summary>
	public class EffectInfo
	{
		public ParticleSystem	particle;
		public GameObject		obj;
		public bool				playFlag;
	}

	private UnitData.eKindStanding	m_KindParent;
	private List<DamageInfo>		m_DamageInfo = new List<DamageInfo>();
	private List<UnitBase>			m_Targets    = new List<UnitBase>();

	/// <summary>
	/// Replaced by SetEffect's value. EndEffect waits this long plus one second, and the value is
	/// also passed to QuestEffectManager.Play.
	/// </summary>
	private float					m_AssetTime  = 10f;
	private GameObject				m_Effect;
	private List<EffectInfo>		m_HitEffects;
	/// <summary>
	/// Set by LoadEffect from the asset name. When true, the single effect plays at the origin and
	/// big hits spawn hit effects on the targets. When false, the effect is placed at the caster
	/// and one copy is played per target.
	/// </summary>
	private bool					m_FlagOnlyOne = true;

	/// <summary>
	/// These count objects named "hit_big_" and other "hit_" objects, even those without a
	/// ParticleSystem. m_CntSmall divides the 60% portion among the small hits.
	/// </summary>
	private int						m_CntBig;
	private int						m_CntSmall;

	private bool					m_CareFlag;
	private UnitData.eKindStanding	m_Standing;

	private string					m_AssetName;

	private bool					m_RareBossEnemy;
	private bool					m_isSub = false;

	/// <summary>
	/// StartCoroutine runs LoadEffect up to its first yield immediately, so m_Effect exists when
	/// this returns. m_HitEffects is created one frame later and sorted one frame after that, so
	/// play calls made sooner find it null.
	/// </summary>
	public void SetEffect( UnitData.eKindStanding kind , string assetName , float assetTime , bool rareBossFlag , bool isSub = false )
	{
		m_RareBossEnemy = rareBossFlag;
		m_isSub = isSub;
		StartCoroutine( LoadEffect( kind , assetName , assetTime ) );
	}

	public void PlayEffectWithDamage( List<DamageInfo> target , bool careFlag , bool isEnemy = false )
	{
		if( m_Effect != null ){
			// m_DamageInfo is the list passed to the previous call, so this Clear also empties
			// that caller's list.
			m_DamageInfo.Clear();
			m_Targets.Clear();

			SingletonMonoBehaviour<UnitManager>.Instance.m_damageCutTargets.Clear();
			// The score's damage count rises by 1 per call, whatever the number of targets. Each
			// target's guts flag is computed from its full damage before any portion is dealt.
			if (target.Count > 0 && isEnemy && !careFlag) {
				SingletonMonoBehaviour<QuestMain>.Instance.QuestScoreDataClass.AddDamageCnt(1);
				for (int i = 0; i < target.Count; i++) {
					SingletonMonoBehaviour<UnitManager>.Instance.m_damageCutTargets.Add(target[i].target);
				}
				for (int i = 0; i < target.Count; i++) {
					target[i].target.m_isSkillGuts = target[i].target.GetSkillGutsFlag(target[i].damage);
				}
			}
			if( m_FlagOnlyOne )
			{
				// Deactivating and then reactivating restarts the particles from the beginning,
				// and the single effect stays at the world origin.
				m_Effect.transform.position = Vector3.zero;
				m_Effect.SetActive( false );
				m_Effect.SetActive( true );
				StartCoroutine( EndEffect() );
			}
			else
			{
				m_Effect.SetActive( false );
				m_Effect.SetActive( true );
				StartCoroutine( EndEffect() );

				// The effect goes one unit above the Guard or Princess, or one unit below the boss
				// or rare boss. Any other standing uses the Guard's position.
				switch( m_Standing )
				{
				case UnitData.eKindStanding.Guard:
					m_Effect.transform.position = new Vector3( SingletonMonoBehaviour<UnitManager>.Instance.Guard.transform.position.x , SingletonMonoBehaviour<UnitManager>.Instance.Guard.transform.position.y + 1 , SingletonMonoBehaviour<UnitManager>.Instance.Guard.transform.position.z );
					break;
					
				case UnitData.eKindStanding.Princess:
					m_Effect.transform.position = new Vector3( SingletonMonoBehaviour<UnitManager>.Instance.Princess.transform.position.x , SingletonMonoBehaviour<UnitManager>.Instance.Princess.transform.position.y + 1 , SingletonMonoBehaviour<UnitManager>.Instance.Princess.transform.position.z );
					break;
					
				case UnitData.eKindStanding.Enemy:
				case UnitData.eKindStanding.BossEnemy:
					if( !m_RareBossEnemy ){
						m_Effect.transform.position = new Vector3( SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.transform.position.x , SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.transform.position.y - 1 , SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.transform.position.z );
					} else {
						m_Effect.transform.position = new Vector3( SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.transform.position.x , SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.transform.position.y - 1 , SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.transform.position.z );
					}
					break;
					
				default:
					m_Effect.transform.position = new Vector3( SingletonMonoBehaviour<UnitManager>.Instance.Guard.transform.position.x , SingletonMonoBehaviour<UnitManager>.Instance.Guard.transform.position.y + 1 , SingletonMonoBehaviour<UnitManager>.Instance.Guard.transform.position.z );
					break;
				}

				// Each target gets its own instantiated copy, attached to its game object. The
				// copy is made after m_Effect is moved, so it starts at that position.
				foreach( DamageInfo item in target )
				{
					SingletonMonoBehaviour<QuestEffectManager>.Instance.Play( (GameObject)Instantiate( m_Effect ) , m_AssetName , m_AssetTime , Vector3.zero , item.target.gameObject );
				}
			}
		}
		// Targets are recorded even when no effect is loaded, for later use by PlayHitEffect.
		foreach( DamageInfo item in target )
		{
			m_Targets.Add( item.target );
		}
		// The list is held by reference. Update lowers restDamage on these same DamageInfo
		// objects, and ReflectionDamage later clears the list itself.
		m_DamageInfo = target;
		m_CareFlag   = careFlag;
		// Clearing the flags lets every hit particle deal its portion again in this play.
		foreach( EffectInfo one in m_HitEffects )
		{
			one.playFlag = false;
		}
	}

	/// <summary>
	/// Does the same score and damage-cut bookkeeping but shows no effect and sets no guts flag. It
	/// then deals everything through ReflectionDamage; fresh entries have restDamage equal to
	/// damage, so the full amounts are dealt.
	/// </summary>
	public void PlayDamage( List<DamageInfo> target , bool careFlag , bool isEnemy = false )
	{
		m_DamageInfo.Clear();
		SingletonMonoBehaviour<UnitManager>.Instance.m_damageCutTargets.Clear();
		if (target.Count > 0 && isEnemy && !careFlag) {
			SingletonMonoBehaviour<QuestMain>.Instance.QuestScoreDataClass.AddDamageCnt(1);
			for (int i = 0; i < target.Count; i++) {
				SingletonMonoBehaviour<UnitManager>.Instance.m_damageCutTargets.Add(target[i].target);
			}
		}
		m_DamageInfo = target;
		m_CareFlag   = careFlag;
		ReflectionDamage();
	}

	/// <summary>
	/// m_DamageInfo is emptied, so hit particles that fire in Update build empty damage lists.
	/// m_Targets becomes the caller's list itself, not a copy.
	/// </summary>
	public void PlayEffect( List<UnitBase> targets )
	{
		if( m_Effect != null ){
			m_DamageInfo.Clear();
			m_Targets.Clear();
			m_Targets = targets;

			if( m_FlagOnlyOne )
			{
				m_Effect.transform.position = Vector3.zero;
				m_Effect.SetActive( false );
				m_Effect.SetActive( true );
				StartCoroutine( EndEffect() );
			}
			else
			{
				m_Effect.SetActive( false );
				m_Effect.SetActive( true );
				StartCoroutine( EndEffect() );

				foreach( UnitBase item in targets )
				{
					SingletonMonoBehaviour<QuestEffectManager>.Instance.Play( (GameObject)Instantiate( m_Effect ) , m_AssetName , m_AssetTime , Vector3.zero , item.gameObject );
				}

				switch( m_Standing )
				{
				case UnitData.eKindStanding.Guard:
					m_Effect.transform.position = new Vector3( SingletonMonoBehaviour<UnitManager>.Instance.Guard.transform.position.x , SingletonMonoBehaviour<UnitManager>.Instance.Guard.transform.position.y + 1 , SingletonMonoBehaviour<UnitManager>.Instance.Guard.transform.position.z );
					break;

				case UnitData.eKindStanding.Princess:
					m_Effect.transform.position = new Vector3( SingletonMonoBehaviour<UnitManager>.Instance.Princess.transform.position.x , SingletonMonoBehaviour<UnitManager>.Instance.Princess.transform.position.y + 1 , SingletonMonoBehaviour<UnitManager>.Instance.Princess.transform.position.z );
					break;
					
				case UnitData.eKindStanding.Enemy:
				case UnitData.eKindStanding.BossEnemy:
					if( !m_RareBossEnemy ){
						m_Effect.transform.position = new Vector3( SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.transform.position.x , SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.transform.position.y - 1 , SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.transform.position.z );
					} else {
						m_Effect.transform.position = new Vector3( SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.transform.position.x , SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.transform.position.y - 1 , SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.transform.position.z );
					}
					break;
					
				default:
					m_Effect.transform.position = new Vector3( SingletonMonoBehaviour<UnitManager>.Instance.Guard.transform.position.x , SingletonMonoBehaviour<UnitManager>.Instance.Guard.transform.position.y + 1 , SingletonMonoBehaviour<UnitManager>.Instance.Guard.transform.position.z );
					break;
				}
			}
		}
	}

	/// <summary>
	/// Waits one frame first. For every standing except BossEnemy, it hides the effect after the
	/// asset time plus one second and clears the flags; a BossEnemy effect is never hidden by this
	/// coroutine.
	/// </summary>
	private IEnumerator EndEffect()
	{
		yield return null;
		if( m_Standing != UnitData.eKindStanding.BossEnemy )
		{
			yield return new WaitForSeconds( m_AssetTime + 1f );
			m_Effect.SetActive( false );
			for( int i=0 ; i<m_HitEffects.Count ; i++ )
			{
				m_HitEffects[i].playFlag = false;
			}
		}
	}

	/// <summary>
	/// Enumerating a Transform visits only its direct children, so deeper "shield" objects are not
	/// toggled. m_Effect must already be loaded.
	/// </summary>
	public void ActiveShield( bool active )
	{
		foreach( Transform item in m_Effect.transform )
		{
			if( item.name.StartsWith( "shield" ) ){
				item.gameObject.SetActive( active );
			}
		}
	}

	/// <summary>
	/// Deals whatever the hit particles did not. For example, with damage 1000, one big hit and
	/// three small hits, restDamage goes 1000 → 600 → 0, so nothing is added here. If one small hit
	/// never plays, 200 is left and dealt here.
	/// </summary>
	public void ReflectionDamage()
	{
		List<DamageInfo> temp = new List<DamageInfo>();

		foreach( DamageInfo item in m_DamageInfo )
		{
			// Entries at zero or below are skipped. Defense is not applied again to the remainder.
			if( item.restDamage > 0 ){
				temp.Add( new DamageInfo( item.target , item.restDamage , false ) );
			}
		}
		if( temp.Count > 0 ){
			SingletonMonoBehaviour<UnitActionController>.Instance.OtherDamage2( temp , true , m_CareFlag );
		}

		// This clears the caller's list, so a second call deals nothing.
		m_DamageInfo.Clear();
		temp.Clear();
	}

	/// <summary>
	/// Polls every frame while the effect is active. Each hit particle that has started and is not
	/// yet flagged deals its portion once.
	/// </summary>
	void Update()
	{
		if( m_Effect != null && m_Effect.activeSelf && m_HitEffects.Count > 0 ){
			for( int i=0 ; i<m_HitEffects.Count ; i++ )
			{
				if( m_HitEffects[i].particle.isPlaying && !m_HitEffects[i].playFlag ){
					m_HitEffects[i].playFlag = true;
					float value;
					// Range(0, 11) on integers returns 0 to 10, so rand is 0.95 to 1.05 in steps
					// of 0.01.
					float rand = 0.95f + UnityEngine.Random.Range(0, 11) / 100f;
					if( m_HitEffects[i].obj.name.StartsWith( "hit_big_" ) ){

						List<DamageInfo> temp = new List<DamageInfo>();
						foreach( DamageInfo one in m_DamageInfo )
						{
						    // When the Guard's playing leader skill has leader_skill_cds 21 and a
						    // boss takes at least 1000000 damage, the variance is removed. rand is
						    // declared outside the loop, so it also stays 1 for the later targets
						    // of this hit.
						    if( one.target.MyStanding == UnitData.eKindStanding.BossEnemy) {
								MasterLeaderSkill.MasterLeaderSkillData skillData = SingletonMonoBehaviour<UnitManager>.Instance.Guard.UnitData.Data.GetLeaderSkill(QuestLeaderSkill.PlayingSkillIndex);
								if (skillData != null && skillData.leader_skill_cds == 21 && one.damage >= 1000000){
									rand = 1f;
								}
							}
							// restDamage is reduced by the portion without the variance. For
							// example, damage 1000 with rand 1.03 deals 412, but restDamage
							// becomes 600.
							value = UnitActionController.ToRoundUp( one.damage * 0.4f * rand );
							temp.Add( new DamageInfo( one.target, value )  );
							one.restDamage -= UnitActionController.ToRoundUp( one.damage * 0.4f );
						}
						SingletonMonoBehaviour<UnitActionController>.Instance.OtherDamage2( temp , true , m_CareFlag );
						// Slowing the targets' animations and playing their Damage animation
						// happens only when careFlag is false.
						if( !m_CareFlag ){
							foreach( DamageInfo item in temp )
							{
								if( item.target != null && item.target.ChildObj != null ){
									foreach(AnimationState anim in item.target.ChildObj.animation )
									{
										anim.speed = SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam( QuestConstants.eKindSpeed.Slow );
									}
									item.target.ChangeAnimationNext( item.target.ChildObj , UnitData.eKindAnimation.Damage , item.target.UnitData.Data.WeaponCd , item.target.KindPlayAnim , false );
								}
							}
						}
						if( m_FlagOnlyOne ){
							PlayHitEffect();
						}
					}
					else
					{
						List<DamageInfo> temp = new List<DamageInfo>();
						foreach( DamageInfo one in m_DamageInfo )
						{
							if( one.target.MyStanding == UnitData.eKindStanding.BossEnemy) {
								MasterLeaderSkill.MasterLeaderSkillData skillData = SingletonMonoBehaviour<UnitManager>.Instance.Guard.UnitData.Data.GetLeaderSkill(QuestLeaderSkill.PlayingSkillIndex);
								if (skillData != null && skillData.leader_skill_cds == 21 && one.damage >= 1000000){
									rand = 1f;
								}
							}

							// m_CntSmall is at least 1 here, because this particle's own object
							// was counted. For example, damage 1000 with three small hits gives
							// 200 each.
							value = UnitActionController.ToRoundUp( one.damage * 0.6f / m_CntSmall * rand);
							temp.Add( new DamageInfo( one.target, value )  );
							one.restDamage -= UnitActionController.ToRoundUp( one.damage * 0.6f / m_CntSmall );
						}
						SingletonMonoBehaviour<UnitActionController>.Instance.OtherDamage2( temp , true , m_CareFlag );
					}
				}
			}
		}
	}

	/// <summary>
	/// Spawns a hit effect on each recorded target. Its asset name is taken from the caster's
	/// current skill.
	/// </summary>
	private void PlayHitEffect()
	{
		if( m_Targets != null ){
			GameObject subEffect;
			for( int i=0 ; i<m_Targets.Count ; i++ )
			{
				GameObject parent = m_Targets[i].gameObject;
				if( m_Standing == UnitData.eKindStanding.Guard ){
					MasterLeaderSkill.MasterLeaderSkillData skillData = SingletonMonoBehaviour<UnitManager>.Instance.Guard.UnitData.Data.GetLeaderSkill( QuestLeaderSkill.PlayingSkillIndex );
                    string assetTemp = skillData.aseet_name;
                    // The asset name loses its last underscore and everything after it, then gains
                    // a "hit_" prefix, so "abc_03" becomes "hit_abc". The name must contain an
                    // underscore, or Substring receives -1 and throws.
                    string assetName = "hit_" + assetTemp.Substring(0, assetTemp.LastIndexOf("_"));
					subEffect = SingletonMonoBehaviour<QuestResourceManager>.Instance.GetInstanceObj( QuestResourceManager.eKindQuestResource.SkillEffect , 0 , assetName );
				}
				else if( m_Standing == UnitData.eKindStanding.Princess ){
                    string assetTemp = SingletonMonoBehaviour<UnitManager>.Instance.Princess.UnitData.PrincessSkill.aseet_name;
                    string assetName = "hit_" + assetTemp.Substring(0, assetTemp.LastIndexOf("_"));
					subEffect = SingletonMonoBehaviour<QuestResourceManager>.Instance.GetInstanceObj( QuestResourceManager.eKindQuestResource.SkillEffect , 0 , assetName );
				}
				else if( m_Standing == UnitData.eKindStanding.BossEnemy ){
					if( !m_RareBossEnemy ){
                        string assetTemp = SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.ActiveEnemySkill.m_EnemySkill.asset_name;
                        string assetName = "hit_" + assetTemp.Substring(0, assetTemp.LastIndexOf("_"));
						subEffect = SingletonMonoBehaviour<QuestResourceManager>.Instance.GetInstanceObj( QuestResourceManager.eKindQuestResource.SkillEffect , 0 , assetName );
					} else {
                        string assetTemp = SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.ActiveEnemySkill.m_EnemySkill.asset_name;
                        string assetName = "hit_" + assetTemp.Substring(0, assetTemp.LastIndexOf("_"));
						subEffect = SingletonMonoBehaviour<QuestResourceManager>.Instance.GetInstanceObj( QuestResourceManager.eKindQuestResource.SkillEffect , 0 , assetName );
					}
				}
				else
				{
                    string assetTemp = SingletonMonoBehaviour<UnitManager>.Instance.Princess.UnitData.PrincessSkill.aseet_name;
                    string assetName = "hit_" + assetTemp.Substring(0, assetTemp.LastIndexOf("_"));
					subEffect = SingletonMonoBehaviour<QuestResourceManager>.Instance.GetInstanceObj( QuestResourceManager.eKindQuestResource.SkillEffect , 0 , assetName );
				}
				SingletonMonoBehaviour<QuestEffectManager>.Instance.Play( subEffect , m_AssetName , m_AssetTime , Vector3.zero , parent );
			}
		}
	}

	/// <summary>
	/// Returns true only when both helper checks return true for the effect's hierarchy.
	/// </summary>
	private bool CheckEndEffect()
	{
		bool flag;

		bool effectFlag = QuestUtil.CheckAliveParticle( m_Effect.transform , true );
		bool animeFlag  = QuestUtil.CheckEndAnim( m_Effect.transform , true );

		if( effectFlag && animeFlag ){
			flag = true;
		} else {
			flag = false;
		}
		return flag;
	}

	private IEnumerator LoadEffect( UnitData.eKindStanding kind , string assetName , float assetTime )
	{
		// These are stored even when isSub, so m_AssetName, m_AssetTime and m_Standing are still
		// set.
		m_Standing  = kind;
		m_AssetName = assetName;
		m_AssetTime = assetTime;

		// For a sub instance, no effect is loaded and m_HitEffects stays null. PlayDamage and
		// ReflectionDamage use neither.
		if (m_isSub) {
			yield break;
		}

		// Asset names ending in "00" or "01" switch to per-target copies placed at the caster.
		if( m_AssetName.EndsWith( "00" ) || m_AssetName.EndsWith( "01" ) ){
			m_FlagOnlyOne = false;
		} else {
			m_FlagOnlyOne = true;
		}

		m_Effect = SingletonMonoBehaviour<QuestResourceManager>.Instance.GetInstanceObj( QuestResourceManager.eKindQuestResource.SkillEffect , 0 , assetName );
		// The effect is parented under the environment's effect parent, its local transform is
		// reset, and it stays hidden until a play reactivates it. The layer is set on the root
		// here and on its children by ChangeLayer.
		m_Effect.transform.parent        = SingletonMonoBehaviour<QuestEnvironment>.Instance.ParentEffect;
		m_Effect.transform.localPosition = Vector3.zero;
		m_Effect.transform.localScale    = Vector3.one;
		m_Effect.SetActive( false );
		m_Effect.layer = LayerMask.NameToLayer( "World3DCamera" );
		QuestUtil.ChangeLayer( m_Effect.transform , "World3DCamera" );
		yield return null;
		
		// The hit particles are collected one frame after instantiation.
		m_HitEffects = new List<EffectInfo>();
		SearchParticle( m_Effect.transform );
		yield return null;

		// 比較関数デリゲートで渡したやつで並び替える
		m_HitEffects.Sort((EffectInfo a, EffectInfo b) =>
		{
			// Name order decides which particle Update handles first when several start in the
			// same frame.
			return a.obj.name.CompareTo(b.obj.name);
		});
	}

	/// <summary>
	/// Searches every descendant depth-first, including the children of "hit_" objects. The counts
	/// are never reset, so a repeated load adds to them.
	/// </summary>
	private void SearchParticle( Transform parent )
	{
		foreach( Transform item in parent )
		{
			if( item.name.StartsWith( "hit_" ) ){
				if( item.name.StartsWith( "hit_big_" ) ){
					m_CntBig++;
				} else {
					m_CntSmall++;
				}
				ParticleSystem particle = item.GetComponent<ParticleSystem>();
				if( particle != null ){
					EffectInfo info      = new EffectInfo();
					info.particle        = particle;
					info.obj             = particle.gameObject;
					info.playFlag        = false;
					m_HitEffects.Add( info );
				}
			}
			SearchParticle( item );
		}
	}

	public GameObject Effect{
		get{
			return m_Effect;
		}
	}
	/// <summary>
	/// Null until LoadEffect's second step, and it stays null for a sub instance.
	/// </summary>
	public List<EffectInfo> HitEffect{
		get{
			return m_HitEffects;
		}
	}
}
