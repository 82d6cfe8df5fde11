/*
 * Applies an attack skill from one unit to a list of target units, chosen by kindAtk: 0 runs
 * Skill1, 1 runs Skill2, and any other value does nothing. Both skills change each target's HpRest
 * and call UnitManager's ReflectionAbility after every target.
 */
using System.Collections.Generic;


public class UnitSkillController {

	// 攻撃スキル
	public static void ActiveSkill(int kindAtk, UnitBase me, List< UnitBase > targets){

		switch(kindAtk){
				case 0:
						Skill1(me, targets);
					break;
				case 1:
						Skill2(me, targets);

					break;
				default:
					break;
		}
	}

		// 攻撃力ーディフェンス
		static void Skill1(UnitBase me, List< UnitBase > targets){
				foreach(var person in targets){
						// Def minus Atk, raised to at least 1, is added to HpRest; e.g. Def 5 and
						// Atk 8 give -3, clamped to 1.
						int damage =
						(person.UnitData.Data.Def - me.UnitData.Data.Atk);//皿の防御力 - ユニットの攻撃力

						if(damage <=0 ){
								damage = 1;
						}
							person.HpRest += damage;
					// CheckDown decides after the change whether the target switches to its down
					// animation task.
					if(UnitController.CheckDown( person )){
						UnitController.ChangeTask( person, UnitBase.e_KindTask.DownAnim );
					}
					SingletonMonoBehaviour<UnitManager>.Instance.ReflectionAbility();
				}

		}

		// 攻撃力
		static void Skill2(UnitBase me, List< UnitBase > targets){
				foreach(var person in targets){
					// E.g. HpRest 10 and Atk 12 give -2, so HpRest is set to 0 rather than going
					// negative.
					if(( person.HpRest - me.UnitData.Data.Atk  ) >0){
						person.HpRest -= me.UnitData.Data.Atk;
						SingletonMonoBehaviour<UnitManager>.Instance.ReflectionAbility();
					} else{
						person.HpRest = 0;
						SingletonMonoBehaviour<UnitManager>.Instance.ReflectionAbility();
					}

				}

		}
}
