using System;
using System.Windows;
using System.Windows.Media;

namespace LmCore.DrawingMedia
{
    /// <summary>
    /// 描画コンテキストのインターフェース定義を表します。
    /// </summary>
    internal interface IDrawingContext : IDisposable
    {
        /// <summary>
        /// クリッピング領域を指定します。
        /// </summary>
        /// <param name="clipGeometry">クリッピング領域</param>
        void PushClip(Geometry clipGeometry);

        /// <summary>
        /// 変換を指定します。
        /// </summary>
        /// <param name="transform">変換</param>
        void PushTransform(Transform transform);

        /// <summary>
        /// クリッピング領域, 変換を解除します。
        /// </summary>
        void Pop();

        /// <summary>
        /// 直線を描画します。
        /// </summary>
        /// <param name="pen">ペン</param>
        /// <param name="point0">始点位置(単位:mm)</param>
        /// <param name="point1">終点位置(単位:mm)</param>
        void DrawLine(Pen pen, Point point0, Point point1);

        /// <summary>
        /// 長方形を描画します。
        /// </summary>
        /// <param name="brush">ブラシ</param>
        /// <param name="pen">ペン</param>
        /// <param name="rectangle">描画矩形(単位:mm)</param>
        void DrawRectangle(Brush brush, Pen pen, Rect rectangle);

        /// <summary>
        /// 円/楕円を描画します。
        /// </summary>
        /// <param name="brush">ブラシ</param>
        /// <param name="pen">ペン</param>
        /// <param name="center">中心位置(単位:mm)</param>
        /// <param name="radiusX">半径X(単位:mm)</param>
        /// <param name="radiusY">半径Y(単位:mm)</param>
        void DrawEllipse(Brush brush, Pen pen, Point center, double radiusX, double radiusY);

        /// <summary>
        /// ジオメトリを描画します。
        /// </summary>
        /// <param name="brush">ブラシ</param>
        /// <param name="pen">ペン</param>
        /// <param name="geometry">ジオメトリ(単位:mm)</param>
        void DrawGeometry(Brush brush, Pen pen, Geometry geometry);

        /// <summary>
        /// ビットマップデータを描画します。
        /// </summary>
        /// <param name="imageSource">ビットマップデータ</param>
        /// <param name="rectangle">描画矩形(単位:mm)</param>
        void DrawImage(ImageSource imageSource, Rect rectangle);

        /// <summary>
        /// 円弧を描画します。
        /// </summary>
        /// <param name="pen">ペン</param>
        /// <param name="st">始点</param>
        /// <param name="end">終点</param>
        /// <param name="size">楕円の縦横サイズ</param>
        /// <param name="isOver">大きな円弧にするかどうか</param>
        /// <param name="isCW">時計回りかどうか</param>
        void DrawArc(Pen pen, Point st, Point end, Size size, bool isOver, bool isCW);

        /// <summary>
        /// 十字を描画します。
        /// </summary>
        /// <param name="pen">ペン</param>
        /// <param name="center">中心位置(単位:mm)</param>
        /// <param name="length">十字のサイズ</param>
        void DrawCross(Pen pen, Point center, double length);

        /// <summary>
        /// 文字列を描画します。
        /// </summary>
        /// <param name="pen">ペン</param>
        /// <param name="text">文字列</param>
        /// <param name="fontSize">フォントサイズ(単位:mm)</param>
        /// <param name="position">描画位置(単位:mm)</param>
        /// <param name="alignment">文字揃え位置</param>
        void DrawText(Pen pen, string text, double fontSize, Point position, TextAlignment? alignment);
    }
}
