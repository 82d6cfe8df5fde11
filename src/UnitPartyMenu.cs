/*
 * Shows the player's party slots as a paged carousel and opens the party edit screen for the slot
 * the player taps. PreActions starts Init, which fills the carousel with one item per party slot
 * (or, on later runs, rebinds the tap callbacks on existing items), waits for the carousel to
 * finish setup and hides every item. OnEnable waits for the same setup flag, jumps to the current
 * deck, and the jump callback shows the items again. Flicks and the next/back buttons page the
 * carousel. Wall and bullet taps pass the slot and a mode value through SceneManager transfer
 * data.
 */
using System.Collections;
using UnityEngine;

public class UnitPartyMenu : OokamiBaseMenu
{
	public enum eTutorialIndex
	{
		UnitPartyTutorial01 = 0,
		Max
	}

	/// <summary>
	/// Prefab handed to every carousel entry built in Init.
	/// </summary>
	[SerializeField]
	private ICenterItem m_patryPrefab;
	[SerializeField]
	private CenterRoot m_centerRoot;

	/// <summary>
	/// Set once the first Init finishes; later Init runs reuse the existing children and only
	/// rebind their callbacks.
	/// </summary>
	private bool m_IsInit;

	private bool m_isReturn;

	[SerializeField]
	private GameObject m_Tutorial;

	[SerializeField]
	private GameObject[] m_TutorialObject;

	[SerializeField]
	private GameObject[] m_TutorialObjectTarget;

	[SerializeField]
	private GameObject m_Overlay;

	[SerializeField]
	private GameObject m_ObjScrollButton;

	/// <summary>
	/// SetUpTutorial only has a case for step 0; once OnClickTutorial moves this to 1,
	/// SetUpTutorial only turns on m_Tutorial.
	/// </summary>
	private int m_TutorialIndex;

	/// <summary>
	/// Blocks a second wall or bullet tap from starting another transition until
	/// CompleteScreenOutHandler clears it.
	/// </summary>
	private bool m_onClickMoveBtnFlag;

	public UnitPartyMenu()
	{
	}

	private void Awake()
	{
		base.SetScreenNo(SceneManager.eScreenState.UnitPartyMenu);
		this.m_PreLoadList.Add(base.m_ScreenNo);
		this.m_PreLoadList.Add(0x8FC);
		this.m_PreLoadList.Add(0x912);
	}

	private void OnEnable()
	{
		base.OnEnable();
		if (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial)
		{
			this.SetUpTutorial();
		}
		float height = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().GetHeight();
		this.SetupTitleBar(new TitleBarPrefab.OnClickCallback(this.OnClickReturn), null, height);
		SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().SetTransitionsCheckDelegate(new FooterView.TransitonsCheckDelegate(this.FooterTransitionDelegate));
		// When returning from the details screen, the jump to the current deck is skipped.
		if (base.IsPreviousScreenDetails(null))
		{
			return;
		}
		base.StartCoroutine(this.OnChangeCenterIndex());
	}

	private IEnumerator OnChangeCenterIndex()
	{
		while (!this.m_centerRoot.m_isInitFinish)
		{
			yield return null;
		}
		// CurrentDeckNo counts from 1 while carousel indices count from 0, so deck 1 maps to index
		// 0.
		this.GoToIndex(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().CurrentDeckNo - 1);
		yield break;
	}

	protected override void PreActions()
	{
		if (!base.IsPreviousScreenDetails(null))
		{
			// Runs on the MenuManager rather than on this component. The PreAction callback below
			// reports success right away, without waiting for Init to finish.
			SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(this.Init());
		}
		this.m_PreActionCallback(true);
	}

	private void Start()
	{
		if (this.m_ObjScrollButton != null)
		{
			// Shifts the button by -150 times how far the game-space screen height exceeds HEIGHT.
			// A ratio of 1 gives no shift, and a ratio of 1.2 gives -150 × 0.2 = -30. The carousel
			// root moves by the same amount, but only when the scroll button is assigned.
			this.m_ObjScrollButton.transform.SetPosY(this.m_ObjScrollButton.transform.GetPosY() + -150f * (Configuration.DisplayToGame((float)Screen.height) / Configuration.HEIGHT - 1f));
			this.m_centerRoot.transform.SetPosY(this.m_centerRoot.transform.GetPosY() + -150f * (Configuration.DisplayToGame((float)Screen.height) / Configuration.HEIGHT - 1f));
		}
	}

	private void Update()
	{
		this.CheckSelfDelete();
		// Swiping only works with no popup open and outside the tutorial. A left flick pages
		// forward and a right flick pages back.
		if (!SingletonMonoBehaviour<MenuManager>.Instance.IsPopupOpen)
		{
			if (!SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial)
			{
				if (InputManager.IsFlick(0))
				{
					TouchInput.eFlickDir flickDir = InputManager.GetFlickDir(0);
					if (flickDir != TouchInput.eFlickDir.Left)
					{
						if (flickDir == TouchInput.eFlickDir.Right)
						{
							OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Common_Swipe, 0f, 0f);
							this.m_centerRoot.Back();
						}
					}
					else
					{
						OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Common_Swipe, 0f, 0f);
						this.m_centerRoot.Next();
					}
				}
			}
		}
	}

	private void OnDisable()
	{
	}

	protected override void CompleteScreenInHandler(BaseMenu.OnComplete _callback)
	{
		SingletonMonoBehaviour<TutorialManager>.Instance.PictureTipsUnitPartyEdit();
		base.CompleteScreenInHandler(_callback);
	}

	private IEnumerator Init()
	{
		if (!this.m_IsInit)
		{
			// Builds one entry per slot from 0 to CNT_PARTY_LENGTH - 1. Each entry's Hashtable
			// holds that slot's party under "party" and the three tap handlers under "wall",
			// "bullet" and "detail".
			System.Collections.Generic.List<ICenterItem.stCenterItem> dataList = new System.Collections.Generic.List<ICenterItem.stCenterItem>();
			for (int idx = 0; idx < OokamiConst.CNT_PARTY_LENGTH; idx++)
			{
				Hashtable ht = new Hashtable();
				System.Action<UserParty> wallTap = new System.Action<UserParty>(this.OnClickWallParty);
				System.Action<UserParty> bulletTap = new System.Action<UserParty>(this.OnClickBulletParty);
				System.Action<object> detailTap = new System.Action<object>(this.OnClickDetail);
				ht["party"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetParty(idx);
				ht["wall"] = wallTap;
				ht["bullet"] = bulletTap;
				ht["detail"] = detailTap;
				dataList.Add(new ICenterItem.stCenterItem(this.m_patryPrefab, ht, idx, null));
			}
			this.m_centerRoot.Init(dataList, true, false, 5f, 0);
		}
		else
		{
			for (int idx = 0; idx < OokamiConst.CNT_PARTY_LENGTH; idx++)
			{
				// Each existing child is read as a PartyCenterItem so the same three handlers can
				// be rebound through its initializer.
				UnitPartyInitializer initializer = this.m_centerRoot.GetChild<PartyCenterItem>(idx).m_initialzer;
				initializer.Init(new System.Action<UserParty>(this.OnClickWallParty), new System.Action<UserParty>(this.OnClickBulletParty), new System.Action<object>(this.OnClickDetail), null);
			}
		}
		while (!this.m_centerRoot.m_isInitFinish)
		{
			yield return null;
		}
		// Items stay hidden here until GoToIndexCallBack turns them on again after the jump.
		ICenterItem[] items = this.m_centerRoot.GetChildItem();
		for (int i = 0; i < items.Length; i++)
		{
			items[i].gameObject.SetActive(false);
		}
		this.m_IsInit = true;
		yield break;
	}

	public void InitItems()
	{
	}

	private void GoToIndex(int index)
	{
		// Passes GoToIndexCallBack, which reactivates every child item hidden by Init.
		this.m_centerRoot.GoToIndex(index, 10000f, new System.Action(this.GoToIndexCallBack));
	}

	private void GoToIndexCallBack()
	{
		ICenterItem[] childItem = this.m_centerRoot.GetChildItem();
		int i = 0;
		while (i < childItem.Length)
		{
			childItem[i].gameObject.SetActive(true);
			i++;
		}
	}

	public override void ScreenIn(BaseMenu.OnComplete _callback)
	{
		base.ScreenIn(_callback);
		// The header is hidden while this screen is shown. OnTransitionProc and OnClickReturn show
		// it again.
		SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().Hide();
	}

	private void SetNextPreLoadList()
	{
		// Records this screen as the return target and passes a copy of the preload list, so later
		// changes to m_PreLoadList don't affect the stored data.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ReturnBack", this.m_ScreenNo);
		System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
		int i = 0;
		while (i < this.m_PreLoadList.Count)
		{
			list.Add(this.m_PreLoadList[i]);
			i++;
		}
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("PreLoad", list);
	}

	public override string GetTitleBarText()
	{
		return TextGetter.Get("Unit_TitleBarText_PartyOrganization");
	}

	private void FooterTransitionDelegate(System.Action<bool> callback)
	{
		this.OnTransitionProc(callback);
	}

	public override void OtherMenuCallScreenTransitions(int oldScreen, int newScreen, bool isHidden)
	{
		this.OnTransitions((SceneManager.eScreenState)newScreen, isHidden);
	}

	private void OnTransitions(SceneManager.eScreenState newScene, bool isHidden = true)
	{
		this.OnTransitionProc(delegate(bool result)
		{
			if (!result)
			{
				return;
			}
			base.ScreenTransitions(newScene, isHidden, false);
		});
	}

	/// <summary>
	/// The callback always gets true, so OnTransitions always goes on to the screen transition once
	/// the header is shown again.
	/// </summary>
	private void OnTransitionProc(System.Action<bool> callback)
	{
		bool flag = true;
		SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().Show();
		callback(flag);
	}

	public void OnClickWallParty(UserParty party)
	{
		if (this.m_onClickMoveBtnFlag)
		{
			return;
		}
		this.m_onClickMoveBtnFlag = true;
		OokamiSoundManager.PlaySeOk(0f);
		// The wall tap stores State 1 and the bullet tap stores State 0. The edit screen tells the
		// two modes apart by that value and finds the slot through "Index".
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("Index", party.index);
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("State", 1);
		base.ScreenTransitions(SceneManager.eScreenState.UnitPartyEditMenu, true, false);
	}

	public void OnClickBulletParty(UserParty party)
	{
		if (this.m_onClickMoveBtnFlag)
		{
			return;
		}
		this.m_onClickMoveBtnFlag = true;
		OokamiSoundManager.PlaySeOk(0f);
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("Index", party.index);
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("State", 0);
		base.ScreenTransitions(SceneManager.eScreenState.UnitPartyEditMenu, true, false);
	}

	public void OnClickDetail(object data)
	{
		OokamiSoundManager.PlaySeOk(0f);
		// The cast needs data to be a UnitListGridItem. The `as` gives null when its parameter
		// isn't a UserUnitListData.
		UserUnitListData parameter = ((UnitListGridItem)data).GetParameter() as UserUnitListData;
		this.OnTransitionsUnitDetail(parameter);
	}

	public void OnClickReturn()
	{
		OokamiSoundManager.PlaySeCancel(0f);
		base.ScreenTransitions(SceneManager.eScreenState.UnitMenu, true, false);
		SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().Show();
		SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().Show();
	}

	public void OnClickNext()
	{
		OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Common_Swipe, 0f, 0f);
		this.m_centerRoot.Next();
	}

	public void OnClickBack()
	{
		OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Common_Swipe, 0f, 0f);
		this.m_centerRoot.Back();
	}

	public void SetUpTutorial()
	{
		this.m_Tutorial.SetActive(true);
		switch (this.m_TutorialIndex)
		{
		case 0:
		{
			this.m_Overlay.SetActive(false);
			this.m_TutorialObject[this.m_TutorialIndex].SetActive(true);
			// The highlight is positioned over the first carousel item's knights button, so at
			// least one child must exist.
			UnitPartyInitializer component = this.m_centerRoot.GetChildItem()[0].GetComponent<UnitPartyInitializer>();
			this.m_TutorialObjectTarget[this.m_TutorialIndex].transform.SetWorldPosY(component.GetKnightsBtnWorldPosY());
			// Same height-based correction as in Start, with a step of 160. A ratio of 1.2 moves
			// the target by -32.
			this.m_TutorialObjectTarget[this.m_TutorialIndex].transform.SetPosY(this.m_TutorialObjectTarget[this.m_TutorialIndex].transform.GetPosY() - 160f * (Configuration.DisplayToGame((float)Screen.height) / Configuration.HEIGHT - 1f));
			break;
		}
		}
	}

	public void OnClickTutorial()
	{
		if (this.m_TutorialIndex == 0)
		{
			this.m_TutorialIndex++;
		}
	}

	protected override void CompleteScreenOutHandler(BaseMenu.OnComplete _callback)
	{
		base.CompleteScreenOutHandler(_callback);
		// Cleared after the base handler, so taps are accepted again on the next visit.
		this.m_onClickMoveBtnFlag = false;
	}

	public void OnClickTutorialEdit()
	{
		// The tutorial edit button always opens slot 0 in wall mode, going through the same tap
		// guard as a normal wall tap.
		this.OnClickWallParty(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetParty(0));
	}
}
