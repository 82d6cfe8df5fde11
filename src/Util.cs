using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.Cryptography;

public static class Util
{
	private static readonly int OS_TYPE = 2; // default android

	// equal, ampersand escape
	public static readonly string ESCAPE_EQUALS = "<|@.4mrW!>";
	public static readonly string ESCAPE_AND = "<ERj4Ib}P>";

	//AES
	private static readonly string AES_KEY = "REPLACE_WITH_32_BYTE_AES_KEY____";


    public static void ResetBit(ref uint uFlg, uint uBit)
	{
		uFlg &= ~uBit;
	}

	public static void SetBit(ref uint uFlg, uint uBit)
	{
		uFlg |= uBit;
	}

	public static bool IsBit(uint uFlg, uint uBit)
	{
		return (0 != (uFlg & uBit));
	}

    public static bool IsIncludBit(uint uFlg, uint uBit) {
        return (uFlg & uBit) == uFlg;
    }


    public static uint GetBit(uint uFlg, uint uBit)
	{
		return uFlg & uBit;
	}

	public static void ReverseBit(ref uint uFlg, uint uBit)
	{
		uFlg ^= uBit;
	}


	// 경로의 파일명을 가져옴
	public static string GetFileName(string fullPath)
	{
		int slash = fullPath.LastIndexOf('/');
		int backSlash = fullPath.LastIndexOf('\\');

		//경로에 슬래쉬가 없을 때
		if (slash == -1 && backSlash == -1){
			return fullPath;
		}

		int startIndex = slash > backSlash ? slash : backSlash;

		startIndex += 1;

		return fullPath.Substring(startIndex, fullPath.Length-startIndex);
	}

	/**
	* 문자열을 MD5로 해시한다.
	*/
	public static string GetMD5Hash(string str)
	{
		Encoding enc = Encode.GetCode(str);
		//check unknown , defalut unicode
		if (null == enc)
			enc = Encoding.Unicode;

		byte[] enc_bytes = enc.GetBytes(str);
		byte[] convert_bytes = Encoding.Convert(enc, Encoding.UTF8, enc_bytes);

		MD5 md5 = MD5.Create();
		byte[] hash_bytes = md5.ComputeHash(convert_bytes);
		string hash = ToHexString(hash_bytes);

		return hash;
	}

	public static string GetRemoveReturnCode(string text)
	{
		text = text.Replace("\\n", string.Empty);
		return text.Replace(System.Environment.NewLine, string.Empty);
	}

	/**
	* Bytearray to Hexastring
	*/
	public static string ToHexString(byte[] bytes)
	{
		if (null == bytes)
			return string.Empty;

		string hexString = string.Empty;

		foreach (byte b in bytes)
			hexString += string.Format("{0,0:x2}", b);

		return hexString;
	}


	//OS Type 리턴, IOS = 1, ANDROID = 2
	public static int GetOSType()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			return 1;
		else if (Application.platform == RuntimePlatform.Android)
			return 2;

		return Util.OS_TYPE;
	}

	//save base path
	private static string GetSaveBasePath()
	{
		string basePath = Application.dataPath;

#if UNITY_EDITOR
		basePath = Application.persistentDataPath + "/";

#endif

		return basePath;
	}

	//클라이언트 세이브 데이터 저장경로
	public static string GetDocumentPath()
	{
		string documentPath = GetSaveBasePath();
		documentPath += "Documents/";
		return documentPath;
	}

	//클라이언트 세이브 데이터 디렉토리 생성
	public static void CreateDocumentDirectory()
	{
		string documentPath = GetDocumentPath();
		if (Directory.Exists(documentPath) == false)
		{
			Directory.CreateDirectory(documentPath);
		}
	}

	public static string MakeDocumentPath(string fileName)
	{
		string path = GetDocumentPath();
		path += fileName;
		return path;
	}

	public static string GetBackupPath()
	{
		string backupPath = GetSaveBasePath();
		backupPath += "Backup/";
		return backupPath;
	}

	//클라이언트 세이브 데이터 백업 디렉토리 생성
	public static void CreateBackupDirectory()
	{
		string backupPath = GetBackupPath();
		if (Directory.Exists(backupPath) == false)
		{
			Directory.CreateDirectory(backupPath);
		}
	}

	public static string MakeBackupPath(string fileName)
	{
		string path = GetBackupPath();
		path += fileName;

		return path;
	}

	public static string GetDownloadDataPath()
	{
		string basePath = GetSaveBasePath();
		basePath += "Cache/";
		return basePath;
	}

	public static void CreateDownloadDataDirectory(string addPath = null)
	{
		string path = GetDownloadDataPath();

		if (addPath != null)
		{
			path += ("/" + addPath);
		}

		if (Directory.Exists(path) == false)
		{
			Directory.CreateDirectory(path);
		}
	}

	public static string MakeDownloadDataPath(string fileName, string addPath = null)
	{
		string path = GetDownloadDataPath();

		if (addPath != null)
		{
			path += addPath;
		}

		path += fileName;
		return path;
	}

	public static int[] SplitToIntArray(char symbol, string text)
	{
		if (string.Empty == text)
			return null;

		string[] tempString = text.Split(symbol);

		if (tempString != null && tempString.Length > 1)
		{
			int[] returnValue = new int[tempString.Length];

			for (int index = 0; index < returnValue.Length; ++index)
				returnValue[index] = int.Parse(tempString[index]);

			return returnValue;
		}
		else
		{
			return new int[]
			{
				int.Parse(text)
			};
		}
	}

	public static uint[] SplitToUintArray(char symbol, string text)
	{
		if (string.Empty == text)
			return null;

		string[] tempString = text.Split(symbol);

		if (tempString != null && tempString.Length > 1)
		{
			uint[] returnValue = new uint[tempString.Length];

			for (int index = 0; index < returnValue.Length; ++index)
				returnValue[index] = uint.Parse(tempString[index]);

			return returnValue;
		}
		else
		{
			return new uint[]
			{
				uint.Parse(text)
			};
		}
	}

	public static long[] SplitToLongArray(char symbol, string text)
	{
		if (string.Empty == text)
			return null;

		string[] tempString = text.Split(symbol);

		if (tempString != null && tempString.Length > 1)
		{
			long[] returnValue = new long[tempString.Length];

			for (int index = 0; index < returnValue.Length; ++index)
				returnValue[index] = long.Parse(tempString[index]);

			return returnValue;
		}
		else
		{
			return new long[]
			{
				long.Parse(text)
			};
		}
	}

	public static bool[] SplitToBoolArray(char symbol, string text)
	{
		if (string.Empty == text)
			return null;

		string[] tempString = text.Split(symbol);

		if (tempString != null && tempString.Length > 1)
		{
			bool[] returnValue = new bool[tempString.Length];

			for (int index = 0; index < returnValue.Length; ++index)
				returnValue[index] = (int.Parse(tempString[index]) == 1) ? true : false;

			return returnValue;
		}
		else
		{
			return new bool[]
			{
				(int.Parse(text) == 1) ? true : false
			};
		}
	}

	public static float[] SplitToFlotArray(char symbol, string text)
	{
		if (string.Empty == text)
			return null;

		string[] tempString = text.Split(symbol);

		if (tempString != null && tempString.Length > 1)
		{
			float[] returnValue = new float[tempString.Length];

			for (int index = 0; index < returnValue.Length; ++index)
				returnValue[index] = float.Parse(tempString[index]);

			return returnValue;
		}
		else
		{
			return new float[]
			{
				float.Parse(text)
			};
		}
	}

	//입력받은 배열을 스트링 문자열로 리턴 ( "1,2,3,4" )
	public static string IntArrayToCsv(int[] values)
	{
		if (values == null || values.Length <= 0)
			return string.Empty;

		if (values.Length == 1)
			return values[0].ToString();

		string csv = string.Empty;
		for (int index = 0; index < values.Length - 1; ++index)
		{
			csv += values[index] + ",";
		}

		csv += values[values.Length - 1].ToString();

		return csv;
	}

	//AES Encode
	public static string EncryptAES(string strVal)
	{
		var myRijndael = new RijndaelManaged();
		myRijndael.BlockSize = 128;
		myRijndael.KeySize = 128;
		myRijndael.Padding = PaddingMode.PKCS7;
		myRijndael.Mode = CipherMode.CBC;
		myRijndael.Key = Encoding.UTF8.GetBytes(AES_KEY);
		myRijndael.IV = new byte[16];	// IV はゼロ固定（未指定だと毎回ランダムになり、受け手が先頭ブロックを復号できない）

		var encryptor = myRijndael.CreateEncryptor();

		var encryptBytes = Encoding.UTF8.GetBytes(strVal);
		var ms = new MemoryStream();
		var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write);
		cs.Write(encryptBytes, 0, encryptBytes.Length);
		cs.FlushFinalBlock();

		byte[] encrypted = ms.ToArray();
		return Convert.ToBase64String(encrypted);
	}

	//AES Decode
	public static string DecryptAES(string cryptVal)
	{
		var myRijndael = new RijndaelManaged();
		myRijndael.BlockSize = 128;
		myRijndael.KeySize = 128;
		myRijndael.Padding = PaddingMode.PKCS7;
		myRijndael.Mode = CipherMode.CBC;
		myRijndael.Key = Encoding.UTF8.GetBytes(AES_KEY);
		myRijndael.IV = new byte[16];	// IV はゼロ固定（未指定だと毎回ランダムになり、受け手が先頭ブロックを復号できない）

		var decryptor = myRijndael.CreateDecryptor();

		var decryptBytes = Convert.FromBase64String(cryptVal);
		var unencryptedBytes = new byte[decryptBytes.Length];
		var ms = new MemoryStream(decryptBytes);
		var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read);
		int readCount = cs.ReadAtLeast(unencryptedBytes, unencryptedBytes.Length, false);	// Read 1回では最後のブロックが返らない
		string decrypted = Encoding.UTF8.GetString(unencryptedBytes, 0, readCount);

		return decrypted;
	}

	//SHA1 Encode
	public static string HashedSHA1(string strVal)
	{
		var enc = Encode.GetCode(strVal);

		if(null == enc)
			enc = Encoding.Unicode;

		var encBytes = enc.GetBytes(strVal);
		var covBytes = Encoding.Convert(enc, Encoding.UTF8, encBytes);
		var sha1 = SHA1.Create();
		var hashBytes = sha1.ComputeHash(covBytes);

		return ToHexString(hashBytes);
	}

	public static void ZoomIn(GameObject obj, GameObject thisObj = null)
	{
		GameObject Content = obj;
		if (Content == null || Content.activeSelf == false)
		{
			return;
		}
		Content.transform.SetScaleX(0);
		Content.transform.SetScaleY(0);
		iTween.ScaleTo(Content, iTween.Hash("x", 1, "y", 1, "time", .4f
							, "oncomplete", "ZoomInComplete", "oncompletetarget", thisObj));
	}

	public static void HeightZoomIn(GameObject obj, GameObject thisObj = null)
	{
		GameObject Content = obj;
		if (Content == null || Content.activeSelf == false || Content.GetComponent<UISprite>() == null)
		{
			return;
		}
		Content.transform.SetScaleY(0);
		iTween.ScaleTo(Content, iTween.Hash("y", 1, "time", .4f
							, "oncomplete", "HeightZoomInComplete", "oncompletetarget", thisObj));
	}

	public static string GetTimeString(TimeSpan ts, bool isAto = true)
	{
		string text = string.Empty;
		if (isAto == true)
		{
			text += TextGetter.Get("Quest_WildHunt_LblRemain");
		}
		if (ts.TotalMilliseconds < (60 * 1000))
		{
			text += ts.Seconds.ToString("00") + TextGetter.Get("Text_Second");
		}
		else if (ts.TotalMilliseconds < (60 * 60 * 1000))
		{
			text += ts.Minutes.ToString("00") + TextGetter.Get("Text_Minute");
		}
		else
		{
			text += ((int)ts.TotalHours).ToString("00") + TextGetter.Get("Text_Hour");
		}
		return text;
	}

	public static string GetRegexText(string text)
	{
        Regex textRegex = new Regex(@"\[.*?\]", RegexOptions.Singleline);
        return textRegex.Replace(text, string.Empty);
    }
}
