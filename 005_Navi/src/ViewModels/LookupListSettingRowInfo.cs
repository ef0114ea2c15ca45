/*
 * Turns one LookupListItem into a table row whose Index is the item's ID and whose Summary is its
 * Data text. Errors on Data are shown on the Summary cell.
 */
using System.Collections.Generic;
using LmCore.MarkingData;

namespace Navi.ViewModels
{
    /// <summary>
    /// <see cref="LookupListSettingInfo"/>の行
    /// </summary>
    public class LookupListSettingRowInfo : SummarizedFunctionSettingBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LookupListSettingRowInfo()
        {
        }

        /// <inheritdoc/>
        protected override int GetIndex(SettingBase setting)
        {
            // Other setting types get Index 0 and an empty summary.
            if (!(setting is LookupListItem s))
            {
                return 0;
            }

            return s.ID;
        }

        /// <inheritdoc/>
        protected override string BuildSummary(SettingBase setting)
        {
            if (setting is LookupListItem s)
            {
                return s.Data;
            }

            return string.Empty;
        }

        /// <inheritdoc/>
        protected override IEnumerable<string> GetSummarizedPropertyErrorKeys()
        {
            var propNames = new List<string>();

            #pragma warning disable CS0219 // 変数に値が割り当てられましたが、変数が使用されていません。
            // The null local only feeds nameof and is never dereferenced.
            LookupListItem o = null;
            #pragma warning restore CS0219 // 変数に値が割り当てられましたが、変数が使用されていません。
            propNames.Add(nameof(o.Data));
            return propNames;
        }
    }
}
