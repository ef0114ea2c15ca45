using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.MarkingData
{
    // **************************************************************************
    /// <summary>
    /// Represents an arc figure - a portion of a circle.
    /// </summary>
    // **************************************************************************
    [Serializable]
    [TypeConverter(typeof(FigureConverter))]
    public class CircularArcFigure : OpenedFigure, IConnectableFigure
    {
        // ---------------------------------------------------
        // Display order in the properties pane
        // ---------------------------------------------------
        private enum DisplayOrder
        {
            /// <summary>
            /// Each value is cast to int for PropertyOrder, so the member order here is the order
            /// in the properties pane. Inserting a member shifts every later one by one.
            /// </summary>
            StartPointX = 0,
            StartPointY,
            EndPointX,
            EndPointY,
            Radius,   
            PrintDirection,

            OpenAngle,   
            PassPointX,   
            PassPointY,
            TangentialDirection,
            StartAngle,
            CentralAngle,

            CentralPointX,
            CentralPointY,

            SettingType
        }

        // ---------------------------------------------------
        // Data members
        // ---------------------------------------------------
        private int startPointX = -20000;
        private int startPointY;
        private int endPointX = 20000;
        private int endPointY;
        private int radius = 25000;
        private PrintDirectionType printDirection = PrintDirectionType.RIGHT;

        private OpenAngleType openAngle;
        private OperationSettingType settingType;
        private TangentialDirectionType tangentDirection;

        /// <summary>
        /// These start at zero and are filled in only by the constructor, and only when
        /// MathArc.CalcArcCenter succeeds.
        /// </summary>
        private int passPointX;
        private int passPointY;
        private int startAngle;
        private int centralAngle;

        private int centralPointX;
        private int centralPointY;

        public CircularArcFigure()
            : base("円弧")
        {
            // ---------------------------------------------------
            // Initialize data members
            // ---------------------------------------------------
            FigureObjectType = FigureType.CIRCULAR_ARC;

            // These repeat the field initializers through the setters, so each default also raises
            // its change notification.
            StartPointX = -20000;
            StartPointY = 0;
            EndPointX = 20000;
            EndPointY = 0;
            Radius = 25000;
            PrintDirection = PrintDirectionType.RIGHT;

            // ---------------------------------------------------
            // Default for other member variables
            // ---------------------------------------------------
            OpenAngle = OpenAngleType.UNDER;
            // This central angle is replaced at the end of the constructor when a centre is found.
            // It is kept only on the early return below.
            CentralAngle = 200;

            // ---------------------------------------------------
            // Calculate central point from other data
            // ---------------------------------------------------
            MySweepDirection dir = (PrintDirection == 0) ? MySweepDirection.Clockwise : MySweepDirection.Counterclockwise;
            // openAngle was just set to UNDER through OpenAngle, so isOverHalf is always false
            // here.
            bool isOverHalf = openAngle == OpenAngleType.OVER;
            Point center;
            // With the defaults the half chord is 20000 and the radius 25000, so the centre lies
            // sqrt(25000² - 20000²) = 15000 from the chord midpoint (0, 0). dir and isOverHalf
            // choose the side.
            if (!MathArc.CalcArcCenter(StartPoint, EndPoint, out center,
                Radius, dir, isOverHalf))
            {
                // If no centre is found, the centre, start angle and pass point stay at zero and
                // CentralAngle stays 200.
                return;
            }

            // ---------------------------------------------------
            // Next, calculate the data other than the central 
            // point and radius.
            // ---------------------------------------------------

            // Set the angle of the start point viewed from 
            // the central point
            centralPointX = center.X;
            // The centre must be stored before the next line, because CentralPoint reads these two
            // fields.
            centralPointY = center.Y;
            var tmpVector1 = new TMathVector(CentralPoint, StartPoint);
            startAngle = GeometryHelper.RadToMdeg(tmpVector1.Angle);

            // Calculate the central angle from the start and end
            // point coordinates 
            double startAngleRad = new TMathVector(center, StartPoint).Angle;
            double endAngleRad = new TMathVector(center, EndPoint).Angle;
            // This is the plain absolute difference of the two directions; no 2π adjustment is
            // applied here.
            double a = Math.Abs(endAngleRad - startAngleRad);
            centralAngle = GeometryHelper.RadToMdeg(a);

            // Calculate mid point coordinates
            Point midPoint = MathArc.CalcArcMidPoint(center, startAngleRad, endAngleRad,
                dir, radius, isOverHalf);
            // The point from CalcArcMidPoint becomes the pass point, which the three-point method
            // later reads as its third point.
            passPointX = midPoint.X;
            passPointY = midPoint.Y;
        }

        // ---------------------------------------------------
        // The PosX corresponding to the figure itself is not used.
        // Do not display it.
        // ---------------------------------------------------
        [Browsable(false)]
        public override int PositionX
        {
            get { return base.PositionX; }
            set
            {
                // -----------------------------------------------
                // Here, do not modify the base.PositionX value.
                // PositionX is used for the movement offset value of the original figure
                // during multiple selection.
                // During move operation, this sets the next movement value.
                // If you modify the base.PositionX value, the offset value
                // during multiple selection becomes overwritten.
                // -----------------------------------------------
                base.PositionX = 0;
                // value is a movement amount, not a position. It is added to the start, end,
                // centre and pass X coordinates, so assigning 100 twice moves the arc by 200.
                UpDatePosX(value);
            }
        }

        // ---------------------------------------------------
        // The PosY corresponding to the figure itself is not used.
        // Do not display it.
        // ---------------------------------------------------
        [Browsable(false)]
        public override int PositionY
        {
            get { return base.PositionY; }
            set
            {
                // -----------------------------------------------
                // Here, do not modify the base.PositionY value.
                // PositionY is used for the movement offset value of the original figure
                // during multiple selection.
                // During move operation, this sets the next movement value.
                // If you modify the base.PositionY value, the offset value
                // during multiple selection becomes overwritten.
                // -----------------------------------------------
                base.PositionY = 0;
                // As with PositionX, value is a movement amount added to all four Y coordinates.
                UpDatePosY(value);
            }
        }

        // ***************************************************
        /// <summary>
        /// The angle.
        /// However, the circular arc does not use an angle figure.
        /// Do not display it on the Properties pane.
        /// </summary>
        // ***************************************************
        [Browsable(false)]
        public override int Angle
        {
            get { return base.Angle; }
            // The value is passed through to the base unchanged; this override only hides the
            // property from the pane.
            set { base.Angle = value; }
        }

        /// <summary>
        /// RefreshProperties.All makes the property grid re-read every property after this one
        /// changes, so recalculated values appear at once. The setter itself does no geometry; the
        /// arc is recalculated in InternalRaiseEndPropertiesChanged.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(FixedPointConverter))]
        [ShiftableRange(typeof(int), "XPosStartMin",
            "XPosStartMax",
            ErrorMessageResourceName = "E2018",
            ErrorMessageResourceType = typeof(Resources))]
        [FixedPoint(3)]
        [LocalizedCategoryName("FigureDrawInfoCat")]
        [PropertyOrder((int)DisplayOrder.StartPointX)]
        [LocalizedDisplayName("XPosStartName")]
        [LocalizedDescription("")]
        public int StartPointX
        {
            get { return startPointX; }
            set
            {
                startPointX = value;
                RaisePropertyChanged("StartPointX");
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(FixedPointConverter))]
        [ShiftableRange(typeof(int), "YPosStartMin",
            "YPosStartMax",
            ErrorMessageResourceName = "E2018",
            ErrorMessageResourceType = typeof(Resources))]
        [FixedPoint(3)]
        [LocalizedCategoryName("FigureDrawInfoCat")]
        [PropertyOrder((int)DisplayOrder.StartPointY)]
        [LocalizedDisplayName("YPosStartName")]
        [LocalizedDescription("")]
        public int StartPointY
        {
            get { return startPointY; }
            set
            {
                startPointY = value;
                RaisePropertyChanged("StartPointY");
            }
        }

        [Browsable(false)]
        public Point StartPoint
        {
            get { return new Point(startPointX, startPointY); }
            set
            {
                // X is set before Y through the properties, raising two notifications with nothing
                // recalculated in between.
                StartPointX = value.X;
                StartPointY = value.Y;
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(FixedPointConverter))]
        [ShiftableRange(typeof(int), "XPosEndMin",
            "XPosEndMax",
            ErrorMessageResourceName = "E2018",
            ErrorMessageResourceType = typeof(Resources))]
        [FixedPoint(3)]
        [LocalizedCategoryName("FigureDrawInfoCat")]
        [PropertyOrder((int)DisplayOrder.EndPointX)]
        [LocalizedDisplayName("XPosEndName")]
        [LocalizedDescription("")]
        public int EndPointX
        {
            get { return endPointX; }
            set
            {
                endPointX = value;
                RaisePropertyChanged("EndPointX");
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(FixedPointConverter))]
        [ShiftableRange(typeof(int), "YPosEndMin",
            "YPosEndMax",
            ErrorMessageResourceName = "E2018",
            ErrorMessageResourceType = typeof(Resources))]
        [FixedPoint(3)]
        [LocalizedCategoryName("FigureDrawInfoCat")]
        [PropertyOrder((int) DisplayOrder.EndPointY)]
        [LocalizedDisplayName("YPosEndName")]
        [LocalizedDescription("")]
        public int EndPointY
        {
            get { return endPointY; }
            set
            {
                endPointY = value;
                RaisePropertyChanged("EndPointY");
            }
        }

        [Browsable(false)]
        public Point EndPoint
        {
            get { return new Point(endPointX, endPointY); }
            set
            {
                EndPointX = value.X;
                EndPointY = value.Y;
            }
        }

        /// <summary>
        /// ON_CIRCLE reads Radius as input. THREE_POINT and CENTER_POINT overwrite it from the
        /// points, and TANGENT reads it for the tangent point and then overwrites it.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(FixedPointConverter))]
        [ShiftableRange(0, 500000)]
        [FixedPoint(3)]
        [LocalizedCategoryName("FigureDrawInfoCat")]
        [PropertyOrder((int)DisplayOrder.Radius)]
        public int Radius
        {
            get { return radius; }
            set
            {
                radius = value;
                RaisePropertyChanged("Radius");
            }
        }

        /// <summary>
        /// In the update methods RIGHT maps to MySweepDirection.Clockwise and LEFT to
        /// Counterclockwise.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("FigureDrawInfoCat")]
        [PropertyOrder((int)DisplayOrder.PrintDirection)]
        public PrintDirectionType PrintDirection
        {
            get { return printDirection; }
            set
            {
                printDirection = value;
                RaisePropertyChanged("PrintDirection");
            }
        }

        /// <summary>
        /// For ON_CIRCLE this picks between the two possible centres. The THREE_POINT, CENTER_POINT
        /// and TANGENT updates rewrite it from the actual sweep.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("FigureDrawInfoCat")]
        [PropertyOrder((int)DisplayOrder.OpenAngle)]
        public OpenAngleType OpenAngle
        {
            get { return openAngle; }
            set
            {
                openAngle = value;
                RaisePropertyChanged("OpenAngle");
            }
        }

        // ***************************************************
        /// <summary>
        /// Indicates whether this figure can be connected
        /// </summary>
        // ***************************************************
        [Browsable(false)]
        public override bool IsConnectable
        {
            get { return true; }
        }

        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("FigureBaseCat")]
        [PropertyOrder((int)DisplayOrder.SettingType)]
        public OperationSettingType SettingType
        {
            get { return settingType; }
            set
            {
                settingType = value;
                // Switching to CENTER_POINT also runs the on-circle calculation, so the centre
                // shown is derived from start, end and radius before the user edits it. Switching
                // to any other method leaves every value as it is.
                if (settingType == OperationSettingType.CENTER_POINT || settingType == OperationSettingType.ON_CIRCLE)
                    UpDateOnCircle();
                RaisePropertyChanged("SettingType");
            }
        }

        /// <summary>
        /// The pass point is an input only for THREE_POINT. ON_CIRCLE and CENTER_POINT replace it
        /// with the arc midpoint, and TANGENT leaves it untouched.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [LocalizedCategoryName("FigureDrawInfoCat")]
        [PropertyOrder((int)DisplayOrder.PassPointX)]
        public int PassPointX
        {
            get { return passPointX; }
            set
            {
                passPointX = value;
                RaisePropertyChanged("PassPointX");
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [LocalizedCategoryName("FigureDrawInfoCat")]
        [PropertyOrder((int)DisplayOrder.PassPointY)]
        public int PassPointY
        {
            get { return passPointY; }
            set
            {
                passPointY = value;
                RaisePropertyChanged("PassPointY");
            }
        }

        [Browsable(false)]
        public Point PassPoint
        {
            get { return new Point(passPointX, passPointY); }
            set
            {
                PassPointX = value.X;
                PassPointY = value.Y;
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("FigureDrawInfoCat")]
        [PropertyOrder((int)DisplayOrder.TangentialDirection)]
        public TangentialDirectionType TangentialDirection
        {
            get {return tangentDirection; }
            set {tangentDirection = value;}
        }

        /// <summary>
        /// StartAngle and CentralAngle are only stored here; no shown update derives the points
        /// from them.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [LocalizedCategoryName("FigureDrawInfoCat")]
        [PropertyOrder((int)DisplayOrder.StartAngle)]
        public int StartAngle
        {
            get { return startAngle; }
            set
            {
                startAngle = value;
                RaisePropertyChanged("StartAngle");
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [LocalizedCategoryName("FigureDrawInfoCat")]
        [PropertyOrder((int)DisplayOrder.CentralAngle)]
        public int CentralAngle
        {
            get { return centralAngle; }
            set
            {
                centralAngle = value;
                RaisePropertyChanged("CentralAngle");
            }
        }

        /// <summary>
        /// The centre is an input for CENTER_POINT. TANGENT reads it for the tangent point and then
        /// replaces it, while ON_CIRCLE and THREE_POINT only write it.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [LocalizedCategoryName("FigureDrawInfoCat")]
        [PropertyOrder((int)DisplayOrder.CentralPointX)]
        public int CentralPointX
        {
            get { return centralPointX; }
            set
            {
                centralPointX = value;
                RaisePropertyChanged("CentralPointX");
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [LocalizedCategoryName("FigureDrawInfoCat")]
        [PropertyOrder((int)DisplayOrder.CentralPointY)]
        public int CentralPointY
        {
            get { return centralPointY; }
            set
            {
                centralPointY = value;
                RaisePropertyChanged("CentralPointY");
            }
        }

        [Browsable(false)]
        public Point CentralPoint
        {
            get { return new Point(centralPointX, centralPointY); }
            set
            {
                CentralPointX = value.X;
                CentralPointY = value.Y;
            }
        }

        // ***************************************************
        /// <summary>
        /// Calculates the tangent vector at the specified tangent angle.
        /// The tangent vector is calculated based on which direction
        /// is a tangent line from the center of the circular arc to the end point
        /// at the specified angle calculated from the angle from the circular arc center to the start point
        /// where the positive direction of the x-axis is zero and the right angle is positive.
        /// The circular arc center and the passing point are not considered.
        /// </summary>
        /// <param name="theta">
        /// The angle from the circular arc center to the start point
        /// where the positive direction of the x-axis is zero and the right angle is positive..
        /// The unit is radians.
        /// </param>
        // ***************************************************
        internal TMathVector TangentVector(double theta)
        {
            // The tangent vector has a component in the direction of orthogonal to the unit vector to the start value.
            // At this time, the y coordinate value of the unit vector is the same as the start value,
            // The x coordinate value becomes the opposite number.

            return new TMathVector(-Math.Sin(theta), Math.Cos(theta));
        }

        // ***************************************************
        /// <summary>
        /// Reverses the start point and the end point.
        /// Used to reverse the direction of the arc.
        /// </summary>
        // ***************************************************
        public void Reverse()
        {
            // ---------------------------------------------------
            // Swap start and end points
            // ---------------------------------------------------
            Point temp = StartPoint;

            // Swapping the ends and flipping PrintDirection describes the same arc traversed the
            // other way, so centre, radius and pass point are left as they are.
            StartPoint = EndPoint;
            EndPoint = temp;

            // ---------------------------------------------------
            // Reverse the drawing direction
            // ---------------------------------------------------
            PrintDirection = PrintDirection == PrintDirectionType.LEFT
                                 ? PrintDirectionType.RIGHT
                                 : PrintDirectionType.LEFT;

            // ---------------------------------------------------
            // Set previous figure for new next figure
            // ---------------------------------------------------
            var tempFigure = PreviousFigure;
            // The neighbour links are swapped too, so the connected chain keeps following the
            // drawing direction.
            PreviousFigure = NextFigure;
            NextFigure = tempFigure;
        }

        // ***************************************************
        /// <summary>
        /// Update the center point using other data
        /// </summary>
        // ***************************************************
        internal void UpDateWithOtherData()
        {
            // Values without a case, USER included, leave the geometry untouched.
            switch (SettingType)
            {
                // ---------------------------------------------------
                // No data update required with user specification method
                // because calculation was performed when setting user specified value
                // ---------------------------------------------------
                case OperationSettingType.USER:
                    break;

                case OperationSettingType.ON_CIRCLE:
                    UpDateOnCircle();
                    break;

                case OperationSettingType.THREE_POINT:
                    UpDateThreePointArc();
                    break;

                case OperationSettingType.CENTER_POINT:
                    UpDateCentralArc();
                    break;

                case OperationSettingType.TANGENT:
                    UpDateTangentArc();
                    break;
            }
        }

        // ***************************************************
        /// <summary>
        /// Recalculate after changing the value.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override void InternalRaiseEndPropertiesChanged(Object sender)
        {
            //円弧図形の場合は更新処理を行う
            var e = sender as CircularArcFigure;
            // Only a CircularArcFigure sender triggers recalculation. The switch reads the
            // sender's SettingType but updates this instance, and USER has no case, so
            // user-entered values are kept.
            if (e != null)
            {
                switch (e.SettingType)
                {
                    case OperationSettingType.ON_CIRCLE:
                        UpDateOnCircle();
                        break;
                    case OperationSettingType.THREE_POINT:
                        UpDateThreePointArc();
                        break;
                    case OperationSettingType.CENTER_POINT:
                        UpDateCentralArc();
                        break;
                    case OperationSettingType.TANGENT:
                        UpDateTangentArc();
                        break;
                }
            }

            // The base call comes after the recalculation, so it sees the updated centre, radius
            // and angles.
            base.InternalRaiseEndPropertiesChanged(sender);
        }

        // ***************************************************
        /// <summary>
        /// Update the start angle
        /// </summary>
        // ***************************************************
        private void UpDateStartAngle()
        {
            // This must run after the centre is stored, because it reads CentralPoint.
            Double startAngleRad = new TMathVector(CentralPoint, StartPoint).Angle;
            startAngle = GeometryHelper.RadToMdeg(startAngleRad);
            RaisePropertyChanged("StartAngle");
        }

        // ***************************************************
        /// <summary>
        /// Updates the open angle and central angle
        /// </summary>
        // ***************************************************
        private void UpDateOpenAngle()
        {
            // Calculate angle viewed from the start and end points to the center
            double startAngleRad = new TMathVector(CentralPoint, StartPoint).Angle;
            double endAngleRad = new TMathVector(CentralPoint, EndPoint).Angle;

            // One angle is unwrapped by 2π so that a is the sweep in the drawing direction. For
            // RIGHT the end angle is kept at or below the start, and for LEFT the start at or
            // below the end. Example: start 0.5 rad and end 1.0 rad with RIGHT give end 1.0 - 2π ≈
            // -5.28 and a ≈ 5.78 rad, so OVER.
            if (PrintDirection == PrintDirectionType.RIGHT)
            {
                if (endAngleRad > startAngleRad)
                    endAngleRad -= Math.PI * 2.0;
            }
            else
            {
                if (startAngleRad > endAngleRad)
                    startAngleRad -= Math.PI * 2.0;
            }

            double a = Math.Abs(endAngleRad - startAngleRad);

            // Whether the open angle is more than half of the circle
            openAngle = Math.Abs(a) > Math.PI ? OpenAngleType.OVER : OpenAngleType.UNDER;

            RaisePropertyChanged("OpenAngle");

            // Central angle
            centralAngle = GeometryHelper.RadToMdeg(a);
            RaisePropertyChanged("CentralAngle");
        }

        // **************************************************
        /// <summary>
        /// Calculate the tangent point
        /// </summary>
        /// <param name="pointA">Tangent target coordinates</param>
        /// <param name="pointC">Circle center coordinates</param>
        /// <param name="direction">Drawing rotation direction</param>
        /// <param name="distance">Arc radius size</param>
        // **************************************************
        private Point CalcTangentPoint(Point pointA, Point pointC,
            MySweepDirection direction, double distance)
        {
            // The result is pointA offset by distance along the normal unit vector of A to C.
            // direction only decides whether that offset is subtracted (CW) or added (CCW).
            TMathVector vecCA = new TMathVector(pointA, pointC);
            TMathVector vecPerpendicular = vecCA.NormalUnitVector() * distance;

            if (direction == MySweepDirection.Clockwise)  // CW rotation
            {
                return pointA - vecPerpendicular;
            }
            else  // CCW rotation
            {
                return pointA + vecPerpendicular;
            }
        }

        // **************************************************
        /// <summary>
        /// Update the coordinate values ​​when moving the figure
        /// </summary>
        /// <param name="value">Movement amount</param>
        // **************************************************
        private void UpDatePosX(int value)
        {
            // The fields are changed directly without notifications, so a move triggers no
            // recalculation. Shifting all four points equally keeps radius and angles valid.
            startPointX += value;
            endPointX += value;
            centralPointX += value;
            passPointX += value;
        }

        // **************************************************
        /// <summary>
        /// Update the coordinate values ​​when moving the figure
        /// </summary>
        /// <param name="value">Movement amount</param>
        // **************************************************
        private void UpDatePosY(int value)
        {
            startPointY += value;
            endPointY += value;
            centralPointY += value;
            passPointY += value;
        }

        // **************************************************
        /// <summary>
        /// Calculate the center coordinates from the radius, the start point, and the end point.
        /// </summary>
        // **************************************************
        private void UpDateOnCircle()
        {
            // dir and isOverHalf select which circle of this radius through start and end is used,
            // and which arc on it.
            MySweepDirection dir = (PrintDirection == PrintDirectionType.RIGHT) ? MySweepDirection.Clockwise : MySweepDirection.Counterclockwise;
            bool isOverHalf = openAngle == OpenAngleType.OVER;
            Point center;

            if (!MathArc.CalcArcCenter(StartPoint, EndPoint, out center,
                Radius, dir, isOverHalf))
            {
                // If no centre is found, every value keeps its previous state and no notification
                // is raised.
                return;
            }

            // The center coordinates are calculated
            // If you calculate correctly, save it and update properties

            centralPointX = center.X;
            // Each field is written directly and followed by its own notification, so no setter
            // logic runs during the update.
            RaisePropertyChanged("CentralPointX");
            centralPointY = center.Y;
            RaisePropertyChanged("CentralPointY");

            // An angle to start from the center is calculated
            var tmpVector1 = new TMathVector(CentralPoint, StartPoint);
            startAngle = GeometryHelper.RadToMdeg(tmpVector1.Angle);
            RaisePropertyChanged("StartAngle");

            // Although the central angle is not affected by changing the SettingType, 
            // it is calculated to keep the contents of the display contents consistent.
            double startAngleRad = new TMathVector(center, StartPoint).Angle;
            double endAngleRad = new TMathVector(center, EndPoint).Angle;
            double angle = Math.Abs(endAngleRad - startAngleRad);
            centralAngle = GeometryHelper.RadToMdeg(angle);
            RaisePropertyChanged("CentralAngle");

            // Calculate mid point coordinates
            Point midPoint = MathArc.CalcArcMidPoint(center, startAngleRad, endAngleRad,
                dir, radius, isOverHalf);
            passPointX = midPoint.X;
            RaisePropertyChanged("PassPointX");
            passPointY = midPoint.Y;
            RaisePropertyChanged("PassPointY");
        }

        // **************************************************
        /// <summary>
        /// Update with 3 point method
        /// </summary>
        // **************************************************
        private void UpDateThreePointArc()
        {
            Point center;
            double r;

            // -----------------------------------------------
            // Calculate a circle that crosses three points.
            // -----------------------------------------------
            MathArc.CalcCircleData(StartPoint, EndPoint, PassPoint,
                out center, out r);

            // -----------------------------------------------
            // Save the calculated central coordinates.
            // By saving it and updating the property,
            // changing the center coordinates on the property grid
            // causes a retranslation process.
            // -----------------------------------------------
            centralPointX = center.X;
            RaisePropertyChanged("CentralPointX");
            centralPointY = center.Y;
            RaisePropertyChanged("CentralPointY");

            // -----------------------------------------------
            // Save the calculated radius and update the property
            // -----------------------------------------------
            radius = (int)r;
            RaisePropertyChanged("Radius");

            // -----------------------------------------------
            // Recalculate the start coordinates of the arc drawing.
            // When using the 3 point method, it is necessary to update
            // the start angle value because the start point of the arc on the property grid
            // may not be on the circle.
            // Also, since the center has changed due to calculation,
            // the opening angle of the circular arc will change as well.
            // -----------------------------------------------
            UpDateStartAngle();
            UpDateOpenAngle();
        }

        // **************************************************
        /// <summary>
        /// Update with center point method
        /// </summary>
        // **************************************************
        private void UpDateCentralArc()
        {
            // -----------------------------------------------
            // When using the center point method,
            // since the start point has changed from the initial value,
            // calculate the radius from the change of the start point.
            // -----------------------------------------------
            radius = (int) new TMathVector(CentralPoint, StartPoint).Length;
            RaisePropertyChanged("Radius");

            // -----------------------------------------------
            // Calculate the circular arc locus
            // -----------------------------------------------
            MySweepDirection dir = (PrintDirection == PrintDirectionType.RIGHT) ? MySweepDirection.Clockwise : MySweepDirection.Counterclockwise;
         
            // This must come before isOverHalf below, because UpDateOpenAngle rewrites openAngle
            // from the current points.
            UpDateOpenAngle();

            bool isOverHalf = openAngle == OpenAngleType.OVER;
            
            // -----------------------------------------------
            // Recalculate the start coordinates of the arc drawing
            // Start angle starting from center becomes old start value
            // -----------------------------------------------
            var tmpVector1 = new TMathVector(CentralPoint, StartPoint);
            startAngle = GeometryHelper.RadToMdeg(tmpVector1.Angle);
            RaisePropertyChanged("StartAngle");

            // -----------------------------------------------
            // Calculate the central angle from the start and end
            // point coordinates 
            // -----------------------------------------------
            double startAngleRad = new TMathVector(CentralPoint, StartPoint).Angle;
            double endAngleRad = new TMathVector(CentralPoint, EndPoint).Angle;
            double angle = Math.Abs(endAngleRad - startAngleRad);
            centralAngle = GeometryHelper.RadToMdeg(angle);
            RaisePropertyChanged("CentralAngle");

            // -----------------------------------------------
            // Calculate mid point coordinates,
            // save them and update the properties
            // -----------------------------------------------
            Point midPoint = MathArc.CalcArcMidPoint(CentralPoint,
                startAngleRad, endAngleRad,
                dir, radius, isOverHalf);
            passPointX = midPoint.X;
            RaisePropertyChanged("PassPointX");
            passPointY = midPoint.Y;
            RaisePropertyChanged("PassPointY");
        }

        // **************************************************
        /// <summary>
        /// Update with tangent method
        /// </summary>
        // **************************************************
        private void UpDateTangentArc()
        {
            // -----------------------------------------------
            // Calculate the direction of travel.
            // -----------------------------------------------
            var dir = (PrintDirection == PrintDirectionType.RIGHT) ? MySweepDirection.Clockwise : MySweepDirection.Counterclockwise;

            // -----------------------------------------------
            // Calculate the tangent point
            // -----------------------------------------------
            var newPassPoint = CalcTangentPoint(StartPoint, CentralPoint,
                dir, radius);

            // --------------------------------------------
            // Calculate the center of the circle from the three points
            // StartPoint: Start point
            // newPassPoint: Immediate point
            // EndPoint: End point
            // --------------------------------------------
            Point resultCenter = new Point();
            double resultR = 0;

            // newDir starts equal to dir. UpdateWithTangent may change it through ref, and the
            // comparison below detects that.
            MySweepDirection newDir = (PrintDirection == PrintDirectionType.RIGHT) ? MySweepDirection.Clockwise : MySweepDirection.Counterclockwise;
            MathArc.UpdateWithTangent(
                StartPoint, EndPoint, newPassPoint,
                ref resultCenter, ref resultR,
                ref newDir);

            // radius is assigned before CalcArcCenter below, which reads Radius and so uses this
            // new value.
            radius = (int)resultR;
            if (dir != newDir)
            {
                // --------------------------------------------
                // If the arc direction changes depending on the setting,update the coordinates obtained from the three points.
                // --------------------------------------------
                centralPointX = resultCenter.X;
                centralPointY = resultCenter.Y;
            }
            else
            {
                // --------------------------------------------
                // If the arc direction does not change with the settings,update the coordinates obtained from the start point end point.
                // --------------------------------------------
                bool isOverHalf = openAngle == OpenAngleType.OVER;
                MathArc.CalcArcCenter(StartPoint, EndPoint, out resultCenter,
                    Radius, dir, isOverHalf);
                centralPointX = resultCenter.X;
                centralPointY = resultCenter.Y;
            }

            RaisePropertyChanged("CentralPointX");
            RaisePropertyChanged("CentralPointY");

            // -----------------------------------------------
            // Recalculate the start coordinates of the arc drawing
            // Since the center has changed in calculation,change the start angle.
            // And since the center has changed,the opening angle of the arc changes.
            // -----------------------------------------------
            UpDateStartAngle();
            // Both read the centre stored just above, so they must stay after it.
            UpDateOpenAngle();

            // -----------------------------------------------
            // Update the direction of travel because the direction of travel is also changed depending on the movement direction.
            // -----------------------------------------------
            printDirection = (newDir == MySweepDirection.Clockwise) ? 
                PrintDirectionType.RIGHT : PrintDirectionType.LEFT;
            RaisePropertyChanged("PrintDirection");
        }
    }
}
