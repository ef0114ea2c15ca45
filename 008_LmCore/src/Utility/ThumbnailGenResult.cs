/*
 * Carries the outcome of making a thumbnail: an image, error text and a status, each settable only
 * inside the assembly.
 */
using OpenCvSharp;

namespace LmCore.Utility
{
    public class ThumbnailGenResult
    {
        /// <summary>
        /// A single shared instance with status NoResult, a null thumbnail and empty error text,
        /// built once by the static constructor.
        /// </summary>
        internal static readonly ThumbnailGenResult NoResult;

        static ThumbnailGenResult()
        {
            NoResult = new ThumbnailGenResult(ThumbnailGenStatus.NoResult);
        }

        internal ThumbnailGenResult(ThumbnailGenStatus status)
        {
            Thumbnail    = null;
            ErrorMessage = string.Empty;

            Status       = status;
        }

        public System.Windows.Media.ImageSource Thumbnail    { get; internal set; }
        public string                           ErrorMessage { get; internal set; }
        public ThumbnailGenStatus               Status       { get; internal set; }
    }
}
