/*
 * Grid entry in the preset list dialog that shows one corps preset: title, cost, unit slots
 * through an embedded center item, and arcana and arce icons. Init then resizes the bar, box
 * collider and widget to end below the last visible unit row. Init's param must be an InitData, or
 * the unboxing cast throws. Taps and long taps on slots both lead to OnTapGoToDetail, which hands
 * the slot's unit data to longTapFunc.
 */
using UnityEngine;

public class GuildMenuCorpsPresetCorpGridItem : GuildMenuCorpsPresetListDialogGridItem
{

	[SerializeField]
	private UILabel m_lblTitle = null;
	[SerializeField]
	private UILabel m_lblCost = null;
	[SerializeField]
	private UISprite m_sprBar = null;

	[SerializeField]
	private ArcanaIcon m_prefabArcanaIcon = null;

	[SerializeField]
	private GuildMenuCorpsOrganizationCenterItem m_UnitPlacement = null;

	[SerializeField]
	private GameObject[] m_objUnits = null;

	[SerializeField]
	private GameObject m_prefabArceIcon = null;

	/// <summary>
	/// Arguments for Init; a cost of -1 means no override was supplied, and UpdateLabel then uses
	/// GuildDataManager's text.
	/// </summary>
	public struct InitData
	{
		public InitData(UserUnitListData[] user_unit_list, GuildDataManager.eCorpsType corps_type, int preset_no, int cost_hp = -1, int cost_atk = -1, int cost_def = -1)
		{
			userUnitList = user_unit_list;
			this.eCorpsType = corps_type;
            this.presetNo = preset_no;
            this.tmpCostHp = cost_hp;
            this.tmpCostAtk = cost_atk;
            this.tmpCostDef = cost_def;
		}

		public UserUnitListData[] userUnitList
		{
			get;
			private set;
		}

		public GuildDataManager.eCorpsType eCorpsType
		{
			get;
			private set;
		}

        public int presetNo
        {
            get;
            private set;
        }

        // 全くあてにならないDBからの仮対応用
        public int tmpCostHp
        {
            get;
            private set;
        }

        public int tmpCostAtk
        {
            get;
            private set;
        }

        public int tmpCostDef
        {
            get;
            private set;
        }
	}


	public override void Init(int index, object param, bool reinit = false)
	{
		InitData data = (InitData)param;

		// 表示更新
		UpdateLabel(data);

		int unlock_rank = GuildDataManager.GetCorpsUnlockRank();
		int placementMax = GuildDataManager.GetCorpsMax();
		// No drag or drop callbacks are given, so the slots only react to taps here.
		m_UnitPlacement.Init(0, unlock_rank, placementMax, data.userUnitList, null, null, null, OnTapGoToDetail, OnTapGoToDetail);

		// ユニットセット
		SetUnit(data);

		// アルカナアイコンをセットする
		m_UnitPlacement.AttachArcanaIcon(m_prefabArcanaIcon);
        m_UnitPlacement.ArcanaSettingActive(data.presetNo);

        // 戦場獣アイコンをセットする
        m_UnitPlacement.ArceSettingActive(m_prefabArceIcon, LayerMask.LayerToName(gameObject.layer), data.presetNo);

		// プリセット毎の高さ調整
		float tmp_height = m_lblTitle.transform.GetWorldPosY();
		// Finds the Y of the last active row: if row 2 is the first inactive one, row 1's Y is
		// used. If row 0 is inactive, the title's Y stays. If all rows are active, the last row's
		// Y is used.
		for (int i = 0; i < m_objUnits.Length; ++i)
		{
			if (!m_objUnits[i].activeSelf)
			{
				if (i != 0)
				{
					tmp_height = m_objUnits[i - 1].transform.GetWorldPosY();
				}
				break;
			}
			else if (i == m_objUnits.Length - 1)
			{
				tmp_height = m_objUnits[i].transform.GetWorldPosY();
			}
		}

		// Example: bar local Y −150 becomes −194 after the 44 shift, then −214 after subtracting a
		// bar height of 20. The absolute value minus 10 gives a height of 204.
		int cell_height = m_sprBar.height;
		m_sprBar.transform.SetWorldPosY(tmp_height);
		float ajustPos = m_sprBar.transform.GetPosY() - 44.0f;
		m_sprBar.transform.SetPosY(ajustPos);
		ajustPos -= cell_height;
		ajustPos = Mathf.Abs(ajustPos) - 10.0f;

		Vector2 box_collider_size = m_boxCollider.size;
		box_collider_size.y = (int)ajustPos;
		m_boxCollider.size = box_collider_size;
		m_uiWidget.height = (int)ajustPos;
		Vector3 box_collider_center = m_boxCollider.center;
		// Centered at minus half the height so the collider hangs down from the item's origin.
		box_collider_center.y = - (box_collider_size.y / 2.0f);
		m_boxCollider.center = box_collider_center;
	}


	public void OnTapGoToDetail(System.Object param)
	{
		OokamiSoundManager.PlaySeTap();
		OnTransitionProc((bool result) =>
			{
				// param is cast to UnitListGridItem, and a slot with no unit data stops here.
				UserUnitListData data = ((UnitListGridItem)param).m_param;
				if (data == null)
				{
					return;
				}

				if (longTapFunc != null)
				{
					longTapFunc(data);
				}
			});
	}


	private void UpdateLabel(InitData data)
	{
		// 戦闘力更新
		int point = GuildDataManager.GetCorpsCost(data.userUnitList);

		m_lblTitle.text = GuildDataManager.GetCorpNameText(data.eCorpsType);

        // Only tmpCostHp decides the branch; when set, the label reads current cost over the cap
        // for the corps type, e.g. "120/300".
        if (data.tmpCostHp != -1)
        {
            switch(data.eCorpsType)
            {
                case GuildDataManager.eCorpsType.Hp:
                    m_lblCost.text = point.ToString() + "/" + data.tmpCostHp.ToString();
                    break;
                case GuildDataManager.eCorpsType.Atk:
                    m_lblCost.text = point.ToString() + "/" + data.tmpCostAtk.ToString();
                    break;
                case GuildDataManager.eCorpsType.Def:
                    m_lblCost.text = point.ToString() + "/" + data.tmpCostDef.ToString();
                    break;
            }
        }
        else
        {
            m_lblCost.text = GuildDataManager.GetCorpsCostText(point, data.eCorpsType);
        }
	}


	private void OnTransitionProc(System.Action<bool> callback)
	{
		// Runs the callback at once with true, so the tap handling is synchronous.
		callback(true);
	}

	private void SetUnit(InitData data)
	{
		// userUnitList must have at least GetCorpsReleaseMax entries; indices past the slot count
		// are ignored by OnSetup.
		for (int i = 0; i < GuildDataManager.GetCorpsReleaseMax(); ++i)
		{
			m_UnitPlacement.OnSetup(i, data.userUnitList[i]);
		}
		// Rows are shown for GetCorpsMax with nextSet false.
		m_UnitPlacement.OnSetObjUnits(GuildDataManager.GetCorpsMax(), false);
	}
}
