/*
 * Scroll view of role configs whose data loader also sets the scroller's item count.
 */
using System.Collections.Generic;
using System.Linq;
using FancyScrollView;
using UnityEngine;

public class RoleCostumeScrollView : SelectableScrollView<RoleConfig>
{
    
    public void UpdateData(IList<RoleConfig> items)
    {
        UpdateContents(items);
        // The total count is set to the list length so the scroller's range matches the cells.
        scroller.SetTotalCount(items.Count);
    }
    
}
