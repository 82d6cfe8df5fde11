/*
 * Holds the animation clips pulled from one asset bundle under a string id. Static helpers map a
 * UnitData.eKindAnimation value to a clip name, then play, queue, test or time that clip on a
 * model's legacy Animation component. A clip is found only if its name is the weapon id for
 * Attack, or the kind's integer value for every other kind.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimationData : MonoBehaviour
{
	[SerializeField]
	private List<AnimationClip> m_Animations;

	[SerializeField]
	private string m_AnimationId;

	public string AnimationId
	{
		get
		{
			return m_AnimationId;
		}
		set
		{
			m_AnimationId = value;
		}
	}

	public List<AnimationClip> Animations
	{
		get
		{
			return m_Animations;
		}
	}

	public void SetUnitAnimation(AssetBundle asset, string id)
	{
		m_AnimationId = id;
		// LoadAll returns every asset in the bundle; the as cast below drops anything that is not
		// an AnimationClip.
		UnityEngine.Object[] array = asset.LoadAll();
		m_Animations = new List<AnimationClip>();
		foreach (UnityEngine.Object loadedObject in array)
		{
			AnimationClip animationClip = loadedObject as AnimationClip;
			if (animationClip != null)
			{
				m_Animations.Add(animationClip);
			}
		}
	}

	/// <summary>
	/// Example: Attack with weaponId 12 gives "12", while any other kind gives its integer value
	/// and ignores weaponId.
	/// </summary>
	private static string FindAnimationName(UnitData.eKindAnimation kind, int weaponId = 0)
	{
		string result = string.Empty;
		if (kind == UnitData.eKindAnimation.Attack)
		{
			result = weaponId.ToString();
		}
		else
		{
			result = ((int)kind).ToString();
		}
		return result;
	}

	public static void PlayAnimation(GameObject model, UnitData.eKindAnimation kind, int weaponId = 0, UnitData.eKindAnimation next_kind = UnitData.eKindAnimation.None)
	{
		string text = FindAnimationName(kind, weaponId);
		// The Animation indexer gives null for an unknown name, so Play is skipped when no clip of
		// that name was added.
		if (model != null && model.animation != null && (bool)model.animation[text])
		{
			model.animation.Play(text);
		}
		if (next_kind != UnitData.eKindAnimation.None)
		{
			string animation = FindAnimationName(next_kind, weaponId);
			// PlayQueued starts the follow-up clip after the current one finishes.
			model.animation.PlayQueued(animation);
		}
	}

	public static bool CheckPlaying(GameObject model, UnitData.eKindAnimation kind, int weaponId = 0, UnitData.eKindAnimation next_kind = UnitData.eKindAnimation.None)
	{
		if (model != null && model.animation != null)
		{
			string animation = FindAnimationName(kind, weaponId);
			return model.animation.IsPlaying(animation);
		}
		return false;
	}

	public static float GetLength(GameObject model, UnitData.eKindAnimation kind, int weaponId = 0)
	{
		string index = FindAnimationName(kind, weaponId);
		return model.animation[index].length;
	}

	public int CountAnimationClip()
	{
		return m_Animations.Count;
	}

	public void Release()
	{
		for (int i = m_Animations.Count - 1; i >= 0; i--)
		{
			m_Animations[i] = null;
		}
	}
}
