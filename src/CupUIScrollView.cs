/*
 * Pushes a cup list into the selectable scroller and sets its item count to match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CupUIScrollView : SelectableScrollView<CupConfig>
{

    // 数据刷新
    public void UpdateData(IList<CupConfig> items) {
        UpdateContents(items);
        scroller.SetTotalCount(items.Count);
    }

}
