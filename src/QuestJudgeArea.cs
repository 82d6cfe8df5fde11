/*
 * Relays collision enter and exit messages to UnitManager for enemy units touching an object named
 * "JudgeArea". Each message carries a GameObject array: the first entry is a child named "model"
 * under a UnitBase, and the second is the area.
 */
using UnityEngine;

public class QuestJudgeArea : MonoBehaviour {

	public void OnCollisionEnterMessage(object obj){
		GameObject[] go = (GameObject[])obj;
		if(((GameObject)go [1]).name == "JudgeArea" && ((GameObject)go[0].gameObject).name == "model" && (go [0].transform.parent.gameObject.GetComponent<UnitBase> ())) {
			UnitBase unit = go[0].transform.parent.gameObject.GetComponent<UnitBase>();
            // Danger-area notices go out only for units UnitManager treats as enemies, and only
            // while Guard.ActionNum is 0. Exit uses the same test.
            if (SingletonMonoBehaviour<UnitManager>.Instance.CheckStandingEnemy(unit) && SingletonMonoBehaviour<UnitManager>.Instance.Guard.ActionNum == 0)
            {

                SingletonMonoBehaviour<UnitManager>.Instance.EnemyOnDangerArea(unit);
            }
			
		}
	}	
	public void OnCollisionExitMessage(object obj){
        GameObject[] go = (GameObject[])obj;
        if (((GameObject)go[1]).name == "JudgeArea" && ((GameObject)go[0].gameObject).name == "model" && (go[0].transform.parent.gameObject.GetComponent<UnitBase>()))
        {
            UnitBase unit = go[0].transform.parent.gameObject.GetComponent<UnitBase>();
            if (SingletonMonoBehaviour<UnitManager>.Instance.CheckStandingEnemy(unit) && SingletonMonoBehaviour<UnitManager>.Instance.Guard.ActionNum == 0)
            {
                SingletonMonoBehaviour<UnitManager>.Instance.EnemyOutDangerArea(unit);
            }
        }
        
	}
}
