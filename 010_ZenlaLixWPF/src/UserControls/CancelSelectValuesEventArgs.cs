/*
 * Carries the values a selection is about to apply, together with the inherited Cancel flag that a
 * handler can set to stop that selection.
 */
using System.ComponentModel;

namespace ZenlaLix.WPF.UserControls
{
    /// <summary>
    /// 値の選択を中止させるときのキャンセルイベント引数
    /// </summary>
    public class CancelSelectValuesEventArgs : CancelEventArgs
    {
        /// <summary>
        /// 選択しようとしている値
        /// </summary>
        public System.Collections.IEnumerable SelectingValues { get; private set; }

        /// <summary>
        /// Starts with Cancel set to false, so the selection goes ahead unless a handler sets it.
        /// </summary>
        public CancelSelectValuesEventArgs(System.Collections.IEnumerable selectingValues) : this(selectingValues, false)
        {
        }

        public CancelSelectValuesEventArgs(System.Collections.IEnumerable selectingValues, bool cancel) : base(cancel)
        {
            this.SelectingValues = selectingValues;
        }
    }
}
