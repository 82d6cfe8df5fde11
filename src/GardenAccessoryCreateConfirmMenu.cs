/*
 * Shows the confirmation screen for creating one garden accessory from a creation plan passed in
 * scene transfer data, then sends the create request. OnEnable reads the plan or keeps the
 * previous one, and asks the player data for the shortage materials and their counts. It then
 * fills the labels and up to five material slots. OnClickCreate sends the request straight away,
 * or, when materials are short, first opens a substitute dialog whose confirm action sends the
 * same request. IsShortageMaterial, SubstituteMaterial and OnClickCreate all read the shortage
 * lists filled in OnEnable, so OnEnable must run before the create button is used.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GardenAccessoryCreateConfirmMenu : OokamiBaseMenu
{	
	private const float RARITY_MOVING_SIZE = 8.5f;

	[SerializeField]
	private	UILabel	m_LblNeedLv = null ;

	[SerializeField]
	private	LoadIcon m_SpriteIcon = null ;

	[SerializeField]
	private	UILabel	m_LblEquipName = null ;

	[SerializeField]
	private	UILabel	m_LblSkillName = null ;
	
	[SerializeField]
	private	RarityIcons	m_Rarity = null ;
	
	[SerializeField]
	private	UILabel	m_LblSkillTime = null ;
	
	[SerializeField]
	private	UILabel	m_LblSkillDesc = null ;
	
	[SerializeField]
	private	UILabel	m_LblHp = null ;

	[SerializeField]
	private	UILabel	m_LblAtk = null ;

	[SerializeField]
	private	UILabel	m_LblDef = null ;

	[SerializeField]
	private	UILabel	m_LblCure = null ;


	[SerializeField]
	private	UILabel m_LblHaveCount = null ;

	/// <summary>
	/// The slot arrays below are indexed together by material position. m_Materials needs five
	/// entries for the hiding loop in OnEnable, and the other arrays need one entry per required
	/// material.
	/// </summary>
	[SerializeField]
	private	GameObject[] m_Materials = null  ;

	[SerializeField]
	private LoadIcon[]	m_MaterialsIcons = null  ;

	[SerializeField]
	private	UILabel[] m_HaveMaterialCounts = null  ;

	[SerializeField]
	private	UILabel[] m_NeedMaterialCounts = null  ;
	
	[SerializeField]
	private	TapController[] m_NeedMaterialTapsCtl = null  ;
	
	[SerializeField]
	private	UILabel m_LblNeedCoin = null ;

	[SerializeField]
	private	UILabel m_LblCreate = null ;
	
	[SerializeField]
	private	UIButton m_BtnCreate = null ;

	/// <summary>
	/// This is the plan being confirmed. It is kept across enables so it can be reused when the
	/// previous screen number is 4211.
	/// </summary>
	private	UserCreatePlanData m_UserCreatePlanData;	

	/// <summary>
	/// This is false until the first OnEnable finishes. Together with isNewPlan it decides whether
	/// the main icon is loaded again.
	/// </summary>
	private bool isInitFinished;

	/// <summary>
	/// The player data fills this in OnEnable. m_ShortageMaterialCount holds the matching count at
	/// the same index, and SubstituteMaterial reads both lists in step.
	/// </summary>
	private List<MasterMaterial.MasterMaterialData> m_ShortageMaterialList;
	private List<int> m_ShortageMaterialCount;

	/// <summary>
	/// チュートリアルオブジェクト
	/// </summary>
	[SerializeField]
	private TutorialObj m_TutorialObj = null;
	
	/// <summary>
	/// チュートリアルフラグ
	/// </summary>
	private bool m_OnTutorialFlg = false;

	void Awake()
	{
		SetScreenNo( SceneManager.eScreenState.DepotAccessoryCreateConfirmMenu );
		m_PreLoadList.Add(m_ScreenNo) ;
		m_PreLoadList.Add(4200) ;
		m_PreLoadList.Add(2901) ;// 建造解体確認画面
	}
	
	void OnEnable()
	{
		base.OnEnable();

		// タイトルバーの初期化
		SetupTitleBar(OnClickReturn);


		// Unless the previous screen number is 4211, the plan is read fresh from the
		// "EquipCreateConfirm" transfer data. Coming back from that screen keeps the plan from the
		// last enable.
		bool isNewPlan = SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo != 4211;
		if (isNewPlan) {
			m_UserCreatePlanData = (UserCreatePlanData)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("EquipCreateConfirm") ;
		}

		MasterAccessory.MasterAccessoryData equip = m_UserCreatePlanData.m_Mastar.mst_accessory_data;
		MasterPrincessSkill.MasterPrincessSkillData skill = MasterPrincessSkill.Get(equip.mst_princess_skill_id.ToString());

		// need_time is taken as milliseconds, so 90000 gives 1 minute 30 seconds, shown below as
		// "01:30". Only the Minutes and Seconds parts are printed, so 3,600,000 shows "00:00".
		TimeSpan timeSpan = new TimeSpan(0, 0, 0, 0, skill.need_time);

		m_ShortageMaterialList = new List<MasterMaterial.MasterMaterialData>();
		m_ShortageMaterialCount = new List<int>();
		// Both lists are created again on every enable before they are filled, so results from an
		// earlier plan do not carry over.
		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetShortageMaterialList(m_UserCreatePlanData.m_Mastar, ref m_ShortageMaterialList, ref m_ShortageMaterialCount);

		// The main icon loads on the first enable and with each newly transferred plan, while the
		// labels below refresh every time.
		if (!isInitFinished || isNewPlan) {
			SetMainTexture();
		}
		// サスペンド対応
		OokamiUtil.SetLabelM(m_LblNeedLv, string.Format("{0}", equip.equip_possible_lv), UtilColor.White);
		OokamiUtil.SetLabelM(m_LblEquipName, equip.name, UtilColor.CoconutsBrown);
		m_Rarity.InitRarity(equip.rarity);
		OokamiUtil.SetLabelS(m_LblHp, string.Format(TextGetter.Get("Format_ParamPlus"), equip.accessory_hp), UtilColor.White);
		OokamiUtil.SetLabelS(m_LblAtk, string.Format(TextGetter.Get("Format_ParamPlus"), equip.accessory_atk), UtilColor.White);
		OokamiUtil.SetLabelS(m_LblDef, string.Format(TextGetter.Get("Format_ParamPlus"), equip.accessory_def), UtilColor.White);
		OokamiUtil.SetLabelS(m_LblCure, string.Format(TextGetter.Get("Format_ParamPlus"), equip.accessory_cure), UtilColor.White);
		OokamiUtil.SetLabelS(m_LblHaveCount, string.Format("{0}", m_UserCreatePlanData.m_HaveCount), UtilColor.White);
		OokamiUtil.SetLabelM(m_LblSkillName, string.Format(skill.princess_skill_name), UtilColor.White);
		OokamiUtil.SetLabelS(m_LblSkillTime, string.Format("{0}:{1}", timeSpan.Minutes.ToString("00"), timeSpan.Seconds.ToString("00")), UtilColor.White);
		OokamiUtil.SetLabelS(m_LblSkillDesc, skill.princess_skill_desc, UtilColor.White);

		// Holds the highest filled slot index, so the slots after it can be hidden.
		int lastIndex = 0;
		List<MasterMaterial.MasterMaterialData> needMaterials = m_UserCreatePlanData.m_Mastar.needMaterial;
		for (int i = 0; i < needMaterials.Count; ++i) {
			m_Materials[i].SetActive(true);
			MasterMaterial.MasterMaterialData md = needMaterials[i];
			m_MaterialsIcons[i].SetIconSprite(3, (uint)md.resource_id, md.atlas_name, md.sprite_name);

			int needM = m_UserCreatePlanData.m_Mastar.needMaterialCount[i];
			OokamiUtil.SetLabelS(m_NeedMaterialCounts[i], string.Format(TextGetter.Get("Format_NeedCount"), needM), UtilColor.White);

			int myHave = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetMaterialHaveCount(md.mst_id);
			// IsShortageMaterial returns true when the material is absent from the shortage list.
			// This branch shows such a material in white, and the else branch marks a short one
			// with a red count and a gray icon.
			if (IsShortageMaterial(md)) {
				OokamiUtil.SetLabelSS(m_HaveMaterialCounts[i], string.Format(TextGetter.Get("Format_HaveCount"), myHave), UtilColor.White);
				m_MaterialsIcons[i].SetColor(UtilColor.White);
			} else {
				OokamiUtil.SetLabelSS(m_HaveMaterialCounts[i], string.Format(TextGetter.Get("Format_HaveCount"), myHave), UtilColor.Red);
				m_MaterialsIcons[i].SetColor(UtilColor.Gray);
			}

			// The stored index lets OnClickMaterialLongTap find the material. The same handler is
			// passed for both callbacks.
			m_NeedMaterialTapsCtl[i].m_Index = i;
			m_NeedMaterialTapsCtl[i].SetCallback(OnClickMaterialLongTap, OnClickMaterialLongTap);
			lastIndex = i;
		}
		// With three materials lastIndex is 2, so slots 3 and 4 are hidden.
		for (int j = lastIndex + 1; j < 5; ++j) {
			m_Materials[j].SetActive(false);
		}

		OokamiUtil.SetLabelM(m_LblNeedCoin, m_UserCreatePlanData.m_Mastar.need_coin.ToString(), UtilColor.White);
		// The create button is enabled here in every case. Shortages are handled when it is
		// pressed, not by disabling it.
		OokamiUtil.SetLabelL(m_Labels[1], TextGetter.Get("GardenAccessoryCreateConfirmMenu_CreateEnable"), UtilColor.White);
		ClassExtension.SetEnable(m_BtnCreate, m_Labels[1], true, UtilColor.GreenOutLine);

		isInitFinished = true;

		// チュートリアル
		if(!m_OnTutorialFlg)
		{
			// On the first enable the flag is false. CheckTutorial may set it, and nothing in this
			// class clears it again.
			CheckTutorial();
		}
		// 一度呼ばれていたらオフにする。
		else
		{
			// Once the flag is set, each later enable hides the tutorial object, then shows it
			// again and advances it half a second later.
			m_TutorialObj.gameObject.SetActive(false);
			Invoke("OnClickTutorialInvoke", 0.5f);
		}
	}

	/// <summary>
	/// Returns true when no shortage entry has the same mst_id as md. Matching is by mst_id, not by
	/// reference.
	/// </summary>
	bool IsShortageMaterial(MasterMaterial.MasterMaterialData md) {
		foreach (MasterMaterial.MasterMaterialData md2 in m_ShortageMaterialList) {
			if (md2.mst_id == md.mst_id) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Adds up, over all short materials, the needBp and needPrincessCoin that
	/// GetSubstituteBuildItems accumulates through its ref arguments. If any material has no
	/// substitute, a one-button popup is shown and nothing is sent.
	/// </summary>
	void SubstituteMaterial() {
		int needBp = 0;
		int needPrincessCoin = 0;
		for (int i = 0; i < m_ShortageMaterialList.Count; ++i) {
			bool bval = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().CheckSubstitute(m_ShortageMaterialList[i]);
			if (!bval) {
				SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(
					TextGetter.Get("SubstituteDialog_Title"), TextGetter.Get("None_SubstituteDialog_Message"));
				return;
			}
			SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetSubstituteBuildItems(m_ShortageMaterialList[i], m_ShortageMaterialCount[i], ref needBp, ref needPrincessCoin);
		}

		string substituteValue = string.Empty;
		// The text names only the cost that is non-zero. For example, needBp 300 with
		// needPrincessCoin 0 picks the build text alone, while two non-zero costs join both texts
		// with the point text.
		if (0 < needBp && needPrincessCoin == 0) {
			substituteValue = TextGetter.Get("SubstituteDialog_Build");
		} else if (needBp == 0 && 0 < needPrincessCoin) {
			substituteValue = TextGetter.Get("SubstituteDialog_PrincessCoin");
		} else {
			substituteValue = TextGetter.Get("SubstituteDialog_Build") + TextGetter.Get("SubstituteDialog_Point") + TextGetter.Get("SubstituteDialog_PrincessCoin");
		}

		string message = string.Format(TextGetter.Get("SubstituteDialog_Message"), substituteValue);
		// If the player holds less than either total, the message changes to the cannot-substitute
		// text. The dialog still opens with the same confirm action.
		bool isBpShortage = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetBp() < needBp;
		bool isPrincessCoinShortage = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetPrincessCoin() < needPrincessCoin;
		if (isBpShortage || isPrincessCoinShortage) {
			message = TextGetter.Get("SubstituteDialog_Message_Not_Substitute");
		}
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupSubstituteDialog(
			TextGetter.Get("SubstituteDialog_Title"),
			message,
			TextGetter.Get("SubstituteDialog_AccessoryItem_Caution"),
			needBp,
			needPrincessCoin,
			() => {
				SendAccessoryCreate();
				return true;
			}
		);
	}
	
	void CheckTutorial()
	{
		// The tutorial starts half a second later, and only when the tutorial manager reports
		// category 4096u.
		if(SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorialCategory(4096u))
		{
			m_OnTutorialFlg = true;
			this.Invoke("StartTutorial", 0.5f);
		}
		else
		{
			m_TutorialObj.gameObject.SetActive(false);
		}
	}
	
	void StartTutorial()
	{
		m_TutorialObj.Init(TutorialCompleteCallback);
	}
	
	void TutorialCompleteCallback()
	{
		// チュートリアル完了時　現在なし
	}

	/// <summary>
	/// チュートリアルの次のページボタン
	/// </summary>
	public void OnClickTutorialButtonNextPage()
	{
		m_TutorialObj.OnClickTutorial();
	}
	
	/// <summary>
	/// 説明ボタンのクリック
	/// </summary>
	public void OnClickTutorialButtonGoToDetail()
	{

		// This always opens the first required material, so the plan must have at least one.
		int index = 0;
		List<MasterMaterial.MasterMaterialData> needMaterials = m_UserCreatePlanData.m_Mastar.needMaterial;
		MasterMaterial.MasterMaterialData md = needMaterials[index];

		UserMaterialData umd = null;
		umd = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetMaterial(md.mst_id);
		if(umd == null)
		{
			// When the player holds none of the material, it is built from master data so the
			// detail screen still has data to show.
			umd = new UserMaterialData(md);
		}
		
		OnTransitionsMaterialDetail(umd);
	}
	
	public void OnClickTutorialInvoke()
	{
		// チュートリアルオブジェクト表示オン。
		m_TutorialObj.gameObject.SetActive(true);
		m_TutorialObj.OnClickTutorial();
	}

	/// <summary>
	/// Start
	/// </summary>
	void Start()
	{
		BaseMenuStart();
	}
	
	/// <summary>
	/// Update
	/// </summary>
	void Update()
	{
		CheckSelfDelete();
	}

	/// <summary>
	/// 非表示時の処理
	/// ※OnDisableは破棄した時にも呼ばれるので注意
	/// </summary>
	void OnDisable()
	{
	}

	/// <summary>
	/// タイトルバーに表示するテキストを返す
	/// ※タイトルバーの表示が必須のメニューはOverrideして使用すること
	/// </summary>
	public override string GetTitleBarText()
	{
		return TextGetter.Get("GardenAccessoryCreateConfirmMenu_Title");
	}

	/// <summary>
	/// 戻るボタン
	/// </summary>
	public void OnClickReturn()
	{
		OokamiSoundManager.PlaySeCancel();
		ScreenTransitions(SceneManager.eScreenState.DepotAccessoryCreateMenu);
	}

	public void OnClickCreate()
	{
		OokamiSoundManager.PlaySeOk();
		// Uses the shortage list from the latest OnEnable.
		if (m_ShortageMaterialList.Count > 0) {
			SubstituteMaterial();
		}
		else
		{
			SendAccessoryCreate();
		}
	}

	public void OnClickMaterialLongTap(object controller)
	{
		// OnEnable stored this index in the TapController; it picks the material at the same
		// position in the plan.
		int index = ((TapController)controller).m_Index;

		List<MasterMaterial.MasterMaterialData> needMaterials = m_UserCreatePlanData.m_Mastar.needMaterial;
		MasterMaterial.MasterMaterialData md = needMaterials[index];

		UserMaterialData umd = null;
		umd = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetMaterial(md.mst_id);
		if(umd == null)
		{
			umd = new UserMaterialData(md);
		}

		OnTransitionsMaterialDetail(umd);
	}

	private void SendAccessoryCreate()
	{
		NetworkAPI_GardenCreateAccessory network = new NetworkAPI_GardenCreateAccessory();
		// Only the plan's master mst_id is sent.
		network.Run(m_UserCreatePlanData.m_Mastar.mst_id,
					OnSuccessAccessoryCreate,
					OnErrorAccessoryCreate);
	}

	private void OnSuccessAccessoryCreate(NetworkAPI_Base api)
	{
		// 獲得エフェクト
		SingletonMonoBehaviour<EffectManager>.Instance.EffectStart(SingletonMonoBehaviour<SceneManager>.Instance.GetEffectBase(),EffectManager.eEffectCode.CreateAccesory, m_UserCreatePlanData, null, null);

		// The server's result message is passed to the next screen under "CreateItem", before the
		// screen returns to the create menu.
		string resultMsg =  ((NetworkAPI_GardenCreateAccessory)api).m_ResultMessage;
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("CreateItem", resultMsg);

		ScreenTransitions(SceneManager.eScreenState.DepotAccessoryCreateMenu);
		SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicatorImmediate();
	}

	private void OnErrorAccessoryCreate(NetworkAPI_Base api)
	{
	}

	/// <summary>
	/// [メイン] メイン画像セット
	/// </summary>
	private void SetMainTexture() {

		MasterAccessory.MasterAccessoryData equip = m_UserCreatePlanData.m_Mastar.mst_accessory_data;
		// The main icon uses presentCd 12, while the material slots use 3.
		m_SpriteIcon.SetIconSprite(12, (uint)equip.resource_id, equip.atlas_name, equip.sprite_name);
	}
}
