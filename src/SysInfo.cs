/*
 * Exposes Unity's SystemInfo values as static read-only properties. Each getter reads the live
 * SystemInfo value on every access, with no caching or conversion.
 */
using UnityEngine;

//----------------------------------------------------------------------------
//----------------------------------------------------------------------------
public static class SysInfo
{
    public static string deviceModel                { get { return SystemInfo.deviceModel;                  } }
    public static string deviceName                 { get { return SystemInfo.deviceName;                   } }
    /// <summary>
    /// A DeviceType value such as Handheld or Desktop.
    /// </summary>
    public static DeviceType deviceType             {get { return SystemInfo.deviceType; } }
    /// <summary>
    /// Returned as Unity supplies it: a string meant to identify this device.
    /// </summary>
    public static string deviceUniqueIdentifier     { get { return SystemInfo.deviceUniqueIdentifier;       } }
    /// <summary>
    /// Numeric identifier of the graphics device; graphicsDeviceVendorID gives the vendor's.
    /// </summary>
    public static int graphicsDeviceID              { get { return SystemInfo.graphicsDeviceID;             } }
    public static string graphicsDeviceName			{ get { return SystemInfo.graphicsDeviceName;           } }
    public static string graphicsDeviceVendor		{ get { return SystemInfo.graphicsDeviceVendor;         } }
    public static int graphicsDeviceVendorID		{ get { return SystemInfo.graphicsDeviceVendorID;       } }
    public static string graphicsDeviceVersion      { get { return SystemInfo.graphicsDeviceVersion;        } }
    /// <summary>
    /// Video memory size in megabytes, as Unity reports it.
    /// </summary>
    public static int graphicsMemorySize            { get { return SystemInfo.graphicsMemorySize;           } }
    public static int graphicsPixelFillrate         { get { return SystemInfo.graphicsPixelFillrate;        } }
    /// <summary>
    /// Unity encodes the shader model times ten, so Shader Model 3.0 reads as 30.
    /// </summary>
    public static int graphicsShaderLevel           { get { return SystemInfo.graphicsShaderLevel;          } }
    /// <summary>
    /// An NPOTSupport value telling how far textures whose sides are not powers of two are
    /// supported.
    /// </summary>
    public static NPOTSupport npotSupport           { get { return SystemInfo.npotSupport;                  } }
    public static string operatingSystem            { get { return SystemInfo.operatingSystem;              } }
    public static int processorCount                { get { return SystemInfo.processorCount;               } }
    public static string processorType				{ get { return SystemInfo.processorType;                } }
    /// <summary>
    /// How many render targets Unity says can be bound at once.
    /// </summary>
    public static int supportedRenderTargetCount    { get { return SystemInfo.supportedRenderTargetCount;   } }
    public static bool supports3DTextures			{ get { return SystemInfo.supports3DTextures;           } }
    public static bool supportsAccelerometer		{ get { return SystemInfo.supportsAccelerometer;        } }
    public static bool supportsComputeShaders		{ get { return SystemInfo.supportsComputeShaders;       } }
    public static bool supportsGyroscope			{ get { return SystemInfo.supportsGyroscope;            } }
    public static bool supportsImageEffects			{ get { return SystemInfo.supportsImageEffects;         } }
    public static bool supportsInstancing			{ get { return SystemInfo.supportsInstancing;           } }
    public static bool supportsLocationService		{ get { return SystemInfo.supportsLocationService;      } }
    public static bool supportsRenderTextures       { get { return SystemInfo.supportsRenderTextures;       } }
    public static bool supportsRenderToCubemap      { get { return SystemInfo.supportsRenderToCubemap;      } }
    public static bool supportsShadows              { get { return SystemInfo.supportsShadows;              } }
    /// <summary>
    /// An int, unlike the other supports properties, which are bools; Unity reports stencil support
    /// as a number.
    /// </summary>
    public static int supportsStencil               { get { return SystemInfo.supportsStencil;              } }
    public static bool supportsVibration            { get { return SystemInfo.supportsVibration;            } }
    /// <summary>
    /// Main system memory in megabytes, as Unity reports it.
    /// </summary>
    public static int systemMemorySize              { get { return SystemInfo.systemMemorySize;             } }
}
