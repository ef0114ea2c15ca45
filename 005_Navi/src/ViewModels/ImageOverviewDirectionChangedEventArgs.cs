using LmCore;
using LmCore.MarkingData;
using System;

namespace Navi.ViewModels
{
    /// <summary>
    /// <see cref="ImageOverviewDirectionChangedEventHandler"/> メソッドのためのデータを
    /// 提供します。
    /// </summary>
    public class ImageOverviewDirectionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// <see cref="ImageOverviewDirectionChangedEventArgs"/> の
        /// 新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="mode">
        /// 2D/3D モード。
        /// </param>
        /// <param name="direction">
        /// 方向。
        /// </param>
        public ImageOverviewDirectionChangedEventArgs(
            FlyingModeOptions mode,
            FlyingDirectionOptions direction)
        {
            // Both values are fixed at construction and cannot be changed by handlers, since the
            // setters are private.
            this.Mode = mode;
            this.Direction = direction;
        }

        /// <summary>
        /// 2D/3D モードを取得します。
        /// </summary>
        public FlyingModeOptions Mode { get; private set; }

        /// <summary>
        /// 方向を取得します。
        /// </summary>
        public FlyingDirectionOptions Direction { get; private set; }
    }
}
