/*
 * Builds one vertical column of map chips, one per map row, stacked downward from y = -16 with no
 * gaps, and gives the owning container the column's size and chips. Init must run before GetWidth,
 * which reads the first chip.
 */
using UnityEngine;

public class GuildBattleMapChipGridItem : BaseGridItem
{
    [SerializeField]
    private GuildBattleMapChip m_prefab;

    private int m_nHeight;

    private GuildBattleMapChip[] m_MapChips;

    public override void Init(int index, object param,  bool reinit = false)
    {
        var cy = GuildBattleManager.GetMapCellY();
        m_MapChips = new GuildBattleMapChip[cy];
        float y = -16.0f;
        for (int j = 0; j < cy; ++j) {
            var item = Instantiate(m_prefab) as GuildBattleMapChip;
            // Each chip is placed at its centre by moving half its height before and half after;
            // with integer halving, a 65-high chip advances y by 64.
            y -= (float)(item.GetHeight() >> 1);
            item.transform.AttachParent(gameObject);
            item.transform.SetPosY(y);
            y -= (float)(item.GetHeight() >> 1);
            m_MapChips[j] = item;
        }
        m_nHeight = (int)Mathf.Abs(m_MapChips[cy - 1].transform.GetPosY()) + (GuildBattleManager.CONST_MAP_CELL_SIZE >> 1);
        transform.SetPosX(GetWidth() >> 1);
    }

    public override void OnLongTapItem()
    {
    }

    public override void OnTapItem()
    {
    }

    public override void InitDefault()
    {
    }
    public int GetWidth()
    {
        return m_MapChips[0].GetWidth();
    }

    public int GetHeight()
    {
        return m_nHeight;
    }

    public override object GetParameter()
    {
        return m_MapChips;
    }
}
