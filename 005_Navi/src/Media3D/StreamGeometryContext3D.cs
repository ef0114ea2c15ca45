/*
 * Appends figures and segments to a FrugalPathGeometry3D in stream-geometry style. BeginFigure
 * adds a new figure to the geometry's Figures. LineTo and BezierTo attach their segments to the
 * last figure, so a figure must be begun first; otherwise they do nothing. The geometry is only
 * referenced: Dispose and Close drop the reference without altering it, and every later call
 * becomes a no-op, which leaves the built geometry with the caller.
 */
using System;
using System.Linq;
using System.Windows.Media.Media3D;

namespace Navi.Media3D
{
    /// <summary>
    /// 3次元ベクトルの描画処理が使用するジオメトリ設定コンテキストクラス
    /// </summary>
    public class StreamGeometryContext3D : IDisposable
    {
        private bool _disposed;
        /// <summary>
        /// A non-owning reference; it is cleared on disposal.
        /// </summary>
        private FrugalPathGeometry3D? _geometry;

        /// <summary>
        /// コンストラクタ（StreamGeometryContext3D）
        /// </summary>
        public StreamGeometryContext3D(FrugalPathGeometry3D? geometry)
        {
            _geometry = geometry;
        }
        /// <summary>
        /// ジオメトリ設定コンテキストを破棄する
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// ジオメトリ設定コンテキストを閉じる
        /// </summary>
        public void Close()
        {
            this.Dispose(true);
        }
        /// <summary>
        /// 指定した始点を使用して、新しい図形を開始します。
        /// </summary>
        /// <param name="startPoint">新しい図形の始点。</param>
        public void BeginFigure(Point3D startPoint)
        {
            // A null geometry, or a geometry with null Figures, makes this a no-op.
            FrugalPathFigure3DCollection? figures = _geometry?.Figures;
            if (null != figures)
            {
                FrugalPathFigure3D figure = new FrugalPathFigure3D
                {
                    StartPoint = startPoint,
                };
                figures.Add(figure);
            }
        }
        /// <summary>
        /// 現在の図形セグメントの開始点から指定された点まで直線を描画します。
        /// </summary>
        /// <param name="point">直線の終了点。</param>
        /// <param name="isStroked">線をストロークするかどうかを指定する Boolean 値。</param>
        /// <param name="isSmoothJoin">線がそれに先行する線から滑らかに結合されているかどうかを指定する Boolean 値。</param>
        public void LineTo(Point3D point, bool isStroked, bool isSmoothJoin)
        {
            // Segments go to the most recently begun figure; with no figure, the segment is
            // dropped.
            FrugalPathFigure3D? figure = _geometry?.Figures?.LastOrDefault();
            if (null != figure)
            {
                FrugalLineSegment3D segment = new FrugalLineSegment3D
                {
                    Point        = point,
                    IsStroked    = isStroked,
                    IsSmoothJoin = isSmoothJoin,
                };
                figure.Segments.Add(segment);
            }
        }
        /// <summary>
        /// 現在の図形セグメントの開始点から指定された制御点を使用して、指定された終了点までベジエ曲線を描画します
        /// </summary>
        /// <param name="point1">最初の制御点。</param>
        /// <param name="point2">2 番目の制御点。</param>
        /// <param name="point3">終了点。</param>
        /// <param name="isStroked">線をストロークするかどうかを指定する Boolean 値。</param>
        /// <param name="isSmoothJoin">線がそれに先行する線から滑らかに結合されているかどうかを指定する Boolean 値。</param>
        public void BezierTo(Point3D point1, Point3D point2, Point3D point3, bool isStroked, bool isSmoothJoin)
        {
            FrugalPathFigure3D? figure = _geometry?.Figures?.LastOrDefault();
            if (null != figure)
            {
                // The start point is not stored; it is the previous segment's end or the figure's
                // start point.
                FrugalBezierSegment3D segment = new FrugalBezierSegment3D
                {
                    Point1       = point1,
                    Point2       = point2,
                    Point3       = point3,
                    IsStroked    = isStroked,
                    IsSmoothJoin = isSmoothJoin,
                };
                figure.Segments.Add(segment);
            }
        }

        /// <summary>
        /// ジオメトリ設定コンテキストを破棄する
        /// </summary>
        /// <param name="disposing">true:通常の破棄 false:デストラクタからの破棄</param>
        private void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    // Only the reference is cleared; the geometry's contents stay as built.
                    this._geometry = null;
                    this._disposed = true;
                }
            }
        }
    }
}
