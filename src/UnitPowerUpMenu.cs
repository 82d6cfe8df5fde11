/*
 * Runs the level-up screen as a hub between the selection screens, which exchange values through
 * SceneManager transfer data. OnEnable rebuilds the state from whatever those screens left.
 * OnClickPowerUp sends the base unit and the split material ids to the enhancement API.
 * OnSuccessAPI stores the result for the result screen and removes the consumed units from the
 * player's data.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 強化（レベルアップ）画面。ベースユニット（"BaseUnit"：強化ユニット選択・ユニット詳細から）と
/// 素材（"SelectedList"：強化ユニット複数選択から、"IsFood" で撤退補給か ユニットか）を受け取り、
/// 強化を実行して強化完了画面へ結果を渡す。
/// </summary>
public class UnitPowerUpMenu : OokamiBaseMenu
{
	#region SerializedMember
	[SerializeField] private UILabel m_lblBaseUnitName;	//!< ベースユニット名
	[SerializeField] private UILabel m_lblCoin;			//!< 必要コイン
	[SerializeField] private UILabel m_lblExp;			//!< 獲得経験値
	#endregion //SerializedMember

	private UserUnitListData m_baseData;							//!< ベースユニット
	private List<object> m_selectedList = new List<object>();		//!< 素材（UserFoodData か UserUnitListData）
	private bool m_isFood = true;									//!< 素材が撤退補給か
	private int m_coin;
	private int m_exp;
	/// <summary>
	/// Default screen for the back button. Awake replaces it when "ReturnBack2" was set.
	/// </summary>
	private SceneManager.eScreenState m_returnState = SceneManager.eScreenState.UnitMenu;

	void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.UnitPowerUpMenu);
		// Preloads this screen plus any extra list left under "PreLoad2".
		m_PreLoadList.Add(m_ScreenNo);
		List<int> preLoadList2 = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("PreLoad2", true) as List<int>;
		if (preLoadList2 != null)
		{
			m_PreLoadList.AddRange(preLoadList2);
		}
		object returnState = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("ReturnBack2", true);
		if (returnState != null)
		{
			m_returnState = (SceneManager.eScreenState)returnState;
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		SetupTitleBar(OnClickReturn);
		SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.Instance;

		// ベースユニットは素材選択・強化完了画面も読むので残しておく。ベースが替わったら素材は選び直し
		UserUnitListData baseUnit = sceneManager.GetTransferData("BaseUnit", false) as UserUnitListData;
		List<UserFoodData> foodList = sceneManager.GetTransferData("FoodList", true) as List<UserFoodData>;
		// The selection resets when the base unit is a different object, or when a "FoodList" or
		// "IsPowerUpResultReturn" entry is present. Otherwise the chosen materials, coin and exp
		// survive the trip to another screen and back.
		if (baseUnit != m_baseData || foodList != null || sceneManager.GetTransferData("IsPowerUpResultReturn", true) != null)
		{
			m_baseData = baseUnit;
			m_selectedList = new List<object>();
			m_isFood = true;
			m_coin = 0;
			m_exp = 0;
		}

		// 強化ユニット複数選択からの戻り：選んだ素材と必要コイン・獲得経験値
		List<object> selectedList = sceneManager.GetTransferData("SelectedList", true) as List<object>;
		if (selectedList != null)
		{
			m_selectedList = selectedList;
			// "IsFood", "CoinValue" and "ExpValue" must be set together with "SelectedList",
			// because unboxing a missing entry throws.
			m_isFood = (bool)sceneManager.GetTransferData("IsFood", false);
			m_coin = (int)sceneManager.GetTransferData("CoinValue", true);
			m_exp = (int)sceneManager.GetTransferData("ExpValue", true);
		}

		OokamiUtil.SetLabelS(m_lblBaseUnitName, m_baseData == null ? string.Empty : m_baseData.UnitName);
		OokamiUtil.SetLabelS(m_lblCoin, m_coin.ToString());
		OokamiUtil.SetLabelS(m_lblExp, m_exp.ToString());
	}

	public override string GetTitleBarText()
	{
		return TextGetter.Get("Unit_TitleBarText_UnitPowerUp2");
	}

	public void OnClickReturn()
	{
		OokamiSoundManager.PlaySeCancel();
		ScreenTransitions(m_returnState);
	}

	// ベースユニットを選ぶ
	public void OnClickSelectBase()
	{
		OokamiSoundManager.PlaySeOk();
		ScreenTransitions(SceneManager.eScreenState.UnitSelectBasePowerUpMenu);
	}

	// 素材を選ぶ（ベースユニットが必要）
	public void OnClickSelectFood()
	{
		if (m_baseData == null) return;
		OokamiSoundManager.PlaySeOk();
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("IsFood", m_isFood);
		ScreenTransitions(SceneManager.eScreenState.UnitSelectMultiPowerUpMenu);
	}

	// 強化を実行する
	public void OnClickPowerUp()
	{
		// Needs a base unit and at least one material.
		if (m_baseData == null || m_selectedList.Count == 0) return;
		OokamiSoundManager.PlaySeOk();

		List<int> foodIds = new List<int>();
		List<int> unitIds = new List<int>();
		foreach (object selected in m_selectedList)
		{
			// Anything that is not a UserFoodData is cast as a unit. Example: [food A, unit B,
			// food C] gives foodIds [A, C] and unitIds [B].
			if (selected is UserFoodData) foodIds.Add(((UserFoodData)selected).MstFoodId);
			else unitIds.Add(((UserUnitListData)selected).UserUnitId);
		}
		new NetworkAPI_CompositeEnhancement().Run(m_baseData.UserUnitId, foodIds.ToArray(), unitIds.ToArray(), OnSuccessAPI);
	}

	// 強化結果を強化完了画面へ渡す（"GetPrico" / "GetPricoCount" は API が渡す）
	private void OnSuccessAPI(NetworkAPI_Base api)
	{
		PowerUpParam powerUpParam = ((NetworkAPI_CompositeEnhancement)api).GetPowerUpParam();
		SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();

		SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.Instance;
		sceneManager.SetTransferData("PowerUpResult", powerUpParam);
		sceneManager.SetTransferData("BaseUnit", m_baseData);
		sceneManager.SetTransferData("SuccessRank", powerUpParam.success_rank);
		// This is the same list object that m_selectedList still holds.
		sceneManager.SetTransferData("EffectList", m_selectedList);

		// 素材にしたユニットは手持ちから消す
		foreach (object selected in m_selectedList)
		{
			// Units used as material are removed locally only after the API succeeded. Food
			// entries are left alone here.
			if (selected is UserUnitListData) SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().RemoveUnit((UserUnitListData)selected);
		}
		ScreenTransitions(SceneManager.eScreenState.UnitPreResultPowerUpMenu);
	}
}
