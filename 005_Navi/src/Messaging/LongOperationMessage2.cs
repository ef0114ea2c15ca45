/*
 * Defines a Livet responsive interaction message that also carries a StartAction value, stored as
 * a WPF dependency property so it can be bound like the message's other settings.
 */
namespace Navi.Messaging {
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using Livet.Messaging;

    /// <summary>
    /// 開始時の処理を指定できる Livet.Messaging.ResponsiveInteractionMessage。
    /// </summary>
    public class LongOperationMessage2 : ResponsiveInteractionMessage<object> {

        public LongOperationMessage2() {
        }

        public static readonly DependencyProperty StartActionProperty =
            DependencyProperty.Register("StartAction", typeof(LongOperationStartAction), typeof(LongOperationMessage2));
        public LongOperationStartAction StartAction {
            // Falls back to default(LongOperationStartAction) when the stored value is null.
            get { return (LongOperationStartAction)(GetValue(StartActionProperty) ?? default(LongOperationStartAction)); }
            set { SetValue(StartActionProperty, value); }
        }

        /// <summary>
        /// Freezable cloning needs this override; the new instance copies MessageKey and
        /// StartAction, so clones keep both values.
        /// </summary>
        protected override Freezable CreateInstanceCore() {
            LongOperationMessage2 res = new LongOperationMessage2() {
                MessageKey = base.MessageKey,
                StartAction = this.StartAction,
            };
            return res;
        }
    }
}
