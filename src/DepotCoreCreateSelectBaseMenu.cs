/*
 * Lists the player's units so one can be picked as the base for core creation. Picking a unit, or
 * finishing the core tutorial, stores a unit under CoreBaseUnit and opens the core-create screen.
 * Whenever the list is enabled, sorted or filtered, a coroutine waits for the scroll list to
 * finish building, re-enables every unit icon, and schedules the tutorial check. The
 * PreScreenIsDepotCreateMenu transfer value decides where the return button leads: the create
 * screen sets it, and selecting a unit clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class DepotCoreCreateSelectBaseMenu : UnitListMenu
{
    private bool m_isReset = false;
    [SerializeField]
    private UILabel[] m_foodLabels;
    [SerializeField]
    private TutorialObj m_TutorialObj;
    /// <summary>
    /// Maps grid items to marker objects, which ResetSelectedItems destroys.
    /// </summary>
    private Dictionary<UnitListGridItem, GameObject> m_selectedIcon = new Dictionary<UnitListGridItem, GameObject>();


    /// <summary>
    /// Registers the screen before restoring the saved sort direction and sort index, since both
    /// lookups use m_ScreenNo.
    /// </summary>
    void Awake()
    {
        SetInfoMySelf();
        SetPreLoad();
        SetTapAction();

        SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetSortAscendDescend(m_ScreenNo);
        lastSortNum = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetSortIndex(m_ScreenNo);
    }

	void Start () {
	}
    void OnDisable(){
    }
    protected void OnEnable()
    {
        base.OnEnable();
		StartCoroutine(CheckEnableAllIcons());
    }

	/// <summary>
	/// Builds a level-1 unit locally for a fixed unit id and copies its fields from the unit
	/// master. It hands this unit over as the base unit so the tutorial continues on the create
	/// screen.
	/// </summary>
	public void TutorialComplete()
	{
		//ユニットを1つ埋め込んで次へ
		UserUnitListData u = new UserUnitListData();
		u.UnitId = 115001;
		u.Level = 1;
		var unitMaster = u.MasterData;
		u.Rarity = unitMaster.rarity;
		u.Cost = unitMaster.unit_cost;
		u.SortNo = unitMaster.sort_no;
		u.BulletType = unitMaster.unit_shot_type_cd;
		u.BreedType = unitMaster.unit_breed_cd;
		u.ModelName = unitMaster.unit_model_id.ToString();
		u.TexName = unitMaster.mst_id.ToString();
		u.UnitName = unitMaster.name;
		u.WeaponCd = unitMaster.weapon_cd;
		u.JobCd = unitMaster.unit_job_cd;
		u.BulletCd = unitMaster.unit_shot_type_cd;
		u.SexCd = unitMaster.unit_sex_cd;
		u.Aps = unitMaster.unit_aps;
		u.Range = unitMaster.unit_range;
		u.AtkCountMax = unitMaster.unit_atk_count;
		u.DanganLong = unitMaster.unit_shot_long;
		u.DanganCharge = unitMaster.unit_shot_charge;
		u.DanganSpeed = unitMaster.unit_shot_speed;
		u.ActiveSkillId = unitMaster.mst_leader_skill_id;
		u.PassiveSkillId = unitMaster.mst_ability_id;
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("CoreBaseUnit", u);
		ScreenTransitions(SceneManager.eScreenState.DepotCoreCreateMenu);
	}

    protected override void OnEnableProc()
    {
        // Moves the bottom layout down by the clipping size's y minus its w.
        m_bottomLayout.transform.localPosition = new Vector3(0, -(SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().y - SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().w), 0);
        ChkNoItems(m_creator);
    }

	/// <summary>
	/// Falls back to m_creator when no creator is given; if that is also null, it ends without
	/// scheduling the tutorial. Otherwise it waits frame by frame for initFinish, enables the icon
	/// of every grid cell that holds a unit, skips empty cells, and only then schedules the
	/// tutorial.
	/// </summary>
	protected IEnumerator CheckEnableAllIcons(ScrollListCreator creator = null)
	{
		if (creator == null){
			if (m_creator == null)
				yield break;
			creator = m_creator;
		}
		while(creator.initFinish == false)
			yield return null;
		var grids = creator.GetListItems();
		for (int i = 0; i < grids.Count; i++)
		{
			BaseGridItem[] gridItems = ((GridListItemContainer)(grids[i])).GetItems();
			for(int j = 0; j < gridItems.Length; j++)
			{
                var grid = gridItems[j];
				UserUnitListData unit = ((UnitListGridItem)grid).m_param;
				if(unit == null)
					continue;
                ((UnitListGridItem)grid).SetEnableIcon(true);
			}
		}
        base.Invoke("StartTutorial", 0.5f);
	}
    /// <summary>
    /// Called by name half a second after the icon pass. Starts the overlay only while the core
    /// tutorial category is active, with TutorialComplete as the completion callback.
    /// </summary>
    private void StartTutorial()
    {
        if (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorialCategory((uint)TutorialManager.DateType.CORE))
        {
            m_TutorialObj.Init(TutorialComplete);
        }
    }


    //ソートのコールバックでEnableが呼ばれないため
    protected override void SortCallback()
    {
        StartCoroutine(CheckEnableAllIcons());
    }

    /// <summary>
    /// 道具がストックにあるどうかのチェック関数<para />
    /// true:ストックにある　false:ストックにない
    /// </summary>
    /// <returns></returns>
    private bool CkeckItem(int id)
    {
        MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
        if (myData.GetUserItem(id).m_ItemId == 0)
            return false;

        if (myData.GetUserItem(id).m_ItemCount <= 0)
            return false;

        return true;
    }



    /// <summary>
    /// Sorts the player's whole unit list by the last sort index.
    /// </summary>
    protected override List<UserUnitListData> GetUnitList(bool isSave)
    {
        MyUserData player = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
        return Sort(lastSortNum, isSave, player.UnitList);
    }

    /// <summary>
    /// Runs the base filter with refShowFlg forced to false, then re-enables the icons. Returns
    /// true whatever the base call did.
    /// </summary>
    public override bool FilterDialogDelegate(int i, bool isSave = true, bool isResetPos = true, bool refShowFlg = true)
    {
        base.FilterDialogDelegate(i, isSave, isResetPos, false);
        StartCoroutine(CheckEnableAllIcons());
        
        return true;
    }

    public override void PreviousInit()
    {
        var footerHeight = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
        // Resizes the list by the footer height, with 50 extra units of margin.
        m_creator.AutoResize(-footerHeight, footerHeight + 50);
    }
    public override void GoToDetailProc()
    {
        m_isReset = false;
        ScreenTransitions(SceneManager.eScreenState.UnitDetailMenu);
    }
    protected override void SetInfoMySelf()
    {
        SetScreenNo(SceneManager.eScreenState.DepotCoreCreateSelectBaseMenu);
        m_PreLoadList.Add(m_ScreenNo);
    }
    protected override void SetPreLoad()
    {
        m_PreLoadList.Add((int)SceneManager.eScreenState.DepotMenu);
        m_PreLoadList.Add((int)SceneManager.eScreenState.DepotCoreCreateMenu);
    }
    protected override void SetTapAction()
    {
        m_creator.SetTapAction(TapSelectItem , GoToDetail);
    }


	//==============================================
	//	ボタンデリゲート
	//==============================================
    public override void OnClickReturn()
    {
        OokamiSoundManager.PlaySeCancel();
        m_isReset = false;
        //ホーム画面から別の画面に行って戻ってきた場合はホーム画面に遷移
        if (SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("PreScreenIsDepotCreateMenu", true) == null)
            ScreenTransitions(SceneManager.eScreenState.DepotMenu);
        //コア作成からこの画面に遷移して戻った場合はコア作成画面に遷移
        else
            ScreenTransitions(SceneManager.eScreenState.DepotCoreCreateMenu);
    }
	public void TapSelectItem(object param)
	{
		//基本唯一のターゲットに情報を集める用の情報転送
        UserUnitListData data = ((UnitListGridItem)param).m_param;
        // Clears the return marker and flags the selection markers for a reset on the next
        // ScreenIn.
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("PreScreenIsDepotCreateMenu", null);
        m_isReset = true;

        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("CoreBaseUnit", ((UnitListGridItem)param).m_param);
        ScreenTransitions(SceneManager.eScreenState.DepotCoreCreateMenu);
    }
	public override void ScreenIn(OnComplete _callback)
	{
        if (m_isReset)
        {
            ResetSelectedItems();
        }
        base.ScreenIn(_callback);
	}
    /// <summary>
    /// Clears the reset flag and destroys the marker object of each entry in m_selectedIcon.
    /// </summary>
    public void ResetSelectedItems()
    {
        m_isReset = false;
        foreach (var key in m_selectedIcon.Keys)
            Destroy(m_selectedIcon[key]);
    }

    public override string GetTitleBarText()
    {
        return TextGetter.Get("Unit_TitleBarText_BaseSelect");
    }
}
