/*
 * Livet confirmation message that adds four string dependency properties for the OK, Cancel, Yes
 * and No button texts, all defaulting to an empty string. The constructor forwards text, caption,
 * image, button set and default result to the base. CreateInstanceCore carries these values and
 * the button texts into a new instance when the message is cloned. CreateError is a shortcut that
 * builds an OK-only error message.
 */
using System.Windows;

namespace Navi.Messaging
{
    /// <summary>
    /// ボタンの表示内容を指定できる確認メッセージ
    /// </summary>
    public class ConfirmationMessage2 : Livet.Messaging.ConfirmationMessage
    {
        /// <summary>
        /// ボタン区分を指定して確認メッセージを生成する
        /// </summary>
        /// <param name="text">メッセージ本文</param>
        /// <param name="caption">メッセージタイトル</param>
        /// <param name="image">ダイアログに表示する画像</param>
        /// <param name="button">表示するボタン</param>
        /// <param name="defaultResult">規定の戻り値</param>
        public ConfirmationMessage2(string text, string caption, MessageBoxImage image, MessageBoxButton button, MessageBoxResult defaultResult)
            : base(text, caption, image, button, defaultResult, string.Empty)
        {
            // nop
        }

        /// <summary>
        /// Ok ボタンに表示するコンテンツ
        /// </summary>
        public string OkButtonContent
        {
            // The cast returns null if null was stored; otherwise an unset property reads as the
            // registered empty string.
            get { return (string)this.GetValue(OkButtonContentProperty); }
            set { this.SetValue(OkButtonContentProperty, value); }
        }

        /// <summary>
        /// Cancel ボタンに表示するコンテンツ
        /// </summary>
        public string CancelButtonContent
        {
            get { return (string)this.GetValue(CancelButtonContentProperty); }
            set { this.SetValue(CancelButtonContentProperty, value); }
        }

        /// <summary>
        /// Yes ボタンに表示するコンテンツ
        /// </summary>
        public string YesButtonContent
        {
            get { return (string)this.GetValue(YesButtonContentProperty); }
            set { this.SetValue(YesButtonContentProperty, value); }
        }

        /// <summary>
        /// No ボタンに表示するコンテンツ
        /// </summary>
        public string NoButtonContent
        {
            get { return (string)this.GetValue(NoButtonContentProperty); }
            set { this.SetValue(NoButtonContentProperty, value); }
        }

        /// <summary>
        /// Ok ボタンに表示するコンテンツ
        /// </summary>
        public static readonly DependencyProperty OkButtonContentProperty =
            DependencyProperty.Register(
                "OkButtonContent",
                typeof(string),
                typeof(ConfirmationMessage2),
                new PropertyMetadata(string.Empty));

        /// <summary>
        /// Cancel ボタンに表示するコンテンツ
        /// </summary>
        public static readonly DependencyProperty CancelButtonContentProperty =
            DependencyProperty.Register(
                "CancelButtonContent",
                typeof(string),
                typeof(ConfirmationMessage2),
                new PropertyMetadata(string.Empty));

        /// <summary>
        /// Yes ボタンに表示するコンテンツ
        /// </summary>
        public static readonly DependencyProperty YesButtonContentProperty =
            DependencyProperty.Register(
                "YesButtonContent",
                typeof(string),
                typeof(ConfirmationMessage2),
                new PropertyMetadata(string.Empty));

        /// <summary>
        /// No ボタンに表示するコンテンツ
        /// </summary>
        public static readonly DependencyProperty NoButtonContentProperty =
            DependencyProperty.Register(
                "NoButtonContent",
                typeof(string),
                typeof(ConfirmationMessage2),
                new PropertyMetadata(string.Empty));

        /// <summary>
        /// 複製します。
        /// </summary>
        /// <returns>インスタンスのコピー。</returns>
        protected override Freezable CreateInstanceCore()
        {
            // The clone is rebuilt through the constructor from Text, Caption, Image, Button and
            // DefaultResult. The initializer then sets MessageKey, which the constructor leaves at
            // the empty value passed to the base, and the four button texts. A property added to
            // this class must also be listed here for this method to set it on the copy.
            var instance = new ConfirmationMessage2(this.Text, this.Caption, this.Image, this.Button, this.DefaultResult)
            {
                MessageKey = this.MessageKey,
                OkButtonContent = this.OkButtonContent,
                CancelButtonContent = this.CancelButtonContent,
                YesButtonContent = this.YesButtonContent,
                NoButtonContent = this.NoButtonContent,
            };
            return instance;
        }

        /// <summary>
        /// 表示したいエラーメッセージ本文から、エラーメッセージ表示用の確認メッセージインスタンスを生成する
        /// </summary>
        /// <param name="errorMessage">表示したいエラーメッセージ本文</param>
        /// <returns>エラーメッセージ確認メッセージ</returns>
        internal static ConfirmationMessage2 CreateError(string errorMessage)
        {
            // A null message becomes an empty body rather than being passed on as null.
            var text = errorMessage ?? string.Empty;
            // The caption is read from the RES_Error entry of LmData's resources.
            var caption = LmData.Properties.Resources.RES_Error;
            // No icon, a single OK button and OK as the default result; the button-text properties
            // keep their empty defaults.
            var image = MessageBoxImage.None;
            var button = MessageBoxButton.OK;
            var defaultResult = MessageBoxResult.OK;
            return new ConfirmationMessage2(text, caption, image, button, defaultResult);
        }
    }
}
