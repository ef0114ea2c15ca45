using System;
using System.Threading;

namespace LmCore.Utility
{
    /// <summary>
    /// A <see langword="lock"/>-like helper object that provides additional flexibility when locking/unlocking,
    /// as well as a couple more useful utility methods for handling lock state.
    /// <para />
    /// If you just want to use a lock on a <see langword="object"/>, using this class instead provides
    /// the same behavior (via the <see cref="LockObject.WaitOne(Action)"/> method), however without
    /// the need to hold onto the <see langword="object"/> for the entire method's scope.
    /// </summary>
    public class LockObject
    {
        private readonly object internalLock;
        /// <summary>
        /// This flag is guarded by internalLock, not by the monitor on this, so reading IsLockHeld
        /// never waits on whoever holds the main lock.
        /// </summary>
        private bool isLockHeld;

        public LockObject()
        {
            internalLock = new object();
        }

        /// <summary>
        /// An active monitor that reports if the lock is currently being held.
        /// </summary>
        public bool IsLockHeld
        {
            get
            {
                lock (internalLock)
                {
                    return isLockHeld;
                }
            }
            private set
            {
                lock (internalLock)
                {
                    isLockHeld = value;
                }
            }
        }

        /// <summary>
        /// Performs a lock on the <see cref="LockObject"/> itself.
        /// <para />
        /// The associated <see cref="IsLockHeld"/> flag is updated to reflect
        /// the current lock state.
        /// </summary>
        public void Lock()
        {
            // This locks the instance itself, so lock(obj) on the same LockObject elsewhere
            // contends with it. The monitor is reentrant: a nested Lock on the same thread
            // succeeds, and the first Unlock clears the flag while the lock is still held.
            Monitor.Enter(this);
            IsLockHeld = true;
        }

        /// <summary>
        /// Releases the lock previously obtained by a corresponding call to
        /// either <see cref="Lock"/> or <see cref="WaitOne(Action)"/>.
        /// <para />
        /// The associated <see cref="IsLockHeld"/> flag is updated to reflect
        /// the current lock state.
        /// </summary>
        public void Unlock()
        {
            // The flag is cleared before the exit so that it cannot overwrite the true set by the
            // next thread that enters. The caller must own the monitor, or Monitor.Exit throws.
            IsLockHeld = false;
            Monitor.Exit(this);
        }

        /// <summary>
        /// Performs a lock on the <see cref="LockObject"/> itself, executes an <see cref="Action"/>,
        /// and then releases the lock.
        /// <para />
        /// The associated <see cref="IsLockHeld"/> flag is updated with the lock state.
        /// </summary>
        /// <param name="method"></param>
        public void WaitOne(Action method)
        {
            // A null action returns without taking the lock.
            if (method != null)
            {
                // Disposing the token releases the lock even if the action throws.
                using (this.Wait())
                {
                    method();
                }
            }
        }
    }

    /// <summary>
    /// Holds <see cref="LockObject"/> extension logic.
    /// </summary>
    public static class LockObjectExtension
    {
        /// <summary>
        /// Extension method for a <see cref="LockObject"/>, that provides enhanced
        /// locking/unlocking patterns via the <see langword="using"/> statement (however
        /// it is implemented).
        /// </summary>
        /// <param name="sync">The <see cref="LockObject"/> to hold a lock on.</param>
        /// <returns>Returns a <see cref="LockToken"/> that is responsable for releasing
        /// the lock held on the <see cref="LockObject"/>.</returns>
        public static IDisposable Wait(this LockObject sync) =>
            new LockToken(sync);

        /// <summary>
        /// Provides a <see langword="using"/>-like locking mechanism to be applied to a <see cref="LockObject"/>.
        /// 
        /// Responsible for unlocking the <see cref="LockObject"/> once the <see cref="LockToken"/> goes out
        /// of the scope of the <see langword="using"/> block.
        /// </summary>
        private sealed class LockToken : IDisposable
        {
            private LockObject mySync;

            /// <summary>
            /// Ctor.
            /// 
            /// Initializes a new instance of <see cref="LockToken"/> and obtains a lock on the
            /// passed in <see cref="LockObject"/>.
            /// </summary>
            /// <param name="sync">The <see cref="LockObject"/> to hold a lock on.</param>
            public LockToken(LockObject sync) 
            {
                mySync = sync;
                // With a null sync the token neither locks nor unlocks.
                mySync?.Lock();
            }

            /// <summary>
            /// Executed on <see langword="using"/> block exit (ok, <see cref="IDisposable"/> in general, if we're being
            /// accurate here) to release the lock from a <see cref="LockObject"/>.
            /// </summary>
            public void Dispose()
            {
                // Any exception from Unlock is swallowed, so Dispose never throws.
                try
                {
                    if (mySync != null)
                    {
                        mySync.Unlock();
                        // Clearing the reference makes a repeated Dispose a no-op, so each token
                        // releases at most once.
                        mySync = null;
                    }
                }
                catch 
                { }
            }
        }
    }
}
