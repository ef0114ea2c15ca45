/*
 * Keeps its own copies of OpenCV Mat images so that the caller can go on reusing or disposing its
 * frames. Capture clones each image into a new Mat that this object owns. ClearCapturedImages or
 * Dispose releases all of those copies.
 */
using System;
using System.Collections.Generic;
using OpenCvSharp;

namespace LmCore.Utility {
    /// <summary>
    /// カメラ画像のキャプチャを保持します。
    /// </summary>
    internal class CameraImageCapture : IDisposable {
        private bool _disposed = false;

        private readonly List<Mat> _capturedImages = new List<Mat>();

        /// <summary>
        /// 指定された画像の複製を保持します。
        /// </summary>
        internal void Capture(Mat image) {
            var copy = new Mat();
            // With a null mask, CopyTo copies the whole image, so later writes to the caller's Mat
            // do not reach the stored copy.
            image.CopyTo(copy, null);
            _capturedImages.Add(copy);
        }

        internal int CountCapturedImages() {
            return _capturedImages.Count;
        }

        /// <summary>
        /// 保持している画像をすべて破棄します。
        /// </summary>
        internal void ClearCapturedImages() {
            // The list is emptied before disposing, and each Dispose failure is swallowed, so no
            // disposed Mat stays listed.
            var images = _capturedImages.ToArray();
            _capturedImages.Clear();
            foreach (var image in images) {
                try {
                    image.Dispose();
                }
                catch {
                }
            }
        }

        internal IEnumerable<Mat> CapturedImages() {
            // Returns a snapshot array, so clearing the list later does not change what the caller
            // iterates; the Mat objects themselves are shared.
            return _capturedImages.ToArray();
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing) {
            if (_disposed) { return; }

            try {
                if (disposing) {
                    ClearCapturedImages();
                }
            }
            catch {
                return;
            }
            finally {
                _disposed = true;
            }
        }
    }
}
