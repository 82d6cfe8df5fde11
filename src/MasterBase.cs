/*
 * Generic base for master data tables: each subclass T supplies the file path and JSON parsing,
 * while this class keeps one static instance per T,U pair, because every closed generic type gets
 * its own statics. Create sets up the instance and passes the path to FileManager.Read, whose
 * onRead or onFaild callback records the outcome as bits in m_uState. Lookups answer only while
 * the dictionary holds at least one entry, and Release drops the instance so a later Create reads
 * the file again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static FileIO;

public abstract class MasterBase<T,U> where T : new()
{
	#region Field
	/// <summary>
	/// Bit flags combined in m_uState; ERROR_CHECK is the mask of the four error bits.
	/// </summary>
	protected enum eState : uint
	{
		NONE = (0),
		ERROR_FILE_NONE = (1<<0),
		ERROR_FILE_PATH_IS_OVER_LENGTH = (1<<1),
		ERROR_INVALID_DATA = (1<<2),
		ERROR_ETC = (1<<3),

		FILE_LOADING = (1<<4),
		FILE_LOAD_COMPLEATE = (1<<5),

		ERROR_CHECK  = (
						ERROR_FILE_NONE |
						ERROR_FILE_PATH_IS_OVER_LENGTH |
						ERROR_INVALID_DATA |
						ERROR_ETC ),
	}

	private static bool s_IsCreate = false;
	private uint m_uState = (uint)eState.NONE;

	protected Dictionary<string, U> m_Dic;
	protected static MasterBase<T, U> s_Instance = null;

	public string m_FileName { get; private set; }
	#endregion

	#region Method
	#region Abstract

	// フルパスを作成する
	protected abstract string makeFullPath( string fileName );

	protected abstract bool onParse( string strJson );

	protected MasterBase() { }

	#endregion // Abstract

	#region Private
	protected static void CreateInstance()
	{
		if( s_Instance != null ) return;

		s_Instance = new T() as MasterBase<T, U>;
		s_Instance.m_uState = (uint)eState.NONE;

		s_IsCreate = true;
	}

	#endregion // Private

	#region Public
	#region Base
	public static void Create( string fileName, bool isAsync = false )
	{
		CreateInstance();

		// Only a fresh instance loads: once loading has started, finished or failed, further
		// Create calls do nothing until Release.
		if( s_Instance.m_uState != (uint)eState.NONE ) return;

		string fullPath = s_Instance.makeFullPath( fileName );

		s_Instance.m_uState = (uint)eState.FILE_LOADING;

		s_Instance.m_FileName = Util.GetFileName( fullPath );

		ClearDic();

		s_Instance.m_Dic = new Dictionary<string, U>();

		FileManager.Read(
				fullPath,
				new System.Action<IFileReader>( onRead ),
				new System.Action<eError>( onFaild ),
				null,
				isAsync ); // 解放処理からでも呼ばれる可能性がある
	}

	// 解放
	public static void Release()
	{
		ClearDic();

		s_Instance = null;
		s_IsCreate = false;
	}

	// 消去
	protected static void ClearDic()
	{
		// 解放処理のタイミングによっては、「Create」が呼ばれる前の「Dictionary」に対して、削除を行ってしまう
		// なので、１度でも「MasterBase」が実体化されたか調べる
		if( !s_IsCreate ) return;

		if( s_Instance.m_Dic == null ) return;

		// onClear runs before the entries are removed, so a subclass can still see them.
		s_Instance.onClear();

		s_Instance.m_Dic.Clear();
		s_Instance.m_Dic = null;
	}
	#endregion // Base

	#region Operation
	public static U Get( string key )
	{
		// Returns default(U), null for class types, both when the table is not loaded and when the
		// key is missing.
		if( !IsEnableData() ) return default( U );

		U outData;

		if( !s_Instance.m_Dic.TryGetValue( key, out outData ) )
		{
			return default( U );
		}

		return outData;
	}

	public static bool ContainsKey( string key )
	{
		if( !IsEnableData() ) return false;

		return s_Instance.m_Dic.ContainsKey( key );
	}

	public static int GetCount()
	{
		if( !IsEnableData() ) return 0;

		return s_Instance.m_Dic.Count;
	}

	public static U[] ToArray()
	{
		if( !IsEnableData() ) return null;

		return s_Instance.m_Dic.Values.ToArray();
	}
	#endregion // Operation

	#region Is
	public static bool IsEnableData()
	{
		if( !s_IsCreate ) return false;

		if( s_Instance.m_Dic == null ) return false;

		// An empty table counts as not loaded, so zero entries are treated the same as a failed
		// load.
		return 0 < s_Instance.m_Dic.Count;
	}

	// ファイル読込が終了しているか
	public static bool IsReadCompleta()
	{
		if( !s_IsCreate ) return false;

		return Util.IsBit( s_Instance.m_uState, (uint)eState.FILE_LOAD_COMPLEATE );
	}
	
	// エラーか？
	// IsCreatedでないと例外が発生するので、ここでは、エラー値として返す
	public static bool IsError()
	{
		if( !s_IsCreate ) return false;

		return Util.IsBit( s_Instance.m_uState, (uint)eState.ERROR_CHECK );
	}
	
	public static bool IsCreated()
	{
		return s_IsCreate;
	}
	#endregion // Is
	#endregion // Public

	#region OnXX
	// 読み込みが終わったら呼ばれる
	private static void onRead( IFileReader reader )
	{
		try
		{
			string strJson = reader.ReadToEnd();

			// An empty result is also invalid: for the JSON "[]" onParse returns true but GetCount
			// gives 0, so the error bit is set and the finally block clears the table.
			if( !s_Instance.onParse( strJson ) || GetCount() <= 0 )
			{
				Util.SetBit( ref s_Instance.m_uState, (uint)eState.ERROR_INVALID_DATA );
			}

			return;
		}
		catch( Exception err )
		{
			Util.SetBit( ref s_Instance.m_uState, (uint)eState.ERROR_INVALID_DATA );

			// The error bit is set before rethrowing, so code polling IsError still sees the
			// failure.
			throw err;
		}
		finally
		{
			// On invalid data the dictionary is dropped, so IsEnableData stays false; only a clean
			// parse sets the completion bit that IsReadCompleta reads.
			if( Util.IsBit( s_Instance.m_uState, (uint)eState.ERROR_INVALID_DATA ) )
			{
				ClearDic();
			}
			else
			{
				Util.SetBit( ref s_Instance.m_uState, (uint)eState.FILE_LOAD_COMPLEATE );
			}
		}
	}

	// 読み込みが失敗したら呼ばれる
	private static void onFaild( eError error )
	{
		// A failed read leaves the empty dictionary made by Create, so IsEnableData stays false;
		// eError values other than the two below all map to ERROR_ETC.
		switch( error )
		{
			case eError.FileNotFound:
				Util.SetBit( ref s_Instance.m_uState, (uint)eState.ERROR_FILE_NONE );
				break;

			case eError.FilePathIsOverLength:
				Util.SetBit( ref s_Instance.m_uState, (uint)eState.ERROR_FILE_PATH_IS_OVER_LENGTH );
				break;

			default:
				Util.SetBit( ref s_Instance.m_uState, (uint)eState.ERROR_ETC );
				break;
		}
	}
	#endregion // OnXX

	#region virtual
	protected virtual void onClear(){ }
	#endregion // virtual
	#endregion // Method
}
