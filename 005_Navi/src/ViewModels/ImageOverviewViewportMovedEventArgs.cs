using System;
using System.Windows;
using System.Windows.Media.Media3D;

using LmCore.MarkingData;
using LmCore.Utility;

namespace Navi.ViewModels
{
    /// <summary>
    /// <see cref="ImageOverviewViewportMovedEventHandler"/> メソッドのためのデータを
    /// 提供します。
    /// </summary>
    public class ImageOverviewViewportMovedEventArgs : EventArgs
    {
        /// <summary>
        /// <see cref="ImageOverviewViewportMovedEventArgs"/> の
        /// 新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="dcsMoveX">
        /// X 方向の移動量。単位はマーカー座標系。
        /// </param>
        /// <param name="dcsMoveY">
        /// Y 方向の移動量。単位はマーカー座標系。
        /// </param>
        public ImageOverviewViewportMovedEventArgs(double dcsMoveX, double dcsMoveY)
        {
            // Both values are fixed at construction and cannot be changed by handlers, since the
            // setters are private.
            this.DcsMoveX = dcsMoveX;
            this.DcsMoveY = dcsMoveY;
        }

        /// <summary>
        /// X 方向の移動量（単位はマーカー座標系）を取得します。
        /// </summary>
        public double DcsMoveX { get; private set; }

        /// <summary>
        /// Y 方向の移動量（単位はマーカー座標系）を取得します。
        /// </summary>
        public double DcsMoveY { get; private set; }
    }
}
