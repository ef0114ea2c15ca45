/*
 * Runs a process-wide publish/subscribe hub. Subscribe finds every ISubscriber<T> an object
 * implements and stores one weak reference to it under each closed interface type, so registering
 * does not keep the subscriber alive. Publish<T> takes the list for exactly ISubscriber<T> and
 * posts OnPublished for each live subscriber. It also drops references whose targets were
 * collected. One lock guards the map and all its lists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using LmCore.MarkingData;
using LmCore.MarkingEdit;

namespace LmCore.Utility
{
    public interface IEventAggregator
    {
        /// <summary>
        /// イベント購読登録
        /// </summary>
        /// <param name="subscriber">購読者。ISubscriber&lt;TEventType&gt;の継承が存在することが必要。</param>
        void Subsribe(object subscriber);

        /// <summary>
        /// イベント発行
        /// </summary>
        /// <typeparam name="TEventType">イベント・データ型</typeparam>
        /// <param name="e">TEventType型で表現されるイベント・データ</param>
        void Publish<TEventType>(TEventType e);
    }

    public class EventAggregator : IEventAggregator
    {
        private static EventAggregator instance;
        private readonly object lockThis = new object();
        /// <summary>
        /// One subscriber that implements two such interfaces appears in two lists with the same
        /// WeakReference.
        /// </summary>
        private readonly Dictionary<Type, List<WeakReference>> allSubsribers = new Dictionary<Type, List<WeakReference>>();

        [DebuggerStepThrough]
        private EventAggregator()
        {
        }

        [DebuggerStepThrough]
        public static EventAggregator GetInstance() => instance ?? (instance = new EventAggregator());

        public void Publish<TEventType>(TEventType e)
        {
            var targetSubsriberType = typeof(ISubscriber<>).MakeGenericType(typeof(TEventType));
            // Always returns a list, creating an empty entry for event types that nobody has
            // subscribed to yet.
            var subscribers = this.GetFilteredSubscribers(targetSubsriberType);
            if(subscribers != null)
            {
                var garbages = new List<WeakReference>();
                WeakReference[] snapshot;
                lock (this.lockThis)
                {
                    // The copy is taken under the lock, so delivery runs without holding it and
                    // Subscribe can add entries meanwhile.
                    snapshot = subscribers.ToArray();
                }
                foreach(var weakref in snapshot)
                {
                    // A derived event type reaches only subscribers of that exact type, because
                    // lookup is by the exact closed interface.
                    var target = (ISubscriber<TEventType>)weakref.Target;
                    if (target != null)
                    {
                        this.Publish<TEventType>(target, e);
                    }
                    else
                    {
                        garbages.Add(weakref);
                    }
                }

                // remove garbage subcribers.
                if (garbages.Any())
                {
                    lock (this.lockThis)
                    {
                        foreach(var weakref in garbages)
                        {
                            // Removal matches the WeakReference objects by reference.
                            subscribers.Remove(weakref);
                        }
                    }
                }
            }
        }

        public void Subsribe(object subscriber)
        {
            ThrowIf.Null(subscriber, nameof(subscriber));

            // Subscribing the same object twice adds a second weak reference, so it then receives
            // each event twice.
            lock (this.lockThis)
            {
                var iSubscribers = from i in subscriber.GetType().GetInterfaces()
                           where i.IsGenericType && (i.GetGenericTypeDefinition() == typeof(ISubscriber<>))
                           select i;

                var targetSubscriber = new WeakReference(subscriber);
                foreach(var type in iSubscribers)
                {
                    var subscribers = this.GetFilteredSubscribers(type);
                    subscribers.Add(targetSubscriber);
                }
            }
        }

        private void Publish<TEventType>(ISubscriber<TEventType> subscriber, TEventType e)
        {
            // Delivery is asynchronous. On a thread with a context, such as a UI thread, the
            // handler is queued to that context. Otherwise the default context posts it to the
            // thread pool. Either way, Publish returns before handlers run.
            var context = SynchronizationContext.Current ?? new SynchronizationContext();
            context.Post(s => subscriber.OnPublished(e),null);
        }

        private List<WeakReference> GetFilteredSubscribers(Type subsriberType)
        {
            List<WeakReference> subscribers = null;
            lock (this.lockThis)
            {
                if(! allSubsribers.TryGetValue(subsriberType, out subscribers))
                {
                    subscribers = new List<WeakReference>();
                    this.allSubsribers.Add(subsriberType, subscribers);
                }
            }
            return subscribers;
        }
    }
}
