// Stand-in for Microsoft.Xaml.Behaviors.Wpf (compile-only; WPF does not run here):
// TriggerBase and TriggerAction, the trigger/action pairs set through Interaction.Triggers.
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// An action run by a trigger.
    /// </summary>
    public abstract class TriggerAction : Animatable, IAttachedObject
    {
        private readonly Type associatedType;
        private DependencyObject associatedObject;

        internal TriggerAction(Type associatedType)
        {
            this.associatedType = associatedType;
        }

        /// <summary>The object this action is attached to, or null.</summary>
        protected DependencyObject AssociatedObject
        {
            get { ReadPreamble(); return associatedObject; }
        }

        DependencyObject IAttachedObject.AssociatedObject => AssociatedObject;

        /// <summary>Runs the action if it is attached.</summary>
        internal void CallInvoke(object parameter)
        {
            if (associatedObject != null)
            {
                Invoke(parameter);
            }
        }

        /// <summary>Does the work of the action.</summary>
        protected abstract void Invoke(object parameter);

        /// <summary>Called after the action is attached.</summary>
        protected virtual void OnAttached()
        {
        }

        /// <summary>Called before the action is detached.</summary>
        protected virtual void OnDetaching()
        {
        }

        /// <summary>Attaches the action to the object.</summary>
        public void Attach(DependencyObject dependencyObject)
        {
            if (ReferenceEquals(dependencyObject, associatedObject))
            {
                return;
            }
            if (dependencyObject != null && !associatedType.IsInstanceOfType(dependencyObject))
            {
                throw new InvalidOperationException($"The action cannot be attached to {dependencyObject.GetType()}.");
            }
            WritePreamble();
            associatedObject = dependencyObject;
            WritePostscript();
            OnAttached();
        }

        /// <summary>Detaches the action from its object.</summary>
        public void Detach()
        {
            OnDetaching();
            WritePreamble();
            associatedObject = null;
            WritePostscript();
        }

        /// <inheritdoc/>
        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    /// <summary>
    /// An action for elements of type T.
    /// </summary>
    public abstract class TriggerAction<T> : TriggerAction where T : DependencyObject
    {
        /// <summary>Creates the action.</summary>
        protected TriggerAction() : base(typeof(T))
        {
        }

        /// <summary>The element this action is attached to, or null.</summary>
        protected new T AssociatedObject => (T)base.AssociatedObject;
    }

    /// <summary>
    /// The actions of one trigger; each is attached to the trigger's object.
    /// </summary>
    public sealed class TriggerActionCollection : AttachableCollection<TriggerAction>
    {
        /// <inheritdoc/>
        protected override Freezable CreateInstanceCore()
        {
            return new TriggerActionCollection();
        }
    }

    /// <summary>
    /// A trigger that runs its actions when something happens on its object.
    /// </summary>
    [ContentProperty("Actions")]
    public abstract class TriggerBase : Animatable, IAttachedObject
    {
        private readonly Type associatedType;
        private DependencyObject associatedObject;
        private readonly TriggerActionCollection actions = new TriggerActionCollection();

        internal TriggerBase(Type associatedType)
        {
            this.associatedType = associatedType;
        }

        /// <summary>The actions run by this trigger.</summary>
        public TriggerActionCollection Actions => actions;

        /// <summary>The object this trigger is attached to, or null.</summary>
        protected DependencyObject AssociatedObject
        {
            get { ReadPreamble(); return associatedObject; }
        }

        DependencyObject IAttachedObject.AssociatedObject => AssociatedObject;

        /// <summary>Runs every action with the parameter.</summary>
        protected void InvokeActions(object parameter)
        {
            foreach (TriggerAction action in actions)
            {
                action.CallInvoke(parameter);
            }
        }

        /// <summary>Called after the trigger is attached.</summary>
        protected virtual void OnAttached()
        {
        }

        /// <summary>Called before the trigger is detached.</summary>
        protected virtual void OnDetaching()
        {
        }

        /// <summary>Attaches the trigger and its actions to the object.</summary>
        public void Attach(DependencyObject dependencyObject)
        {
            if (ReferenceEquals(dependencyObject, associatedObject))
            {
                return;
            }
            if (dependencyObject != null && !associatedType.IsInstanceOfType(dependencyObject))
            {
                throw new InvalidOperationException($"The trigger cannot be attached to {dependencyObject.GetType()}.");
            }
            WritePreamble();
            associatedObject = dependencyObject;
            WritePostscript();
            actions.Attach(dependencyObject);
            OnAttached();
        }

        /// <summary>Detaches the trigger and its actions.</summary>
        public void Detach()
        {
            OnDetaching();
            WritePreamble();
            associatedObject = null;
            WritePostscript();
            actions.Detach();
        }

        /// <inheritdoc/>
        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    /// <summary>
    /// A trigger for elements of type T.
    /// </summary>
    public abstract class TriggerBase<T> : TriggerBase where T : DependencyObject
    {
        /// <summary>Creates the trigger.</summary>
        protected TriggerBase() : base(typeof(T))
        {
        }

        /// <summary>The element this trigger is attached to, or null.</summary>
        protected new T AssociatedObject => (T)base.AssociatedObject;
    }
}
