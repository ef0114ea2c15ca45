using System;
using System.Windows.Input;
using System.Windows.Markup;

namespace Navi.Commands
{
    /// <summary>
    /// 実行不可命令クラス
    /// </summary>
    public class InexecutableCommand : MarkupExtension,ICommand
    {
        /// <summary>
        /// 参照用インスタンス
        /// </summary>
        private static InexecutableCommand instance;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public InexecutableCommand()
        {

        }
        /// <summary>
        /// XAMLの解析時にコマンドの設定で参照する対象のオブジェクト返却する
        /// </summary> 
        /// <param name="serviceProvider">サービスプロバイダ</param>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Every XAML use receives the same shared instance.
            return GetInstance();
        }
        /// <summary>
        /// 参照用のインスタンスを取得する
        /// </summary>
        /// <returns>参照用のインスタンス</returns>
        public static InexecutableCommand GetInstance()
        {
            return instance ?? (instance = new InexecutableCommand());
        }
        /// <summary>
        /// このコマンドが実行できるかどうか判定する
        /// <para>常にfalseを返却するのみとなる</para>
        /// </summary>
        /// <param name="parameter">検査対象ではないため任意の値</param>
        /// <returns>常にfalse</returns>
        public bool CanExecute(object parameter)
        {
            // Bound controls are always disabled.
            return false;
        }
        /// <summary>
        /// このコマンドが実行できるかどうかが変更されたときに発生するイベントハンドラ
        /// <para>常に実行不可となるため任意の処理</para>
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // CanExecute never changes, so handlers are not stored and subscribers are not kept
            // alive.
            add { }
            remove { }
        }
        /// <summary>
        /// コマンドを実行する
        /// <para>常に実行不可となるため何もしない</para>
        /// </summary>
        /// <param name="parameter">実行対象ではないため任意の値</param>
        public void Execute(object parameter)
        {
        }
    }
}
