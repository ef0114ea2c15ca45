/*
 * Table-level node whose hidden TableSettingChildList holds the individual
 * LPABR30TableSettingChild entries.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace LmCore.Utility
{
    [LocalizedDisplayName("RES_LPABR30TableSetting")]
    public class LPABR30TableSetting : LPABR30TableSettingBase
    {
        [Browsable(false)]
        public IEnumerable<LPABR30TableSettingChild> TableSettingChildList { get; set; }
    }
}
