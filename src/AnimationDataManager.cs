/*
 * Keeps one AnimationData child object per bundle id and copies that id's clips onto models that
 * need them. A bundle must be registered through the AssetBundle overload before the GameObject
 * overload can find clips for its id.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimationDataManager : SingletonMonoBehaviour<AnimationDataManager>
{
	[SerializeField]
	private List<AnimationData> m_AnimationList = new List<AnimationData>();

	public void SetUnitAnimation(AssetBundle asset, string id)
	{
		GameObject gameObject = new GameObject();
		gameObject.name = "AnimationData" + id;
		gameObject.transform.parent = base.transform;
		AnimationData animationData = gameObject.AddComponent<AnimationData>();
		animationData.SetUnitAnimation(asset, id);
		animationData.AnimationId = id;
		// A bundle with no clips still gets a child object but is not listed, so later lookups by
		// its id find nothing.
		if (animationData.CountAnimationClip() > 0)
		{
			m_AnimationList.Add(animationData);
		}
	}

	public void SetUnitAnimation(GameObject model, string id)
	{
		model.AddComponent<UnityEngine.Animation>();
		AnimationData animationData = null;
		// Find returns the first entry with a matching id, so a later entry with the same id is
		// never used.
		AnimationData animationData2 = m_AnimationList.Find((AnimationData d) => d.AnimationId == id);
		animationData = animationData2;
		if (animationData != null && animationData.CountAnimationClip() > 0)
		{
			foreach (AnimationClip animation in animationData.Animations)
			{
				model.animation.AddClip(animation, animation.name);
			}
		}
	}

	public void Release()
	{
		for (int num = m_AnimationList.Count - 1; num >= 0; num--)
		{
			m_AnimationList[num].Release();
			m_AnimationList[num] = null;
		}
		m_AnimationList = new List<AnimationData>();
	}
}
