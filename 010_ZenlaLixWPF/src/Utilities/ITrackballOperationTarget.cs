using System;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using Navi.Media3D;
using Navi.ViewModels;

namespace ZenlaLix.WPF.Utilities
{
    /// <summary>
    /// 3D ビューポートのトラックボール操作に関るメソッドやプロパティを定義します。
    /// </summary>
    interface ITrackballOperationTarget
    {
        /// <summary>
        /// 操作対象の 3D ビューポートを供給する
        /// </summary>
        Viewport3D GetViewport3D();

        /// <summary>
        /// ズーム・トゥ・フィットの対象となる <see cref="Visual3D"/> とビジュアルが有効かどうかを判定する <see cref="Predicate{T}"/> を取得する
        /// </summary>
        Tuple<Visual3D, Predicate<Visual3D>> GetZoomToFitTarget(TrackballOperationInfo info, TrackballOperationType type);
    }
}
