/*
 * Shows one option inside a filter selector column. A Hashtable entry becomes an stFilterparam,
 * and Init applies its label, sprite and optional icon to the widgets. Getparameter and GetIndex
 * then return the stored value and position to whoever reads the selection. The struct is the only
 * state kept between calls.
 */
using System.Collections;
using UnityEngine;

public class FilterCenterItem : ICenterItem
{
    //--------------------------------------------------------------------------------
    // Inspector上で設定する値
    //--------------------------------------------------------------------------------
    [SerializeField]
    private stFilterparam m_param;
    [SerializeField]
    private UILabel m_label;
    [SerializeField]
    private UISprite m_sprite;
    [SerializeField]
    private UISprite m_icon;
    [SerializeField]
    private UIWidget m_ScrollCellArea;
	
    public struct stFilterparam
    {
        public object m_param;
        public int m_index;
        public string m_label;
        public string m_spriteName;
        public UIAtlas m_atlas;
        public string m_iconName;
        public UIAtlas m_iconAtlas;

        /// <summary>
        /// A missing "index" key makes the int unboxing throw, while missing string or atlas keys
        /// just leave nulls; a null table gives index -1 and null for every other field.
        /// </summary>
        public stFilterparam( System.Collections.Hashtable ht )
        {
            if( ht != null )
            {
                m_param = ht["param"] ;
                m_index = (int)ht["index"] ;
                m_label = ht["label"] as string;
                m_spriteName = ht["sprite"] as string;
                m_atlas = ht["atlas"] as UIAtlas ;
                m_iconName = ht["iconName"] as string;
                m_iconAtlas = ht["iconAtlas"] as UIAtlas;
            }
            else
            {
                m_param = null;
                m_index = -1;
                m_label = null;
                m_spriteName = null;
                m_atlas = null;
                m_iconName = null;
                m_iconAtlas = null;

            }
        }
    }
    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="index">CenterRootが渡す何番目に画面外に出たか</param>
    /// <param name="obj">挿入するときに渡したパラメータ</param>
    protected override IEnumerator Init(int index, object obj)
    {
        stFilterparam param = (stFilterparam)obj;
        m_param = param;
        SetText(param.m_label);
        // The sprite keeps its Inspector atlas and name unless an atlas is supplied.
        if( param.m_atlas != null )
        {
        m_sprite.atlas = param.m_atlas;
        m_sprite.spriteName = param.m_spriteName;
        }
        if( param.m_iconName != null )
        {
            m_icon.enabled = true;
            if( param.m_iconAtlas != null )
            {
                m_icon.atlas = param.m_iconAtlas;
            }
            m_icon.spriteName = param.m_iconName;
            // Places the icon just left of the centred label and moves the label right; a label
            // 100 wide puts the icon at x = -65, and integer halving makes width 101 give -65 too.
            m_icon.transform.SetPosX(-m_label.width/2 - 15);
            m_label.transform.AddPosX(15);

        }
        yield return null;
    }

    /// <summary>
    /// テキストをセットする
    /// </summary>
    public void SetText(string str)
    {
        OokamiUtil.SetLabelM(m_label, (str == null ? string.Empty:str), UtilColor.CoconutsBrown);
    }

    public T Getparameter<T>( )
    {
        // Throws when the stored value is not a T; the "nothing" entries built by FilterDialog
        // store null here.
        return (T)m_param.m_param;
    }
    public int GetIndex() { return m_param.m_index ; }
}
