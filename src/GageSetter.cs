/*
 * Drives a slider gauge with an optional label, a foreground sprite swap and a max-level particle
 * effect. Initialize stores the current and maximum values, sets the slider to their ratio and,
 * when a localization key is given, writes the label. Start lifts every particle renderer under
 * the effect to sorting order 1.
 */
using System;
using UnityEngine;

public class GageSetter : MonoBehaviour {
	public long value { get; private set; }

	public long maxValue { get; private set; }

	[SerializeField]
	private UISlider slider;
	[SerializeField]
	private UILabel label;
	[SerializeField]
	private UISprite gaugeForeGround;
	
	[SerializeField]
	private GameObject maxLevelEffect;

	private string localizationKey;

	[SerializeField]
	private Type type;

	void Start()
	{
		ChangeSortingOrder(maxLevelEffect);
	}

	/// <summary>
	/// Recurses through the whole child hierarchy, so nested particle systems are raised too; a
	/// null object ends that branch.
	/// </summary>
	private void ChangeSortingOrder(GameObject obj)
	{
		if(obj != null)
		{
			ParticleSystem particle = obj.GetComponent<ParticleSystem>();
			if(particle != null)
			{
				Renderer renderer = particle.GetComponent<Renderer>();
				renderer.sortingOrder = 1;
			}
			
			for(int i = 0;i < obj.transform.childCount;i ++)
			{
				ChangeSortingOrder(obj.transform.GetChild(i).gameObject);
			}
		}
	}

	void Update()
	{

	}
	
 	public void Initialize(long value, long maxValue, string localizationKey)
    {
		this.value = value;
		this.maxValue = maxValue;
		this.localizationKey = localizationKey;

		// This is float division, so 30 of 120 gives 0.25. A maxValue of 0 gives infinity or NaN
		// rather than an exception.
		float gaugeValue = (float)this.value / (float)this.maxValue;

		slider.value = gaugeValue;

		// A null key leaves the label text untouched.
		if(localizationKey != null)
		{
			SetLabel();
		}
    }

	private void SetLabel()
	{
		if(label != null)
		{
			switch(type)
			{
			case Type.Normal:
				OokamiUtil.SetLabelS(label, localizationKey);
				break;
			case Type.Percentage:
				OokamiUtil.SetLabelS(label, localizationKey);
				break;
			}
		}
	}

	public void SetForegroundSprite(bool isMaxGauge)
	{
		if(isMaxGauge)
		{
			gaugeForeGround.spriteName = "common_bar_expgauge02";
		}
		else
		{
			gaugeForeGround.spriteName = "common_bar_expgauge01";
		}
	}

	public void SetMaxLevelEffect(bool isVisible)
	{
		if(isVisible)
		{
			maxLevelEffect.SetActive(isVisible);
		}
		else
		{
			maxLevelEffect.SetActive(isVisible);
		}
	}

	public enum Type
	{
		Normal,
		Percentage,
	}
}
