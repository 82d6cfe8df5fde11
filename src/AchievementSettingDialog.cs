/*
 * Fills in and lays out a popup that describes one achievement, driven entirely by the Hashtable
 * passed to Init. Init reads the release state, progress counts and present data, and looks up the
 * achievement master record for the title and description. It then moves the bottom area, entry
 * button and root object and resizes the window in up to three separate passes, calling
 * decorationUI.Rebuilding after each pass. The two click handlers play a sound and close the
 * popup, except that OnClickEntry keeps it open in selection mode.
 */
using UnityEngine;
using System.Collections;

public class AchievementSettingDialog : SubDialog
{
	[SerializeField]
	private UILabel m_lblNo;
	[SerializeField]
	private DecorationUI	m_uiDecoBG;
	[SerializeField]
	private UILabel	m_MissionDesc;
	[SerializeField]
	private UILabel	m_PresentName;
	[SerializeField]
	private UILabel	m_PresentCountName;
	[SerializeField]
	private UILabel	m_GetToProgressValue;
	[SerializeField]
	private LoadIcon m_LoadIcon;

	[SerializeField]
	private Transform m_BottomPos;
	[SerializeField]
	private GameObject m_NotReleaseObj;

	[SerializeField]
	private UISprite		m_SpriteEntryBtn;
	[SerializeField]
	private UIButton		m_EntryBtn;

	[SerializeField]
	private GameObject m_PresentObj;
	[SerializeField]
	private GameObject m_RootObj;

	[SerializeField]
	private UILabel m_lblNoRelease;
	[SerializeField]
	private UILabel m_lblMissionTitle;
	[SerializeField]
	private UILabel m_lblPresentTitle;
	[SerializeField]
	private UILabel m_lblGetToProgressTitle;


	private Vector3 m_BottomSetPos		= new Vector3();
	private Vector3 m_EntryBtnSetPos	= new Vector3();
	private Vector3 m_PresentCountSetPos = new Vector3();
	private Vector3	m_RootObjSetPos = new Vector3();

	[SerializeField]
	private DecorationUI decorationUI;

	private int missionDescBeforeHeight = 0;

	//アチーブメント取得フラグ
	private bool m_releaseFlg = false;

	private int    m_MstAchievementId = 0;	// アチーブのマスターID
	private System.Action		m_Callback = null;

	//プレゼントデータ
	private int m_ConditionCount	= 0;
	private int m_ProgressCount		= 0;
	private int m_PresentId = 0;
	private int m_PresentCd = 0;
	private int m_PresentSlotCd = 0;
	private int m_PresentCount = 0;

	private bool m_isSelectAchieve = false;	// アチーブのセット選択

	public override void Init(BaseDialog.stDialogEntity param)
	{
		m_lblNoRelease.text			= TextGetter.Get("PopupTitle_NoRelease");
		m_lblMissionTitle.text		= TextGetter.Get("PopupTitle_Mission");
		m_lblGetToProgressTitle.text	= TextGetter.Get("PopupTitle_GetToProgress");
		m_lblPresentTitle.text		= TextGetter.Get("PopupTitle_Present");

		// The description label's height, read before its text is assigned, is the reference for
		// the height ratio computed below.
		missionDescBeforeHeight = m_MissionDesc.height;

		// 初期位置
		m_BottomSetPos			= m_BottomPos.localPosition;
		m_EntryBtnSetPos		= m_EntryBtn.gameObject.transform.localPosition;

		// exParam must be a Hashtable that holds every key below with exactly the cast type. A
		// missing key gives null, and unboxing null or a value of another type throws, so Init
		// stops partway through.
		System.Collections.Hashtable param_get = param.exParam as System.Collections.Hashtable;

		m_releaseFlg			= (bool)param_get["releaseFlg"];
		m_ConditionCount		= (int)param_get["conditionCount"];
		m_ProgressCount			= (int)param_get["progressCount"];
		m_PresentId				= (int)param_get["present_id"];
		m_PresentCd				= (int)param_get["present_cd"];
		m_PresentSlotCd			= (int)param_get["present_slot_cd"];
		m_PresentCount			= (int)param_get["present_count"];

		m_MstAchievementId		= (int)param_get["mst_achievement_id"];
		m_isSelectAchieve		= (bool)param_get["isSelectAchieve"];

		m_Callback				= (System.Action)param_get["callback"];

		MasterAchievement.AchievementData	data		= MasterAchievement.Get(m_MstAchievementId.ToString());

		this.lbTitle.text									= (m_releaseFlg) ? data.name	: TextGetter.Get("ProfileMenu_NotReleaseAchievementDialogTitle");

		m_lblNo.text = "称号";

		//取得済み
		if( m_releaseFlg == true)
		{
			m_NotReleaseObj.SetActive( false);
		}

		m_MissionDesc.text		= data.description;

		// 説明文の高さによって表示位置を調整
		int fixedNum = m_MissionDesc.height / missionDescBeforeHeight;
		if (fixedNum != 1)
		{
			m_BottomSetPos.y		+= -15 * fixedNum ;
			m_BottomPos.localPosition = m_BottomSetPos;
			m_EntryBtnSetPos.y		+= -15 * fixedNum;
			m_EntryBtn.gameObject.transform.localPosition = m_EntryBtnSetPos;
			window.height += 10 * fixedNum;

			float	setTypePosY	= m_RootObj.transform.localPosition.y;
			m_RootObjSetPos.y	+=(setTypePosY + 5 * fixedNum);
			m_RootObj.transform.localPosition = m_RootObjSetPos;

			decorationUI.Rebuilding();
		}

		//プレゼントがない場合はない
		if (m_releaseFlg || m_isSelectAchieve)
		{
			m_BottomPos.gameObject.SetActive( false);
			window.height += -90;
			m_EntryBtnSetPos.y	+= 105.0f;

			float	setTypePosY	= m_RootObj.transform.localPosition.y;
			m_RootObjSetPos.y	=(setTypePosY - 50.0f);
			m_RootObj.transform.localPosition = m_RootObjSetPos;

			m_EntryBtn.gameObject.transform.localPosition = m_EntryBtnSetPos;

			decorationUI.Rebuilding();
		}
		else
		{
			window.height += 15;
			decorationUI.Rebuilding();

			// 獲得状況
			m_GetToProgressValue.text = ( "" + m_ProgressCount + "/" + m_ConditionCount).ToString();

			// プレゼント名
			var item = PlayerManager.Instance.GetItemToPresent(m_PresentCd, m_PresentId);
			// When no item matches the present code and id, the name label keeps whatever text it
			// had before.
			if (item != null)
			{
				m_PresentName.text = item.name;
			}

			// プレゼント数
			m_PresentCountName.text = "×" + m_PresentCount.ToString();
			
			// プレゼント名の横幅を加味して数量ラベルの位置を調整する
			{
				// Places the count label 10 units past the name label's width, on the name's y.
				// For example, a name at x 20 with width 120 puts the count at x 150.
				float pos = 0;
				pos = m_PresentName.gameObject.transform.localPosition.x;
				pos = pos + m_PresentName.width + 10.0f;	// 10.0fはアイテム名と数量ラベルとの空き分
				m_PresentCountSetPos.x = pos;
				m_PresentCountSetPos.y = m_PresentName.gameObject.transform.localPosition.y;
				m_PresentCountName.gameObject.transform.localPosition = m_PresentCountSetPos;
			}

			m_LoadIcon.SetIconSprite(m_PresentCd, m_PresentId,m_PresentSlotCd);
		}

		//プレゼントがない場合はない
		if (m_releaseFlg == false && m_PresentCd == 0)
		{
			m_PresentObj.SetActive( false);
			window.height += -50;
			m_EntryBtnSetPos.y += 55.0f;
			m_EntryBtn.gameObject.transform.localPosition = m_EntryBtnSetPos;

			float	setTypePosY	= m_RootObj.transform.localPosition.y;
			m_RootObjSetPos.y	=(setTypePosY - 30.0f);
			m_RootObj.transform.localPosition = m_RootObjSetPos;

			decorationUI.Rebuilding();
		}

		// In selection mode the button is disabled and shows the equip label with an outline.
		// Otherwise it is enabled and reads the setting text when released, or OK when not.
		if (m_isSelectAchieve)
		{
			m_EntryBtn.enabled = false;
			m_SpriteEntryBtn.spriteName = "common_btn_ssizeon03";
			m_EntryBtn.normalSprite = "common_btn_ssizeon03";
			OokamiUtil.SetLabelOutlineM(lbCenter, TextGetter.Get("ProfileMenu_EquipAchievementSetting"), UtilColor.White, new Color32(218, 180, 112, 255));
		}
		else
		{
			m_EntryBtn.enabled = true;
			m_SpriteEntryBtn.spriteName = "common_btn_ssizeon01";
			m_EntryBtn.normalSprite = "common_btn_ssizeon01";
			this.lbCenter.text = (m_releaseFlg == true) ? TextGetter.Get("ProfileMenu_AchievementSetting")	: TextGetter.Get("OK");
		}
	}

	public void OnClickClose()
	{
		OokamiSoundManager.PlaySeCancel();
		MenuManager.Instance.ClosePopup(this.code);
	}

	public void OnClickEntry()
	{
		OokamiSoundManager.PlaySeOk();
		// The callback fires only for a released achievement outside selection mode. An unreleased
		// achievement just closes the popup, and in selection mode the popup stays open.
		if (m_releaseFlg && !m_isSelectAchieve)
		{
			this.m_Callback();
		}
		if(!m_isSelectAchieve)
		{
			MenuManager.Instance.ClosePopup(this.code);
		}
	}

}
