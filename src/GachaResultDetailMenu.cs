/*
 * Shows one unit from a gacha result (detail texture, rarity icons, name and book number) behind a
 * rarity effect, then leaves when the player taps return. A caller stores the unit, the return
 * screen and a preload list through SetScreenItem. PreActions reads the unit, fills the view and
 * reports readiness once the texture arrives. OnEnable hides the header and footer, reads the
 * return screen and starts the effect. Update reveals the unit, and may play its voice, once the
 * effect camera is inactive, and OnClickReturn routes to the unit detail screen or back to the
 * stored screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class GachaResultDetailMenu : OokamiBaseMenu
{
	[SerializeField]
	private UITexture m_texUnitDetail;

	[SerializeField]
	private UILabel m_unitNo;

	[SerializeField]
	private UILabel m_unitName;

	[SerializeField]
	private RarityIcons m_rarityIcons;

	[SerializeField]
	private GameObject m_unitRoot;

	[SerializeField]
	private BoxCollider m_tapGuard;

	private bool m_isTap;

	private int m_MstUnitId;

	private BaseUIEffectController m_TmpEffect;

	private EffectManager.e2DEffectCode m_effect;

	private SceneManager.eScreenState m_returnBack;

	private BaseScene m_scene;

	private UserUnitListData m_baseUnit;

	private UserUnitListData m_tmpUnit;

	private global::HANDLE m_voiceHandle;

	private float m_TempBGMVolume;

	/// <summary>
	/// The preload list gets this screen plus fixed entries, and the third entry differs depending
	/// on whether the tutorial is running.
	/// </summary>
	private void Awake()
	{
		base.SetScreenNo(SceneManager.eScreenState.GachaResultDetailMenu);
		base.m_PreLoadList.Add(base.m_ScreenNo);
		base.m_PreLoadList.Add(2401);
		if (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial)
		{
			base.m_PreLoadList.Add(2400);
		}
		else
		{
			base.m_PreLoadList.Add(2403);
		}
		base.m_PreLoadList.Add(2305);
	}

	private void Start()
	{
	}

	private void OnEnable()
	{
		base.OnEnable();
		SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().Hide();
		SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().Hide();
		m_scene = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene;
		// The root is placed opposite the scene's vertical screen position, 30 lower; for example,
		// a screen y of 100 gives -130.
		m_unitRoot.transform.SetPosY(0f - m_scene.m_ScreenPos.y - 30f);
		Init();
	}

	private void OnDisable()
	{
		SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().EnableButtons(true);
		SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().EnableButtons(true);
		m_unitRoot.SetActive(false);
		// The field stays 0 unless Update saved the volume before playing a voice, so the volume
		// is only restored in that case.
		if (m_TempBGMVolume > 0f)
		{
			OokamiSoundManager.SetMasterVolume(eSoundKind.ENABLE_INDEX_START, m_TempBGMVolume);
		}
	}

	private void OnDestroy()
	{
		// This uses the id recorded inside the texture callback in SetUnit.
		SingletonMonoBehaviour<MenuManager>.Instance.ReleaseUnitDetailTexture(m_MstUnitId);
	}

	private void Update()
	{
		// The reveal waits until the effect camera is inactive, and the check on m_unitRoot keeps
		// the voice from starting again every frame.
		if (!m_scene.m_EffectCamera.gameObject.activeInHierarchy && !m_unitRoot.activeInHierarchy)
		{
			m_unitRoot.SetActive(true);
			if (m_tmpUnit.MasterData.is_other_voice)
			{
				// The current master volume is saved so that OnDisable can restore it.
				m_TempBGMVolume = OokamiSoundManager.GetMasterVolume(eSoundKind.ENABLE_INDEX_START);
				VoiceManager.PlayVoice(m_tmpUnit.MasterData.mst_id, OokamiConst.eVoiceGroup.VoiceGacha, ref m_voiceHandle, true, 0f, 0f);
			}
		}
	}

	protected override void PreActions()
	{
		m_tmpUnit = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("UnitData", true) as UserUnitListData;
		// This can be null when the player's data lacks the unit; OnClickReturn looks it up again
		// and falls back to the gacha copy.
		m_baseUnit = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetUnit(m_tmpUnit.UserUnitId);
		SetUnit(m_tmpUnit);
	}

	private void Init()
	{
		SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().EnableButtons(false);
		SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().EnableButtons(false);
		// The boxed return screen stored by SetScreenItem is unboxed as int and then cast back to
		// the enum.
		m_returnBack = (SceneManager.eScreenState)(int)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("ReturnBack", true);
		StartEffect();
	}

	public static void SetScreenItem(UserUnitListData unit, List<int> list, SceneManager.eScreenState returnBack)
	{
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("UnitData", unit);
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ReturnBack", returnBack);
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("Preload", list);
	}

	private void SetUnit(UserUnitListData unit)
	{
		SingletonMonoBehaviour<MenuManager>.Instance.GetUnitDetailTexture(unit.UnitId, delegate(Texture2D tex)
		{
			m_MstUnitId = unit.UnitId;
			m_texUnitDetail.mainTexture = tex;
			// Disabling and re-enabling the widget makes it pick up the new texture before the
			// pre-actions are reported complete.
			m_texUnitDetail.enabled = false;
			m_texUnitDetail.enabled = true;
			m_PreActionCallback(true);
		});
		m_rarityIcons.InitRarity(unit.Rarity);
		// StartEffect plays this rarity-based effect later.
		m_effect = unit.GetRarityEffect();
		OokamiUtil.SetLabelM(m_unitName, unit.UnitName);
		OokamiUtil.SetLabelS(m_unitNo, string.Format(TextGetter.Get("Format_No"), unit.MasterData.book_no.ToString()));
	}

	private void StartEffect()
	{
		m_isTap = false;
		// The offset is the scene's screen y minus 80, pushed to z -360; for example, a y of 100
		// gives (0, 20, -360).
		float y = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.m_ScreenPos.y - 80f;
		Vector3 offset = new Vector3(0f, y, -360f);
		m_TmpEffect = SingletonMonoBehaviour<EffectManager>.Instance.UIEffectStart(SingletonMonoBehaviour<SceneManager>.Instance.GetUIEffectBase(), m_effect, offset, delegate
		{
		}, true);
		// Return taps are accepted as soon as the effect has started, without waiting for it to
		// finish.
		m_isTap = true;
		// Any effect object handed over by the previous screen is removed here.
		GameObject gameObject = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("NewEffectGO", true) as GameObject;
		if (gameObject != null)
		{
			UnityEngine.Object.Destroy(gameObject);
		}
	}

	public void OnClickReturn()
	{
		// Taps before StartEffect has run are ignored.
		if (!m_isTap)
		{
			return;
		}
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ReturnFlag", 1);
		// From GachaMenu2 the player goes to the unit detail screen, which returns to GachaMenu2.
		if (m_returnBack == SceneManager.eScreenState.GachaMenu2)
		{
			if (m_baseUnit == null)
			{
				m_baseUnit = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetUnit(m_tmpUnit.UserUnitId);
				if (m_baseUnit == null)
				{
					m_baseUnit = m_tmpUnit;
				}
			}
			UnitDetailMenu.Prepare((int)m_returnBack, m_baseUnit, base.m_PreLoadList);
			SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ShowHeaderSndFooter", 1);
			SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("AppDriverImg", GachaManager.AppDriverImgPath);
			SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("NoahPassImg", GachaManager.NoahPassImgPath);
			ScreenTransitions(SceneManager.eScreenState.UnitDetailMenu, true, false);
			return;
		}
		SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().Show();
		SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().Show();
		// After the transition back, the tutorial also queues a transition to unit detail with a
		// fixed return screen.
		ScreenTransitions(m_returnBack, true, false);
		if (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial)
		{
			if (m_baseUnit == null)
			{
				m_baseUnit = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetUnit(m_tmpUnit.UserUnitId);
				if (m_baseUnit == null)
				{
					m_baseUnit = m_tmpUnit;
				}
			}
			UnitDetailMenu.Prepare(2200, m_baseUnit, base.m_PreLoadList);
			SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ShowHeaderSndFooter", 1);
			SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("AppDriverImg", GachaManager.AppDriverImgPath);
			SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("NoahPassImg", GachaManager.NoahPassImgPath);
			ScreenTransitions(SceneManager.eScreenState.UnitDetailMenu, true, false);
		}
	}

	public override void ScreenOut(BaseMenu.OnComplete _callback)
	{
		base.ScreenOut(_callback);
		// Destroying the effect instance keeps it from outliving this screen.
		if (m_TmpEffect != null)
		{
			UnityEngine.Object.Destroy(m_TmpEffect.gameObject);
		}
	}

	public void GoToDetailMenu()
	{
	}
}
