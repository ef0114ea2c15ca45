/*
 * Combo editor whose items are the converter's standard values turned into strings.
 */
namespace ZenlaLix.WPF.ValueEditors
{
    public class XcDynamicComboEditor : XcComboEditorBase<DynamicComboBoxEditingControl>
    {
        public XcDynamicComboEditor() : base()
        {
        }
    }
}
