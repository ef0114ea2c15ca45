/*
 * Renders marking objects onto a RenderTargetBitmap by drawing their vector arrays into a
 * DrawingVisual, with pens chosen from laser-power, highlight, repeat and finder flags.
 * MarkingDataGeometry caches the transforms shared across calls. PrepareSysOffsetTransform builds
 * the global chip-correction transform once. PrepareTransform records an outer transform and
 * rebuilds the per-group transform when the group changes. RenderObject pushes a clip plus the
 * outer, system and object transforms before each draw and pops them afterwards. PrepareTransform
 * reads the cached system transform when it computes the spot rotation, so calling
 * PrepareSysOffsetTransform first lets that angle include it. VectorDrawer converts coordinates to
 * display pixels and splits each vector array into a normal geometry and a zero-power geometry.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.DrawingMedia
{
    /// <summary>
    /// 印字データをDrawingVisualとして可視化するためのGeometryMakerの機能を提供するクラス。
    /// </summary>
    public class MarkingDataGeometry : GeometryMaker
    {
        /// <summary>
        /// Built with the same scale and offset as the base class. Its SpotRotationTheta is set by
        /// SetSpotRotation and stays in effect for every later RenderObject call until the group
        /// changes.
        /// </summary>
        private readonly VectorDrawer _vectorDrawer;
        /// <summary>
        /// Null when the constructor received no transform parameter. PrepareTransform and
        /// PrepareSysOffsetTransform then do nothing, _objTransform and _sysTransform stay null,
        /// and BeginDraw skips them.
        /// </summary>
        private readonly GeometryDrawingTransformUtil _transformUtil;

        private Transform _outerTransform;      //管理番号、シリアル番号、ターゲットフォルダ、表示倍率を考慮した変換
        private Transform _objTransform;        //基準点設定・部分印字対象画像の変形をのぞく、オブジェクト毎の変換。その他、集合内移動、集合場所移動等
        private Transform _sysTransform;        //チップ補正変換
        private ObjectGroup _prevGroup;        //最後に作成したオブジェクトtransformの元になったGroup

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="scale"></param>
        /// <param name="offset"></param>
        /// <param name="transformParameter">チップ補正変換の情報</param>
        public MarkingDataGeometry(double scale, Point offset, CoordinateTransformParameter transformParameter)
            : base(scale, offset)
        {
            _vectorDrawer = new VectorDrawer(scale, offset);

            //transformParameterにnullが渡された場合は補正機能を使用しないものとして、
            //_transformUtilにnullを代入し、tranformを作成しない。
            if (transformParameter != null)
                _transformUtil = new GeometryDrawingTransformUtil(scale, offset, transformParameter);
        }

        /// <summary>
        /// オブジェクトの形状を変更する情報をカプセル化したTransform情報を作成し、継続するオブジェクトの描画のためにキャッシュする。
        /// 同じグループに属するオブジェクトではkeyObjを含んだ全ての描画オブジェクトが、なんらかの操作によって移動することはない。
        /// 
        /// 作成予定のTransform情報:
        ///   TransformGroup 1. 集合内部の移動や、部分印字、座標補正チップ補正による変形（timling blockを除くグループ内全オブジェクトが同一）
        ///   
        /// 別のタイミングで作成するTransform情報
        ///   Transform 2. 個別のオブジェクトの回転や部分印字対象オブジェクトの座標による変形
        ///   Transform 3. マーキングデータの座標系の位置 [このオブジェクトの描画フレーム内での基準座標]
        /// </summary>
        public void PrepareTransform(MarkingFile markingFile, ObjectGroup group, Transform outerTransform = null)
        {
            // The outer transform is replaced on every call, including with null, even when the
            // cached group transform is kept.
            _outerTransform = outerTransform;

            if (_transformUtil != null)
            {
                //Groupが変更されたか、前回使用したTransformがない場合にTransformGroup 1を再生成する
                if (_objTransform == null || _prevGroup == null || _prevGroup != group)
                {
                    // Passing the same group again keeps the cached transform and spot angle, so
                    // anything in markingFile that changes between such calls is not reflected
                    // until the group differs.
                    var transform = _transformUtil.CreateTransform(markingFile, group);
                    _objTransform = transform;
                    // SetSpotRotation runs only on this rebuild and reads whatever _sysTransform
                    // holds now; if it is still null, only the object transform's rotations count.
                    _prevGroup = group;

                    //チップ補正から、回転テキストに手動反映するための回転角度を計算・設定する
                    SetSpotRotation(transform, _sysTransform);
                }
            }
        }

        /// <summary>
        /// 全体のチップ補正用のTransformを作成する
        /// </summary>
        public void PrepareSysOffsetTransform()
        {
            // The system transform is created at most once per instance; later calls return early
            // and the first result is kept.
            if (_transformUtil == null || _sysTransform != null)
                return;

            _sysTransform = _transformUtil.CreateSysOffsetTransform();
        }

        /// <summary>
        /// チップ補正回転角度から、回転テキストに手動反映するための回転角度を計算・設定する
        /// </summary>
        /// <param name="objTransform">オブジェクトTrasform</param>
        /// <param name="sysTransform">全体のチップ補正Trasform</param>
        private void SetSpotRotation(Transform objTransform, Transform sysTransform)
        {
            // Stays null when neither transform is a TransformGroup holding a RotateTransform,
            // which clears SpotRotationTheta. Example: child rotations of 30 and -10 degrees give
            // 20, which is normalized and stored negated in radians (about -0.349 if normalization
            // leaves 20 unchanged).
            double? sumAngle = null;

            recgTransform(objTransform);
            recgTransform(sysTransform);

            if (sumAngle.HasValue)
            {
                double deg = GeometryHelper.NormalizeDegree(sumAngle.Value);
                double rad = GeometryHelper.DegreeToRadian(deg);
                // DrawSpotVector rotates by minus this value, so the two negations cancel and each
                // spot cross turns by the summed angle itself.
                _vectorDrawer.SpotRotationTheta = -rad;
            }
            else
            {
                _vectorDrawer.SpotRotationTheta = null;
            }

            //gather回転角度計算
            void recgTransform(Transform trans)
            {
                //valueに合成された回転角度を求める
                if (trans is TransformGroup transGroup)
                {
                    // Only direct children of a TransformGroup are counted; a bare RotateTransform
                    // or a rotation inside a nested group adds nothing.
                    var ts = transGroup.Children;
                    foreach (var t in ts.OfType<RotateTransform>())
                        sumAngle = (sumAngle ?? 0.0) + t.Angle;
                }
            }
        }

        /// <summary>
        /// 単体のオブジェクトを指定したDrawingVisualに対して描画する。
        /// 描画内容は全体の拡大縮小、管理番号・シリアル番号周りの回転、座標系の移動が
        /// 考慮されている。
        /// </summary>
        public void RenderObject(
            RenderTargetBitmap renderTarget,
            DrawingVisual drawVisual,
             MarkingObjectBase obj,
            bool isLaserPowerZero,
            bool isHighLight,
            bool isFinderView,
            Rect? dispRegion = null)
        {
            // Returns without drawing when there is no bitmap or object; the clip and transform
            // stacks are untouched.
            if (renderTarget == null || obj == null)
                return;

            RectangleGeometry clip = null;
            // The clip is computed once per call and frozen, so the same geometry is shared by
            // every draw cycle below.
            if (dispRegion != null)
            {
                //NOTE:obj毎の描画なので、ここでのクリップはコストを増大させるだけ。repeatVectorの描画毎でもクリップを
                //      行うと、多少改善するかもしれないが。最終的にここで計算したクリップ座標はRenderCanvasに保存し、
                //      DrawingVisual生成時に再利用する等、改善の余地はあり
                CalcDrawScope(dispRegion.Value,
                    out var dispWidth, out var dispHeight, out var dispLeft, out _, out var dispTop, out _);
                // Of the outputs from the base class's CalcDrawScope, only left, top, width and
                // height are used to build the clip rectangle.
                var rect = new Rect(dispLeft, dispTop, dispWidth, dispHeight);
                clip = new RectangleGeometry(rect);
                clip.Freeze();
            }

            //ベクターオブジェクトの描画
            var repVectors = obj.RepeatVectors;
            var mainVector = obj.Vector;
            // Repeat vectors are drawn before the main vector. They use the repeat pen, or the
            // unmarkable pen when the laser power is zero or the object is not markable; in finder
            // view both cases use the layout pen.
            if (repVectors != null)
            {
                Pen pen = SelectPen(
                    isLaserPowerZero || !MarkingObjectPropertyResolver.GetIsMarkableResolved(obj), 
                    false, true, isFinderView);
                foreach (var rv in repVectors)
                {
                    // Skips null entries and the entry that is the very array of the main vector,
                    // so the main vector is not drawn a second time in repeat colour.
                    if (rv == null || rv == mainVector)
                        continue;

                    // Each repeat vector gets its own open, draw and close cycle followed by a
                    // Render, so the bitmap gathers all of them one after another.
                    using (var drawContext = drawVisual.Open())
                    {
                        int popCount = BeginDraw(drawContext, clip,
                            _outerTransform, _sysTransform, _objTransform);

                        _vectorDrawer.DrawVector(drawContext, pen, rv);

                        EndDraw(drawContext, popCount);
                    }
                    renderTarget.Render(drawVisual);
                }
            }

            // The main vector is drawn when there are no repeat vectors, or when there are and
            // IsMarkOffBaseVector is false. With repeats present and the flag true, neither the
            // main vector nor the quiet zone is drawn.
            if (mainVector != null && repVectors == null ||
                mainVector != null && repVectors != null && obj.IsMarkOffBaseVector == false)
            {
                using (var drawContext = drawVisual.Open())
                {
                    int popCount = BeginDraw(drawContext, clip,
                        _outerTransform, _sysTransform, _objTransform);

                    // Markable objects get the state-dependent pen, and custom shapes and
                    // point-radiation objects can highlight single elements. Unmarkable objects
                    // always use the unmarkable pen, even in finder view or when highlighted.
                    if (MarkingObjectPropertyResolver.GetIsMarkableResolved(obj))
                    {
                        var objPen = SelectPen(isLaserPowerZero, isHighLight, false, isFinderView);
                        //特殊形状については描画方法を変更
                        if (obj is CustomShapeObject customShapeObj)
                            DrawCustomShapeObject(drawContext, objPen, customShapeObj, isLaserPowerZero, isHighLight);
                        else if (obj is PointRadiationObject pointRadObj)
                            DrawPointRadiationObject(drawContext, objPen, pointRadObj, isLaserPowerZero, isHighLight);
                        else
                            _vectorDrawer.DrawVector(drawContext, objPen, mainVector);
                    }
                    else
                    {
                        var pen = GeometryMakerColoring.UnmarkableVectorLinePen;
                        _vectorDrawer.DrawVector(drawContext, pen, mainVector);
                    }

                    EndDraw(drawContext, popCount);
                }
                // Rendering here, before the finder-view return, puts the main vector on the
                // bitmap in every view.
                renderTarget.Render(drawVisual);

                //クワワーンライン描画チェックが入っていたら、クワワーンラインを描画する。
                //ファインダ画面では描画しない。
                if (isFinderView)
                    return;

                // The quiet-zone outline is drawn in a third cycle under the same clip and
                // transform stack as the object.
                if (obj is BarcodeObject barcode && barcode.IsNeedDrawQuietZone)
                {
                    Pen pen = GeometryMakerColoring.UnmarkableVectorLinePen;
                    using (var drawContext = drawVisual.Open())
                    {
                        int popCount = BeginDraw(drawContext, clip,
                            _outerTransform, _sysTransform, _objTransform);

                        DrawQuietZoneLine(drawContext, pen, barcode);

                        EndDraw(drawContext, popCount);
                    }
                    renderTarget.Render(drawVisual);
                }
            }
        }

        /// <summary>
        /// 指定したDrawingContextに対してpushしたTransformの数を返す。
        /// </summary>
        /// <param name="drawContext">Transformを適用するコンテキスト</param>
        /// <param name="transforms">transform1, transform2,...の順で適用される</param>
        /// <returns></returns>
        private int BeginDraw(IDrawingContext drawContext, RectangleGeometry clipGeometry, params Transform[] transforms)
        {
            ThrowIf.Null(drawContext, nameof(drawContext));

            // The clip counts toward the total because Pop removes it as well; EndDraw must get
            // exactly this count to leave the context balanced.
            int transformCount = 0;
            if (clipGeometry != null)
            {
                drawContext.PushClip(clipGeometry);
                transformCount++;
            }
            var ts = transforms;
            // Transforms are pushed in argument order, and null entries are skipped without being
            // counted. RenderObject therefore pushes outer, then system, then object, and only the
            // non-null ones.
            foreach (var t in ts ?? Enumerable.Empty<Transform>())
            {
                if (t != null)
                {
                    drawContext.PushTransform(t);
                    transformCount++;
                }
            }

            return transformCount;
        }

        private void EndDraw(IDrawingContext drawContext, int popCount)
        {
            ThrowIf.Null(drawContext, nameof(drawContext));

            // Pops exactly the number of pushes reported by BeginDraw, removing the transforms and
            // then the clip.
            for (int i = 0; i < popCount; i++)
                drawContext.Pop();
        }

        /// <summary>
        /// 描画に使用するPenを取得する
        /// </summary>
        private Pen SelectPen(
            bool isLaserPowerZero, 
            bool isHighLight, 
            bool isRepeat, 
            bool isFinderView)
        {
            // Priority is finder view, then repeat, then highlight, then zero laser power, then
            // normal. Example: a highlighted object with zero power gets the selected pen, not the
            // unmarkable one.
            if (isFinderView)
                //ファインダ用のベクターの線です。
                return GeometryMakerColoring.MarkingLayoutLinePen;

            if (isRepeat)
            {
                //リピートオブジェクトの線です。
                if (!isLaserPowerZero)
                    return GeometryMakerColoring.RepeatedVectorLinePen;
                else
                    return GeometryMakerColoring.UnmarkableVectorLinePen;
            }

            if (isHighLight)
                //選択中のオブジェクトの色です。
                return GeometryMakerColoring.SelectedVectorLinePen;

            if (isLaserPowerZero)
                return GeometryMakerColoring.UnmarkableVectorLinePen;
            else
                //ベクタオブジェクトの色です。
                return GeometryMakerColoring.NormalVectorLinePen;
        }

        /// <summary>
        /// A selected element always gets the selected pen, whatever its laser power; other
        /// elements fall back to the unmarkable or normal pen.
        /// </summary>
        private Pen SelectElementPen(bool hasElement, bool isLaserPowerZero)
        {
            if (hasElement)
            {
                return GeometryMakerColoring.SelectedVectorLinePen;
            }

            if (isLaserPowerZero)
                return GeometryMakerColoring.UnmarkableVectorLinePen;
            else
                return GeometryMakerColoring.NormalVectorLinePen;
        }

        private void DrawCustomShapeObject(
            IDrawingContext drawContext,
            Pen objPen,
            CustomShapeObject customShapeObj,
            bool isLaserPowerZero,
            bool isHighLight)
        {
            if (customShapeObj == null)
                return;

            // When Elements is null nothing is drawn at all, not even the object's own Vector.
            var elements = customShapeObj.Elements;
            if (elements == null)
                return;

            // The selection is read from the shared CommonFeatures manager rather than passed in.
            // Per-element pens are used only when the object is highlighted and at least one
            // element is selected; otherwise the whole Vector is drawn with objPen.
            var selElements = CommonFeatures.MarkingDataManager.SelectionInfo.SelectedCustomShapeElements;
            if (isHighLight && selElements.Count() > 0)
            {
                foreach (var el in elements)
                {
                    var vector = el.Vector;
                    if (vector == null)
                        continue;

                    // Membership is checked with Contains against the shared selection for each
                    // element. Elements whose Vector is null were already skipped above.
                    bool hasElement = selElements.Contains(el);
                    Pen pen = this.SelectElementPen(hasElement, isLaserPowerZero);
                    _vectorDrawer.DrawVector(drawContext, pen, vector);
                }
            }
            else
            {
                _vectorDrawer.DrawVector(drawContext, objPen, customShapeObj.Vector);
            }
        }

        private void DrawPointRadiationObject(
           IDrawingContext drawContext,
           Pen objPen,
           PointRadiationObject pointRadObj,
           bool isLaserPowerZero,
           bool isHighLight)
        {
            if (pointRadObj == null)
                return;

            var elements = pointRadObj.Elements;
            if (elements == null)
                return;

            // Same scheme as the custom shape case, but it reads the selected point-radiation
            // elements from the shared selection.
            var selElements = CommonFeatures.MarkingDataManager.SelectionInfo.SelectedPointRadElements;
            if (isHighLight && selElements.Count() > 0)
            {
                foreach (var el in elements)
                {
                    var vector = el.Vector;
                    if (vector == null)
                        continue;

                    bool hasElement = selElements.Contains(el);
                    Pen pen = this.SelectElementPen(hasElement, isLaserPowerZero);
                    _vectorDrawer.DrawVector(drawContext, pen, vector);
                }
            }
            else
            {
                _vectorDrawer.DrawVector(drawContext, objPen, pointRadObj.Vector);
            }
        }

        /// <summary>
        /// クワワーンラインの描画を行います。
        /// </summary>
        private void DrawQuietZoneLine(IDrawingContext drawContext, Pen pen, BarcodeObject barcode)
        {
            if (drawContext == null || pen == null || barcode == null)
                return;
            // Integer division truncates, so a WholeWidth of 101 gives a halfWidth of 50 and the
            // outline is drawn one unit narrower than the odd width.
            int halfWidth = (barcode.WholeWidth / 2);
            int halfHeight = (barcode.WholeHeight / 2);
            var center = new Point(barcode.PositionX, barcode.PositionY);
            // The barcode Angle is negated before conversion to radians, and each corner is
            // rotated by it about the barcode position.
            double theta = GeometryHelper.MdegToRad(-barcode.Angle);

            StreamGeometry geo = new StreamGeometry();
            using (StreamGeometryContext context = geo.Open())
            {
                // Corners are rotated in marking coordinates and only then converted to display
                // pixels, unlike the spot crosses, which are rotated after conversion.
                Point p1 = new Point(barcode.PositionX + halfWidth, barcode.PositionY + halfHeight);
                p1 = GeometryHelper.RotatePoint(p1, center, theta);
                p1 = ToDisplayCoord(p1.X, p1.Y);
                // The figure is started as unfilled and closed, so the edge from p4 back to p1 is
                // added implicitly and only the outline is stroked.
                context.BeginFigure(p1, false, true);

                Point p2 = new Point(barcode.PositionX - halfWidth, barcode.PositionY + halfHeight);
                p2 = GeometryHelper.RotatePoint(p2, center, theta);
                p2 = ToDisplayCoord(p2.X, p2.Y);
                context.LineTo(p2, true, true);

                Point p3 = new Point(barcode.PositionX - halfWidth, barcode.PositionY - halfHeight);
                p3 = GeometryHelper.RotatePoint(p3, center, theta);
                p3 = ToDisplayCoord(p3.X, p3.Y);
                context.LineTo(p3, true, true);

                Point p4 = new Point(barcode.PositionX + halfWidth, barcode.PositionY - halfHeight);
                p4 = GeometryHelper.RotatePoint(p4, center, theta);
                p4 = ToDisplayCoord(p4.X, p4.Y);
                context.LineTo(p4, true, true);
            }

            // The geometry is frozen before drawing, and an empty geometry is not passed to
            // DrawGeometry.
            geo.Freeze();
            if (!geo.IsEmpty())
                drawContext.DrawGeometry(null, pen, geo);
        }

        /// <summary>
        /// Uses the base class's Scale and Offset, the same values VectorDrawer copied at
        /// construction.
        /// </summary>
        private Point ToDisplayCoord(double x, double y)
        {
            return CoordinateConverter.ConvertUmToDispPx(
                x, y, this.Scale, this.Offset);
        }
    }

    /// <summary>
    /// マーキング文字列の描画に特化した処理を提供します
    /// </summary>
    internal class VectorDrawer
    {
        /// <summary>
        /// Scale and offset are copied at construction and cannot change afterwards, so they must
        /// match the base class values this drawer was built with.
        /// </summary>
        private readonly double _scale;
        private readonly Point _offset;

        internal VectorDrawer(double scale, Point offset)
        {
            _scale = scale;
            _offset = offset;
        }

        /// <summary>
        /// Transform後に複数回回転させるための回転値（弧度）
        /// </summary>
        internal double? SpotRotationTheta { get; set; }

        internal void DrawVector(
           IDrawingContext drawContext,
           Pen normalPen,
           TVVector[] vector)
        {
            // A null context or pen throws. A null or empty vector, or a missing zero-power pen,
            // just returns without drawing.
            ThrowIf.Null(drawContext, nameof(drawContext));
            ThrowIf.Null(normalPen, nameof(normalPen));

            Pen laserPowerZeroPen = GeometryMakerColoring.LaserPowerZeroPen;
            if (vector == null || vector.Length == 0 || laserPowerZeroPen == null)
                return;

            // Two geometries are filled in one pass: vectors with zero power go to one and are
            // drawn with LaserPowerZeroPen, and all others go to the other and use normalPen.
            var geoNormal = new StreamGeometry();
            var geoLaserPowerZero = new StreamGeometry();

            using (var normalContext = geoNormal.Open())
            using (var zeroContext = geoLaserPowerZero.Open())
            {
                int cnt = vector.Length;
                UInt32 prevSegNo = 0;
                for (int i = 0; i < cnt; i++)
                {
                    var context = vector[i].mod.power == 0 ? zeroContext : normalContext;
                    // A new figure starts at the first vector, whenever segmentNo changes, and
                    // whenever the vector moves to the other geometry because its power switches
                    // between zero and non-zero. A first segmentNo of 0 still starts one because
                    // of the i == 0 test.
                    bool isNewSegment = (prevSegNo != vector[i].segmentNo) || (i == 0)
                        || ((vector[i].mod.power == 0) != (vector[i - 1].mod.power == 0));
                    // Example: segment numbers 1, 1, 2 with powers 5, 0, 0. Vector 0 starts a
                    // figure in the normal geometry, vector 1 starts one in the zero geometry
                    // because the power changed, and vector 2 starts another there because the
                    // segment changed.
                    DrawVector(context, ref vector[i], isNewSegment);
                    prevSegNo = vector[i].segmentNo;
                }
            }
            // The normal geometry is drawn first, so zero-power strokes are painted on top of it
            // where the two overlap.
            geoNormal.Freeze();
            if (!geoNormal.IsEmpty())
                drawContext.DrawGeometry(null, normalPen, geoNormal);
            geoLaserPowerZero.Freeze();
            if (!geoLaserPowerZero.IsEmpty())
                drawContext.DrawGeometry(null, laserPowerZeroPen, geoLaserPowerZero);
        }

        private void DrawVector(
          StreamGeometryContext context,
          ref TVVector vec,
          bool isNewSegment)
        {
            // Dispatches on the vector type to the matching union field. Any type not listed adds
            // nothing to the geometry.
            switch (vec.type)
            {
                case VVectorType.Spot:
                    DrawSpotVector(context, ref vec.data.spot, isNewSegment);
                    break;
                case VVectorType.Bezier:
                    DrawBezierVector(context, ref vec.data.bezier, isNewSegment);
                    break;
                case VVectorType.Line:
                    DrawLineVector(context, ref vec.data.line, isNewSegment);
                    break;
                case VVectorType.SplineStart:
                    // The interval argument 0, 1 or 2 tells ConvertToBezier whether this piece is
                    // the start, middle or end of a spline.
                    DrawSplineVector(context, ref vec.data.spline, 0, isNewSegment);
                    break;
                case VVectorType.SplineMiddle:
                    DrawSplineVector(context, ref vec.data.spline, 1, isNewSegment);
                    break;
                case VVectorType.SplineEnd:
                    DrawSplineVector(context, ref vec.data.spline, 2, isNewSegment);
                    break;
                default:
                    break;
            }
        }

        private void DrawSpotVector(StreamGeometryContext context, ref TVSpot spot, bool isNewSegment)
        {
            // A spot adds a cross only when it starts a new figure. Later spots in the same
            // segment with the same power draw nothing.
            if (!isNewSegment)
                return;

            var spotPoint = ToDisplayCoord(ref spot.p);
            // The arms reach 6 units on each side in display coordinates after conversion, so
            // their length does not follow _scale.
            Point[] points = new Point[]
            {
                new Point(spotPoint.X - 6, spotPoint.Y),
                new Point(spotPoint.X + 6, spotPoint.Y),
                new Point(spotPoint.X, spotPoint.Y - 6),
                new Point(spotPoint.X, spotPoint.Y + 6),
            };

            //チップ補正用のスポット回転処理を組み込む
            if (this.SpotRotationTheta != null)
            {
                double theta = this.SpotRotationTheta.Value;
                // Each end point is rotated about the spot centre. Because SpotRotationTheta is
                // already negated, the net turn is the summed chip-correction angle.
                for (int i = 0; i < points.Length; i++)
                    points[i] = GeometryHelper.RotatePoint(points[i], spotPoint, -theta);
            }

            // Adds two open, unfilled figures, one from points 0 to 1 for the horizontal arm and
            // one from points 2 to 3 for the vertical arm.
            int index = 0;
            for (int i = 0; i < 2; i++)
            {
                context.BeginFigure(points[index], false, false);
                context.LineTo(points[index + 1], true, true);
                index += 2;
            }
        }

        private void DrawBezierVector(StreamGeometryContext context, ref TVBezier bezier, bool isNewSegment)
        {
            // Without a new figure, the curve continues from the current point, so p0 is ignored
            // and the curve is assumed to start where the previous vector ended.
            if (isNewSegment)
            {
                Point p0 = ToDisplayCoord(ref bezier.p0);
                context.BeginFigure(p0, false, false);
            }

            Point p1 = ToDisplayCoord(ref bezier.p1);
            Point p2 = ToDisplayCoord(ref bezier.p2);
            Point p3 = ToDisplayCoord(ref bezier.p3);

            context.BezierTo(p1, p2, p3, true, true);
        }

        private void DrawLineVector(StreamGeometryContext context, ref TVLine line, bool isNewSegment)
        {
            // Follows the same continuation rule as the Bezier case: p0 is used only when a new
            // figure starts here.
            if (isNewSegment)
            {
                Point p0 = ToDisplayCoord(ref line.p0);
                context.BeginFigure(p0, false, false);
            }

            Point p1 = ToDisplayCoord(ref line.p1);

            context.LineTo(p1, true, true);
        }

        private void DrawSplineVector(
            StreamGeometryContext context,
            ref TVSpline spline,
            int interval,
            bool isNewSegment)
        {
            // The spline piece is turned into a Bezier and drawn under the same new-figure rule,
            // so consecutive spline pieces join into one figure.
            var bezier = TVSplineExtension.ConvertToBezier(spline, interval);
            this.DrawBezierVector(context, ref bezier, isNewSegment);
        }

        private Point ToDisplayCoord(ref TVPoint value)
        {
            // Converts using the scale and offset captured in the constructor.
            return CoordinateConverter.ConvertUmToDispPx(
                value.x, value.y, _scale, _offset);
        }
    }
}
