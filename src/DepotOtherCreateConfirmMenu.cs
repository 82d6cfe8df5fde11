/*
 * Confirmation screen for crafting a non-accessory plan. OnEnable reads the plan, works out which
 * required materials are short, and fills the icon, labels and material slots. The create button
 * sends the craft request at once, or, when materials are short, first goes through a substitute
 * dialog that sums the BP and princess coin needed. A successful request leaves its result message
 * for the craft list screen and returns there, as the return button also does.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// その他の製作確認 (2914)：アクセサリー以外の製作図 (アイテム・素材) の出来る物と必要な素材・コインを見せ、製作を頼む。
/// 製作図は "EquipCreateConfirm" で受け取る (GardenAccessoryCreateMenu.GoToConfirm)。製作は garden/createAccessory、
/// 結果のメッセージは "CreateItem" で製作画面へ渡す (GardenAccessoryCreateConfirmMenu と同じ)。
/// </summary>
public class DepotOtherCreateConfirmMenu : OokamiBaseMenu
{
	[SerializeField]
	private LoadIcon m_SpriteIcon = null;

	[SerializeField]
	private UILabel m_LblName = null;

	[SerializeField]
	private UILabel m_LblDesc = null;

	[SerializeField]
	private UILabel m_LblHaveCount = null;

	[SerializeField]
	private GameObject[] m_Materials = null;

	[SerializeField]
	private LoadIcon[] m_MaterialsIcons = null;

	[SerializeField]
	private UILabel[] m_HaveMaterialCounts = null;

	[SerializeField]
	private UILabel[] m_NeedMaterialCounts = null;

	[SerializeField]
	private TapController[] m_NeedMaterialTapsCtl = null;

	[SerializeField]
	private UILabel m_LblNeedCoin = null;

	private UserCreatePlanData m_UserCreatePlanData;

	private List<MasterMaterial.MasterMaterialData> m_ShortageMaterialList;
	private List<int> m_ShortageMaterialCount;

	void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.DepotOtherCreateConfirmMenu);
		// Preloads this screen and the accessory create menu it returns to.
		m_PreLoadList.Add(m_ScreenNo);
		m_PreLoadList.Add((int)SceneManager.eScreenState.DepotAccessoryCreateMenu);
	}

	void Start()
	{
		BaseMenuStart();
	}

	void Update()
	{
		CheckSelfDelete();
	}

	void OnEnable()
	{
		base.OnEnable();
		SetupTitleBar(OnClickReturn);

		// 素材詳細から戻った時は前の製作図のまま
		UserCreatePlanData data = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("EquipCreateConfirm") as UserCreatePlanData;
		// Only a newly transferred plan replaces the stored one; otherwise m_UserCreatePlanData
		// must already hold a plan from an earlier visit.
		if (data != null)
		{
			m_UserCreatePlanData = data;
		}
		MasterCreatePlan.MasterCreatePlanData plan = m_UserCreatePlanData.m_Mastar;
		// Item plans show the item master and any other create type shows the material master;
		// both are read as BaseItem for icon and text.
		BaseItem made = plan.create_type == (int)OokamiConst.ePresentCd.Item ? (BaseItem)plan.mst_item_data : plan.mst_material_data;
		MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();

		m_ShortageMaterialList = new List<MasterMaterial.MasterMaterialData>();
		m_ShortageMaterialCount = new List<int>();
		// Fills the two lists in parallel: entry i of the count list belongs to material i of the
		// shortage list, which OnClickCreate relies on.
		myData.GetShortageMaterialList(plan, ref m_ShortageMaterialList, ref m_ShortageMaterialCount);

		m_SpriteIcon.SetIconSprite(plan.create_type, (uint)made.resource_id, made.atlas_name, made.sprite_name);
		OokamiUtil.SetLabelM(m_LblName, made.name, UtilColor.CoconutsBrown);
		OokamiUtil.SetLabelS(m_LblDesc, made.description, UtilColor.White);
		OokamiUtil.SetLabelS(m_LblHaveCount, m_UserCreatePlanData.m_HaveCount.ToString(), UtilColor.White);

		// 必要な素材 (足りない物は赤)。使わない枠は隠す
		for (int i = 0; i < m_Materials.Length; ++i)
		{
			// Example: two needed materials with four slots leave slots 2 and 3 hidden and
			// skipped.
			m_Materials[i].SetActive(i < plan.needMaterial.Count);
			if (i >= plan.needMaterial.Count)
			{
				continue;
			}
			MasterMaterial.MasterMaterialData md = plan.needMaterial[i];
			// Shortage is matched by master id, so only materials in the shortage list get a gray
			// icon and a red have-count.
			bool isShortage = m_ShortageMaterialList.Exists(m => m.mst_id == md.mst_id);
			m_MaterialsIcons[i].SetIconSprite((int)OokamiConst.ePresentCd.Material, (uint)md.resource_id, md.atlas_name, md.sprite_name);
			m_MaterialsIcons[i].SetColor(isShortage ? UtilColor.Gray : UtilColor.White);
			OokamiUtil.SetLabelS(m_NeedMaterialCounts[i], string.Format(TextGetter.Get("Format_NeedCount"), plan.needMaterialCount[i]), UtilColor.White);
			OokamiUtil.SetLabelSS(m_HaveMaterialCounts[i], string.Format(TextGetter.Get("Format_HaveCount"), myData.GetMaterialHaveCount(md.mst_id)), isShortage ? UtilColor.Red : UtilColor.White);
			// The slot index stored on the tap controller is how OnClickMaterialLongTap finds the
			// material; the same handler is given for both callbacks.
			m_NeedMaterialTapsCtl[i].m_Index = i;
			m_NeedMaterialTapsCtl[i].SetCallback(OnClickMaterialLongTap, OnClickMaterialLongTap);
		}
		OokamiUtil.SetLabelM(m_LblNeedCoin, plan.need_coin.ToString(), UtilColor.White);
	}

	public override string GetTitleBarText()
	{
		return TextGetter.Get("GardenAccessoryCreateConfirmMenu_Title");
	}

	public void OnClickReturn()
	{
		OokamiSoundManager.PlaySeCancel();
		ScreenTransitions(SceneManager.eScreenState.DepotAccessoryCreateMenu);
	}

	/// <summary>製作する (素材が足りなければ代用の確認から)</summary>
	public void OnClickCreate()
	{
		OokamiSoundManager.PlaySeOk();
		// With nothing short, the request goes out without a dialog.
		if (m_ShortageMaterialList.Count == 0)
		{
			SendCreate();
			return;
		}
		MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		int needBp = 0;
		int needPrincessCoin = 0;
		for (int i = 0; i < m_ShortageMaterialList.Count; ++i)
		{
			// A single shortage without a substitute stops the whole request with a one-button
			// notice.
			if (!myData.CheckSubstitute(m_ShortageMaterialList[i]))
			{
				SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("SubstituteDialog_Title"), TextGetter.Get("None_SubstituteDialog_Message"));
				return;
			}
			// Adds this shortage's cost to the running totals, so after the loop needBp and
			// needPrincessCoin cover all shortages.
			myData.GetSubstituteBuildItems(m_ShortageMaterialList[i], m_ShortageMaterialCount[i], ref needBp, ref needPrincessCoin);
		}
		// If either total is more than the player holds, the dialog shows the not-enough message
		// instead of the cost text. The totals are passed to the dialog in both cases.
		string message = (myData.GetBp() < needBp || myData.GetPrincessCoin() < needPrincessCoin)
			? TextGetter.Get("SubstituteDialog_Message_Not_Substitute")
			: string.Format(TextGetter.Get("SubstituteDialog_Message"), TextGetter.Get("SubstituteDialog_Build") + TextGetter.Get("SubstituteDialog_Point") + TextGetter.Get("SubstituteDialog_PrincessCoin"));
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupSubstituteDialog(TextGetter.Get("SubstituteDialog_Title"), message,
			TextGetter.Get("SubstituteDialog_AccessoryItem_Caution"), needBp, needPrincessCoin, () =>
			{
				// Confirming in the dialog sends the request, and the lambda returns true.
				SendCreate();
				return true;
			});
	}

	/// <summary>必要な素材の詳細へ</summary>
	public void OnClickMaterialLongTap(object controller)
	{
		MasterMaterial.MasterMaterialData md = m_UserCreatePlanData.m_Mastar.needMaterial[((TapController)controller).m_Index];
		// An owned material uses the player's data; an unowned one is wrapped in a new
		// UserMaterialData built from its master, so the detail screen still opens.
		OnTransitionsMaterialDetail(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetMaterial(md.mst_id) ?? new UserMaterialData(md));
	}

	private void SendCreate()
	{
		// Sends the plan's master id. On completion the result message is stored under
		// "CreateItem" before moving back to the accessory create menu.
		new NetworkAPI_GardenCreateAccessory().Run(m_UserCreatePlanData.m_Mastar.mst_id, (NetworkAPI_Base api) =>
		{
			SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("CreateItem", ((NetworkAPI_GardenCreateAccessory)api).m_ResultMessage);
			ScreenTransitions(SceneManager.eScreenState.DepotAccessoryCreateMenu);
		}, null);
	}
}
