/*
 * Shows the player's build points and, for each of four facilities, the name, level, points to the
 * next level, next-level text and progress. Choosing a facility stores it in m_Select and opens
 * the invest dialog with that facility's data. OnInvest stores the chosen amount in m_InvestValue
 * and sends the castle or garden level-up request. OnSuccessLevelup reads both stored values to
 * adjust build points and redraw, so they must still describe the request in flight. The view is
 * rebuilt every time the menu is enabled.
 */
using UnityEngine;

/// <summary>
/// 力の儀式：カフェ・農場・工房とギルドの城に経済力（ビルド）を投資して強化する画面。
/// 施設を選ぶと InvestDialog で投資量を決め、garden/levelUp（城は garden/castleLevelUp）を送る。
/// 倉庫（GardenWarehouseMenu）へもここから行く。
/// </summary>
public class GardenPowerUpMenu : OokamiBaseMenu
{
	/// <summary>
	/// 強化する施設。Cafe〜Factory は garden_cd − 1（UserGardenData.eElementName）。
	/// </summary>
	private enum eObject
	{
		Cafe,
		Farm,
		Factory,
		Castle,

		Num
	}

	#region Serialize Fields
	[SerializeField] private UILabel m_LblBuild;	// 所持経済力
	[SerializeField] private UILabel[] m_LblName = new UILabel[(int)eObject.Num];
	[SerializeField] private UILabel[] m_LblLv = new UILabel[(int)eObject.Num];
	[SerializeField] private UILabel[] m_LblNextExp = new UILabel[(int)eObject.Num];
	[SerializeField] private UILabel[] m_LblNextLvMessage = new UILabel[(int)eObject.Num];
	/// <summary>
	/// Sized by the Castle value, 3; UpdateView writes this label only for indices below the
	/// array's length.
	/// </summary>
	[SerializeField] private UILabel[] m_LblUpperRace = new UILabel[(int)eObject.Castle];	// カフェ・農場・工房
	[SerializeField] private UISlider[] m_SliderExp = new UISlider[(int)eObject.Num];
	#endregion

	/// <summary>投資ダイアログで選んだ施設と投資量（通信の結果で使う）</summary>
	private eObject m_Select;
	private int m_InvestValue;

	void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.GardenPowerUpMenu);
		m_PreLoadList.Add(m_ScreenNo);
		m_PreLoadList.Add((int)SceneManager.eScreenState.GardenMenu);
		m_PreLoadList.Add((int)SceneManager.eScreenState.GardenWarehouseMenu);
	}

	void OnEnable()
	{
		base.OnEnable();
		SetupTitleBar(OnClickReturn);
		UpdateView();
	}

	void Start()
	{
		BaseMenuStart();
	}

	void Update()
	{
		CheckSelfDelete();
	}

	public override string GetTitleBarText()
	{
		return TextGetter.Get("GardenPowerUpMenu_Title");
	}

	/// <summary>
	/// 施設のデータ（城は CastleObjectData）
	/// </summary>
	private GardenObjectData GetObjectData(eObject obj)
	{
		if (obj == eObject.Castle)
		{
			return SingletonMonoBehaviour<PlayerManager>.Instance.GetCastleObjectData();
		}
		// Cafe 0, Farm 1 and Factory 2 map to garden codes 1, 2 and 3.
		return SingletonMonoBehaviour<PlayerManager>.Instance.GetGardenObjectData((int)obj + 1);
	}

	/// <summary>
	/// 所持経済力と各施設のレベル・次のレベルまでの経済力を表示する
	/// </summary>
	private void UpdateView()
	{
		OokamiUtil.SetLabelM(m_LblBuild, SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetBp().ToString(), UtilColor.White);
		for (int i = 0; i < (int)eObject.Num; ++i)
		{
			GardenObjectData data = GetObjectData((eObject)i);
			OokamiUtil.SetLabelM(m_LblName[i], data.m_Name, UtilColor.White);
			OokamiUtil.SetLabelM(m_LblLv[i], string.Format(TextGetter.Get("Format_Level"), data.m_Lv), UtilColor.White);
			OokamiUtil.SetLabelS(m_LblNextExp[i], data.m_MaxLvFlag ? "-" : data.m_NeedExp.ToString(), UtilColor.White);
			OokamiUtil.SetLabelS(m_LblNextLvMessage[i], data.m_NextLvMessage, UtilColor.White);
			// 最高レベルなら満タン、それ以外は投資した割合（GardenCastleStatusMenu と同じ）
			m_SliderExp[i].value = data.m_MaxLvFlag ? 1f : ((float)data.m_MaxNeedExp - (float)data.m_NeedExp) / (float)data.m_MaxNeedExp;
			if (i < m_LblUpperRace.Length)
			{
				// Reached only for indices below the label array's length, which with its default
				// size of three are the garden facilities that this cast expects.
				OokamiUtil.SetLabelS(m_LblUpperRace[i], ((CollectObjectData)data).m_UpperRace, UtilColor.White);
			}
		}
	}

	/// <summary>
	/// 戻るボタン
	/// </summary>
	public void OnClickReturn()
	{
		OokamiSoundManager.PlaySeCancel();
		ScreenTransitions(SceneManager.eScreenState.GardenMenu);
	}

	/// <summary>
	/// 倉庫へボタン
	/// </summary>
	public void OnClickGoToWarehouse()
	{
		OokamiSoundManager.PlaySeOk();
		ScreenTransitions(SceneManager.eScreenState.GardenWarehouseMenu);
	}

	public void OnClickCafe() { ShowInvestDialog(eObject.Cafe); }
	public void OnClickFarm() { ShowInvestDialog(eObject.Farm); }
	public void OnClickFactory() { ShowInvestDialog(eObject.Factory); }
	public void OnClickCastle() { ShowInvestDialog(eObject.Castle); }

	/// <summary>
	/// 施設に投資する量を InvestDialog で選ぶ
	/// </summary>
	private void ShowInvestDialog(eObject obj)
	{
		OokamiSoundManager.PlaySeOk();
		m_Select = obj;
		BaseDialog.stDialogEntity dialog = new BaseDialog.stDialogEntity();
		dialog.centerBtn = TextGetter.Get("GardenPowerUpMenu_Invest");
		// The button callback only returns true; the investing itself is done through exFunc.
		dialog.btnFunc = (i) => { return true; };
		dialog.exFunc = OnInvest;
		dialog.exParam = GetObjectData(obj);
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.Invest, dialog);
	}

	/// <summary>
	/// 投資する：選んだ量を送る
	/// </summary>
	private bool OnInvest(object value)
	{
		// The dialog passes the amount as a boxed int.
		m_InvestValue = (int)value;
		if (m_Select == eObject.Castle)
		{
			NetworkAPI_GardenCastleLevelup api = new NetworkAPI_GardenCastleLevelup();
			// The castle request uses the castle's garden id and the others use the facility's own
			// id, with the same amount and callbacks.
			api.Run(((CastleObjectData)GetObjectData(m_Select)).m_UserGardenId, m_InvestValue, OnSuccessLevelup, OnErrorLevelup);
		}
		else
		{
			NetworkAPI_GardenLevelup api = new NetworkAPI_GardenLevelup();
			api.Run(((CollectObjectData)GetObjectData(m_Select)).m_UserGardenId, m_InvestValue, OnSuccessLevelup, OnErrorLevelup);
		}
		return true;
	}

	/// <summary>
	/// 強化した：城の結果はユーザーデータも持つ。施設は投資した分だけ経済力が減る
	/// </summary>
	private void OnSuccessLevelup(NetworkAPI_Base api)
	{
		if (m_Select != eObject.Castle)
		{
			// Only garden facilities subtract the invested amount here; for the castle no local
			// subtraction is made.
			SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UpdateBp(-m_InvestValue);
		}
		SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();
		// The list is redrawn before the level-up check, and the popup reads the facility data
		// again for its name and level.
		UpdateView();
		// レベルが上がったら知らせる
		if (SingletonMonoBehaviour<PlayerManager>.Instance.GetUserGardenData().LevelupCount > 0)
		{
			// LevelupCount comes from the shared garden data, not from the request object, and any
			// positive count shows one popup with the current level.
			GardenObjectData data = GetObjectData(m_Select);
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(data.m_Name, string.Format(TextGetter.Get("GardenPowerUpMenu_LevelUp"), data.m_Name, data.m_Lv));
		}
	}

	private void OnErrorLevelup(NetworkAPI_Base api)
	{
	}
}
