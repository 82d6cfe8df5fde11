/*
 * Runs the garden main screen, where three gathering buildings (cafe, farm and factory) are garden
 * object numbers 1–3 and slot indexes 0–2. A building shows a gather effect when PlayerManager
 * flags it collectable; tapping it sends a garden-finish request, and on success a collect effect
 * plays, the reward popup opens and, if the player level changed, a rank-up animation and dialog
 * follow. Each building also shows one of three boost markers chosen from its item effect code,
 * and the inactive marker opens a two-item boost dialog that leads to an item-use request or the
 * item shop. A step-driven tutorial runs while TutorialManager reports the garden category.
 * Per-slot effects, the collecting slot and message, the pre-tap level and the open boost dialog
 * are kept in fields between these callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 庭メインの画面
/// </summary>
public class GardenMenu : OokamiBaseMenu
{
    //-----------------------------------------------------
	// 定数値
	//-----------------------------------------------------
	private const int ITEM_SECRET_RECIPE_MSTID = 105;		// 必要なアイテム　秘伝のレシピ
    /// <summary>
    /// Each building pairs two boost items, passed to ShowItemBoostDialog as first and second item:
    /// cafe 105 and 108, farm 107 and 110, factory 106 and 109.
    /// </summary>
    private const int ITEM_WONDER_RECIPE_MSTID = 108;		// 必要なアイテム　奇妙なレシピ

    private const int ITEM_MIRACLE_LIPOD_MSTID = 107;		// 必要なアイテム　奇跡のリポD
    private const int ITEM_WONDER_LIPOD_MSTID  = 110;		// 必要なアイテム　奇妙なリポD

    private const int ITEM_GODS_TRICK_MSTID    = 106;		// 必要なアイテム　神の一手
    private const int ITEM_WONDER_TRICK_MSTID  = 109;		// 必要なアイテム　奇妙なトリック

    /// <summary>
    /// Sent as use_scene_cd when an item is used from this screen's boost dialog.
    /// </summary>
    private const int ITEM_BOOST_GARDEN_SCENECODE = 2;		// 表示場所 GardenMenu

	//-----------------------------------------------------
	// 型・列挙型
	//-----------------------------------------------------
	/// <summary>
	/// 庭の初期化開始地点
	/// </summary>
	private enum eEffectIndex :int
	{
        /// <summary>
        /// Values 0–2 are slot indexes into m_Effect, m_CollectEffectPos and the boost lists; the
        /// garden object number is the value plus one, e.g. Farm (1) is garden object 2.
        /// </summary>
        Cafe,       //カフェ
        Farm,       //農場
        Factory,    //工房
		
		Num
	};
	
	/// <summary>
	/// Boostの状態
	/// </summary>
    private enum eBoostIndex : int
    {
        /// <summary>
        /// Compared against CollectObjectData.m_ItemEffectCd as 0–4; BoostStart shows the same
        /// marker for Boooost and BoooostOnce, and the same for Boost and BoostOnce, while
        /// BoostEffectClose resets only the two Once codes.
        /// </summary>
        InactiveBoost,  //InActive
        Boost,          //アイテム使用欄
        Boooost,        //アイテム使用欄
        BoostOnce,      //アイテム使用欄1回
        BoooostOnce,     //アイテム使用欄1回
    }

    /// <summary>
    /// Boostのアイテム
    /// </summary>
    private enum eBoostItemDialogState : int
    {
        /// <summary>
        /// Remembers which building opened the boost dialog, so Error and button 0 of the item-use
        /// popup can reopen the same dialog.
        /// </summary>
        CafeBoost,      //秘伝レシピ
        FarmBoost,      //奇跡のリポD
        FactoryBoost,   //カミサマの一手
    }

    /// <summary>
    /// 庭のチュートリアル
    /// </summary>
    private enum eTutorialIndex : int
    {
        /// <summary>
        /// m_TutorialIndex is cast to these steps; it is incremented before the switch, so
        /// GardenTutorialStart (0) is never handled and the first call lands on GardenTutorial01.
        /// </summary>
        GardenTutorialStart,
        GardenTutorial01,
        GardenTutorial02,
        GardenTutorial03,
        GardenTutorial04,
        GardenTutorial05,
        GardenTutorial06,
        GardenTutorial07,
        GardenTutorial08,
        GardenTutorial09,
        GardenTutorial10,
        GardenTutorialFinish,
    }

    /// <summary>
    /// GardenTutorialのターゲット
    /// </summary>
    private enum eTutorialTarget :int
    {
        /// <summary>
        /// Indexes into m_objTutorialTurgets; Num sizes that array to seven entries.
        /// </summary>
        Cafe,
        Popup,
        Cafe02,
        Factry,
        Field,
        Strengthening,
        Build,

        Num,
    }

    /// <summary>
    /// GardenTutorialのスプライト
    /// </summary>
    private enum eTutorialSprite : int
    {
        /// <summary>
        /// Num sizes m_sprTutorialSprites to three entries.
        /// </summary>
        Cafe,       //カフェ
        Factry,     //奇跡のリポD
        Field,      //カミサマの一手
        Num,
    }

	/// <summary>
	/// どのラベルか
	/// </summary>
	private enum eLabelKind : int
	{
	    ObjectNamePowerUp,				//農場
		ObjectNameWarehouse,			//カフェ
	    ObjectNameSmith				//ギルド
	}

	/// <summary>
	/// どのオブジェクトか
	/// </summary>
	private enum eSelectScale : int
	{
		/// <summary>
		/// Num sizes m_ColliderList to seven entries.
		/// </summary>
		Cafe,			//  カフェ
		Farm,			//  農場
		Factory,		//  工房
		Castle,			//  城
		PowerUp,
		Blacksmith,
		Warehouse,

		Num
	}
	
    //-----------------------------------------------------
    // 変数
    //-----------------------------------------------------

	// 選択時に、他選択できないように Collider を使っておく中継ぎ
    [SerializeField]
    private BoxCollider[] m_ColliderList = new BoxCollider[(int)eSelectScale.Num];

	/// <summary>
	/// Item-use popup text: ItemUseSet fills it from a format, SuccessItemUse replaces it with the
	/// server's item_message and may append stamina recovery text.
	/// </summary>
	private string		m_PopupMessage	= string.Empty;
	/// <summary>
	/// Set in ShowItemBoostDialog from whether the player holds at least one of each item; the
	/// dialog's button lambdas read these fields when clicked, not when the dialog was built.
	/// </summary>
	bool                m_isItem1Use    = false;
    bool                m_isItem2Use    = false;

    /// <summary>
    /// Master data for the two items of the boost dialog most recently opened.
    /// </summary>
    private MasterItem.MasterItemData m_Item1MstData;
    private MasterItem.MasterItemData m_Item2MstData;
    private eBoostItemDialogState m_CurrenteBoostItemDialogState;

	/// カフェ、農場、工房 集計用表示オブジェクト
	[SerializeField]
	private GameObject[] m_CollectEffectPos = new GameObject[3];

	/// <summary>
	/// Full-screen sprite faded by ScreenOut and ScreenIn; it is disabled in Start and again when
	/// the fade-in completes.
	/// </summary>
	[SerializeField]
	private UISprite m_SpriteScreenLap;
	
	/// <summary>
	/// カフェ、Popupターゲットオブジェクト
	/// 農場、カフェ、工房、神の一手、
	/// </summary>
	[SerializeField]
	private GameObject[] m_objTutorialTurgets = new GameObject[(int)eTutorialTarget.Num];

    /// <summary>
    /// Three marker lists indexed by slot; BoostStart activates exactly one of the three objects
    /// per slot.
    /// </summary>
    [SerializeField]
    private GameObject[] m_CollectBoostList = new GameObject[3];

    [SerializeField]
    private GameObject[] m_CollectBoooostList = new GameObject[3];

    [SerializeField]
    private GameObject[] m_CollectInactiveBoostList = new GameObject[3];

    /// <summary>
    /// チュートリアルオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject m_objTutorial = null;
    [SerializeField]
    private GameObject m_objTutorialField = null;
    [SerializeField]
    private GameObject m_objTutorialFieldSprite = null;
    [SerializeField]
    private GameObject[] m_objTutorialTap = null;
    /// <summary>
    /// スプライトチュートリアル
    /// 
    /// カフェ、農場、工房
    /// カフェ、工房
    /// カフェ、工房
    /// </summary>
    [SerializeField]
    private UISprite[] m_sprTutorialSprites = new UISprite[(int)eTutorialSprite.Num];

    [SerializeField]
    private UILabel m_lblTutorialMessage = null;
    
    /// <summary>
    /// Gates OnClickTutorial; each tutorial step clears it and the zoom completion handlers or the
    /// end of CallbackNextTutorial set it again.
    /// </summary>
    private bool m_isTap = false;

	/// <summary>
	/// When false, CallbackNextTutorial does nothing; step 03 clears it so only the cafe collection
	/// popup can move the tutorial on, and TutorialPopupTargetSet sets it again.
	/// </summary>
	private bool m_isNextTutorial = false;

    /// <summary>
    /// Current tutorial step, reset to 0 in OnEnable and incremented once per CallbackNextTutorial
    /// call that passes the m_isNextTutorial check.
    /// </summary>
    private int m_TutorialIndex = 0;

    /// チュートリアルに表示するテキスト
    private int m_PopupCode;
	/// <summary>
	/// Slot being collected, held from CollectEffectStart until CollectEffectEndAction, which
	/// resets it to -1.
	/// </summary>
	private int m_TempObjectNo;
	private string m_TempGetMessage;

	/// <summary>
	/// Gather or collect effect per slot; a null entry lets EffectStart create a new gather effect
	/// there, so repeated EffectStart calls never stack effects on one slot.
	/// </summary>
	private BaseUIEffectController[] m_Effect = new BaseUIEffectController[3];

	/// <summary>
	/// Player level read just before a garden-finish request, compared after the reward popup
	/// closes to decide on the rank-up sequence.
	/// </summary>
	private int		m_beforeLevel;
	private int		m_userLevel;
	private string  m_rankupMsg;      //!< ランキングアップメッセージ
	/// <summary>
	/// Rank-up effect kept in a field so the effect's own completion callback can destroy its
	/// GameObject.
	/// </summary>
	private BaseUIEffectController m_TmpEffect;

    //-----------------------------------------------------
    // Unity}クロ
    //-----------------------------------------------------
    /// Awake
    void Awake()
    {
        // Registers this screen and the resources to preload; the numbers are used as they stand.
        SetScreenNo(SceneManager.eScreenState.GardenMenu);
        // 画面ごとに必要なリソースを追加
        m_PreLoadList.Add(m_ScreenNo);
        m_PreLoadList.Add(4201);
		m_PreLoadList.Add(4202);
    }

    ///  Start
    private void Start()
    {
		// Fits the prefab anchor to the display area, hides the fade sprite until a screen
		// transition uses it, and refreshes the shared header.
		SingletonMonoBehaviour<SceneManager>.Instance.GetDispArea( m_PrefabAnchor );
        m_SpriteScreenLap.enabled = false;

        SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();
    }

    /// Update
    private void Update()
    {
        // このSceneが破棄できる状態かチェック
        CheckSelfDelete();
        // 時間を計算と画面の情報更新
        if( SingletonMonoBehaviour<PlayerManager>.Instance.CheckCollectTime() )
        {
			// CheckCollectTime returning true starts gather effects for any building that has just
			// become collectable; slots that already have an effect are left alone.
			EffectStart();
        }
    }

    /// <summary>
    /// Each time the screen is enabled it rebuilds the gather effects and boost markers, and if the
    /// garden tutorial is pending it reports the step to the server, resets the step to 0 and
    /// allows advancing so CallbackNextTutorial shows step 01 at once.
    /// </summary>
    void OnEnable()
    {
        base.OnEnable();
		EffectStart();
        BoostStart();
        // チュートリアル確認
        if (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorialCategory((uint)TutorialManager.eTutorialCategory.GardenTutorial))
        {
            // サーバーに通信
            NetworkAPI_TutorialActionStep api = new NetworkAPI_TutorialActionStep();
            api.Run(11, false);
            m_TutorialIndex = 0;
            m_isNextTutorial = true;
            m_objTutorial.SetActive(true);
            CallbackNextTutorial();
        }
            
    }

    /// <summary>
	/// ギャザリングエフェクトを再生する
	/// </summary>
	public void EffectStart()
	{
		// Slot i maps to garden object i+1; an effect starts only where the object is collectable
		// and the slot is empty, and the effect code is chosen by comparing the object number with
		// the eEffectIndex values plus one, e.g. i=2 → object 3 → Factory+1 → factory gather
		// effect placed at m_CollectEffectPos[2].
		int[] GardenObjectNo = new int[3] { 1, 2, 3 }; // 左から カフェ、農場、工房
		// エフェクトの再生
		for( int i = 0; i < 3; ++ i )
		{
			CollectObjectData data = SingletonMonoBehaviour<PlayerManager>.Instance.GetGardenObjectData(GardenObjectNo[i]);
			if( data.m_GatherFlag && m_Effect[i] == null )
			{
				Vector3 EffectPos = m_CollectEffectPos[i].transform.localPosition;
				if( GardenObjectNo[i] == (int)eEffectIndex.Cafe + 1 )
				{
					m_Effect[i] = SingletonMonoBehaviour<EffectManager>.Instance.UIEffectStart( SingletonMonoBehaviour<SceneManager>.Instance.GetUIEffectBase(), EffectManager.e2DEffectCode.GardenGatherCafe, EffectPos );
				}else if( GardenObjectNo[i] == (int)eEffectIndex.Factory + 1 ){
					m_Effect[i] = SingletonMonoBehaviour<EffectManager>.Instance.UIEffectStart( SingletonMonoBehaviour<SceneManager>.Instance.GetUIEffectBase(), EffectManager.e2DEffectCode.GardenGatherFactory, EffectPos );
				}else if( GardenObjectNo[i] == (int)eEffectIndex.Farm + 1 ){
					m_Effect[i] = SingletonMonoBehaviour<EffectManager>.Instance.UIEffectStart( SingletonMonoBehaviour<SceneManager>.Instance.GetUIEffectBase(), EffectManager.e2DEffectCode.GardenGatherFarm, EffectPos );
				}
			}
		}
	}

    /// <summary>
    /// Shows exactly one marker per building from its m_ItemEffectCd: codes 2 and 4 show the
    /// Boooost object, codes 1 and 3 the Boost object, and 0 or any other value the inactive object
    /// that opens the boost dialog.
    /// </summary>
    private void BoostStart()
    {
        int[] GardenObjectNo = new int[3] { 1, 2, 3 }; // 左から カフェ、農場、工房
        for (int i = 0; i < 3; i++)
        {
            CollectObjectData data = SingletonMonoBehaviour<PlayerManager>.Instance.GetGardenObjectData(GardenObjectNo[i]);
            if (data.m_ItemEffectCd == (int)eBoostIndex.Boooost)     //Boooost
            {
                m_CollectBoooostList[i].SetActive(true);
                m_CollectBoostList[i].SetActive(false);
                m_CollectInactiveBoostList[i].SetActive(false);
            }
            else if (data.m_ItemEffectCd == (int)eBoostIndex.Boost)     //Boost
            {
                m_CollectBoooostList[i].SetActive(false);
                m_CollectBoostList[i].SetActive(true);
                m_CollectInactiveBoostList[i].SetActive(false);
            }
            else if (data.m_ItemEffectCd == (int)eBoostIndex.BoooostOnce)     //BoooostOnce
            {
                m_CollectBoooostList[i].SetActive(true);
                m_CollectBoostList[i].SetActive(false);
                m_CollectInactiveBoostList[i].SetActive(false);
            }
            else if (data.m_ItemEffectCd == (int)eBoostIndex.BoostOnce)     //BoostOnce
            {
                m_CollectBoooostList[i].SetActive(false);
                m_CollectBoostList[i].SetActive(true);
                m_CollectInactiveBoostList[i].SetActive(false);
            }
            else      //InActive
            {
                m_CollectBoooostList[i].SetActive(false);
                m_CollectBoostList[i].SetActive(false);
                m_CollectInactiveBoostList[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Called when a building is collected; a one-time boost (codes 3 or 4) is switched to the
    /// inactive marker at once, while codes 1 and 2 keep their markers. InteffectIndex is a slot
    /// index 0–2.
    /// </summary>
    private void BoostEffectClose(int InteffectIndex)
    {
        int[] GardenObjectNo = new int[3] { 1, 2, 3 }; // 左から カフェ、農場、工房
        CollectObjectData data = SingletonMonoBehaviour<PlayerManager>.Instance.GetGardenObjectData(GardenObjectNo[InteffectIndex]);
        if (data.m_ItemEffectCd == (int)eBoostIndex.BoooostOnce
        ||  data.m_ItemEffectCd == (int)eBoostIndex.BoostOnce)
        {
            m_CollectBoooostList[InteffectIndex].SetActive(false);
            m_CollectBoostList[InteffectIndex].SetActive(false);
            m_CollectInactiveBoostList[InteffectIndex].SetActive(true);
        }
    }

	/// <summary>
	/// 戻るボタン
	/// </summary>
	public void OnClickReturn()
	{
		// Goes back to My Page; the second argument is true here and false for the forward
		// transitions below.
		OokamiSoundManager.PlaySeCancel();
		ScreenTransitions( SceneManager.eScreenState.MyPageMenu, true );
	}

    /// <summary>
	/// 力の儀式 へボタン
	/// </summary>
	public void OnClickGoToGardenPowerUp()
	{
		// Moves to the power-up screen.
		OokamiSoundManager.PlaySeOk();
		ScreenTransitions( SceneManager.eScreenState.GardenPowerUpMenu, false);
	}

    /// <summary>
	/// 信仰の宮 へボタン
	/// </summary>
	public void OnClickGoToGardenCastle()
	{
		OokamiSoundManager.PlaySeOk();
		// A guild id of 0 means no guild, so a one-button notice is shown instead of moving to the
		// guild base screen.
		if( SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetGuildId() == 0 )
		{
			// ギルドに入っていない
			string message = TextGetter.Get( "GardenMenu_AffiliatedWithNoGuild" );
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane( string.Empty, message );
		}
		else
		{
			ScreenTransitions(SceneManager.eScreenState.GardenGuildBaseMenu, false);
		}
	}

	
	/// <summary>
	/// If the cafe (garden object 1) is collectable, the tap guard blocks input, the current level
	/// is saved for the later rank-up check and a finish request is sent; otherwise a popup shows
	/// the time left. The tap guard is closed by the error callback or by CollectEffectEndAction.
	/// </summary>
	public void OnClickCafe()
	{
		OokamiSoundManager.PlaySeOk();

		CollectObjectData data = SingletonMonoBehaviour<PlayerManager>.Instance.GetGardenObjectData(1); // 庭アイテム取集 1カフェ
		if( data.m_GatherFlag )
		{
			SingletonMonoBehaviour<MenuManager>.Instance.ShowTapGuard();
			m_beforeLevel = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().Level;
			NetworkAPI_GardenFinish api = new NetworkAPI_GardenFinish();
			api.Run( data.m_UserGardenId, this.OnSuccessGardenFinishCafe, this.OnErrorGardenFinishCafe );
		} else {
			NoCollectPopup(1);
		}
	}
	/// <summary>
	/// Same flow as OnClickCafe for the farm, garden object 2, whose result plays on slot 1.
	/// </summary>
	public void OnClickFarm()
	{
		OokamiSoundManager.PlaySeOk();

		CollectObjectData data = SingletonMonoBehaviour<PlayerManager>.Instance.GetGardenObjectData(2); // 庭アイテム取集 2農場
		if( data.m_GatherFlag )
		{
			SingletonMonoBehaviour<MenuManager>.Instance.ShowTapGuard();
			m_beforeLevel = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().Level;
			NetworkAPI_GardenFinish api = new NetworkAPI_GardenFinish();
			api.Run( data.m_UserGardenId, this.OnSuccessGardenFinishFarm, this.OnErrorGardenFinishFarm );
		} else {
			NoCollectPopup(2);
		}
	}
	/// <summary>
	/// Same flow as OnClickCafe for the factory, garden object 3, whose result plays on slot 2.
	/// </summary>
	public void OnClickFactory()
	{
		OokamiSoundManager.PlaySeOk();

		CollectObjectData data = SingletonMonoBehaviour<PlayerManager>.Instance.GetGardenObjectData(3); // 庭アイテム取集 3工房
		if( data.m_GatherFlag )
		{
			SingletonMonoBehaviour<MenuManager>.Instance.ShowTapGuard();
			m_beforeLevel = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().Level;
			NetworkAPI_GardenFinish api = new NetworkAPI_GardenFinish();
			api.Run( data.m_UserGardenId, this.OnSuccessGardenFinishFactory, this.OnErrorGardenFinishFactory );
		} else {
			NoCollectPopup(3);
		}
	}

    //Boost押したとき アイテム情報を表示するだけ
	public void OnClickCafeBoost()
	{
		// Both the Boost and Boooost handlers only show the building's m_ItemMessage in a
		// one-button popup and change no state.
		OokamiSoundManager.PlaySeOk();

		CollectObjectData data = SingletonMonoBehaviour<PlayerManager>.Instance.GetGardenObjectData(1); // 庭アイテム取集 1カフェ
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, data.m_ItemMessage);
    }
    //Boost押したとき アイテム情報を表示するだけ
    public void OnClickFarmBoost()
    {
		OokamiSoundManager.PlaySeOk();

		CollectObjectData data = SingletonMonoBehaviour<PlayerManager>.Instance.GetGardenObjectData(2); // 庭アイテム取集 2農場
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, data.m_ItemMessage);
    }
    //Boost押したとき アイテム情報を表示するだけ
    public void OnClickFactoryBoost()
	{
		OokamiSoundManager.PlaySeOk();

		CollectObjectData data = SingletonMonoBehaviour<PlayerManager>.Instance.GetGardenObjectData(3); // 庭アイテム取集 3工房
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, data.m_ItemMessage);
    }
    //Boost押したとき アイテム情報を表示するだけ
    public void OnClickCafeBoooost()
    {
        OokamiSoundManager.PlaySeOk();

        CollectObjectData data = SingletonMonoBehaviour<PlayerManager>.Instance.GetGardenObjectData(1); // 庭アイテム取集 1カフェ
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, data.m_ItemMessage);
    }
    //Boost押したとき アイテム情報を表示するだけ
    public void OnClickFarmBoooost()
    {
        OokamiSoundManager.PlaySeOk();

        CollectObjectData data = SingletonMonoBehaviour<PlayerManager>.Instance.GetGardenObjectData(2); // 庭アイテム取集 2農場
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, data.m_ItemMessage);
    }
    //Boost押したとき アイテム情報を表示するだけ
    public void OnClickFactoryBoooost()
    {
        OokamiSoundManager.PlaySeOk();

        CollectObjectData data = SingletonMonoBehaviour<PlayerManager>.Instance.GetGardenObjectData(3); // 庭アイテム取集 3工房
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, data.m_ItemMessage);
    }

    /// <summary>
    /// Records which building opened the dialog before showing it, so a later Error or button 0 in
    /// the item popup reopens this building's boost dialog.
    /// </summary>
    public void OnClickCafeInactiveBoost()
    {
        OokamiSoundManager.PlaySeOk();
        m_CurrenteBoostItemDialogState = eBoostItemDialogState.CafeBoost;
        ShowItemBoostDialog(ITEM_SECRET_RECIPE_MSTID, ITEM_WONDER_RECIPE_MSTID);
    }
    public void OnClickFarmInactiveBoost()
    {
        OokamiSoundManager.PlaySeOk();
        m_CurrenteBoostItemDialogState = eBoostItemDialogState.FarmBoost;
        ShowItemBoostDialog(ITEM_MIRACLE_LIPOD_MSTID, ITEM_WONDER_LIPOD_MSTID);
    }
    public void OnClickFactoryInactiveBoost()
    {
        OokamiSoundManager.PlaySeOk();
        m_CurrenteBoostItemDialogState = eBoostItemDialogState.FactoryBoost;
        ShowItemBoostDialog(ITEM_GODS_TRICK_MSTID, ITEM_WONDER_TRICK_MSTID);
    }

    /// <summary>
    /// アイテム強化ダイアログを表示
    /// </summary>
    /// <param name="Item1MstId">MasterItem.mstId</param>
    /// <param name="Item2MstId">MasterItem.mstId</param>
    private void ShowItemBoostDialog(int Item1MstId, int Item2MstId)
    {
        // An item counts as usable when CheckUserItem returns more than 0; the flags decide
        // whether each dialog button leads to the use confirmation (ItemUseSet) or to the not-held
        // dialog (NotItemUse).
        if (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().CheckUserItem(Item1MstId) > 0)
        {
            m_isItem1Use = true;
        }else{
            m_isItem1Use = false;
		}
        if (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().CheckUserItem(Item2MstId) > 0)
        {
            m_isItem2Use = true;
        }
        else
        {
			m_isItem2Use = false;
        }

		m_Item1MstData = MasterItem.Get( Item1MstId.ToString() );
		m_Item2MstData = MasterItem.Get( Item2MstId.ToString() );

		// The two false arguments and the null final callback are passed as they stand; only the
		// two item buttons have actions.
		SingletonMonoBehaviour<MenuManager>.Instance.ShowItemBoostDialog
			(
				TextGetter.Get( "Boost_Title_Garden" ), m_Item1MstData.name, m_Item2MstData.name, string.Empty,
                m_isItem1Use, m_isItem2Use,
				false, false, 
				() =>	{ if( m_isItem1Use ){ ItemUseSet( m_Item1MstData ); } else { NotItemUse( m_Item1MstData ); } },
				() =>	{ if( m_isItem2Use ){ ItemUseSet( m_Item2MstData ); } else { NotItemUse( m_Item2MstData ); } },
				null
			);
	}

	/// <summary>
	/// 保持していないときのダイアログ
	/// </summary>
	private void NotItemUse(MasterItem.MasterItemData item) 
	{
		// The not-held dialog's right button goes to the item shop through MoveItemShop and its
		// left button runs Error, which reopens the boost dialog.
		string message = string.Format(TextGetter.Get("Gacha_ErrorShop"), item.name);

		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane(
			TextGetter.Get("Boost_Title_Garden"),
			message,
			MoveItemShop,
			TextGetter.Get( "Dialog_DefaultBtn_Right" ),
			Error,
			TextGetter.Get( "Dialog_DefaultBtn_Left" )
			);
	}
	/// <summary>
	/// Stores a transfer flag under "IsGardenItemBoostTransition" before asking MenuManager to
	/// switch to the item shop; returning true is handed back to the dialog.
	/// </summary>
	private bool MoveItemShop()
	{
		OokamiSoundManager.PlaySeOk();
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("IsGardenItemBoostTransition", 1 );
		SingletonMonoBehaviour<MenuManager>.Instance.ItemBoostTransitionMoveItemShop();
		return true;
	}
	/// <summary>
	/// Reopens the boost dialog for the building in m_CurrenteBoostItemDialogState, which rechecks
	/// item counts and rebuilds both buttons.
	/// </summary>
	private bool Error()
	{
		switch (m_CurrenteBoostItemDialogState)
		{
		case eBoostItemDialogState.CafeBoost:
				OnClickCafeInactiveBoost();
            break;
        case eBoostItemDialogState.FarmBoost:
				OnClickFarmInactiveBoost();
            break;
        case eBoostItemDialogState.FactoryBoost:
				OnClickFactoryInactiveBoost();
            break;
        }
		return true;
    }
    /// <summary>
    /// Puts the held UserItemData under the "ItemData" transfer key, then shows an OK/NG item popup
    /// whose button index picks the action: 0 reopens the building's boost dialog, 1 sends the use
    /// request with scene code 2, and 2 or 3 do nothing.
    /// </summary>
    private void ItemUseSet(MasterItem.MasterItemData item)
    {
        if (item == null)
        {
            return;
        }
		
		UserItemData data = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetUserItem(item.mst_id);
	
		string ItemUseText = string.Format(TextGetter.Get("OtherItem_ItemUseText"), item.name);
		m_PopupMessage = ItemUseText;
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ItemData", data);

		BaseDialog.stDialogEntity dialog = new BaseDialog.stDialogEntity();
		dialog.btnType = BaseDialog.eBtnType.OkNg;
		// The callback returns true for every button index.
		dialog.btnFunc = (i) =>{
			
			switch (i)
			{
			case 0:
			{
				switch (m_CurrenteBoostItemDialogState)
				{
				case eBoostItemDialogState.CafeBoost:
					OnClickCafeInactiveBoost();
					break;
				case eBoostItemDialogState.FarmBoost:
					OnClickFarmInactiveBoost();
					break;
				case eBoostItemDialogState.FactoryBoost:
					OnClickFactoryInactiveBoost();
					break;
				}
			}
				break;
			case 1:
				// OK処理
				SendItemUseAPI(item.mst_id, (int)ITEM_BOOST_GARDEN_SCENECODE);
				break;
			case 2:
				break;
			case 3:
				break;
			}
			
			return true;
		};
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.ItemPopUp, dialog , 0f , 0f , BaseDialog.eTextAnchor.Center);
	}
	
	/// <summary>
	/// Builds the request table from the user id, the item master id as a string and the scene
	/// code; SuccessItemUse and FailedItemUse receive the response.
	/// </summary>
	private void SendItemUseAPI( int mst_item_id, int sceneCode = 0)
	{
		NetworkAPI_UseItem api = new NetworkAPI_UseItem();
		System.Collections.Hashtable ht = new System.Collections.Hashtable();
		ht[ "usr_user_id" ] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
		ht[ "mst_item_id" ] = mst_item_id.ToString();
		ht[ "use_scene_cd" ]= sceneCode;
		
		api.Run(ht,
			        false,
			        this.SuccessItemUse,
			        this.FailedItemUse,
			        true,
			        string.Empty,
			        null,
			        null,
			        true,
			        false,
					false
			        );
		
	}
	
	/// <summary>
	/// Works only when the result holds "use_item"; a response with just "result", or with neither
	/// key, returns without a popup.
	/// </summary>
	private void SuccessItemUse(NetworkAPI_Base api)
	{
		ResponseData response = api.responce;
		Dictionary<string, object> resultData = response.GetResult();
		int item_cd;
		// Both branches that lack "use_item" return, so item_cd is always assigned before the
		// switch below.
		if ((!resultData.ContainsKey("use_item")) && (!resultData.ContainsKey("result")) )
		{
			return;
		}
		else
		{

			if( resultData.ContainsKey("use_item") )
			{
				Dictionary<string, object> useItemData = resultData["use_item"] as Dictionary<string, object>;
				// アイテムの効果を 4:表示のみ、1:ガチャ 2:スタミナ回復 で決める
				item_cd = DataGetter.GetDictDataIntZ( useItemData, "item_cd" );

				m_PopupMessage = DataGetter.GetDictData<string>(useItemData, "item_message", false);

				if( resultData.ContainsKey( "garden_data" ) )
				{
					//値が持っているかどうか
					SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUserGardenOnly(resultData);
					EffectStart();
					BoostStart();
				}
			}
			else
			{
				return;
			}
		}
		// The server item code picks the follow-up: stamina items extend the popup text with
		// before and after values, gacha items go to the gacha screen, and any other code shows
		// the plain success popup.
		switch ((UserItemData.ItemCode)item_cd)
		{
			// スタミナ回復効果アイテム使用成功時処理
		case UserItemData.ItemCode.PORTION:
			// GetUserData supplies the stats before and after the item; the format receives the
			// old points, the new maximum and the new points in that order.
			MyUserData.stPlayerData before;
			MyUserData.stPlayerData after;
			((NetworkAPI_UseItem)api).GetUserData(out before, out after);
			m_PopupMessage += "\n\n" + string.Format(TextGetter.Get("Format_APRecoverMsg"), before.actPt, after.maxActPt, after.actPt);
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, m_PopupMessage);
			break;
			
			// ガチャ効果アイテム使用成功時処理
			
		case UserItemData.ItemCode.GACHA:
			// No popup is shown for gacha items; the screen transition replaces it.
			ScreenTransitions( SceneManager.eScreenState.GachaMenu2 ,true );
			break;
			
			// 表示だけの場合はアイテム使用成功ポップアップ表示
		case UserItemData.ItemCode.ITEM:
		default:
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane( string.Empty, m_PopupMessage );
			break;
		}
		
		
	}
	
	/// <summary>
	/// Left empty; the tap guard is not involved in the item-use path.
	/// </summary>
	private void FailedItemUse(NetworkAPI_Base api)
	{
		// ポップアップ表示前にサーバーエラーが出ている可能性あり Tips対応
	}
	
	/// <summary>
	/// カフェ収集完了イベント
	/// </summary>
	/// <param name="api"></param>
	private void OnSuccessGardenFinishCafe(NetworkAPI_Base api)
	{
		// The rank-up message is kept for a later ShowRankUpDialog, collect time and the gather
		// flag for object 1 are updated from the response, the cafe local push is rescheduled, and
		// the collect effect starts on slot 0 with the reward message.
		NetworkAPI_GardenFinish fapi = (NetworkAPI_GardenFinish)api;
		m_rankupMsg = fapi.m_rankupMsg;
		SingletonMonoBehaviour<PlayerManager>.Instance.UpdateCollectTime(1, fapi.m_IsGatherFlag , fapi.m_NextDate );
		SingletonMonoBehaviour<LocalPushManager>.Instance.SetLocalPushGardenCafe();
		CollectEffectStart(0,fapi.m_Message);
	}
	/// <summary>
	/// Only the tap guard is closed, so the gather effect and flag stay as they were and the player
	/// can tap again.
	/// </summary>
	private void OnErrorGardenFinishCafe(NetworkAPI_Base api)
	{
		// エラー発生
		SingletonMonoBehaviour<MenuManager>.Instance.CloseTapGuard();
	}
	/// <summary>
	/// 農場収集完了イベント
	/// </summary>
	/// <param name="api"></param>
	private void OnSuccessGardenFinishFarm(NetworkAPI_Base api)
	{
		NetworkAPI_GardenFinish fapi = (NetworkAPI_GardenFinish)api;
		m_rankupMsg = fapi.m_rankupMsg;
		SingletonMonoBehaviour<PlayerManager>.Instance.UpdateCollectTime(2, fapi.m_IsGatherFlag , fapi.m_NextDate );
		SingletonMonoBehaviour<LocalPushManager>.Instance.SetLocalPushGardenFarm();
		CollectEffectStart(1,fapi.m_Message);
    }
	private void OnErrorGardenFinishFarm(NetworkAPI_Base api)
	{
		// エラー発生
		SingletonMonoBehaviour<MenuManager>.Instance.CloseTapGuard();
	}
	/// <summary>
	/// 工房収集完了イベント
	/// </summary>
	/// <param name="api"></param>
	private void OnSuccessGardenFinishFactory(NetworkAPI_Base api)
	{
		NetworkAPI_GardenFinish fapi = (NetworkAPI_GardenFinish)api;
		m_rankupMsg = fapi.m_rankupMsg;
		SingletonMonoBehaviour<PlayerManager>.Instance.UpdateCollectTime(3, fapi.m_IsGatherFlag , fapi.m_NextDate );
		SingletonMonoBehaviour<LocalPushManager>.Instance.SetLocalPushGardenFactory();
		CollectEffectStart(2,fapi.m_Message);
    }
	private void OnErrorGardenFinishFactory(NetworkAPI_Base api)
	{
		// エラー発生
		SingletonMonoBehaviour<MenuManager>.Instance.CloseTapGuard();
	}

	/// <summary>
	/// Fades the cover sprite alpha from 0 to 0.5 over 0.3 seconds, calling UpdateHandler by name
	/// on each iTween update, and hides every live building effect so none show during the
	/// transition.
	/// </summary>
	public override void ScreenOut( BaseMenu.OnComplete _callback )
	{
		m_SpriteScreenLap.enabled = true;
		m_SpriteScreenLap.alpha = 0;
		Hashtable ht = new Hashtable();
		ht.Add( "from", 		0.0f );
		ht.Add( "to", 			0.5f );
		ht.Add( "time", 		0.3f );
		ht.Add( "onupdate", 	"UpdateHandler" );
		ht.Add( "oncomplete", "CompleteScreenOutHandler" );
		ht.Add( "oncompleteparams", 	_callback );
		iTween.ValueTo( gameObject, ht );
		// Effects are only deactivated here, not ended, so ScreenIn can reactivate the same
		// objects.
		for( int i=0; i < 3; ++ i )
		{
			if( m_Effect[i] != null )
			{
				m_Effect[i].gameObject.SetActive( false );
			}
		}
	}

	/// <summary>
	/// Fades the cover sprite from 0.5 back to 0 over 0.3 seconds, then CustomCompScreenInHandler
	/// finishes the entry.
	/// </summary>
	public override void ScreenIn( BaseMenu.OnComplete _callback )
	{
		Hashtable ht = new Hashtable();
		ht.Add( "from", 		0.5f );
		ht.Add( "to", 			0.0f );
		ht.Add( "time", 		0.3f );
		ht.Add( "onupdate", 	"UpdateHandler" );
		ht.Add( "oncomplete", "CustomCompScreenInHandler" );
		ht.Add( "oncompleteparams", 	_callback );
		iTween.ValueTo( gameObject, ht );
		// Only effects whose building is still collectable are reactivated; others stay hidden
		// until EffectStart or a collect replaces them.
		int[] GardenObjectNo = new int[3] { 1, 2, 3 }; // 左から カフェ、農場、工房
		for( int i=0; i < 3; ++ i )
		{
			CollectObjectData data = SingletonMonoBehaviour<PlayerManager>.Instance.GetGardenObjectData( GardenObjectNo[i] );
			if( m_Effect[i] != null && data.m_GatherFlag )
			{
				m_Effect[i].gameObject.SetActive( true );
			}
		}
	}
	/// <summary>
	/// After fade-in the cover is disabled and its alpha reset to 1, the base enable step runs,
	/// gather effects are refreshed, and the transition callback runs last.
	/// </summary>
	private void CustomCompScreenInHandler( BaseMenu.OnComplete _callback )
	{
		m_SpriteScreenLap.enabled = false;
		m_SpriteScreenLap.alpha = 1.0f;
		this.InitializeEnable();
		EffectStart();
		_callback();
	}
	/// <summary>
	/// Receives each tweened alpha value from iTween in both directions.
	/// </summary>
	private void UpdateHandler( float value )
	{
		m_SpriteScreenLap.alpha = value;
	}



	/// <summary>
	/// 集計エフェクトを出す
	/// </summary>
	/// <param name="objectNo">エフェクト位置</param>
	/// <param name="message">孫のメッセージ</param>
	private void CollectEffectStart(int objectNo,string message)
	{//集計時はInactiveBoostになる
        // Drops a one-time boost marker, ends the slot's gather effect, stores the slot and
        // message for CollectEffectEndAction, then starts the collect effect at the same position;
        // the old effect reference is overwritten, so EffectStart cannot start a gather effect
        // here while the collect effect plays.
        BoostEffectClose(objectNo); 
		m_Effect[ objectNo ].EffectEnd();
		m_TempObjectNo = objectNo;
		m_TempGetMessage = message;
		Vector3 EffectPos = m_CollectEffectPos[m_TempObjectNo].transform.localPosition;
		// CollectEffectEndAction runs when this effect finishes and reads m_TempObjectNo, so only
		// one collection should be in progress; the tap guard from the click handlers blocks
		// others.
		m_Effect[ m_TempObjectNo ] = SingletonMonoBehaviour<EffectManager>.Instance.UIEffectStart( SingletonMonoBehaviour<SceneManager>.Instance.GetUIEffectBase(), EffectManager.e2DEffectCode.GardenCollect, EffectPos, this.CollectEffectEndAction );
	}
	/// <summary>
	/// 集計可能逆算Popup
	/// </summary>
	/// <param name="param"></param>
	private void NoCollectPopup(int param)
	{
		// param is a garden object number 1–3; the wait is the object's gather time minus the
		// local clock, and only its hour, minute and second components are used.
		CollectObjectData CafeData = SingletonMonoBehaviour<PlayerManager>.Instance.GetGardenObjectData(param);
		System.TimeSpan TimeCount = CafeData.m_GatherTime - System.DateTime.Now;
		string TimeCountString = string.Empty;
		
		// Hours and minutes appear when non-zero and seconds only when both are zero: 1h 5m 30s
		// gives "1" hour text "5" minute text, 0h 0m 42s gives "42" second text, and a zero or
		// negative sum gives "0" second text.
		if( TimeCount.Hours+TimeCount.Minutes+TimeCount.Seconds > 0 )
		{
			if( TimeCount.Hours > 0 )
			{
				TimeCountString += string.Format( "{0}{1}", TimeCount.Hours,TextGetter.Get( "Text_Hour" ) );
			}
			if( TimeCount.Minutes > 0 )
			{
				TimeCountString += string.Format( "{0}{1}", TimeCount.Minutes,TextGetter.Get( "Text_Minute" ) );
			}
			if( TimeCount.Hours <= 0 && TimeCount.Minutes <= 0 )
			{
				TimeCountString += string.Format( "{0}{1}", TimeCount.Seconds,TextGetter.Get( "Text_Second" ) );
			}
		}
		else
		{
			TimeCountString += string.Format( "{0}{1}", 0,TextGetter.Get( "Text_Second" ) );
		}
		string message = string.Format( TextGetter.Get( "GardenMenu_NextCollect" ), TimeCountString );
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane( CafeData.m_Name, message);
	}
	/// <summary>
	/// Enables or disables every collider in m_ColliderList together.
	/// </summary>
	private void SetAllCollider(bool param)
	{
		foreach(BoxCollider boxCol in m_ColliderList)
		{
			boxCol.enabled = param;
		}
	}
	/// <summary>
	/// Clears the finished collect effect so the slot can get a new gather effect, lifts the tap
	/// guard set at the tap, and maps the slot back to its garden object number (0→1, 1→2, 2→3) to
	/// title the reward popup.
	/// </summary>
	private void CollectEffectEndAction()
	{
		m_Effect[ m_TempObjectNo ].EffectEnd();
		m_Effect[ m_TempObjectNo ] = null;
		SingletonMonoBehaviour<MenuManager>.Instance.CloseTapGuard();
		int GardenNo = 0;
		// A slot outside 0–2 leaves GardenNo at 0.
		switch( (eEffectIndex)m_TempObjectNo )
		{
		case eEffectIndex.Cafe:
			GardenNo = 1;
			break;
		case eEffectIndex.Factory:
			GardenNo = 3;
			break;
		case eEffectIndex.Farm:
			GardenNo = 2;
			break;
		}

		CollectObjectData GardenObjData = SingletonMonoBehaviour<PlayerManager>.Instance.GetGardenObjectData(GardenNo);

		// チュートリアルダイアログ表示の場合
		if (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorialCategory((uint)TutorialManager.eTutorialCategory.GardenTutorial))
		{
			// In the tutorial the popup's OK advances the tutorial, and the coroutine moves the
			// pointer onto the popup button once it has finished animating; the rank-up check is
			// skipped on this path.
			m_PopupCode = SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnScroll
				(GardenObjData.m_Name, m_TempGetMessage, () =>
					{
						CallbackNextTutorial();
						return true;
					}
					, null, BaseDialog.eTextAnchor.Left);
			StartCoroutine(TutorialPopupTargetSet());
		}
		else
		{
			// Otherwise the level is read again when the popup closes; if it differs from the
			// level saved at tap time, input is blocked and the rank-up sequence runs.
			m_PopupCode = SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnScroll(GardenObjData.m_Name, m_TempGetMessage, () =>
			{
				// この値を更新しないとcafeInfo表示がうまく動かないので必ずしてね
				m_userLevel = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().Level;
				// この値を見て常に動きを行っているので必ずしてね
				if (m_beforeLevel != m_userLevel)
				{
					SingletonMonoBehaviour<MenuManager>.Instance.ShowTapGuard();
					StartCoroutine(AllEndUpdateExpLabelProc(true));
				}
				return true;
			},
			null , BaseDialog.eTextAnchor.Left);
		}
		// Cleared after the popup is shown; the popup callbacks do not read these fields.
		m_TempObjectNo = -1;
		m_TempGetMessage = null;
	}


	/// <summary>
	/// 経験値を一発キメる
	/// </summary>
	/// <returns>The EXP proc.</returns>
	IEnumerator  AllEndUpdateExpLabelProc(bool LevelUp)
	{

		// With LevelUp true, the rank-up animation finishes first, then the tap guard shown before
		// the coroutine is closed and the rank-up dialog shows both levels with the message kept
		// from the finish response.
		if(LevelUp)
		{
			yield return StartCoroutine(LevelUpAnim());
			SingletonMonoBehaviour<MenuManager>.Instance.CloseTapGuard();
			// level upの通知, 黒背景
			if(m_beforeLevel != m_userLevel)
			{
				SingletonMonoBehaviour<MenuManager>.Instance.ShowRankUpDialog(m_beforeLevel, m_userLevel, m_rankupMsg, () =>{});
			}
				
		}
	}
	/// <summary>
	/// Starts the rank-up effect at the origin; its completion callback sets finish and destroys
	/// the effect. The voice plays after 1.5 seconds, then the loop waits one frame at a time until
	/// the effect has finished.
	/// </summary>
	private IEnumerator LevelUpAnim()
	{
		bool finish = false;

		m_TmpEffect = SingletonMonoBehaviour<EffectManager>.Instance.UIEffectStart(SingletonMonoBehaviour<SceneManager>.Instance.GetUIEffectBase(), EffectManager.e2DEffectCode.UserRankup, new Vector3(0.0f, 0.0f, 0.0f), () =>
		{
			finish = true;
			GameObject.Destroy(m_TmpEffect.gameObject);
			m_TmpEffect = null;

		});
		// If the effect ends within this 1.5 seconds, the voice still plays and the loop below
		// exits at once.
		yield return new WaitForSeconds(1.5f);

		VoiceManager.PlayVoiceOneShot("mypageCommonVoice", "RankUpVoice", 0.0f, 0.0f);
		while (!finish)
		{
			yield return null;
		}


	}
	
	/// <summary>
	/// ピクチャータイプスキ
	/// </summary>
	private void PictureTipsCallback()
	{
		// 更新
		EffectStart();
		// Refreshes gather effects and boost markers together, the same pair SuccessItemUse runs
		// after garden data changes.
		BoostStart();
	}

   


    //-----------------------------------------------------
    // チュートリアル関連
    //-----------------------------------------------------
    /// <summary>庭のチュートリアル誘導</summary>
    public void OnClickTutorial()
    {
        // Taps are ignored while a step's zoom-in has not completed.
        if (!m_isTap)
            return;
        CallbackNextTutorial();
    }

    /// <summary>
    /// Waits each frame until the reward popup's animation ends so its button position is final,
    /// swaps the cafe pointer for the popup pointer, and sets m_isNextTutorial again so the popup's
    /// OK reaches CallbackNextTutorial.
    /// </summary>
    IEnumerator TutorialPopupTargetSet()
    {
        SubDialog popup = SingletonMonoBehaviour<MenuManager>.Instance.GetPopupInstance(m_PopupCode) as SubDialog;
		while (!popup.AnimationFinish)
        {
            yield return null;
        }
        
        
        m_objTutorialTurgets[(int)eTutorialTarget.Cafe].SetActive(false);
        // The popup pointer takes the button's world position and is then raised 50 units in local
        // Y so it sits above the button.
        m_objTutorialTurgets[(int)eTutorialTarget.Popup].transform.SetWorldPos(popup.btnCenter.transform.GetWorldPos());
        m_objTutorialTurgets[(int)eTutorialTarget.Popup].transform.SetPosY
        (
            m_objTutorialTurgets[(int)eTutorialTarget.Popup].transform.GetPosY() + 50
        );
        m_objTutorialTurgets[(int)eTutorialTarget.Popup].SetActive(true);
        m_isNextTutorial = true;
		
    }

    /// <summary>
    /// Each call advances one step and sets up that step's message, pointers and field position;
    /// the message key comes from the format with the step as two digits, e.g. step 4 gives "04".
    /// </summary>
    private void CallbackNextTutorial()
    {
        if (!m_isNextTutorial)
            return;
        // Read before incrementing, but the index used in every message is the incremented value.
        string strMessageTemp = TextGetter.Get("Format_TutorialGarden_Message");

        // The switch below receives the new value, so a call made at step 2 sets up
        // GardenTutorial03.
        m_TutorialIndex++;

		switch( (eTutorialIndex)m_TutorialIndex )
        {
            case eTutorialIndex.GardenTutorial01:
                // メッセージ枠OFF->メッセージON
                m_objTutorialField.transform.SetPosY(-300f);
                // Steps with a message clear m_isTap and start a zoom on the field sprite;
                // ZoomInComplete and HeightZoomInComplete set m_isTap back to true.
                OokamiUtil.SetLabelTutorial
				(
					m_lblTutorialMessage, 
					TextGetter.Get( string.Format( strMessageTemp , m_TutorialIndex.ToString("00") )), 
                    UtilColor.BrownFont
					);
                m_objTutorialField.SetActive(true);
                m_isTap = false;
                Util.ZoomIn(m_objTutorialFieldSprite, this.gameObject);
                break;
            case eTutorialIndex.GardenTutorial02:
                m_objTutorialField.transform.SetPosY(-300f);
                OokamiUtil.SetLabelTutorial
				(
					m_lblTutorialMessage,
					TextGetter.Get(string.Format(strMessageTemp, m_TutorialIndex.ToString("00"))),
					UtilColor.BrownFont
					);
                m_objTutorialField.SetActive(true);
                m_isTap = false;
                Util.HeightZoomIn(m_objTutorialFieldSprite, this.gameObject);
				break;
            // Hides the message field, shows the cafe pointer and blocks advancing, so the
            // tutorial waits for the player to collect the cafe; collection leads through
            // CollectEffectEndAction and TutorialPopupTargetSet to the next step.
            case eTutorialIndex.GardenTutorial03:
                m_objTutorialField.SetActive(false);
                m_objTutorialTurgets[(int)eTutorialTarget.Cafe].SetActive(true);
                m_isNextTutorial = false;
                break;
            // Reached from the reward popup's OK; the popup pointer is hidden and three pointers
            // are shown together.
            case eTutorialIndex.GardenTutorial04:
                m_objTutorialTurgets[(int)eTutorialTarget.Popup].SetActive(false);
                m_objTutorialField.transform.SetPosY(0f);
                OokamiUtil.SetLabelTutorial
				(
					m_lblTutorialMessage,
					TextGetter.Get(string.Format(strMessageTemp, m_TutorialIndex.ToString("00"))),
					UtilColor.BrownFont
					);
                m_objTutorialField.SetActive(true);
                m_isTap = false;
                Util.HeightZoomIn(m_objTutorialFieldSprite, this.gameObject);
                m_objTutorialTurgets[(int)eTutorialTarget.Cafe02].SetActive(true);
                m_objTutorialTurgets[(int)eTutorialTarget.Factry].SetActive(true);
                m_objTutorialTurgets[(int)eTutorialTarget.Field].SetActive(true);
                break;
            case eTutorialIndex.GardenTutorial05:
                OokamiUtil.SetLabelTutorial
                (
                    m_lblTutorialMessage,
                    TextGetter.Get(string.Format(strMessageTemp, m_TutorialIndex.ToString("00"))),
                    UtilColor.BrownFont
                    );
                // Every entry of m_objTutorialTap is activated; the array is serialized without a
                // fixed size.
                for (int i = 0; i < m_objTutorialTap.Length; i++)
                {
                    m_objTutorialTap[i].SetActive(true);
                }
                m_isTap = false;
                Util.HeightZoomIn(m_objTutorialFieldSprite, this.gameObject);
                m_objTutorialTurgets[(int)eTutorialTarget.Cafe02].SetActive(false);
                m_objTutorialTurgets[(int)eTutorialTarget.Factry].SetActive(true);
                m_objTutorialTurgets[(int)eTutorialTarget.Field].SetActive(false);
                break;
            case eTutorialIndex.GardenTutorial06:
                m_objTutorialField.transform.SetPosY(-450);
                OokamiUtil.SetLabelTutorial
                (
                    m_lblTutorialMessage,
                    TextGetter.Get(string.Format(strMessageTemp, m_TutorialIndex.ToString("00"))),
                    UtilColor.BrownFont
                    );
                m_isTap = false;
                Util.HeightZoomIn(m_objTutorialFieldSprite, this.gameObject);
                m_objTutorialTurgets[(int)eTutorialTarget.Cafe02].SetActive(true);
                m_objTutorialTurgets[(int)eTutorialTarget.Factry].SetActive(false);
                m_objTutorialTurgets[(int)eTutorialTarget.Field].SetActive(false);
                break;
            case eTutorialIndex.GardenTutorial07:
                m_objTutorialField.transform.SetPosY(0);
                OokamiUtil.SetLabelTutorial
                (
                    m_lblTutorialMessage,
                    TextGetter.Get(string.Format(strMessageTemp, m_TutorialIndex.ToString("00"))),
                    UtilColor.BrownFont
                    );
                m_isTap = false;
                Util.HeightZoomIn(m_objTutorialFieldSprite, this.gameObject);
                m_objTutorialTurgets[(int)eTutorialTarget.Cafe02].SetActive(false);
                m_objTutorialTurgets[(int)eTutorialTarget.Factry].SetActive(false);
                m_objTutorialTurgets[(int)eTutorialTarget.Field].SetActive(true);
                break;
            case eTutorialIndex.GardenTutorial08:
                m_objTutorialField.transform.SetPosY(-300f);
                m_isTap = false;
                Util.HeightZoomIn(m_objTutorialFieldSprite, this.gameObject);
                OokamiUtil.SetLabelTutorial
                (
                    m_lblTutorialMessage,
                    TextGetter.Get(string.Format(strMessageTemp, m_TutorialIndex.ToString("00"))),
                    UtilColor.BrownFont
                    );
                m_objTutorialTurgets[(int)eTutorialTarget.Field].SetActive(false);
                m_objTutorialTurgets[(int)eTutorialTarget.Strengthening].SetActive(true);
                break;
            case eTutorialIndex.GardenTutorial09:
                m_objTutorialField.transform.SetPosY(-300f);
                m_isTap = false;
                Util.HeightZoomIn(m_objTutorialFieldSprite, this.gameObject);
                OokamiUtil.SetLabelTutorial
                (
                    m_lblTutorialMessage,
                    TextGetter.Get(string.Format(strMessageTemp, m_TutorialIndex.ToString("00"))),
                    UtilColor.BrownFont
                    );
                m_objTutorialTurgets[(int)eTutorialTarget.Strengthening].SetActive(false);
                // The build pointer is moved to the header's world Y, then 25 units lower in local
                // Y.
                m_objTutorialTurgets[(int)eTutorialTarget.Build].transform.SetWorldPosY(
                    SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().transform.GetWorldPosY() );
                m_objTutorialTurgets[(int)eTutorialTarget.Build].transform.SetPosY(
                m_objTutorialTurgets[(int)eTutorialTarget.Build].transform.GetPosY() - 25.0f );
                m_objTutorialTurgets[(int)eTutorialTarget.Build].SetActive(true);
                break;
            case eTutorialIndex.GardenTutorial10:
                m_objTutorialField.transform.SetPosY(-300f);
                m_isTap = false;
                Util.HeightZoomIn(m_objTutorialFieldSprite, this.gameObject);
                OokamiUtil.SetLabelTutorial
                (
                    m_lblTutorialMessage,
                    TextGetter.Get(string.Format(strMessageTemp, m_TutorialIndex.ToString("00"))),
                    UtilColor.BrownFont
                    );
                m_objTutorialTurgets[(int)eTutorialTarget.Build].SetActive(false);
                break;
            // Hides the tutorial objects and saves the garden tutorial category as done through
            // TutorialManager.
            case eTutorialIndex.GardenTutorialFinish:
                m_objTutorialField.SetActive(false);
                m_objTutorial.SetActive(false);
                SingletonMonoBehaviour<TutorialManager>.Instance.SaveTutorial((uint)TutorialManager.eTutorialCategory.GardenTutorial);
                break;
            // Any step past Finish only hides the tutorial root.
            default:
                m_objTutorial.SetActive(false);
                break;
        }

        // When no field sprite zoom can run (the object is missing, inactive or has no UISprite),
        // taps are allowed at once, so advancing does not wait on a completion handler.
        if (m_objTutorialFieldSprite == null ||
            m_objTutorialFieldSprite.activeSelf == false ||
            m_objTutorialFieldSprite.GetComponent<UISprite>() == null )
        {
            m_isTap = true;
        }
    }

    /// <summary>
    /// Completion handler for the ZoomIn used in step 01; lets OnClickTutorial advance again.
    /// </summary>
    private void ZoomInComplete()
    {
        m_isTap = true;
    }

    /// <summary>
    /// Completion handler for the HeightZoomIn used from step 02 onward; lets OnClickTutorial
    /// advance again.
    /// </summary>
    private void HeightZoomInComplete()
    {
        m_isTap = true;
    }
    
}
