/*
 * Runs the guild battle placement screen. Awake sizes the foothold and corps markers and builds
 * the map chips once. The screen then tints chips by the selected toggle, gray marking chips that
 * cannot be picked. When the Corps toggle is on, tapping a white chip sends a map setting request,
 * and the markers are repositioned from guild data on success. The title bar's right button opens
 * a dialog for three regular-schedule flags, which are then sent to the server.
 */
using UnityEngine;
using BattleManager = GuildBattleManager;

public class GuildMenuBattlePlacement : OokamiBaseMenu
{
	private enum eToggleKind
	{
		Corps,
		FootholdSetting
		, Num
	}

	[SerializeField]
	private GameObject		m_objRootMap;

	[SerializeField]
	private GameObject		m_objRootToggleBtn;

	[SerializeField]
	private UIToggle[]		m_toggles = new UIToggle[(int)eToggleKind.Num];

	[SerializeField]
	private GuildBattleMapChip	        m_prefabMapChip;

	[SerializeField]
	private UISprite m_sprFoothold;

	[SerializeField]
	private UISprite m_sprCoprs;

	/// <summary>
	/// Created once in Awake. Indexing follows x + y * s_MapCellX2.
	/// </summary>
	private GuildBattleMapChip[]		m_MapChips;

	void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.GuildMenuBattlePlacement);

		m_PreLoadList.Add(m_ScreenNo);
		m_PreLoadList.Add(2800);

		int size = (int)BattleManager.GetCharSize();

		// The foothold marker is twice the character size on each side, and the corps marker is
		// one character size.
		m_sprFoothold.width = size * 2;
		m_sprFoothold.height = size * 2;

		m_sprCoprs.width = size;
		m_sprCoprs.height = size;

		m_MapChips = BattleManager.CreateMapNew<GuildBattleMapChip>(m_prefabMapChip, m_objRootMap.gameObject.transform);
		// The click callback is registered through a static method on GuildBattleMapChip.
		GuildBattleMapChip.SetClickCallback(ClickMapChipCallback);
	}

	// Use this for initialization
	void Start ()
	{
	}

	void OnEnable()
	{
		base.OnEnable();

		SetupTitleBar( new TitleBarPrefab.OnClickCallback( OnClickReturn ), new TitleBarPrefab.OnClickCallback(OnClickSchedule) );

		// Only a master or sub-master sees the toggle buttons. Everyone else stays on the Corps
		// mode set below.
		m_objRootToggleBtn.SetActive(GuildDataManager.IsMaster() || GuildDataManager.IsSubMaster());

		UpdateLayout(GuildDataManager.GetGuildData());

		OnSelectButton(eToggleKind.Corps);
	}

	// Update is called once per frame
	void Update ()
	{
		CheckSelfDelete();
	}

	void OnDisable()
	{
	}

	private void AttachMapChip(GuildBattleConst.eObjectCd object_cd, int nChipNo, UISprite sprite)
	{
		// An out-of-range chip number, such as an unset negative one, leaves the marker where it
		// was.
		if (nChipNo < 0 || nChipNo >= m_MapChips.Length)
		{
			return;
		}
		GuildBattleMapChip chip = m_MapChips[nChipNo];

		// The chip's position is combined with its parent's so the marker lands in this screen's
		// space.
		Vector3 pos = chip.transform.localPosition + chip.transform.parent.transform.localPosition;

		if (object_cd == GuildBattleConst.eObjectCd.Foothold)
		{
			// The foothold is shifted half a cell right and half a cell down, since >> 1 halves
			// the cell size.
			pos.x += (GuildBattleManager.s_MapCellSzie >> 1);
			pos.y -= (GuildBattleManager.s_MapCellSzie >> 1);
		}

		sprite.gameObject.transform.localPosition = pos;
	}

	private void OnSelectButton(eToggleKind eKind)
	{
		for (int i = 0; i < (int)eToggleKind.Num; i++)
		{
			// Exactly one toggle ends up on, which ClickMapChipCallback relies on.
			m_toggles[i].value = (i == (int)eKind) ? true : false;
		}

		UpdateMapColor();
	}

	/// <summary>
	/// UPDATE
	/// </summary>
	private void UpdateLayout(GuildData data)
	{
		UpdateMapColor();

		if (data == null)
		{
			return;
		}


		// 拠点
		AttachMapChip(GuildBattleConst.eObjectCd.Foothold, data.m_nCastleThipNo, m_sprFoothold);

		// コープス
		{
			GuildCorpsData corps_data = GuildDataManager.GetGuildCorpsData();
			AttachMapChip(GuildBattleConst.eObjectCd.Corps, corps_data.m_ThipNo, m_sprCoprs);
		}
	}

	private void UpdateMapColor()
	{
		for (int i = 0; i < m_MapChips.Length; i++)
		{
			m_MapChips[i].ChangeColor(Color.white);
		}

		// With the FootholdSetting toggle on, graying starts at column 0, so every chip is gray.
		// Otherwise only columns 7 and beyond are gray, leaving columns 0 to 6 selectable.
		int nCorps = m_toggles[1].value ? 0 : 7;

		for (int y = 0; y < GuildBattleManager.s_MapCellY2; y++)
		{
			for (int x = nCorps; x < GuildBattleManager.s_MapCellX2; x++)
			{
				// Row-major index; for example x = 7, y = 1 gives 7 + s_MapCellX2.
				int i = x + y * GuildBattleManager.s_MapCellX2;

				m_MapChips[i].ChangeColor(Color.gray);
			}
		}
	}

	/// <summary>
	/// 設置設定実行
	/// </summary>
	/// <param name="cd"></param>
	/// <param name="chipNo"></param>
	private void OnApiCallSettingGuildMap(int cd, int chipNo)
	{
		// The tap guard blocks input until the response arrives, and it is closed on both success
		// and error.
		MenuManager.Instance.ShowTapGuard();

		NetworkAPI_GuildSettingGuildMap api = new NetworkAPI_GuildSettingGuildMap();


		api.Run(cd, chipNo, 0
		, (NetworkAPI_Base api_base) =>
		{
			// The lambda checks the captured api rather than api_base, and refreshes markers only
			// when no error occurred.
			if (api.IsError() == false)
			{
				UpdateLayout(GuildDataManager.GetGuildData());
			}

			MenuManager.Instance.CloseTapGuard();
		}
		);

	}

	/// <summary>
	/// クリック
	/// </summary>
	/// <param name="chip"></param>
	private void ClickMapChipCallback(GuildBattleMapChip chip)
	{
		// In FootholdSetting mode, taps are ignored and play no sound.
		if(m_toggles[1].value)
		{
			return;
		}

		OokamiSoundManager.PlaySeOk();

		// Any chip that is not white was grayed by UpdateMapColor, so it is refused with a popup.
		if (chip.GetColor() != Color.white)
		{
			MenuManager.Instance.ShowPopupOneBtnPlane(TextGetter.Get("Guild_Battle_Arrangement"), TextGetter.Get("Guild_Battle_NotArrangement"), null, null, BaseDialog.eTextAnchor.Center);
		}
		else
		{
			// Sends 3 when the Corps toggle is on and 1 otherwise.
			int code = m_toggles[0].value ? 3 : 1;

			OnApiCallSettingGuildMap(code, chip.GetNo());
		}
	}

	/// <summary>
	/// 編成曜日設定
	/// </summary>
	/// <param name="isRegulars"></param>
	private void CallbackRegularSetting(bool[] isRegulars)
	{
		NetworkAPI_GuildSettingRegular api = new NetworkAPI_GuildSettingRegular();
		// The three flags are sent in dialog order, and the response is not used here.
		api.Run(isRegulars[0], isRegulars[1], isRegulars[2]
		, (NetworkAPI_Base api_base) =>
		{
		}
		);
	}


	#region ボタンコールバック
	public void OnClickReturn()
	{
		ScreenTransitions(SceneManager.eScreenState.GuildMenu);
	}

	public void OnClickToggleCorps()
	{
		OokamiSoundManager.PlaySeOk();

		OnSelectButton(eToggleKind.Corps);
	}

	public void OnClickToggleFootholdIconSelect()
	{
		OokamiSoundManager.PlaySeOk();

		OnSelectButton(eToggleKind.FootholdSetting);
	}

	public void OnClickSchedule()
	{
		// 編成曜日 取得
		GuildCorpsData corps_data = GuildDataManager.GetGuildCorpsData();
		// The array must hold at least three flags.
		bool[] isRegulars = corps_data.GetRegularFlgs();

		// 編成曜日ダイアログ
		MenuManager.Instance.ShowGuildMenuSettingRegularDialog(isRegulars[0], isRegulars[1], isRegulars[2], CallbackRegularSetting);
	}
	#endregion ボタンコールバック

	public override string GetTitleBarText()
	{
		return TextGetter.Get("Guild_Battle_Setting");
	}

	/// <summary>
	/// タイトルバーの右ボタン文言
	/// </summary>
	/// <returns></returns>
	public override string GetTitleBarRightButtonText()
	{
		return TextGetter.Get("Guild_Battle_PlayTable");
	}
}
