/*
 * Fills one row of grid items from an ArrayList and hides the items beyond the list's length. It
 * then sizes the row's collision area and background from the first item: 492 by 140 when that
 * item is a normal quest, and 492 by 170 otherwise.
 */
using System;
using System.Collections;

/// <summary>
/// 海域コンテナ
/// </summary>
public class QuestAreaMenuContainer : GridListItemContainer
{
    private const float CONST_NORMAL_COLLSIZE_X = 492f;
    private const float CONST_NORMAL_COLLSIZE_Y = 140f;
    private const float CONST_SPECIAL_COLLSIZE_X = 492f;
    private const float CONST_SPECIAL_COLLSIZE_Y = 170f;

	/// <summary>
	/// 初期化
	/// </summary>
	public override IEnumerator Init(int index, object param, bool reinit = false)
	{
		ArrayList list = (ArrayList)param;

		if (this.icons != null)
		{
			// Toggles the icons on and back to their previous state, so they run their activation
			// once without changing visibility.
			bool tmpActive = this.icons.gameObject.activeSelf;
			this.icons.SetActive(true);
			this.icons.SetActive(tmpActive);
		}

		for (int i = 0; i < this.GetItems().Length; i++)
		{
			BaseGridItem item = this.GetItems()[i];
			item.SetParentContainerIndex(index);
			item.SetTapAction(this.tapFunc, this.longTapFunc);

			// Items past the end of the list are hidden and not initialised; for example, 3 items
			// with 2 entries leaves the third hidden.
			if (i >= list.Count)
			{
				item.gameObject.SetActive(false);
				continue;
			}
			item.gameObject.SetActive(true);
		    // Each item gets a list-wide index, the row's start index plus its slot.
		    item.Init(index + i, list[i], reinit);
		}

        // Only the first item decides the row's size, so that item has to be a
        // QuestAreaMenuGridListItem.
        QuestAreaMenuGridListItem listItem = this.GetItems()[0] as QuestAreaMenuGridListItem;
        if (listItem.IsNormalQuest())
        {
            this.collSize.x = CONST_NORMAL_COLLSIZE_X;
            this.collSize.y = CONST_NORMAL_COLLSIZE_Y;

            // 背景も併せて調整しておく
            this.bg.width = (int)CONST_NORMAL_COLLSIZE_X;
            this.bg.height = (int)CONST_NORMAL_COLLSIZE_Y;
        }
        else
        {
            this.collSize.x = CONST_SPECIAL_COLLSIZE_X;
            this.collSize.y = CONST_SPECIAL_COLLSIZE_Y;
            // 背景も併せて調整しておく
            this.bg.width = (int)CONST_SPECIAL_COLLSIZE_X;
            this.bg.height = (int)CONST_SPECIAL_COLLSIZE_Y;
        }
		yield return null;
	}
}
