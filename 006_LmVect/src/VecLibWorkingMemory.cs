using System;
using System.Runtime.InteropServices;

namespace LmVect {
    /// <summary>
    /// Wrapper class for injecting high speed memory to VectorEngine
    /// </summary>
    public class VecLibWorkingMemory {
        /// <summary>
        /// Size of memory to allocate (16MB)
        /// </summary>
        private const long DEFAULT_MEM_SIZE = 16 * 1024 * 1024;

        /// <summary>
        /// Size of memory to allocate (16MB)
        /// </summary>
        private static readonly uint memSize = (uint)DEFAULT_MEM_SIZE;

        /// <summary> Memory region pinned from being handled by managed TLAB</summary>
        private static readonly byte[] mem = new byte[DEFAULT_MEM_SIZE];

        /// <summary>Pined GCHandle in use</summary>
        private readonly GCHandle? _handle = null;

        /// <summary>
        /// Initializes a instance that holds GCHandle
        /// </summary>
        /// <param name="handle">GCHandle pined from being handled by managed TLAB</param>
        private VecLibWorkingMemory(GCHandle? handle) {
            // Null means no handle is held; Rent always passes one.
            this._handle = handle;
        }

        /// <summary>
        /// Pined general-purpose memory region in native code
        /// </summary>
        /// <returns>Instance that represents memory rent to VectorEngine</returns>
        /// <remarks>
        /// Using 'using' to enforce elimination of any use of allocated memory
        /// </remarks>
        public static IDisposable Rent() {
            // Poka-yoke
            VectorEngine.EnsureVersion();

            // 1. Pin affected memory locations to avoid GC compaction
            var handle = GCHandle.Alloc(mem, GCHandleType.Pinned);

            // If Initialize throws, the handle is freed before rethrowing so the shared array is
            // not left pinned with no owner to release it.
            try {
                VectorEngine.Initialize(handle.AddrOfPinnedObject(), memSize);
            }
            catch {
                // void Free() throws nothing
                handle.Free();
                // For catch block to rethrow exception
                throw;
            }

            // From here the array stays pinned until the returned object is disposed, so the
            // engine may rely on the address only until then.
            var instance = new VecLibWorkingMemory(handle);

            // 2. Return the instance that will cover calls to VectorEngine::Initialize
            return new RentReleaser(instance);
        }

        /// <summary>
        /// Release the memory region pinned from managed code by GCHandle
        /// </summary>
        /// <remarks>
        /// If it throws, managed memory may not be released.
        /// </remarks>
        private void ReleaseHandle() {
            // A null handle means nothing was pinned, so there is nothing to free.
            if (this._handle == null) {
                return;
            }

            // Freeing the same handle twice throws InvalidOperationException, so this must run at
            // most once per handle; RentReleaser keeps that rule.
            this._handle.Value.Free();
        }

        /// <summary>
        /// Release memory rent
        /// </summary>
        /// <remarks>
        /// Will normally avoid GC finalization including quick release of GCHandle
        /// if implicitly released, subsequent call to its method thus repeated release
        /// is NOP
        /// </remarks>
        private sealed class RentReleaser : IDisposable {
            /// <summary>
            /// Target of release in following Dispose()
            /// </summary>
            /// <remarks>
            /// This not only holds a reference to your resource, which means you could easily
            /// get yourself into trouble. Once you have a reference to the instance referring
            /// to the resource, null out this field in Dispose.
            /// </remarks>
            private VecLibWorkingMemory _toRelease;

            /// <summary>
            /// whether Dispose() is called
            /// </summary>
            private bool _disposed;

            /// <summary>
            /// Initializes an instance that forwards IDisposable.Dispose()
            /// calls to VecLibWorkingMemory::ReleaseHandle()
            /// </summary>
            /// <param name="toRelease">VecLibWorkingMemory instance to be
            /// forwarded</param>
            internal RentReleaser(VecLibWorkingMemory toRelease) {
                this._toRelease = toRelease;
            }

            /// <summary>
            /// Implements the interface contract IDisposable::Dispose()
            /// by releasing the handle and allowing the gabage collector
            /// to skip calling finalizer
            /// </summary>
            /// <remarks>
            /// This method is called once once.
            /// Method name required by the contract.
            /// </remarks>
            public void Dispose() {
                this.Dispose(disposing: true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Expected to be called by the client through IDisposable
            /// </summary>
            /// <param name="disposing">whether this method is called
            /// because it is deterministally destroyed</param>
            /// <remarks>
            /// Always passes true whether this method is called once
            /// or more.
            /// </remarks>
            void Dispose(bool disposing) {
                // Repeated Dispose calls return here, so the handle is freed at most once.
                if (this._disposed) {
                    return;
                }

                try {
                    if (disposing) {
                        // Allow garbage collection of VecLibWorkingMemory instance
                        this._toRelease?.ReleaseHandle();
                        // Dropping the reference makes any later call a no-op and lets the
                        // instance be collected.
                        this._toRelease = null;
                    }

                    // Set only after the release succeeded; the catch below sets it too, so a
                    // failed Free is never retried.
                    this._disposed = true;
                }
                catch {
                    // Exception may occur in void GCHandle::Free() and not set
                    // instance fields to appropriate value
                    // To avoid unfavorable double free, mark it as disposed
                    this._disposed = true;
                }
            }

            // No destructor (interior finalizer?) is necessary
        }
    }
}
