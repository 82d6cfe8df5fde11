/*
 * Runs a dialog of scrolling selector columns, each a CenterRoot, where the user picks one filter
 * value per column. Init reads the entity's exParam as a list of columns, each a list of
 * Hashtables, and turns every Hashtable into a FilterCenterItem cell; for the Unit kind,
 * CreateUnitFilterList fills that list first. Each column's callback goes through OnCenter into
 * m_selectedItems, which GetSelectedIndex exposes. The Next and Back handlers scroll single
 * columns, and SetLabelIndex restores positions once columns finish initialising.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FilterDialog : SubDialog
{
    public struct stTradeInItem
    {
        public UIAtlas atlas;
        public string spriteName;
        public int level;
    }

    [SerializeField]
    private FilterCenterItem m_prefab ;

    [SerializeField]
    private CenterRoot[] roots;

    [SerializeField]
    private eFilterKind m_filterKind = eFilterKind.Unit;
    /// <summary>
    /// Thin wrapper that forwards the step buttons to one CenterRoot.
    /// </summary>
    public class CenterRootPair
    {
        private CenterRoot m_root;
        public CenterRootPair( CenterRoot root )
        {
            m_root = root;
        }
        public void Next()
        {
            m_root.Next();
        }
        public void Back()
        {
            m_root.Back();
        }
    }

    private enum eFilterKind
    {
        Unit,
        Food,
    }
    [SerializeField]
    private UIPanel m_panel;

    private int [] m_selectedItems;

    private CenterRootPair[] pairs;
    
    private void Awake()
    {
        delay = 0.1f;
    }

    protected override void OnUpdate()
    {
        // Keeps m_panel two above the dialog depth, so it stays above the child panels that Init
        // sets to Depth + 1.
        m_panel.depth = Depth + 2;
    }

    public override void Init(BaseDialog.stDialogEntity entity)
    {
        // pairs and roots share indices, so the OnClickNext/Back handlers need at least four
        // roots; param.Count also must not exceed roots.Length, since column i drives roots[i].
        pairs = new CenterRootPair[roots.Length];
        for( int i = 0 ; i < roots.Length; i++ )
        {
            pairs[i] = new CenterRootPair( roots[i] );
        }
        ArrayList param = GetFilterEntity( entity ).exParam as ArrayList ;
        m_selectedItems = new int[param.Count ];

        for( int i = 0; i < param.Count ; i++ )
        {
            ArrayList li = param[i] as ArrayList ;
            // The column stays disabled while its items load and its callback is attached, and is
            // enabled again at the end of the pass.
            roots[i].enabled = false;
            List<ICenterItem.stCenterItem> items = new List<ICenterItem.stCenterItem>() ;
            for(int j = 0; j < li.Count ; j++ )
            {
                Hashtable ht = li[j] as Hashtable ;
                ICenterItem.stCenterItem item = new ICenterItem.stCenterItem( m_prefab, new FilterCenterItem.stFilterparam( ht ), i, null );
                items.Add( item );
            }
            //        デフォルトスクロールセル初期化処理
            roots[i].Init(items,false,false,5, 0); 
            // Copies the counter so each lambda captures its own column number; capturing i would
            // hand every callback the final value of i.
            int cpy = i;
            roots[i].callback = ( int ret ) => OnCenter( cpy, ret );
            roots[i].enabled = true;
        }
        for( int i = 0; i < childPanel.Length; i++ )
        {
            childPanel[i].depth = Depth + 1;
        }

        callback = entity.btnFunc;
    }

    /// <summary>
    /// 初期化が終わるのを待って指定位置へ移動
    /// </summary>
    /// <returns></returns>
    private IEnumerator WaitInitFinishRoot( CenterRoot root, int index )
    {
        // The do-while waits at least one frame even when the root has already finished.
        do{
            yield return null;
        }while( ! root.m_isInitFinish );
        root.GoToIndex(index, 10000f);

    }
    /// <summary>
    /// 初期化が終わっているかをチェック
    /// </summary>
    /// <returns></returns>
    public bool CenterRootInitFinish()
    {
        // True only when every column reports m_isInitFinish, and also true for an empty roots
        // array.
        for( int i = 0; i < roots.Length ; i++ )
        {
            if( ! roots[i].m_isInitFinish )
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 更新
    /// </summary>
    public void OnCenter(int raw, int index )
    {
        // The swipe sound is skipped while AnimationRunning is set, but the selection is stored
        // either way; raw is the column number captured in Init.
        if (!AnimationRunning)
        {
            OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Common_Swipe, 0, 0);
        }
        m_selectedItems[raw] = index ;
    }


    public void OnClickLeft()
    {
        OnClick( 0 );
        OokamiSoundManager.PlaySeOk();
    }

    public void OnClickRight()
    {
        OnClick(1);
        OokamiSoundManager.PlaySeCancel();
    }

    public int[] GetSelectedIndex()
    {
        // Returns the live array, not a copy, so later scrolling changes what a caller holds;
        // entries stay 0 until a column reports.
        return m_selectedItems;
    }

    private BaseDialog.stDialogEntity GetFilterEntity( BaseDialog.stDialogEntity param )
    {
        BaseDialog.stDialogEntity entity = null;
        // Food uses the caller's entity unchanged, so its exParam must already hold the column
        // lists.
        switch ( m_filterKind )
        {
            case eFilterKind.Unit:
                entity = CreateUnitFilterList(param);
                break;
            case eFilterKind.Food:
                entity = param;
                break;
        }
        return entity;
    }

    private BaseDialog.stDialogEntity CreateUnitFilterList( BaseDialog.stDialogEntity param )
    {
        // Writes into the caller's entity object itself and returns it, so the caller sees the new
        // title, buttons and exParam.
        param.title = TextGetter.Get("PopupTitle_Filter");
        param.leftBtn = TextGetter.Get("Popup_Ok");
        param.rightBtn = TextGetter.Get("Popup_Ng");

        ArrayList res = new ArrayList();
        param.exParam = res;

        //LIST<Hashtable[index,param,label,strite,atlas]>

        ArrayList utList = new ArrayList();
        {
            Hashtable ht = new Hashtable();
            ht["index"] = 0;    
            ht["param"] = null ;
            ht["label"] = TextGetter.Get("Filter_Nothing");    
            ht["sprite"] = null;        
            ht["atlas"] = null;
            utList.Add(ht);
        }
        // Breed entries take positions 1 to GetCount after the shared "nothing" entry at 0, each
        // fetched by the string of its number.
        for( int i = 1 ; i <= MasterBreed.GetCount(); i++ )
        {
            Hashtable ht = new Hashtable();
            ht["index"] = i;    
            ht["param"] = MasterBreed.Get(i.ToString()) ;
            ht["label"] = MasterBreed.Get(i.ToString()).breed_name ;    
            ht["sprite"] = null;        
            ht["atlas"] = null;
            utList.Add(ht);
        }

        ArrayList rareList = new ArrayList();
        // The bound is inclusive, giving CNT_RARITY_LENGTH + 1 entries; entry 0 is "nothing" but
        // carries 0 rather than null as its value.
        for( int i = 0 ; i <= OokamiConst.CNT_RARITY_LENGTH; i++ )
        {
            Hashtable ht = new Hashtable();
            ht["index"] = i;    
            ht["param"] = i ;
            ht["label"] = i == 0 ? TextGetter.Get("Filter_Nothing") : TextGetter.Get("Filter_RarityName_"+i);
            ht["sprite"] = null;        
            ht["atlas"] = null;
            rareList.Add(ht);
        }

        ArrayList cannonList = new ArrayList();
        {
            Hashtable ht = new Hashtable();
            ht["index"] = 0;    
            ht["param"] = null ;
            ht["label"] = TextGetter.Get("Filter_Nothing");    
            ht["sprite"] = null;        
            ht["atlas"] = null;
            cannonList.Add(ht);
        }
        for( int i = 1 ; i <= MasterBulletType.GetCount(); i++ )
        {
            Hashtable ht = new Hashtable();
            ht["index"] = i;    
            ht["param"] = MasterBulletType.Get(i.ToString()) ;
            ht["label"] = MasterBulletType.Get(i.ToString()).name ;    
            ht["sprite"] = null;    
            ht["atlas"] = null;
            ht["iconName"] = MasterBulletType.Get(i.ToString()).spriteName ;
            cannonList.Add(ht);
        }

        ArrayList firetypeList = new ArrayList();
        {
            Hashtable ht = new Hashtable();
            ht["index"] = 0;    
            ht["param"] = null ;
            ht["label"] = TextGetter.Get("Filter_Nothing");    
            ht["sprite"] = null;        
            ht["atlas"] = null;
            firetypeList.Add(ht);
        }
        // Fire types are numbered from 1 in the dictionary's enumeration order.
        int count = 1;
        foreach( var pair in MasterBulletFireType.GetDic()  )
        {
            Hashtable ht = new Hashtable();
            ht["index"] = count++;    
            ht["param"] = pair.Value ;
            ht["label"] = pair.Value.name ;    
            ht["sprite"] = null;        
            ht["atlas"] = null;
            ht["iconName"] = pair.Value.spriteName ;
            firetypeList.Add(ht);
        }


        // This order fixes the layout: roots[0] and m_selectedItems[0] get MasterBulletType
        // entries, 1 rarity, 2 breeds and 3 fire types.
        res.Add( cannonList );
        res.Add( rareList );
        res.Add( utList );
        res.Add( firetypeList );

        return param;
    }
    public void OnClickNext0()
    {
        pairs[0].Next();
    }

    public void OnClickNext1()
    {
        pairs[1].Next();
    }
    public void OnClickNext2()
    {
        pairs[2].Next();
    }
    public void OnClickNext3()
    {
        pairs[3].Next();
    }
    public void OnClickBack0()
    {
        pairs[0].Back();
    }
    public void OnClickBack1()
    {
        pairs[1].Back();
    }
    public void OnClickBack2()
    {
        pairs[2].Back();
    }
    public void OnClickBack3()
    {
        pairs[3].Back();
    }

    public void SetLabelIndex(int[] idxs)
    {
        for (int i = 0; i < idxs.Length; i++) 
        {
            // The coroutines run on the MenuManager singleton; idxs must be no longer than roots.
            SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(SetIndex(roots[i], idxs[i]));
        }
    }
    public IEnumerator SetIndex(CenterRoot root, int index)
    {
        // An already finished root moves at once, without the frame WaitInitFinishRoot waits.
        while (!root.m_isInitFinish)
        {
            yield return null;
        }
        root.GoToIndex(index, 10000f);
    }

    /// <summary>
    /// Ignores the requested size.
    /// </summary>
    public override void SetSize(Vector2 size)
    {

    }

}
