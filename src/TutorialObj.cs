/*
 * Steps through a list of tutorial pages one at a time, animating each page's message in and
 * accepting a tap only after the animation ends. Init shows the first page, and OnClickTutorial
 * hides the current page and shows the next. After the last page, EndTutorial runs the completion
 * callback and hides the whole object; a skip ends it with the skip callback instead. isTap is
 * public so the page objects can also block or allow taps.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// チュートリアルオブジェ
/// </summary>
public class TutorialObj : MonoBehaviour {
	[SerializeField]private List<TutorialObjTarget> m_TutorialObjTargets = new List<TutorialObjTarget>();

	private int m_Page;
	private Action m_TutorialCompCallback;
	private Action m_TutorialSkipCompCallback;
	public bool isTap;

	void Start () {
	
	}

	void Update () {
	
	}

	public void Init(Action callback = null,Action skipCallback = null){
		// An empty list hides the object without running either callback.
		if (m_TutorialObjTargets.Count <= 0) {
			gameObject.SetActive(false);
			return;
		}

		gameObject.SetActive (true);
		m_TutorialCompCallback = callback;
		m_TutorialSkipCompCallback = skipCallback;

		for(int i = 0; i < m_TutorialObjTargets.Count; i++){
			m_TutorialObjTargets [i].gameObject.SetActive (false);
		}

		m_Page = 0;
		// Activating the page runs its OnEnable, which places its circle and fires its callback,
		// before Init sets the message text.
		m_TutorialObjTargets [m_Page].gameObject.SetActive (true);
		m_TutorialObjTargets[m_Page].Init ();

		ZoomIn ();

	}

	private void ZoomIn(){
		GameObject go = m_TutorialObjTargets [m_Page].m_MessageBackGround.transform.parent.gameObject;

		if (go == null || !go.activeSelf) {
			isTap = true;
			return;
		}

		isTap = false;
		go.transform.SetScaleX(0);
		go.transform.SetScaleY(0);
		// iTween calls ZoomInComplete by name on this object when the 0.4 s scale-up ends, so
		// renaming that method breaks tap unlocking.
		iTween.ScaleTo(go,iTween.Hash("x",1,"y",1,"time",0.4f,"oncomplete","ZoomInComplete","oncompletetarget",this.gameObject));
	}

	private void ZoomInComplete(){
		isTap = true;
	}

	public void OnClickTutorial(){
		if (!isTap)
			return;

		m_TutorialObjTargets[m_Page].gameObject.SetActive (false);

		m_Page += 1;
		// Example with 3 pages: a tap on index 2 makes m_Page 3, which is not below the count, so
		// the tutorial ends with the completion callback.
		if (m_TutorialObjTargets.Count > m_Page) {
			m_TutorialObjTargets[m_Page].gameObject.SetActive (true);
			m_TutorialObjTargets[m_Page].Init ();
			HeightZoomIn ();
		} else {
			EndTutorial(false);
		}
	}

	public void EndTutorial(bool isSkip = false){
		if (isSkip) {
			if (m_TutorialSkipCompCallback != null)
				m_TutorialSkipCompCallback ();
		} else {
			if (m_TutorialCompCallback != null)
				m_TutorialCompCallback ();
		}
		gameObject.SetActive (false);
	}
	/// <summary>
	/// Later pages scale only the background's height, while the first page scales its parent in
	/// both axes; no UISprite or an inactive background allows taps at once.
	/// </summary>
	private void HeightZoomIn(){
		GameObject go = m_TutorialObjTargets [m_Page].m_MessageBackGround.gameObject;
		if (go == null || !go.activeSelf|| go.GetComponent<UISprite>()== null) {
			isTap = true;
			return;
		}

		isTap = false;
		go.transform.SetScaleY(0);
		iTween.ScaleTo(go,iTween.Hash("y",1,"time",0.4f,"oncomplete","HeightZoomInComplete","oncompletetarget",this.gameObject));
	}

	private void HeightZoomInComplete(){
		isTap = true;
	}



}
