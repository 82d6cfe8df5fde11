/*
 * Writes and reads whole files through pluggable writer and reader objects that turn content into
 * bytes and back, optionally passing those bytes through a seed-based XOR transform. WriteFile
 * lets the caller fill a fresh writer, creates the target folder and writes the transformed bytes.
 * ReadFile loads and transforms the bytes, hands them to a fresh reader and lets the caller
 * consume it. Each call reports through faild with an error code or through end on success, never
 * both. Reading must use the same seed as writing, because Crypt only undoes itself with an
 * identical key stream.
 */
using System;
using System.Collections;
using System.IO;

/// <summary>
/// ファイルの読み書き
/// seedが-1以外の場合はseedから作る鍵列で内容を変換して保存する（読み込み時は同じseedで戻す）
/// </summary>
public class FileIO
{
	#region Define
	public enum eError
	{
		None = 0,
		FileNotFound,		// ファイルが無い
		FilePathIsOverLength,	// パスが長すぎる
		ReadFailed,		// 読み込み失敗
		WriteFailed,	// 書き込み失敗
	}

	/// <summary>書き込み側</summary>
	public interface IFileWriter
	{
		void Write(string str);
		void Write(byte[] bytes);
		byte[] GetBytes();
	}

	/// <summary>読み込み側</summary>
	public interface IFileReader
	{
		void SetBytes(byte[] bytes);
		string ReadToEnd();
	}
	#endregion

	#region Read / Write
	/// <summary>
	/// writerで内容を作ってpathへ書き込む。isAsyncでも呼び出し中に書き終わる
	/// </summary>
	public static void WriteFile<T>(string path, int cryptoSeed, Action<IFileWriter> writer, Action<eError> faild, Action end, bool isAsync) where T : IFileWriter, new()
	{
		IFileWriter fileWriter = new T();
		try
		{
			// The caller's content is built before any folder or file is touched, so an exception
			// from this callback leaves the disk unchanged and is reported as WriteFailed.
			writer(fileWriter);
			string dir = Path.GetDirectoryName(path);
			// A bare file name has an empty directory part and skips folder creation; an existing
			// folder is left as it is.
			if (!string.IsNullOrEmpty(dir))
			{
				Directory.CreateDirectory(dir);
			}
			File.WriteAllBytes(path, Crypt(fileWriter.GetBytes(), cryptoSeed));
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogWarning("FileIO.WriteFile " + path + " : " + e.Message);
			if (faild != null)
			{
				faild(eError.WriteFailed);
			}
			return;
		}
		if (end != null)
		{
			end();
		}
	}

	/// <summary>
	/// pathを読み込んでreaderに渡す。isAsyncでも呼び出し中に読み終わる
	/// </summary>
	public static void ReadFile<T>(string path, int cryptoSeed, Action<IFileReader> reader, Action<eError> faild, Action end, bool isAsync) where T : IFileReader, new()
	{
		// A missing file is reported without a log entry and before any reader is created.
		if (!File.Exists(path))
		{
			if (faild != null)
			{
				faild(eError.FileNotFound);
			}
			return;
		}

		IFileReader fileReader = new T();
		try
		{
			fileReader.SetBytes(Crypt(File.ReadAllBytes(path), cryptoSeed));
			// Exceptions from the caller's reader callback are caught here too and reported as
			// ReadFailed, and end is then not called.
			reader(fileReader);
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogWarning("FileIO.ReadFile " + path + " : " + e.Message);
			if (faild != null)
			{
				faild(eError.ReadFailed);
			}
			return;
		}
		if (end != null)
		{
			end();
		}
	}

	/// <summary>
	/// seedから作る鍵列とのXOR（同じseedで2回かけると元に戻る）。seedが-1なら変換しない
	/// </summary>
	private static byte[] Crypt(byte[] src, int cryptoSeed)
	{
		// With -1 the input array itself is returned, not a copy.
		if (cryptoSeed == -1)
		{
			return src;
		}
		byte[] dst = new byte[src.Length];
		// The seed's bits become the xorshift32 state, and each byte advances the state one step
		// before its low 8 bits are used. For example, seed 1 becomes 8193, then 8193, then 270369
		// after the three shifts, so the first byte is XORed with 33.
		uint x = (uint)cryptoSeed;
		for (int i = 0; i < src.Length; ++i)
		{
			// xorshift32
			x ^= x << 13;
			x ^= x >> 17;
			x ^= x << 5;
			// XOR with the same key byte twice restores the input, so one method serves both
			// writing and reading.
			dst[i] = (byte)(src[i] ^ (byte)x);
		}
		return dst;
	}
	#endregion

	#region File / Directory
	public static bool IsFileExists(string path)
	{
		return File.Exists(path);
	}

	public static bool DeleteFile(string path)
	{
		// Returns false instead of throwing when there is nothing to delete.
		if (!File.Exists(path))
		{
			return false;
		}
		File.Delete(path);
		return true;
	}

	public static void MoveFile(string src, string dst)
	{
		// An existing target is removed first, because File.Move does not overwrite.
		if (File.Exists(dst))
		{
			File.Delete(dst);
		}
		File.Move(src, dst);
	}

	public static void GetAllFiles(string folder, string searchPattern, ref ArrayList files, bool isSubFolderCheck)
	{
		if (!Directory.Exists(folder))
		{
			return;
		}
		// Appends to the caller's list, so earlier entries stay; a missing folder leaves the list
		// unchanged.
		files.AddRange(Directory.GetFiles(folder, searchPattern, isSubFolderCheck ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly));
	}

	public static string[] GetAllSubFolder(string folder)
	{
		// A missing folder yields an empty array; otherwise only direct subfolders are listed.
		if (!Directory.Exists(folder))
		{
			return new string[0];
		}
		return Directory.GetDirectories(folder);
	}

	public static bool IsDirctoryExists(string folder)
	{
		return Directory.Exists(folder);
	}

	public static bool DeleteDirectory(string path)
	{
		if (!Directory.Exists(path))
		{
			return false;
		}
		// Recursive: the folder's files and subfolders are deleted with it.
		Directory.Delete(path, true);
		return true;
	}
	#endregion
}
