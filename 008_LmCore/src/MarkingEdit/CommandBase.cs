/*
 * Base for the undoable edit commands: it fixes at construction whether the file is saved, gives
 * empty Do, Undo and Redo, and accepts any validator.
 */
using System.Diagnostics;
using LmCore.Utility;

namespace LmCore.MarkingEdit
{
    public class CommandBase : IUndoableCommand
    {
        protected CommandBase(bool flag)
        {
            TakeFileSave = flag;
        }

        /// <summary>
        /// ファイル保存を実施するか取得または設定します。
        /// </summary>
        public bool TakeFileSave { get; private set; }

        public virtual void Do() { }
        public virtual void Undo() { }
        public virtual void Redo() { }

        [DebuggerStepThrough]
        public virtual bool IsValid(IUndoableCommandValidator validator) => true;

    }
}
