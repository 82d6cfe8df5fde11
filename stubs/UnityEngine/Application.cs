// Stand-in for the Unity engine: Application (scene loading through EngineHost, data folders, a portrait Android phone's
// plain values) and AsyncOperation. GAME_DATA_PATH (environment) sets the folder behind persistentDataPath.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11,
	}

	public static class Application
	{
		internal static string s_LoadedLevelName = "";

		public static string loadedLevelName { get { return s_LoadedLevelName; } }
		public static int loadedLevel { get { return Array.IndexOf(EngineHost.LevelNames, s_LoadedLevelName); } }

		// 読み込みはフレームの終わりに (EngineHost)
		public static void LoadLevel(string name) { EngineHost.RequestLoad(name, null); }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			EngineHost.RequestLoad(name, op);
			return op;
		}

		// GAME_DATA_PATH、無ければ一時フォルダの下
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "GameData");
				Directory.CreateDirectory(path);
				return path.TrimEnd('/', '\\');
			}
		}

		public static string dataPath { get { return persistentDataPath + "/Data"; } }

		/// <summary>
		/// Always Android here, whatever runs the code; Unity reports the platform the player runs
		/// on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		/// <summary>
		/// Fixed in this stub; Unity returns the version from the player settings.
		/// </summary>
		public static string version { get { return "1.0.0"; } }
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;

		public static bool HasProLicense() { return false; }

		// ブラウザは無いので開く先をログに出す
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal float m_Progress;
		bool m_Done;

		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Done ? 1f : m_Progress; } }
		// false の間は progress 0.9 で止まる
		public bool allowSceneActivation { get; set; } = true;

		internal void Finish()
		{
			m_Done = true;
			m_Progress = 1f;
		}
	}
}
