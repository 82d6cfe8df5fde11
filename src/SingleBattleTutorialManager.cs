/*
 * Runs a scripted battle tutorial as a chain of steps. TutorialStart loads the step rows for a
 * class id and starts TutorialLoop, which follows each row's next id and runs Init for every step.
 * Init plays the step's voice or battle effect, passes unit changes and auto actions to the
 * registered callbacks, shows an optional effect, picture, pointer arrows, tap marker and
 * typewritten message, then waits for a tap before hiding them. Taps reach the counter Init polls
 * through the collider built in Start. Load flags set before asynchronous loads and cleared in
 * their callbacks let Init wait for resources.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SingleBattleTutorialManager : SingletonMonoBehaviour<SingleBattleTutorialManager>{
	/// <summary>
	/// Y offsets that GetMessagePositionY adds to POSITION_WINDOW_MARGIN for placement codes 1 to
	/// 5.
	/// </summary>
	private const int POSITION_TOP = -60;
	private const int POSITION_MIDDLE_TOP = -220;
	private const int POSITION_MIDDLE = -380;
	private const int POSITION_MIDDLE_BOTTOM = -540;
	private const int POSITION_BOTTOM = -700;
	private const int POSITION_WINDOW_MARGIN = -80;
	/// <summary>
	/// An effect name equal to this skips loading, but Init still runs the effect's start and
	/// finish waits, so the step becomes a timed pause.
	/// </summary>
	private const string CONST_EFFECT_DUMMY_NAME = "wait";
	private const float LOOK_EFFECT_OFFSET = -70f;
    public const string VOICE_PRINCESS_1 = "QuestClearVoicePrincess";
    public const string VOICE_PRINCESS_2 = "RankUpVoice";
    public const string VOICE_PRINCESS_3 = "unitStory_100_0010";
    public const string VOICE_LEADER_1 = "unitStory_109701_0012";
    public const int FERISHIA_UNIT_ID = 125601;
	public enum eMessageType{
		None = 0,
		Left,
		Right,
		Num
	}
	public enum eMessageWindowPosition{
		None = 0,
		Top,
		MiddleTop,
		Middle,
		MiddleBottom,
		Bottom,
		Num
	}
    /// <summary>
    /// Init picks these by index: 2 for voicePrincess1, 3 for voicePrincess2, 0 for voicePrincess3
    /// and 1 for voiceLeader1.
    /// </summary>
    public readonly string[] voiceArray = new string[] {
        "voice_story_common100", // プリンセスのvoiceファイル名
        "voice_story_common109701", // リーダーのvoiceファイル名
        "questCommonVoice", // クエスト系のvoiceファイル名
        OokamiConst.CONST_MYPAGE_COMMON_VOICE_BUNDLENAME // ランクアップなど、マイページ系のvoiceファイル名
    };
	/// <summary>
	/// In Init, player codes above SpecialCd (80) choose a voice or battle effect, and FadeIn has
	/// no case there. Codes 1 to 80 go to the unit change callback minus one, so Player1 (1)
	/// arrives as 0.
	/// </summary>
	public enum ePlayerCdSpecial{
		None = 0,
		Player1,
		Player2,
		Player3,
		Player4,
		SpecialCd = 80,
		voicePrincess1,
		voicePrincess2,
		voicePrincess3,
		voiceLeader1,
        voiceFerishia1,
        voiceFerishia2,
        voiceFerishia3,
		FadeIn = 90,
		WinCondition ,
		BattleStart ,
		Clear,
		Num
	}
	/// <summary>
	/// Init copies each step's nonzero tap_cd into TapCd; this class only records it.
	/// </summary>
	public enum eTapCd{
		None = 0,
		Single,
		Long,
		Num
	}
	[SerializeField] private GameObject m_tutorialCollider = null;
	[SerializeField] private GameObject m_unitMessageWindow= null;
	[SerializeField] private GameObject m_unitMessageWindowRight= null;
	[SerializeField] private GameObject m_rootWindow = null;
	[SerializeField] private GameObject m_rootCollider = null;
	[SerializeField] private GameObject m_rootTapEffect = null;
	[SerializeField] private GameObject m_rootLookEffect = null;
	[SerializeField] private GameObject m_rootEffect = null;
	[SerializeField] private GameObject m_rootImage = null;
	[SerializeField] private GameObject m_TapEffect = null;
	[SerializeField] private GameObject m_LookEffect = null;
	[SerializeField] private UITexture m_descTexture = null;

	private TutorialCollider m_collider = null;
	private TutorialUnitMessageWindow m_window = null;
	/// <summary>
	/// Init resets this to 0 before its tap wait, and any TapCountAdd call with a positive value
	/// ends the wait.
	/// </summary>
	private int m_tapCount = 0;
	public bool isTurnEffect = false;
	private List<MasterFrontLineTutorial.MasterFrontLineTutorialData> m_masterDataList = null;
	private bool m_isTapEffect = false;
	private GameObject m_tapEffectObject = null;
	/// <summary>
	/// Pool of pointer holders that grows on demand and is reused by later steps; each holder is an
	/// empty parent with the look effect placed LOOK_EFFECT_OFFSET below it.
	/// </summary>
	private List<GameObject> m_lookObjectList = null;
	private ResourceObj m_descImageResource = null;
	private bool m_isImageLoading = false;
	private ResourceObj m_effectResource = null;
	private bool m_isLoadEffect = false;
	private GameObject m_objEffect = null;
	private GameObject m_cloneEffect = null ;
	/// <summary>
	/// Cleared when a step has no next id, which ends TutorialLoop after that step finishes.
	/// </summary>
	private bool m_tutorialLoop = false;
	private GameObject m_LookEffectObject = null;
	private string m_WinConditionText = null;
	/// <summary>
	/// Every message window shown so far, kept after its step so TapCountAdd can forward each tap
	/// to all of them.
	/// </summary>
	private List<TutorialUnitMessageWindow> m_listMessageWindow;
	private System.Action<int> callbackUnitChange = null;
	private System.Action<int> callbackEndGame = null;
	private System.Action<int> callbackAutoAction = null;
	
	public bool isTutorial { get; private set; }
	public eTapCd TapCd { get; private set; }

	/// <summary>
	/// Builds the tap collider and the single reused tap marker once. The collider root stays
	/// hidden until TutorialStart, so Start must run before a tutorial begins.
	/// </summary>
	void Start(){
		m_lookObjectList = new List<GameObject>();
		GameObject go = UnityEngine.Object.Instantiate(m_tutorialCollider) as GameObject;
		go.transform.AttachParent(m_rootCollider.transform);
		go.transform.SetPos(Vector3.zero);
		go.SetActive(true);
		m_collider = go.GetComponent<TutorialCollider>();
		m_collider.SetTapCallBack(TutorialColliderTap);
		m_rootCollider.SetActive(false);

		go = UnityEngine.Object.Instantiate(m_TapEffect) as GameObject;
		go.transform.AttachParent(m_rootTapEffect);
		go.transform.SetPos(Vector3.zero);
		// Gives the marker and all its children the root's layer, so they render with that root.
		SetLayer(go,m_rootTapEffect.layer);
		go.SetActive(false);
		m_tapEffectObject = go;
		m_rootWindow.SetActive(true);
		m_listMessageWindow = new List<TutorialUnitMessageWindow> ();
	}

	public void SetupCallbackEndTutorial(System.Action<int> callback)
	{
		this.callbackEndGame = callback;
	}
	public void SetupCallbackUnitChange(System.Action<int> callback){
		this.callbackUnitChange = callback;
	}
	public void SetupCallbackAutoAction(System.Action<int> callback){
		this.callbackAutoAction = callback;
	}

	/// <summary>
	/// The win condition text is stored for a later WinCondition step. Because the loop coroutine
	/// belongs to SceneManager, deactivating this object when the tutorial ends does not stop it.
	/// </summary>
	public void TutorialStart(long classId , string winconditionText = "" ){
		isTutorial = true;
		m_WinConditionText = winconditionText;
		LoadTutorialMaster(classId);
		m_rootCollider.SetActive(true);
		SceneManager.Instance.StartCoroutine(TutorialLoop());
	}

	IEnumerator TutorialLoop()
	{
		m_tutorialLoop = true;
		// The class's first row only gives the starting id; every later step comes from the
		// previous row's next_mst_fl_tutorial_id, not from list order.
		long tutorialId = m_masterDataList[0].mst_fl_tutorial_id;
		while( m_tutorialLoop)
		{
			MasterFrontLineTutorial.MasterFrontLineTutorialData md = 
				MasterFrontLineTutorial.Get(tutorialId.ToString ());
			
			yield return SceneManager.Instance.StartCoroutine(Init(md));
            // Code 1 ends the tutorial by passing 2200 to the end callback, and code 2 passes -1.
            // With code 1 and no callback set, the loop goes on to the next-id check instead.
            if (md.next_tutorial_cd > 0)
            {
                if (md.next_tutorial_cd == 1)//チュートリアル終了
                {
                    if( callbackEndGame  != null)
                    {
                        isTutorial = false;
                        callbackEndGame(2200);
                        gameObject.SetActive(false);
                        break;
                    }
                }
                else if (md.next_tutorial_cd == 2)//中断
                {
                    callbackEndGame(-1);
                    gameObject.SetActive(false);
                    break;
                }
            }

			// A next id of zero or less runs no further steps.
			if( md.next_mst_fl_tutorial_id > 0)
			{
				tutorialId = md.next_mst_fl_tutorial_id;
			}else{
				m_tutorialLoop = false;
			}			

		}
		SceneManager.Instance.StartCoroutine(ReleaseResource());				 
	}

	/// <summary>
	/// Runs one step in a fixed order: tap code, player code, auto action, effect, picture,
	/// pointers, tap marker, message, then the tap wait and cleanup. Each part waits for its own
	/// load or animation before the next one starts.
	/// </summary>
	IEnumerator Init(MasterFrontLineTutorial.MasterFrontLineTutorialData masterData){
		
		// Resets the collider to zero points; the step's own tap points are set just before the
		// tap wait.
		m_collider.SetCollider(Vector2.zero,Vector2.zero);
		// A tap_cd of 0 keeps the previous step's TapCd.
		if( masterData.tap_cd > 0){
			TapCd = (eTapCd)masterData.tap_cd;
		}
						
		if( masterData.player_cd > 0){
			// Example: player_cd 83 is voicePrincess3 and plays index 0 of voiceArray; player_cd 2
			// calls the unit change callback with 1.
			if( masterData.player_cd > (int)ePlayerCdSpecial.SpecialCd){
				switch(masterData.player_cd){
					case (int)ePlayerCdSpecial.voicePrincess1:
					{
                        VoiceManager.PlayVoiceOneShot(voiceArray[2], VOICE_PRINCESS_1, 0f, 0f);
						break;
					}
					case (int)ePlayerCdSpecial.voicePrincess2:
					{
                        VoiceManager.PlayVoiceOneShot(voiceArray[3], VOICE_PRINCESS_2, 0f, 0f);
						break;
					}
					case (int)ePlayerCdSpecial.voicePrincess3:
					{
                        VoiceManager.PlayVoiceOneShot(voiceArray[0], VOICE_PRINCESS_3, 0f, 0f);
						break;
					}
					case (int)ePlayerCdSpecial.voiceLeader1:
					{
                        VoiceManager.PlayVoiceOneShot(voiceArray[1], VOICE_LEADER_1, 0f, 0f);
						break;
					}
                	case (int)ePlayerCdSpecial.voiceFerishia1:
					{
                        VoiceManager.PlayVoiceOneShot(FERISHIA_UNIT_ID, OokamiConst.eVoiceGroup.VoiceBattleStart, 0f, 0f);
						break;
					}
                	case (int)ePlayerCdSpecial.voiceFerishia2:
					{
                        VoiceManager.PlayVoiceOneShot(FERISHIA_UNIT_ID, OokamiConst.eVoiceGroup.VoiceSoulUp, 0f, 0f);
						break;
					}
                	case (int)ePlayerCdSpecial.voiceFerishia3:
					{
                        VoiceManager.PlayVoiceOneShot(FERISHIA_UNIT_ID, OokamiConst.eVoiceGroup.VoiceAwakening, 0f, 0f);
						break;
					}
					// The three effect cases hold the step, checking once a frame until the effect
					// manager reports its effect finished.
					case (int)ePlayerCdSpecial.WinCondition:
					{
						GuildBattleEffectManager.Instance.PlayWinCondition(m_WinConditionText);
						while (GuildBattleEffectManager.Instance.IsPlaying(GuildBattleEffectManager.eEffectCtrl.SingleBattleWinCondition) == true) // 演出中である
						{
							yield return null;
						}
						break;
					}
					case (int)ePlayerCdSpecial.BattleStart:
					{
						GuildBattleEffectManager.Instance.PlaySingleBattleStart();
						while (GuildBattleEffectManager.Instance.IsPlaying(GuildBattleEffectManager.eEffectCtrl.SingleBattleStart) == true) {                    
							yield return null;
						}
						break;
					}
					case (int)ePlayerCdSpecial.Clear:
					{
						GuildBattleEffectManager.Instance.PlayBattleClear();	
						while (GuildBattleEffectManager.Instance.IsPlaying(GuildBattleEffectManager.eEffectCtrl.SingleBattleClear) == true) // 演出中である
						{
							yield return null;
						}
						break;
					}

				}
			}
			else {	
				if( callbackUnitChange != null){
					callbackUnitChange(masterData.player_cd - 1);
				}
			}
		}

		if( masterData.auto_action_id > 0){
			if( callbackAutoAction != null){
				callbackAutoAction(masterData.auto_action_id);
			}
		}

		// Effect times are in milliseconds: 500 and 1500 wait 0.5 s, show the clone, then keep it
		// 1.5 s. The load runs in its own coroutine during the start delay, and the flag loop
		// covers loads slower than that delay.
		if (string.IsNullOrEmpty(masterData.effect_asset_name) == false)
		{
			if( masterData.effect_asset_name != CONST_EFFECT_DUMMY_NAME){
				SceneManager.Instance.StartCoroutine(
					LoadEffect(masterData.effect_asset_name)
				);
			}
			yield return new WaitForSeconds(masterData.effect_start_time/1000f);
			while(m_isLoadEffect)
			{	
				yield return null;
			}

			if( m_objEffect != null)
			{
				// The clone is stored in m_cloneEffect so the cleanup below and ReleaseResource
				// can destroy it.
				GameObject obj = Instantiate(m_objEffect) as GameObject;
				m_cloneEffect = obj;
				obj.transform.AttachParent(m_rootEffect);	
				SetLayer(obj,m_rootEffect.layer);
				m_rootEffect.SetActive(true);
			}
			yield return new WaitForSeconds(masterData.effect_finish_time/1000f);

			m_rootEffect.SetActive(false);
		}
		else 
		{
			m_rootEffect.SetActive(false);
		}
		if (string.IsNullOrEmpty(masterData.desc_img) == false)
		{
			LoadDescImage(masterData.mst_fl_tutorial_id, masterData.desc_img);
			// The picture is centred horizontally at half of Configuration.WIDTH and placed
			// vertically with the same codes as messages. The wait ends when the load callback
			// clears the flag, on success or on error.
			m_rootImage.transform.SetPos((Configuration.WIDTH / 2f), GetMessagePositionY(masterData.desc_img_point), 0);
			m_isImageLoading = true;
			while(m_isImageLoading)
			{	
				yield return null;;
			}
		}
		else 
		{
            m_rootImage.SetActive(false);
		}
		// Pointers are revealed 0.3 s before they are positioned.
		if( masterData.navi_point_list.Count > 0){
			m_rootLookEffect.SetActive(true);
			yield return new WaitForSeconds(0.3f);
		}
		for( int i = 0 ; i < masterData.navi_point_list.Count ; i ++)
		{
			// New holders are created only when this step needs more than the pool holds.
			// navi_angle_list is read with the same index as navi_point_list.
			if( m_lookObjectList.Count <= i){
				GameObject goEff = Instantiate(m_LookEffect) as GameObject;
	
				goEff.SetActive(true);
				GameObject go = new GameObject();
				goEff.transform.AttachParent(go);
				goEff.transform.SetPos(new Vector3(0,LOOK_EFFECT_OFFSET,0));
				m_lookObjectList.Add(go);
				m_lookObjectList[i].transform.AttachParent(m_rootLookEffect);
				SetLayer(m_lookObjectList[i],m_rootLookEffect.layer);
			}
		
			m_lookObjectList[i].transform.SetPos(
				new Vector3(masterData.navi_point_list[i].x,
				            masterData.navi_point_list[i].y,
				            0)
			);
			m_lookObjectList[i].SetActive(true);
			m_lookObjectList[i].transform.SetRotZ( masterData.navi_angle_list[i]  );
		}

		Vector2 vecStart = masterData.tap_start_point;
		Vector2 vecEnd = masterData.tap_end_point;
		// The marker sits midway between the tap points: start (100,200) and end (300,200) give
		// (200,200). It appears only when both points are nonzero.
		Vector2 tapEffectPoint = Vector2.Lerp(vecStart,vecEnd,0.5f);
		if( vecStart != Vector2.zero && vecEnd != Vector2.zero)
		{
			yield return new WaitForSeconds(0.3f);
			// While this is set, TutorialColliderTap ignores collider taps, so the tap wait below
			// can end only through another call to TapCountAdd.
			m_isTapEffect = true;
			m_rootTapEffect.SetActive(true);
			m_tapEffectObject.SetActive(true);
			m_tapEffectObject.transform.SetPos(new Vector3(tapEffectPoint.x,
			                                               tapEffectPoint.y,
			                                               0));
			m_tapEffectObject.transform.SetRotZ( masterData.tap_angle );
		}
		
		//メッセージ表示
		if (string.IsNullOrEmpty(masterData.message_text) == false)
		{
			GameObject go;
			// Only message_type Right selects the right-hand window; any other value uses the left
			// one.
			if( masterData.message_type == (int)eMessageType.Right)
			{
				go = Instantiate(m_unitMessageWindowRight) as GameObject;
			}else{
				go = Instantiate(m_unitMessageWindow) as GameObject;
			}
			go.transform.AttachParent(m_rootWindow.transform);
			go.transform.SetPos(Vector3.zero);
			go.SetActive(true);
			m_window = go.GetComponent<TutorialUnitMessageWindow>();
			m_window.transform.SetPos((Configuration.WIDTH / 2f), GetMessagePositionY(masterData.message_point), 0);

			m_window.Init(masterData.message_unit_id, masterData.message_text,
			              masterData.message_font_size,
			              masterData.message_unit_point_x,
			              masterData.message_unit_point_y,
			              masterData.message_disp_count);
			m_window.StartTypewrite();
			// A collider tap during typing finishes the text through TutorialColliderTap without
			// counting as the step's tap.
			while(m_window.GetTypeEffect().enabled)
			{
				yield return null;
			}
			m_listMessageWindow.Add (m_window);
		}

		m_collider.SetCollider(vecStart,vecEnd);
		//タップ待ち
		if( (masterData.desc_img_disp_count > 0) ||
		   (masterData.message_disp_count > 0) || m_isTapEffect )
		{
			// The tap wait runs only if the picture or message has a display count or a tap marker
			// is shown; otherwise the step ends straight away.
			m_tapCount = 0;
			while (m_tapCount < 1)
			{
				yield return null;
			}
		}
		
		for( int i = 0 ; i < m_lookObjectList.Count ; i ++)
		{
			m_lookObjectList[i].SetActive(false);
		}
		m_isTapEffect = false;
		m_tapEffectObject.SetActive(false);
		m_rootLookEffect.SetActive(false);
		m_rootTapEffect.SetActive(false);
		m_rootEffect.SetActive(false);
		// Destroy takes effect at the end of the frame, so one frame is yielded before the
		// reference is cleared.
		if( m_cloneEffect != null){
			Destroy(m_cloneEffect);
			yield return null;
		}
		m_cloneEffect = null;
		// Each step's resources are released in a separate coroutine that this step does not wait
		// for.
		SceneManager.Instance.StartCoroutine(ReleaseResource());				 
	}
		
	
	/// <summary>
	/// Forwards the tap to every recorded window, skipping destroyed ones, which compare equal to
	/// null in Unity, then adds addValue to the counter Init polls.
	/// </summary>
	public void TapCountAdd(int addValue = 1)
	{
		for(int i = 0; i < m_listMessageWindow.Count;++i)
		{
			if( m_listMessageWindow[i] == null) continue;
			m_listMessageWindow[i].AddTap ();
		}
		m_tapCount+= addValue;
		TapCheck ();
	}
	
	public void LoadTutorialMaster(long classId)
	{
		m_masterDataList = MasterFrontLineTutorial.GetTutorialClassDataList(classId);
	}	

	private void NextStep()
	{
	}
	
	private IEnumerator WaitStep()
	{
	    yield return null;
	}
	
	private void TapCheck()
	{
	}
	
	/// <summary>
	/// Example: code 3 gives -80 + -380 = -460. Any code outside 1 to 5 returns only the margin,
	/// -80.
	/// </summary>
	private int GetMessagePositionY(int heightCd)
	{
		int posY = POSITION_WINDOW_MARGIN;
		switch( heightCd)
		{
		case 1:
			posY += POSITION_TOP;
			break;
		case 2:
			posY += POSITION_MIDDLE_TOP;
			break;
		case 3:
			posY += POSITION_MIDDLE;
			break;
		case 4:
			posY += POSITION_MIDDLE_BOTTOM;
			break;
		case 5:
			posY += POSITION_BOTTOM;
			break;
		default:
			break;
			
		}
		return posY;
	}
	
	/// <summary>
	/// The first collider tap during typing only completes the text, and the next one counts.
	/// </summary>
	void TutorialColliderTap()
	{
		if( m_window != null && m_window.GetTypeEffect().enabled)
		{
			m_window.EndTypeEffect();
			return;
		}

		if (m_isTapEffect)
		{
			return;
		}

		TapCountAdd();
	}
	
	
	/// <summary>
	/// Requests one picture, keyed by the tutorial id cast to uint, and reports to
	/// OnLoadCompleateDescImage.
	/// </summary>
	private void LoadDescImage(long tutorialId,string imageName)
	{
        List<ResourceRequestData> instantList = new List<ResourceRequestData>();
        instantList.Add(ResourceDetail.MakePictureTipsRequestData((uint)tutorialId, imageName));

        ResourceDetail.Load(
		    instantList, 
		    OnLoadCompleateDescImage
		);	
	}
	
	/// <summary>
	/// Reads only the first result. On error it releases it and clears the flag so Init's wait ends
	/// without showing a picture.
	/// </summary>
	private void OnLoadCompleateDescImage(List<ResourceObj> objs)
	{
		ResourceObj obj = objs[0];
		if (obj.IsError())
		{
			obj.Release();
			m_isImageLoading = false;
			return;
		}
		m_descTexture.keepAspectRatio = UIWidget.AspectRatioSource.Free;
		m_descImageResource = obj;
		m_descTexture.mainTexture = (Texture2D)m_descImageResource.GetRes(0);
		
		// Sizes the widget to the texture's own pixel size, which is allowed by the Free aspect
		// setting above.
		m_descTexture.height = m_descTexture.mainTexture.height;
		m_descTexture.width = m_descTexture.mainTexture.width;
        m_rootImage.SetActive(true);
		m_isImageLoading = false;
		
	}
	
	/// <summary>
	/// The flag is set before the request so Init waits for it. If the request throws, the flag is
	/// cleared so that wait cannot hang.
	/// </summary>
	public IEnumerator LoadEffect(string filename)
	{
		try 
		{
			m_isLoadEffect = true;
			OnLoadFuncFormatString(filename, ResourceManager.eSubGroupId.FrontlineTutorialEffect,
			                       CallBackLoadEffect); 
		} 
		catch 
		{
			m_isLoadEffect = false;
		}
        yield return null;
	}
	
	/// <summary>
	/// Takes the prefab from the first result's bundle mainAsset and parents it under this object.
	/// The flag is cleared on success, on a null bundle and on an exception.
	/// </summary>
	private void CallBackLoadEffect(List<ResourceObj> result_list)
	{
		try
		{
			m_effectResource = result_list[0];
			AssetBundle asset = m_effectResource.GetAssetBundle(0);
			m_asset = asset;
			if (asset != null)
			{
				m_objEffect = asset.mainAsset as GameObject;
				m_objEffect.transform.AttachParent(transform);
			}
			m_isLoadEffect = false;
		}
		catch
		{
			m_isLoadEffect = false;
		}
    }

	/// <summary>
	/// The prefab is destroyed with allowDestroyingAssets true because it is an asset from the
	/// bundle, not a scene object. The effect resource is force-released one frame after the
	/// picture.
	/// </summary>
	public IEnumerator ReleaseResource()
	{
		Resources.UnloadUnusedAssets ();
		if (m_objEffect != null) 
		{
            UnityEngine.Object.DestroyImmediate(m_objEffect, true);
		}
		if( m_cloneEffect != null){
            UnityEngine.Object.Destroy(m_cloneEffect);
		}
		if (m_descImageResource != null) 
		{
			m_descImageResource.Release();
			m_descImageResource = null;
		}
		yield return null;
		if( m_effectResource != null){
			m_effectResource.ReleaseForce();
		}
	}

	private AssetBundle m_asset = null;
	/// <summary>
	/// The request id joins the group id's digits with the current millisecond as text: group 12 at
	/// millisecond 345 gives 12345.
	/// </summary>
	private void OnLoadFuncFormatString(string fileName, ResourceManager.eSubGroupId group_id
	                                    ,Action<List<ResourceObj>> callback)
	{
        List<ResourceRequestData> instantList = new List<ResourceRequestData>();
		ResourceModel.SetResourceRequest(ref instantList,
		                       (int)group_id,
		                       uint.Parse(((int)group_id).ToString() 
		                       + DateTime.Now.Millisecond.ToString()),
		                       fileName
		);
		
		ResourceModel.Load(
            instantList, 
            callback
		);		
	}
	
	
	/// <summary>
	/// Sets the layer on the object and, recursively, on all of its descendants; a null object does
	/// nothing.
	/// </summary>
	public void SetLayer(GameObject gameObject, int layerNo)
	{
		if (gameObject == null)
		{
			return;
		}
		gameObject.layer = layerNo;
		foreach (Transform childTransform in gameObject.transform)
		{
			SetLayer(childTransform.gameObject, layerNo);
		}
	}
}
