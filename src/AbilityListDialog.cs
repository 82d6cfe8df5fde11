/*
 * Builds a scrolling list of ability rows from the unit array passed in the dialog entity, with
 * one row for each non-null unit whose ability master record exists. Init collects the rows, sizes
 * the window to the row count through SetLayout, and then hands the rows to the list creator. Two
 * coroutines run on the menu manager and wait until the creator reports that its init has finished
 * before they touch the created items. One hides the last row's divider line, and the other lifts
 * every row's panel depth above the dialog. The center button closes the popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アビリティ一覧
/// </summary>
public class AbilityListDialog : SubDialog
{
    [SerializeField]
    private BaseListItemContainer m_prefab = null;

    [SerializeField]
    private ScrollListCreator m_creator = null;

    /// <summary> スクロールバー </summary>
    [SerializeField]
    private UIProgressBar m_bar = null;

    /// <summary> スクロールバーの内部表示前景 </summary>
    [SerializeField]
    private UISprite m_barForeground = null;

    /// <summary> スクロールバーの内部表示背景 </summary>
    [SerializeField]
    private UISprite m_barBackground = null;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="param"></param>
    public override void Init( stDialogEntity param )
    {
        // exParam must hold a UserUnitListData array, because the direct cast throws for any other
        // type.
        UserUnitListData[] unitList = (UserUnitListData[])param.exParam;
        
        // リストデータ作成
        var list = new List<stAbilityList>();
        for( int i = 0; i < unitList.Length; ++i )
        {
            var unit = unitList[ i ];

            if( unit != null )
            {
                var data = new stAbilityList();
                data.m_data = unit.MasterData;
                data.m_unit = unit;
                // This is the slot in the original array, not the position in the filtered list,
                // so skipped nulls leave gaps. AbilityListItem treats 0 as the leader and builds
                // the number sprite name from this value.
                data.m_index = i;
                list.Add( data );
            }
        }

        // 初期化情報
        var initParam = new List<ScrollListCreator.stListItem>();
        for( int i = 0; i < list.Count; ++i )
        {
            // Rows with no matching ability master are dropped here, so SetLayout and the creator
            // only get rows that can be drawn.
            var masterAbility = MasterAbility.Get( list[ i ].m_data.mst_ability_id.ToString() );
            // マスターデータがない場合は無効
            if( masterAbility == null )
            {
                continue;
            }

            initParam.Add( new ScrollListCreator.stListItem( m_prefab, list[ i ], false ) );
        }

        SetLayout( initParam.Count );

        // 初期化
        m_creator.StartInit( initParam );

        // 一番最後は線を消すコルーチン
        MenuManager.Instance.StartCoroutine( RemoveLine() );
    }

    /// <summary>
    /// The creator builds its items asynchronously, so this waits until initFinish is set. The last
    /// item is expected to be an AbilityListItem.
    /// </summary>
    IEnumerator RemoveLine()
    {
        while( !m_creator.initFinish )
        {
            yield return null;
        }

        var items = m_creator.GetListItems();
        if( items.Count == 0 )
        {
            yield break;
        }

        ( items[ items.Count - 1 ] as AbilityListItem ).RemoveLine();
    }

    /// <summary>
    /// There are three fixed layouts: 3 or more rows use the tallest layout, and further rows
    /// scroll inside it; 2 rows use the middle layout; 0 or 1 row uses the smallest. For example, a
    /// count of 2 gives a window 491 high and a clip panel 375 high placed at y 187 with clip
    /// offset -187.
    /// </summary>
    void SetLayout( int count )
    {
        int height;
        int titlePosY;
        int panelHeight;
        int clipY;
        int clipPosY;
        int barY;
        if( 3 <= count )
        {
            // 最大
            height = 666;
            titlePosY = 118;
            panelHeight = 550;
            clipY = -275;
            clipPosY = 275;
            barY = 323;
        }
        else if( count == 2 )
        {
            height = 491;
            titlePosY = 31;
            panelHeight = 375;
            clipY = -187;
            clipPosY = 187;
            barY = 236;
        }
        else
        {
            height = 316;
            titlePosY = -56;
            panelHeight = 200;
            clipY = -100;
            clipPosY = 100;
            barY = 150;
        }

        window.height = height;
        lbTitle.transform.SetPosY( titlePosY );
        // In every layout the clip offset y is the negative of the panel's y position, which keeps
        // the clipped content aligned after the panel moves.
        childPanel[ 0 ].clipOffset = new Vector2( childPanel[ 0 ].clipOffset.x, clipY );
        var region = childPanel[ 0 ].baseClipRegion;
        childPanel[ 0 ].baseClipRegion = new Vector4( region.x, region.y, region.z, panelHeight );
        childPanel[ 0 ].transform.SetPosY( clipPosY );
        btnCenter.transform.SetPosY( barY );
        // The scroll bar shares the panel's y position, and its sprites take the panel height so
        // that the bar spans the visible area.
        m_bar.transform.SetPosY( clipPosY );
        m_barForeground.height = panelHeight;
        m_barBackground.height = panelHeight;
    }

    /// <summary>
    /// Index設定
    /// </summary>
    public override int SetDepth( int index, ePopupKind kind = ePopupKind.Popup )
    {
        // The rows get one above the depth returned for the dialog, and AbilityListItem.SetDepth
        // adds one more to its own panel.
        int depth = base.SetDepth( index, kind );

        MenuManager.Instance.StartCoroutine( OnSetupDepth( depth + 1 ) );

        return depth;
    }

    /// <summary>
    /// Waits for the creator to finish, sets the depth on each row, and then repositions the list
    /// so the layout is refreshed.
    /// </summary>
    IEnumerator OnSetupDepth( int depth )
    {
        while( !m_creator.initFinish )
        {
            yield return null;
        }

        var list = m_creator.GetListItems();
        for( int i = 0; i < list.Count; ++i )
        {
            var item = list[ i ] as AbilityListItem;
            item.SetDepth( depth );
        }

        m_creator.Reposition();
    }

    /// <summary>
    /// 中央クリック押されたときのイベント
    /// </summary>
    public void OnClickCenter()
    {
        OokamiSoundManager.PlaySeCancel();
        MenuManager.Instance.ClosePopup( code );
    }
}
