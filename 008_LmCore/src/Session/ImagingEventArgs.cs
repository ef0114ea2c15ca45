/*
 * Defines two event-argument types that carry raw camera image bytes. One holds three arrays for
 * an undistorted capture; the other holds the trapezoid-corrected image. Both store the array
 * references they receive, so later changes to those arrays by the caller show through the
 * properties.
 */
using System;

namespace LmCore.Session
{
    /// <summary>
    /// 加工デバイスからキャプチャ画像が補正済みの状態で取得されたときに発生するイベントの引数です。
    /// </summary>
    public class CameraUndistortedImageGotEventArgs : EventArgs
    {
        /// <summary>
        /// 歪補正済みのオリジナル キャプチャ画像を直接表すバイト列を取得します。
        /// </summary>
        public Byte[] SourceImageBytes { get; private set; }

        /// <summary>
        /// 歪補正処理のソースとなる、歪補正前のキャプチャ画像を直接表すバイト列を取得します。
        /// </summary>
        public Byte[] TargetImageBytes { get; private set; }

        /// <summary>
        /// 歪補正処理の結果のソースとなるキャプチャ画像を直接表すバイト列を取得します。
        /// </summary>
        public Byte[] TempTargetImageBytes { get; private set; }

        #region Constructor

        /// <summary>
        /// <see cref="CameraUndistortedImageGotEventArgs"/>クラスのインスタンスを作成します。
        /// </summary>
        /// <param name="sourceBytes">歪補正済みのオリジナル キャプチャ画像を直接表すバイト列。</param>
        /// <param name="targetBytes">歪補正処理のソースとなる、歪補正前のキャプチャ画像を直接表すバイト列。</param>
        /// <param name="tempTargetBytes">歪補正処理の結果のソースとなるキャプチャ画像を直接表すバイト列。</param>
        public CameraUndistortedImageGotEventArgs(Byte[] sourceBytes, Byte[] targetBytes, Byte[] tempTargetBytes)
        {
            // Each argument maps to the property with the matching position. Null arrays are
            // stored as given.
            SourceImageBytes = sourceBytes;
            TargetImageBytes = targetBytes;
            TempTargetImageBytes = tempTargetBytes;
        }

        #endregion
    }

    /// <summary>
    /// キャプチャ画像の視野歪補正が行われた結果が取得されたときに発生するイベントのデータです。
    /// </summary>
    public class CameraCapturedImageTransformedEventArgs : EventArgs
    {
        /// <summary>
        /// 視野歪補正が行われた台形補正済みのキャプチャ画像を直接表すバイト列を取得します。
        /// </summary>
        public Byte[] TrapezoidImageBytes { get; private set; }

        #region Constructor

        /// <summary>
        /// <see cref="CameraCapturedImageTransformedEventArgs"/>クラスのインスタンスを作成します。
        /// </summary>
        /// <param name="trapizoidBytes">視野歪補正が行われた台形補正済みのキャプチャ画像。</param>
        public CameraCapturedImageTransformedEventArgs(Byte[] trapizoidBytes)
        {
            // The trapizoidBytes argument becomes TrapezoidImageBytes, with the same reference and
            // no check.
            TrapezoidImageBytes = trapizoidBytes;
        }

        #endregion
    }
}
