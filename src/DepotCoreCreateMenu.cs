/*
 * Shows the core-creation screen for one base unit, which arrives through scene transfer data
 * under the key CoreBaseUnit. OnEnable reads that unit. Init then looks up the matching core
 * master, fills the unit, material, status-arrow and skill panels, and records whether coins and
 * materials suffice. OnClickCreateStart runs a chain of checks and ends in a blocking popup, the
 * substitute-material dialog, or a yes/no confirmation. Both confirmation paths start
 * StartCreateCoutine, which waits until the popup in m_popupIndex is gone and then opens the
 * result screen with the base unit and the material types gathered by InitMaterials.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class DepotCoreCreateMenu : OokamiBaseMenu
{
    /// <summary>
    /// Serialized widget group for one of the two core skill slots. Init fills it from the core
    /// master and keeps the skill code and id for OnClick.
    /// </summary>
    [System.Serializable]
    public class SkillParam
    {
        [SerializeField]
        private UILabel m_lblSkillName;
        [SerializeField]
        private UILabel m_lblSkillRate;
        [SerializeField]
        private UISprite m_sprTypeIcon;
        [SerializeField]
        private UISprite m_sprBg;
        [SerializeField]
        private UISprite m_sprBgTab;
		[SerializeField]
		private GameObject m_objRoot = null;
        private int m_skillCd = 0;
        private int m_skillId = 0;

		/// <summary>
		/// Reads and writes the world position of the slot root. InitCoreParam uses it to swap
		/// slots with their placeholder objects.
		/// </summary>
		public Vector3 GetObjRootPosition { get { return m_objRoot.transform.position; } set { m_objRoot.transform.position = value; } }

        /// <summary>
        /// Fetches the skill for the given side and ability level from the core master. A skill
        /// code of 0 means no skill: the slot is hidden and false is returned, so InitCoreParam
        /// shows a placeholder instead.
        /// </summary>
        public bool Init(bool isLeft, MasterCore.Data core, int abilityLv)
		{
            int skillId;
            int skillCd;
            int skillValue;

            var master = MasterBase<MasterCore, MasterCore.Data>.Get(core.mst_id.ToString());
            master.GetSkillParam(abilityLv, isLeft, out skillId, out skillCd, out skillValue);
			if (skillCd == 0)
			{
				m_objRoot.SetActive(false);
                return false;
			}
			m_objRoot.SetActive(true);
            OokamiUtil.SetLabelS(m_lblSkillName, MasterCore.GetSkillName(skillCd, skillId));
            // skillValue is divided by 100 and floored to one decimal. For example, 1257 becomes
            // 12.57, then 125.7, floored to 125, then 12.5.
            OokamiUtil.SetLabelS(m_lblSkillRate, string.Format(TextGetter.Get("Format_Percent"), (Mathf.Floor(skillValue / 100f * 10f) / 10f)));
            MasterCore.ChangeSkillIcon(m_sprTypeIcon, skillCd);
            Color skillBgColor = MasterCore.GetSkillTypeBgColor(skillCd);
            m_sprBg.color = skillBgColor;
            // The tab frame sprite depends on the skill code: codes 1 and 2 each get their own
            // frame, and every other code shares the third.
            switch (skillCd)
            {
                case 1: m_sprBgTab.spriteName = "depot_frame_tab02"; break;
                case 2: m_sprBgTab.spriteName = "depot_frame_tab01"; break;
                default: m_sprBgTab.spriteName = "depot_frame_tab03"; break;
            }
            m_skillId = skillId;
            m_skillCd = skillCd;
            return true;
        }

        public void OnClick()
        {
            OokamiSoundManager.PlaySeOk();
            // Uses the code and id stored by the last Init that found a skill; before any such
            // Init both are 0.
            SingletonMonoBehaviour<MenuManager>.Instance.ShowMultiSkillDialog(m_skillCd, m_skillId, 1);
        }

    }
    /// <summary>
    /// Row of arrow sprites showing a rank: the first arrows entries are lit white and the rest are
    /// greyed and semi-transparent.
    /// </summary>
    [System.Serializable]
    public class StatusParam
    {
        [SerializeField]
        private UISprite[] m_sprArraws;
        
        public void Init(int arrows)
        {
            // For example, arrows = 2 with four sprites lights indices 0 and 1 and greys 2 and 3.
            // A value of 0 or less greys them all.
            for (int i = 0; i < m_sprArraws.Length; i++)
                m_sprArraws[i].color = arrows > i ? UtilColor.White : new Color32(100, 100, 100, 140);
        }
    }

    /// <summary>
    /// Index into the base class's m_Labels array, read by PreActions.
    /// </summary>
    private enum eLabelKind
    {
        CoreCreateStart = 0
    };


    /// <summary>
    /// Number of material slots. InitMaterials indexes m_matItems and m_lblMatCnts from 0 to 3, so
    /// each needs at least this many entries.
    /// </summary>
    private const int MATERIAL_LENGTH_MAX = 4;
    [SerializeField]
    private UIButton m_btnCreateStart;
    [SerializeField]
    private UISprite m_sprCreateStart;
    [SerializeField]
    private UILabel m_lblUnitName;
    [SerializeField]
    private UILabel m_lblUnitLevel;
    [SerializeField]
    private UnitListGridItem m_unitItem;
    [SerializeField]
    private TapController m_unitTap;
    [SerializeField]
    private MaterialListGridItem[] m_matItems;
    [SerializeField]
    private TapController[] m_matTap;
	[SerializeField]
	private UILabel[] m_lblMatCnts;
    [SerializeField]
    private UILabel m_lblCoinValue;
    [SerializeField]
    private UILabel m_lblCoreName;
    [SerializeField]
    private LoadIcon m_liCoreIcon;
    [SerializeField]
    private IconBadge m_ibText1;
    [SerializeField]
    private IconBadge m_ibText2;
    [SerializeField]
    private SkillParam m_leftSkillObjects;
    [SerializeField]
    private SkillParam m_rightSkillObjects;
	[SerializeField]
	private GameObject m_leftSkillNoneObject = null;
	[SerializeField]
	private GameObject m_rightSkillNoneObject = null;
    [SerializeField]
    private StatusParam m_hpArrow;
    [SerializeField]
    private StatusParam m_atkArrow;
    [SerializeField]
    private StatusParam m_defArrow;
    [SerializeField]
    private StatusParam m_cureArrow;
    [SerializeField]
    private TutorialObj m_TutorialObj;
    
    private UserUnitListData            m_baseUnit;
    /// <summary>
    /// Material type ids added by SetMaterialParam for each slot whose master resolves. The list is
    /// passed to DepotCoreResultMenu.Prepare when creation starts.
    /// </summary>
    private List<int>                   m_materialList = new List<int>();

    // 作成可能フラグ（コストがたらない）
    private bool m_IsCoin = true;

    // 作成可能フラグ（マテリアルが足りてない）
    private bool m_IsMaterial = true;

    //不足しているマテリアルのリスト
    private List<MasterMaterial.MasterMaterialData> m_ShortageMaterialList;

    //不足しているマテリアルのリストのカウント
    private List<int> m_ShortageMaterialCount;

    /// <summary>
    /// Handle of the open confirmation or substitute popup. StartCreateCoutine polls it to learn
    /// when the popup has closed.
    /// </summary>
    private int         m_popupIndex;

    /// <summary>
    /// Assigning any value first resets the create button to white. It then dims the button to half
    /// grey when the base unit is in a party or marked favorite; the assigned value plays no part.
    /// Needs m_baseUnit to be set.
    /// </summary>
    private bool isCreate
    {
        set
        {
            m_btnCreateStart.defaultColor = new Color(1f, 1f, 1f);
            m_btnCreateStart.hover = new Color(1f, 1f, 1f);
            if (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().IsParty(m_baseUnit.UserUnitId, true, true) || m_baseUnit.Favorite == 1)
            {
                m_btnCreateStart.defaultColor = new Color(0.5f, 0.5f, 0.5f);
                m_btnCreateStart.hover = new Color(0.5f, 0.5f, 0.5f);
            }
        }
    }

    /// <summary>
    /// Registers this screen and its neighbouring screens in the preload list once, before the
    /// first OnEnable.
    /// </summary>
    void Awake()
    {
        SetInfoMySelf();
        SetPreLoad();
        m_ibText1.SetText(TextGetter.Get("Depot_CoreCreate_Text1"));
        m_ibText2.SetText(TextGetter.Get("Depot_CoreCreate_Text2"));
    }
	void Start () {
	}
    void OnDisable(){
    }
    /// <summary>
    /// Runs on every show and rereads the base unit from transfer data, so returning from a detail
    /// screen that stored CoreBaseUnit restores it. Both flags are reset to true before Init,
    /// because SetMaterialParam only ever clears m_IsMaterial.
    /// </summary>
    void OnEnable()
    {
        base.OnEnable();
        SetupTitleBar(OnClickReturn);
        
        m_baseUnit = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("CoreBaseUnit") as UserUnitListData;
        if (m_baseUnit == null)
        {
            Debug.Log("CoreBaseUserUnitIdが入っていない");
        }
        isCreate = true;
        m_IsCoin = true;
        m_IsMaterial = true;
        Init();
        SetTapAction();
        CheckTutorial();
	}
	/// <summary>
	/// When the core tutorial category is active, saves that category, reports the tutorial action
	/// step to the server, and starts the overlay half a second later. The overlay starts through
	/// Invoke by method name, so StartTutorial must keep its name.
	/// </summary>
	private void CheckTutorial()
	{
        if (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorialCategory((uint)TutorialManager.DateType.CORE))
		{
			SingletonMonoBehaviour<TutorialManager>.Instance.SaveTutorial((uint)TutorialManager.DateType.CORE);
			NetworkAPI_TutorialActionStep npi = new NetworkAPI_TutorialActionStep();
			npi.Run((int)TutorialManager.TutorialActInfo.ACTION_CD_CORE, false);
			base.Invoke ("StartTutorial", 0.5f);
		}
	}
	private void StartTutorial()
	{
		m_TutorialObj.Init(TutorialCompleteCallback);
	}

    /// <summary>
    /// Finishing the tutorial leaves this screen for the depot menu.
    /// </summary>
    private void TutorialCompleteCallback()
    {
        ScreenTransitions(SceneManager.eScreenState.DepotMenu);
    }

    /// <summary>
    /// Looks up the core master by the base unit's core id and collects the missing materials for
    /// SubstituteMaterial. It sets m_IsCoin by comparing the core's coin cost with the player's
    /// coins, then fills the material, status and core panels.
    /// </summary>
    private void Init()
    {
        InitUnitParam(m_baseUnit);
        var master = MasterCore.Get(m_baseUnit.MasterData.mst_core_id.ToString());
        if (master == null)
        {
            Debug.LogError("レアリティと名前共通コアマスターが見つかりません");
        }
        m_ShortageMaterialList = new List<MasterMaterial.MasterMaterialData>();
        m_ShortageMaterialCount = new List<int>();
        // Both lists are created fresh so that entries from a previous base unit do not carry
        // over. SubstituteMaterial reads them in parallel: the count at index i belongs to the
        // material at index i.
        SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetShortageMaterialList(master,ref m_ShortageMaterialList ,ref m_ShortageMaterialCount);
        isCreate = master.need_coin <= SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetCoin();
        m_IsCoin = master.need_coin <= SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetCoin();
        InitMaterials(master);
        InitStatusParam(m_baseUnit, master);
        InitCoreParam(master);
    }

    /// <summary>
    /// The root gets half, and the create button a quarter, of the gap between the design height
    /// and the display height. For example, a gap of 100 puts the root at -150 and the button at
    /// -127.
    /// </summary>
    protected override void PreActions()
    {
        GameObject rootObj = GetRootMenuObj();
        rootObj.transform.SetPosY(-200 + (Configuration.HEIGHT - Configuration.DisplayToGame(Screen.height)) / 2);
        m_btnCreateStart.transform.SetPosY(-152 + (Configuration.HEIGHT - Configuration.DisplayToGame(Screen.height)) / 4);

        OokamiUtil.SetLabelOutlineM(m_Labels[(int)eLabelKind.CoreCreateStart], TextGetter.Get("Btn_Core_GoToCreate"), UtilColor.White, UtilColor.GreenOutLine);
        
        base.PreActions();
    }

    private void InitUnitParam(UserUnitListData unit)
    {
        OokamiUtil.SetLabelM(m_lblUnitName, unit.MasterData.name, UtilColor.BrownFont);
        OokamiUtil.SetLabelS(m_lblUnitLevel, string.Format(TextGetter.Get("Format_Level"), unit.GetLevelString()));
        m_unitItem.Init(0, unit);
    }

    /// <summary>
    /// Clears the type list before refilling it, so repeated OnEnable calls do not pile up entries.
    /// </summary>
    private void InitMaterials(MasterCore.Data master)
    {
        m_materialList.Clear();
        for (int i = 0; i < MATERIAL_LENGTH_MAX; i++)
        {
            SetMaterialParam(master, i);
        }
    }

    private void SetMaterialParam(MasterCore.Data master, int index)
    {
        // The icon starts enabled. A slot with a valid material disables it again and re-enables
        // it only when the player holds enough, so an enabled icon marks a satisfied or empty
        // slot.
        m_matItems[index].SetEnableIcon(true);

		if (master == null){
			m_matItems[index].InitDefault();
            OokamiUtil.SetLabelS(m_lblMatCnts[index], string.Empty);
			m_matItems[index].SetTapAction(null , null);
        }
        else{
			int type;
            int num;
            // Reads this slot's material type and required count from the core master. A type with
            // no material master leaves the slot blank and untappable.
            master.GetMatrialParam(index, out type, out num);
            MasterMaterial.MasterMaterialData _master = MasterMaterial.Get(type.ToString());
            if (_master != null)
            {
                UserMaterialData data = new UserMaterialData(_master);
                m_matItems[index].Init(0, data);
                OokamiUtil.SetLabelOutlineS(m_lblMatCnts[index], string.Format(TextGetter.Get("Format_NeedCount"), num), UtilColor.White, UtilColor.BlackOutLine);
				m_matItems[index].SetTapAction(MaterialTap , MaterialLongTap);
                m_materialList.Add(type);
                m_matItems[index].SetEnableIcon(false);

                var myMatList = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserMaterialList;
                // Looks for a player material with the same master id and at least num units. A
                // match re-enables the icon and returns early, skipping the shortage flags. For
                // example, needing 3 while holding 2 finds no match, so the slot stays dimmed.
                for (int i = 0; i < myMatList.Count; i++)
                {
                    if (_master.mst_id == myMatList[i].m_Mastar.mst_id && myMatList[i].m_UserMaterialCount >= num)
                    {
                        m_matItems[index].SetEnableIcon(true);
                        return;
                    }
                }

                // A single short slot is enough to mark the whole creation as short on materials.
                isCreate = false;
                m_IsMaterial = false;
            }
            else
            {
                m_matItems[index].InitDefault();
                OokamiUtil.SetLabelS(m_lblMatCnts[index], string.Empty);
                m_matItems[index].SetTapAction(null, null);
            }
        }
    }

    private void SetTapAction()
    {
        m_unitItem.SetTapAction(UnitTap , UnitLongTap);
    }
    /// <summary>
    /// Sets a marker so that the base-select screen's return button leads back here instead of to
    /// the depot menu.
    /// </summary>
    private void UnitTap(object obj){
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("PreScreenIsDepotCreateMenu", 1);
        ScreenTransitions(SceneManager.eScreenState.DepotCoreCreateSelectBaseMenu);
    }
    /// <summary>
    /// Stores the base unit again before going to the unit detail screen, so OnEnable can read it
    /// on return.
    /// </summary>
    private void UnitLongTap(object obj)
    {		
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("CoreBaseUnit", m_baseUnit);
        UnitDetailMenu.Prepare(m_ScreenNo, ((UnitListGridItem)obj).m_param,m_PreLoadList);
		ScreenTransitions(SceneManager.eScreenState.UnitDetailMenu);
    }
    private void MaterialTap(object obj){
	}
	/// <summary>
	/// Passes the base unit, this screen's number as the return target, the tapped material and the
	/// preload list to the material detail screen.
	/// </summary>
	private void MaterialLongTap(object obj)
	{
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("CoreBaseUnit", m_baseUnit);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ReturnBack", m_ScreenNo);
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("MaterialDetail", ((MaterialListGridItem)obj).GetParameter() as UserMaterialData);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("PreLoad", m_PreLoadList);
		ScreenTransitions(SceneManager.eScreenState.DepotMaterialDetailMenu);
	}

    /// <summary>
    /// Fills the core name, icon, rarity frame and coin cost, and lays out the two skill slots with
    /// placeholders for any missing skill.
    /// </summary>
    private void InitCoreParam(MasterCore.Data core)
    {
        OokamiUtil.SetLabelM(m_lblCoreName, core.name, UtilColor.YellowFont);
        m_liCoreIcon.SetIconSprite((int)OokamiConst.ePresentCd.Core, (uint)core.resource_id, core.atlas_name, core.GetSpriteName(0),0);
        //レアリティによる背景装飾の変更
        m_liCoreIcon.ChangeCoreFrame((byte)0,MasterCore.Get(core.mst_id.ToString()).rarity);
        bool res = m_leftSkillObjects.Init(true, core, m_baseUnit.PassiveSkillLevel);
        bool res2 = m_rightSkillObjects.Init(false, core, m_baseUnit.PassiveSkillLevel);
        // Moves the right slot onto the right placeholder's position, and the left placeholder
        // onto the left slot's position. Each slot then shares a spot with its placeholder before
        // visibility is decided.
        m_rightSkillObjects.GetObjRootPosition = m_rightSkillNoneObject.transform.position;
        m_leftSkillNoneObject.transform.position = m_leftSkillObjects.GetObjRootPosition;

        // When only the right skill exists, the right slot and the left placeholder swap
        // positions. The real skill then sits on the left, and the visible placeholder sits on the
        // right.
        if (!res && res2)
        {
            var v = m_rightSkillObjects.GetObjRootPosition;
            m_rightSkillObjects.GetObjRootPosition = m_leftSkillNoneObject.transform.position;
            m_leftSkillNoneObject.transform.position = v;

            m_leftSkillNoneObject.SetActive(true);
            m_rightSkillNoneObject.SetActive(false);
        }
        else
        {
            // Otherwise each placeholder shows exactly when its own slot has no skill.
            m_leftSkillNoneObject.SetActive(!res);
            m_rightSkillNoneObject.SetActive(!res2);
        }
        // With no skills at all, only the left placeholder stays visible.
        if (m_leftSkillNoneObject.activeSelf && m_rightSkillNoneObject.activeSelf)
            m_rightSkillNoneObject.SetActive(false);

        OokamiUtil.SetLabelS(m_lblCoinValue, core.need_coin.ToString());
    }

    /// <summary>
    /// Without a core master, every stat shows a single lit arrow.
    /// </summary>
    private void InitStatusParam(UserUnitListData unit, MasterCore.Data master)
    {
        if (master != null)
        {
            SetStatusParam(OokamiConst.eStatusType.Hp, m_hpArrow, unit.Hp, master.transfer_hp_rate, unit.MasterData.rarity);
            SetStatusParam(OokamiConst.eStatusType.Atk, m_atkArrow, unit.Atk, master.transfer_atk_rate, unit.MasterData.rarity);
            SetStatusParam(OokamiConst.eStatusType.Def, m_defArrow, unit.Def, master.transfer_def_rate, unit.MasterData.rarity);
            SetStatusParam(OokamiConst.eStatusType.Cure, m_cureArrow, unit.Cure, master.transfer_cure_rate, unit.MasterData.rarity);
        }
        else
        {
            m_hpArrow.Init(1);
            m_atkArrow.Init(1);
            m_defArrow.Init(1);
            m_cureArrow.Init(1);
        }
    }

    /// <summary>
    /// Loads the create-core parameter master. It then asks the entry for the unit's rarity for the
    /// arrow rank of this stat's transfer rate. The rate is truncated to int first, so 37.9 becomes
    /// 37.
    /// </summary>
    private void SetStatusParam(OokamiConst.eStatusType type, StatusParam status, float val, float rate,int rarity)
    {
        MasterCreateCoreParam.Create("createCoreParam", false);

        MasterCreateCoreParam.Data data = MasterCreateCoreParam.Get(rarity.ToString());

        float transferVal = rate;

        int arrowCnt = data.GetRank(type, (int)transferVal);
        status.Init(arrowCnt);
    }

	/// <summary>
	/// Sets this screen's number and adds it to the preload list.
	/// </summary>
	protected void SetInfoMySelf()
	{
		SetScreenNo(SceneManager.eScreenState.DepotCoreCreateMenu);
		m_PreLoadList.Add(m_ScreenNo);
	}
	protected void SetPreLoad()
	{
		m_PreLoadList.Add((int)SceneManager.eScreenState.DepotMenu);
		m_PreLoadList.Add((int)SceneManager.eScreenState.DepotCoreCreateSelectBaseMenu);
	}

    /// <summary>
    /// Returns false when md's master id appears in the shortage list, and true otherwise.
    /// </summary>
    protected bool IsShortageMaterial(MasterMaterial.MasterMaterialData md)
    {
        foreach (var shortageMasterMaterial in m_ShortageMaterialList)
        {
            if (shortageMasterMaterial.mst_id == md.mst_id)
            {
                return false;
            }
        }
        return true;
    }

    //作成可能素材が足りない場合、代用素材ダイアログを表示
    private void SubstituteMaterial()
    {
        int useTotalBuildPoint = 0;
        int useTotalPrincessCoin = 0;
        // Every short material must have a substitute: the first one without a substitute shows an
        // error popup and aborts. Otherwise the build-point and princess-coin costs of each
        // material's missing count are added into the two totals.
        for (var i = 0; i < m_ShortageMaterialList.Count; i++)
        {
            if (!SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().CheckSubstitute(m_ShortageMaterialList[i]))
            {
                SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(TextGetter.Get("SubstituteDialog_Title"), TextGetter.Get("None_SubstituteDialog_Message"), null, null);
                return;
            }
            SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetSubstituteBuildItems(m_ShortageMaterialList[i], m_ShortageMaterialCount[i], ref useTotalBuildPoint, ref useTotalPrincessCoin);
        }
        string usePointMessage = string.Empty;
        // The message names build points alone, princess coins alone, or both joined together. The
        // last branch also covers both totals being zero.
        if (0 < useTotalBuildPoint && 0 == useTotalPrincessCoin)
        {
            usePointMessage = TextGetter.Get("SubstituteDialog_Build");
        }
        else if (0 == useTotalBuildPoint && 0 < useTotalPrincessCoin)
        {
            usePointMessage = TextGetter.Get("SubstituteDialog_PrincessCoin");
        }
        else
        {
            usePointMessage = TextGetter.Get("SubstituteDialog_Build") + TextGetter.Get("SubstituteDialog_Point") +
                              TextGetter.Get("SubstituteDialog_PrincessCoin");
        }

        string message = string.Format(TextGetter.Get("SubstituteDialog_Message"), usePointMessage);

        // If the player has too few build points or too few princess coins for the totals, the
        // message is replaced with the cannot-substitute text.
        bool bUseBP = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetBp() >= useTotalBuildPoint;
        bool bUsePC = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetPrincessCoin() >= useTotalPrincessCoin;
        if (!bUseBP || !bUsePC)
        {
            message = TextGetter.Get("SubstituteDialog_Message_Not_Substitute");
        }

        // Accepting marks each short material as substituted in the player data. It then starts
        // the creation coroutine on MenuManager rather than on this component.
        m_popupIndex = SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupSubstituteDialog(TextGetter.Get("SubstituteDialog_Title"), message, 
            TextGetter.Get("SubstituteDialog_Core_Caution"), useTotalBuildPoint, useTotalPrincessCoin, () =>
            {
                foreach (var md in m_ShortageMaterialList)
                {
                    SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetSubstituteUserMaterialData(md);
                }
                SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(StartCreateCoutine());
                return true;
            });
    }
    /// <summary>
    /// Polls once per frame until the popup in m_popupIndex is no longer returned, so the move to
    /// the result screen starts only after the popup has closed.
    /// </summary>
    private IEnumerator StartCreateCoutine()
    {
        while (SingletonMonoBehaviour<MenuManager>.Instance.GetPopupInstance(m_popupIndex) != null)
        {
            yield return null;
        }
        StartCreate();
        yield break;
    }



    /// <summary>
    /// Switches to the result screen and hands it the base unit and the material type list.
    /// </summary>
    private bool StartCreate()
    {
        ScreenTransitions(SceneManager.eScreenState.DepotCoreResultMenu);
        DepotCoreResultMenu.Prepare(m_baseUnit, m_materialList);
        return true;
    }

	//==============================================
	//	ボタンデリゲート
	//==============================================
    public void OnClickReturn()
    {
        OokamiSoundManager.PlaySeCancel();
        ScreenTransitions(SceneManager.eScreenState.DepotCoreCreateSelectBaseMenu);
    }
	/// <summary>
	/// Stores the tapped unit as the base unit and reopens this screen with it.
	/// </summary>
	public void TapSelectItem(object param)
	{
		//基本唯一のターゲットに情報を集める用の情報転送
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("CoreBaseUnit" , ((UnitListGridItem)param).m_param);
		ScreenTransitions(SceneManager.eScreenState.DepotCoreCreateMenu);
    }
    public override void ScreenIn(OnComplete _callback)
    {
        base.ScreenIn(_callback);
    }

    public override string GetTitleBarText()
    {
        return TextGetter.Get("Unit_TitleBarText_CoreCreate");
    }
    public void OnClickLeftSkill()
    {
        m_leftSkillObjects.OnClick();
    }
    public void OnClickRightSkill()
    {
        m_rightSkillObjects.OnClick();
    } 
    /// <summary>
    /// The checks run in order, and each failure shows a popup and stops: full core storage, base
    /// unit in a party corps, favorite unit, too few coins. Short materials lead to the substitute
    /// dialog; otherwise a yes/no confirmation starts creation.
    /// </summary>
    public void OnClickCreateStart()
    {
        OokamiSoundManager.PlaySeOk();
        MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
        int haveNum = myData.UserCoreList.Count;
        int maxNum = myData.GetCoreMax();
        
        // For example, holding 50 cores with a maximum of 50 opens this dialog. The left button
        // opens the core list, flagged through FromOverCoreDialog. The right button offers a
        // storage expansion.
        if (haveNum >= maxNum)
        {
            BaseDialog.stDialogEntity _param = new BaseDialog.stDialogEntity();
            _param.title = TextGetter.Get("PopupTitle_OverCore");
            _param.message = string.Format(TextGetter.Get("PopupMessage_OverCore"), OokamiUtil.GetLimitOverText(maxNum, haveNum), maxNum.ToString());
            _param.leftBtn = TextGetter.Get("PopupBtn_OverCore2");
            _param.rightBtn = TextGetter.Get("PopupBtn_OverCore1");

            _param.btnFunc = delegate(int result)
            {
                if(result== (int)BaseDialog.BTN.LEFT){
                    OokamiSoundManager.PlaySeOk();
                    SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("FromOverCoreDialog", 1);
                    SingletonMonoBehaviour<SceneManager>.Instance.ScreenTransitions(SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo(),
                                                            (int)SceneManager.eScreenState.DepotCoreListMenu);
                    return true;
                }else if(result== (int)BaseDialog.BTN.RIGHT){
                    OokamiSoundManager.PlaySeOk();
                    string message = SingletonMonoBehaviour<PlayerManager>.Instance.GetCostMessage();
                    string title;
                    // The plural text is used when the current currency code is OrbAndMoon.
                    if (SingletonMonoBehaviour<PlayerManager>.Instance.GetCurrentCd() == OokamiConst.eCurrencyCd.OrbAndMoon){
                        title = string.Format(TextGetter.Get("PopUpMessage_Core_Plural"), message, myData.GetCoreMax());
                    }
                    else{
                        title = string.Format(TextGetter.Get("PopUpMessage_Core"), message, myData.GetCoreMax());
                    }
                    SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(TextGetter.Get("PopupTitle_ExpandUnit"), title, () =>
                    {
                        // Shows the moon shop prompt when IsConsumeOrbAndMoon is false; otherwise
                        // it sends the core storage extension request.
                        if (!SingletonMonoBehaviour<PlayerManager>.Instance.IsConsumeOrbAndMoon())
                        {
                            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupMoveMoonShop();
                            return true;
                        }
                        SingletonMonoBehaviour<PlayerManager>.Instance.SendExtendUserCore(null);
                        return true;
                    });
                    return true;
                }
                return true;
            };
            _param.btnType = BaseDialog.eBtnType.OkNg;

            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.OverUnit, _param);
            return;
        }
		
		// A nonzero result means the unit belongs to a party corps.
		if(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().IsPartyCorpsContains(m_baseUnit.UserUnitId) != 0){
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane("", TextGetter.Get("PopupMessage_ErrorPartyCorps"));
			return;
		}
		if(m_baseUnit.Favorite == 1){
			//お気に入りかチェック
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane("", TextGetter.Get("PopupMessage_ErrorFavorite"));
			return;
		}
        if (!m_IsCoin)
        {
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane("", TextGetter.Get("PopupMessage_ErrorCoin"));
            return;
        }
        //マテリアルが足りていないときは代用素材ダイアログを表示
        if (!m_IsMaterial)
        {
            SubstituteMaterial();
            return;
        }
        m_popupIndex = SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane("", string.Format(TextGetter.Get("Format_CreateCoreConfirmMessage")), delegate()
        {
            SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(StartCreateCoutine());
            return true;
        });
    }

}
