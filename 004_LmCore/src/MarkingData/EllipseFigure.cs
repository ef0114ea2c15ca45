/*
 * Models an ellipse figure whose center lives in the base figure's position fields and whose two
 * radii are stored in this class. Each property setter raises a change notification named after
 * the property. While IsCircle is true, setting either radius copies the value to the other, and
 * turning IsCircle on makes both radii equal to the larger one. The figure always reports itself
 * as not connectable to other figures. Attributes on each property give its fixed-point
 * conversion, allowed range, category and display order.
 */
using System;
using System.ComponentModel;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// 楕円図形を定義するクラスです。
    /// </summary>
    [TypeConverter(typeof(ClosedFigureConverter))]
    [Serializable]
    public class EllipseFigure : ClosedFigure
    {
        /// <summary>
        /// プロパティを表示する順序を定義したEnum型です。
        /// </summary>
        enum DisplayOrder
        {
            /// <summary>
            /// 原点座標(X)
            /// </summary>
            CenterPointX = 0,
            /// <summary>
            /// 原点座標(Y)
            /// </summary>
            CenterPointY, 
            /// <summary>
            /// 円X半径
            /// </summary>
            RadiusX,
            /// <summary>
            /// 円Y半径
            /// </summary>
            RadiusY,
            /// <summary>
            /// 真円
            /// </summary>
            IsCircle
        }

        /// <summary>
        /// 真円を表しているか
        /// </summary>
        private bool isCircle;
        /// <summary>
        /// 円の半径(X方向)
        /// </summary>
        private int radiusX = 10000;
        /// <summary>
        /// 円の半径(Y方向)
        /// </summary>
        private int radiusY = 5000;

        #region Construction / Initialize

        /// <summary>
        /// 楕円クラスの新しいインスタンスを初期化します。
        /// </summary>
        public EllipseFigure()
            : base("楕円")
        {
            // The figure type tag is set before the property assignments below, so it is already
            // in place when their change notifications fire.
            this.FigureObjectType = FigureType.ELLIPSE;

            // These assignments go through the property setters, so each raises its notification.
            // isCircle is still false here, so RadiusX and RadiusY stay independent at 10000 and
            // 5000.
            this.CenterPointX = 0;
            this.CenterPointY = 0;
            this.RadiusX = 10000;
            this.RadiusY = 5000;
        }

        #endregion // Construction / Initialize

        /// <summary>
        /// 原点X座標
        /// </summary>
        [FixedPoint(3)]
        [ShiftableRange(-999999, 999999)]
        [LocalizedCategoryName("FigureDrawInfoCat"), PropertyOrder((int)DisplayOrder.CenterPointX)]
        [TypeConverter(typeof(FixedPointConverter))]
        public int CenterPointX
        {
            // The center has no field of its own. It reads and writes the base PositionX, so
            // moving the figure's position also moves this value.
            get { return this.PositionX; }
            set { this.PositionX = value; this.RaisePropertyChanged("CenterPointX"); }
        }

        /// <summary>
        /// 原点Y座標
        /// </summary>
        [FixedPoint(3)]
        [ShiftableRange(-999999, 999999)]
        [LocalizedCategoryName("FigureDrawInfoCat"), PropertyOrder((int)DisplayOrder.CenterPointY)]
        [TypeConverter(typeof(FixedPointConverter))]
        public int CenterPointY
        {
            get { return this.PositionY; }
            set { this.PositionY = value; this.RaisePropertyChanged("CenterPointY"); }
        }

        /// <summary>
        /// 半径X座標
        /// </summary>
        [FixedPoint(3)]
        [ShiftableRange(0, 250000)]
        [LocalizedCategoryName("FigureDrawInfoCat"), PropertyOrder((int)DisplayOrder.RadiusX)]
        [TypeConverter(typeof(FixedPointConverter))]
        public int RadiusX
        {
            get
            {
                return this.radiusX;
            }
            set
            {
                this.radiusX = value;
                // In circle mode the Y radius is written through its field, not its setter, which
                // avoids recursion. "RadiusY" is therefore notified before "RadiusX".
                if (this.isCircle)
                {
                    // 真円の場合、両方の半径値を共有化する。
                    this.radiusY = value;
                    this.RaisePropertyChanged("RadiusY");
                }
                this.RaisePropertyChanged("RadiusX");
            }
        }

        /// <summary>
        /// 半径Y座標
        /// </summary>
        [FixedPoint(3)]
        [ShiftableRange(0, 250000)]
        [LocalizedCategoryName("FigureDrawInfoCat"), PropertyOrder((int)DisplayOrder.RadiusY)]
        [TypeConverter(typeof(FixedPointConverter))]
        public int RadiusY
        {
            get
            {
                return this.radiusY;
            }
            set
            {
                this.radiusY = value;
                // This mirrors the RadiusX setter: the X field is overwritten directly and
                // "RadiusX" is notified before "RadiusY".
                if (this.isCircle)
                {
                    // 真円の場合、両方の半径値を共有化する。
                    this.radiusX = value;
                    this.RaisePropertyChanged("RadiusX");
                }
                this.RaisePropertyChanged("RadiusY");
            }
        }

        /// <summary>
        /// 真円かを取得もしくは設定します
        /// </summary>
        [LocalizedCategoryName("FigureDrawInfoCat"), PropertyOrder((int)DisplayOrder.IsCircle)]
        public bool IsCircle
        {
            get { return this.isCircle; }
            set
            {
                // The flag is stored first. Turning it off leaves both radii as they are; only
                // turning it on equalizes them.
                this.isCircle = value;
                if (value)
                {
                    // The larger radius wins. For example, X=10000 and Y=5000 gives both 10000,
                    // and only "RadiusY" is notified. When the radii are already equal, the else
                    // branch copies the same value and still notifies "RadiusX".
                    if (this.radiusX > this.radiusY)
                    {
                        this.radiusY = this.radiusX;
                        this.RaisePropertyChanged("RadiusY");
                    }
                    else
                    {
                        this.radiusX = this.radiusY;
                        this.RaisePropertyChanged("RadiusX");
                    }
                }
                this.RaisePropertyChanged("IsCircle");
            }
        }

        /// <summary>
        /// 図形が他の図形との連結を行うかどうかを示す値を取得します。
        /// </summary>
        [Browsable(false)]
        public override bool IsConnectable
        {
            get
            {
                // The value is constant for every ellipse and does not depend on its state.
                return false;
            }
        }
    }
}
