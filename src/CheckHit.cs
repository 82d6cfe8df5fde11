/*
 * Forwards this collider's enter and exit events to parent by SendMessage. Each message carries a
 * two-element array holding the other object first and this object second, so the receiver can
 * tell which child was hit.
 */
using UnityEngine;

public class CheckHit : MonoBehaviour
{
	public GameObject parent;

	private void OnCollisionEnter(Collision collision)
	{
		GameObject[] array = new GameObject[2]
		{
			collision.gameObject,
			base.gameObject
		};
		GameObject[] value = array;
		if (parent != null && value != null)
		{
			parent.SendMessage("OnCollisionEnterMessage", value);
		}
	}

	private void OnCollisionExit(Collision collision)
	{
		GameObject[] array = new GameObject[2]
		{
			collision.gameObject,
			base.gameObject
		};
		GameObject[] value = array;
		if (parent != null && value != null)
		{
			parent.SendMessage("OnCollisionExitMessage", value);
		}
	}
}
