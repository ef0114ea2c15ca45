using System.Collections;
using System.Windows.Controls;

namespace ZenlaLix.WPF.UserControls
{
    /// <summary>
    /// DataGrid that can select a given set of rows at once.
    /// </summary>
    public class DataGridEx : DataGrid
    {
        /// <summary>
        /// Replaces the selection with the given items; items not in the grid are skipped.
        /// </summary>
        public void SelectRows(ICollection items)
        {
            this.UnselectAll();
            foreach (object item in items)
            {
                if (this.Items.Contains(item))
                {
                    this.SelectedItems.Add(item);
                }
            }
        }
    }

    /// <summary>
    /// The row editor of a lookup list.
    /// </summary>
    public class LookupListEditor : DataGridEx
    {
    }

    /// <summary>
    /// The text box that takes a file name filter.
    /// </summary>
    public class FileNameFilter : TextBox
    {
    }

    /// <summary>
    /// The bar that shows an error message under a viewer.
    /// </summary>
    public class ErrorMessageBar : TextBlock
    {
    }
}
