/*
 * Shows a random loading tip with its unit's portrait while a quest loads, plus an animated "now
 * loading" label. Awake starts reading the tips master table. Setup runs OnSetup, which waits for
 * that read, fills m_TipsList for the requested category, picks a random entry and either loads
 * the unit texture or shows the tip at once. The texture load reserves a null slot in m_ImageDict,
 * which OnLoadCompleateTipsCharacter fills or drops before LoadTips writes the labels. The screen
 * is kept awake while the object is enabled, and show time counts only after the screen fade
 * finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestLoadingTips : OokamiBaseMenu
{
	private void Awake()
	{
		this.m_TipsMaxIndex = 0;
		this.m_SelectedIndexs = new int[1];
		MasterBase<MasterTips, MasterTips.MasterTipsData>.Create("tips", true);
	}

	private void Start()
	{
		this.BaseMenuStart();
	}

	private void OnEnable()
	{
		ScreenInfo.sleepTimeout = ScreenInfo.SleepTimeout_NeverSleep;
	}

	private void OnDisable()
	{
		ScreenInfo.sleepTimeout = ScreenInfo.SleepTimeout_SystemSetting;
	}

	private void OnDestroy()
	{
		ScreenInfo.sleepTimeout = ScreenInfo.SleepTimeout_SystemSetting;
		// Entries can still be null when a load never completed, so only filled slots are
		// released; the master table is released after them.
		foreach (KeyValuePair<ulong, ResourceObj> keyValuePair in this.m_ImageDict)
		{
			if (keyValuePair.Value != null)
			{
				keyValuePair.Value.Release();
			}
		}
		MasterBase<MasterTips, MasterTips.MasterTipsData>.Release();
	}

	private void Update()
	{
		// m_isSetupEnd is set by the fade callback in FadeAction, or at once when there are no
		// tips, so GetShowTime measures time since the tip became visible.
		if (this.m_isSetupEnd)
		{
			this.m_fShowTime += TimeManager.deltaTime;
		}
	}

	public void Setup(QuestLoadingTips.eKind kind, int tipsCd = -1)
	{
		base.StartCoroutine(this.OnSetup(kind, tipsCd));
	}

	public void OnClickTipsChange()
	{
	}

	private void FadeAction()
	{
		SingletonMonoBehaviour<MenuManager>.Instance.ControlScreenFadeView(false, true, delegate
		{
			this.m_isSetupEnd = true;
		}, 1f, false);
		SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
	}

	private void TipsCharacterLoad(int num = 0)
	{
		// With no tips there is nothing to pick; Random.Range(0, 0) would return 0 and index an
		// empty list.
		if (this.m_TipsList.Count == 0)
		{
			return;
		}
		List<ResourceRequestData> list = new List<ResourceRequestData>();
		this.SelectedIndex(num);
		QuestLoadingTips.sTipsData sTipsData = this.m_TipsList[this.m_SelectedIndexs[num]];
		if (!this.m_ImageDict.ContainsKey(ResourceDetail.GetUnitResourceKey(sTipsData.unitId)))
		{
			ResourceDetail.SetResourceRequest(ref list, 1, sTipsData.unitId, string.Format(TextGetter.Get("Format_UnitDetailTextureName"), sTipsData.unitId), 0);
			// The null placeholder marks the key as requested, so a later pick of the same unit
			// skips the load; the load callback replaces it with the loaded object.
			this.m_ImageDict.Add(ResourceDetail.GetUnitResourceKey(sTipsData.unitId), null);
			ResourceDetail.Load(list, new Action<List<ResourceObj>>(this.OnLoadCompleateTipsCharacter));
		}
		else
		{
			// The texture is already present or still loading, so the labels are set directly;
			// LoadTips keeps the old texture while the slot is null.
			this.ChangeTips();
		}
	}

	private IEnumerator OnSetup(QuestLoadingTips.eKind kind, int tipsCd = -1)
	{
		this.m_isTipsChange = true;
		this.m_isSetupEnd = false;
		this.m_fShowTime = 0f;
		while (!MasterBase<MasterTips, MasterTips.MasterTipsData>.IsReadCompleta())
		{
			yield return null;
		}
		List<ResourceRequestData> requests = new List<ResourceRequestData>();
		// A non-negative tipsCd overrides the kind as the category: Setup(eKind.GameOver) reads
		// category 3, and Setup(eKind.GameOver, 7) reads 7.
		MasterTips.MasterTipsData[] tipsList = MasterTips.SelectTipsList((tipsCd >= 0) ? tipsCd : ((int)kind));
		foreach (MasterTips.MasterTipsData masterTipsData in tipsList)
		{
			QuestLoadingTips.sTipsData item = new QuestLoadingTips.sTipsData((uint)masterTipsData.mst_unit_id, masterTipsData.tips_title, masterTipsData.tips_message);
			this.m_TipsList.Add(item);
			this.m_TipsMaxIndex++;
		}
		for (int i = 0; i < 1; i++)
		{
			while (!this.m_isTipsChange)
			{
				yield return null;
			}
			if (i < 0)
			{
				this.m_isTipsChange = false;
			}
			this.TipsCharacterLoad(i);
		}
		// The fade-in starts right after the first tip request, whether or not its texture has
		// finished loading.
		this.FadeAction();
		if (this.m_TipsList.Count < 1)
		{
			// With no tips, the show timer starts now instead of waiting for the fade callback.
			this.m_isSetupEnd = true;
		}
		base.StartCoroutine("UpdateDownloadLabelCoroutine");
		yield break;
	}

	private IEnumerator UpdateDownloadLabelCoroutine()
	{
		int count = 0;
		for (;;)
		{
			yield return new WaitForSeconds(0.5f);
			// count cycles 1, 2, 0, so the label shows two, three, then one dot, changing every
			// half second.
			count = (count + 1) % 3;
			string text = string.Empty;
			for (int i = 0; i <= count; i++)
			{
				text += ".";
			}
			this.m_Labels[(int)eLabelKind.NowLoading].text = TextGetter.Get(TextGetter.eTag.Quest_Nowloading) + text;
		}
	}

	private void OnLoadCompleateTipsCharacter(List<ResourceObj> objs)
	{
		if (objs.Count == 0)
		{
			return;
		}
		foreach (ResourceObj resourceObj in objs)
		{
			if (resourceObj.IsError())
			{
				// A failed load drops its placeholder, so LoadTips returns early and the tip text
				// stays unset.
				this.m_ImageDict.Remove(resourceObj.m_uFlg);
				resourceObj.Release();
			}
			else if (!this.m_ImageDict.ContainsKey(resourceObj.m_uFlg))
			{
				// An object whose key has no placeholder was not requested here, or was already
				// dropped, so it is released instead of stored.
				this.m_ImageDict.Remove(resourceObj.m_uFlg);
				resourceObj.Release();
			}
			else
			{
				this.m_ImageDict[resourceObj.m_uFlg] = resourceObj;
			}
		}
		this.LoadTips();
	}

	private void SelectedIndex(int num = 0)
	{
		// Random.Range on ints excludes the upper bound, so with 5 tips the index is 0 to 4.
		this.m_SelectedIndexs[num] = UnityEngine.Random.Range(0, this.m_TipsMaxIndex);
	}

	private void ChangeTips()
	{
		this.LoadTips();
	}

	private void LoadTips()
	{
		// A false flag uses up this call without touching the labels and arms the next one;
		// OnSetup sets the flag to true before the first load.
		if (!this.m_isTipsChange)
		{
			this.m_isTipsChange = true;
			return;
		}
		QuestLoadingTips.sTipsData sTipsData = this.m_TipsList[this.m_SelectedIndexs[0]];
		if (!this.m_ImageDict.ContainsKey(ResourceDetail.GetUnitResourceKey(sTipsData.unitId)))
		{
			return;
		}
		ulong unitResourceKey = ResourceDetail.GetUnitResourceKey(sTipsData.unitId);
		OokamiUtil.SetLabelShadowL(this.m_Labels[(int)eLabelKind.TipsTitle], sTipsData.title, UtilColor.YellowFont, UtilColor.Shadow);
		OokamiUtil.SetLabelShadowM(this.m_Labels[(int)eLabelKind.TipsBody], sTipsData.message, UtilColor.White, UtilColor.Shadow);
		// The texture is replaced only once a loaded object is in the slot.
		if (unitResourceKey > 0uL && this.m_ImageDict.ContainsKey(unitResourceKey) && this.m_ImageDict[unitResourceKey] != null)
		{
			this.m_TexTipsCharacter.mainTexture = (Texture2D)this.m_ImageDict[unitResourceKey].GetRes(0);
		}
		for (int i = 0; i < 0; i++)
		{
			this.m_SelectedIndexs[i] = this.m_SelectedIndexs[i + 1];
		}
	}

	public float GetShowTime()
	{
		return this.m_fShowTime;
	}

	[SerializeField]
	private UISlider m_Slider;

	[SerializeField]
	private UITexture m_TexTipsCharacter;

	private const int CONST_FIND_TIPS = 0;

	private const int CONST_TIPS_LOAD_NUM = 1;

	private List<QuestLoadingTips.sTipsData> m_TipsList = new List<QuestLoadingTips.sTipsData>();

	/// <summary>
	/// Maps unit resource keys to loaded objects; a null value means the request has not completed.
	/// </summary>
	private Dictionary<ulong, ResourceObj> m_ImageDict = new Dictionary<ulong, ResourceObj>();

	private bool m_isTipsChange;

	private bool m_isSetupEnd;

	private int m_TipsMaxIndex;

	private int m_SelectedIndex;

	/// <summary>
	/// Holds the chosen tip index; Awake gives it one slot, and LoadTips reads only slot 0.
	/// </summary>
	private int[] m_SelectedIndexs;

	private float m_fShowTime;

	/// <summary>
	/// Indexes into m_Labels.
	/// </summary>
	private enum eLabelKind
	{
		TipsTitle,
		TipsBody,
		NowLoading,
		Progress,
		Warning
	}

	/// <summary>
	/// Cast to int as the tips category, so values start at 1.
	/// </summary>
	public enum eKind
	{
		Beginner = 1,
		Quest,
		GameOver,
		FrontLineStart,
		FrontLineResult,
		FrontLineGameOver
	}

	private struct sTipsData
	{
		public sTipsData(uint id, string t, string msg)
		{
			this.unitId = id;
			this.title = t;
			this.message = msg;
		}

		public uint unitId;

		public string title;

		public string message;
	}
}
