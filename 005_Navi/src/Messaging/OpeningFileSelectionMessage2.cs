using System.Windows;
using Livet.Messaging.IO;

namespace Navi.Messaging
{
    /// <summary>
    /// ファイルを開くダイアログを開くメッセージ
    /// </summary>
    public class OpeningFileSelectionMessage2 : OpeningFileSelectionMessage
    {
        /// <summary>
        /// 新規作成
        /// </summary>
        public OpeningFileSelectionMessage2()
            : base()
        {
            // nop
        }

        /// <summary>
        /// ファイルの拡張子を取得または設定する
        /// </summary>
        public string DefaultExt
        {
            // Unlike FolderSelectionMessage, there is no null fallback here, so a null assigned
            // reads back as null. The registered default is empty.
            get { return (string)this.GetValue(DefaultExtProperty); }
            set { this.SetValue(DefaultExtProperty, value); }
        }

        /// <summary>
        /// 現在、ファイルの種類の名前フィルターとしてファイル ダイアログに表示されている指定したフィルター文字列を取得または設定する
        /// </summary>
        /// <remarks>
        /// ファイルの種類の名前フィルターとして、選択したフィルター エントリを表します。
        /// たとえば、"JScript files (*.js)|*.js|HTML files (*.htm)|*.htm" というフィルター文字列は、
        /// [JScript ファイル (*.js)] と [HTML ファイル (*.htm)] の 2 つのフィルター エントリを定義します。
        /// 1 番目のファイルの種類である 'JScript ファイル (*.js)' がフィルター文字列のデフォルトのフィルターです。
        /// ユーザーが 2 番目のファイルの種類である [HTML ファイル (*.htm)] を選択した場合、
        /// このプロパティは 2 の値を返します。
        /// また、プロパティが 0 より小さい値で、フィルター エントリが無効な場合、既定値は 1 です。
        /// </remarks>
        public int FilterIndex
        {
            // The registered default of 1 is the first filter entry. The stored value is unboxed
            // straight to int because the property is registered as int.
            get { return (int)this.GetValue(FilterIndexProperty); }
            set { this.SetValue(FilterIndexProperty, value); }
        }

        /// <summary>
        /// ファイルの拡張子
        /// </summary>
        public static readonly DependencyProperty DefaultExtProperty =
            DependencyProperty.Register(
                "DefaultExt",
                typeof(string),
                typeof(OpeningFileSelectionMessage2),
                new PropertyMetadata(string.Empty));

        /// <summary>
        /// 現在、ファイルの種類の名前フィルターとしてファイル ダイアログに表示されている指定したフィルター文字列を取得または設定する
        /// </summary>
        /// <remarks>
        /// ファイルの種類の名前フィルターとして、選択したフィルター エントリを表します。
        /// たとえば、"JScript files (*.js)|*.js|HTML files (*.htm)|*.htm" というフィルター文字列は、
        /// [JScript ファイル (*.js)] と [HTML ファイル (*.htm)] の 2 つのフィルター エントリを定義します。
        /// 1 番目のファイルの種類である 'JScript ファイル (*.js)' がフィルター文字列のデフォルトのフィルターです。
        /// ユーザーが 2 番目のファイルの種類である [HTML ファイル (*.htm)] を選択した場合、
        /// このプロパティは 2 の値を返します。
        /// また、プロパティが 0 より小さい値で、フィルター エントリが無効な場合、既定値は 1 です。
        /// </remarks>
        public static readonly DependencyProperty FilterIndexProperty =
            DependencyProperty.Register(
                "FilterIndex",
                typeof(int),
                typeof(OpeningFileSelectionMessage2),
                new PropertyMetadata(1));

        /// <summary>
        /// 複製します。
        /// </summary>
        /// <returns>インスタンスのコピー。</returns>
        protected override Freezable CreateInstanceCore()
        {
            // Copies MessageKey, this class's two properties and the base dialog settings onto the
            // new instance. A property added to this class belongs in this list too.
            var instance = new OpeningFileSelectionMessage2()
            {
                MessageKey = this.MessageKey,
                DefaultExt = this.DefaultExt,
                FilterIndex = this.FilterIndex,
                MultiSelect = this.MultiSelect,
                Title = this.Title,
                Filter = this.Filter,
                AddExtension = this.AddExtension,
                InitialDirectory = this.InitialDirectory,
                FileName = this.FileName,
            };
            return instance;
        }
    }
}
