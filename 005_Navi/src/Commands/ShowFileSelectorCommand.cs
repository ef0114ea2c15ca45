using Navi.Utilities;
using System;

namespace Navi.Commands
{
    /// <summary>
    /// マーカーのファイル選択画面を表示するコマンド
    /// </summary>
    public class ShowFileSelectorCommand
        : DelegatableMarkerOperationCommand
    {
        /// <summary>
        /// 画面を開くだけでマーカーの状態は変わらないため、状態変化を待機しません。
        /// </summary>
        /// <param name="execute">実行処理</param>
        /// <param name="canExecute">可実行処理</param>
        public ShowFileSelectorCommand(Action<ObservableHostStatus> execute, Predicate<ObservableHostStatus> canExecute)
            : base(false, execute, canExecute)
        {
        }
    }
}
