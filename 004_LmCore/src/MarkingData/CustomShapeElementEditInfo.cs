/*
 * Holds an editable, flat copy of one custom shape element for a property grid, and turns the
 * edited values back into a new element. The constructor clones the given element and copies the
 * fields that belong to its shape type into int fields. It keeps the clone as SourceItem, and the
 * clone's own validation answers Error and the indexer. The user then changes Type and the
 * per-shape properties, and switching between circle and arc carries the radius across.
 * BuildEditInfo reads the current Type and builds a fresh line, circle or arc element from the
 * matching values plus the shared dash settings.
 */
using System;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;

using LmData.Properties;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// 異型形状項目編集情報クラス
    /// </summary>
    [TypeConverter(typeof(CustomShapeElementEditInfoConverter))]
    public class CustomShapeElementEditInfo : ObservableObject, IDataErrorInfo
    {
        // プロパティ名
        public const string ArcRadiusPropName = nameof(ArcRadius);
        /// <summary>
        /// These names are built with nameof, so they follow renames; the setters and the indexer
        /// below compare literal strings, which have to agree with them.
        /// </summary>
        public const string CenterPositionXPropName = nameof(CenterPositionX);
        public const string CenterPositionYPropName = nameof(CenterPositionY);
        public const string CircleRadiusPropName = nameof(CircleRadius);
        public const string DashedLineLengthPropName = nameof(DashedLineLength);
        public const string DashedLinePitchPropName = nameof(DashedLinePitch);
        public const string DirectionPropName = nameof(Direction);
        public const string EndPositionXPropName = nameof(EndPositionX);
        public const string EndPositionYPropName = nameof(EndPositionY);
        public const string OpenAnglePropName = nameof(OpenAngle);
        public const string StartAnglePropName = nameof(StartAngle);
        public const string StartPositionXPropName = nameof(StartPositionX);
        public const string StartPositionYPropName = nameof(StartPositionY);

        #region フィールド

        /// <summary>
        /// 編集対象の小形状項目情報クラスのインスタンス
        /// </summary>
        private CustomShapeElement sourceItem = null;

        /// <summary>
        /// 小形状項目の型情報
        /// </summary>
        private int type;

        /// <summary>
        /// 開始位置の横方向の値
        /// </summary>
        private int startPositionX;

        /// <summary>
        /// 開始位置の縦方向の値
        /// </summary>
        private int startPositionY;

        /// <summary>
        /// 終了位置の横方向の値
        /// </summary>
        private int endPositionX;

        /// <summary>
        /// 終了位置の縦方向の値
        /// </summary>
        private int endPositionY;

        /// <summary>
        /// 中心位置の横方向の値
        /// </summary>
        private int centerPositionX;

        /// <summary>
        /// 中心位置の縦方向の値
        /// </summary>
        private int centerPositionY;

        /// <summary>
        /// 開始角度
        /// </summary>
        private int startAngle;

        /// <summary>
        /// 弧方向
        /// </summary>
        private int direction;

        /// <summary>
        /// 開放角
        /// </summary>
        private int openAngle;

        /// <summary>
        /// 直前に表示していた半径を持つ形状の型
        /// </summary>
        [NonSerialized]
        private int showedRadiusType;

        /// <summary>
        /// 点線モードの設定フラグ
        /// </summary>
        private int isDashed = Convert.ToInt32(false);

        /// <summary>
        /// 点線の線長
        /// </summary>
        private int dashedLineLength = Constants.Default.DashedLineLengthInitial;

        /// <summary>
        /// 点線のピッチ
        /// </summary>
        private int dashedLinePitch = Constants.Default.DashedLinePitchInitial;

        /// <summary>
        /// 円用の半径
        /// </summary>
        private int circleRadius = Constants.Default.RadiusInitial;

        /// <summary>
        /// 円弧用の半径
        /// </summary>
        private int arcRadius = Constants.Default.RadiusInitial;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sourceItem">編集対象の小形状項目情報クラスのインスタンス</param>
        public CustomShapeElementEditInfo(CustomShapeElement sourceItem)
        {
            // With a null source nothing is loaded: every field keeps its initializer, SourceItem
            // stays null, and Error and the indexer then report no errors.
            if (sourceItem != null)
            {
                // All values below are read from the clone, and the clone is the object later kept
                // as SourceItem.
                CustomShapeElement cloneItem = sourceItem.CreateClone<CustomShapeElement>();

                // Only the fields of the element's own shape are loaded, and the rest keep their
                // defaults. For example, a line leaves both radii at RadiusInitial and the center
                // at zero. If the cast fails despite a matching ShapeType, type keeps its previous
                // value.
                switch (sourceItem.ShapeType)
                {
                    case CustomShapeType.Line:
                        LineElement lineCloneItem = cloneItem as LineElement;
                        if (lineCloneItem != null)
                        {
                            // Enums are kept as ints in the fields and converted back by the
                            // property getters.
                            type = Convert.ToInt32(lineCloneItem.ShapeType);
                            startPositionX = lineCloneItem.StartPositionX;
                            startPositionY = lineCloneItem.StartPositionY;
                            endPositionX = lineCloneItem.EndPositionX;
                            endPositionY = lineCloneItem.EndPositionY;
                        }
                        break;
                    case CustomShapeType.Circle:
                        CircleElement circleCloneItem = cloneItem as CircleElement;
                        if (circleCloneItem != null)
                        {
                            type = Convert.ToInt32(circleCloneItem.ShapeType);
                            centerPositionX = circleCloneItem.CenterPositionX;
                            centerPositionY = circleCloneItem.CenterPositionY;
                            circleRadius = circleCloneItem.Radius;
                        }
                        break;
                    case CustomShapeType.Arc:
                        ArcElement arcCloneItem = cloneItem as ArcElement;
                        if (arcCloneItem != null)
                        {
                            type = Convert.ToInt32(arcCloneItem.ShapeType);
                            startPositionX = arcCloneItem.StartPositionX;
                            startPositionY = arcCloneItem.StartPositionY;
                            endPositionX = arcCloneItem.EndPositionX;
                            endPositionY = arcCloneItem.EndPositionY;
                            arcRadius = arcCloneItem.Radius;
                            // Direction and OpenAngle are stored as their int values, and their
                            // getters map them back with a fallback.
                            direction = Convert.ToInt32(arcCloneItem.Direction);
                            openAngle = Convert.ToInt32(arcCloneItem.OpenAngle);
                        }
                        break;
                }

                // The dash settings are shared by every shape type, so they are copied outside the
                // switch through the property setters.
                IsDashed = cloneItem.IsDashed;
                DashedLineLength = cloneItem.DashedLineLength;
                DashedLinePitch = cloneItem.DashedLinePitch;

                // Validates every property of the clone before it is stored as SourceItem.
                PropertyNameHelper.ValidateAll(cloneItem);
                // The clone is marked enabled whatever the source's IsEnabled was, and
                // BuildEditInfo does the same for the element it creates.
                cloneItem.IsEnabled = true;
                SourceItem = cloneItem;
            }
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 編集対象の小形状項目情報クラスのインスタンス
        /// </summary>
        [Browsable(false)]
        public CustomShapeElement SourceItem
        {
            get { return sourceItem; }
            // A plain set with no change notification; replacing the element changes what Error
            // and the indexer report.
            set { sourceItem = value; }
        }

        /// <summary>
        /// 小形状項目の型情報
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [PropertyOrder((int)DisplayOrder.Type)]
        [LocalizedDisplayName("RES_ShapeTypeName")]
        [LocalizedDescription("")]
        public CustomShapeType Type
        {
            get
            {
                // Converts the stored int back, with Line passed as the fallback value.
                return EnumHelper.ConvertToEnum<CustomShapeType>(type, CustomShapeType.Line);
            }
            // Before storing the new type, the setter remembers the last circle or arc type and
            // carries the radius across. Example: changing a Circle with CircleRadius 5000 to Line
            // records Circle in showedRadiusType. A later change from Line to Arc still finds
            // Circle there, so ArcRadius becomes 5000 if ValidateProperty accepts it, otherwise
            // RadiusInitial.
            set
            {
                // This reads the old type before it is overwritten at the end of the setter, and a
                // Line never replaces the recorded circle or arc.
                if ((type == (int)CustomShapeType.Circle) || (type == (int)CustomShapeType.Arc))
                {
                    showedRadiusType = type;
                }

                if ((showedRadiusType == (int)CustomShapeType.Circle) && (value == CustomShapeType.Arc))
                {
                    string key = "ArcRadius";
                    // The circle radius is tested by ValidateProperty under the ArcRadius name
                    // before it is copied, so an out-of-range value falls back to the initial
                    // radius.
                    ArcRadius = (ValidateProperty(key, CircleRadius) == true) ? CircleRadius : Constants.Default.RadiusInitial;
                }
                else if ((showedRadiusType == (int)CustomShapeType.Arc) && (value == CustomShapeType.Circle))
                {
                    string key = "CircleRadius";
                    // The same carry-over in the other direction, checked by ValidateProperty
                    // under the CircleRadius name.
                    CircleRadius = (ValidateProperty(key, ArcRadius) == true) ? ArcRadius : Constants.Default.RadiusInitial;
                }

                type = Convert.ToInt32(value);
                // Type is marked RefreshProperties.All, so after this notification a property grid
                // re-reads every property.
                RaisePropertyChanged("Type");
            }
        }

        /// <summary>
        /// 点線モードの設定フラグ
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [PropertyOrder((int)DisplayOrder.IsDashed)]
        [LocalizedDisplayName("RES_DashedLineName")]
        [LocalizedDescription("")]
        public bool IsDashed
        {
            // Stored as 1 or 0; Convert.ToBoolean reads any nonzero stored value as true.
            get { return Convert.ToBoolean(isDashed); }
            // The bool is converted to an int before SetPropertyValue stores it under the property
            // name.
            set { SetPropertyValue(Convert.ToInt32(value), ref isDashed, "IsDashed"); }
        }

        /// <summary>
        /// 点線の線長
        /// </summary>
        [PropertyOrder((int)DisplayOrder.DashedLineLength)]
        [FixedPoint(3)]
        [MachineSpecificRange("DashedLineLengthMin", "DashedLineLengthMax", ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = "E2018")]
        [TypeConverter(typeof(FixedPointConverter))]
        [LocalizedDisplayName("RES_DahedLineLengthName")]
        [LocalizedDescription("")]
        public int DashedLineLength
        {
            get { return dashedLineLength; }
            set { SetPropertyValue(value, ref dashedLineLength, "DashedLineLength"); }
        }

        /// <summary>
        /// 点線のピッチ
        /// </summary>
        [PropertyOrder((int)DisplayOrder.DashedLinePitch)]
        [FixedPoint(3)]
        [MachineSpecificRange("DashedLinePitchMin", "DashedLinePitchMax", ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = "E2018")]
        [TypeConverter(typeof(FixedPointConverter))]
        [LocalizedDisplayName("RES_DashedLinePitchName")]
        [LocalizedDescription("")]
        public int DashedLinePitch
        {
            get { return dashedLinePitch; }
            set { SetPropertyValue(value, ref dashedLinePitch, "DashedLinePitch"); }
        }

        /// <summary>
        /// 開始位置の横方向の値
        /// </summary>
        [PropertyOrder((int)DisplayOrder.StartPositionX)]
        [FixedPoint(3)]
        [ShiftableRange("ObjPositionXMin", "ObjPositionXMax")]
        [TypeConverter(typeof(FixedPointConverter))]
        [LocalizedDisplayName("RES_StartPositionXName")]
        [LocalizedDescription("")]
        public int StartPositionX
        {
            // Start, end and center X positions share the ObjPositionX range keys, and the Y
            // positions share the Y keys.
            get { return startPositionX; }
            set { SetPropertyValue(value, ref startPositionX, "StartPositionX"); }
        }

        /// <summary>
        /// 開始位置の縦方向の値
        /// </summary>
        [PropertyOrder((int)DisplayOrder.StartPositionY)]
        [FixedPoint(3)]
        [ShiftableRange("ObjPositionYMin", "ObjPositionYMax")]
        [TypeConverter(typeof(FixedPointConverter))]
        [LocalizedDisplayName("RES_StartPositionYName")]
        [LocalizedDescription("")]
        public int StartPositionY
        {
            get { return startPositionY; }
            set { SetPropertyValue(value, ref startPositionY, "StartPositionY"); }
        }

        /// <summary>
        /// 終了位置の横方向の値
        /// </summary>
        [PropertyOrder((int)DisplayOrder.EndPositionX)]
        [FixedPoint(3)]
        [ShiftableRange("ObjPositionXMin", "ObjPositionXMax")]
        [TypeConverter(typeof(FixedPointConverter))]
        [LocalizedDisplayName("RES_EndPositionXName")]
        [LocalizedDescription("")]
        public int EndPositionX
        {
            get { return endPositionX; }
            set { SetPropertyValue(value, ref endPositionX, "EndPositionX"); }
        }

        /// <summary>
        /// 終了位置の縦方向の値
        /// </summary>
        [PropertyOrder((int)DisplayOrder.EndPositionY)]
        [FixedPoint(3)]
        [ShiftableRange("ObjPositionYMin", "ObjPositionYMax")]
        [TypeConverter(typeof(FixedPointConverter))]
        [LocalizedDisplayName("RES_EndPositionYName")]
        [LocalizedDescription("")]
        public int EndPositionY
        {
            get { return endPositionY; }
            set { SetPropertyValue(value, ref endPositionY, "EndPositionY"); }
        }

        /// <summary>
        /// 中心位置の横方向の値
        /// </summary>
        [PropertyOrder((int)DisplayOrder.CenterPositionX)]
        [FixedPoint(3)]
        [ShiftableRange("ObjPositionXMin", "ObjPositionXMax")]
        [TypeConverter(typeof(FixedPointConverter))]
        [LocalizedDisplayName("RES_CetnerPositionXName")]
        [LocalizedDescription("")]
        public int CenterPositionX
        {
            get { return centerPositionX; }
            set { SetPropertyValue(value, ref centerPositionX, "CenterPositionX"); }
        }

        /// <summary>
        /// 中心位置の縦方向の値
        /// </summary>
        [PropertyOrder((int)DisplayOrder.CenterPositionY)]
        [FixedPoint(3)]
        [ShiftableRange("ObjPositionYMin", "ObjPositionYMax")]
        [TypeConverter(typeof(FixedPointConverter))]
        [LocalizedDisplayName("RES_CetnerPositionYName")]
        [LocalizedDescription("")]
        public int CenterPositionY
        {
            get { return centerPositionY; }
            set { SetPropertyValue(value, ref centerPositionY, "CenterPositionY"); }
        }

        /// <summary>
        /// 半径（円用）
        /// </summary>
        [PropertyOrder((int)DisplayOrder.Radius)]
        [FixedPoint(3)]
        [MachineSpecificRange("CircleRadiusMin", "CircleRadiusMax", ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = "E2018")]
        [TypeConverter(typeof(FixedPointConverter))]
        [LocalizedDisplayName("RES_CircleRadiusName")]
        [LocalizedDescription("")]
        public int CircleRadius
        {
            get { return circleRadius; }
            // CircleRadius and ArcRadius are separate stored values that share one display slot
            // and display name, and the Type setter copies between them.
            set { SetPropertyValue(value, ref circleRadius, "CircleRadius"); }
        }

        /// <summary>
        /// 円弧用の半径
        /// </summary>
        [PropertyOrder((int)DisplayOrder.Radius)]
        [FixedPoint(3)]
        [ShiftableRange("ArcRadiusMin", "ArcRadiusMax")]
        [TypeConverter(typeof(FixedPointConverter))]
        [LocalizedDisplayName("RES_CircleRadiusName")]
        [LocalizedDescription("")]
        public int ArcRadius
        {
            get { return arcRadius; }
            // ArcRadius is bounded by a ShiftableRange, while CircleRadius uses a
            // MachineSpecificRange.
            set { SetPropertyValue(value, ref arcRadius, "ArcRadius"); }
        }

        /// <summary>
        /// 開始角度
        /// </summary>
        [PropertyOrder((int)DisplayOrder.StartAngle)]
        [FixedPoint(3)]
        [ShiftableRange("AngleMin", "AngleMax")]
        [TypeConverter(typeof(FixedPointConverter))]
        [LocalizedDisplayName("RES_StartAngleName")]
        [LocalizedDescription("")]
        [Browsable(false)]
        public int StartAngle
        {
            get { return startAngle; }
            set { SetPropertyValue(value, ref startAngle, "StartAngle"); }
        }

        /// <summary>
        /// 弧方向（円弧用）
        /// </summary>
        [PropertyOrder((int)DisplayOrder.Direction)]
        [LocalizedDisplayName("RES_DirectionName")]
        [LocalizedDescription("")]
        public MySweepDirection Direction
        {
            // The stored int is mapped back with Counterclockwise as the fallback; this shares
            // DisplayOrder.Direction with OpenAngle.
            get { return EnumHelper.ConvertToEnum(direction, MySweepDirection.Counterclockwise); }
            set { SetPropertyValue(Convert.ToInt32(value), ref direction, "Direction"); }
        }

        /// <summary>
        /// 開放角
        /// </summary>
        [PropertyOrder((int)DisplayOrder.Direction)]
        [LocalizedDisplayName("RES_OpenAngleName")]
        [LocalizedDescription("")]
        public OpenAngleKind OpenAngle
        {
            // The stored int is mapped back with Under180deg as the fallback.
            get { return EnumHelper.ConvertToEnum(openAngle, OpenAngleKind.Under180deg); }
            set { SetPropertyValue(Convert.ToInt32(value), ref openAngle, "OpenAngle"); }
        }

#region インターフェース IDataErrorInfo のメンバ

        //エラー
        [Browsable(false)]
        public string Error
        {
            get
            {
                // Without a source element there is nothing to validate, so no error is reported.
                if (sourceItem == null)
                {
                    return string.Empty;
                }
                // Forwarded to the clone held in SourceItem.
                return sourceItem.Error;
            }
        }

        //インデクサ
        [Browsable(false)]
        public string this[string columnName]
        {
            get
            {

                //現在値検証
                if (sourceItem != null)
                {
                    // Only these names are validated through the source element. CircleRadius,
                    // OpenAngle, Type and the dash settings always get an empty string.
                    if ((columnName == "StartPositionX")
                        || (columnName == "StartPositionY")
                        || (columnName == "EndPositionX")
                        || (columnName == "EndPositionY")
                        || (columnName == "CenterPositionX")
                        || (columnName == "CenterPositionY")
                        || (columnName == "ArcRadius")
                        || (columnName == "StartAngle")
                        || (columnName == "Direction")
                       )
                    {
                        return sourceItem[columnName];
                    }
                }
                // An empty string is the IDataErrorInfo answer for "no error".
                return string.Empty;
            }
        }

#endregion

#endregion

#region メソッド

        /// <summary>
        /// 編集情報から小形状項目を作成する
        /// </summary>
        /// <param name="scope">属する親要素</param>
        /// <returns>作成した小形状項目</returns>
        public CustomShapeElement BuildEditInfo(MarkingDataBase scope)
        {
            CustomShapeElement eltObjectBase = null;

            // Builds a new element of the current Type from the edit values, ignoring values of
            // other shape types; for example, a Circle uses only CenterPositionX, CenterPositionY
            // and CircleRadius.
            switch (Type)
            {
                case CustomShapeType.Circle:
                    // scope is passed to each element constructor as its parent.
                    CircleElement circle = new CircleElement(scope)
                    {
                        CenterPositionX = CenterPositionX,
                        CenterPositionY = CenterPositionY,
                        Radius = CircleRadius
                    };

                    eltObjectBase = circle;

                    break;
                case CustomShapeType.Arc:
                    ArcElement arc = new ArcElement(scope)
                    {
                        StartPositionX = StartPositionX,
                        StartPositionY = StartPositionY,
                        EndPositionX = EndPositionX,
                        EndPositionY = EndPositionY,
                        Radius = ArcRadius,
                        Direction = Direction,
                        OpenAngle = OpenAngle
                    };

                    eltObjectBase = arc;

                    break;
                case CustomShapeType.Line:
                // Line and any unrecognized Type value both produce a line element.
                default:
                    LineElement line = new LineElement(scope)
                    {
                        StartPositionX = StartPositionX,
                        StartPositionY = StartPositionY,
                        EndPositionX = EndPositionX,
                        EndPositionY = EndPositionY
                    };

                    eltObjectBase = line;

                    break;
            }

            // Every switch branch assigns an element, so this block always runs; enabling and the
            // dash settings apply to all shape types.
            if (eltObjectBase != null)
            {
                eltObjectBase.IsEnabled = true;
                eltObjectBase.IsDashed = IsDashed;
                eltObjectBase.DashedLineLength = DashedLineLength;
                eltObjectBase.DashedLinePitch = DashedLinePitch;
            }

            return eltObjectBase;
        }

        /// <summary>
        /// プロパティ値の妥当性を検証する
        /// </summary>
        /// <param name="propertyName">検証するプロパティの名前</param>
        /// <param name="value">検証する値</param>
        /// <returns>本プロパティが正常ならばtrue、異常ならばfalseを返す</returns>
        private bool ValidateProperty(string propertyName, int value)
        {
            // 設定値をチェック
            PropertyDescriptor item = PropertyNameHelper.GetPropertyDescriptor(this, propertyName);
            // Looks up the ShiftableRange on the named property of this object and tests the
            // candidate value passed in, not the property's current value; the Type setter relies
            // on this before copying a radius.
            ShiftableRangeAttribute shiftableRange = CustomAttributeHelper.GetAttributeFrom<ShiftableRangeAttribute>(item);
            return shiftableRange.IsValid(value);
        }

#endregion

#region 列挙型定義

        /// <summary>
        /// プロパティの表示順序定義
        /// </summary>
        private enum DisplayOrder
        {
            /// <summary>
            /// These are the PropertyOrder slots. CircleRadius and ArcRadius both use Radius, and
            /// Direction and OpenAngle both use Direction.
            /// </summary>
            Type = 0,
            StartPositionX,
            StartPositionY,
            EndPositionX,
            EndPositionY,
            CenterPositionX,
            CenterPositionY,
            Radius,
            StartAngle,
            Direction,
            OpenAngle,
            IsDashed,
            DashedLineLength,
            DashedLinePitch
        }

#endregion //列挙型定義

    } // end of class CustomShapeElementEditInfo
}
