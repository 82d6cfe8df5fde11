/*
 * Grid container that hosts a single battle-result list item. Init clears the icons holder and
 * instantiates the prefab named in the InitData. It hands that item the container index, the tap
 * handlers and the payload, then resizes its own collision area and background to the item's
 * reported size. It also records the prefab kind so the owner can query it through GetPrefabKind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;


public class GuildMenuGuildBattleResultGridItemContainer : GridListItemContainer
{
    /// <summary>
    /// Carries the prefab to instantiate, the payload passed unchanged to that prefab's Init, and
    /// the kind tag that GetPrefabKind returns.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    public struct InitData
    {
        public InitData
        (
            GuildMenuGuildBattleResultListGridItem  inPrefab,
            object                                  inParam,
            GuildMenuGuildBattleResult.ePrefabKind  inPrefabKind
        )
        {
            prefab     = inPrefab;
            param      = inParam;
            prefabKind = inPrefabKind;
        }
        public GuildMenuGuildBattleResultListGridItem prefab { get; private set; }
        public object                                 param     { get; private set;}
        public GuildMenuGuildBattleResult.ePrefabKind prefabKind { get; private set; }
    } // InitData.

    private GuildMenuGuildBattleResult.ePrefabKind  m_prefabKind;
    private long                                    m_trn_guild_id;

    public override IEnumerator Init( int index, System.Object param, bool reinit = false )
    {
        ArrayList                                   list = (ArrayList)param;
        // Only element 0 of the ArrayList is read, and it must be this container's InitData.
        GuildMenuGuildBattleResultGridItemContainer.InitData data = (GuildMenuGuildBattleResultGridItemContainer.InitData)list[0];

        // Clears the children of the icons holder before the new item is attached under it.
        SingletonMonoBehaviour<PlayerManager>.Instance.DelChildren( icons.gameObject );

        m_prefabKind = data.prefabKind;
        m_trn_guild_id = GuildDataManager.GetTrnGuildId();

        GuildMenuGuildBattleResultListGridItem  item = Instantiate( data.prefab ) as GuildMenuGuildBattleResultListGridItem;
        item.transform.AttachParent( icons.gameObject );
        item.SetParentContainerIndex( index );
        item.SetTapAction( tapFunc, longTapFunc );
        // The child always gets item index 0; its real position is set through
        // SetParentContainerIndex.
        item.Init( 0, data.param, reinit );

        Vector2 size = item.GetSize();
        collSize.x = size.x;
        collSize.y = size.y;
        // Casting to int truncates, so a width of 640.7 becomes 640.
        bg.width = (int)size.x;
        bg.height = (int)size.y;
        yield return null;
    }
    
    public override void SetActive(bool isActive)
    {
        // 先頭は非表示アニメーションが存在する為、消灯状態への変更を無視する.
        if (index == 0 && !isActive) { return; }
        base.SetActive(isActive);
    }

    public GuildMenuGuildBattleResult.ePrefabKind GetPrefabKind()
    {
        return m_prefabKind;
    }

} // class.
