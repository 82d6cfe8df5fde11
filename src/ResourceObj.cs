/*
 * Holds one resource's packed 64-bit key, its file name and whether WWW loaded it, and provides
 * static packing and unpacking for such keys. MakeResourceFlg places the five fields at fixed bit
 * offsets, and GetParseValue and the Get accessors read them back. Subclasses supply the objects
 * through GetRes and GetResCount. Release and ReleaseForce ask ResourceManager first and then let
 * OnRelease free the object according to its resource-type field.
 */
using UnityEngine;
using System;

/// <summary>
/// リソースの取得に使う基底クラス
/// </summary>
public class ResourceObj
{
    public bool m_isWWWLoad { get; private set; }
    public ulong m_uFlg { get; private set; }
    public string m_FileName { get; private set; }

    /// <summary>
    /// リソース取得依頼の識別用フラグのシフト変数
    /// </summary>
    public const int SHIFT_FILE_TYPE = 0;

    /// <summary>
    /// リソース取得依頼の識別用フラグのシフト変数
    /// </summary>
    public const int SHIFT_RESOURCE_TYPE = 4;

    /// <summary>
    /// リソース取得依頼の識別用フラグのシフト変数
    /// </summary>
    public const int SHIFT_RESOURCE_ID = 8;


    /// <summary>
    /// リソース取得依頼の識別用フラグのシフト変数
    /// </summary>
    public const int SHIFT_SUB_GROUP_ID = 40;

    /// <summary>
    /// リソース取得依頼の識別用フラグのシフト変数
    /// </summary>
    public const int SHIFT_GROUP_ID = 56;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="isWWWLoad">WWWームがロードしたデータかのフラグ</param>
    /// <param name="uFlg">リソースフラグ</param>
    /// <param name="fileName">ファイル名</param>
    public ResourceObj(bool isWWWLoad, ulong uFlg, string fileName)
    {
        m_isWWWLoad = isWWWLoad;
        m_uFlg = uFlg;
        m_FileName = fileName;
    }

    /// <summary>
    /// アイテムごとの識別用フラグから指定したシフト変数の数値を幅跳びさせて返す
    /// </summary>
    /// <param name="uKey">識別用フラグ</param>
    /// <param name="nShift">リソース取得依頼の識別用フラグのシフト変数</param>
    /// <returns>取り出した値</returns>
    public static uint GetParseValue(ulong uKey, int nShift)
    {
        // 切り捨て用変数初期値(16進数)
        uint MASK_16 = 0xF;

        switch (nShift)
        {
            case SHIFT_RESOURCE_ID:
                MASK_16 = 0xFFFFFFFF;
                break;

            case SHIFT_SUB_GROUP_ID:
                MASK_16 = 0xFFFF;
                break;

            case SHIFT_GROUP_ID:
                MASK_16 = 0xFF;
                break;
        }

        // Shifts 0 and 4 keep the default 4-bit mask, and any unlisted shift also gets 0xF. For
        // key low byte 0x32, shift 4 yields 3 and shift 0 yields 2, while shift 56 with top byte
        // 0x08 yields 8.
        return (uint)((uKey >> nShift) & MASK_16);
    }

    /// <summary>
    /// アイテムごとのuFlgを64ビットが埋まるように足し算して返す
    /// </summary>
    /// <param name="uGourpId">GroupID</param>
    /// <param name="uSubGourpId">SubGroupID</param>
    /// <param name="uResourceId">リソースID</param>
    /// <param name="uResourceType">リソースタイプ</param>
    /// <param name="uFileType">ファイルタイプ</param>
    /// <returns>リソースキー</returns>
    public static ulong MakeResourceFlg(uint uGourpId, uint uSubGourpId, uint uResourceId, uint uResourceType, uint uFileType)
    {
        // Fields are ORed unchecked: group bits 56 to 63, subgroup 40 to 55, id 8 to 39, type 4 to
        // 7, file 0 to 3. A type above 15 or a subgroup above 65535 spills into its neighbour and
        // no longer decodes back.
        return (((((((ulong)uGourpId << SHIFT_GROUP_ID) | ((ulong)uSubGourpId << SHIFT_SUB_GROUP_ID)) | ((ulong)uResourceId << SHIFT_RESOURCE_ID)) | (uResourceType << SHIFT_RESOURCE_TYPE)) | (uFileType << SHIFT_FILE_TYPE)));
    }

    // リソース取得
    public virtual System.Object GetRes(int nIdx=0)
    {
        return null;
    }

    // AssetBundle取得
    public AssetBundle GetAssetBundle(int nIdx=0)
    {
        return GetRes(nIdx) as AssetBundle;
    }

    // UIAtlas取得
    public UIAtlas GetAtlas(int nIdx=0) 
	{
		AssetBundle ab = GetAssetBundle(nIdx);
		if (ab == null)
		{
			return null;
		}
		
		GameObject atlas = ab.mainAsset as GameObject;
		if (atlas)
		{
			return atlas.GetComponent<UIAtlas>();
		}
		
		return null;
	}

    public virtual int GetResCount()
    {
        return 0;
    }

    public bool IsError()
    {
        // The base GetResCount returns 0, so a plain ResourceObj always counts as an error and
        // OnRelease frees nothing for it.
        return GetResCount() == 0;
    }

    /// <summary>
    /// リソース破棄依頼
    /// </summary>
    public void Release()
    {
        // The object is freed only when ResourceManager.Release returns true. The false argument
        // is what sets this apart from ReleaseForce.
        if (ResourceManager.Release(this, false))
        {
            OnRelease();
        }
    }

    /// <summary>
    /// リソース破棄依頼(参照していても破棄する)
    /// </summary>
    public void ReleaseForce()
    {
        if (ResourceManager.Release(this, true))
        {
            OnRelease();
        }
    }

    protected virtual void OnRelease() { 
    
        if (IsError()) return;

        // The 4-bit resource-type field of m_uFlg is read as an eResType value to pick how to free
        // the object.
        switch ((eResType)GetResourceType())
        {
            case eResType.AssetBundle:
                {
                    AssetBundle a = GetRes() as AssetBundle;
                    if (a != null)
                    {
                        // Unload(true) also destroys objects already loaded from the bundle, so
                        // references taken earlier become invalid.
                        a.Unload(true);
                        a = null;
                    }
                }
                break;

            case eResType.Texture2D:
                {
                    Texture2D t = GetRes() as Texture2D;
                    if (t)
                    {
                        // A WWW-produced texture is a runtime object that Destroy frees.
                        // Resources.UnloadAsset is used for the other load path.
                        if (m_isWWWLoad)
                        {
                            GameObject.Destroy(t);
                        }
                        else
                        {
                            Resources.UnloadAsset(t);
                        }
                    }
                }
                break;

            // These types fall through without freeing anything here.
            case eResType.AudioClip:
            case eResType.Resources_LoadAll:
                break;


        }
    }

    public uint GetFileType()
    {
        return GetParseValue(m_uFlg, SHIFT_FILE_TYPE);
    }

    public uint GetResourceType()
    {
        return GetParseValue(m_uFlg, SHIFT_RESOURCE_TYPE);
    }

    public uint GetResourceID()
    {
        return GetParseValue(m_uFlg, SHIFT_RESOURCE_ID);
    }

    public uint GetSubGroupID()
    {
        return GetParseValue(m_uFlg, SHIFT_SUB_GROUP_ID);
    }

    public uint GetGroupID()
    {
        return GetParseValue(m_uFlg, SHIFT_GROUP_ID);
    }
}
