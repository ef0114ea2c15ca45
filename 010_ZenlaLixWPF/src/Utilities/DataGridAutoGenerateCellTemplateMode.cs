/*
 * Enumerates three DataGrid cell-template generation modes: disabled, per column, per cell.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenlaLix.WPF.Utilities
{
    public enum DataGridAutoGenerateCellTemplateMode
    {
        Disable,
        EachColumn,
        EachCell,
    }
}
