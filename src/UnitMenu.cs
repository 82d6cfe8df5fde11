/*
 * Runs the unit hub screen: it fills the title, button labels and description badges, places each
 * button icon beside its label, and sends each button to its unit sub-screen. Awake lays out the
 * labels and registers every sub-screen in the preload list. OnEnable and PreActions raise the
 * root menu by a third of the gap between the game height and the converted screen height, and
 * OnEnable also shows or hides an event texture. After the screen-in finishes, a tutorial object
 * may start; finishing it opens the power-up screen, and skipping it saves the tutorial and sends
 * a step request.
 */
using System;
using UnityEngine;

public class UnitMenu : OokamiBaseMenu
{
	public enum eTutorialIndex
	{
		UnitTutorial01,
		Max
	}

	private const int BTN_NUM = 7;

	private const int ICON_LABEL_BUFFER = 5;

	[SerializeField]
	private UITexture m_texPowerUpLabel;

	[SerializeField]
	private GameObject m_flashObj;

	[SerializeField]
	private IconBadge[] m_descLabels;

	[SerializeField]
	private UISprite[] m_menuSprites;

	[SerializeField]
	private GameObject m_Tutorial;

	[SerializeField]
	private GameObject[] m_TutorialObject;

	[SerializeField]
	private GameObject m_Overlay;

	[SerializeField]
	private GameObject m_objPowerUpTutorial;

	[SerializeField]
	private UILabel m_lblMessage;

	/// <summary>
	/// Starts at 0, and OnClickTutorial increments it only when it is not 0, so in the shown code
	/// it stays 0.
	/// </summary>
	private int m_TutorialIndex;

	[SerializeField]
	private TutorialObj m_TutorialObj;

	/// <summary>
	/// Label 0 is the title, and sprite i is paired with label i+1, so m_Labels needs one more
	/// entry than m_menuSprites. m_descLabels needs at least five entries.
	/// </summary>
	private void InitLabels()
	{
		OokamiUtil.SetLabelOutlineL(this.m_Labels[0], TextGetter.Get("UnitMenu_Title"), UtilColor.White, UtilColor.GreenOutLine);
		OokamiUtil.SetLabelOutlineL(this.m_Labels[1], TextGetter.Get("UnitMenu_Labal1"), UtilColor.White, UtilColor.GreenOutLine);
		OokamiUtil.SetLabelOutlineL(this.m_Labels[2], TextGetter.Get("UnitMenu_Labal2"), UtilColor.White, UtilColor.GreenOutLine);
		OokamiUtil.SetLabelOutlineL(this.m_Labels[3], TextGetter.Get("UnitMenu_Labal3"), UtilColor.White, UtilColor.GreenOutLine);
		OokamiUtil.SetLabelOutlineL(this.m_Labels[4], TextGetter.Get("UnitMenu_Labal8"), UtilColor.White, UtilColor.GreenOutLine);
		OokamiUtil.SetLabelOutlineL(this.m_Labels[5], TextGetter.Get("UnitMenu_Labal9"), UtilColor.White, UtilColor.GreenOutLine);
		for (int i = 0; i < this.m_menuSprites.Length; i++)
		{
			this.SetIconLabelPosX(i);
		}
		this.m_descLabels[0].SetText(TextGetter.Get("UnitMenu_Desc1"), true);
		this.m_descLabels[1].SetText(TextGetter.Get("UnitMenu_Desc2"), true);
		this.m_descLabels[2].SetText(TextGetter.Get("UnitMenu_Desc3"), true);
		this.m_descLabels[3].SetText(TextGetter.Get("UnitMenu_Desc4"), true);
		this.m_descLabels[4].SetText(TextGetter.Get("UnitMenu_Desc5"), true);
	}

	/// <summary>
	/// The sprite is resized to its native size before it is measured. For a label 100 wide and a
	/// sprite 40 wide, the sprite goes to x -75 and the label to (40+5+100)/2-50 = 22.5.
	/// </summary>
	private void SetIconLabelPosX(int index)
	{
		this.m_menuSprites[index].MakePixelPerfect();
		int labelIndex = index + 1;
		float labelWidth = this.m_Labels[labelIndex].localSize.x;
		float spriteWidth = this.m_menuSprites[index].localSize.x;
		this.m_menuSprites[index].transform.SetPosX(-labelWidth / 2f - spriteWidth / 2f - 5f);
		float posX = (spriteWidth + 5f + labelWidth) / 2f - labelWidth / 2f;
		this.m_Labels[labelIndex].transform.SetPosX(posX);
	}

	/// <summary>
	/// Labels are laid out first. The screen number must be set before it is added as the first
	/// preload entry, followed by each sub-screen this menu can open.
	/// </summary>
	private void Awake()
	{
		this.InitLabels();
		base.SetScreenNo(SceneManager.eScreenState.UnitMenu);
		this.m_PreLoadList.Add(this.m_ScreenNo);
		this.m_PreLoadList.Add((int)SceneManager.eScreenState.UnitPowerUpMenu);
		this.m_PreLoadList.Add((int)SceneManager.eScreenState.UnitGradeUpMenu);
		this.m_PreLoadList.Add((int)SceneManager.eScreenState.UnitPartyMenu);
		this.m_PreLoadList.Add((int)SceneManager.eScreenState.UnitListMenu);
		this.m_PreLoadList.Add((int)SceneManager.eScreenState.UnitTradeInMenu);
		this.m_PreLoadList.Add((int)SceneManager.eScreenState.UnitFoodListMenu);
		this.m_PreLoadList.Add((int)SceneManager.eScreenState.UnitFoodTradeInMenu);
		this.m_PreLoadList.Add((int)SceneManager.eScreenState.UnitCoreEquipSelectUnit);
	}

	private void Start()
	{
	}

	private void Update()
	{
		this.CheckSelfDelete();
	}

	private void OnEnable()
	{
		base.OnEnable();
		GameObject rootMenuObj = base.GetRootMenuObj();
		// With a game height of 1136 and a converted screen height of 1000, the root moves up by
		// 136/3, about 45.3.
		rootMenuObj.transform.SetPosY((Configuration.HEIGHT - Configuration.DisplayToGame((float)Screen.height)) / 3f);
		if (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial)
		{
			this.SetTutorial();
		}
		this.LoadTexture();
	}

	/// <summary>
	/// The event texture is shown only when the texture object exists and a texture name is set;
	/// otherwise it is hidden and its texture reference is dropped.
	/// </summary>
	public void LoadTexture()
	{
		ResourceObj eventTextureObj = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().EventTextureObj;
		if (eventTextureObj == null)
		{
			this.m_texPowerUpLabel.gameObject.SetActive(false);
			this.m_texPowerUpLabel.mainTexture = null;
		}
		else if (!string.IsNullOrEmpty(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().EventTextureName))
		{
			this.m_texPowerUpLabel.gameObject.SetActive(true);
			// The resize to native size happens with a left pivot, so it is anchored on the left
			// edge; afterwards the pivot goes back to center.
			this.m_texPowerUpLabel.pivot = UIWidget.Pivot.Left;
			this.m_texPowerUpLabel.mainTexture = (Texture2D)eventTextureObj.GetRes(0);
			this.m_texPowerUpLabel.MakePixelPerfect();
			this.m_texPowerUpLabel.pivot = UIWidget.Pivot.Center;
			this.m_flashObj.transform.SetPos(Vector3.zero);
		}
		else
		{
			this.m_texPowerUpLabel.gameObject.SetActive(false);
			this.m_texPowerUpLabel.mainTexture = null;
		}
	}

	/// <summary>
	/// Applies the same third-of-gap shift as OnEnable to the root menu and to both tutorial
	/// objects.
	/// </summary>
	protected override void PreActions()
	{
		base.PreActions();
		GameObject rootMenuObj = base.GetRootMenuObj();
		rootMenuObj.transform.SetPosY((Configuration.HEIGHT - Configuration.DisplayToGame((float)Screen.height)) / 3f);
		this.m_Tutorial.transform.SetPosY((Configuration.HEIGHT - Configuration.DisplayToGame((float)Screen.height)) / 3f);
		this.m_objPowerUpTutorial.transform.SetPosY((Configuration.HEIGHT - Configuration.DisplayToGame((float)Screen.height)) / 3f);
	}

	private void OnDisable()
	{
	}

	protected override void CompleteScreenInHandler(BaseMenu.OnComplete _callback)
	{
		base.CompleteScreenInHandler(_callback);
		// Starts only when no tutorial is running and IsTutorialCategory reports category 256.
		// Invoke runs StartTutorial by name after this handler returns, so the string must match
		// the method name.
		if (!SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial && SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorialCategory(256u))
		{
			base.Invoke("StartTutorial", 0f);
		}
	}

	private void StartTutorial()
	{
		this.m_TutorialObj.Init(new Action(this.TutorialComplete), new Action(this.TutorialSkip));
	}

	private void TutorialComplete()
	{
		base.ScreenTransitions(SceneManager.eScreenState.UnitPowerUpMenu, true, false);
	}

	private void TutorialSkip()
	{
		// Saves category 256 and sends step 8 with no completion callback; the screen itself does
		// not change.
		SingletonMonoBehaviour<TutorialManager>.Instance.SaveTutorial(256u);
		NetworkAPI_TutorialActionStep networkAPI_TutorialActionStep = new NetworkAPI_TutorialActionStep();
		networkAPI_TutorialActionStep.Run(8, true, null);
	}

	public void OnClickUnitList()
	{
		OokamiSoundManager.PlaySeOk(0f);
		base.ScreenTransitions(SceneManager.eScreenState.UnitListMenu, true, false);
	}

	public void OnClickPowerUp()
	{
		OokamiSoundManager.PlaySeOk(0f);
		base.ScreenTransitions(SceneManager.eScreenState.UnitPowerUpMenu, true, false);
	}

	public void OnClickGradeUp()
	{
		OokamiSoundManager.PlaySeOk(0f);
		base.ScreenTransitions(SceneManager.eScreenState.UnitGradeUpMenu, true, false);
	}

	public void OnClickTradeIn()
	{
		OokamiSoundManager.PlaySeOk(0f);
		// Any value works here, because UnitListMenu.OnEnable only checks IsFirstUnitList for null
		// before forcing a first-build reset.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("IsFirstUnitList", 1);
		base.ScreenTransitions(SceneManager.eScreenState.UnitTradeInMenu, true, false);
	}

	public void OnClickParty()
	{
		OokamiSoundManager.PlaySeOk(0f);
		base.ScreenTransitions(SceneManager.eScreenState.UnitPartyMenu, true, false);
	}

	public void OnClickFoodTradeIn()
	{
		OokamiSoundManager.PlaySeOk(0f);
		base.ScreenTransitions(SceneManager.eScreenState.UnitFoodTradeInMenu, true, false);
	}

	public void OnClickFoodList()
	{
		OokamiSoundManager.PlaySeOk(0f);
		base.ScreenTransitions(SceneManager.eScreenState.UnitFoodListMenu, true, false);
	}

	public void OnClickUnitCoreEquipSelectUnit()
	{
		OokamiSoundManager.PlaySeOk(0f);
		base.ScreenTransitions(SceneManager.eScreenState.UnitCoreEquipSelectUnit, true, false);
	}

	/// <summary>
	/// Only step 0 is set up: the overlay is hidden and the first tutorial object is shown; for any
	/// other step only m_Tutorial is activated.
	/// </summary>
	private void SetTutorial()
	{
		this.m_Tutorial.SetActive(true);
		if (this.m_TutorialIndex == 0)
		{
			this.m_Overlay.SetActive(false);
			this.m_TutorialObject[this.m_TutorialIndex].SetActive(true);
			return;
		}
	}

	public void OnClickTutorial()
	{
		switch (this.m_TutorialIndex)
		{
		case 0:
			return;
		}
		this.m_TutorialIndex++;
	}

	public void OnClickTutorialParty()
	{
		OokamiSoundManager.PlaySeOk(0f);
		base.ScreenTransitions(SceneManager.eScreenState.UnitPartyMenu, true, false);
	}

	private void UnitPowerUpTutorialNext()
	{
		this.m_lblMessage.text = TextGetter.Get("TutorialUnitPowerUp_Message00");
		this.m_objPowerUpTutorial.SetActive(true);
	}

	private void UnitPowerUpTutorialSkip()
	{
		SingletonMonoBehaviour<TutorialManager>.Instance.SaveTutorial(512u);
	}

	/// <summary>
	/// Tutorial_Index is stored before the transition so the power-up screen can read it; the
	/// overlay is hidden and the same sound and transition as the power-up button follow.
	/// </summary>
	public void UnitPowerUpTutorialTargetCallback()
	{
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("Tutorial_Index", 0);
		this.m_objPowerUpTutorial.SetActive(false);
		this.OnClickPowerUp();
	}
}
