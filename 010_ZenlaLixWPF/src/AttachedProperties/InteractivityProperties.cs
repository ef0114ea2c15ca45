/*
 * Lets a whole collection of behaviors be assigned as one attached property value and copies it
 * into the element's Interaction.Behaviors. On each change, every target behavior whose type
 * matches a behavior in the old collection is removed, and then a clone of each behavior in the
 * new collection is added, so the assigned collection itself is never attached.
 * InteractivityBehaviorCollection is the value type, and its CreateInstanceCore keeps Freezable
 * copies of it that same type.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using LmCore.MarkingData;

using Fluent;
using LmCore.Utility;
using Microsoft.Xaml.Behaviors;
using Livet;
using Livet.EventListeners.WeakEvents;
using Microsoft.Win32;

namespace ZenlaLix.WPF.AttachedProperties
{
    public class InteractivityProperties
    {
        /// <summary>
        /// Behaviorsプロパティのプロパティを表します。
        /// </summary>
        public static readonly DependencyProperty BehaviorsProperty
            = DependencyProperty.RegisterAttached("Behaviors", typeof(InteractivityBehaviorCollection),
                typeof(InteractivityProperties), new PropertyMetadata(null, OnBehaviorsPropertyChanged));

        public static InteractivityBehaviorCollection GetBehaviors(DependencyObject o)
        {
            return (InteractivityBehaviorCollection)o.GetValue(BehaviorsProperty);
        }

        public static void SetBehaviors(DependencyObject o, InteractivityBehaviorCollection value)
        {
            o.SetValue(BehaviorsProperty, value);
        }

        private static void OnBehaviorsPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            // Assigning the same collection instance again is a no-op, so the target's behaviors
            // are left as they are.
            if (o is null || Equals(e.OldValue, e.NewValue))
            {
                return;
            }

            var target = Interaction.GetBehaviors(o);
            if (target is null)
            {
                return;
            }

            // Removal goes by type, not by instance. If the old collection held one behavior of
            // type X, every X in the target is removed, including any attached there by other
            // means.
            if (e.OldValue is InteractivityBehaviorCollection oldBehaviors)
            {
                foreach (var oldBehavior in oldBehaviors)
                {
                    var type = oldBehavior.GetType();
                    var existings = target.Where(current => current.GetType() == type).ToArray();
                    foreach (var existing in existings)
                    {
                        target.Remove(existing);
                    }
                }
            }

            if (e.NewValue is InteractivityBehaviorCollection newBehaviors)
            {
                foreach (var item in newBehaviors)
                {
                    // A clone is added instead of the item so each element gets its own copy,
                    // because one Behavior instance can be attached to only one object at a time.
                    var clone = item.Clone() as Behavior;
                    target.Add(clone);
                }
            }
        }
    }

    /// <summary>
    /// Interaction.Behaviorsのコレクションクラスです。
    /// </summary>
    public class InteractivityBehaviorCollection : System.Windows.FreezableCollection<Behavior>
    {
        /// <summary>
        /// DefaultConstructor
        /// </summary>
        public InteractivityBehaviorCollection() : base() { }
    
        /// <summary>
        /// Initialize Constructor
        /// </summary>
        /// <param name="collection"></param>
        public InteractivityBehaviorCollection(IEnumerable<Behavior> collection) : base(collection) { }
    
        /// <summary>
        /// Initialize Constructor
        /// </summary>
        /// <param name="capacity"></param>
        public InteractivityBehaviorCollection(int capacity) : base(capacity) { }
    
        /// <summary>
        /// Freezable copies and clones are created through this method. Without the override, a
        /// copy would be a plain FreezableCollection and would fail the
        /// InteractivityBehaviorCollection pattern checks in OnBehaviorsPropertyChanged.
        /// </summary>
        protected override System.Windows.Freezable CreateInstanceCore()
        {
            return new InteractivityBehaviorCollection();
        }
    }
}
