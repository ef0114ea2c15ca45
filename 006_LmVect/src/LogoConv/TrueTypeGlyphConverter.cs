/*
 * Turns one text element into vector points through System.Drawing. GetGraphicsPath lays out the
 * glyphs at a fixed size of FONT_SIZE units and flattens their curves into line segments.
 * ConvertGraphicsPathToVecData then walks the flattened path figure by figure and tags each point
 * as start, mid or end. The two steps must run in that order, because the converter throws on any
 * Bezier point. Y is negated on output, so the result is Y-up.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LmCore.Utility;

namespace LmVect.LogoConv
{
    /// <summary>ベクトル変換クラス</summary>
    /// <note>
    /// System.Drawing 名前空間に定義されている API を利用して、
    /// 文字の輪郭をベクタデータに変換する処理を集約しています。
    /// </note>
    internal class TrueTypeGlyphConverter
    {
        /// <summary>フォントサイズを取得します。</summary>
        internal static int FontSize => FONT_SIZE;
        /// <summary>
        /// All glyphs are laid out in this coordinate space; a character cell is 2000 units tall.
        /// </summary>
        private const int FONT_SIZE = 2000;

        #region インスタンス変数
        private readonly FontFamily fontFamily;
        private readonly FontStyle fontStyle;
        private readonly TrueTypeAnchorPoint anchorPoint;
        /// <summary>
        /// Font design-unit metrics for the chosen style; height below is ascent plus descent.
        /// </summary>
        private readonly float emHeight;
        private readonly float ascent;
        private readonly float descent;
        private readonly float height;
        #endregion

        #region フィールド
        /// <summary>
        /// Largest deviation allowed when curves are flattened; smaller values produce more points.
        /// </summary>
        private float flatness = 1.0F;
        #endregion

        #region パブリック コンストラクタ

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="fontFamily">変換に用いるフォント。</param>
        /// <param name="fontStyle">フォントスタイル。</param>
        internal TrueTypeGlyphConverter(FontFamily fontFamily, FontStyle fontStyle)
        {
            this.fontFamily = fontFamily;
            this.fontStyle = fontStyle;
            this.anchorPoint = TrueTypeAnchorPoint.Bottom;
            // Metrics are read per style because the bold or italic face can report different
            // values.
            this.emHeight = this.fontFamily.GetEmHeight(this.fontStyle);
            this.ascent = this.fontFamily.GetCellAscent(this.fontStyle);
            this.descent = this.fontFamily.GetCellDescent(this.fontStyle);
            this.height = this.ascent + this.descent;
        }

        #endregion

        #region フィールド

        /// <summary>フォントの平坦化係数を取得または設定します。</summary>
        internal float Flatness
        {
            get { return this.flatness; }
            set { this.flatness = value; }
        }

        /// <summary>フォント単位の場合のフォントの em マス目サイズを取得します。</summary>
        internal float EmSize
        {
            // Scales the em so that the cell height, ascent plus descent, comes to FONT_SIZE.
            // Example: emHeight 2048, ascent 1854 and descent 434 give a height of 2288, so EmSize
            // is 2000 × 2048 / 2288 ≈ 1790.2.
            get { return FONT_SIZE * (this.emHeight / height); }
        }
        #endregion

        #region 公開メソッド
        /// <summary>指定された文字を表す輪郭情報を取得します。</summary>
        /// <param name="textElement">変換する文字</param>
        /// <returns>文字を表す輪郭情報。</returns>
        internal GraphicsPath GetGraphicsPath(string textElement)
        {
            int offsetY;
            var graphicsPath = new GraphicsPath();
            try
            {
                if (this.anchorPoint == TrueTypeAnchorPoint.Baseline)
                {
                    offsetY = (int)(-FONT_SIZE * (this.ascent / this.height));
                }
                else
                {
                    // With the cell height equal to FONT_SIZE, starting the layout at -FONT_SIZE
                    // places the cell between Y -2000 and 0, so its bottom lies on Y = 0. After
                    // ToVect negates Y, the text spans 0 to 2000 upward.
                    offsetY = -FONT_SIZE;
                }
                // Normalize uses the composed form (NFC), so a base letter followed by a combining
                // mark reaches AddString as one precomposed character.
                textElement = textElement.Normalize();

                // GenericTypographic leaves out the padding the default string format adds, so
                // glyph positions start at the given origin.
                graphicsPath.AddString(textElement, this.fontFamily, (int)this.fontStyle, this.EmSize,
                    new Point(0, offsetY),
                    StringFormat.GenericTypographic);
                // After flattening, only Start and Line point types remain, which
                // ConvertGraphicsPathToVecData depends on.
                graphicsPath.Flatten(matrix: null, flatness: this.flatness);
            }
            catch
            {
                // The path is disposed only on failure; on success the caller owns the returned
                // path and must dispose it.
                graphicsPath.Dispose();
                throw;
            }
            return graphicsPath;
        }

        /// <summary>
        /// GraphicsPath 型の GraphicsPath を
        /// .NET のベクタデータ形式 TVect 配列に変換します。
        /// </summary>
        /// <param name="path">変換元のグラフィックスパス。</param>
        /// <returns>変換後のベクタ座標配列。</returns>
        internal static TVect[] ConvertGraphicsPathToVecData(GraphicsPath path)
        {
            var pointCount = path.PointCount;
            // An empty path yields an empty array instead of reaching the loop.
            if (pointCount == 0)
            {
                return new TVect[0];
            }

            // X 座標・Y 座標の配列と、パスの種類（線分の端や閉じた線分の終了位置など）の配列を取得する
            var points = path.PathPoints;
            var types = path.PathTypes;
            var startPoint = new PointF();
            var vecDataList = new List<TVect>(pointCount);

            var isClosingPolygon = false;
            for (int i = 0; i < pointCount; i++)
            {
                var point = points[i];
                // 0x07 is the point-type mask; flags such as CloseSubpath sit in higher bits and
                // are tested separately by IsClosePoint.
                var pathType = (PathPointType)(types[i] & 0x07);    // 下位3ビット

                var isLastPoint = IsLastPoint(types, i);
                var isClosePoint = IsClosePoint(types, i);

                var attr = VECAttribute.Attribute0;
                VECPointKind pointKind;

                switch (pathType)
                {
                    // A Start point begins a new figure, so the closing state from the previous
                    // figure is reset here.
                    case PathPointType.Start:
                        startPoint = point;
                        pointKind = VECPointKind.Start;
                        // 閉じた図形の座標かはStart以外で判断する
                        isClosingPolygon = false;
                        break;
                    case PathPointType.Line:
                        // At a figure's last point: if it coincides with the start, it becomes the
                        // End point with Attribute1 and no extra point is added. Otherwise an open
                        // figure ends here, while a closed one marks it Mid and has its start
                        // point appended below.
                        if (isLastPoint)
                        {
                            // 最終座標が始点と同じ座標の場合
                            if (DoubleOperations.AreVirtuallyEqual(point.X, startPoint.X)
                             && DoubleOperations.AreVirtuallyEqual(point.Y, startPoint.Y))
                            {
                                // 終端座標の属性を1（描画座標）にする
                                pointKind = VECPointKind.End;
                                attr = VECAttribute.Attribute1;

                                isClosingPolygon = true;
                            }
                            else
                            {
                                pointKind = isClosePoint ? VECPointKind.Mid : VECPointKind.End;
                            }
                        }
                        else
                        {
                            pointKind = VECPointKind.Mid;
                        }
                        break;
                    // 平坦化後のパスにベジェ曲線は含まれない
                    case PathPointType.Bezier:
                    default:
                        throw new NotSupportedException();
                }

                vecDataList.Add(ToVect(point, pointKind, attr));

                // Example: a closed square A, B, C, D with the close flag on D yields A Start, B
                // Mid, C Mid, D Mid, then A End with Attribute1, five points in all.
                if (isClosePoint && !isClosingPolygon)
                {
                    // 閉じた図形の場合、始点と終点は同じ座標を使用するため
                    // 始点の座標を終点として追加する
                    vecDataList.Add(ToVect(startPoint, VECPointKind.End, VECAttribute.Attribute1));
                }
            }
            return vecDataList.ToArray();
        }
        #endregion

        #region 静的メソッド

        #region パブリック メソッド

        /// <summary>
        /// PointF, VECPointKind, VECAttribute からベクタ座標を生成して返します。
        /// </summary>
        /// <param name="point">座標点。</param>
        /// <param name="kind">VEC ポイント種別。</param>
        /// <param name="attr">VEC 属性値。</param>
        /// <returns>作成したベクタ座標。</returns>
        private static TVect ToVect(PointF point, VECPointKind kind, VECAttribute attr = VECAttribute.Attribute0)
        {
            // Math.Round uses banker's rounding by default, so 2.5 becomes 2 and 3.5 becomes 4.
            // Negating Y turns the downward screen axis into an upward one.
            return new TVect(
                (int)Math.Round(point.X),
                (int)Math.Round(-point.Y),
                kind,
                attr
                );
        }
        #endregion

        #region プライベート メソッド

        /// <summary>
        /// 指定されたインデックスの座標が図形の始点を表しているかを返します。
        /// </summary>
        /// <param name="pathTypes">変換に使用できる座標リスト。</param>
        /// <param name="index">チェックする座標のインデックス。</param>
        /// <returns>始点を表している場合に true 、それ以外の場合にfalse。</returns>
        private static bool IsStartPoint(byte[] pathTypes, int index)
        {
            return ((pathTypes[index] & (int)PathPointType.PathTypeMask) == (int)PathPointType.Start);
        }

        /// <summary>
        /// 指定されたインデックスの座標が変換に使用できる最終座標であるかを返します。
        /// </summary>
        /// <param name="pathTypes">変換に使用できる座標リスト。</param>
        /// <param name="index">チェックする座標のインデックス。</param>
        /// <returns>指定されたインデックスの座標が変換に使用できる最終座標である場合は true、
        /// それ以外の場合は false 。</returns>
        private static bool IsLastPoint(byte[] pathTypes, int index)
        {
            // 有効な最終座標であるかをチェックする
            var flag = false;
            // A point is the last of its figure when it is the final entry or the next entry
            // starts a new figure.
            if (index == pathTypes.Length - 1)
            {
                flag = true;
            }
            else if (IsStartPoint(pathTypes, index + 1))
            {
                flag = true;
            }
            return flag;
        }

        /// <summary>
        /// 指定されたインデックスの座標が閉じた図形の終点を表しているかを返します。
        /// </summary>
        /// <param name="pathTypes">変換に使用できる座標リスト。</param>
        /// <param name="index">チェックする座標のインデックス。</param>
        /// <returns>閉じた図形を表している場合はtrue、それ以外の場合はfalse。</returns>
        private static bool IsClosePoint(byte[] pathTypes, int index)
        {
            // Tests the CloseSubpath flag bit, which is independent of the point-type bits.
            return ((pathTypes[index] & (int)PathPointType.CloseSubpath) != 0);
        }
        #endregion
        #endregion
    }
}
