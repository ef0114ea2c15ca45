/*
 * Converts rectangles in work coordinates into integer display-pixel ranges for derived renderers.
 * The constructor fixes the scale and pixel offset for the object's lifetime and derives the
 * pixel-per-micrometre factor once. CalcDrawScope then applies that factor and the offset to every
 * rectangle it is given.
 */
using System;
using System.Windows;

namespace LmCore.DrawingMedia
{
    // GeometryMaker クラスは、表示スケールと表示オフセットに基づいて、
    // 作業座標系の領域を表示座標系の画素位置に変換する基底クラスです。
    // 画素位置は実数で計算し、四捨五入して整数の画素数にします。
    public abstract class GeometryMaker : IDisposable
    {
        private bool _isDisposed;

        private readonly double _scale;  // 表示スケール [ display pixel / mm ]
        private readonly Point _offset; // 表示オフセット [ display pixel ]
        private readonly double _pxPerUm;//画素／μm

        protected GeometryMaker(double scale, Point offset)
        {
            _scale = scale;
            _offset = offset;
            // pixel-per-micrometer
            _pxPerUm = DisplayScaleConverter.ToPxPerUm(scale);
        }

        protected double Scale
        {
            get { return _scale; }
        }

        protected Point Offset
        {
            get { return _offset; }
        }

        protected double PxPerUm
        {
            get { return _pxPerUm; }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this); // ファイナライズ（確保されたリソースを開放する遅延処理）要求を通知
        }

        private void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }
            _isDisposed = true;
            try
            {
            }
            catch
            {
            }
        }

        #region メソッド「先行処理が必要なプロパティなどの計算」

        // 作業座標系の矩形から表示座標系の描画範囲（画素）を計算する
        protected void CalcDrawScope(
            Rect baseRect,
            out int dcsWidth, out int dcsHeight,
            out int dcsLeft, out int dcsRight, out int dcsTop, out int dcsBottom)
        {
            // Sizes are rounded first, and right and bottom are then built from the rounded left
            // and top, so right − left always equals width. Example with PxPerUm 0.5 and Offset
            // (400, 300): a rect at X 100, Y 200, size 300 × 50 gives width 150, height 25, left
            // 450, right 600, top 200 and bottom 225. Math.Round rounds halves to even.
            dcsWidth = (int)Math.Round(baseRect.Width * PxPerUm);
            dcsHeight = (int)Math.Round(baseRect.Height * PxPerUm);

            dcsLeft = (int)(Math.Round(baseRect.X * PxPerUm) + Offset.X);
            dcsRight = dcsLeft + dcsWidth;
            // Y is negated because work Y grows upward and display Y grows downward. The (int)
            // cast drops any fractional part of the offset.
            dcsTop = (int)(Math.Round(-baseRect.Y * PxPerUm) + Offset.Y);
            dcsBottom = dcsTop + dcsHeight;
        }

        #endregion
    }
}
