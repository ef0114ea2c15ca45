/*
 * Draws nine alignment crosses over a corrected camera image, on a 3×3 grid of corners, edge
 * midpoints and center just inside the image's outer band. The band's width comes from two values:
 * the current machine parameters' camera image size and the fixed exterior-area size in
 * CameraManager. It is scaled to the displayed image width, and each cross is drawn by the
 * inherited DrawCrossOnSelectionPoint.
 */
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Utility;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZenlaLix.WPF.UserControls
{
    /// <summary>
    /// 補正画像上に位置合わせ用の十字ガイドを描画するAdorner。
    /// </summary>
    public class CorrectedImageGuideAdorner : FinderImageMarkingAreaPointAdorner
    {
        public CorrectedImageGuideAdorner(UIElement element) : base(element)
        {
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var image = AdornedElement as Image;
            // Machine parameters are read on each render, so a changed camera image size shows the
            // next time the adorner is drawn.
            MachineParameters machineParameters = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
            int cameraImageSize = machineParameters.CameraImageSize;
            int exteriorAreaSize = CameraManager.TRAPEZOID_IMAGE_EXTERIOR_AREA_SIZE;
            int totalSize = cameraImageSize + exteriorAreaSize * 2;

            // 外周領域を除いた範囲の四隅・辺の中央・中心に十字を描画する。
            double width = image?.Width ?? 0d;
            // The exterior band is scaled to the displayed width. Example: camera size 400 and
            // exterior size 50 give a total of 500, so a 250-wide image has margin 250 × 50 / 500
            // = 25. Crosses then sit at 25, 125 and 225.
            double margin = width * exteriorAreaSize / totalSize;
            double left = margin;
            double centerX = width / 2d;
            double right = width - margin;
            double top = margin;
            // Vertical positions are also taken from Width, so the grid is laid out as a square.
            double centerY = width / 2d;
            double bottom = width - margin;

            // Nothing is drawn unless the adorned element is an Image with a Source. Otherwise the
            // positions computed above from a zero width go unused.
            if (image != null && image.Source != null)
            {
                DrawCrossOnSelectionPoint(drawingContext, image, new Point(left, top));
                DrawCrossOnSelectionPoint(drawingContext, image, new Point(centerX, top));
                DrawCrossOnSelectionPoint(drawingContext, image, new Point(right, top));
                DrawCrossOnSelectionPoint(drawingContext, image, new Point(left, centerY));
                DrawCrossOnSelectionPoint(drawingContext, image, new Point(centerX, centerY));
                DrawCrossOnSelectionPoint(drawingContext, image, new Point(right, centerY));
                DrawCrossOnSelectionPoint(drawingContext, image, new Point(left, bottom));
                DrawCrossOnSelectionPoint(drawingContext, image, new Point(centerX, bottom));
                DrawCrossOnSelectionPoint(drawingContext, image, new Point(right, bottom));
            }
        }
    }
}
