/*
 * Models a straight line segment whose geometry lives entirely in its start and end coordinates,
 * defaulting to (-5000,-5000) to (5000,5000). The inherited position setters shift both endpoints
 * by the given value and keep the base position at zero, so moving the line never changes its
 * length or direction. Each coordinate setter raises a change notification, and the Point
 * properties route through those setters. The line always reports itself as connectable. Reverse
 * swaps both the endpoints and the previous and next connection links.
 */
namespace LmCore.MarkingData {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using LmCore.Utility;

    /// <summary>
    /// 直線図形オブジェクトクラスです。
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(FigureConverter))]
    [LocalizedDisplayName("FigureTypeStraightLineName")]
    [CompatibilitySupport]
    public class StraightLineFigure : OpenedFigure, IConnectableFigure {
        /// <summary>
        /// Fixes the order of the four coordinates in the property grid through PropertyOrder.
        /// </summary>
        private enum DisplayOrder {
            StartPointX = 0,
            StartPointY = 1,
            EndPointX = 2,
            EndPointY = 3,
        }

        // スタートポイントX
        private int startPointX = -5000;
        // スタートポイントY
        private int startPointY = -5000;
        // 終端ポイントX
        private int endPointX = 5000;
        // 終端ポイントY
        private int endPointY = 5000;

        /// <summary>
        /// StraightLineFigure クラスの新しいインスタンスを初期化します。
        /// </summary>
        public StraightLineFigure()
            : base(string.Empty) {

            // The fields already hold these values; assigning through the properties also calls
            // RaisePropertyChanged for each coordinate.
            FigureObjectType = FigureType.STRAIGHT_LINE;
            StartPointX = -5000;
            StartPointY = -5000;
            EndPointX = 5000;
            EndPointY = 5000;
        }

        /// <summary>
        /// 直線上の X 位置を取得または設定します。
        /// </summary>
        [Browsable(false)]
        public override int PositionX {
            get {
                return base.PositionX;
            }

            set {
                // The value is treated as a shift, not as an absolute position. Setting 100 on a
                // line from (-5000,-5000) to (5000,5000) gives (-4900,-5000) to (5100,5000), and
                // the base position is reset to 0 each time.
                base.PositionX = 0;

                // 直線は始点・終点の座標で位置を表す
                StartPointX += value;
                EndPointX += value;
            }
        }

        /// <summary>
        /// 直線上の Y 位置を取得または設定します。
        /// </summary>
        [Browsable(false)]
        public override int PositionY {
            get {
                return base.PositionY;
            }

            set {
                // Follows the same shift rule as PositionX, applied to Y. Each assignment adds
                // again, so assigning 100 twice moves the line by 200.
                base.PositionY = 0;
                // 直線は始点・終点の座標で位置を表す
                StartPointY += value;
                EndPointY += value;
            }
        }

        /// <summary>
        /// 角度を取得または設定します。
        /// </summary>
        [Browsable(false)]
        public override int Angle {
            get {
                return base.Angle;
            }
            set {
                // Passes the value straight to the base; the endpoints are not rotated here.
                base.Angle = value;
            }
        }

        /// <summary>
        /// 始点X位置を取得または設定します。
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [ShiftableRange(typeof(int), "XPosStartMin", "XPosStartMax", ErrorMessageResourceName = "E2018",
            ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
        [FixedPoint(3)]
        [LocalizedCategoryName("FigureDrawInfoCat")]
        [PropertyOrder((int)DisplayOrder.StartPointX)]
        [LocalizedDisplayName("XPosStartName")]
        [LocalizedDescription("")]
        [TrackerUpdateTarget(true)]
        public int StartPointX {
            get {
                return this.startPointX;
            }

            set {
                this.startPointX = value;
                // Fires on every assignment, including the shifts made by the PositionX setter.
                this.RaisePropertyChanged("StartPointX");
            }
        }

        /// <summary>
        /// 始点Y位置を取得または設定します。
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [ShiftableRange(typeof(int), "YPosStartMin", "YPosStartMax", ErrorMessageResourceName = "E2018",
            ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
        [FixedPoint(3)]
        [LocalizedCategoryName("FigureDrawInfoCat")]
        [PropertyOrder((int)DisplayOrder.StartPointY)]
        [LocalizedDisplayName("YPosStartName")]
        [LocalizedDescription("")]
        [TrackerUpdateTarget(true)]
        public int StartPointY {
            get {
                return this.startPointY;
            }

            set {
                this.startPointY = value;
                this.RaisePropertyChanged("StartPointY");
            }
        }

        /// <summary>
        /// 始点を取得または設定します。
        /// </summary>
        [Browsable(false)]
        public Point StartPoint {
            get {
                return new Point(startPointX, startPointY);
            }
            set {
                // Assigns X and then Y through the separate setters. A Point change therefore
                // raises two notifications, and an observer can see a state where only X has
                // changed.
                StartPointX = value.X;
                StartPointY = value.Y;
            }
        }

        /// <summary>
        /// 終点X位置を取得または設定します。
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [ShiftableRange(typeof(int), "XPosEndMin", "XPosEndMax", ErrorMessageResourceName = "E2018",
            ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
        [FixedPoint(3)]
        [LocalizedCategoryName("FigureDrawInfoCat")]
        [PropertyOrder((int)DisplayOrder.EndPointX)]
        [LocalizedDisplayName("XPosEndName")]
        [LocalizedDescription("")]
        [TrackerUpdateTarget(true)]
        public int EndPointX {
            get {
                return this.endPointX;
            }

            set {
                this.endPointX = value;
                this.RaisePropertyChanged("EndPointX");
            }
        }

        /// <summary>
        /// 終点Y位置を取得または設定します。
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [ShiftableRange(typeof(int), "YPosEndMin", "YPosEndMax", ErrorMessageResourceName = "E2018",
            ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
        [FixedPoint(3)]
        [LocalizedCategoryName("FigureDrawInfoCat")]
        [PropertyOrder((int)DisplayOrder.EndPointY)]
        [LocalizedDisplayName("YPosEndName")]
        [LocalizedDescription("")]
        [TrackerUpdateTarget(true)]
        public int EndPointY {
            get {
                return this.endPointY;
            }

            set {
                this.endPointY = value;
                this.RaisePropertyChanged("EndPointY");
            }
        }

        /// <summary>
        /// 終点を取得または設定します。
        /// </summary>
        [Browsable(false)]
        public Point EndPoint {
            get {
                return new Point(endPointX, endPointY);
            }
            set {
                EndPointX = value.X;
                EndPointY = value.Y;
            }
        }

        /// <summary>
        /// 図形を接続可能かを取得します。
        /// </summary>
        [Browsable(false)]
        public override bool IsConnectable {
            // Always true, whatever the line's state.
            get { return true; }
        }

        /// <summary>
        /// 始点・終点を逆転し、直線の向きを逆にします。
        /// 図形同士の接続情報についても終点から始点へと付け替えて反転させます。
        /// </summary>
        public void Reverse() {
            // 直線を構成する始・終端座標を入れ替えます
            Point tempPoint = StartPoint;
            // The saved start point is needed because, once StartPoint holds the end coordinates,
            // the original start would otherwise be lost.
            StartPoint = EndPoint;
            EndPoint = tempPoint;
            // 接続されている図形の情報を入れ替えます
            IConnectableFigure tempfigure = PreviousFigure;
            // Swapping the links keeps them consistent with the flipped direction: the old next
            // figure becomes the previous one.
            PreviousFigure = NextFigure;
            NextFigure = tempfigure;
            return;
        }
    }
}
