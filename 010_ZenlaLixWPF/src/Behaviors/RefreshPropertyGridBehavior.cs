/*
 * Refreshes a PropertyGrid's properties when outside state changes, with the RefreshTrigger flags
 * choosing the sources. EndProcess subscribes to CommonFeatures.MarkingDataManager end-process
 * events, filtered by action state and target type, and SystemModeChanged subscribes to credential
 * manager mode changes. Each subscription is stored as a tagged disposable, so OnCleanup disposes
 * them all. Every refresh is queued through the behavior's Dispatcher rather than run inline, and
 * setup also refreshes once unless the loaded-object condition suppresses it.
 */
using System;
using System.Linq;
using System.Windows;
using Livet;
using Livet.Behaviors;
using LmCore;
using LmCore.MarkingEdit;
using Navi.Utilities;
using Xceed.Wpf.Toolkit.PropertyGrid;

using LmCore.MarkingData;

namespace ZenlaLix.WPF.Behaviors
{
    public class RefreshPropertyGridBehavior :
        BehaviorBase<PropertyGrid>
    {
        public RefreshPropertyGridBehavior()
            : base() { }

        /// <summary>
        /// These are flags, so EndProcess | SystemModeChanged (3) enables both sources, while None
        /// makes setup do nothing at all, including the initial refresh.
        /// </summary>
        [Flags]
        public enum RefreshTriggerOptions : uint
        {
            None = 0,
            EndProcess = 0x01,
            SystemModeChanged = 0x02,
        }

        public static readonly DependencyProperty RefreshTriggerProperty =
            DependencyProperty.Register(
                "RefreshTrigger",
                typeof(RefreshTriggerOptions),
                typeof(RefreshPropertyGridBehavior),
                new UIPropertyMetadata(RefreshTriggerOptions.None));

        public RefreshTriggerOptions RefreshTrigger
        {
            get { return (RefreshTriggerOptions)base.GetValue(RefreshTriggerProperty); }
            set { base.SetValue(RefreshTriggerProperty, value); }
        }

        /// <summary>
        /// When empty, which is the default, end-process events of any action qualify.
        /// </summary>
        public static readonly DependencyProperty EndProcessTargetActionStatesProperty =
            DependencyProperty.Register(
                "EndProcessTargetActionStates",
                typeof(ActionState[]),
                typeof(RefreshPropertyGridBehavior),
                new UIPropertyMetadata(new ActionState[0]));

        public ActionState[] EndProcessTargetActionStates
        {
            get { return (ActionState[])base.GetValue(EndProcessTargetActionStatesProperty); }
            set { base.SetValue(EndProcessTargetActionStatesProperty, value); }
        }

        /// <summary>
        /// When empty, which is the default, the event handler accepts any targets, while
        /// IsEndProcessTargetType treats an empty list as matching nothing.
        /// </summary>
        public static readonly DependencyProperty EndProcessTargetTypesProperty =
            DependencyProperty.Register(
                "EndProcessTargetTypes",
                typeof(Type[]),
                typeof(RefreshPropertyGridBehavior),
                new UIPropertyMetadata(Type.EmptyTypes));

        public Type[] EndProcessTargetTypes
        {
            get { return (Type[])base.GetValue(EndProcessTargetTypesProperty); }
            set { base.SetValue(EndProcessTargetTypesProperty, value); }
        }

        /// <summary>
        /// Only consulted when EndProcess is set: false skips the setup refresh unless the grid's
        /// SelectedObject is assignable to an EndProcessTargetTypes entry.
        /// </summary>
        public static readonly DependencyProperty AllowRefreshOnLoadedByConditionProperty =
            DependencyProperty.Register(
                "AllowRefreshOnLoadedByCondition",
                typeof(bool),
                typeof(RefreshPropertyGridBehavior),
                new UIPropertyMetadata(true));

        public bool AllowRefreshOnLoadedByCondition
        {
            get { return (bool)base.GetValue(AllowRefreshOnLoadedByConditionProperty); }
            set { base.SetValue(AllowRefreshOnLoadedByConditionProperty, value); }
        }

        protected override void OnSetup()
        {
            if (this.AssociatedObject != null)
            {
                if (RefreshTriggerOptions.None != this.RefreshTrigger)
                {
                    bool isRefreshRequested =true ;
                    if (this.RefreshTrigger.HasFlag(RefreshTriggerOptions.EndProcess))
                    {
                        this.SubscribeEndProcessEvent();
                        // IsEndProcessTargetType returns false for a null SelectedObject and for
                        // an empty type list, so with this flag false either case leaves the grid
                        // unrefreshed at setup.
                        if(!this.AllowRefreshOnLoadedByCondition && !IsEndProcessTargetType(this.AssociatedObject.SelectedObject)) 
                        {
                            isRefreshRequested = false ;
                        }
                    }

                    if (this.RefreshTrigger.HasFlag(RefreshTriggerOptions.SystemModeChanged))
                    {
                        this.SubscribeModeChangedEvent();
                    }

                    if(isRefreshRequested) {
                        Refresh();
                    }
                }
            }

            return;
        }

        protected override void OnCleanup()
        {
            this.RemoveAllTaggedDisposables();

            return;
        }

        private void SubscribeEndProcessEvent()
        {
            var tag = "MarkingDataManager_EndProcess";
            // Removing any listener under the same tag first keeps repeated setups from stacking
            // duplicate subscriptions.
            this.RemoveTaggedDisposable(tag);

            IDisposable listener = EventListenerFactory.CreateEndProcessEventListener(
                CommonFeatures.MarkingDataManager,
                this.OnMarkingDataManagerEndProcess);

            this.AddTaggedDisposable(tag, listener);

            return;
        }

        private void OnMarkingDataManagerEndProcess(object sender, EndProcessEventArgs e)
        {
            // A null set through a binding is treated like the empty default.
            var actionStates = this.EndProcessTargetActionStates ?? new ActionState[0];
            // Both filters must pass. For example, with states [X] and types [Foo], an event with
            // Action X whose Targets include an instance of a Foo subclass refreshes the grid,
            // while an event with Action Y does not, whatever its targets.
            if ((0 == actionStates.Length) || actionStates.Any(s => (s == e.Action)))
            {
                var endProcessTargetTypes = this.EndProcessTargetTypes ?? Type.EmptyTypes;
                bool isTargetType = false;
                if (0 == endProcessTargetTypes.Length)
                {
                    isTargetType = true;
                }
                else
                {
                    foreach (var type in endProcessTargetTypes)
                    {
                        // One matching target for any listed type is enough.
                        if (e.Targets.Any(t => (type.IsAssignableFrom(t.GetType()))))
                        {
                            isTargetType = true;
                            break;
                        }
                    }
                }
                if (isTargetType)
                {
                    this.Refresh();
                }
            }

            return;
        }

        private bool IsEndProcessTargetType(object obj)
        {
            if(obj == null) {
                return false ;
            }

            var endProcessTargetTypes = this.EndProcessTargetTypes ?? Type.EmptyTypes;
            return endProcessTargetTypes.Any(t=>(t.IsAssignableFrom(obj.GetType()))) ;
        }

        /// <summary>
        /// Uses the same tag-replace pattern as the end-process subscription; any mode change
        /// refreshes the grid without filtering.
        /// </summary>
        private void SubscribeModeChangedEvent()
        {
            var tag = "CredentialManager_ModeChanged";
            this.RemoveTaggedDisposable(tag);

            var listener = EventListenerFactory.CreateCredentialManagerModeChangedEventListener(this.OnCredentialManagerModeChanged);
            this.AddTaggedDisposable(tag, listener);

            return;
        }

        private void OnCredentialManagerModeChanged(object sender, EventArgs e)
        {
            this.Refresh();

            return;
        }
        /// <summary>
        /// Queued with BeginInvoke on the behavior's Dispatcher, so RefreshProperties runs later on
        /// that dispatcher rather than inside the caller. Nothing is queued while no grid is
        /// attached.
        /// </summary>
        private void Refresh()
        {
            if ((this.AssociatedObject != null) && (this.Dispatcher != null))
            {
                this.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        this.AssociatedObject.RefreshProperties();
                    }));
            }
        }
    }
}
