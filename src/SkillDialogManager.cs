/*
 * Keeps a queue of skill-description dialogs, shown as a vertical stack of at most two.
 * AddSkillDialog instantiates a hidden dialog with a 4-second lifetime, appends it and re-lays out
 * the stack. Update advances each visible dialog's timer and starts its removal when time runs
 * out. Removal takes a dialog out of the list and fades it out, and the layout waits for that
 * object to be destroyed before moving the rest.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// スキルダイアログのマネージャー
/// </summary>
public class SkillDialogManager : SingletonMonoBehaviour<SkillDialogManager>
{
	/// <summary>
	/// 先頭スキルダイアログの項のY値
	/// </summary>
	private const float BASEHEIGHT = 600f;

	/// <summary>
	/// 表示出来る最大のダイアログ数
	/// </summary>
	const int MAXDIALOG = 2;


	/// <summary>
	/// ダイアログの親
	/// </summary>
	[SerializeField]
	public GameObject m_SkillDialogParent;

	/// <summary>
	/// 生成されているダイアログリスト
	/// </summary>
	private List<GameObject> m_SkillDialogList = new List<GameObject>();

	/// <summary>
	/// スキルダイアログの子
	/// </summary>
	[SerializeField]
	public GameObject m_SkillDialog;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// While the quest is paused, no timers advance.
		if(SingletonMonoBehaviour<QuestMain>.Instance.GetIsPouse()) {
			return;
		}

		for(int i = 0; i < m_SkillDialogList.Count; i++) {
			SkillDialog obj = m_SkillDialogList[i].GetComponent<SkillDialog>();
			if(obj == null) {
				continue;
			}

			// Inactive dialogs are skipped, so a dialog whose activation is delayed only starts
			// its lifetime once it is shown.
			if(obj.gameObject.activeSelf == false) {
				continue;
			}

			if(obj.m_IsDelete) {
				continue;
			}

			obj.m_validTimeNow += Time.deltaTime;
			// m_IsDelete is set first so the dialog is not picked again on the following frames
			// while it fades.
			if(obj.m_validTimeNow >= obj.m_validTime) {
				obj.m_IsDelete = true;
				StartCoroutine(InvalidDialog(obj));
			}
		}
	}

	/// <summary>
	/// ダイアログのタイムアップ
	/// </summary>
	IEnumerator InvalidDialog(SkillDialog obj) {
		DestroySkillDialog(obj.gameObject);
		// A destroyed Unity object compares equal to null, so this waits for the 0.5-second fade
		// to finish and the dialog's own Destroy to run.
		while(m_SkillDialogList.Count > MAXDIALOG || obj != null) {
			yield return null;
		}
		ReSetPositionDialog();
	}

	/// <summary>
	/// ダイアログの追加
	/// </summary>
	public void AddSkillDialog(string skillName ,string skillDesc) {
		if(m_SkillDialogParent == null) {
			return;
		}
		if(m_SkillDialog == null) {
			return;
		}

		GameObject obj = (GameObject)Instantiate(m_SkillDialog);
		obj.transform.parent = m_SkillDialogParent.transform;
		obj.transform.position = new Vector3(0, 0, 0);
		obj.transform.localPosition = new Vector3(0, 0, 0);
		obj.transform.localScale = Vector3.one;

		if(obj.GetComponent<SkillDialog>() != null) {
			obj.GetComponent<SkillDialog>().SetSkillDialog(skillName ,skillDesc ,4);
		}

		obj.SetActive(false);
		m_SkillDialogList.Add(obj);
		ReSetPositionDialog();
	}

	/// <summary>
	/// ダイアログリストの再配置
	/// </summary>
	void ReSetPositionDialog() {
		StartCoroutine(ReSetPositionDialogCoroutine());
	}

	IEnumerator ReSetPositionDialogCoroutine() {
		// When a third dialog arrives, the oldest entry is faded out first and the stack is only
		// repositioned after it is gone.
		if(m_SkillDialogList.Count > MAXDIALOG) {
			GameObject removeObj = m_SkillDialogList[0];
			DestroySkillDialog(removeObj);
			while(m_SkillDialogList.Count > MAXDIALOG || removeObj != null) {
				yield return null;
			}
		}

		for(int i = 0; i < m_SkillDialogList.Count ;i++ ) {
			GameObject obj = m_SkillDialogList[i];
			UITexture tex = obj.GetComponent<SkillDialog>().m_Texture;
			// Each entry sits one texture height plus a 10-unit gap below the previous one. With a
			// 100-unit texture, index 0 is at y=600 and index 1 at y=490.
			float height = BASEHEIGHT - (i * tex.localSize.y) - (i * 10f);
			if(i == m_SkillDialogList.Count - 1 && obj.activeSelf == false) {
				// The new entry waits 0.5 seconds, the same time the older entries take to slide
				// into place.
				if(m_SkillDialogList.Count >= 2) {
					StartCoroutine(DelayObjActive(obj));
				}
				else {
					obj.SetActive(true);
				}
				obj.transform.localPosition = new Vector3(obj.transform.localPosition.x,height,obj.transform.localPosition.z);
			}
			else {
				iTween.MoveTo(obj,iTween.Hash(
					"y", 		height
					,"time",	0.5f
					,"islocal",	true
					));
			}
		}
	}

	/// <summary>
	/// ダイアログのSetActiveを遅延させる
	/// </summary>
	public IEnumerator DelayObjActive(GameObject obj) {
		yield return new WaitForSeconds(.5f);
		obj.SetActive(true);
	}

	/// <summary>
	/// ダイアログの削除
	/// </summary>
	public void DestroySkillDialog(GameObject removeObj) {
		// The dialog is removed from the list before fading, so Update and the layout stop
		// counting it immediately.
		m_SkillDialogList.Remove(removeObj);
		removeObj.GetComponent<SkillDialog>().FadeoutDialog(0.5f);
	}

	/// <summary>
	/// 一時停止
	/// </summary>
	public void Stop(bool isRemove = false) {
		// Without removal, pausing freezes all timers by disabling this component and hides the
		// parent.
		if(isRemove == false) {
			enabled = false;
			m_SkillDialogParent.SetActive(false);
			return;
		}

		// Removal destroys the dialogs at once, with no fade.
		for(int i = 0; i < m_SkillDialogList.Count ; i++) {
			Destroy(m_SkillDialogList[i]);
		}
		m_SkillDialogList.Clear();
	}

	/// <summary>
	/// 再開
	/// </summary>
	public void ReStart() {
		enabled = true;
		m_SkillDialogParent.SetActive(true);
		for(int i = 0; i < m_SkillDialogList.Count ; i++) {
			// Dialogs already being removed are not reactivated.
			if(m_SkillDialogList[i].GetComponent<SkillDialog>().m_IsDelete == false) {
				m_SkillDialogList[i].SetActive(true);
				m_SkillDialogList[i].GetComponent<Animator>().speed = 200;
			}
		}
		ReSetPositionDialog();
	}
}
