/*
 * When the Backstage that contains the attached BackstageTabControl opens, this behavior moves
 * keyboard focus to the selected tab item, or to the first BackstageTabItem if none is selected.
 * Setup hooks IsOpenChanged with a strong handler and stores the unhook action under a tagged key,
 * and cleanup runs that action.
 */
using System.Windows;
using Fluent;
using Livet;
using LmCore.Utility;

namespace ZenlaLix.WPF.Behaviors
{
    public class FluentBackstageTabControlBehavior : BehaviorBase<BackstageTabControl>
    {
        public FluentBackstageTabControlBehavior()
        {
        }

        protected override void OnSetup()
        {
            var b = AssociatedObject;
            if (b != null) {
                SubscribeBackstageIsOpenChangedEvent(b.ParentBackstage);
            }
        }

        protected override void OnCleanup()
        {
            RemoveAllTaggedDisposables();
        }

        private void SubscribeBackstageIsOpenChangedEvent(Backstage? backstage)
        {
            ThrowIf.Null(backstage, nameof(backstage));

            const string TaggedKey = "ParentBackstage_IsOpenChanged";
            RemoveTaggedDisposable(TaggedKey);
            backstage.IsOpenChanged += OnBackstageIsOpenChanged;
            // The unhook lambda uses the captured backstage, so it detaches from the instance that
            // was subscribed. It falls back to the current ParentBackstage only if the captured
            // one is null.
            AddTaggedDisposable(TaggedKey, new AnonymousDisposable(() =>
            {
                backstage = backstage ?? AssociatedObject.ParentBackstage;
                if (backstage != null) {
                    backstage.IsOpenChanged -= OnBackstageIsOpenChanged;
                }
            }));
        }

        private void OnBackstageIsOpenChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var backstageTabControl = AssociatedObject;
            // Events from a backstage that is no longer this control's parent are ignored.
            if (!(sender is Backstage backstage) || !object.ReferenceEquals(backstage, backstageTabControl.ParentBackstage)) {
                return;
            }

            // If NewValue is not a bool, the backstage's current IsOpen is read instead; closing
            // does nothing.
            bool isOpend = e.NewValue is bool newValue ? newValue : backstage.IsOpen;
            if (!isOpend) {
                return;
            }

            BackstageTabItem? selectedTabItem = null;

            if (backstageTabControl.SelectedItem is BackstageTabItem selectedItem) {
                selectedTabItem = selectedItem;
            } else {
                foreach (var item in backstageTabControl.Items) {
                    if (item is BackstageTabItem t) {
                        selectedTabItem = t;
                        break;
                    }
                }
            }

            // Focus is moved only when it is not already inside the item, so focus already inside
            // a child is not pulled back.
            if (selectedTabItem != null && selectedTabItem.IsKeyboardFocusWithin == false) {
                selectedTabItem.Focus();
            }
        }
    }
}
