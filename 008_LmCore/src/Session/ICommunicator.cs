/*
 * Disposable byte-stream connection contract with timeouts, open and close.
 */
using System;

namespace LmCore.Session {

    /// <remarks>
    /// PipeSamplingLaser.Core.SessionのICommunicator相当
    /// </remarks>
    public interface ICommunicator : IDisposable {

        int ReadTimeout { get; set; }

        int WriteTimeout { get; set; }

        Boolean IsOpen { get; }

        void Close();

        Boolean Open();

        /// <summary>
        /// Buffer, offset and size give the slice; unlike Write, returns an int.
        /// </summary>
        int Read(Byte[] buffer, int offset, int size);

        void Write(Byte[] buffer, int offset, int size);
    }
}
