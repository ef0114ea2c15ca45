/*
 * A TreeViewItem subclass whose default style is looked up under its own type and whose child
 * containers are created as the same type, so every nested level of the tree is a TreeViewItemEx.
 */
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;

namespace ZenlaLix.WPF.UserControls
{
    /// <summary>
    /// <para>UserControlは厄介なので使わないようにします。</para>
    /// </summary>
    [StyleTypedProperty(Property = "ItemContainerStyle", StyleTargetType = typeof(TreeViewItemEx))]
    public class TreeViewItemEx : TreeViewItem
    {
        static TreeViewItemEx()
        {
            // Makes WPF look up the theme style keyed by TreeViewItemEx rather than TreeViewItem.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TreeViewItemEx), new FrameworkPropertyMetadata(typeof(TreeViewItemEx)));
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            // Returns its own peer type; the nested peer adds nothing to
            // TreeViewItemAutomationPeer.
            return new TreeViewItemExAutomationPeer(this);
        }

        #region PROTECTED OVERRIDE METHOD

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // Items that already are TreeViewItemEx serve as their own containers; every other
            // item gets one from GetContainerForItemOverride.
            return item is TreeViewItemEx;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeViewItemEx();
        }

        #endregion

        #region PROTECTED METHOD

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
        }


        #endregion

        private class TreeViewItemExAutomationPeer : TreeViewItemAutomationPeer
        {
            public TreeViewItemExAutomationPeer(TreeViewItemEx owner)
                : base(owner)
            {
            }

        }
    }
}
