/*
 * Abstract base for items described by a prefab, an index and a parameter object. Init2 runs the
 * subclass's Init coroutine on MenuManager's instance and sets m_isInitEnd only after that
 * coroutine finishes, so callers can poll the flag. Subclasses read m_func, set through SetFunc,
 * and may override the fade and scale hooks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public abstract class ICenterItem : MonoBehaviour
{
	public class stCenterItem
	{
		public ICenterItem prefab;
		public int index;
		public object param;
		public Action<object> func;

		public stCenterItem(ICenterItem prefab, object param, int index = 0, Action<object> func = null)
		{
			this.prefab = prefab;
			this.index = index;
			this.param = param;
			this.func = func;
		}
	}

	protected Action<object> m_func = null;

	public bool m_isInitEnd { get; private set; }

	public IEnumerator Init2(int index, object param)
	{
		m_isInitEnd = false;
		yield return MenuManager.Instance.StartCoroutine(Init(index, param));
		m_isInitEnd = true;
	}

	protected abstract IEnumerator Init(int index, object param);

	public void SetFunc(Action<object> func)
	{
		m_func = func;
	}

	public virtual void OnFadeIn(float alpha)
	{
	}

	public virtual void OnScaleIn(float scale)
	{
	}
}
