/*
 * Stores a data kind and numeric model and texture ids, then turns them into zero-padded name
 * strings to get a model from ModelFactory and a texture from TextureFactory. SetParam must run
 * first, because it sets the init flag that SetModel and SetTex check. Without it, both calls
 * leave m_Model and m_Tex unchanged. The kind chooses both the padding here and the resource
 * folder in ModelFactory.
 */
using UnityEngine;

public class ModelBase : MonoBehaviour {

    /// <summary>
    /// Stays false until SetParam runs, so SetModel and SetTex cannot request assets with unset
    /// ids.
    /// </summary>
    bool		m_FlagInit;
	protected ModelFactory.eKindData	m_KindData;
	protected GameObject		m_Model		= null;//3Dモデル(キャラのモデル
	protected Texture			m_Tex		= null;//テクスチャ
	protected uint				m_ModelId	= 0;//モデルID
	protected uint				m_TexId		= 0;//テクスチャID

	/// <summary>
	/// Calling this again only changes the stored ids; the current model and texture stay until
	/// SetModel or SetTex runs again.
	/// </summary>
	public void SetParam(ModelFactory.eKindData kind, uint modelId, uint texId)
    {
		m_KindData	= kind;
		m_ModelId	= modelId;
		m_TexId		= texId;
        m_FlagInit	= true;
    }
    protected void SetModel()
    {
		if (m_FlagInit)
		{
			m_Model = ModelFactory.CreateModel( ConvertToStringModelId(m_ModelId, m_KindData) , m_KindData);
		}
    }
    protected void SetTex()
    {
		if (m_FlagInit)
		{
			// Passes both id strings, each padded by its own rule for this kind.
			m_Tex = TextureFactory.CreateTexture( m_KindData , ConvertToStringModelId(m_ModelId, m_KindData) , ConvertToStringTexId(m_TexId, m_KindData) , true);
		}
    }

	/// <summary>
	/// Pads ids to match asset names: Unit id 7 gives "0007", and Weapon, Stage, StageObj and Horse
	/// id 7 give "007". Padding only adds digits, so 12345 stays "12345".
	/// </summary>
	protected string ConvertToStringModelId(uint id , ModelFactory.eKindData kind)
    {
        string tmp = string.Empty;
        switch (kind)
        {
            case ModelFactory.eKindData.Unit:
                tmp = id.ToString("0000");
                break;
            case ModelFactory.eKindData.Weapon:
                tmp = id.ToString("000");
                break;
            case ModelFactory.eKindData.Stage:
                tmp = id.ToString("000");
                break;
            case ModelFactory.eKindData.StageObj:
                tmp = id.ToString("000");
                break;
            case ModelFactory.eKindData.Horse:
                tmp = id.ToString("000");
                break;

            // Other and None, and through default also Treasure, UI and End, use the bare number,
            // e.g. 7 gives "7".
            case ModelFactory.eKindData.Other:
        	case ModelFactory.eKindData.None:
                tmp = id.ToString();
                break;

            default :
                tmp = id.ToString();
                break;
        }
        return tmp;
    }

    /// <summary>
    /// Follows the model id scheme except that Unit textures use two digits, e.g. texture id 3
    /// gives "03".
    /// </summary>
    protected string ConvertToStringTexId(uint id , ModelFactory.eKindData kind)
    {
        string tmp = string.Empty;
        switch (kind)
        {
            case ModelFactory.eKindData.Unit:
                tmp = id.ToString("00");
                break;
            case ModelFactory.eKindData.Weapon:
                tmp = id.ToString("000");
                break;
            case ModelFactory.eKindData.Stage:
                tmp = id.ToString("000");
                break;
            case ModelFactory.eKindData.StageObj:
                tmp = id.ToString("000");
                break;
            case ModelFactory.eKindData.Horse:
                tmp = id.ToString("000");
                break;

                case ModelFactory.eKindData.Other:
                case ModelFactory.eKindData.None:
                    tmp = id.ToString();
                break;

            default :
                tmp = id.ToString();
                break;
        }
        return tmp;
    }

//-----------------------------Destroy---------------------------
    void DeleteUnitModel()
    {
        //テクスチャ
        Object.Destroy(m_Tex);
        //ユニットモデル
        Object.Destroy(m_Model);
    }
}
