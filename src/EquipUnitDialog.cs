/*
 * Shows one unit's name, level, icon, four stats and the state of its two core slots in a popup,
 * then sizes and arranges the popup according to which panel each slot shows. Init takes the unit
 * from the dialog parameters, keeps the two callbacks and calls InfoUpdate, which fills and lays
 * out everything. InfoUpdate is called again after a successful removal, with fresh unit data read
 * from PlayerManager. The removal handlers send an equip request and are locked by isConnect until
 * 0.8 seconds after the response. The attach handlers store the slot number, pass the unit to the
 * select callback and close the popup.
 */
using System;
using System.Collections;
using UnityEngine;

public class EquipUnitDialog : SubDialog {
	/// <summary>
	/// (子クラスが独自に持つフィールド)
	/// UI系
	/// </summary>
	[SerializeField] protected UILabel[] m_Labels;

	/// <summary>
	/// Unit currently shown; InfoUpdate replaces it, and the network handlers read its UserUnitId.
	/// </summary>
	UserUnitListData m_unitData;
	DialogCallbackEx equipCoreSelectCallback;
	DialogCallback backBtnFunc;
	/// <summary>
	/// Set when a removal succeeds; OnClickClose reads it to decide whether backBtnFunc(0) runs,
	/// then clears it.
	/// </summary>
	bool m_isResetList = false;
	
	/// <summary>
	/// ユニット名
	/// </summary>
	[SerializeField] public UILabel m_unitName;
	/// <summary>
	/// Level
	/// </summary>
	[SerializeField] public UILabel m_unitLevel;
	/// <summary>
	/// ユニット
	/// </summary>
	[SerializeField] public UnitListGridItem m_unitIcon;
	/// <summary>
	/// HP
	/// </summary>
	[SerializeField] public UILabel m_hp;
	/// <summary>
	/// 攻撃力
	/// </summary>
	[SerializeField] public UILabel m_atk;
	/// <summary>
	/// 防御力
	/// </summary>
	[SerializeField] public UILabel m_def;
	/// <summary>
	/// 治療
	/// </summary>
	[SerializeField] public UILabel m_cure;
	/// <summary>
	/// コア１
	/// </summary>
	[SerializeField] public CoreListGridItem m_coreIcon1;
	/// <summary>
	/// コア１付け替え、スキルなしの表示項目
	/// </summary>
	[SerializeField] public GameObject m_setCoreSetNotSkillLayout1;
	/// <summary>
	/// コア１付け替え、スキルありの表示項目
	/// </summary>
	[SerializeField] public GameObject m_setCoreSetSkillLayout1;
	/// <summary>
	/// コア１外す表示項目
	/// </summary>
	[SerializeField] public GameObject m_outCoreLayout1;
	/// <summary>
	/// コア１名
	/// </summary>
	[SerializeField] public UILabel m_coreName1;
	/// <summary>
	/// コア１のスキル名
	/// </summary>
	[SerializeField] public UILabel m_coreSkillName1;
	/// <summary>
	/// コア１のスキルアイコン
	/// </summary>
	[SerializeField] public UISprite m_coreSkillIcon1;
	/// <summary>
	/// コア２
	/// </summary>
	[SerializeField] public CoreListGridItem m_coreIcon2;
	/// <summary>
	/// コア２付け替え、スキルなしの表示項目
	/// </summary>
	[SerializeField] public GameObject m_setCoreSetNotSkillLayout2;
	/// <summary>
	/// コア２付け替え、スキルありの表示項目
	/// </summary>
	[SerializeField] public GameObject m_setCoreSetSkillLayout2;
	/// <summary>
	/// コア２外す表示項目
	/// </summary>
	[SerializeField] public GameObject m_outCoreLayout2;
	/// <summary>
	/// コア２名
	/// </summary>
	[SerializeField] public UILabel m_coreName2;
	/// <summary>
	/// コア２のスキル名
	/// </summary>
	[SerializeField] public UILabel m_coreSkillName2;
	/// <summary>
	/// コア２のスキルアイコン
	/// </summary>
	[SerializeField] public UISprite m_coreSkillIcon2;
	/// <summary>
	/// とじるボタン
	/// </summary>
	[SerializeField] public GameObject m_closeButton;
	/// <summary>
	/// ユニットのレイアウト
	/// </summary>
	[SerializeField] public GameObject m_unitLayout;
	/// <summary>
	/// コア1のレイアウト
	/// </summary>
	[SerializeField] public GameObject m_coreLayout1;
	/// <summary>
	/// コア2のレイアウト
	/// </summary>
	[SerializeField] public GameObject m_coreLayout2;

	/// <summary>
	/// True from the moment a removal handler is tapped until ConnectChange finishes, so repeated
	/// taps send no second request; both slots share this one flag.
	/// </summary>
	bool isConnect = false;
	
	
	public override void Init( stDialogEntity param ) {
		equipCoreSelectCallback = param.exFunc;
		backBtnFunc = param.btnFunc;
		// exParam must be a UnitListGridItem: with any other type the "as" cast yields null and
		// the next line throws NullReferenceException.
		UnitListGridItem launchedFarmData = param.exParam as UnitListGridItem;
		this.m_unitData = launchedFarmData.m_param;

		InfoUpdate(m_unitData);
		isConnect = false;
	}

	/// <summary>
	/// 情報更新(core付け替えた後用)
	/// </summary>
	public void InfoUpdate(UserUnitListData unit){

		m_unitData = unit;
		
		// Unit名
		OokamiUtil.SetLabelM(m_unitName, m_unitData.UnitName, UtilColor.Black);
		//Level
		OokamiUtil.SetLabelS(m_unitLevel, string.Format(TextGetter.Get("Format_Level"), m_unitData.Level.ToString() ), UtilColor.White);
		
		m_unitIcon.Init(0, unit, false);
	
		//HP、Atk、Def、Cure
		OokamiUtil.SetLabelS(m_hp,   m_unitData.DisplayStatusString(OokamiConst.eStatusType.Hp, UserUnitListData.eCoreSelect.both));
		OokamiUtil.SetLabelS(m_atk,  m_unitData.DisplayStatusString(OokamiConst.eStatusType.Atk, UserUnitListData.eCoreSelect.both));
		OokamiUtil.SetLabelS(m_def,  m_unitData.DisplayStatusString(OokamiConst.eStatusType.Def, UserUnitListData.eCoreSelect.both));
		OokamiUtil.SetLabelS(m_cure, m_unitData.DisplayStatusString(OokamiConst.eStatusType.Cure, UserUnitListData.eCoreSelect.both));
		
		//CoreIcon
		UISprite sprite = m_coreLayout1.GetComponent< UISprite >();
		// A filled slot hides the layout's own sprite and shows a skill or no-skill panel; an
		// empty slot shows the remove panel and enables the sprite.
		if (m_unitData.Core1 != null) {
			showCore(m_unitData.Core1, m_coreName1, m_coreSkillName1 , m_setCoreSetSkillLayout1, m_setCoreSetNotSkillLayout1, m_outCoreLayout1, m_coreIcon1, m_coreSkillIcon1);
			sprite.enabled = false;
		}else{
			showNotCore(m_setCoreSetSkillLayout1, m_setCoreSetNotSkillLayout1, m_outCoreLayout1, m_coreIcon1);
			sprite.enabled = true;
		}
		
		sprite = m_coreLayout2.GetComponent< UISprite >();
		if (m_unitData.Core2 != null) {
			showCore(m_unitData.Core2, m_coreName2, m_coreSkillName2 , m_setCoreSetSkillLayout2, m_setCoreSetNotSkillLayout2, m_outCoreLayout2, m_coreIcon2, m_coreSkillIcon2);
			sprite.enabled = false;
		}else{
			showNotCore(m_setCoreSetSkillLayout2, m_setCoreSetNotSkillLayout2,m_outCoreLayout2, m_coreIcon2);
			sprite.enabled = true;
		}

		// Core1外す&Core2外す
		UISprite boon = window as UISprite;
		// After the two calls above each slot has exactly one of its three panels active, so
		// exactly one of the six height values below applies. Example: slot 1 empty and slot 2
		// with a skill-less core gives height 507, close button at 170, unit at 20, core layout 1
		// at -51 and slot 2's panel at -10.
		if (m_outCoreLayout1.activeSelf && m_outCoreLayout2.activeSelf) {
			boon.height = 470;
			m_closeButton.transform.SetPosY(150);
			m_unitLayout.transform.SetPosY(0);
			m_coreLayout1.transform.SetPosY(-78);
			m_coreLayout2.transform.SetPosY(-205);
		}
		
		// Mixed case of one empty slot and one skill-less core; the two blocks after it set the
		// positions that depend on which slot is the empty one.
		if ((m_outCoreLayout1.activeSelf && m_setCoreSetNotSkillLayout2.activeSelf) || (m_outCoreLayout2.activeSelf && m_setCoreSetNotSkillLayout1.activeSelf)) {
			boon.height = 507;
			m_closeButton.transform.SetPosY(170);
			m_unitLayout.transform.SetPosY(20);
		}
		if (m_outCoreLayout1.activeSelf && m_setCoreSetNotSkillLayout2.activeSelf) {
			m_coreLayout1.transform.SetPosY(-51);
			m_setCoreSetNotSkillLayout2.transform.SetPosY(-10);
		}
		if (m_outCoreLayout2.activeSelf && m_setCoreSetNotSkillLayout1.activeSelf) {
			m_setCoreSetNotSkillLayout1.transform.SetPosY(-18);
			m_coreLayout2.transform.SetPosY(-238);
		}
		
		// One empty slot and one core with a skill needs the taller 593 window.
		if ((m_outCoreLayout1.activeSelf && m_setCoreSetSkillLayout2.activeSelf) || (m_outCoreLayout2.activeSelf && m_setCoreSetSkillLayout1.activeSelf)) {
			boon.height = 593;
			m_closeButton.transform.SetPosY(212);
			m_unitLayout.transform.SetPosY(63);
		}
		if (m_outCoreLayout1.activeSelf && m_setCoreSetSkillLayout2.activeSelf) {
			m_coreLayout1.transform.SetPosY(-10);
			m_setCoreSetSkillLayout2.transform.SetPosY(35);
		}
		if (m_outCoreLayout2.activeSelf && m_setCoreSetSkillLayout1.activeSelf) {
			m_setCoreSetSkillLayout1.transform.SetPosY(24);
			m_coreLayout2.transform.SetPosY(-285);
		}

		// Core1付ける&Core2付ける
		if (m_setCoreSetNotSkillLayout1.activeSelf && m_setCoreSetNotSkillLayout2.activeSelf) {
			boon.height = 580;
			m_closeButton.transform.SetPosY(204);
			m_unitLayout.transform.SetPosY(54);
			m_setCoreSetNotSkillLayout1.transform.SetPosY(16);
			m_setCoreSetNotSkillLayout2.transform.SetPosY(-48);
		}
		
		// One skill-less core and one core with a skill: 660 high; which panel moves where depends
		// on the slot order.
		if ((m_setCoreSetNotSkillLayout1.activeSelf && m_setCoreSetSkillLayout2.activeSelf)|| (m_setCoreSetNotSkillLayout2.activeSelf && m_setCoreSetSkillLayout1.activeSelf)) {
			boon.height = 660;
			m_closeButton.transform.SetPosY(245);
			m_unitLayout.transform.SetPosY(96);
		}
		if (m_setCoreSetNotSkillLayout1.activeSelf && m_setCoreSetSkillLayout2.activeSelf) {
			m_setCoreSetNotSkillLayout1.transform.SetPosY(57);
			m_setCoreSetSkillLayout2.transform.SetPosY(1);
		}
		if (m_setCoreSetNotSkillLayout2.activeSelf && m_setCoreSetSkillLayout1.activeSelf) {
			m_setCoreSetSkillLayout1.transform.SetPosY(58);
			m_setCoreSetNotSkillLayout2.transform.SetPosY(-88);
		}
		
		// Both cores have skills, the tallest case at 740.
		if (m_setCoreSetSkillLayout1.activeSelf && m_setCoreSetSkillLayout2.activeSelf) {
			boon.height = 740;
			m_closeButton.transform.SetPosY(285);
			m_unitLayout.transform.SetPosY(135);
		}
		if (m_setCoreSetSkillLayout1.activeSelf && m_setCoreSetSkillLayout2.activeSelf) {
			m_setCoreSetSkillLayout1.transform.SetPosY(98);
			m_setCoreSetSkillLayout2.transform.SetPosY(-46);
		}
	}
	
	/// <summary>
	/// UIを切り替える(コア外したとき)
	/// </summary>
	public void showNotCore(GameObject setSkillObject, GameObject setNotSkillObject, GameObject outObject, CoreListGridItem coreIcon) {
		// Empty slot: only the remove panel stays visible, and the coreIcon argument is not
		// touched.
		setSkillObject.SetActive(false);
		setNotSkillObject.SetActive(false);
		outObject.SetActive(true);
	}
	
	/// <summary>
	/// UIを切り替える(コアを付けているとき)
	/// </summary>
	void showCore(UserCoreData core, UILabel coreName, UILabel coreSkillName, GameObject setSkillObject, GameObject setNotSkillObject, GameObject outObject, CoreListGridItem coreIcon ,UISprite coreSkillIcon) {
		MasterCore.Data masterCoreData = MasterCore.Get(core.MstCoreId.ToString());

		//最初に暗転消しておく
		outObject.SetActive(false);

		// A core counts as having no skill when either SlotId or SlotCd is 0; the chosen panel's
		// own component is then initialised with the core.
		if (core.SlotId == 0 || core.SlotCd == 0) {
			//スキルなしの時
			setNotSkillObject.SetActive(true);
			setSkillObject.SetActive(false);
			
			// The no-skill panel object must carry a SetCoreSetNotSkillLayout component, and the
			// skill panel a SetCoreSetSkillLayout.
			SetCoreSetNotSkillLayout setNotSkillObjectCommand = setNotSkillObject.GetComponent<SetCoreSetNotSkillLayout>();
			setNotSkillObjectCommand.Init(core);

		} else {
			// スキルあるとき
			setNotSkillObject.SetActive(false);
			setSkillObject.SetActive(true);
			
			SetCoreSetSkillLayout setSkillObjectCommand = setSkillObject.GetComponent<SetCoreSetSkillLayout>();
			setSkillObjectCommand.Init(core);
		}
	}

	// 外す時
	public void OnclickSetCoreClick1(){
		// Ignores taps while a request or its cooldown is running.
		if(isConnect){
			return;
		}
		isConnect = true;
		OokamiSoundManager.PlaySeCancel(0f);
		//set core アクセス
		Action<NetworkAPI_Base> successFunc = delegate(NetworkAPI_Base response) {
			m_isResetList = true;
			StartCoroutine(ConnectChange());
			InfoUpdate(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetUnit(this.m_unitData.UserUnitId));
		};
		
		// On failure only the cooldown runs; the display and m_isResetList stay as they were.
		Action<NetworkAPI_Base> failureFunc = delegate(NetworkAPI_Base response) {
			//失敗した時
			StartCoroutine(ConnectChange());
		};
		
		NetworkAPI_EquipCore network = new NetworkAPI_EquipCore();
		// Sends the unit id, 0 and 1; the slot-2 handler sends the same but with 2 as the last
		// argument.
		network.Run(successFunc,  failureFunc, this.m_unitData.UserUnitId, 0, 1);
	}
	
	// 付ける時
	public void OnclickOutCoreClick1(){
		OokamiSoundManager.PlaySeOk(0f);
		// Slot 1 is stored under "unitSlotNo" before the callback runs, so anything reading that
		// key during the callback already sees it.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("unitSlotNo", 1);

		equipCoreSelectCallback(this.m_unitData);
		// Closes only after the callback has received the unit.
		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(this.code);
	}

	
	// 外す時
	public void OnclickSetCoreClick2(){
		// Same lock as slot 1, and the flag is shared, so a pending slot-1 request also blocks
		// this handler.
		if(isConnect){
			return;
		}
		isConnect = true;
		OokamiSoundManager.PlaySeCancel(0f);
		//set core アクセス
		Action<NetworkAPI_Base> successFunc = delegate(NetworkAPI_Base response) {
			m_isResetList = true;
			StartCoroutine(ConnectChange());
			InfoUpdate(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetUnit(this.m_unitData.UserUnitId));
		};
		
		Action<NetworkAPI_Base> failureFunc = delegate(NetworkAPI_Base response) {
			//失敗した時
			StartCoroutine(ConnectChange());
		};
		
		NetworkAPI_EquipCore network = new NetworkAPI_EquipCore();
		// Same request as for slot 1, with 2 as the slot argument.
		network.Run(successFunc,  failureFunc, this.m_unitData.UserUnitId, 0, 2);
	}
	
	// 付ける時
	public void OnclickOutCoreClick2(){
		OokamiSoundManager.PlaySeOk(0f);
		// Stores slot 2 for the same key that the slot-1 attach handler uses.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("unitSlotNo", 2);

		equipCoreSelectCallback(this.m_unitData);
		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(this.code);
	}
	
	/// <summary>
	/// Clears the lock 0.8 seconds after a response, whether the request succeeded or failed, which
	/// also spaces out repeated requests.
	/// </summary>
	IEnumerator ConnectChange(){
		// 0.8秒待つ
		yield return new WaitForSeconds(0.8f);
		isConnect = false;
	}

	public void OnClickClose() {
		OokamiSoundManager.PlaySeCancel(0f);
		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(this.code);

		//コアを付け替えた場合は、画面を更新する
		if (m_isResetList) {
			// Calls back with 0 only if a removal succeeded while the popup was open; otherwise
			// closing just dismisses it.
			backBtnFunc(0);
		}

		m_isResetList = false;
	}
}
