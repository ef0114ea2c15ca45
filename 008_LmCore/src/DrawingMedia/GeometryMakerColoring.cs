using System.Windows.Media;
using LmCore.Utility;

namespace LmCore.DrawingMedia
{
    /// <summary>
    /// 色設定を取り扱うクラス。
    /// </summary>
    public static class GeometryMakerColoring
    {
        #region Pen(色)

        /// <summary>
        /// ベクタ線を描画する Pen を取得します。
        /// </summary>
        internal static Pen NormalVectorLinePen { get; private set; }

        /// <summary>
        /// 選択中のベクタ線を描画する Pen を取得します。
        /// </summary>
        internal static Pen SelectedVectorLinePen { get; private set; }

        /// <summary>
        /// 印字対象外のベクタ線を描画する Pen を取得します。
        /// </summary>
        internal static Pen UnmarkableVectorLinePen { get; private set; }

        /// <summary>
        /// 反復ベクタ線を描画する Pen を取得します。
        /// </summary>
        internal static Pen RepeatedVectorLinePen { get; private set; }

        /// <summary>
        /// 印字レイアウト時の線を描画する Pen を取得します。
        /// </summary>
        internal static Pen MarkingLayoutLinePen { get; private set; }

        /// <summary>
        /// スケールの目盛線を描画する Pen を取得します。
        /// </summary>
        internal static Pen RulerTickPen { get; private set; }

        /// <summary>
        /// グリッド線を描画する Pen を取得します。
        /// </summary>
        internal static Pen GridLinePen { get; private set; }

        /// <summary>
        /// 座標軸線を描画する Pen を取得します。
        /// </summary>
        internal static Pen AxisLinePen { get; private set; }

        /// <summary>
        /// 座標軸ラベルを描画する Pen を取得します。
        /// </summary>
        internal static Pen AxisLabelPen { get; private set; }

        /// <summary>
        /// 作業基準位置を描画する Pen を取得します。
        /// </summary>
        internal static Pen WorkReferenceLinePen { get; private set; }

        /// <summary>
        /// オペレーションカーソルを描画する Pen を取得します。
        /// </summary>
        internal static Pen OperationCursorPen { get; private set; }

        /// <summary>
        /// 0W時のべクタを描画する Pen を取得します。
        /// </summary>
        internal static readonly Pen LaserPowerZeroPen;

        /// <summary>
        /// 属性最適化範囲境界を描画する Pen を取得します。
        /// </summary>
        internal static readonly Pen AreaBorderPen;

        /// <summary>
        /// トラッカーを通常時に描画する Pen を取得する。
        /// </summary>
        internal static readonly Pen TrackerDefaultPen;

        /// <summary>
        /// トラッカーをプレビュー時に描画する Pen を取得する。
        /// </summary>
        internal static readonly Pen TrackerPreviewPen;

        /// <summary>
        /// トラッカーを強調表示時に描画する Pen を取得する。
        /// </summary>
        internal static readonly Pen TrackerHighlightPen;

        #endregion


        #region Brush(色)

        /// <summary>
        /// 範囲選択ツールを描画する Brush を取得します。
        /// </summary>
        public static Brush SelectRectBrush { get; private set; }

        /// <summary>
        /// 印字領域の背景を描画する Brush を取得します。
        /// </summary>
        internal static Brush MarkingAreaBackgroundBrush { get; private set; }

        #endregion


        #region コンストラクタ・初期化

        /// <summary>
        /// 設定に依存しない Pen を初期化します。
        /// </summary>
        static GeometryMakerColoring()
        {
            // Alpha 0x1A is 26/255, about 10% opaque; 0x4C is 76/255, about 30%. These pens exist
            // from type load, unlike the properties above, which stay null until Initialize.
            LaserPowerZeroPen = CreatePen(Color.FromArgb(0x1A, 0, 0, 0), 1.0);
            AreaBorderPen = CreatePen(Color.FromArgb(0x4C, 128, 128, 128), 1.0);

            // The predefined Brushes are already frozen, so the pens built from them can be frozen
            // too.
            TrackerDefaultPen = CreatePen(Brushes.Black, 1.0);
            TrackerPreviewPen = CreatePen(Brushes.Gray, 1.0);
            TrackerHighlightPen = CreatePen(Brushes.Red, 1.0);
        }

        /// <summary>
        /// アプリケーションの起動時に初期化を行ってください。
        /// </summary>
        /// <param name="setting">視覚効果の設定情報。</param>
        public static void Initialize(VisualEffectsSettings setting)
        {
            // With no settings, a temporary default instance is used and disposed at once. The
            // pens keep only the copied Color values, so they stay valid after disposal.
            if (null == setting)
            {
                using (VisualEffectsSettings staticSetting = new VisualEffectsSettings())
                {
                    GeometryMakerColoring.InitializeCore(staticSetting);
                }
            }
            else
            {
                GeometryMakerColoring.InitializeCore(setting);
            }
        }

        /// <summary>
        /// Initialize の内部処理です。
        /// </summary>
        /// <param name="setting">視覚効果の設定情報。</param>
        private static void InitializeCore(VisualEffectsSettings setting)
        {
            // A null setting leaves every pen and brush as it was, which is null before the first
            // successful call.
            if (null == setting) return;

            // MEMO: 一部の Brush を Pen として利用しているケースがあったので、Brush 変数は使用しない。
            NormalVectorLinePen = CreatePen(setting.NormalVectorLineColor, 1.0);
            // Each call replaces the pens. Code that already holds an older Pen keeps its old
            // colour; only later property reads see the new one.
            SelectedVectorLinePen = CreatePen(setting.SelectedVectorLineColor, 1.0);
            UnmarkableVectorLinePen = CreatePen(setting.UnmarkableVectorLineColor, 1.0);
            RepeatedVectorLinePen = CreatePen(setting.RepeatedVectorLineColor, 1.0);
            MarkingLayoutLinePen = CreatePen(setting.MarkingLayoutLineColor, 1.0);
            RulerTickPen = CreatePen(setting.RulerTickColor, 1.0);

            DashStyle gridLineStyle = ConvertToDashStyle(setting.GridLineStyle);
            GridLinePen = CreatePen(setting.GridLineColor, 1.0, gridLineStyle);

            DashStyle axisLineStyle = ConvertToDashStyle(setting.AxisLineStyle);
            AxisLinePen = CreatePen(setting.AxisLineColor, 1.0, axisLineStyle);
            // AxisLabelPen and OperationCursorPen are the same instance as RulerTickPen, so they
            // always share its colour and have no style of their own.
            AxisLabelPen = RulerTickPen;

            DashStyle workReferenceLineStyle = ConvertToDashStyle(setting.WorkReferenceLineStyle);
            WorkReferenceLinePen = CreatePen(setting.WorkReferenceLineColor, 1.0, workReferenceLineStyle);
            OperationCursorPen = RulerTickPen;

            // Brush opacity multiplies the colour's own alpha, so the selection fill is at most
            // 20% opaque.
            SelectRectBrush = CreateBrush(setting.RangeSelectColor, 0.2);
            MarkingAreaBackgroundBrush = CreateBrush(setting.MarkingAreaBackgroundColor);
        }

        /// <summary>
        /// 不透明度を指定して Brush を作成します。
        /// </summary>
        /// <param name="color">色。</param>
        /// <param name="opacity">不透明度。</param>
        /// <returns>生成した Brush。</returns>
        private static Brush CreateBrush(Color color, double opacity = 1.0)
        {
            // Freezing makes the brush immutable and shareable across threads. It also lets the
            // pens that use it be frozen.
            var brush = new SolidColorBrush(color) { Opacity = opacity };
            brush.Freeze();
            return brush;
        }

        /// <summary>
        /// Pen を作成します。
        /// </summary>
        /// <param name="color">Pen の色。</param>
        /// <param name="thickness">Pen の太さ。</param>
        /// <param name="dashStyle">Pen の点線の形。</param>
        /// <returns>作成した Pen。</returns>
        private static Pen CreatePen(Color color, double thickness, DashStyle dashStyle = null)
        {
            return CreatePen(CreateBrush(color), thickness, dashStyle);
        }

        /// <summary>
        /// Pen を作成します。
        /// </summary>
        /// <param name="brush">Pen の Brush。</param>
        /// <param name="thickness">Pen の太さ。</param>
        /// <param name="dashStyle">Pen の点線の形。</param>
        /// <returns>作成した Pen。</returns>
        private static Pen CreatePen(Brush brush, double thickness, DashStyle dashStyle = null)
        {
            ThrowIf.Null(brush, nameof(brush));

            Pen pen = new Pen(brush, thickness);
            // A null dash style leaves the Pen's default solid line.
            if (null != dashStyle)
            {
                pen.DashStyle = dashStyle;
            }
            // Freeze succeeds because the brush and dash style passed in are already frozen or
            // freezable.
            pen.Freeze();
            return pen;
        }

        /// <summary>
        /// 線を判別するキーを <see cref="DashStyle"/> に変換します。
        /// </summary>
        /// <param name="type">線の種類。</param>
        /// <returns>指定した種類に対応する <see cref="DashStyle"/>。</returns>
        private static DashStyle ConvertToDashStyle(VisualEffectsSettings.LineStyles type)
        {
            switch (type)
            {
                case VisualEffectsSettings.LineStyles.Dashed:
                    // Dash lengths are in units of pen thickness: at thickness 1 this gives 5 px
                    // drawn, then 5 px gap.
                    var dash = new DashStyle(new double[] { 5, 5 }, 0);
                    dash.Freeze();
                    return dash;

                case VisualEffectsSettings.LineStyles.Dotted:
                    // A zero-length dash shows as a dot only through the pen's dash cap, which is
                    // Square by default, giving one dot every 5 thicknesses.
                    var dot = new DashStyle(new double[] { 0, 5 }, 0);
                    dot.Freeze();
                    return dot;

                default:
                    // DashStyles.Solid is already frozen, so Freeze changes nothing. Any unlisted
                    // style value ends up here as a solid line.
                    var solid = DashStyles.Solid;
                    solid.Freeze();
                    return solid;
            }
        }

        #endregion
    }
}
