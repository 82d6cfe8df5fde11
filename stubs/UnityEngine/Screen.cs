// Stand-in for the Unity engine: Screen, SystemInfo, Caching, RenderSettings as the plain values of a portrait phone.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Screen
	{
		/// <summary>
		/// Fixed at 640 by 1136, where Unity reports the current screen size.
		/// </summary>
		public static int width { get { return 640; } }
		public static int height { get { return 1136; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
	}

	public enum DeviceType { Unknown, Handheld, Console, Desktop }

	public enum NPOTSupport { None, Restricted, Full }

	public static class SystemInfo
	{
		// 端末ごとに固定: 初回に作って persistentDataPath に置く
		public static string deviceUniqueIdentifier
		{
			get
			{
				// Unity derives this from the device; here it is a random GUID, so a cleared data
				// folder gives a new one.
				string path = Path.Combine(Application.persistentDataPath, "device_id");
				if (!File.Exists(path)) File.WriteAllText(path, Guid.NewGuid().ToString("N"));
				return File.ReadAllText(path).Trim();
			}
		}
		/// <summary>
		/// These values are fixed, where Unity reads them from the running device.
		/// </summary>
		public static string deviceName { get { return "Phone"; } }
		public static string deviceModel { get { return "Android Phone"; } }
		public static DeviceType deviceType { get { return DeviceType.Handheld; } }
		public static string operatingSystem { get { return "Android OS 6.0 / API-23"; } }
		public static string processorType { get { return "ARMv7 VFPv3 NEON"; } }
		public static int processorCount { get { return 4; } }
		public static int systemMemorySize { get { return 2048; } }
		public static int graphicsMemorySize { get { return 512; } }
		public static string graphicsDeviceName { get { return "Adreno (TM) 330"; } }
		public static string graphicsDeviceVendor { get { return "Qualcomm"; } }
		public static int graphicsDeviceID { get { return 0; } }
		public static int graphicsDeviceVendorID { get { return 0; } }
		public static string graphicsDeviceVersion { get { return "OpenGL ES 3.0"; } }
		public static int graphicsShaderLevel { get { return 30; } }
		public static int graphicsPixelFillrate { get { return -1; } }
		public static bool supports3DTextures { get { return true; } }
		public static bool supportsShadows { get { return true; } }
		public static bool supportsRenderTextures { get { return true; } }
		public static bool supportsRenderToCubemap { get { return true; } }
		public static bool supportsImageEffects { get { return true; } }
		public static bool supportsComputeShaders { get { return false; } }
		public static bool supportsInstancing { get { return false; } }
		public static int supportsStencil { get { return 1; } }
		public static int supportedRenderTargetCount { get { return 4; } }
		public static NPOTSupport npotSupport { get { return NPOTSupport.Full; } }
		public static bool supportsAccelerometer { get { return true; } }
		public static bool supportsGyroscope { get { return true; } }
		public static bool supportsLocationService { get { return true; } }
		public static bool supportsVibration { get { return true; } }
	}
}
