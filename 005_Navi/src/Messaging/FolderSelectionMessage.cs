/*
 * Livet interaction message that asks the view to show a folder picker and answer with a string
 * response. Its dependency properties carry the prompt text, the root folder to browse from, the
 * initially selected path and whether new folders may be created. CreateInstanceCore copies all
 * four values and MessageKey into the clone.
 */
using System;
using System.Windows;
using Livet.Messaging;
using Livet.Messaging.IO;

namespace Navi.Messaging
{
    /// <summary>
    /// フォルダー選択メッセージ
    /// </summary>
    public class FolderSelectionMessage : ResponsiveInteractionMessage<string>
    {
        /// <summary>
        /// コンストラクター
        /// </summary>
        public FolderSelectionMessage()
            : base()
        {
            // nop
        }

        /// <summary>
        /// フォルダー選択ダイアログボックスで、ユーザーにフォルダー選択を促すために表示する文字列を取得または設定する
        /// </summary>
        public string Description
        {
            // The ?? fallback mirrors the registered default, so storing null in Description reads
            // back as an empty string.
            get { return (string)(this.GetValue(DescriptionProperty) ?? string.Empty); }
            set { this.SetValue(DescriptionProperty, value); }
        }

        /// <summary>
        /// シェル名前空間の特別なフォルダー列挙値。これにより、ダイアログボックスで検索を開始するルート フォルダーが指定される。System.Environment.SpecialFolder を参照。
        /// </summary>
        public Environment.SpecialFolder RootFolder
        {
            // A null root reads as Desktop, the same value as the registered default.
            get { return (Environment.SpecialFolder)(this.GetValue(RootFolderProperty) ?? Environment.SpecialFolder.Desktop); }
            set { this.SetValue(RootFolderProperty, value); }
        }

        /// <summary>
        /// フォルダー選択ダイアログで最初に選択するフォルダー。初期値は空の文字列（""）。
        /// </summary>
        public string SelectedPath
        {
            // Follows the same null-to-empty rule as Description, so callers can use the path
            // without a null check.
            get { return (string)(this.GetValue(SelectedPathProperty) ?? string.Empty); }
            set { this.SetValue(SelectedPathProperty, value); }
        }

        /// <summary>
        /// ユーザーが新しいフォルダーを作成できるようにする場合は、真。黙殺するなら、偽。
        /// </summary>
        public bool AllowCreateNewFolder
        {
            // Creating new folders is allowed unless this is set to false; the registered default
            // is also true.
            get { return (bool)(this.GetValue(AllowCreateNewFolderProperty) ?? true); }
            set { this.SetValue(AllowCreateNewFolderProperty, value); }
        }

        /// <summary>
        /// フォルダー選択ダイアログボックスでユーザーにフォルダー選択を促すために表示する説明。
        /// </summary>
        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register(
                "Description",
                typeof(string),
                typeof(FolderSelectionMessage),
                new PropertyMetadata(string.Empty));

        /// <summary>
        /// シェル名前空間の特別なフォルダー列挙値。これにより、ダイアログボックスで検索を開始するルート フォルダーが指定される。System.Environment.SpecialFolder を参照。
        /// </summary>
        public static readonly DependencyProperty RootFolderProperty =
            DependencyProperty.Register(
                "RootFolder",
                typeof(Environment.SpecialFolder),
                typeof(FolderSelectionMessage),
                new PropertyMetadata(Environment.SpecialFolder.Desktop));

        /// <summary>
        /// フォルダー選択ダイアログで最初に選択するフォルダー。初期値は空の文字列（""）。
        /// </summary>
        public static readonly DependencyProperty SelectedPathProperty =
            DependencyProperty.Register(
                "SelectedPath",
                typeof(string),
                typeof(FolderSelectionMessage),
                new PropertyMetadata(string.Empty));

        /// <summary>
        /// ユーザーが新しいフォルダーを作成できるようにする場合は、真。黙殺するなら、偽。
        /// </summary>
        public static readonly DependencyProperty AllowCreateNewFolderProperty =
            DependencyProperty.Register(
                "AllowCreateNewFolder",
                typeof(bool),
                typeof(FolderSelectionMessage),
                new PropertyMetadata(true));

        /// <summary>
        /// 複製します
        /// </summary>
        /// <returns>インスタンスのコピー</returns>
        protected override Freezable CreateInstanceCore()
        {
            // The clone is a fresh instance with MessageKey and the four dialog settings copied
            // from this one. Values pass through the getters, so a null Description or
            // SelectedPath arrives as an empty string.
            var instance = new FolderSelectionMessage()
            {
                MessageKey = this.MessageKey,
                Description = this.Description,
                RootFolder = this.RootFolder,
                SelectedPath = this.SelectedPath,
                AllowCreateNewFolder = this.AllowCreateNewFolder,
            };
            return instance;
        }
    }
}
