using System.Threading;

namespace LmCore.Utility
{
    /// <summary>
    /// One cancellation check over either a background worker's context or a
    /// <see cref="CancellationTokenSource"/>.
    /// </summary>
    public class CancellationTokenProxy
    {
        private readonly BwDoWorkEventContext _bwContext;
        private readonly CancellationTokenSource _tokenSource;

        public CancellationTokenProxy(BwDoWorkEventContext bwContext)
        {
            _bwContext = bwContext;
        }

        public CancellationTokenProxy(CancellationTokenSource tokenSource)
        {
            _tokenSource = tokenSource;
        }

        /// <summary>
        /// True once the worker or the token source asked for cancellation. With neither it is
        /// always false.
        /// </summary>
        public bool IsCancel()
        {
            return (_bwContext?.IsCancel() ?? false) || (_tokenSource?.IsCancellationRequested ?? false);
        }
    }
}
