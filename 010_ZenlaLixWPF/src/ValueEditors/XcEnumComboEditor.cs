using System.Windows.Controls;
using System.Windows.Data;
using Xceed.Wpf.Toolkit.Primitives;
using Xceed.Wpf.Toolkit.PropertyGrid;

namespace ZenlaLix.WPF.ValueEditors
{
    /// <summary>
    /// Combo editor for enum properties. The constructor clears useConverter and ResolveConverter
    /// returns null, so the selected enum values are passed through unconverted.
    /// </summary>
    public class XcEnumComboEditor : XcComboEditorBase<EnumComboBoxEditingControl>
    {
        public XcEnumComboEditor() : base()
        {
            this.useConverter = false;
        }

        protected override IValueConverter ResolveConverter()
        {
            return null;
        }
    }
}
