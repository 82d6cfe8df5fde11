/*
 * Plays sound effects and background music by ID on top of a SoundManager component. Sound effect
 * and BGM IDs are looked up in the SoundList tables, and the matching group or BGM file is loaded
 * through ResourceManager from an asset bundle path or a Resources path. A completion callback
 * then stores the loaded ResourceObj in a per-group or per-BGM array. Playback methods take an
 * AudioClip from those arrays and hand it to SoundManager; before the load has arrived they get a
 * null clip or skip playback, so callers must request the load first. The now-playing and pending
 * cross-fade BGM IDs are shared state that Update, StopBGM and the release methods keep in step.
 * Most static members work through the singleton Instance, and IsEnable reports whether a
 * SoundManager instance exists.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Delegates all actual audio output to the SoundManager on the same GameObject; this class only
/// resolves IDs to clips and manages their loading and release.
/// </summary>
[RequireComponent(typeof(SoundManager))]
public class OokamiSoundManager : SingletonMonoBehaviour<OokamiSoundManager>
{
	/// <summary>
	/// Maps each eSoundGroup name to its integer value (0 to 7), filled once in Awake; being
	/// static, it is shared by every instance.
	/// </summary>
	private static Dictionary<string, int>	m_dicSoundGroup		= new Dictionary<string, int>();
	/// <summary>
	/// Maps each eSeId name to its integer value (0 to 197), filled in Awake alongside the group
	/// table.
	/// </summary>
	private static Dictionary<string, int>	m_dicSeId			= new Dictionary<string, int>();
	/// <summary>
	/// Loaded resource per sound group, indexed by eSoundGroup; a slot is filled only by
	/// loadCompleate with an object that had no error, and is emptied by ReleaseResource.
	/// </summary>
	private ResourceObj[]					m_ResourceObjs		= new ResourceObj[8];
	/// <summary>
	/// Loaded resource per BGM, indexed by eBgmId; filled by loadCompleate_bgm and emptied by the
	/// BGM release methods.
	/// </summary>
	private ResourceObj[]					m_BgmResourceObjs	= new ResourceObj[30];
	/// <summary>
	/// Set when a BGM load fails and cleared again on each new load request, so
	/// LaodAndPlayBgmCoroutine can stop waiting on a load that will never finish.
	/// </summary>
	private bool[]							m_BgmLoadErrors		= new bool[30];
	
	/// <summary>
	/// BGM that a cross-fade has started but that Update has not yet promoted to m_NowPlayBgmId;
	/// None when no cross-fade is pending.
	/// </summary>
	private eBgmId							m_CrossFadePlaySoundBgmId	= eBgmId.None;
	private eBgmId							m_NowPlayBgmId				= eBgmId.None;

	#region メッチャ処理.

	//-----------------------------------------------------.
	/// <summary>
	/// Awake.
	/// </summary>
	//-----------------------------------------------------.
	void Awake()
	{
		// Records the singleton state before base.Awake so the code can tell whether this call is
		// the one that created the instance.
		bool isFirst = SingletonMonoBehaviour<OokamiSoundManager>.isInstance;

		base.Awake();

		// DontDestroyOnLoad is applied only when isInstance flips from false to true across
		// base.Awake, that is, only to the object that became the singleton.
		if( isFirst == false && SingletonMonoBehaviour<OokamiSoundManager>.isInstance == true ) {
			GameObject.DontDestroyOnLoad( this );
		}

		// サウンドグループの登録.
		for( int i = 0; i < 8; i++ ) {
			// The key is the enum member's name, so both tables translate a name string back to
			// its numeric ID.
			string key = ((eSoundGroup)i).ToString();
			m_dicSoundGroup.Add( key, i );
		}
		// サウンドエフェクト ＩＤの登録.
		for( int i = 0; i < 198; i++ ) {
			m_dicSeId.Add( ((eSeId)i).ToString(), i );
		}
	}

	//-----------------------------------------------------.
	/// <summary>
	/// Start.
	/// </summary>
	//-----------------------------------------------------.
	void Start()
	{
	}
	
	//-----------------------------------------------------.
	/// <summary>
	/// Update.
	/// </summary>
	//-----------------------------------------------------.
	void Update()
	{
		// 始めに呼ばれたBGMがフェードアウト終わった場合のみクロスフェードしたBGMを再生
		if( m_CrossFadePlaySoundBgmId != eBgmId.None && SoundManager.IsPlayingBGMToOtherThan() == false ) {
			// 最後に呼ばれたBGM以外をアンロード.
			for( int i = 0; i < 30; i++ ) {
				// Releases only the first loaded BGM other than the cross-fade target, then stops,
				// so any further loaded BGMs stay in memory.
				if( m_BgmResourceObjs[i] != null && i != (int)m_CrossFadePlaySoundBgmId ) {
					ReleaseResourceBgm( (eBgmId)i );
					break;
				}
			}
			// The cross-fade counts as finished here: the target becomes the current BGM and the
			// pending ID is cleared, so this block runs once per cross-fade.
			m_NowPlayBgmId = m_CrossFadePlaySoundBgmId;
			m_CrossFadePlaySoundBgmId = eBgmId.None;
		}
	}
	#endregion.

	#region Publicメソッド.
	//-----------------------------------------------------.
	// 共通.
	//-----------------------------------------------------.
	/// <summary>
	/// 再生中のBGMのID取得.
	/// </summary>
	//-----------------------------------------------------.
	public static eBgmId GetNowPlayBgmId()
	{
		// Without a SoundManager instance the stored ID is not read at all, and None is returned.
		if( IsEnable() == true ) {
			return Instance.m_NowPlayBgmId;
		}
		return eBgmId.None;
	}

	/// <summary>
	/// サウンドシステム準備完了か？.
	/// </summary>
	public static bool IsEnable()
	{
		// Every load-state check goes through this, so without a SoundManager instance no sound
		// counts as loaded.
		return SingletonMonoBehaviour<SoundManager>.isInstance;
	}
	//-----------------------------------------------------.

	//-----------------------------------------------------.
	// SE関連.
	//-----------------------------------------------------.
	/// <summary>
	/// SE(ディレイ付き対応)
	/// </summary>
	public static void PlaySeOneShot( eSeId id, float fade = 0.0f, float delay = 0.0f )
	{
		// If the effect's group is not loaded, GetAudioClipSe yields null and that null clip is
		// what SoundManager receives.
		SoundManager.PlaySeOneShot( Instance.GetAudioClipSe( id ), fade, delay );
	}
	
	/// <summary>
	/// SE(ハンドル有/ディレイ付き対応)
	/// </summary>
	public static HANDLE PlaySe( eSeId id, float fade = 0.0f, float delay = 0.0f, bool isLoop = false )
	{
		return SoundManager.PlaySe( Instance.GetAudioClipSe( id ), fade, delay, isLoop );
	}
	
	/// <summary>
	/// 再生
	/// </summary>
	public static void PlaySeHandle( HANDLE hSe, float fade = 0.0f, float delay = 0.0f, bool isLoop = false )
	{
		SoundManager.PlaySeHandle( hSe, fade, delay, isLoop );
	}
	
	/// <summary>
	/// 再生中か
	/// </summary>
	public static bool IsPlayingSe( HANDLE hSe )
	{
		return SoundManager.IsPlayingSe( hSe );
	}
	
	/// <summary>
	/// 停止
	/// </summary>
	public static void StopSe( HANDLE hSe, float fade = 0.0f, bool isRemoveSe = true )
	{
		SoundManager.StopSe( hSe, fade, isRemoveSe );
	}
	
	/// <summary>
	/// ディレイ中か
	/// </summary>
	public static bool IsDelaySe( HANDLE hSe )
	{
		return SoundManager.IsDelaySe( hSe );
	}
	
	/// <summary>
	/// SE キャッシュ削除(これより前のHANDLE・cue名ももう使わない)
	/// </summary>
	public static void RemoveSe( HANDLE hSe )
	{
		SoundManager.RemoveSe( hSe );
	}
	//-----------------------------------------------------.
	
	//-----------------------------------------------------.
	// BGM関連.
	//-----------------------------------------------------.
	/// <summary>
	/// BGM(ディレイ付き対応)
	/// </summary>
	public static void PlayBGM( eBgmId id, float fade = 0.0f, float delay = 0.0f ) {
		// A BGM that is not loaded is silently ignored, and m_NowPlayBgmId is left unchanged.
		if( IsLoadCompleateBgm( id ) == true ) {
			Instance.m_NowPlayBgmId = id;
			SoundManager.PlayBGM( Instance.GetAudioClipBgm( id ), fade, delay );
		}
	}
	
	/// <summary>
	/// ダウンロードBGM追加
	/// </summary>
	public static eBgmId AddBGMSoundData( SoundData sound )
	{
		// Searches the ten slots from Bgm_Download_Add_Bgm_01 for the first entry with an empty
		// file name; if none is empty, bgmID stays at the first slot and that entry is
		// overwritten.
		eBgmId bgmID = eBgmId.Bgm_Download_Add_Bgm_01;
		for( int i = 0; i < 10; i++ ) {
			if( SoundList.g_BgmDataTbl[ (int)bgmID + i ].m_strFileName == string.Empty ) {
				bgmID = (eBgmId)( (int)bgmID + i );
				break;
			}
		}
		
		// Only the table entry is replaced; the audio itself still has to be loaded with
		// LoadResourceBgm before it can play.
		SoundList.g_BgmDataTbl[ (int)bgmID ] = sound;

		return bgmID;
	}

	/// <summary>
	/// BGM(ディレイ付き対応)
	/// </summary>
	public static YieldInstruction LoadAndPlayBgm( eBgmId id ) {
		// Runs the load-and-play sequence on this component, so stopping or destroying the
		// component also ends it.
		return Instance.StartCoroutine( LaodAndPlayBgmCoroutine( id ) );
	}

	/// <summary>
	/// BGMをロードして再生する
	/// </summary>
	public static IEnumerator LaodAndPlayBgmCoroutine( eBgmId id ) {

		// Asking for the BGM that is already current ends at once, without a reload or a restart.
		if( GetNowPlayBgmId() == id ) {
			yield break;
		}

		if( IsLoadCompleateBgm( id ) == false ) {
			LoadResourceBgm( id );
			// Waits one frame at a time until the clip is stored or loadCompleate_bgm flags an
			// error. After an error the play calls below still run but return at once, because
			// IsLoadCompleateBgm stays false.
			while( IsLoadCompleateBgm( id ) == false && Instance.m_BgmLoadErrors[(int)id] == false ) {
				yield return null;
			}
		}
		
		// Starts with a fade-in when nothing is playing, and otherwise cross-fades from the
		// current BGM, leaving Update to record the switch once the old track has faded out.
		if( IsPlayingBGM() == false ) {
			PlayBGM( id, OokamiConst.SEC_BGM_FADE, 0.0f );
		}
		else{
			PlayCrossFadeBGM( id, OokamiConst.SEC_BGM_CLOSSFADE );
		}
	}
	
	/// <summary>
	/// 停止
	/// </summary>
	public static void StopBGM( float fade = 0.0f )
	{
		// Clearing the pending cross-fade ID keeps Update from later promoting a BGM that was just
		// stopped.
		Instance.m_CrossFadePlaySoundBgmId	= eBgmId.None;
		Instance.m_NowPlayBgmId				= eBgmId.None;
		SoundManager.StopBGM( fade );
	}
	
	/// <summary>
	/// 再生中か
	/// </summary>
	public static bool IsPlayingBGM()
	{
		return SoundManager.IsPlayingBGM( -1 );
	}
	
	/// <summary>
	/// クロスフェード再生(ディレイ付き対応)
	/// </summary>
	public static void PlayCrossFadeBGM( eBgmId id, float fade = 0.0f )
	{
		// Unlike PlayBGM this sets only the pending ID; m_NowPlayBgmId still names the outgoing
		// BGM until Update runs after the fade.
		if( IsLoadCompleateBgm( id ) == true ) {
			Instance.m_CrossFadePlaySoundBgmId = id;
			SoundManager.PlayCrossFadeBGM( Instance.GetAudioClipBgm( id ), fade, 0.0f );
		}
	}
	//-----------------------------------------------------.
	
	//-----------------------------------------------------.
	// サウンド全般.
	//-----------------------------------------------------.
	/// <summary>
	/// ポーズ設定
	/// </summary>
	public static void SetPause( bool isPause )
	{
		SoundManager.SetPause( isPause );
	}
	
	/// <summary>
	/// ポーズか
	/// </summary>
	public static bool IsPause()
	{
		return SoundManager.IsPause();
	}
	
	/// <summary>
	/// マスタボリューム 取得
	/// </summary>
	public static float GetMasterVolume( eSoundKind eKind )
	{
		return SoundManager.GetMasterVolume( eKind );
	}
	
	/// <summary>
	/// マスタボリューム 設定
	/// </summary>
	public static void SetMasterVolume( eSoundKind eKind, float fVolume )
	{
		SoundManager.SetMasterVolume( eKind, fVolume );
	}
	
	/// <summary>
	/// マスタボリューム 設定(全チャンネル)
	/// </summary>
	public static void SetAllMasterVolume( float fVolume )
	{
		SoundManager.SetAllMasterVolume( fVolume );
	}
	
	/// <summary>
	/// 全SE 停止
	/// </summary>
	public static void AllStopSe( float fade = 0.0f )
	{
		SoundManager.AllStopSe( fade );
	}
	
	/// <summary>
	/// 全SE 停止中か
	/// </summary>
	public static bool IsAllStopSe()
	{
		return SoundManager.IsAllStopSe();
	}
	
	/// <summary>
	/// 全Se削除
	/// </summary>
	public static void AllRemoveSe()
	{
		SoundManager.AllRemoveSe();
	}
	//-----------------------------------------------------.
	
	//-----------------------------------------------------.
	// ショートカットメソッド.
	//-----------------------------------------------------.
	/// <summary>
	/// 決定音
	/// </summary>
	public static void PlaySeOk( float fade = 0.0f )
	{
		// Shortcut for a fixed common effect; it uses the default fade and delay.
		PlaySeOneShot( eSeId.Common2_Positive );
	}
	
	/// <summary>
	/// キャンセル音
	/// </summary>
	public static void PlaySeCancel( float fade = 0.0f )
	{
		PlaySeOneShot( eSeId.Common2_Negative );
	} 
	
	/// <summary>
	/// タップ音
	/// </summary>
	public static void PlaySeTap( float fade = 0.0f )
	{
		PlaySeOneShot( eSeId.Common2_Common_Tap );
	}
	
	//------------------------------------------------------------------------------.
	/// <summary>
	/// サウンドリソースロードリクエスト.
	/// </summary>
	//--------------------------------------------------------------
	/// Args	 :	group;	サウンドグループ.
	/// Return	 :	None.
	//------------------------------------------------------------------------------.
	public static void LoadResource( eSoundGroup group )
	{
		// Wraps the single group in an array so that both overloads share one request path.
		LoadResource( new eSoundGroup[]{ group } );
	}
	
	/// <summary>
	/// サウンドリソースロードリクエスト.
	/// </summary>
	//--------------------------------------------------------------
	/// Args	 :	groups;	サウンドグループ配列.
	/// Return	 :	None.
	//------------------------------------------------------------------------------.
	public static void LoadResource( eSoundGroup[] groups )
	{
		List<ResourceRequestData> wwwDatas = new List<ResourceRequestData>();
		List<ResourceRequestData> resourcesDatas = new List<ResourceRequestData>();
		for( int i = 0; i < groups.Length; i++ ) {
			eSoundGroup eCate = groups[i];
			// Groups that are already loaded are skipped, so repeated requests do not reload them;
			// a group whose earlier load failed is requested again.
			if( true == IsLoadCompleate( eCate ) ) {
				continue;
			}
			
			SoundGroup group = SoundList.g_SoundGroupTbl[(int)eCate];
			if( true == group.m_IsAssetBundle ) {
				string f = group.m_strDirectory;
				string d = "/";
				// Splits the directory at its last slash, keeping the slash on the file part. For
				// example "se/common" gives d = "se" and f = "/common"; with no slash, d stays "/"
				// and f is the whole string.
				int index = f.LastIndexOf( "/" );
				if( 0 <= index ) {
					d = f.Substring( 0, index );
					f = f.Substring( index, ( f.Length - index ) );
				}
				// The group is passed as the second argument here, and loadCompleate reads it back
				// with GetSubGroupID to find the slot to fill.
				ulong resourceID = ResourceObj.MakeResourceFlg( 4, (uint)eCate, 0, 3, 2 );
				wwwDatas.Add( new ResourceRequestData( resourceID, f, OokamiPathMaker.GetResourcePath( OokamiPathMaker.eResourceType.Sound ) + d ) );
			} else {
				ulong resourceID = ResourceObj.MakeResourceFlg( 4, (uint)eCate, 0, 2, 6 );
				resourcesDatas.Add( new ResourceRequestData( resourceID, group.m_strFileName, OokamiPathMaker.GetResourcePath( OokamiPathMaker.eResourceType.SoundForResources ) + group.m_strDirectory ) );
			}
		}
		// Asset bundle and Resources requests are started as two separate coroutines, and both
		// report to loadCompleate.
		if( 0 < wwwDatas.Count ) {
			Instance.StartCoroutine( ResourceManager.LoadFormWWW( wwwDatas, loadCompleate ) );
		}
		if( 0 < resourcesDatas.Count ) {
			Instance.StartCoroutine( ResourceManager.LoadFormResources( resourcesDatas, loadCompleate ) );
		}
	}

	/// <summary>
	/// サウンドリソース解放.
	/// </summary>
	//--------------------------------------------------------------
	/// Args	 :	group;	サウンドグループ.
	/// Return	 :	None.
	//------------------------------------------------------------------------------.
	public static void ReleaseResource( eSoundGroup group )
	{
		// Only a group that loaded without error is released; Release runs before the slot is
		// cleared, so the object is not lost while it still holds resources.
		if( true == IsLoadCompleate( group ) ) {
			// 参照カウンタとあわせて解放.
			Instance.m_ResourceObjs[(int)group].Release();
			Instance.m_ResourceObjs[(int)group] = null;
		}
	}

	/// <summary>
	/// サウンドすべて解放.
	/// </summary>
	//--------------------------------------------------------------
	/// Args	 :	None.
	/// Return	 :	None.
	//------------------------------------------------------------------------------.
	public static void AllReleaseResource()
	{
		for( int i = 0; i < 8; i++ ) {
			ReleaseResource( (eSoundGroup)i );
		}
	}
	//------------------------------------------------------------------------------.
	/// <summary>
	/// 非常駐サウンド解放.
	/// </summary>
	//--------------------------------------------------------------
	/// Args	 :	None.
	/// Return	 :	None.
	//------------------------------------------------------------------------------.
	public static void AllReleaseNonResident()
	{
		for( int i = 0; i < 8; i++ ){
			SoundGroup group = SoundList.g_SoundGroupTbl[i];
			// Only asset-bundle groups are released; groups loaded from Resources stay loaded.
			if( true == group.m_IsAssetBundle ){
				ReleaseResource( (eSoundGroup)i );
			}
		}
	}
	//------------------------------------------------------------------------------.
	/// <summary>
	/// 指定サウンドリソース ロード済?チェック.
	/// </summary>
	//--------------------------------------------------------------
	/// Args	 :	group;	サウンドグループ.
	/// Return	 :	bool;				完了したらTrue.
	//------------------------------------------------------------------------------.
	public static bool IsLoadCompleate( eSoundGroup group )
	{
		// False when SoundManager is absent, when the group was never loaded or has been released,
		// or when the stored object reports an error.
		if( true == IsEnable() ) {
			if( Instance.m_ResourceObjs[(int)group] != null ) {
				return( Instance.m_ResourceObjs[(int)group].IsError() == false );
			}
		}
		return( false );
	}
	
	/// <summary>
	/// 終了コールバック.
	/// </summary>
	private static void loadCompleate( List<ResourceObj> objs )
	{
		// Failed loads are ignored here, so their group slot stays empty and the group can be
		// requested again.
		for( int i = 0; i < objs.Count; i++ ) {
			if( false == objs[i].IsError() ) {
				uint eCate = objs[i].GetSubGroupID();
				Instance.m_ResourceObjs[eCate] = objs[i];	
			}
		}
	}
	//------------------------------------------------------------------------------.
	/// <summary>
	/// ファイルが指定サウンドグループ存在しているかチェック.
	/// </summary>
	//--------------------------------------------------------------
	/// Args	 :	group;	サウンドグループ.
	/// Return	 :	bool;				存在したらTrue.
	//------------------------------------------------------------------------------.
	public static bool IsResourceExists( eSoundGroup eGroup )
	{
		SoundGroup group = SoundList.g_SoundGroupTbl[(int)eGroup];
		string path = OokamiPathMaker.GetResourcePath( group.m_IsAssetBundle ? OokamiPathMaker.eResourceType.Sound : OokamiPathMaker.eResourceType.SoundForResources );
		// Both kinds build the path from their own root plus the directory and the ".unity3d"
		// extension.
		path += group.m_strDirectory + ".unity3d";
		return FileManager.IsFileExists( path );
	}	
	#endregion.

	#region Soundデータ取得用メソッド.
	//-----------------------------------------------------.
	/// <summary>
	/// AudioClip取得.
	/// </summary>
	/// <param name = "id"></param>
	/// <returns></returns>
	//-----------------------------------------------------.
	private AudioClip GetAudioClipSe( eSeId id ) {
		SoundData data;
		SoundGroup group;
		// An ID outside the tables throws inside this block, and the catch turns that into a null
		// clip.
		try {
			data = SoundList.g_SeDataTbl[(int)id];
			group = SoundList.g_SoundGroupTbl[(int)data.m_eSoundGroup];
		} catch {
			return null;
		}
		return GetAudioClipSound( data, group );
	}
	//-----------------------------------------------------.
	/// <summary>
	/// AudioClip配列 取得.
	/// </summary>
	//-----------------------------------------------------.
	private AudioClip GetAudioClipSound( SoundData data, SoundGroup group )
	{
		// ロードされているかチェック.
		if( IsLoadCompleate( data.m_eSoundGroup ) == false ) {
			// A group that is not loaded yields null instead of loading it on demand.
			return null;
		}
		
		ResourceObj obj = m_ResourceObjs[(int)data.m_eSoundGroup];
		string filename = Path.GetFileNameWithoutExtension( data.m_strFileName );
		// AssetBundle.
		if( true == group.m_IsAssetBundle ) {
			AssetBundle ab = obj.GetRes( 0 ) as AssetBundle;
			// Groups in the "bgm" category take the bundle's main asset, and other bundles are
			// searched by the data's file name without its extension.
			if( group.m_strCategory == "bgm" ) {
				//bgmカテゴリはassetBundle内に１種類のみしかembedされていない前提
				return ( ab.mainAsset as AudioClip );
			} else {
				return ( ab.Load(filename) as AudioClip );
			}
		}
		// Resources.
		else {
			// Resources groups are searched in order, and the first clip whose name equals the
			// file name without its extension is returned.
			for( int i = 0; i < obj.GetResCount(); i++ ) {
				AudioClip clip = obj.GetRes( i ) as AudioClip;
				if(clip.name == filename) {
					return clip;
				}
			}
		}
		
		return null;
	}
	//-----------------------------------------------------.
	#endregion.

	#region BGM.
	//---------------------------------------------------------------------.
	/// <summary>
	/// リソースリクエスト.
	/// </summary>
	/// <param name = "bgm_id"></param>
	//---------------------------------------------------------------------.
	public static void LoadResourceBgm( eBgmId bgm_id )
	{		
		// A BGM that is already loaded is not requested again, and its error flag is left as it
		// is.
		if( true == IsLoadCompleateBgm( bgm_id ) ) {
			return;
		}
		
		// Clears any earlier failure, so a waiting coroutine does not stop at once on the flag
		// left by a previous attempt.
		Instance.m_BgmLoadErrors[(int)bgm_id] = false;
		SoundData data = SoundList.g_BgmDataTbl[ (int)bgm_id ];
		eSoundGroup sgroup = data.m_eSoundGroup;
		
		List<ResourceRequestData> wwwDatas = new List<ResourceRequestData>();
		List<ResourceRequestData> resourcesDatas = new List<ResourceRequestData>();

		SoundGroup group = SoundList.g_SoundGroupTbl[(int)sgroup];
		
		// Both the asset bundle request and the Resources request use the file name without its
		// extension as the name to load.
		string storage_file	= Path.GetFileNameWithoutExtension( data.m_strFileName );
		if( true == group.m_IsAssetBundle ) {
			// The BGM ID is passed as the third argument, and loadCompleate_bgm reads it back with
			// GetResourceID to pick the slot.
			ulong resourceID = ResourceObj.MakeResourceFlg( 4, (uint)sgroup, (uint)bgm_id, 3, 2 );
			wwwDatas.Add( new ResourceRequestData( resourceID, storage_file, OokamiPathMaker.GetResourcePath( OokamiPathMaker.eResourceType.Sound ) + group.m_strDirectory  + "/" ) );
		}
		else{
			ulong resourceID = ResourceObj.MakeResourceFlg( 4, (uint)sgroup, (uint)bgm_id, 2, 6 );
			resourcesDatas.Add( new ResourceRequestData( resourceID, storage_file, OokamiPathMaker.GetResourcePath( OokamiPathMaker.eResourceType.SoundForResources ) + group.m_strDirectory ) );

		}
		if( 0 < wwwDatas.Count ) {
			Instance.StartCoroutine( ResourceManager.LoadFormWWW( wwwDatas, loadCompleate_bgm ) );
		}
		if( 0 < resourcesDatas.Count ) {
			Instance.StartCoroutine( ResourceManager.LoadFormResources( resourcesDatas, loadCompleate_bgm ) );
		}
	}
	//---------------------------------------------------------------------.
	/// <summary>
	/// リソース解放.
	/// </summary>
	/// <param name = "nonBgmIds"></param>
	//---------------------------------------------------------------------.
	public static void ReleaseResourceBgmNonGroup( eBgmId[] nonBgmIds )
	{
		// Calls ReleaseResourceBgm for every ID from 0 to 29 that is not listed, even IDs that
		// were never loaded, so unlisted download slots also lose their table entries.
		if( IsEnable() == true && nonBgmIds != null) {
			// 指定されたBGM以外をアンロード.
			for( int i = 0; i < 30; i++ ) {
				eBgmId eId = (eBgmId)i;
				bool isUnload = true;
				for( int j = 0; j < nonBgmIds.Length; j++ ) {
					if( nonBgmIds[ j ] == eId ) {
						isUnload = false;
						break;
					}
				}
				if( isUnload == true ) {
					ReleaseResourceBgm( eId );
				}
			}
		}
	}
	//---------------------------------------------------------------------.
	/// <summary>
	/// リソース解放.
	/// </summary>
	/// <param name = "id"></param>
	//---------------------------------------------------------------------.
	public static void ReleaseResourceBgm( eBgmId id )
	{
		if( IsEnable() == true ) {
			if( Instance.m_NowPlayBgmId == id ) {
				Instance.m_NowPlayBgmId = eBgmId.None;
			}
			if( Instance.m_CrossFadePlaySoundBgmId == id ) {
				Instance.m_CrossFadePlaySoundBgmId = eBgmId.None;
			}

			// ダウンロードBGMは情報も消しておく.
			if( (int)id >= 20 ) {
				// Resetting the entry to an empty file name makes this slot free again for
				// AddBGMSoundData's search.
				SoundList.g_BgmDataTbl[(int)id] = new SoundData( eSoundGroup.Bgm, string.Empty );
			}

			if( Instance.m_BgmResourceObjs[(int)id] != null ) {
				// 参照カウンタとあわせて解放.
				Instance.m_BgmResourceObjs[(int)id].Release();
				Instance.m_BgmResourceObjs[(int)id] = null;
				// メニュー BGM 解放は念のため呼んでおく.
				if( (int)id == 0 ) {
					// Called only when BGM 0 is actually released, after its slot has been
					// cleared.
					Resources.UnloadUnusedAssets();
				}
			}
		}
	}
	//---------------------------------------------------------------------.
	/// <summary>
	/// 全て解放処理.
	/// </summary>
	//---------------------------------------------------------------------.
	public static void AllReleaseResourceBgm()
	{
		if( IsEnable() == true ) {
			// StopBGM runs first and clears the current and pending IDs. The loop below releases
			// objects directly, so unlike ReleaseResourceBgm it keeps download table entries and
			// skips UnloadUnusedAssets.
			StopBGM();

			// 全BGMをアンロード.
			for( int i = 0; i < Instance.m_BgmResourceObjs.Length; i++ ) {
				if( Instance.m_BgmResourceObjs[i] != null ) {
					Instance.m_BgmResourceObjs[i].Release();
					Instance.m_BgmResourceObjs[i] = null;
				}
			}

			Instance.m_CrossFadePlaySoundBgmId = eBgmId.None;
		}
	}
	//---------------------------------------------------------------------.
	/// <summary>
	/// リソースロード完了チェック.
	/// </summary>
	/// <param name = "id"></param>
	/// <returns></returns>
	//---------------------------------------------------------------------.
	public static bool IsLoadCompleateBgm( eBgmId id )
	{
		if( IsEnable() == false ) {
			return( false );
		}
		// A slot that is filled but reports an error counts as not loaded.
		return( ( Instance.m_BgmResourceObjs[(int)id] != null ) && ( false == Instance.m_BgmResourceObjs[(int)id].IsError() ) );
	}
	
	/// <summary>
	/// 終了コールバック.
	/// </summary>
	private static void loadCompleate_bgm( List<ResourceObj> objs )
	{
		for( int i = 0; i < objs.Count; ++i ) {
			ResourceObj obj = objs[i];
			if( false == obj.IsError() ) {
				// The resource ID carries the BGM ID that LoadResourceBgm encoded, and it is used
				// directly as the index into the 30-entry arrays.
				int bgm_id = (int)obj.GetResourceID();
				Instance.m_BgmResourceObjs[bgm_id] = obj;
			} else {
				// Marks the failure so the waiting coroutine can stop; the BGM slot itself stays
				// empty.
				Instance.m_BgmLoadErrors[(int)obj.GetResourceID()] = true;
			}
		}
	}
	//---------------------------------------------------------------------.
	/// <summary>
	/// ロード済みリソースからAudioClip取得.
	/// </summary>
	/// <param name = "id"></param>
	/// <returns></returns>
	//---------------------------------------------------------------------.
	private AudioClip GetAudioClipBgm( eBgmId id ) {
		// Returns null for a BGM that is not loaded; PlayBGM and PlayCrossFadeBGM check loading
		// first, so this path is only a guard.
		if( IsLoadCompleateBgm( id ) == false ) {
			return null;
		}
		
		SoundData data = SoundList.g_BgmDataTbl[(int)id];
		SoundGroup group = SoundList.g_SoundGroupTbl[(int)data.m_eSoundGroup];
		ResourceObj obj = m_BgmResourceObjs[(int)id];

		// AssetBundle の場合は正しいアセットは embedBGM の mainAsset に入っているので、そのまま返す.
		if( group.m_IsAssetBundle == true ) {
			// For asset bundles the main asset is returned without any name lookup.
			AssetBundle ab = obj.GetRes( 0 ) as AssetBundle;
			return ( ab.mainAsset as AudioClip );
		}
		else {
			string filename = Path.GetFileNameWithoutExtension( data.m_strFileName );
			
			// Returns the clip whose name matches the file name without its extension, or the
			// first resource if no name matches.
			for( int i = 0; i < obj.GetResCount(); i++ ) {
				AudioClip clip = obj.GetRes( i ) as AudioClip;
				if(filename == clip.name){
					return clip;
				}
			}
			
			// 見つかってなかったら、とりずデフォルトを返す.
			return obj.GetRes( 0 ) as AudioClip;
		}
	}
	//---------------------------------------------------------------------.
	#endregion.
}
//-----------------------------------------------.
// サウンド起動クラス.
//-----------------------------------------------.
#region　サウンド起動クラス（グループ化）.
public class SoundGroup
{
	/// <summary>
	/// Holds one SoundList group entry. The asset-bundle flag chooses the load path and root
	/// folder, the category "bgm" chooses main-asset lookup, and the directory and file name feed
	/// the request paths.
	/// </summary>
	public SoundGroup( bool isAssetBundle, string category, string filename, string directory ) {
		m_IsAssetBundle = isAssetBundle;
		m_strCategory = category;
		m_strFileName = filename;
		m_strDirectory = directory;
	}
	
	/// <summary>
	/// The properties are set only by the constructor, so a group entry can be replaced but not
	/// changed in place.
	/// </summary>
	public bool    m_IsAssetBundle { get; private set; }
	public string  m_strCategory { get; private set; }
	public string  m_strFileName { get; private set; }
	public string  m_strDirectory { get; private set; }
}

/// <summary>
/// Links one sound effect or BGM file name to the group whose loaded resource contains it.
/// </summary>
public class SoundData
{
	/// <summary>
	/// An empty file name marks a download BGM slot as free for AddBGMSoundData.
	/// </summary>
	public SoundData( eSoundGroup eKind, string filename ) {
		m_eSoundGroup = eKind;
		m_strFileName = filename;
	}
	
	public eSoundGroup	m_eSoundGroup	{ get; private set; }
	public string		m_strFileName	{ get; private set; }
}
#endregion.
//-----------------------------------------------.
