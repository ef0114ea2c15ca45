/*
 * Draws a ruler's tick marks and millimetre labels into a RenderTargetBitmap, for either the
 * horizontal or the vertical edge. The constructor picks tick spacings in μm from the display
 * scale. RenderTickMarks clips the drawing to the visible scope and calls DrawTickMarks, which
 * enumerates the tick values shared by the marking area and the visible region and maps each value
 * to a pixel position. It then adds a line of the length for the tick's rank to one
 * StreamGeometry, and draws a label at each label multiple. All tick lines are stroked in a single
 * DrawGeometry call after the loop, while labels are drawn at once as text.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using LmData.Properties;
using LmCore.Utility;
using System.Collections.Generic;

namespace LmCore.DrawingMedia
{
    /// <summary>
    /// <see cref="Ruler"/> 用の描画クラス。
    /// </summary>
    /// <remarks>文字列描画に関する情報は <see cref="GeometryMaker"/> の基底クラスを参照してください。
    /// テキスト、スケールの描画が含まれています。</remarks>
    public class RulerGeometry : GeometryMaker
    {
        #region メンバ

        /// <summary>
        /// The three tick lengths come from resource strings parsed once, at type initialization; a
        /// string that is not an integer makes int.Parse throw, and the type then fails to
        /// initialize.
        /// </summary>
        private static readonly int LOW_TICKER = int.Parse(Resources.LOW_TICKER);
        private static readonly int MID_TICKER = int.Parse(Resources.MID_TICKER);
        private static readonly int HIGH_TICKER = int.Parse(Resources.HIGH_TICKER);

        /// <summary>
        /// ラベルの書式（4 桁右寄せ）。
        /// </summary>
        private const string LABEL_FORMAT = "{0,4}";

        /// <summary>
        /// ラベルのフォントサイズ。
        /// </summary>
        private const double LABEL_FONT_SIZE = 14.667;

        /// <summary>
        /// Ticks whose position lies past this width (horizontal) or height (vertical) are skipped
        /// in DrawTickMark.
        /// </summary>
        private readonly Size _canvasSize;
        private readonly bool _isHorizontal;
        /// <summary>
        /// Tick spacings in μm set by InitTickFrequencies; zero means that rank is absent, and a
        /// zero low spacing turns the ruler off.
        /// </summary>
        private readonly int _tickFreqLow;
        private readonly int _tickFreqMiddle;
        private readonly int _tickFreqHigh;
        private readonly int _tickFreqLabel;

        #endregion


        #region コンストラクタ

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="scale">倍率。</param>
        /// <param name="offset">軸の表示位置。</param>
        /// <param name="size">領域の大きさ。</param>
        /// <param name="isHorizontal">横方向の描画用ならば true 。縦方向ならば false 。</param>
        public RulerGeometry(double scale, Point offset, Size size, bool isHorizontal) : base(scale, offset)
        {
            this._canvasSize = size;
            this._isHorizontal = isHorizontal;

            // Uses the Scale held by the base class to choose the four spacings once, for the
            // lifetime of this instance.
            InitTickFrequencies(this.Scale, out int tickFreqLow, out int tickFreqMiddle, out int tickFreqHigh, out int tickFreqLabel);
            _tickFreqLow = tickFreqLow;
            _tickFreqMiddle = tickFreqMiddle;
            _tickFreqHigh = tickFreqHigh;
            _tickFreqLabel = tickFreqLabel;

        }

        #endregion


        #region メソッド

        /// <summary>
        /// RenderTargetBitmap に目盛りを描画した後、 RenderTargetBitmap の情報を更新します。
        /// </summary>
        /// <remarks>
        /// <para>描画処理が終了すると</para>
        /// <para><paramref name="renderTarget"/> の中身が作成した目盛りに書き換わるため、</para>
        /// <para><paramref name="renderTarget"/> を参照しているオブジェクトに再描画を促す処理が必要です。</para></remarks>
        /// <param name="renderTarget"><see cref="RulerGeometry"/> 用の <see cref="RenderTargetBitmap"/> です。</param>
        /// <param name="drawVisual"><see cref="RulerGeometry"/> の描画を行うのに使われた <see cref="DrawingVisual"/> です。</param>
        /// <param name="markingArea">印字範囲。</param>
        /// <param name="dispRegion">可視領域。</param>
        public void RenderTickMarks(RenderTargetBitmap renderTarget, DrawingVisual drawVisual, Rect markingArea, Rect dispRegion)
        {
            ThrowIf.Null(renderTarget, nameof(renderTarget));
            ThrowIf.Null(drawVisual, nameof(drawVisual));

            // markingArea または dispRegion が Empty の場合は処理が遅いため、処理をスキップ
            if (markingArea.IsEmpty || dispRegion.IsEmpty)
            {
                // Returns without touching the visual or the bitmap, so the bitmap keeps whatever
                // it held before.
                return;
            }

            // Only the scope size and the draw position outputs are used, to build the clip
            // rectangle.
            this.CalcDrawScope(dispRegion, out int scopeWidth, out int scopeHeight, out int drawPosX, out _, out int drawPosY, out _);
            Rect clip = new Rect(drawPosX, drawPosY, scopeWidth, scopeHeight);
            RectangleGeometry clipGeo = new RectangleGeometry(clip);
            clipGeo.Freeze();

            // WPF commits a DrawingVisual's content when its drawing context is closed, so Render
            // must run after this using block ends.
            using (IDrawingContext ctx = drawVisual.Open())
            {
                // クリッピング前のデータは、Ruler の幅の確保に用いた Ruler 全体の幅を超えて描画する恐れがあるためクリッピング範囲外への描画を防ぐ
                ctx.PushClip(clipGeo);
                this.DrawTickMarks(ctx, markingArea, dispRegion);
                // Pop pairs with PushClip; labels are clipped as well, because DrawTickMarks draws
                // them on this same context.
                ctx.Pop();
            }
            renderTarget.Render(drawVisual);
        }

        /// <summary>
        /// 倍率に応じた目盛りの粗さを設定します。
        /// </summary>
        /// <param name="scale">倍率。</param>
        /// <param name="tickFreqLow">一番低いランクの目盛りのμm。</param>
        /// <param name="tickFreqMiddle">次の低いランクの目盛りのμm。</param>
        /// <param name="tickFreqHigh">次に低いランクの目盛りのμm。</param>
        /// <param name="tickFreqLabel">一番高いランクの目盛り位置に描画するラベルの単位のμm。</param>
        private void InitTickFrequencies(double scale, out int tickFreqLow, out int tickFreqMiddle, out int tickFreqHigh, out int tickFreqLabel)
        {
            // The ranges are half-open and contiguous from 0.01 up to 100 inclusive. For example,
            // scale 1.0 gives ticks every 1 mm, middle ticks every 5 mm, and major ticks with
            // labels every 10 mm.
            if (0.01 <= scale && scale < 0.05)
            {
                tickFreqLow = 100_000;   // 小   単位：100 mm
                tickFreqMiddle = 0;
                tickFreqHigh = 200_000;  // 大   単位：200 mm
                tickFreqLabel = 1_000_000;   // 文字 単位：  1 m
                return;
            }

            // With the middle spacing at 0, every tick that is not a 50 mm multiple gets the low
            // length.
            if (0.05 <= scale && scale < 0.2)
            {
                tickFreqLow = 25_000;    // 小   単位： 25 mm
                tickFreqMiddle = 0;
                tickFreqHigh = 50_000;   // 大   単位： 50 mm
                tickFreqLabel = 200_000;     // 文字 単位： 0.2 m
                return;
            }
            if (0.2 <= scale && scale < 0.5)
            {
                tickFreqLow = 5_000;     // 小   単位：  5 mm
                tickFreqMiddle = 25_000;     // 中   単位： 25 mm
                tickFreqHigh = 50_000;   // 大   単位： 50 mm
                tickFreqLabel = 50_000;      // 文字 単位： 50 mm
                return;
            }

            if (0.5 <= scale && scale < 1.0)
            {
                tickFreqLow = 2000;      // 小   単位：  2 mm
                tickFreqMiddle = 10_000;     // 中   単位： 10 mm
                tickFreqHigh = 20_000;   // 大   単位： 20 mm
                tickFreqLabel = 20_000;      // 文字 単位： 20 mm
                return;
            }

            if (1.0 <= scale && scale < 20.0)
            {
                tickFreqLow = 1000;      // 小   単位：  1 mm
                tickFreqMiddle = 5_000;      // 中   単位： 5 mm
                tickFreqHigh = 10_000;   // 大   単位： 10 mm
                tickFreqLabel = 10_000;      // 文字 単位： 10 mm
                return;
            }
            if (20.0 <= scale && scale <= 100.0)
            {
                tickFreqLow = 100;       // 小   単位：  100 μm
                tickFreqMiddle = 500;        // 中   単位：  500 μm
                tickFreqHigh = 1000;     // 大   単位： 1 mm
                tickFreqLabel = 1000;        // 文字 単位： 1 mm
                return;
            }

            // Scales below 0.01 or above 100, and NaN, land here; the zero low spacing makes
            // DrawTickMarks return without drawing.
            tickFreqLow = 0;
            tickFreqMiddle = 0;
            tickFreqHigh = 0;
            tickFreqLabel = 0;
        }


        /// <summary>
        /// 目盛りの描画を行います。
        /// </summary>
        private void DrawTickMarks(IDrawingContext drawContext, Rect markingArea, Rect dispRegion)
        {
            LmCore.Utility.ThrowIf.Null(drawContext, nameof(drawContext));

            Pen pen = GeometryMakerColoring.RulerTickPen;
            // RulerTickPen is only set by GeometryMakerColoring.Initialize, so the ruler stays
            // blank until that has run.
            if (null == pen || 0 == this._tickFreqLow)
            {
                return;
            }

            // Values are enumerated at the low spacing only; the higher ranks are picked from
            // these same values by divisibility.
            var ticks = CalcTickMarksValues(markingArea, dispRegion, this._tickFreqLow, this._isHorizontal);

            StreamGeometry tickMarkGeometry = new StreamGeometry();
            using (StreamGeometryContext geometryContext = tickMarkGeometry.Open())
            {
                foreach (int tick in ticks)
                {
                    double drawPos = CalcTickMarkDrawPosition(tick, this._isHorizontal, this.Offset, this.PxPerUm);

                    // High is tested before middle, so a value divisible by both gets the longest
                    // tick. At scale 1.0, 15000 gets the middle length and 20000 the high length.
                    if (0 != this._tickFreqHigh && 0 == tick % this._tickFreqHigh)
                    {
                        this.DrawTickMark(geometryContext, drawPos, HIGH_TICKER);
                    }
                    else if (0 != this._tickFreqMiddle && 0 == tick % this._tickFreqMiddle)
                    {
                        this.DrawTickMark(geometryContext, drawPos, MID_TICKER);
                    }
                    else
                    {
                        this.DrawTickMark(geometryContext, drawPos, LOW_TICKER);
                    }

                    // The label test is separate from the rank test, so a labelled value still
                    // gets its tick line. Labels go straight to the context while the lines wait
                    // in the geometry, so the labels are painted beneath the lines.
                    if (0 != this._tickFreqLabel && 0 == tick % this._tickFreqLabel)  // MEMO: 表示条件
                    {
                        this.DrawTickMarkLabel(drawContext, pen, tick, drawPos);
                    }
                }
            }

            tickMarkGeometry.Freeze();
            // An empty geometry is skipped; this happens when every tick position fell outside the
            // canvas.
            if (!tickMarkGeometry.IsEmpty())
            {
                drawContext.DrawGeometry(null, pen, tickMarkGeometry);
            }
        }

        /// <summary>
        /// 目盛り用数値を目盛りの単位の順に返す、イータレーターを作成します。
        /// </summary>
        /// <param name="markingArea">印字範囲。</param>
        /// <param name="dispRegion">可視領域。</param>
        /// <param name="frequency">目盛りの単位。</param>
        /// <param name="isHorizontal">横方向の描画用ならば true 。縦方向ならば false 。</param>
        /// <returns>values。</returns>
        internal static IEnumerable<int> CalcTickMarksValues(Rect markingArea, Rect dispRegion, int frequency, bool isHorizontal)
        {
            double min, max;
            if (isHorizontal)
            {
                // 空領域を描画しないようにするため、mix/max を逆にしている。変更する場合は影響確認を行ってください。
                min = Math.Max(markingArea.X, dispRegion.X);
                // The horizontal range is the overlap of the two rectangles along X; when they do
                // not overlap, min exceeds max and no values are produced.
                max = Math.Min(markingArea.X + markingArea.Width, dispRegion.X + dispRegion.Width);
            }
            else
            {
                // For the vertical ruler, Y is taken as the top edge with values falling downward,
                // so each bottom edge is Y minus Height, and the overlap is taken between those
                // edges.
                max = Math.Min(markingArea.Y, dispRegion.Y);
                min = Math.Max(markingArea.Y - markingArea.Height, dispRegion.Y - dispRegion.Height);
            }

            // AwayFromZero turns 2.5 into 3 and -2.5 into -3, so both ends round the same way on
            // either side of zero.
            int minCeil = (int)Math.Round(min, MidpointRounding.AwayFromZero);
            int maxCeil = (int)Math.Round(max, MidpointRounding.AwayFromZero);

            return CalcTickMarksValues(minCeil, maxCeil, frequency);
        }

        /// <summary>
        /// 目盛り用数値を目盛りの単位の順に返す、イータレーターを作成します。
        /// </summary>
        /// <param name="min">目盛りの最小値（マーキングエリアの X 座標）。</param>
        /// <param name="max">目盛りの最大値（マーキングエリアの X 座標 + Width）。</param>
        /// <param name="frequency">目盛りの単位。</param>
        /// <returns>values。</returns>
        private static IEnumerable<int> CalcTickMarksValues(int min, int max, int frequency)
        {
            // The C# remainder keeps the sign of the dividend, so start and end are truncated
            // toward zero. For min 2500, max 7300 and frequency 1000, start is 2000 and end is
            // 7000, and the loop yields 3000 through 7000. For max -300, end becomes 0.
            int start = min - min % frequency;
            int end = max - max % frequency;

            // Runs lazily, only when the caller enumerates; when start exceeds end nothing is
            // yielded.
            for (int i = start; i <= end; i += frequency)
            {
                // This filter is needed because truncation puts start below min for positive
                // values (2000 for 2500) and end above max for negative values (0 for -300).
                if (min <= i && i <= max)
                {
                    yield return i;
                }
            }
        }

        /// <summary>
        /// 指定した目盛り付近の座標を計算します。
        /// </summary>
        /// <param name="tickValue">目盛り。</param>
        /// <param name="isHorizontal">横方向の描画用ならば true 。縦方向ならば false 。</param>
        /// <param name="offset">軸の表示位置（描画のオフセット値）。</param>
        /// <param name="pxPerUm">1 μm あたりのピクセル数。</param>
        /// <returns>算出した座標。</returns>
        internal static double CalcTickMarkDrawPosition(int tickValue, bool isHorizontal, Point offset, double pxPerUm)
        {
            // MEMO: Round 処理については リファクタリング前のコードのケア
            if (isHorizontal)
            {
                // Math.Round without a mode rounds half to even, unlike the AwayFromZero rounding
                // of the range. At scale 1.0, about 0.00378 px per μm, a 10000 μm tick is 37.8 px
                // and lands 38 px right of the axis position.
                return offset.X + Math.Round(tickValue * pxPerUm);
            }
            else
            {
                // Subtracted because display Y grows downward while tick values grow upward.
                return offset.Y - Math.Round(tickValue * pxPerUm);
            }
        }

        /// <summary>
        /// 目盛りを描画します。
        /// </summary>
        /// <param name="geometryContext">目盛り描画用の StreamGeometryContext 。</param>
        /// <param name="drawPos">目盛りの描画位置。</param>
        /// <param name="length">目盛りの長さ。</param>
        private void DrawTickMark(StreamGeometryContext geometryContext, double drawPos, double length)
        {
            LmCore.Utility.ThrowIf.Null(geometryContext, nameof(geometryContext));

            // Positions left of or above the canvas, and non-positive lengths, add nothing to the
            // geometry.
            if (0 > drawPos || 0 >= length)
            {
                return;
            }

            if (this._isHorizontal)
            {
                if (drawPos <= this._canvasSize.Width)
                {
                    // Each tick is its own open, unfilled figure: a stroked line from the ruler's
                    // top edge down by the tick length.
                    geometryContext.BeginFigure(new Point(drawPos, 0), false, false);
                    geometryContext.LineTo(new Point(drawPos, length), true, false);
                    return;
                }
            }
            else if (drawPos <= this._canvasSize.Height)
            {
                // Vertical ticks run from the left edge to the right by the tick length, at the
                // tick's Y position.
                geometryContext.BeginFigure(new Point(0, drawPos), false, false);
                geometryContext.LineTo(new Point(length, drawPos), true, false);
            }
        }

        /// <summary>
        /// 目盛りのラベル（テキスト）を描画します。
        /// </summary>
        /// <param name="drawContext">描画用の DrawingContext 。</param>
        /// <param name="pen">描画色。</param>
        /// <param name="tickValue">目盛りの値。</param>
        /// <param name="drawPos">目盛りの描画位置。</param>
        private void DrawTickMarkLabel(IDrawingContext drawContext, Pen pen, int tickValue, double drawPos)
        {
            LmCore.Utility.ThrowIf.Null(drawContext, nameof(drawContext));
            LmCore.Utility.ThrowIf.Null(pen, nameof(pen));

            double x, y, angle;
            if (this._isHorizontal)
            {
                x = drawPos;
                y = 0;
                angle = 0;
            }
            else
            {
                // 縦方向はラベルを -90 度回転して描画する
                x = 0;
                y = drawPos;
                // The -90 degree rotation about the label point turns the text counterclockwise,
                // so vertical labels read from bottom to top.
                angle = -90;
            }

            RotateTransform transform = new RotateTransform(angle, x, y);
            transform.Freeze();

            // ラベルは mm 単位で表示する
            string stringValue = string.Format(LABEL_FORMAT, (tickValue / 1000).ToString());

            // X を 4 ピクセル左に、Y を中目盛りの長さぶん下にずらす
            Point point = new Point(x - 4, y + (MID_TICKER));
            // The rotation wraps only this one text, and Pop restores the clip-only state for the
            // next label.
            drawContext.PushTransform(transform);
            // Right alignment at x - 4 ends the text 4 px before the tick. Labels fall only on
            // multiples of 1000 μm, so the division is exact: for example, 20000 gives "  20" and
            // -5000 gives "  -5".
            drawContext.DrawText(pen, stringValue, LABEL_FONT_SIZE, point, TextAlignment.Right);
            drawContext.Pop();
        }
        #endregion

    }
}
