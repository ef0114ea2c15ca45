/*
 * Livet interaction message that carries a TrackballOperationType for the model view to apply. The
 * value lives in the OperationType dependency property, can be given in the constructor, and is
 * copied together with MessageKey by CreateInstanceCore.
 */
using System.Windows;
using Livet.Messaging;
using Navi.Media3D;

namespace Navi.Messaging
{
    /// <summary>
    /// モデル表示ビューの回転種別を変更する
    /// </summary>
    public class TrackballOperationMessage : InteractionMessage
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TrackballOperationMessage()
            : base()
        {
            // nop
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="type">種別</param>
        public TrackballOperationMessage(TrackballOperationType type)
            : this()
        {
            this.OperationType = type;
        }

        /// <summary>
        /// データ
        /// </summary>
        public TrackballOperationType OperationType
        {
            // The metadata gives no default, so an unset value reads as the enum type's default
            // value. The None fallback applies only when null is stored.
            get { return (TrackballOperationType)(this.GetValue(OperationTypeProperty) ?? TrackballOperationType.None); }
            set { this.SetValue(OperationTypeProperty, value); }
        }

        /// <summary>
        /// データ識別子
        /// </summary>
        public static readonly DependencyProperty OperationTypeProperty =
            DependencyProperty.Register("OperationType", typeof(TrackballOperationType), typeof(TrackballOperationMessage), new PropertyMetadata((PropertyChangedCallback)null));

        /// <summary>
        /// 複製
        /// </summary>
        /// <returns>インスタンスのコピー。</returns>
        protected override Freezable CreateInstanceCore()
        {
            // The clone gets MessageKey and OperationType from this instance.
            var item = new TrackballOperationMessage()
            {
                MessageKey = this.MessageKey,
                OperationType = this.OperationType
            };

            return item;
        }
    }
}
