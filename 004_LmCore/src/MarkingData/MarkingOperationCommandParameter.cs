/*
 * Abstract observable base for marking command parameters; it carries only the MarkingFile it
 * belongs to, which is hidden from the grid and set by callers.
 */
using LmCore.Utility;

namespace LmCore.MarkingData
{
    public abstract class MarkingOperationCommandParameter : ObservableObject
    {
        private MarkingFile parentFile;

        public MarkingOperationCommandParameter()
        {
        }

        [System.ComponentModel.Browsable(false)]
        public MarkingFile ParentFile
        {
            get { return this.parentFile; }
            set { this.parentFile = value; }
        }
    }
}
