/*
 * Drives one arcana button in the guild battle panel. Each frame it refreshes the use count,
 * background sprite and seal effect from the bound arcana list, and it turns NGUI press, click and
 * drag events into Tap or LongTap callbacks. Setup must run first to bind the list and callback,
 * and until then the refresh does nothing. A long tap fires from Update once a press has been held
 * without dragging for OokamiConst.SEC_LONGTAP seconds, and a flag then suppresses the Tap that
 * the release would otherwise report.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class GuildBattleArcanaPanelButton : MonoBehaviour
{
	public enum eAbnormalBtnEffect
	{
		None,
		seal,
		Num
	}
	
	[SerializeField] private UILabel   m_lblArcanaName;

	[SerializeField] private UILabel   m_lblGp;
	
	[SerializeField] private UILabel   m_lblCount;
	
	[SerializeField] private UISprite  m_sprBg;
	
	[SerializeField] private UISprite  m_sprCorpsTarget;
	
	[SerializeField] private UISprite  m_sprFootholdTarget;
	
	[SerializeField] private ArcanaIcon	m_iconArcana;
	
	[SerializeField] private GameObject m_objBtnEffect;
	
	/// <summary>
	/// Whether the manager currently allows this arcana list to be used; UpdateInfo refreshes it
	/// and every callback passes it along.
	/// </summary>
	private		bool							m_isUse = false;
	
	private		bool							m_isDown = false;
	
	/// <summary>
	/// Set after a long tap fires so the following OnClick skips the Tap; CheckBtnAction clears it
	/// one frame after release.
	/// </summary>
	private		bool							m_isLongClick = false;
	
	private		bool							m_isDrag = false;
	
	private		int								m_nUseMaxCount = 0;
	
	private		float							m_presstTime = 0.0f;
	
	private		GuildBattleArcanaList			m_ArcanaList = null;
	
	private		Action<CallbackInfo>			m_Callback = null;
	
	private		GameObject						m_btnEffectPrefab;
	
	private		bool							m_isBtnEffectCreated = false;
	
	/// <summary>
	/// When false, UpdateInfo keeps the effect object hidden whatever the seal state.
	/// </summary>
	private		bool							m_isBtnEffectEnabledForce = true;
	
	public	 enum eCallbackKind
	{
		None,
		Tap,
		LongTap,
		Num
	}
	
	public struct CallbackInfo
	{
		public CallbackInfo(eCallbackKind kind, bool isUse, GuildBattleArcanaList arcana_list)
		{
			this.kind			= kind;
			this.isUse			= isUse;
			this.arcana_list	= arcana_list;
		}
		
		public	 eCallbackKind				kind {get; private set;}
		
		public	 bool						isUse {get; private set;}
		
		public	 GuildBattleArcanaList		arcana_list {get; private set;}
	}
	
	
	private	 void Start()
	{
	}
	
	private	 void Update()
	{
		UpdateInfo();
		
		if(this.m_isDown == false || this.m_isDrag != false)
		{
			return;
		}
		
		this.m_presstTime += Time.deltaTime;
		if(OokamiConst.SEC_LONGTAP > this.m_presstTime)
		{
			return;
		}
		
		// Halt clears m_isDown, so a long tap fires only once per press; the flag is set
		// afterwards because Halt also clears it.
		this.OnCallback(eCallbackKind.LongTap);
		this.Halt();
		
		this.m_isLongClick = true;
	}
	
	public void OnPress(bool enable)
	{
		if(enable == false)
		{
			// Clearing the long-click flag waits a frame so that a click reported for this release
			// still sees it.
			this.StartCoroutine( this.CheckBtnAction() );
			this.m_isDrag = false;
		}
		else
		{
			// A new press starts with a zero timer and no leftover drag or long-click state.
			this.Halt();
		}
		
		this.m_isDown = enable;
	}
	
	public void OnClick()
	{
		if(this.m_isLongClick == false)
		{
			this.OnCallback(eCallbackKind.Tap);
		}
	}
	
	private void OnDrag(Vector2 delta)
	{
		this.m_isDrag = true;
	}
	
	private void OnCallback(eCallbackKind kind)
	{
		if(this.m_Callback != null)
		{
			this.m_Callback( new CallbackInfo(kind, this.m_isUse, this.m_ArcanaList) );
		}
	}
	
	public void Halt()
	{
		this.m_isDown 		= false;
		this.m_presstTime 	= 0.0f;
		this.m_isLongClick 	= false;
		this.m_isDrag 		= false;
	}
	
	private IEnumerator CheckBtnAction()
	{
		yield return null;
		this.m_isLongClick = false;
	}
	
	public void Setup(GuildBattleArcanaList arcana_list, Action<CallbackInfo> callback, GuildBattleUnitInfo info = null)
	{
		this.m_Callback		= callback;
		this.m_ArcanaList	= arcana_list;
		
		// arcana_list must be non-null here; its master entry supplies the icon, name, cost text
		// and maximum use count.
		var masterArcana = MasterArcana.Get( this.m_ArcanaList.mst_arcana_id.ToString() );
		this.m_iconArcana.OnSetup( masterArcana, ArcanaIcon.eLayout.Bit_UseManaCostSprite );
		this.m_lblArcanaName.text = masterArcana.arcana_name;
		// Without unit info, the cost text is built for the player's own unit type taken from the
		// manager.
		if(info == null)this.m_lblGp.text  = masterArcana.GetUseGpCostText( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyUnitData().m_eUnitType );
		else this.m_lblGp.text  = masterArcana.GetUseGpCostText( info.m_eUnitType );
		this.m_nUseMaxCount = masterArcana.use_count;
		this.m_sprCorpsTarget.color = MasterArcana.GetTargetIconColor(masterArcana, GuildBattleConst.eBitStatus.Regular);
		this.m_sprFootholdTarget.color = MasterArcana.GetTargetIconColor(masterArcana, GuildBattleConst.eBitStatus.Foothold);
		
		this.UpdateInfo();
	}
	
	private void UpdateInfo()
	{
		if(this.m_ArcanaList == null)
		{
			return;
		}
		
		// For example, a limit_use_count of 2 and a maximum of 3 show as "2/3".
		this.m_lblCount.text = this.m_ArcanaList.limit_use_count + "/" + this.m_nUseMaxCount;
		if( SingletonMonoBehaviour<GuildBattleManager>.Instance.IsUseArcanaList(this.m_ArcanaList) != false )
		{
			// A random_flag other than 0, 1 or 2 leaves the previous sprite in place, though the
			// button still counts as usable.
			switch(this.m_ArcanaList.random_flag)
			{
			case 0: this.m_sprBg.spriteName = "guildbattle_btn_data01";   break;
			case 1: this.m_sprBg.spriteName = "guildbattle_btn_data04"; break;
			case 2: this.m_sprBg.spriteName = "guildbattle_btn_data05";   break;
			}
			this.m_isUse = true;
		}
		else
		{
			this.m_sprBg.spriteName = "guildbattle_btn_dataoff01";
			this.m_isUse = false;
		}
		
		if(this.m_isBtnEffectEnabledForce)
		{
			// Codes other than None and seal leave the effect object as it was.
			switch((eAbnormalBtnEffect)this.m_ArcanaList.abnormal_btn_cd)
			{
				case eAbnormalBtnEffect.None:
							if(this.m_objBtnEffect.activeSelf) this.m_objBtnEffect.SetActive(false);
							break;
				
				case eAbnormalBtnEffect.seal:
							if(this.m_objBtnEffect.activeSelf == false) this.m_objBtnEffect.SetActive(true);
							break;
			}
		}
		else
		{
			if(this.m_objBtnEffect.activeSelf) this.m_objBtnEffect.SetActive(false);
		}
	}
	
	public void SetBtnEffectPrefab(GameObject prefab)
	{
		GameObject obj = GameObject.Instantiate(prefab) as GameObject;
		// Passing false keeps the prefab's local position, rotation and scale under the effect
		// object.
		obj.transform.SetParent(this.m_objBtnEffect.transform, false);
		this.m_isBtnEffectCreated = true;
	}
	
	public void BtnEffectOff()
	{
		// UpdateInfo runs every frame, so with the force flag on and a seal code the effect is
		// shown again on the next Update.
		this.m_objBtnEffect.SetActive(false);
	}
	
	public void SetBtnEffectEnabledForce(bool isEnable)
	{
		this.m_isBtnEffectEnabledForce = isEnable;
	}
}
