/*
 * Scopes a make-vector operation as a disposable object: the first Dispose call raises the
 * completed event through the publisher given at construction. Wrapping the work in a using block
 * therefore signals completion when the block exits.
 */
using System;
using Microsoft.Win32;
using System.Windows;
using System.Drawing.Printing;

namespace LmCore.Utility
{
    public class MakeVectorContext : IDisposable
    {
        private readonly IMakeVectorCompletedEventPublisher publisher;

        private bool disposed;

        public MakeVectorContext()
            : this(null)
        {
        }

        public MakeVectorContext(IMakeVectorCompletedEventPublisher eventPublisher)   
        {
            publisher = eventPublisher;
            this.BeginMake();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        private void Dispose(bool disposing)
        {
            // The disposed flag makes the event fire at most once. Because the flag is set in
            // finally, a failed EndMake is not retried, and any exception it throws is discarded.
            if (!disposed)
            {

                try
                {
                    if (disposing == true)
                    {
                        this.EndMake();
                    }
                }
                catch { }
                finally
                {
                    disposed = true;
                }
            }
        }

        private void BeginMake()
        {
            var publisher1=publisher;
        }

        private void EndMake()
        {
            // An object built with the parameterless constructor has no publisher, so disposing it
            // raises nothing.
            if (publisher == null)
            {
                return;
            }

            publisher.RaiseMakeVectorCompletedEvent(this, EventArgs.Empty);
        }
    }
}
