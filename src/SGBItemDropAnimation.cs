/*
 * Animates one drop icon toward a target. Init stores the target and an optional callback, and
 * PlayAnimation starts a 0.5-second iTween value from 0 to 1 after the given delay. OnAnimUpdate
 * places the child object along the path at each step, and OnComplete calls the callback.
 */
using System;
using System.Collections;
using UnityEngine;

public class SGBItemDropAnimation : MonoBehaviour
{
	[SerializeField] private GameObject m_animObject;

	private Vector3 m_targetPos;
	private Vector3 m_startPos;
	private float m_distance;
	private float mFr;
	private Action m_callback;

	public void Init(Vector3 targetPos , Action callback)
	{
		m_animObject.transform.SetPos(Vector3.zero);

		this.m_targetPos = targetPos;
		this.m_callback = callback;
	}

	public void PlayAnimation(float delay)
	{
		m_animObject.transform.SetPos(Vector3.zero);

		// The start is read after the reset above, so it reflects the zeroed position.
		m_startPos = m_animObject.transform.GetWorldPos();
		
		m_distance = Vector3.Distance(m_startPos, this.m_targetPos);
		
		Hashtable _hastable = new Hashtable();
		_hastable["from"] = 0.0f;
		_hastable["to"] = 1.0f;
		_hastable["time"] = 0.5f;
		_hastable["onupdate"] = "OnAnimUpdate";
		_hastable["oncomplete"] = "OnComplete";
		_hastable.Add ("delay", delay);
		_hastable["easetype"] = iTween.EaseType.linear;
		iTween.ValueTo(gameObject, _hastable);

		mFr = -0.05f;
	}

	private void OnAnimUpdate(float rate)
	{
		float distance = m_distance * rate;
		Vector3 vector = (this.m_targetPos-m_startPos).normalized;
		// With mFr at -0.05, the sine term shifts x by up to -0.05 at rate 0.5, a slight bow that
		// returns to zero on arrival.
		vector.x = vector.x * distance + Mathf.Sin(rate * UtilMath.PI) * mFr + m_startPos.x;
		vector.y = vector.y * distance + m_startPos.y;
		vector.z = -1f;

		m_animObject.transform.SetWorldPos(vector);
	}
	
	private void OnComplete()
	{
		if(m_callback != null)
		{
			m_callback();
		}
	}
}
