/*
 * Serializable base class for objects that report property changes. Derived setters call
 * SetPropertyValue, which stores the value and raises PropertyChanged only when the value differs,
 * after giving subclasses a hook to run first. It also supplies the standard Dispose pattern, with
 * a flag that makes repeated disposal do nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace LmCore.Utility
{
    [Serializable]
    public abstract class ObservableObject : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Not serialized, so a deserialized object starts with the flag false.
        /// </summary>
        [NonSerialized]
        protected bool disposed;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                try
                {
                }
                catch
                {
                }
                finally
                {
                    disposed = true;
                }
            }
        }

        /// <summary>
        /// The handler list is not serialized, so subscribers are neither saved nor restored and a
        /// deserialized object starts with none.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Sets the field and raises PropertyChanged; returns whether the value changed.
        /// </summary>
        protected bool SetPropertyValue<T>(T value, ref T field, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // Uses EqualityComparer<T>.Default, so a value equal by the type's own Equals counts
            // as no change and raises nothing.
            if (EqualityComparer<T>.Default.Equals(value, field))
            {
                // 同じ値なので何もしない
                return false;
            }

            field = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            var args = new PropertyChangedEventArgs(propertyName);
            // The hook runs before any handler, so overrides see each change first; it runs even
            // when there are no subscribers.
            OnBeforeRaisePropertyChanged(args);
            this.PropertyChanged?.Invoke(this, args);
        }

        [System.Diagnostics.Conditional("DEBUG")]
        [System.Diagnostics.DebuggerStepThrough]
        private void VerifyPropertyName(string propertyName)
        {
            // Verify that the property name matches a real,  
            // public, instance property on this object.
            var pd = PropertyNameHelper.GetPropertyDescriptor(this, propertyName);
            if (pd == null)
            {
                string msg = "Invalid property name: " + propertyName;
            }
        }

        protected virtual void OnBeforeRaisePropertyChanged(PropertyChangedEventArgs e)
        {
            // Do nothing
        }
    }
}
