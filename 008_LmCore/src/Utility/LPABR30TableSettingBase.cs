/*
 * Common base for the LPABR30 table and region classes, giving each a hidden, overridable ID and a
 * hidden DisplayIndex string, both stored through SetPropertyValue.
 */
using LmCore.MarkingData;
using System.ComponentModel;

namespace LmCore.Utility
{
    public class LPABR30TableSettingBase : ObservableObject , IAutoNumberingSupported
    {
        enum DisplayOrder
        {
            ID = 0,
        }

        private int _id;

        [Browsable(false)]
        [PropertyOrder((int)DisplayOrder.ID)]
        public virtual int ID
        {
            get => _id;
            set => SetPropertyValue(value, ref _id);

        }

        private string _displayIndex = string.Empty;

        [Browsable(false)]
        public string DisplayIndex
        {
            get => _displayIndex;
            // Only this class and its subclasses can assign DisplayIndex.
            protected set => SetPropertyValue(value, ref _displayIndex);
        }
    }
}
