/*
 * Livet save-file message extended with a DefaultExt dependency property, which defaults to an
 * empty string, and a plain SupportedExtentions list. A copy constructor and CreateInstanceCore
 * both duplicate the base dialog settings, MessageKey and these two members into a new instance.
 */
using System.Collections.Generic;
using System.Windows;
using Livet.Messaging.IO;

namespace Navi.Messaging
{
    /// <summary>
    /// ファイルを保存ダイアログを開くメッセージ
    /// </summary>
    public class SavingFileSelectionMessage2 : SavingFileSelectionMessage
    {
        /// <summary>
        /// 新規作成
        /// </summary>
        public SavingFileSelectionMessage2()
            : base()
        {
            // nop
        }

        /// <summary>
        /// コピーインスタンスを構築する
        /// </summary>
        public SavingFileSelectionMessage2(SavingFileSelectionMessage2 orig)
            : this()
        {
            // A null source yields a message with default settings instead of throwing.
            if (orig != null)
            {
                this.MessageKey = orig.MessageKey;
                this.FileName = orig.FileName;
                this.AddExtension = orig.AddExtension;
                this.CreatePrompt = orig.CreatePrompt;
                this.Filter = orig.Filter;
                this.OverwritePrompt = orig.OverwritePrompt;
                this.Title = orig.Title;
                this.DefaultExt = orig.DefaultExt;
                // The list is rebuilt, so the copy never shares the source's collection, and a
                // null source list becomes an empty list rather than null.
                this.SupportedExtentions = new List<string>(orig.SupportedExtentions ?? new string[] { });
                this.InitialDirectory = orig.InitialDirectory;
            }
        }

        /// <summary>
        /// ファイルの拡張子の取得または設定を行います。
        /// </summary>
        public string DefaultExt
        {
            get { return (string)this.GetValue(DefaultExtProperty); }
            set { this.SetValue(DefaultExtProperty, value); }
        }

        /// <summary>
        /// 登録されたファイルタイプ(Filterプロパティを参照)のリスト
        /// </summary>
        public System.Collections.Generic.IEnumerable<string> SupportedExtentions { get; set; }

        /// <summary>
        /// ファイルの拡張子
        /// </summary>
        public static readonly DependencyProperty DefaultExtProperty =
            DependencyProperty.Register(
                "DefaultExt",
                typeof(string),
                typeof(SavingFileSelectionMessage2),
                new PropertyMetadata(string.Empty));

        /// <summary>
        /// 複製します。
        /// </summary>
        /// <returns>インスタンスのコピー。</returns>
        protected override Freezable CreateInstanceCore()
        {
            // Sets the same members as the copy constructor, and SupportedExtentions is again
            // rebuilt as a new, never-null list.
            var r = new SavingFileSelectionMessage2();
            r.MessageKey = this.MessageKey;
            r.DefaultExt = this.DefaultExt;
            r.SupportedExtentions = new System.Collections.Generic.List<string>(this.SupportedExtentions ?? new string[] { });
            r.CreatePrompt = this.CreatePrompt;
            r.OverwritePrompt = this.OverwritePrompt;
            r.Title = this.Title;
            r.Filter = this.Filter;
            r.AddExtension = this.AddExtension;
            r.InitialDirectory = this.InitialDirectory;
            r.FileName = this.FileName;
            return r;
        }
    }
}
