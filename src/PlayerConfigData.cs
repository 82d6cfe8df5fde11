/*
 * Keeps player settings in a text file of "KEY:value" lines in the document directory, plus a
 * backup file that holds only the user ID and login hash. The constructor stores the finish
 * callback and loads at once. Load parses the main file in LoadCallback and pushes the values into
 * PlayerManager, TutorialManager, LocalPushManager and the sound manager. If that file is missing,
 * or parsing or validation throws, the code falls back to BackupLoad. Save and FirstSave write
 * through SaveCallback and FirstSaveCallback, and both read live state from the same singletons.
 */
using UnityEngine;
using System.Collections.Generic;
using static FileIO;

/// <summary>
/// プレイヤーの設定情報を読み込むクラス.
/// </summary>
public class PlayerConfigData
{
	/// <summary>
	/// ロード完了後にコールされるデリゲート
	/// </summary>
	public delegate void LoadFinish();

	/// <summary>
	/// Written to both files under "HASH"; LoadCallback rejects a null or empty value and falls
	/// back to the backup.
	/// </summary>
	private string m_LoginHash;
	private int m_MasterVersion;
	private int m_DownloadStatus;
	private bool m_IsLoaded;
	private bool m_IsPlayingBGM = true;
	private bool m_IsPlayingSE = true;
	private bool m_IsPlayingVoice = true;
	private float m_VolBGM;
	private float m_VolSE;
	private float m_VolVoice;
	/// <summary>
	/// DataInitialize later sets this to 0, which the HandCd getter reports as 1.
	/// </summary>
	private int m_HandCd = OokamiConst.HAND_RIGHT;
	private bool m_IsPush = true;
	/// <summary>
	/// May be null; every call site checks for null before invoking it.
	/// </summary>
	private LoadFinish m_Callback;

	/// <summary>
	/// load コンストラクタ
	/// </summary>
	/// <param name="_callback">読み込み完了後のコールバック関数</param>
	public PlayerConfigData(LoadFinish _callback)
	{
		// Assigned before Load because the load paths invoke m_Callback.
		m_Callback = _callback;

		m_MasterVersion = 0;
		m_DownloadStatus = 0;

		// Loading runs inside the constructor, so the PlayerManager and TutorialManager singletons
		// must already exist when the object is created.
		Load();
	}

	/// <summary>
	/// 設定情報をセーブするファイルのパスを取得する
	/// </summary>
	/// <returns>ファイルのパス</returns>
	public static string GetSaveDataFilePath()
	{
		return Util.MakeDocumentPath( OokamiConst.CONFIG_FILE_NAME );
	}

	/// <summary>
	/// 設定情報をセーブしたファイルが存在するかを取得する
	/// </summary>
	/// <returns><c>true</c>, 存在する, <c>fasle</c> 存在しない.</returns>
	public static bool IsSaveDataExist()
	{
		return FileManager.IsFileExists( GetSaveDataFilePath() );
	}

	/// <summary>
	/// バックアップしたかのフラグ（保存用）
	/// </summary>
	public static bool isBuckup = false;

	/// <summary>
	/// ログインハッシュ値.
	/// </summary>
	public string LoginHash
	{
		get { return m_LoginHash; }
		set { m_LoginHash = value; }
	}

	/// <summary>
	/// マスターデータのバージョン（サーバー側から取得したバージョン情報）.
	/// </summary>
	public int MasterVersion
	{
		get { return m_MasterVersion; }
		set { m_MasterVersion = value; }
	}

	/// <summary>
	/// サーバーから取得した値（0 = 未取得）.
	/// </summary>
	public int DownloadStatus
	{
		get { return m_DownloadStatus; }
		set { m_DownloadStatus = value; }
	}

	/// <summary>
	/// ロードフラグ.
	/// </summary>
	public bool IsLoaded { get { return m_IsLoaded; } }
	
	/// <summary>
	/// BGMを再生するか.
	/// </summary>
	public bool IsPlayingBGM
	{
		get { return m_IsPlayingBGM; }
		set { m_IsPlayingBGM = value; }
	}
	
	/// <summary>
	/// SEを再生するか.
	/// </summary>
	public bool IsPlayingSE
	{
		get { return m_IsPlayingSE; }
		set { m_IsPlayingSE = value; }
	}
	
	/// <summary>
	/// ボイスを再生するか.
	/// </summary>
	public bool IsPlayingVoice
	{
		get { return m_IsPlayingVoice; }
		set { m_IsPlayingVoice = value; }
	}
	
	/// <summary>
	/// 利き手.
	/// </summary>
	public int HandCd
	{
		// 0 means unset and is reported as 1; for example, after DataInitialize m_HandCd is 0 and
		// this returns 1, so SaveCallback writes "HANDCD:1".
		get{ if ( m_HandCd == 0 ){ return 1;} return m_HandCd; }
		set { m_HandCd = value; }
	}
	
	/// <summary>
	/// プッシュ通知を許可するか.
	/// </summary>
	public bool IsPush
	{
		get { return m_IsPush; }
		set { m_IsPush = value; }
	}
	
	/// <summary>
	/// BGM音量設定.
	/// </summary>
	public float VolBGM
	{
		get { return m_VolBGM; }
		set { m_VolBGM = value; }
	}
	
	/// <summary>
	/// SE音量設定.
	/// </summary>
	public float VolSE
	{
		get { return m_VolSE; }
		set { m_VolSE = value; }
	}
	
	/// <summary>
	/// ボイス音量設定.
	/// </summary>
	public float VolVoice
	{
		get { return m_VolVoice; }
		set { m_VolVoice = value; }
	}
	
	/// <summary>
	/// 初回セーブ
	/// </summary>
	public void FirstSave()
	{
		// 設定データ
		string filePath = string.Empty;
		{
			// The directory is created before the path is built and written, so a first save on a
			// fresh install does not fail on a missing folder.
			Util.CreateDocumentDirectory();
			filePath = Util.MakeDocumentPath( OokamiConst.CONFIG_FILE_NAME );
			FileManager.Write( filePath, SaveCallback );
		}
		
		// バックアップ
		filePath = string.Empty;
		{
			Util.CreateBackupDirectory();
			filePath = Util.MakeBackupPath( OokamiConst.BACKUP_CONFIG_FILE_NAME );
			// Unlike Save, this overwrites any existing backup with the current ID and hash.
			FileManager.Write( filePath, FirstSaveCallback );
		}
	}
	
	/// <summary>
	/// セーブ.
	/// </summary>
	public void Save()
	{
		Util.CreateDocumentDirectory();
		string filePath = Util.MakeDocumentPath( OokamiConst.CONFIG_FILE_NAME );
		FileManager.Write( filePath, SaveCallback );

		// バックアップ無しならバックアップ
		string basePath = Util.MakeBackupPath( OokamiConst.BACKUP_CONFIG_FILE_NAME );
		// The backup is written only when it is missing, so later saves do not refresh the ID or
		// hash it holds.
		if ( !FileManager.IsFileExists( basePath ) )
		{
			Util.CreateBackupDirectory();
			FileManager.Write( basePath, FirstSaveCallback );
		}
	}
	
	/// <summary>
	/// セーブコールバック.
	/// </summary>
	/// <param name="writer">ファイルの書き込み用クラス</param>
	private void SaveCallback( IFileWriter writer )
	{
		// User ID, invitation code and leader come from PlayerManager, so its data must be set
		// before saving.
		MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		Dictionary<string, object> dict = new Dictionary<string, object>();

		dict.Add( "ID",				myData.UserId );
		dict.Add( "HASH",			m_LoginHash );
		dict.Add( "MSTVER",			m_MasterVersion );
		dict.Add( "DLSTATUS",		m_DownloadStatus );
		dict.Add( "BGM",			IsPlayingBGM ? 1 : 0 );
		dict.Add( "SE",				IsPlayingSE ? 1 : 0 );
		dict.Add( "HANDCD",			HandCd );
		dict.Add( "PUSH",			m_IsPush ? 1 : 0 );
		dict.Add( "LOCAL_PUSH",		SingletonMonoBehaviour<LocalPushManager>.Instance.LocalPushFlag );
		dict.Add( "TUTORIAL_STEP",	SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex );
		dict.Add( "TIPSPICT_DISP",	SingletonMonoBehaviour<TutorialManager>.Instance.m_TipsPictureFlag);
		dict.Add( "INVITATION_CODE",myData.GetInvitationCode() );
		dict.Add( "VOICE",			IsPlayingVoice ? 1 : 0 );
		// Volumes are stored as whole percentages, truncated; 0.75 becomes 75 and 0.999 becomes
		// 99, and LoadCallback divides by 100 to restore them.
		dict.Add( "VOL_BGM",		(int)(m_VolBGM*100f) );
		dict.Add( "VOL_SE",			(int)(m_VolSE*100f) );
		dict.Add( "VOL_VOICE",		(int)(m_VolVoice*100f) );

		// リーダーのボイスが通常以外の時はそのVOICE_IDを使用する
		int sendVoiceId = 0;
		MasterUnit.MasterUnitData leaderData = MasterUnit.Get( myData.LeaderUnitId.ToString() );
		// LEADER_ID holds the leader's mst_id only when the leader uses a non-standard voice; an
		// unknown leader or a normal voice writes 0, which LoadCallback then assigns back to
		// LeaderUnitId.
		if ( leaderData != null && leaderData.is_other_voice == true )
		{
			sendVoiceId = leaderData.mst_id;
		}
		dict.Add("LEADER_ID", sendVoiceId);

		foreach ( KeyValuePair<string, object> pair in dict )
		{
			// One "KEY:value" line per entry, ended with the platform NewLine that both readers
			// split on.
			writer.Write( string.Format("{0}:{1}", pair.Key, pair.Value) + System.Environment.NewLine );
		}
	}

	/// <summary>
	/// ファイルがない場合の初回のみ作られるバックアップファイル用のデータ
	/// </summary>
	/// <param name="writer"></param>
	private void FirstSaveCallback(IFileWriter writer)
	{
		// The backup holds only the fields needed to identify the player: ID and HASH.
		MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		Dictionary<string, object> dict = new Dictionary<string, object>();
		
		dict.Add( "ID",				myData.UserId );
		dict.Add( "HASH",			m_LoginHash );

		foreach ( KeyValuePair<string, object> pair in dict )
		{
			writer.Write( string.Format("{0}:{1}", pair.Key, pair.Value) + System.Environment.NewLine );
		}
	}

	/// <summary>
	/// 読み込み.
	/// </summary>
	public void Load()
	{
		// The document directory is created even on a read, so a later save has a folder to write
		// into.
		Util.CreateDocumentDirectory();

		string filePath = Util.MakeDocumentPath( OokamiConst.CONFIG_FILE_NAME );
		if ( FileManager.IsFileExists( filePath ) == true )
		{
			FileManager.Read( filePath, LoadCallback );
		}
		else
		{
			// Defaults are set first so any field the backup does not hold, which is everything
			// except ID and hash, keeps its default value.
			DataInitialize();
			// ファイルが存在しない場合
			BackupLoad();
		}
	}
	
	/// <summary>
	/// バックアップからの読み込み.
	/// </summary>
	/// <returns></returns>
	private bool BackupLoad()
	{
		// バックアップファイルで読みこんでる時のみ作成したバックアップファイルだけでも保存ができるように
		isBuckup = true;

		// isBuckup is already true at this point, even when no backup file exists.
		string filePath = Util.MakeBackupPath( OokamiConst.BACKUP_CONFIG_FILE_NAME );
		if ( FileManager.IsFileExists( filePath ) == false )
		{
			// With no backup file, the callback still fires so the caller can continue, and the
			// state stays at whatever was set before.
			if ( m_Callback != null )
			{
				m_Callback();
			}
			return false;
		}
		
		// If Read itself throws, this returns false without invoking m_Callback; exceptions inside
		// BackupLoadCallback are handled there instead.
		try
		{
			FileManager.Read( filePath, BackupLoadCallback );
		}
		catch
		{
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// バックアップ読込用.
	/// </summary>
	/// <param name="reader">ファイルの読み込み用クラス</param>
	private void BackupLoadCallback(IFileReader reader)
	{
		try
		{
			string data = reader.ReadToEnd();
			// Lines are split on NewLine and each is cut at every ":", keeping only the first two
			// pieces, so a value containing ":" is truncated.
			string[] tmpArray = data.Split( new string[]{ System.Environment.NewLine }, System.StringSplitOptions.None );
			Dictionary<string, string> retParamDict = new Dictionary<string, string>();
			
			string[] tmpSplit = new string[]{ ":" };
			foreach ( string str in tmpArray )
			{
				if ( str == string.Empty )
					continue;
				
				string[] tmp = str.Split( tmpSplit, System.StringSplitOptions.None );
				// A line without ":" raises an index error and a repeated key raises an argument
				// error; both land in the empty catch below.
				retParamDict.Add( tmp[0], tmp[1] );
			}
			
			// プレイヤー情報
			SingletonMonoBehaviour<PlayerManager>.Instance.SetMyData( DataGetter.GetStringDictData<int>(retParamDict, "ID"));
			// LoadSaveData runs after SetMyData so it applies to the player just set.
			SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().LoadSaveData();
			
			// ログインハッシュ
			m_LoginHash = DataGetter.GetStringDictData<string>( retParamDict, "HASH" );
		}
		catch
		{
		}

		// Invoked whether or not parsing succeeded, so a corrupt backup still ends the load.
		if ( m_Callback != null )
		{
			m_Callback();
		}
	}
	
	/// <summary>
	/// 読み込みコールバック.
	/// </summary>
	/// <param name="reader">ファイルの読み込み用クラス</param>
	private void LoadCallback( IFileReader reader )
	{
		try
		{
			string data = reader.ReadToEnd();
			string[] tmpArray = data.Split( new string[]{ System.Environment.NewLine }, System.StringSplitOptions.None );
			Dictionary<string, string> retParamDict = new Dictionary<string, string>();
			
			string[] tmpSplit = new string[]{ ":" };
			foreach ( string str in tmpArray )
			{
				if ( str == string.Empty )
					continue;
				
				string[] tmp = str.Split( tmpSplit, System.StringSplitOptions.None );
				retParamDict.Add( tmp[0], tmp[1] );
			}
			// Parsing errors above, such as a line without ":" or a duplicate key, skip to the
			// catch and so to BackupLoad.
			SingletonMonoBehaviour<PlayerManager>.Instance.SetMyData( DataGetter.GetStringDictData<int>(retParamDict, "ID"));

			//オフライン用にセーブされている内容を先に設定
			SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().LoadSaveData();
			
			// ログインハッシュ
			m_LoginHash = DataGetter.GetStringDictData<string>( retParamDict, "HASH" );
			
			// マスターデータのバージョン
			m_MasterVersion = DataGetter.GetStringDictData<int>( retParamDict, "MSTVER" );
			
			// 正当性の検査
			if ( SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId <= 0 )
			{
				// A user ID of 0 or less counts as invalid; hash and master version are already
				// assigned when this throws, and BackupLoad replaces only the hash.
				throw new CustomException( "user_id null : " + SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId );
			}
			// 正当性の検査
			if ( m_LoginHash == string.Empty || m_LoginHash == null )
			{
				throw new CustomException( "m_LoginHash null : " + m_LoginHash );
			}
			
			// ダウンロード完了状況
			m_DownloadStatus = DataGetter.GetStringDictData<int>( retParamDict, "DLSTATUS" );
			// BGMが流れているかどうか
			int tmpBGM = DataGetter.GetStringDictData<int>( retParamDict, "BGM" );
			// Only the stored value 1 means on; 0, 2 or any other number gives false.
			m_IsPlayingBGM = ( tmpBGM == 1 ) ? true : false;
			// SEが流れているかどうか
			int tmpSE = DataGetter.GetStringDictData<int>( retParamDict, "SE" );
			m_IsPlayingSE = ( tmpSE == 1 ) ? true : false;
			// ボイスが流れているかどうか
			int tmpVoice = DataGetter.GetStringDictData<int>( retParamDict, "VOICE" );
			m_IsPlayingVoice = ( tmpVoice == 1 ) ? true : false;
			// 利き手
			m_HandCd = DataGetter.GetStringDictData<int>( retParamDict, "HANDCD" );
			
			// プッシュ通知
			int tmpPush = DataGetter.GetStringDictData<int>( retParamDict, "PUSH" );
			m_IsPush = ( tmpPush == 1 ) ? true : false;

			//BGM,SE等音量
			m_VolBGM = 1.0f;
			m_VolSE = 1.0f;
			m_VolVoice = 1.0f;
			
			if (retParamDict.ContainsKey("VOL_BGM"))
			{
				m_VolBGM = DataGetter.GetStringDictData<int>( retParamDict, "VOL_BGM" )/100.0f;
			}
			if (retParamDict.ContainsKey("VOL_SE"))
			{
				m_VolSE = DataGetter.GetStringDictData<int>( retParamDict, "VOL_SE" )/100.0f;
			}
			if (retParamDict.ContainsKey("VOL_VOICE"))
			{
				m_VolVoice = DataGetter.GetStringDictData<int>( retParamDict, "VOL_VOICE" )/100.0f;
			}
			
			OokamiSoundManager.SetMasterVolume(eSoundKind.BGM,m_VolBGM);
			OokamiSoundManager.SetMasterVolume(eSoundKind.ENABLE_INDEX_START,m_VolSE);
			OokamiSoundManager.SetMasterVolume(eSoundKind.VOICE,m_VolVoice);
			
			// チュートリアルのステータス
			if ( retParamDict.ContainsKey( "TUTORIAL_STEP" ) )
			{
				// Optional keys are applied only when present, so an older file without them
				// leaves the managers' current values unchanged.
				SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex = DataGetter.GetStringDictData<int>( retParamDict, "TUTORIAL_STEP" );
			}
			if ( retParamDict.ContainsKey( "LOCAL_PUSH" ) )
			{
				SingletonMonoBehaviour<LocalPushManager>.Instance.LocalPushFlag = DataGetter.GetStringDictData<uint>( retParamDict, "LOCAL_PUSH" );
			}
			// ガイドの表示状態
			if ( retParamDict.ContainsKey( "TIPSPICT_DISP" ) )
			{
				SingletonMonoBehaviour<TutorialManager>.Instance.m_TipsPictureFlag = DataGetter.GetStringDictData<uint>( retParamDict, "TIPSPICT_DISP");
			}
			// 招待コード
			if ( retParamDict.ContainsKey( "INVITATION_CODE" ) == true )
			{
				int invitationCode = DataGetter.GetStringDictData<int>( retParamDict, "INVITATION_CODE" );
				Dictionary<string, object> param = new Dictionary<string, object>();
				// SetInvitationCode takes a parameter dictionary, so the int is wrapped under
				// "invitation_code".
				param.Add("invitation_code", invitationCode);
				SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SetInvitationCode( param );
			}
			// リーダーのボイス
			if ( retParamDict.ContainsKey( "LEADER_ID" ) )
			{
				SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().LeaderUnitId = DataGetter.GetStringDictData<int>( retParamDict, "LEADER_ID" );
			}
			
			// Reached only after every field is applied; any exception earlier sends control to
			// BackupLoad, which raises the callback on its own paths.
			if ( m_Callback != null )
			{
				m_Callback();
			}
		}
		catch
		{
			// Everything assigned before the failure is kept; the backup only overwrites the
			// player ID and login hash.
			BackupLoad();
		}
	}
	
	/// <summary>
	/// データの内容を初期化する
	/// </summary>
	private void DataInitialize()
	{
		// User ID 0 marks the player as not yet registered, and LoadCallback treats it as invalid.
		SingletonMonoBehaviour<PlayerManager>.Instance.SetMyData( 0 );
		m_LoginHash = string.Empty;
		m_MasterVersion = 0;
		m_DownloadStatus = 0;
		
		m_IsPlayingBGM = true;
		m_IsPlayingSE = true;
		m_IsPlayingVoice = true;
		// The HandCd getter reads 0 as 1.
		m_HandCd = 0;
		m_IsPush = true;
		
		m_VolBGM = 1.0f;
		m_VolSE = 1.0f;
		m_VolVoice = 1.0f;

		// Only the tutorial step is reset; the local push and tips picture flags keep their
		// current values.
		SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex = 0;
	}
}
