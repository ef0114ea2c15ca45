// Stand-in for Microsoft.Xaml.Behaviors.Wpf (compile-only; WPF does not run here):
// Behavior and Behavior<T>, the objects attached to an element through Interaction.Behaviors.
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// Something that can be attached to one object at a time.
    /// </summary>
    public interface IAttachedObject
    {
        /// <summary>The object this is attached to, or null.</summary>
        DependencyObject AssociatedObject { get; }

        /// <summary>Attaches to the given object.</summary>
        void Attach(DependencyObject dependencyObject);

        /// <summary>Detaches from the associated object.</summary>
        void Detach();
    }

    /// <summary>
    /// A behavior attached to one element; derived classes hook the element in OnAttached and
    /// unhook it in OnDetaching.
    /// </summary>
    public abstract class Behavior : Animatable, IAttachedObject
    {
        private readonly Type associatedType;
        private DependencyObject associatedObject;

        internal Behavior(Type associatedType)
        {
            this.associatedType = associatedType;
        }

        /// <summary>The object this behavior is attached to, or null.</summary>
        protected DependencyObject AssociatedObject
        {
            get { ReadPreamble(); return associatedObject; }
        }

        DependencyObject IAttachedObject.AssociatedObject => AssociatedObject;

        /// <summary>Called after the behavior is attached.</summary>
        protected virtual void OnAttached()
        {
        }

        /// <summary>Called before the behavior is detached.</summary>
        protected virtual void OnDetaching()
        {
        }

        /// <summary>Attaches the behavior to the object; a behavior holds one object at a time.</summary>
        public void Attach(DependencyObject dependencyObject)
        {
            if (ReferenceEquals(dependencyObject, associatedObject))
            {
                return;
            }
            if (associatedObject != null)
            {
                throw new InvalidOperationException("The behavior is already attached to another object.");
            }
            if (dependencyObject != null && !associatedType.IsInstanceOfType(dependencyObject))
            {
                throw new InvalidOperationException($"The behavior cannot be attached to {dependencyObject.GetType()}.");
            }
            WritePreamble();
            associatedObject = dependencyObject;
            WritePostscript();
            OnAttached();
        }

        /// <summary>Detaches the behavior from its object.</summary>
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
    /// A behavior for elements of type T.
    /// </summary>
    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        /// <summary>Creates the behavior.</summary>
        protected Behavior() : base(typeof(T))
        {
        }

        /// <summary>The element this behavior is attached to, or null.</summary>
        protected new T AssociatedObject => (T)base.AssociatedObject;
    }
}
