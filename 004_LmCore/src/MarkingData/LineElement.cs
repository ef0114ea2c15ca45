/*
 * Describes a straight segment between two points, held as four integer coordinates that each
 * start from a Constants.Default initial value. Each coordinate property uses a fixed-point
 * converter at three digits, a shiftable range from the object position limits and a
 * tracker-update tag, and writes through SetPropertyValue. The overrides of ShapeType, IsDashed,
 * DashedLineLength and DashedLinePitch only add display attributes and pass straight to the base.
 * StartPoint and EndPoint build Point values from the current coordinates. Disable returns them to
 * their initial values after the base resets its part, and IsFormShape reports an enabled
 * zero-length segment as having no outline.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.MarkingData
{
    /// <summary>
    /// 線分を表す図形要素です。
    /// </summary>
    [Serializable]
    [TypeConverter( typeof( CustomShapeElementConverter ) )]
    [LmCore.Utility.LocalizedDisplayName( "RES_LineElementName" )]
    [LmCore.Utility.TargetFunctionLimits( LmCore.MarkingData.FunctionLimitKeys.FLK_FEATURE_V2000_1 )]
    public class LineElement : CustomShapeElement
    {
        /// <summary>
        /// 項目の表示順です。
        /// </summary>
        private enum DisplayOrder
        {
            /// <summary>
            /// 図形のタイプです。
            /// </summary>
            Type,

            /// <summary>
            /// x座標始点
            /// </summary>
            StartPositionX,

            /// <summary>
            /// y座標始点
            /// </summary>
            StartPositionY,

            /// <summary>
            /// x座標終点
            /// </summary>
            EndPositionX,

            /// <summary>
            /// y座標終点
            /// </summary>
            EndPositionY,

            /// <summary>
            /// 破線設定オンオフ
            /// </summary>
            IsDashed,

            /// <summary>
            /// 破線の線分の長さ
            /// </summary>
            DashedLineLength,

            /// <summary>
            /// 破線の線分のピッチ
            /// </summary>
            DashedLinePitch,
        }

        #region フィールド

        /// <summary>
        /// Each field starts from the same constant that Disable writes back, so a new element and
        /// a disabled one hold the same coordinates.
        /// </summary>
        private int startPositionX = Constants.Default.StartPositionXInitial;
        private int startPositionY = Constants.Default.StartPositionYInitial;
        private int endPositionX   = Constants.Default.EndPositionXInitial;
        private int endPositionY   = Constants.Default.EndPositionYInitial;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 線分図形要素のインスタンスを初期化します。
        /// </summary>
        /// <param name="scope">
        /// このインスタンスが有効な範囲となる <see cref="MarkingDataBase"/> を指定します。
        /// </param>
        public LineElement( MarkingDataBase scope ) : base( scope, CustomShapeType.Line )
        {

        }

        #endregion

        #region プロパティ

        /// <summary>
        /// あえてオーバーライドすることで表示位置を上に上げます。
        /// </summary>
        [LocalizedDisplayName( "RES_ShapeTypeName" )]
        [LocalizedDescription( "" )]
        public override CustomShapeType ShapeType
        {
            get
            {
                // Reads and writes go straight to the base, so any checks or notifications there
                // still apply.
                return base.ShapeType;
            }
            set
            {
                // Assignments here reach the base setter; the constructor has already passed
                // CustomShapeType.Line to the base.
                base.ShapeType = value;
            }
        }

        /// <summary>
        /// あえてオーバーライドすることで表示位置を上げます。
        /// </summary>
        [LocalizedDisplayName( "RES_DashedLineName" )]
        [LocalizedDescription( "" )]
        public override bool IsDashed
        {
            get
            {
                // IsDashed, DashedLineLength and DashedLinePitch likewise hold no state in this
                // class and pass every read and write to the base.
                return base.IsDashed;
            }
            set
            {
                base.IsDashed = value;
            }
        }

        /// <summary>
        /// あえてオーバーライドすることで表示名を変更します。
        /// </summary>
        [LocalizedDisplayName( "RES_DahedLineLengthName" )]
        public override int DashedLineLength
        {
            get
            {
                return base.DashedLineLength;
            }
            set
            {
                base.DashedLineLength = value;
            }
        }

        /// <summary>
        /// あえてオーバーライドすることで表示名を変更します。
        /// </summary>
        [LocalizedDisplayName( "RES_DashedLinePitchName" )]
        public override int DashedLinePitch
        {
            get
            {
                return base.DashedLinePitch;
            }
            set
            {
                base.DashedLinePitch = value;
            }
        }

        #region 始点のx座標(mm)
        /// <summary>
        /// 始点のx座標を取得または設定します。
        /// </summary>
        [TypeConverter( typeof( FixedPointConverter ) )]
        [FixedPoint( 3 )]
        [ShiftableRange( "ObjPositionXMin", "ObjPositionXMax" )]
        [PropertyOrder( (int)DisplayOrder.StartPositionX )]
        [LocalizedDisplayName( "RES_StartPositionXName" )]
        [LocalizedDescription( "" )]
        [TrackerUpdateTarget( true )]
        public int StartPositionX
        {
            get
            {
                return this.startPositionX;
            }
            set
            {
                // Assignments go through SetPropertyValue, so StartPoint and IsFormShape see the
                // new value the next time they read it.
                this.SetPropertyValue( value, ref this.startPositionX, "StartPositionX" );
            }
        }
        #endregion

        #region 始点のy座標(mm)
        /// <summary>
        /// 始点のy座標を取得または設定します。
        /// </summary>
        [TypeConverter( typeof( FixedPointConverter ) )]
        [FixedPoint( 3 )]
        [ShiftableRange( "ObjPositionYMin", "ObjPositionYMax" )]
        [PropertyOrder( (int)DisplayOrder.StartPositionY )]
        [LocalizedDisplayName( "RES_StartPositionYName" )]
        [LocalizedDescription( "" )]
        [TrackerUpdateTarget( true )]
        public int StartPositionY
        {
            get
            {
                return this.startPositionY;
            }
            set
            {
                this.SetPropertyValue( value, ref this.startPositionY, "StartPositionY" );
            }
        }
        #endregion

        #region 終点のx座標(mm)
        /// <summary>
        /// 終点のx座標を取得または設定します。
        /// </summary>
        [TypeConverter( typeof( FixedPointConverter ) )]
        [FixedPoint( 3 )]
        [ShiftableRange( "ObjPositionXMin", "ObjPositionXMax" )]
        [PropertyOrder( (int)DisplayOrder.EndPositionX )]
        [LocalizedDisplayName( "RES_EndPositionXName" )]
        [LocalizedDescription( "" )]
        [TrackerUpdateTarget( true )]
        public int EndPositionX
        {
            get
            {
                return this.endPositionX;
            }
            set
            {
                // The end coordinates use the same X and Y range keys as the start, so both ends
                // are checked against one object area.
                this.SetPropertyValue( value, ref this.endPositionX, "EndPositionX" );
            }
        }

        #endregion

        #region 終点のy座標(mm)
        /// <summary>
        /// 終点のy座標を取得または設定します。
        /// </summary>
        [TypeConverter( typeof( FixedPointConverter ) )]
        [FixedPoint( 3 )]
        [ShiftableRange( "ObjPositionYMin", "ObjPositionYMax" )]
        [PropertyOrder( (int)DisplayOrder.EndPositionY )]
        [LocalizedDisplayName( "RES_EndPositionYName" )]
        [LocalizedDescription( "" )]
        [TrackerUpdateTarget( true )]
        public int EndPositionY
        {
            get
            {
                return this.endPositionY;
            }
            set
            {
                this.SetPropertyValue( value, ref this.endPositionY, "EndPositionY" );
            }
        }
        #endregion

        #endregion

        #region 始点座標(mm)
        /// <summary>
        /// 始点座標を取得します。
        /// </summary>
        public Point StartPoint
        {
            get
            {
                // A new Point is built on every read, so changing the returned value does not move
                // the segment; set StartPositionX and StartPositionY instead.
                return new Point( this.StartPositionX, this.StartPositionY );
            }
        }
        #endregion

        #region 終点座標(mm)
        /// <summary>
        /// 終点座標を取得します。
        /// </summary>
        public Point EndPoint
        {
            get
            {
                // Same as StartPoint: built from EndPositionX and EndPositionY each time it is
                // read.
                return new Point( this.EndPositionX, this.EndPositionY );
            }
        }
        #endregion

        #region public メソッド

        /// <summary>
        /// この図形を無効にします。
        /// 図形自身の設定値のみ初期化します。
        /// </summary>
        public override void Disable()
        {
            // The base state is reset first and the coordinates after it, so the element ends with
            // both parts at their defaults.
            base.Disable();

            // Setting through the properties rather than the fields lets SetPropertyValue report
            // each coordinate reset.
            this.StartPositionX = Constants.Default.StartPositionXInitial;
            this.StartPositionY = Constants.Default.StartPositionYInitial;
            this.EndPositionX   = Constants.Default.EndPositionXInitial;
            this.EndPositionY   = Constants.Default.EndPositionYInitial;
        }

        /// <summary>
        /// この図形が輪郭を持つ図形であるか否かを判定します。
        /// </summary>
        /// <returns>
        /// 輪郭を持つ場合は真、持たない場合は偽を返します。
        /// </returns>
        public override bool IsFormShape()
        {
            // A disabled element skips the endpoint test and falls through to true.
            if ( true == this.IsEnabled )
            {
                // Both axes must match: (5,5) to (5,5) is a single point and returns false, while
                // (5,5) to (5,6) returns true.
                if ( ( this.StartPositionX == this.EndPositionX ) &&
                     ( this.StartPositionY == this.EndPositionY ) )
                {
                    // An enabled zero-length segment is treated as having no outline.
                    return false;
                }
            }

            // Reached for every disabled element and for every enabled segment whose ends differ
            // in X or Y.
            return true; // 上記以外は、輪郭を持つ図形。
        }

        #endregion
    }
}
