/*
 * Keeps one service object per type key in a process-wide instance that is created on first use.
 * Register replaces any earlier entry for the same key, and GetService throws an
 * ApplicationException when there is none.
 */
using System;
using System.Collections.Generic;

namespace LmCore.Utility {
    public class ServiceLocator : IServiceLocator {
        private static readonly object g_syncRoot = new object();
        private readonly IDictionary<Type, object> services;
        private static volatile ServiceLocator g_instance;

        public static IServiceLocator Instance
        {
            get {
                return GetInstance();
            }
        }

        internal ServiceLocator() {
            this.services = new Dictionary<Type, object>();
        }

        /// <summary>
        /// Double-checked locking: the volatile field lets the unlocked first check see a fully
        /// constructed instance, and the second check inside the lock stops two threads from both
        /// creating one.
        /// </summary>
        private static IServiceLocator GetInstance() {
            if (null == g_instance) {
                lock (g_syncRoot) {
                    if (null == g_instance) {
                        g_instance = new ServiceLocator();
                    }
                }
            }
            return g_instance;
        }

        public T GetService<T>() {
            object service;
            // The key is the generic argument, not the runtime type, so a service registered
            // through Register<IFoo> is found only through GetService<IFoo>.
            if (!(this.services.TryGetValue(typeof(T), out service))) {
                throw new ApplicationException("指定されたサービスは登録されていません。");
            }
            return (T)service;
        }

        public void Register<T>(T service) {
            if (this.services.ContainsKey(typeof(T))) {
                this.services.Remove(typeof(T));
            }
            this.services.Add(typeof(T), service);
        }

        public void Release<T>() {
            if (this.services.ContainsKey(typeof(T))) {
                this.services.Remove(typeof(T));
            }
        }

        public bool IsRegistered<T>() {
            return this.services.ContainsKey(typeof(T));
        }

    }
}
