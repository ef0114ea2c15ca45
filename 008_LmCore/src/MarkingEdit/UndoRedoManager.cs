/*
 * Keeps two stacks of IUndoableCommand to run, undo and redo edits. Do runs a command. When it is
 * undoable, Do pushes it on the undo stack and empties the redo stack. Undo calls the top
 * command's Undo and then moves it to the redo stack, and Redo moves it back after calling its
 * Redo. Each of these calls wraps its work in a MarkingDataEditingRegion on the shared
 * MarkingDataCondition instance. CanUndo and CanRedo track whether their stacks are non-empty, and
 * each raises its event only when its value flips.
 */
using LmCore.MarkingData;
using LmCore.Utility;

using System;
using System.Collections.Generic;

namespace LmCore.MarkingEdit
{
    /// <summary>
    /// 操作の取り消し・取り消した操作の繰り返しを管理する
    /// </summary>
    public class UndoRedoManager
    {
        /// <summary>
        /// 操作の取り消しを行うためのコマンド履歴を保持する
        /// </summary>
        private readonly Stack<IUndoableCommand> undo = new Stack<IUndoableCommand>();

        /// <summary>
        /// 取り消した操作の繰り返しを行うためのコマンド履歴を保持する
        /// </summary>
        private readonly Stack<IUndoableCommand> redo = new Stack<IUndoableCommand>();

        /// <summary>
        /// 取り消し操作が実行可能かどうか
        /// </summary>
        private bool canUndo;

        /// <summary>
        /// 取り消した操作の繰り返しを実行可能かどうか
        /// </summary>
        private bool canRedo;

        /// <summary>
        /// 取り消し操作の可否が変更された時に発生
        /// </summary>
        public event EventHandler CanUndoChanged;

        /// <summary>
        /// 取り消した操作の繰り返しの可否が変更された時に発生
        /// </summary>
        public event EventHandler CanRedoChanged;

        /// <summary>
        /// 取り消し操作を実行可能かどうかを取得します。
        /// </summary>
        public bool CanUndo
        {
            get
            {
                return this.canUndo;
            }

            private set
            {
                // The event fires only on a real change. Pushing a second command keeps CanUndo
                // true and raises nothing.
                if (this.canUndo != value)
                {
                    this.canUndo = value;
                    this.CanUndoChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// 取り消した操作の繰り返しを実行可能かどうかを取得します。
        /// </summary>
        public bool CanRedo
        {
            get
            {
                return this.canRedo;
            }

            private set
            {
                if (this.canRedo != value)
                {
                    this.canRedo = value;
                    this.CanRedoChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// 操作を行い履歴を登録する
        /// </summary>
        /// <param name="command">登録する操作</param>
        /// <param name="undoable">取り消し可能かどうか</param>
        public void Do(IUndoableCommand command, bool undoable)
        {
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);
            // With a using declaration, the region is disposed when the method exits, including
            // when an exception is rethrown below.
            using var region = new MarkingDataEditingRegion(MarkingDataCondition.GetInstance());
            // 操作の履歴を登録する（取り消し操作が実行可能である場合のみ）
            if (undoable)
            {
                // The command is pushed before its Do runs, so it is already on the undo stack
                // while it executes.
                this.undo.Push(command);
                this.CanUndo = this.undo.Count > 0;
            }

            try
            {
                command.Do();
            }
            catch (Exceptions.LaserMarkerException)
            {
                if (undoable)
                {
                    // Only LaserMarkerException removes the command pushed above before the
                    // exception is rethrown, and the redo stack is left as it was. Any other
                    // exception leaves the command on the undo stack.
                    this.undo.Pop();
                    this.CanUndo = this.undo.Count > 0;
                }

                throw;
            }

            // 取り消した操作の繰り返しは必ず無効
            if (undoable)
            {
                // A new undoable command discards everything that was undone before it. A command
                // that is not undoable leaves both stacks unchanged.
                this.redo.Clear();
                this.CanRedo = this.redo.Count > 0;
            }
        }

        /// <summary>
        /// 操作の取り消しを行う
        /// </summary>
        public void Undo()
        {
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);
            using var region = new MarkingDataEditingRegion(MarkingDataCondition.GetInstance());
            // With an empty stack nothing happens and no event is raised.
            if (1 <= this.undo.Count)
            {
                IUndoableCommand command = this.undo.Pop();
                // The command leaves the undo stack before its Undo runs. If Undo throws, the
                // command is in neither stack.
                this.CanUndo = this.undo.Count > 0;
                command.Undo();
                this.redo.Push(command);
                this.CanRedo = this.redo.Count > 0;
            }
        }

        /// <summary>
        /// 取り消した操作の繰り返しを行う
        /// </summary>
        public void Redo()
        {
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);
            using var region = new MarkingDataEditingRegion(MarkingDataCondition.GetInstance());
            if (1 <= this.redo.Count)
            {
                IUndoableCommand command = this.redo.Pop();
                // This mirrors Undo. A Redo that throws drops the command from both stacks.
                this.CanRedo = this.redo.Count > 0;
                command.Redo();
                this.undo.Push(command);
                this.CanUndo = this.undo.Count > 0;
            }
        }

        /// <summary>
        /// 取り消し操作・取り消した操作の繰り返し履歴を削除する
        /// </summary>
        public void Clear()
        {
            LogWriter.Write(System.Diagnostics.TraceEventType.Information);
            // Each flag is updated right after its own stack is cleared, so listeners for
            // CanUndoChanged run before the redo stack is emptied.
            this.undo.Clear();
            this.CanUndo = this.undo.Count > 0;
            this.redo.Clear();
            this.CanRedo = this.redo.Count > 0;
        }
    }
}
