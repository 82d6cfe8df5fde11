/*
 * Shows a unit's charge level on its cargo model by sliding the horizontal texture offset of one
 * material. Start plays a hand-dependent animation and begins texture setup; UpdateCharge only
 * acts once that setup has waited one frame.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Cargo : MonoBehaviour
{
	[SerializeField]
	private GameObject m_ChildRoot;

	private Material m_Mat;

	private Material[] m_Sub_mat;

	private UnitDangan myUnit;

	private bool m_FlagInitEnd;

	private float m_Offset = 0.5f;

	private void Start()
	{
		this.Set();
	}

	private void Set()
	{
		base.StartCoroutine(this.InitMat());
		Animation component = base.gameObject.GetComponent<Animation>();
		if (SingletonMonoBehaviour<QuestMain>.Instance.HandMode == 2)
		{
			component.Play("movie_left");
		}
		else
		{
			component.Play("movie_right");
		}
		// StartCoroutine runs InitMat up to its first yield immediately, so m_Mat is already
		// assigned here; offset 0.5 shows an empty gauge.
		this.m_Mat.SetTextureOffset("_MainTex", new Vector2(0.5f, 0f));
	}

	public void UpdateCharge(float now, float max)
	{
		if (this.m_FlagInitEnd)
		{
			// Offset falls from 0.5 to 0 as charge fills: now 3 of max 4 gives rate 0.75, offset
			// 0.125; full or over gives 0.
			float rate = now / max;
			if (rate < 1f)
			{
				float halfRate = rate * 0.5f;
				this.m_Offset = 0.5f - halfRate;
			}
			else
			{
				this.m_Offset = 0f;
			}
			this.m_Mat.SetTextureOffset("_MainTex", new Vector2(this.m_Offset, 0f));
		}
	}

	private IEnumerator InitMat()
	{
		this.myUnit = base.transform.parent.GetComponent<UnitDangan>();
		this.m_Sub_mat = this.m_ChildRoot.GetComponent<SkinnedMeshRenderer>().renderer.materials;
		this.m_Mat = this.m_Sub_mat[1];
		// Only BulletCd 1 to 10 retextures: material 2 gets the icon keyed by BulletCd, the others
		// the body keyed by unit Type.
		switch (this.myUnit.UnitData.Data.BulletCd)
		{
		case 1:
		case 2:
		case 3:
		case 4:
		case 5:
		case 6:
		case 7:
		case 8:
		case 9:
		case 10:
			for (int i = 0; i < this.m_Sub_mat.Length; i++)
			{
				if (i != 2)
				{
					this.m_Sub_mat[i].mainTexture = SingletonMonoBehaviour<QuestResourceManager>.Instance.GetTexture(QuestResourceManager.eKindQuestResource.CargoBodyTex, uint.Parse(this.myUnit.UnitData.Type.ToString()), string.Empty);
				}
				else
				{
					this.m_Sub_mat[i].mainTexture = SingletonMonoBehaviour<QuestResourceManager>.Instance.GetTexture(QuestResourceManager.eKindQuestResource.CargoIconTex, uint.Parse(this.myUnit.UnitData.Data.BulletCd.ToString()), string.Empty);
				}
			}
			break;
		}
		yield return null;
		this.m_FlagInitEnd = true;
		yield break;
	}
}
