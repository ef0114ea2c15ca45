/*
 * Refreshes the associated Xceed PropertyGrid on the UI dispatcher, waiting until it is done. A
 * bool message chooses between a plain property refresh and a forced one. The forced refresh first
 * re-reads the SelectedObject binding from its source.
 */
using System.Windows.Data;
using Livet;
using Livet.Behaviors.Messaging;
using Livet.Messaging;
using Xceed.Wpf.Toolkit.PropertyGrid;

namespace ZenlaLix.WPF.Messaging
{
    /// <summary>
    /// プロパティグリッドの再表示を行うメッセージアクション
    /// </summary>
    public class RefreshPropertyGridInteractionMessageAction :
        InteractionMessageAction<PropertyGrid>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RefreshPropertyGridInteractionMessageAction()
        {
            // Refreshing also happens while the hosting window is inactive.
            InvokeActionOnlyWhenWindowIsActive = false;
        }

        /// <summary>
        /// メッセージをViewに反映します。
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <remarks>InvokeActionメソッドを通じて実行されます。</remarks>
        protected override void InvokeAction(InteractionMessage message)
        {
            // The bool payload is the force flag; other message types are ignored.
            if (message is GenericInteractionMessage<bool> casted)
            {
                Refresh(casted.Value);
            }
        }

        private void Refresh(bool isForce)
        {
            DispatcherHelper.UIDispatcher.Invoke(() =>
            {
                PropertyGrid pg = AssociatedObject;
                if (pg != null)
                {
                    if (isForce)
                    {
                        // 強制表示するために、データソースを再設定する
                        object target = pg.SelectedObject;
                        // With no selected object, the forced step is skipped and only the normal
                        // refresh runs.
                        if (target != null)
                        {
                            // If SelectedObject is set directly rather than bound, the expression
                            // is null and UpdateTarget is skipped.
                            BindingExpression bindingExpr = pg.GetBindingExpression(PropertyGrid.SelectedObjectProperty);
                            bindingExpr?.UpdateTarget();
                        }
                    }
                    // Runs in every case, forced or not, after any binding update.
                    pg.RefreshProperties();
                }
            });
        }
    }
}
