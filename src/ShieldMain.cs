/*
 * Keeps an enemy's shield below its parent object, configures moving child pieces from skill
 * parameters, and reacts when shots hit. CreateShield must run first: it stores the skill,
 * reaction, target codes, parent, reflect factor and lane flag. GetChildShield then adds a
 * ShieldChild to each child whose name starts with "shield" and sets their limits, speed and size.
 * Update follows the parent every frame, and OnCollisionEnterMessage filters hits by shot type and
 * task before calling HitShield.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShieldMain : MonoBehaviour 
{
	/// <summary>
	/// 配置タイプの種類
	/// </summary>
	public enum eKindMoveType
	{
		Simple,
		Door,
		End,
	}
	
	/// <summary>
	/// リアクションの種類
	/// </summary>
	public enum eKindReaction
	{
		Reflect,
		Lapse,
		Back,	// 跳ね返して味方側へ戻す
		End,
	}
	
	/// <summary>
	/// GetChildShield appends to this list and never clears it.
	/// </summary>
	[SerializeField] private List<ShieldChild> m_Childs = new List<ShieldChild> ();

	// 参照用
	private string[] m_MyTarget;
	private DataEnemy.EnemySkillParams m_MySkill;
	private eKindReaction m_MyReaction = eKindReaction.End;
	private float m_ReverseParam = 0f;
	private GameObject m_Parent;

	private bool m_isLane;



	void Update()
	{
		Move ();
	}

	private void Move()
	{
		// In lane mode the shield keeps its own x and follows only the parent's y and z. With the
		// extra enemy figure present it sits 7.5 below and 1 nearer, otherwise 2.6 below at the
		// same z. m_Parent must already be set by CreateShield.
		if(m_isLane)
		{
			if(NuboboManager.Instance.m_IsNubobo)
			{
				transform.position = new Vector3(transform.position.x,m_Parent.transform.position.y - 7.5f,m_Parent.transform.position.z - 1);
			}
			else
			{
				transform.position = new Vector3(transform.position.x,m_Parent.transform.position.y - 2.6f,m_Parent.transform.position.z);
			}
		}
		else
		{
			if(NuboboManager.Instance.m_IsNubobo)
			{
				transform.position = new Vector3(m_Parent.transform.position.x,m_Parent.transform.position.y - 7.5f,m_Parent.transform.position.z - 1);
			}
			else
			{
				transform.position = new Vector3(m_Parent.transform.position.x,m_Parent.transform.position.y - 2.6f,m_Parent.transform.position.z);
			}
		}
	}

	/// <summary>
	/// 盾生成
	/// </summary>
	/// <param name="skill">masterから取ってくるスキル詳細譲渡</param>
	public void CreateShield(DataEnemy.EnemySkillParams skill, GameObject parent, bool isLane = false)
	{
		m_MySkill = skill;
		m_MyReaction = QuestEnemySkill.GetReaction(skill);
		// Target shot codes come from a comma-separated list.
		m_MyTarget = skill.m_EnemySkill.unit_shot_cds.Split(',');
		m_Parent = parent;
		string[] params_sex = m_MySkill.m_EnemySkill.unit_sex_cds.Split(',');
		int param_sex;
		// Split always returns at least one element, so the first element is also checked for
		// being empty.
		if(params_sex.Length > 0 && params_sex[0].Length > 0)
		{
			param_sex = int.Parse(params_sex[0]);
		}
		else
		{
			param_sex = 100;
		}

		// Example: a first value of "150" gives 1.5, and an empty first value uses 100, giving
		// 1.0.
		m_ReverseParam = param_sex / 100.0f;
		m_isLane = isLane;
	}

	public void GetChildShield(GameObject obj)
	{
		foreach(Transform child in obj.transform)
		{
			if(child.name.StartsWith("shield"))
			{
				ShieldChild shield = child.gameObject.AddComponent<ShieldChild> ();
				m_Childs.Add(shield);
			}
		}

		if(m_Childs.Count > 0)
		{
			// Pieces are sorted by name, so index 0 and 1 follow their names, not their order in
			// the hierarchy.
			m_Childs.Sort (delegate(ShieldChild a, ShieldChild b) {
				return a.name.CompareTo(b.name);
			});
		
			string[] params_gensui = m_MySkill.m_EnemySkill.unit_breed_cds.Split(',');//初期値
			string[] params_size = m_MySkill.m_EnemySkill.unit_cds.Split(',');//盾サイズ
			string targetStrSize;
			float shieldSize = 1f;
			if(params_size.Length > 0 && params_size[0].Length > 0)
			{
				targetStrSize = params_size[0];	
				// Example: "120" gives a size of 1.2, and an empty value keeps 1.
				shieldSize =  (int.Parse(targetStrSize))/100.0f;
			}
			
			string target_gensui_1;
			string target_gensui_2;
			string target_gensui_3;
			float pos1 = 0f;
			float pos2 = 1f;
			float pos3 = 1f;
			if(params_gensui.Length > 0 && params_gensui[0].Length > 0)
			{
				// pos1 is the first value, pos2 the second to last, or "0" when there is only one,
				// and pos3 the middle one at index Length / 2. Example: "1,3,6,8,9" gives 1, 8 and
				// 6, and a single "4" gives 4, 0 and 4.
				target_gensui_1 = params_gensui[0];

				int lenIndex = params_gensui.Length - 2;
				if(lenIndex > -1 && params_gensui.Length > lenIndex)
				{
					target_gensui_2 = params_gensui[params_gensui.Length - 2];
				}
				else
				{
					target_gensui_2 = "0";
				}
				target_gensui_3 = params_gensui[params_gensui.Length / 2];
				pos1 = int.Parse(target_gensui_1);
				pos2 = int.Parse(target_gensui_2);
				pos3 = int.Parse(target_gensui_3);
				// Lane mode uses the raw values, and only the other mode converts them.
				if (!m_isLane) {
					SetPosParam (ref pos1);
					SetPosParam(ref pos2);
					SetPosParam(ref pos3);
				}
			}
			float reverse_gensui = QuestEnemySkill.GetShieldSpeed(m_MySkill);//盾速度

			// With one shield, child 0 moves between pos1 and pos2. With two shields and two
			// children, child 0 uses pos1 to pos3 - 1 and child 1 uses pos3 to pos2, starting in
			// opposite directions. Any other case configures only child 0, and further children
			// get no Setting call.
			if(QuestEnemySkill.GetShieldCnt(m_MySkill) == 1)// 1つの時
			{
				//盾を設定
				m_Childs[0].Setting(ShieldChild.eKindMoveType.RightLeft, pos1, pos2, reverse_gensui, shieldSize, this);	

			}
			else if(QuestEnemySkill.GetShieldCnt(m_MySkill) == 2)// 2つの時
			{
				if(m_Childs.Count > 1)
				{
					//盾を設定
					m_Childs[0].Setting(ShieldChild.eKindMoveType.LeftRight, pos1, pos3 - 1, reverse_gensui, shieldSize, this);	
					m_Childs[1].Setting(ShieldChild.eKindMoveType.RightLeft, pos3, pos2, reverse_gensui, shieldSize, this);
				}
				else
				{
					//盾を設定
					m_Childs[0].Setting(ShieldChild.eKindMoveType.RightLeft, pos1, pos2, reverse_gensui, shieldSize, this);	
				}
				
			}
			else 
			{
				m_Childs[0].Setting(ShieldChild.eKindMoveType.RightLeft, pos1, pos2, reverse_gensui, shieldSize, this);	
			}
		}
	}
	/// <summary>
	/// 内部で使う値に変換する
	/// </summary>
	/// <param name="param"></param>
	private void SetPosParam(ref float param)
	{
		// Values below 5 map to -2.5 + 0.5p, so 0 gives -2.5 and 4 gives -0.5. Values from 5 map
		// to 0.5 + 0.5(p - 5), so 5 gives 0.5 and 10 gives 3.0. Whole-number inputs never give 0.
		if(param < 5.0f)
		{
			param = -2.5f + 0.5f * param;
		}
		else
		{
			param = 0.5f + 0.5f * (param - 5.0f);
		}
	}

	/// <summary>
	/// 表示/非表示
	/// </summary>
	/// <param name="active"></param>
	public void ActiveShield(bool active)
	{
		gameObject.SetActive(active);
	}

	public void OnCollisionEnterMessage(object obj)
	{
		GameObject[] objs = (GameObject[])obj;
		// Only an object named "spectrum" that carries a UnitSpectrum is handled.
		if( (objs[0].transform.gameObject.name == "spectrum") && objs[0].transform.gameObject.GetComponent<UnitSpectrum> ())
		{
			UnitSpectrum spectrum = objs[0].transform.gameObject.GetComponent<UnitSpectrum> ();
			// A hit counts only when the shot's ActionNum is not 1, its type is a target, and its
			// task is not a lifted, falling or reversing one.
			if(spectrum.ParentDangan.ActionNum != 1 && IsTarget(spectrum.ParentDangan.UnitData.Type) && IsDealt(spectrum.Task))//あたる
			{
				switch(m_MyReaction)
				{
				case eKindReaction.Reflect:
					// A shot with the matching through status passes untouched, and the guard
					// sound plays only when HitShield is called. Reflect passes m_ReverseParam,
					// Lapse passes 1, and Back does nothing here.
					if(!spectrum.ParentDangan.CheckActiveStatus(UnitBase.e_KindUnitStatus.ReflectShieldThrough))
					{
						//生成元変更、反射方向逆転及びリフレクションあり
						spectrum.ParentDangan.HitShield(eKindReaction.Reflect,spectrum,m_ReverseParam);
						OokamiSoundManager.PlaySeOneShot(eSeId.Quest_Guard, 0, 0);
					}
					break;
				case eKindReaction.Lapse:
					if(!spectrum.ParentDangan.CheckActiveStatus(UnitBase.e_KindUnitStatus.LapseShieldThrough))
					{
						//消えていくだけ
						spectrum.ParentDangan.HitShield(eKindReaction.Lapse,spectrum,1);
						OokamiSoundManager.PlaySeOneShot(eSeId.Quest_Guard, 0, 0);
					}
					break;
				default:
					break;
				}
			}
		}
	}
	/// <summary>
	/// 打ち上げ・落下・逆走中は処理しない
	/// </summary>
	/// <param name="task"></param>
	/// <returns></returns>
	private bool IsDealt(UnitBase.e_KindTask task)
	{
		if(task == UnitBase.e_KindTask.Upper || task == UnitBase.e_KindTask.Fall || task == UnitBase.e_KindTask.ReverseRun)//うち上げられている時は反応なし
		{
			return false;
		}
		return true;//処理続行	
	}

	/// <summary>
	/// 弾のタイプが対象の物だけ処理
	/// </summary>
	/// <param name="danganType"></param>
	/// <returns></returns>
	private bool IsTarget(int danganType)
	{
		// A code of 0 matches every shot type, and empty entries are skipped, so "3,5" matches
		// types 3 and 5 and a list with no non-empty entry matches nothing.
		for(int i = 0; i < m_MyTarget.Length; i++)
		{
			if(m_MyTarget[i].Length > 0 
			   && m_MyTarget[i] != string.Empty 
			   && m_MyTarget[i] != null)
			{
				if(int.Parse(m_MyTarget[i]) == 0 || danganType == int.Parse(m_MyTarget[i]))
				{
					return true;
				}
			}
		}

		return false;
	}

	public void OnCollisionExitMessage(object obj)
	{
	}
}
