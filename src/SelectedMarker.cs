/*
 * Keeps a reusable pool of marker objects made from one prefab, each tagged with an int key where
 * -1 marks a free entry. Attach reuses the key's entry, else the first free entry, else
 * instantiates a new one; detaching frees the entry and hands its object back to m_Parent, so
 * markers are never destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectedMarker
{
	private class Data
	{
		public int key { get; set; }
		public GameObject obj { get; set; }
	}

	private List<Data> m_DataList;
	public GameObject m_Parent { get; private set; }
	public GameObject m_Prefab { get; private set; }

	public SelectedMarker(GameObject parent, GameObject prefab)
	{
		m_Parent = parent;
		m_Prefab = prefab;
		m_DataList = new List<Data>();
	}

	public void Attach(int key, GameObject parent, bool isDetachCheck = false)
	{
		// Freeing the key's entry first lets the loop below give the key that entry or an earlier
		// free one.
		if (isDetachCheck)
		{
			Detach(key);
		}
		else
		{
			var idx = GetKeyToIndex(key);

			if (idx != -1)
			{
				m_DataList[idx].obj.transform.AttachParent(parent);
				return;
			}
		}

		for (var i = 0; i < m_DataList.Count; i++)
		{
			if (m_DataList[i].key == -1)
			{
				m_DataList[i].key = key;
				m_DataList[i].obj.transform.AttachParent(parent);
				return;
			}
		}

		var data = new Data();
		data.key = key;
		data.obj = OokamiManager.WrapToInstantiate(m_Prefab) as GameObject;
		data.obj.transform.AttachParent(parent);

		m_DataList.Add(data);
	}

	public int GetKeyToIndex(int key)
	{
		for (var i = 0; i < m_DataList.Count; i++)
		{
			if (m_DataList[i].key == key)
				return i;
		}

		return -1;
	}

	public void Detach(int key)
	{
		var idx = GetKeyToIndex(key);
		DetachToIndex(idx);
	}

	public void DetachToIndex(int idx)
	{
		// Catches the -1 that GetKeyToIndex returns for an unknown key, so Detach does nothing
		// then.
		if (idx < 0 || idx >= m_DataList.Count)
			return;

		var data = m_DataList[idx];
		data.key = -1;
		data.obj.transform.AttachParent(m_Parent);
	}

	public void AllDetach()
	{
		for (var i = 0; i < m_DataList.Count; i++)
		{
			var data = m_DataList[i];
			data.key = -1;
			data.obj.transform.AttachParent(m_Parent);
		}
	}
}
