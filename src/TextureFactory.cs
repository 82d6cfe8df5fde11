/*
 * Loads model textures from Resources at Model/Texture/<model_id>/<tex_id>, applies them to a
 * model's materials, and shifts a face texture's horizontal offset to pick an expression. The body
 * setters collect direct children whose names start with "ch", preferring a SkinnedMeshRenderer
 * over a MeshRenderer on the same child, then set the main texture on every material of each. The
 * head variants work on the MeshRenderer of the passed object itself. Face changes touch only
 * materials whose name equals the given name exactly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

/// <summary>
/// テクスチャ作る機構
/// マネージャーに通していないから使用危険
/// </summary>
public class TextureFactory : MonoBehaviour
{
    /// <summary>
    /// メインパス
    /// </summary>
    private static string m_MainPath = "Model/Texture/";


    /// <summary>
    /// テクスチャを作成
    /// </summary>
    /// <param name="kind"></param>
    /// <param name="model_id"></param>
    /// <param name="tex_id"></param>
    public static Texture CreateTexture(ModelFactory.eKindData kind, string model_id, string tex_id, bool dl_flag = true)
    {
        // Example: model_id "u01" with tex_id "t02" loads "Model/Texture/u01/t02"; a missing
        // asset, or one that is not a Texture, gives null.
        if(dl_flag)
        {
            string path = m_MainPath + model_id + "/" + tex_id;
            return Resources.Load(path) as Texture;
        }
        else
        {
            string path = m_MainPath + model_id + "/" + tex_id;
            return Resources.Load(path) as Texture;
        }
    }


    /// <summary>
    /// テクスチャのセットアップ
    /// </summary>
    /// <param name="model"></param>
    /// <param name="tex"></param>
    public static void SetUnitTexture(GameObject model, Texture tex)
    {
        List<SkinnedMeshRenderer> skin_meshes = new List<SkinnedMeshRenderer>();
        List<MeshRenderer> meshes = new List<MeshRenderer>();
        foreach (Transform m in model.transform)
        {
            // Only direct children are examined, not deeper descendants, and only those whose name
            // begins with "ch".
            if (m.name.StartsWith("ch"))
            {
                // A child with both renderer types counts once, as skinned.
                if (m.gameObject.GetComponent<SkinnedMeshRenderer>() != null) {
                    skin_meshes.Add(m.gameObject.GetComponent<SkinnedMeshRenderer>());
                } else if(m.gameObject.GetComponent<MeshRenderer>() != null){
                    meshes.Add(m.gameObject.GetComponent<MeshRenderer>());
                }
            }
        }

        for (int i = 0; i < skin_meshes.Count; i++)
        {
            for (int j = 0; j < skin_meshes[i].renderer.materials.Length; j++)
            {
                // Every material on the renderer receives the same texture, null included.
                skin_meshes[i].renderer.materials[j].mainTexture = tex;
            }
        }

        for (int i = 0; i < meshes.Count; i++)
        {
            for (int j = 0; j < meshes[i].renderer.materials.Length; j++)
            {
                meshes[i].renderer.materials[j].mainTexture = tex;
            }
        }
    }


    public static void SetUnitHeadTexture(GameObject model, Texture tex)
    {
        MeshRenderer mr = model.GetComponent<MeshRenderer>();
        // Does nothing when the object itself has no MeshRenderer; children are not searched.
        if(mr == null) { return; }


        for (int i = 0; i < mr.materials.Length; i++)
        {
            mr.materials[i].mainTexture = tex;
        }
    }


    /// <summary>
    /// テクスチャのセットアップ
    /// </summary>
    /// <param name="model"></param>
    /// <param name="kind"></param>
    /// <param name="model_id"></param>
    /// <param name="tex_id"></param>
    public static void SetUnitTextureWithId(GameObject model, ModelFactory.eKindData kind, string model_id, string tex_id)
    {
        List<SkinnedMeshRenderer> skin_meshes = new List<SkinnedMeshRenderer>();
        List<MeshRenderer> meshes = new List<MeshRenderer>();
        foreach (Transform m in model.transform)
        {
            if (m.name.StartsWith("ch"))
            {
                if (m.gameObject.GetComponent<SkinnedMeshRenderer>() != null) {
                    skin_meshes.Add(m.gameObject.GetComponent<SkinnedMeshRenderer>());
                } else if(m.gameObject.GetComponent<MeshRenderer>() != null){
                    meshes.Add(m.gameObject.GetComponent<MeshRenderer>());
                }
            }
        }

        for (int i = 0; i < skin_meshes.Count; i++)
        {
            for (int j = 0; j < skin_meshes[i].renderer.materials.Length; j++)
            {
                // Calls CreateTexture once per material, repeating the Resources load for each one
                // rather than reusing a single result.
                skin_meshes[i].renderer.materials[j].mainTexture = CreateTexture(kind, model_id, tex_id, true);
            }
        }

        for (int i = 0; i < meshes.Count; i++)
        {
            for (int j = 0; j < meshes[i].renderer.materials.Length; j++)
            {
                meshes[i].renderer.materials[j].mainTexture = CreateTexture(kind, model_id, tex_id, true);
            }
        }
    }


    /// <summary>
    /// 顔UV変更
    /// </summary>
    public static void ChangeFaceUV(UnitData.eKindFace kind, GameObject model, string material_name)
    {
        float value = 0;

        // Picks the U offset: Normal and any unlisted face use 0, Ouch 0.333 and Smile 0.666, so
        // the three expressions sit about a third of the texture width apart.
        switch (kind)
        {
            case UnitData.eKindFace.Normal:
                value = 0.000f;
                break;

            case UnitData.eKindFace.Smile:
                value = 0.666f;
                break;

            case UnitData.eKindFace.Ouch:
                value = 0.333f;
                break;

            default:
                value = 0.000f;
                break;
        }

        GameObject group = null;
        // Looks up a direct child named exactly "ch", unlike the prefix match in the texture
        // setters; a null model or a missing child means no change.
        if (model != null && model.transform.FindChild("ch") != null) { group = model.transform.FindChild("ch").gameObject; }

        if (group != null)
        {
            SkinnedMeshRenderer r = group.GetComponent<SkinnedMeshRenderer>();
            if (r != null)
            {
                Material[] mArray = r.renderer.materials;
                if (mArray != null)
                {
                    foreach (Material m in mArray)
                    {
                        if (m.name == material_name)
                        {
                            // Only the _MainTex X offset changes; Y is set to 0.
                            m.SetTextureOffset("_MainTex", new Vector2(value, 0));
                        }
                    }
                }
            }
        }
    }

    public static void ChangeFaceUVHeadModel(UnitData.eKindFace kind, GameObject model, string material_name)
    {
        float value = 0;

        switch (kind)
        {
            case UnitData.eKindFace.Normal:
                value = 0.000f;
                break;

            case UnitData.eKindFace.Smile:
                value = 0.666f;
                break;

            case UnitData.eKindFace.Ouch:
                value = 0.333f;
                break;

            default:
                value = 0.000f;
                break;
        }

        // The offset is chosen before this check, but nothing is applied when the model is
        // missing.
        if(model == null) { return; }
        
        // Uses the MeshRenderer on the head object itself rather than a "ch" child.
        MeshRenderer mr = model.GetComponent<MeshRenderer>();
        if(mr == null) { return; }

        Material[] mArray = mr.renderer.materials;
        if (mArray != null)
        {
            foreach (Material m in mArray)
            {
                if (m.name == material_name)
                {
                    m.SetTextureOffset("_MainTex", new Vector2(value, 0));
                }
            }
        }
    }
}
