/*
 * Shows a core's stats and skills and lets the player equip it on a unit or toggle its favourite
 * flag. Init reads the unit and whether equipping is offered from SceneManager transfer data, and
 * reads the core from the grid item in exParam. Equipping a core already held by another unit
 * first asks for confirmation naming that unit. The isConnect flag blocks repeat taps until 0.8
 * seconds after the server replies. A successful favourite change sets m_isFavoConnect, so closing
 * then calls the return callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// コア装備ポップアップ.
/// </summary>
public class EquipCoreDialog : SubDialog
{
	private UserUnitListData m_unitData;
	private UserCoreData m_coreData;
	private DialogCallbackEx equipCoreCompleteCallback;
	private DialogCallback returnCallback;
	private bool		m_isEquip;
	/// <summary>
	/// Set only after a successful favourite update; OnClickClose uses it to decide whether to call
	/// returnCallback(0).
	/// </summary>
	private bool		m_isFavoConnect;
	private bool		m_isFavorite;

	[SerializeField]
	public UILabel m_name;

	[SerializeField]
	public CoreListGridItem m_coreIcon;
	
	[SerializeField]
	public UILabel m_hp;

	[SerializeField]
	public UILabel m_atk;

	[SerializeField]
	public UILabel m_def;

	[SerializeField]
	public UILabel m_cure;

	[SerializeField]
	public GameObject	m_equipButton;

	[SerializeField]
	public UIButton	m_favoriteButton;

	[SerializeField]
	public CoreSkillInfoPrefab	m_coreSkillPrefab;
	private bool isConnect;
	
    
	public override void Init(stDialogEntity param)
	{
		m_unitData = (UserUnitListData)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("CoreSelect", true);
		
		object transData = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData ("CoreEquip", true);
		// A missing "CoreEquip" entry hides the equip button.
		m_isEquip = ((transData != null) ? (bool)transData : false);
		m_equipButton.SetActive (m_isEquip);
		
        equipCoreCompleteCallback = param.exFunc;
		returnCallback = param.btnFunc;
		// exParam must be a CoreListGridItem; its m_param supplies the core shown.
		m_coreData = (param.exParam as CoreListGridItem).m_param;

		OokamiUtil.SetLabelM (m_name, m_coreData.MasterData.name, UtilColor.Yellow);

		OokamiUtil.SetLabelS (m_hp, m_coreData.CoreHp.ToString (), UtilColor.White);
		OokamiUtil.SetLabelS (m_atk, m_coreData.CoreAtk.ToString (), UtilColor.White);
		OokamiUtil.SetLabelS (m_def, m_coreData.CoreDef.ToString (), UtilColor.White);
		OokamiUtil.SetLabelS (m_cure, m_coreData.CoreCure.ToString (), UtilColor.White);


		m_coreIcon.Init (0, m_coreData, false);

		m_coreSkillPrefab.CoreInfoInit (m_coreData);

		m_isFavorite = m_coreData.Favorite;
		isConnect = false;
	}

	void	Start()
	{
		StartCoroutine(IntervalSetFavorite());
	}


	IEnumerator	IntervalSetFavorite()
	{
		// 初期設定直後にSetActiveのタイミング調整のためのインターバル
		yield return null;
		
		SetFavorite(m_isFavorite);
	}
	
	//-------------------------------------------------------------
	/// <summary>
	/// 装備ボタンタップ.
	/// </summary>
	public void OnClickEquip()
	{
		if (isConnect) {
			// 連打防止
			return;
		}
		OokamiSoundManager.PlaySeOk ();
		// For an equipped core, units are searched for the one holding it in either slot; if none
		// matches, the confirmation names an empty string.
		if( m_coreData.Equip == true ){
			List<UserUnitListData> unitList = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UnitList;
			MasterUnit.MasterUnitData unitMaster = null;
			string strUnitName = string.Empty;
			for( int j = 0;j < unitList.Count;j++){
				if( unitList[j].Core1 != null && unitList[j].Core1.UserCoreId == m_coreData.UserCoreId ){
					unitMaster = MasterBase<MasterUnit, MasterUnit.MasterUnitData>.Get( unitList[j].UnitId.ToString() );
					break;
				}else if( unitList[j].Core2 != null &&  unitList[j].Core2.UserCoreId == m_coreData.UserCoreId ){
					unitMaster = MasterBase<MasterUnit, MasterUnit.MasterUnitData>.Get( unitList[j].UnitId.ToString() );
					break;
				}
			}
			if( unitMaster != null ){
				strUnitName = unitMaster.name;
			}
			
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane (
				TextGetter.Get ("DialogAlreadyUnitEquipTitle"),
				string.Format (TextGetter.Get ("DialogAlreadyUnitEquipMsg1"), strUnitName),
				()=>{
					// Equip runs only if the player confirms; returning true lets the popup close.
					Equip();
					return true;
				},
				BaseDialog.eTextAnchor.Center);
		}else{
			Equip();
		}
	}

	private void	Equip()
	{
		// The flag is checked again because the confirmation path reaches Equip later than the
		// tap.
		if (isConnect) {
			// 連打防止
			return;
		}
		isConnect = true;

		// The slot number is unboxed directly, so transfer data must hold an int under
		// "unitSlotNo".
		int	nSlot = (int)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("unitSlotNo", false);

		NetworkAPI_EquipCore equipCore = new NetworkAPI_EquipCore();
		equipCore.Run(EquipCoreOnSuccess, EquipCoreOnError, m_unitData.UserUnitId, m_coreData.UserCoreId, nSlot);
	}
	
	private void EquipCoreOnSuccess(NetworkAPI_Base api)
	{
		// The guard is released after the delay, the completion popup's button calls
		// equipCoreCompleteCallback(null), and the unit id is stored for the return path.
		StartCoroutine (ConnectChange());
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(
			TextGetter.Get("DialogTitleEquipComplete"),
			string.Format(TextGetter.Get("DialogMessageEquipComplete"), m_coreData.MasterData.name),
			
			()=>
			{
			equipCoreCompleteCallback(null);
				return true;
			},
			null,
			BaseDialog.eTextAnchor.Center,
			false);
		
		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(code);

		//装備したらユニットの詳細画面まで戻るため。
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("FromEquipCoreDialog", m_unitData.UserUnitId);
	}

	private void EquipCoreOnError(NetworkAPI_Base api)
	{
		StartCoroutine (ConnectChange());
	}

	// 一定時間後に連打防止を解除
	IEnumerator ConnectChange()
	{
		yield return new WaitForSeconds(0.8f);
		isConnect = false;
	}

	//-------------------------------------------------------------
	/// <summary>
	/// 閉じるボタンタップ.
	/// </summary>
	public void OnClickClose()
	{
		OokamiSoundManager.PlaySeCancel ();

		// The return callback fires only if the favourite changed while open and a callback
		// exists; the flag is then cleared.
		if(m_isFavoConnect && returnCallback != null)
		{
			returnCallback(0);
		}
		m_isFavoConnect = false;

		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(code);
		
	}

	//-------------------------------------------------------------
	/// <summary>
	/// お気に入りボタン表示設定.
	/// </summary>
	void SetFavorite(bool flg){
		
		if(flg) {
			m_favoriteButton.normalSprite = "unit_btn_favoriteon01";
			
		} else {
			m_favoriteButton.normalSprite = "unit_btn_favoriteoff01";
		}
	}
	
	/// <summary>
	/// お気に入りボタンタップ.
	/// </summary>
	public void OnClickFavorite()
	{
		OokamiSoundManager.PlaySeCancel();

		NetworkAPI_CoreUpdateFavorite coreUpdateFavorite = new NetworkAPI_CoreUpdateFavorite();
		// Only a success handler is given, so on failure the flag and sprite stay as they were.
		coreUpdateFavorite.Run(m_coreData.UserCoreId, OnSuccessCallback);
	}
	
	private void OnSuccessCallback(NetworkAPI_Base api)
	{
		// The local flag is toggled rather than read from the reply; m_coreData.Favorite is not
		// updated here.
		m_isFavorite = !m_isFavorite;
		SetFavorite(m_isFavorite);
		m_isFavoConnect = true;
	}
}
