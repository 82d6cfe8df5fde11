/*
 * Fills one column of the guild battle map: sizes the hit area, background and collider to the
 * grid item's chip column, then numbers each chip and gives it an area label.
 */
using UnityEngine;
using System.Collections;

public class GuildBattleMapChipGridListItemContainer : GridListItemContainer
{
    [SerializeField]
    private GameObject m_objHitArea;

    [SerializeField]
    private UILabel m_lblIdx;

    [SerializeField]
    private BoxCollider m_colHitArea;

    protected override void SetupUpdateFunc()
    {
    }

    public override IEnumerator Init(int in_index, object param, bool reinit = false)
    {
        --in_index;
        // インデックスを格納
        index = in_index;
        m_fActiveJudgmentTime = 0.0f;

        // 該当するカードを見せる
        MenuManager.Instance.StartCoroutine(base.Init(in_index, param, reinit));

        // 子要素からデータを取得
        var base_items = GetItems();
        // StartCoroutine runs base.Init up to its first yield before it returns; the first grid
        // item is then read as the chip column.
        var chip_item = base_items[0] as GuildBattleMapChipGridItem;
        var map_chips = chip_item.GetParameter() as GuildBattleMapChip[];
        int width = chip_item.GetWidth();
        int height = chip_item.GetHeight();
        // ヒットエリアのサイズ
        {
            Vector3 size = m_colHitArea.size;
            size.x = width;
            size.y = height;
            m_colHitArea.size = size;
            m_objHitArea.transform.SetPos(width >> 1, 0.0f, -1.0f);
        }
        // モーダルのサイズ
        bg.width = width;
        bg.height = height;
        // 背景のサイズ
        bg.transform.SetPosY(-(height >> 1));
        // サイズ設定
        collSize.x = width;
        collSize.y = height;

        if (SingletonMonoBehaviour<GuildBattleManager>.Instance.IsReverseMap()) {
            // Reversed maps mirror the column, so with 10 columns column 2 becomes 7; the label
            // keeps the unmirrored number.
            index = GuildBattleManager.GetMapCellX() - 1 - index;
        }
        m_lblIdx.text = (in_index + 1).ToString();    // リストが+1されているので、取得データではなくindexを使う

        // map_parts の設定をする
        for (int i = 0; i < map_chips.Length; ++i) {
            // Chip numbers are row-major: column 3, row 2 on a 10-wide map gives 23.
            int idx = index + (i * GuildBattleManager.GetMapCellX());

            var chip = map_chips[i];
            chip.SetNo(idx);
            // Row 0 gives 'A' and row 1 'B', wrapping after 26 rows, so row 1 under label 4 reads
            // "B-4".
            chip.SetAreaNo(System.Convert.ToChar((i % 26) + 65) + "-" + m_lblIdx.text);
        }

        SetActive(true);

        yield return null;
    }

    public Transform GetNoTrans()
    {
        return m_lblIdx.transform;
    }
}
