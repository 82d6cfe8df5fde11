/*
 * Maps a data kind to a resource folder name and loads a prefab from Resources at
 * Model/<folder>/<id>, returning a new instance of it. ModelBase supplies the id string already
 * padded for the kind, so the folder chosen here and the padding chosen there must both match the
 * asset names.
 */
using UnityEngine;

public class ModelFactory : MonoBehaviour {
    //---------------------------------------------
    //
    public enum eKindData
    {
        None,
        Unit,
        Weapon,
        Stage,
		StageObj,
        Horse,
        Other,//その他のモデル(奥二階の移動岩とか
        Treasure,
        UI,
        /// <summary>
        /// ConvertModelType never matches End, so End falls back to the Other folder.
        /// </summary>
        End
    }
    //Otherの種類
    public enum eKindOtherData
    {
        Cargo,//置いて進む用の荷物
        Horse,
        SkillTex,
        Treasure,
    }

    //---------------------------------------------
    //
    static string m_MainPath = "Model/";
    //---------------------------------------------
    public static string ConvertModelType( ModelFactory.eKindData kind )
    {
        // Each handled kind uses its own name as the folder. None, End and any other value fall to
        // default and use "Other".
        string tmp = string.Empty;
        switch (kind)
        {
            case ModelFactory.eKindData.Unit:
                tmp = "Unit";
                break;
            case ModelFactory.eKindData.Weapon:
                tmp = "Weapon";
                break;
            case ModelFactory.eKindData.Stage:
                tmp = "Stage";
                break;
            case ModelFactory.eKindData.Horse:
                tmp = "Horse";
                break;
            case ModelFactory.eKindData.StageObj:
                tmp = "StageObj";
                break;
            case ModelFactory.eKindData.Other:
                tmp = "Other";
                break;
			case ModelFactory.eKindData.UI:
				tmp = "UI";
				break;
			case ModelFactory.eKindData.Treasure:
				tmp = "Treasure";
				break;
            default:
                tmp = "Other";
                break;
        }
        return tmp;
    }
    //---------------------------------------------
    public static GameObject CreateModel(string id , ModelFactory.eKindData kind)
    {
        //モデル
        GameObject org = null;
        GameObject tmp = null;
        //モデル
        //オブジェクトのコピーをするため、オリジナルを取得
        string path = m_MainPath + ModelFactory.ConvertModelType(kind)
            + "/"
			+ id;

		// Resources.Load returns null when no asset exists at the path; e.g. kind Unit with id
		// "0007" looks up "Model/Unit/0007". In that case no instance is made and the method
		// returns null, so callers must handle a null model.
		org = Resources.Load( path ) as GameObject;
        if (org != null)
        {
            //オリジナルから生成
            tmp = Object.Instantiate(org) as GameObject;
        }

        if (tmp != null)
        {
            return tmp;
        }
        return null;
    }

	//オリジナルからのデストロイ削除処理
    //---------------------------------------------
    static void DeleteUnitModel(GameObject model)
    {
        // Object.Destroy removes the object at the end of the current frame, not immediately.
        Object.Destroy(model);
    }
}
