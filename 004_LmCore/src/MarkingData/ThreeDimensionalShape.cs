/*
 * Models one 3D marking shape: its ID, name, shape type, concave/convex and projection choice,
 * four size values, and a position and angle on each axis, all stored as ints and exposed to a
 * property grid through attributes. When ShapeType or ConcaveConvexType changes in a batched
 * update on a shape not yet in its MarkingFile's list, the update hooks suppress notification.
 * They then re-derive or swap the size values and raise change events only for values that
 * actually moved. Validation and FirstError depend on the parent file's 3D mode, and a vertical
 * cone is also checked for the order of its two diameters.
 */
namespace LmCore.MarkingData
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using LmCore.Utility;
    using System.ComponentModel;
    using LmData.Properties;

    [TypeConverter(typeof(ThreeDimensionalShapeConverter))]
    [Serializable()]
    public class ThreeDimensionalShape : SettingBase, IAutoNumberingSupported
    {
        // プロパティ名
        public const string Diameter2PropName = nameof(Diameter2);
        public const string DiameterPropName = nameof(Diameter);
        public const string LengthPropName = nameof(Length);
        public const string ShapeTypePropName = nameof(ShapeType);

        #region Public static field

        /// <summary>
        /// 採番不可・未登録ID
        /// </summary>
        public static readonly int UnassignableId = Constants.Default.ThreeDimensionalShapeIdInit;

        #endregion Public static field

        #region Private member

        /// <summary>
        /// _saveOrder is read and written only through SaveOrder, and no change event is raised for
        /// it.
        /// </summary>
        private Int32 _saveOrder = 0;

        /// <summary>
        /// A new shape starts with the unassignable ID until a constructor sets one. Every size
        /// field starts at the same length initial value, which is what
        /// InitializeTypeRelatedProperties gives Plane, Cylinder and Sphere.
        /// </summary>
        private int _id = UnassignableId;
        private int _positionX = Constants.Default.ThreeDimensionalShapePositionInit;
        private int _positionY = Constants.Default.ThreeDimensionalShapePositionInit;
        private int _positionZ = Constants.Default.ThreeDimensionalShapePositionInit;
        private int _angleZ = Constants.Default.ThreeDimensionalShapeAngleInit;
        /// <summary>
        /// Enum-valued properties are stored as ints and converted back in their getters.
        /// </summary>
        private int _shapeType = Convert.ToInt32(ThreeDimensionalShapeType.Plane);
        private int _concaveConvexType = Convert.ToInt32(ConcaveConvexType.Convex);
        private int _projectionType = Convert.ToInt32(ProjectionType.Label);
        private int _angleX = Constants.Default.ThreeDimensionalShapeAngleInit;
        private int _angleY = Constants.Default.ThreeDimensionalShapeAngleInit;
        private int _length = Constants.Default.ThreeDimensionalShapeLengthInit;
        private int _width = Constants.Default.ThreeDimensionalShapeLengthInit;
        private int _diameter = Constants.Default.ThreeDimensionalShapeLengthInit;
        private int _diameter2 = Constants.Default.ThreeDimensionalShapeLengthInit;

        #endregion Private member

        #region Constructor

        /// <summary>
        /// [コンストラクタ]
        /// </summary>
        /// <param name="scope">3次元形状設定を所有するオブジェクトへの参照。</param>
        /// <param name="id">ID</param>
        public ThreeDimensionalShape(MarkingDataBase scope, int id)
            : base(scope, SettingType.ThreeDimensionalShape)
        {
            // This constructor leaves ShapeType at Plane and the sizes at their field defaults,
            // without calling InitializeTypeRelatedProperties.
            this.ID = id;
        }

        /// <summary>
        /// [コンストラクタ]
        /// </summary>
        /// <param name="scope">3次元形状設定を所有するオブジェクトへの参照。</param>
        /// <param name="id">ID</param>
        /// <param name="shapeType">3次元形状の種類</param>
        public ThreeDimensionalShape(MarkingDataBase scope, int id, ThreeDimensionalShapeType shapeType)
            : base(scope, SettingType.ThreeDimensionalShape)
        {
            // ID and ShapeType go through their setters, which call RaisePropertyChanged when the
            // value differs. The sizes are then derived for the given type, using the default
            // Convex choice for a vertical cone. The returned list of changed names is discarded,
            // so no events are raised for the sizes.
            this.ID = id;
            this.ShapeType = shapeType;
            this.InitializeTypeRelatedProperties();
        }

        #endregion Constructor

        #region public property

        /// <summary>
        /// Member order is the PropertyOrder rank, so moving a member reorders the property grid.
        /// This order differs from declaration order and puts the sizes before position and angles.
        /// </summary>
        private enum DisplayOrder
        {
            ID,
            Name,
            ShapeType,
            ConcaveConvexType,
            ProjectionType,
            Length,
            Width,
            Diameter,
            Diameter2,
            PositionX,
            PositionY,
            PositionZ,
            AngleX,
            AngleY,
            AngleZ,
        }

        /// <summary>
        ///  設定ID（オーバーライド）
        /// </summary>
        [TypeConverter(typeof(ThreeDimensionalIdConverter))]
        [PropertyOrder((int)DisplayOrder.ID)]
        [LocalizedDisplayName(@"RES_ThreeDimensionalShapeId")]
        [LocalizedDescription("")]
        [ShiftableRange(nameof(Constants.Default.ThreeDimensionalShapeIdMin), nameof(Constants.Default.ThreeDimensionalShapeIdMax))]
        [MergableProperty(false)]
        public int ID
        {
            get
            {
                return this._id;
            }
            set
            {
                this.SetPropertyValue<int>(value, ref this._id, nameof(this.ID));
            }
        }

        /// <summary>
        /// 設定名称（オーバーライド）
        /// </summary>
        [Browsable(true)]
        [TypeConverter(typeof(ObjectNameConverter))]
        [PropertyOrder((int)DisplayOrder.Name)]
        [LocalizedDisplayName(@"RES_ThreeDimensionalShapeName")]
        [LocalizedDescription("")]
        [MergableProperty(false)]
        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                // Re-declares the base Name only to attach display attributes; reads and writes go
                // straight to the base.
                base.Name = value;
            }
        }

        /// <summary>
        /// 座標指定方式（X座標）
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [PropertyOrder((int)DisplayOrder.PositionX)]
        [LocalizedDisplayName(@"RES_PositionX")]
        [LocalizedDescription("")]
        [ShiftableRange(nameof(Constants.Default.ThreeDimensionalShapePositionMin), nameof(Constants.Default.ThreeDimensionalShapePositionMax))]
        public int PositionX
        {
            get
            {
                return this._positionX;
            }
            set
            {
                this.SetPropertyValue<int>(value, ref this._positionX, nameof(this.PositionX));
            }
        }

        /// <summary>
        /// 座標指定方式（Y座標）
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [PropertyOrder((int)DisplayOrder.PositionY)]
        [LocalizedDisplayName(@"RES_PositionY")]
        [LocalizedDescription("")]
        [ShiftableRange(nameof(Constants.Default.ThreeDimensionalShapePositionMin), nameof(Constants.Default.ThreeDimensionalShapePositionMax))]
        public int PositionY
        {
            get
            {
                return this._positionY;
            }
            set
            {
                this.SetPropertyValue<int>(value, ref this._positionY, nameof(this.PositionY));
            }
        }

        /// <summary>
        /// 座標指定方式（Z座標）
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [PropertyOrder((int)DisplayOrder.PositionZ)]
        [LocalizedDisplayName(@"RES_PositionZ")]
        [LocalizedDescription("")]
        [ShiftableRange(nameof(Constants.Default.ThreeDimensionalShapePositionMin), nameof(Constants.Default.ThreeDimensionalShapePositionMax))]
        [TargetFunctionLimits(new FunctionLimitKeys[] { FunctionLimitKeys.FLK_FOCALOFFSET })]
        public int PositionZ
        {
            get
            {
                return this._positionZ;
            }
            set
            {
                // Among the position and angle values, only PositionZ carries the focal-offset
                // function-limit key.
                this.SetPropertyValue<int>(value, ref this._positionZ, nameof(this.PositionZ));
            }
        }

        /// <summary>
        /// 座標指定方式（角度Z）
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [PropertyOrder((int)DisplayOrder.AngleZ)]
        [LocalizedDisplayName(@"RES_AngleZ")]
        [LocalizedDescription("")]
        [ShiftableRange(nameof(Constants.Default.ThreeDimensionalShapeAngleMin), nameof(Constants.Default.ThreeDimensionalShapeAngleMax))]
        public int AngleZ
        {
            get
            {
                return this._angleZ;
            }
            set
            {
                this.SetPropertyValue<int>(value, ref this._angleZ, nameof(this.AngleZ));
            }
        }

        /// <summary>
        /// 3次元形状の種類(平面|円筒|水平円錐|垂直円錐|球)
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [PropertyOrder((int)DisplayOrder.ShapeType)]
        [LocalizedDisplayName(@"RES_ThreeDimensionalShapeType")]
        [LocalizedDescription("")]
        public ThreeDimensionalShapeType ShapeType
        {
            get
            {
                // ConvertToEnum is given Plane as its fallback for the stored int.
                return EnumHelper.ConvertToEnum<ThreeDimensionalShapeType>(this._shapeType, ThreeDimensionalShapeType.Plane);
            }
            set
            {
                // Setting ShapeType only stores and notifies. The sizes are re-derived later, in
                // OnEndUpdateProperties, and only for unregistered shapes.
                this.SetPropertyValue<int>(Convert.ToInt32(value), ref this._shapeType, nameof(this.ShapeType));
            }
        }

        /// <summary>
        /// 凹面形状または凸面形状
        /// </summary>
        [PropertyOrder((int)DisplayOrder.ConcaveConvexType)]
        [LocalizedDisplayName(@"RES_ConcaveConvexType")]
        [LocalizedDescription("")]
        [EditableRelatedValues(nameof(ShapeType), new object[] {
                ThreeDimensionalShapeType.Cylinder,        // 円筒
                ThreeDimensionalShapeType.HorizontalCone,  // 水平円錐
                ThreeDimensionalShapeType.VerticalCone,    // 垂直円錐
                ThreeDimensionalShapeType.Sphere,          // 球
            })]
        public ConcaveConvexType ConcaveConvexType
        {
            get
            {
                return EnumHelper.ConvertToEnum<ConcaveConvexType>(this._concaveConvexType, ConcaveConvexType.Convex);
            }
            set
            {
                // On an unregistered vertical cone, changing this swaps Diameter and Diameter2 in
                // OnEndUpdateProperties rather than re-deriving them.
                this.SetPropertyValue<int>(Convert.ToInt32(value), ref this._concaveConvexType, nameof(this.ConcaveConvexType));
            }
        }

        /// <summary>
        /// 形状決定方法
        /// </summary>
        [PropertyOrder((int)DisplayOrder.ProjectionType)]
        [LocalizedDisplayName(@"RES_ProjectionType")]
        [LocalizedDescription("")]
        [EditableRelatedValues(nameof(ShapeType), new object[] {
                ThreeDimensionalShapeType.Cylinder,        // 円筒
                ThreeDimensionalShapeType.HorizontalCone,  // 水平円錐
            })]
        public ProjectionType ProjectionType
        {
            get
            {
                return EnumHelper.ConvertToEnum<ProjectionType>(this._projectionType, ProjectionType.Label);
            }
            set
            {
                // GetIsProjectionResolved consults this only for Cylinder and HorizontalCone.
                this.SetPropertyValue<int>(Convert.ToInt32(value), ref this._projectionType, nameof(this.ProjectionType));
            }
        }

        /// <summary>
        /// 座標指定方式（角度X）
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [PropertyOrder((int)DisplayOrder.AngleX)]
        [LocalizedDisplayName(@"RES_AngleX")]
        [LocalizedDescription("")]
        [ShiftableRange(nameof(Constants.Default.ThreeDimensionalShapeAngleMin), nameof(Constants.Default.ThreeDimensionalShapeAngleMax))]
        public int AngleX
        {
            get
            {
                return this._angleX;
            }
            set
            {
                this.SetPropertyValue<int>(value, ref this._angleX, nameof(this.AngleX));
            }
        }

        /// <summary>
        /// 座標指定方式（角度Y）
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [PropertyOrder((int)DisplayOrder.AngleY)]
        [LocalizedDisplayName(@"RES_AngleY")]
        [LocalizedDescription("")]
        [ShiftableRange(nameof(Constants.Default.ThreeDimensionalShapeAngleMin), nameof(Constants.Default.ThreeDimensionalShapeAngleMax))]
        public int AngleY
        {
            get
            {
                return this._angleY;
            }
            set
            {
                this.SetPropertyValue<int>(value, ref this._angleY, nameof(this.AngleY));
            }
        }

        /// <summary>
        /// 長軸長[μm]
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [PropertyOrder((int)DisplayOrder.Length)]
        [LocalizedDisplayName(@"RES_Length")]
        [LocalizedDescription("")]
        [ShiftableRange(nameof(Constants.Default.ThreeDimensionalShapeLengthMin), nameof(Constants.Default.ThreeDimensionalShapeLengthMax))]
        [EditableRelatedValues(nameof(ShapeType), new object[] {
                ThreeDimensionalShapeType.Plane,           // 平面
                ThreeDimensionalShapeType.Cylinder,        // 円筒
                ThreeDimensionalShapeType.HorizontalCone,  // 水平円錐
                ThreeDimensionalShapeType.VerticalCone,    // 垂直円錐
            })]
        public int Length
        {
            get
            {
                return this._length;
            }
            set
            {
                // InitializeTypeRelatedProperties resets Length to the initial value for every
                // shape type.
                this.SetPropertyValue<int>(value, ref this._length, nameof(this.Length));
            }
        }

        /// <summary>
        /// 短軸長[μm]
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [PropertyOrder((int)DisplayOrder.Width)]
        [LocalizedDisplayName(@"RES_Width")]
        [LocalizedDescription("")]
        [ShiftableRange(nameof(Constants.Default.ThreeDimensionalShapeLengthMin), nameof(Constants.Default.ThreeDimensionalShapeLengthMax))]
        [EditableRelatedValues(nameof(ShapeType), new object[] {
                ThreeDimensionalShapeType.Plane,           // 平面
            })]
        public int Width
        {
            get
            {
                return this._width;
            }
            set
            {
                this.SetPropertyValue<int>(value, ref this._width, nameof(this.Width));
            }
        }

        /// <summary>
        /// 直径[μm]
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [PropertyOrder((int)DisplayOrder.Diameter)]
        [LocalizedDisplayName(@"RES_Diameter")]
        [LocalizedDescription("")]
        [ShiftableRange(nameof(Constants.Default.ThreeDimensionalShapeLengthMin), nameof(Constants.Default.ThreeDimensionalShapeLengthMax))]
        [EditableRelatedValues(nameof(ShapeType), new object[] {
                ThreeDimensionalShapeType.Cylinder,        // 円筒
                ThreeDimensionalShapeType.HorizontalCone,  // 水平円錐
                ThreeDimensionalShapeType.VerticalCone,    // 垂直円錐
                ThreeDimensionalShapeType.Sphere,          // 球
            })]
        public int Diameter
        {
            get
            {
                return this._diameter;
            }
            set
            {
                // For a vertical cone, DoValidateInstance requires Diameter below Diameter2 when
                // convex and above it when concave.
                this.SetPropertyValue<int>(value, ref this._diameter, nameof(this.Diameter));
            }
        }

        /// <summary>
        /// 直径2[μm]
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [PropertyOrder((int)DisplayOrder.Diameter2)]
        [LocalizedDisplayName(@"RES_Diameter2")]
        [LocalizedDescription("")]
        [ShiftableRange(nameof(Constants.Default.ThreeDimensionalShapeLengthMin), nameof(Constants.Default.ThreeDimensionalShapeLengthMax))]
        [EditableRelatedValues(nameof(ShapeType), new object[] {
                ThreeDimensionalShapeType.HorizontalCone,  // 水平円錐
                ThreeDimensionalShapeType.VerticalCone,    // 垂直円錐
            })]
        public int Diameter2
        {
            get
            {
                return this._diameter2;
            }
            set
            {
                this.SetPropertyValue<int>(value, ref this._diameter2, nameof(this.Diameter2));
            }
        }

        #endregion public property

        #region Internal Property

        /// <summary>
        /// 保存順序
        /// </summary>
        internal Int32 SaveOrder
        {
            // A plain accessor pair with no equality check and no change notification.
            get
            { return this._saveOrder; }
            set
            { this._saveOrder = value; }
        }

        #endregion Internal Property

        #region Override Method

        /// <summary>
        /// プロパティ更新前に呼び出されます。
        /// </summary>
        /// <param name="changedItems">更新対象プロパティ一覧</param>
        protected override void OnBeforeUpdateProperties(IEnumerable<Tuple<string, object, object>> changedItems)
        {
            // The base hook runs first. The extra step applies only to shapes not found in the
            // parent MarkingFile's ThreeDimensionalShapes, and only Item1, the property name, of
            // each changed item is compared.
            base.OnBeforeUpdateProperties(changedItems);

            if (this.IsRegistered() == false)
            {
                // 3次元形状の種類(ShapeType)は型依存プロパティの再初期化する
                // 凹面形状・凸面形状(ConcaveConvexType)は、直径(Diameter)とアイランド直径(Diameter2)を入れ替える
                var changedShape = changedItems.FirstOrDefault(i => i.Item1 == nameof(this.ShapeType));
                var changedConcaveConvex = changedItems.FirstOrDefault(i => i.Item1 == nameof(this.ConcaveConvexType));
                // If ShapeType or ConcaveConvexType is among the changes, notification stays
                // suppressed until OnEndUpdateProperties has derived the dependent sizes and
                // cleared the flag.
                if ((changedShape != null) || (changedConcaveConvex != null))
                {
                    // 同時にエラー判定しない為、一時的に通知停止する
                    this.ignoreRaisePropertyChanged = true;
                }
            }
        }

        /// <summary>
        /// プロパティ更新後に呼び出されます。
        /// </summary>
        /// <param name="changedItems">更新対象プロパティ一覧</param>
        protected override void OnEndUpdateProperties(IEnumerable<Tuple<string, object, object>> changedItems)
        {
            // Every path through the try block clears ignoreRaisePropertyChanged before leaving.
            base.OnEndUpdateProperties(changedItems);
            try
            {
                if (this.IsRegistered() == false)
                {
                    // 3次元形状の種類(ShapeType)は型依存プロパティの再初期化する
                    // 凹面形状・凸面形状(ConcaveConvexType)は、直径(Diameter)とアイランド直径(Diameter2)を入れ替える

                    var changedShape = changedItems.FirstOrDefault(i => i.Item1 == nameof(this.ShapeType));
                    // ShapeType takes precedence. When ShapeType and ConcaveConvexType change in
                    // the same batch, the sizes are re-derived from the new type and the current
                    // concave/convex value, and the swap branch below is never reached.
                    if (changedShape != null)
                    {
                        // The list holds only the size properties whose value actually changed,
                        // because the postAction overload of SetPropertyValue returns early on an
                        // equal value.
                        var changedPropertyNames = this.InitializeTypeRelatedProperties();

                        this.ignoreRaisePropertyChanged = false;
                        // The flag is cleared first so these notifications go out. Each changed
                        // size also has its property error cleared, because that error described a
                        // value that has just been replaced.
                        this.RaisePropertyChanged(nameof(this.ShapeType));

                        foreach (string propertyName in changedPropertyNames)
                        {
                            // 変更されたプロパティのエラーをクリアします。
                            this.SetPropertyError(propertyName, string.Empty);

                            // ついでにここで値も通知しておきます。
                            this.RaisePropertyChanged(propertyName);
                        }
                        // Returning here skips the ConcaveConvexType branch and the final flag
                        // reset, which this branch has already done.
                        return;
                    }

                    var changedConcaveConvex = changedItems.FirstOrDefault(i => i.Item1 == nameof(this.ConcaveConvexType));
                    if (changedConcaveConvex != null)
                    {
                        // For a vertical cone the two diameters trade places. For other types the
                        // list is empty, and only ConcaveConvexType is announced.
                        var changedPropertyNames = this.SwapDiameterProperties();

                        this.ignoreRaisePropertyChanged = false;
                        this.RaisePropertyChanged(nameof(this.ConcaveConvexType));

                        foreach (string propertyName in changedPropertyNames)
                        {
                            // 上記と同上の処理
                            this.SetPropertyError(propertyName, string.Empty);
                            this.RaisePropertyChanged(propertyName);
                        }
                        return;
                    }
                }

                // Reached when the shape is registered or when neither watched property changed.
                this.ignoreRaisePropertyChanged = false;
            }
            catch
            {
                // The flag is cleared before rethrowing, so a failure while deriving sizes or
                // raising events leaves notification on for later updates.
                this.ignoreRaisePropertyChanged = false;
                throw;
            }

        }

        #endregion Override Method

        #region Internal method

        /// <summary>
        /// 現在登録済の3次元形状か
        /// </summary>
        /// <returns></returns>
        internal bool IsRegistered()
        {
            // A shape whose Parent is not a MarkingFile, including a null Parent, counts as
            // unregistered; otherwise registration means membership in the file's
            // ThreeDimensionalShapes.
            var markingFile = this.Parent as LmCore.MarkingData.MarkingFile;
            if (markingFile != null)
            {
                return markingFile.ThreeDimensionalShapes.Contains(this);
            }

            return false;
        }

        /// <summary>
        /// ShapeType依存プロパティを初期化します。
        /// </summary>
        /// <returns></returns>
        private IEnumerable<string> InitializeTypeRelatedProperties()
        {
            int length = Constants.Default.ThreeDimensionalShapeLengthInit;        // 「長軸長」初期値
            int width = length;                                                    // 「短軸長」初期値
            int diameter = length;                                                 // 「直径」初期値
            int diameter2 = length;                                                // 「直径2」初期値

            // Integer division truncates: for an initial value of 1001, half is 500 and doubleini
            // is 2002.
            int half = length / 2;                                                 // 「長軸長」「短軸長」「直径」「直径2」初期値の半分（小数点以下切り捨て）
            int doubleini = length * 2;                                            // 「長軸長」「短軸長」「直径」「直径2」初期値の倍値

            // Only cones get unequal diameters. A horizontal cone and a convex vertical cone get a
            // small Diameter and a large Diameter2, and a concave vertical cone gets the reverse.
            // For a positive initial value this meets the order DoValidateInstance requires.
            // Plane, Cylinder and Sphere keep all four sizes equal.
            switch (this.ShapeType)
            {
                case LmCore.MarkingData.ThreeDimensionalShapeType.Plane:           // 平面
                    // 初期値
                    break;
                case LmCore.MarkingData.ThreeDimensionalShapeType.Cylinder:        // 円筒
                    // 初期値
                    break;
                case LmCore.MarkingData.ThreeDimensionalShapeType.HorizontalCone:  // 水平円錐
                    diameter = half;
                    diameter2 = doubleini;
                    break;
                case LmCore.MarkingData.ThreeDimensionalShapeType.VerticalCone:    // 垂直円錐
                    // The existing concave/convex choice decides which diameter is larger. A value
                    // that is neither Convex nor Concave leaves both diameters at the initial
                    // value.
                    switch (this.ConcaveConvexType)
                    {
                        case ConcaveConvexType.Convex: // 凸面形状
                            diameter = half;
                            diameter2 = doubleini;
                            break;
                        case ConcaveConvexType.Concave: // 凹面形状
                            diameter = doubleini;
                            diameter2 = half;
                            break;
                    }
                    break;
                case LmCore.MarkingData.ThreeDimensionalShapeType.Sphere:          // 球
                    // 初期値
                    break;
                default:
                    break;
            }

            // Each setter call appends its property name only when the value changes and raises no
            // event, so the caller decides when to notify.
            List<string> changedPropertyNames = new List<string>();

            // 長軸長、短軸長、直径、直径2の順に、値設定

            Action<string> postAction = n => changedPropertyNames.Add(n);

            // Width gets the same initial value for every type, so it changes only if it had been
            // edited away from that value.
            this.SetPropertyValue<int>(length, ref this._length, nameof(Length), postAction);
            this.SetPropertyValue<int>(width, ref this._width, nameof(this.Width), postAction);
            this.SetPropertyValue<int>(diameter, ref this._diameter, nameof(this.Diameter), postAction);
            this.SetPropertyValue<int>(diameter2, ref this._diameter2, nameof(this.Diameter2), postAction);

            return changedPropertyNames;
        }

        /// <summary>
        /// 直径と直径2は入れ替える
        /// </summary>
        /// <returns></returns>
        private IEnumerable<string> SwapDiameterProperties()
        {
            // The list stays empty, and nothing is written, unless the shape is a vertical cone.
            List<string> changedPropertyNames = new List<string>();

            // Only a vertical cone swaps, because it is the only type whose validation depends on
            // ConcaveConvexType.
            switch (this.ShapeType)
            {
                case LmCore.MarkingData.ThreeDimensionalShapeType.VerticalCone:
                    // Both values are read before either write, so no value is lost: Diameter 500
                    // and Diameter2 2000 become 2000 and 500. If the two are equal, neither setter
                    // changes anything and the list is empty.
                    int diameter = this.Diameter;
                    int diameter2 = this.Diameter2;

                    Action<string> postAction = n => changedPropertyNames.Add(n);

                    this.SetPropertyValue<int>(diameter2, ref this._diameter, nameof(this.Diameter), postAction);
                    this.SetPropertyValue<int>(diameter, ref this._diameter2, nameof(this.Diameter2), postAction);
                    break;
                default:
                    break;
            }

            return changedPropertyNames;
        }

        public override string FirstError
        {
            get
            {
                // is3dMode is null when there is no parent MarkingFile or no General. Errors are
                // hidden only when 3D mode is explicitly off; a null falls through to the base
                // result.
                MarkingFile markingFile = this.GetParent<MarkingFile>();
                bool? is3dMode = markingFile?.General?.Is3DMode;
                if ((is3dMode != null) && !(bool)is3dMode)
                {
                    return string.Empty;
                }

                return base.FirstError;
            }
        }

        protected override void DoValidateInstance(object changedObject, string propertyName)
        {
            base.DoValidateInstance(changedObject, propertyName);

            // 出射条件（3D） 垂直円錐の直径、直径2のチェック
            // 「直径＜直径2」が成立しない場合、エラーメッセージを設定する(Convex)
            // 「直径＞直径2」が成立しない場合、エラーメッセージを設定する(Concave)

            // 依存プロパティ逆関係エラー判別 凸形
            string keyDiameterConvex = "E2613";
            // Both messages start empty and are stored only at the end, after the checks below.
            string diameterErrorConvex = string.Empty;
            // 依存プロパティ逆関係エラー判別 凹形
            string keyDiameterConcave = "E2614";
            string diameterErrorConcave = string.Empty;


            // 3Dモード時のみチェックする
            MarkingFile markingFile = this.GetParent<MarkingFile>();
            bool? is3dMode = markingFile?.General?.Is3DMode;
            // Unlike FirstError, a null is3dMode skips the check here, so a shape without a parent
            // file gets no diameter errors.
            if ((is3dMode != null) && (bool)is3dMode)
            {
                //  垂直円錐は、独自にチェックする。
                if (ThreeDimensionalShapeType.VerticalCone == this.ShapeType)
                {
                    switch (this.ConcaveConvexType)
                    {
                        // Equal diameters fail both cases: for a convex cone with Diameter 500 and
                        // Diameter2 500, the test 500 >= 500 sets E2613.
                        case ConcaveConvexType.Convex:
                            // 凸形 直径 < 直径2
                            if (this.Diameter >= this.Diameter2)
                            {
                                // The message is built from the display names of Diameter and
                                // Diameter2, with empty strings used when a descriptor is not
                                // found.
                                var propDescDiameter = PropertyNameHelper.GetCurrentPropertyDescriptor<ThreeDimensionalShape>(this, nameof(this.Diameter));
                                string loccatDiameter = propDescDiameter?.DisplayName ?? string.Empty;
                                var propDescDiameter2 = PropertyNameHelper.GetCurrentPropertyDescriptor<ThreeDimensionalShape>(this, nameof(this.Diameter2));
                                string loccatDiameter2 = propDescDiameter2?.DisplayName ?? string.Empty;
                                diameterErrorConvex = StringHelper.GetErrorMessage(keyDiameterConvex, new string[] { loccatDiameter, loccatDiameter2 });
                            }
                            break;
                        // Concave mirrors the convex case with the opposite order and key E2614:
                        // Diameter 2000 with Diameter2 500 passes, while 500 with 500 fails.
                        case ConcaveConvexType.Concave:
                            // 凹形 直径 > 直径2

                            // 同上と、意味が逆
                            if (this.Diameter <= this.Diameter2)
                            {
                                var propDescDiameter = PropertyNameHelper.GetCurrentPropertyDescriptor<ThreeDimensionalShape>(this, nameof(this.Diameter));
                                string loccatDiameter = propDescDiameter?.DisplayName ?? string.Empty;
                                var propDescDiameter2 = PropertyNameHelper.GetCurrentPropertyDescriptor<ThreeDimensionalShape>(this, nameof(this.Diameter2));
                                string loccatDiameter2 = propDescDiameter2?.DisplayName ?? string.Empty;
                                diameterErrorConcave = StringHelper.GetErrorMessage(keyDiameterConcave, new string[] { loccatDiameter, loccatDiameter2 });
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            // Both keys are written on every call, each as an empty string when its case did not
            // fire. Outside 3D mode, for other shape types, after switching between Convex and
            // Concave, or once the order holds, any earlier E2613 or E2614 error is cleared.
            this.SetInstanceError(keyDiameterConvex, diameterErrorConvex);
            this.SetInstanceError(keyDiameterConcave, diameterErrorConcave);
        }

        #endregion

        #region プロパティ設定処理メソッド
        /// <summary>
        /// This overload notifies at once, and every public setter in this class uses it.
        /// </summary>
        private void SetPropertyValue<T>(T value, ref T field, string propertyName)
        {
            // EqualityComparer<T>.Default decides equality, so for these int fields an equal value
            // causes no write and no event.
            if (System.Collections.Generic.EqualityComparer<T>.Default.Equals(value, field))
            {
                return;
            }
            field = value;

            // イベントを発生させる
            this.RaisePropertyChanged(propertyName);
        }
        private void SetPropertyValue<T>(T value, ref T field, string propertyName, Action<string> postAction)
        {
            if (System.Collections.Generic.EqualityComparer<T>.Default.Equals(value, field))
            {
                return;
            }
            // InitializeTypeRelatedProperties and SwapDiameterProperties use this overload to
            // defer notification and collect changed names through postAction.
            field = value;

            // イベントは発生させず、任意の処理を実行する（Action実行）
            postAction?.Invoke(propertyName);
        }

        #endregion

        /// <summary>
        /// 投影ライン[有効]判定処理
        /// </summary>
        internal bool GetIsProjectionResolved()
        {
            // The result stays false for Plane and for any unlisted type.
            bool result = false;
            // 形状タイプ[円筒形][水平円錐形]の時は
            // 投影ライン[投影する]で有効とする
            switch (this.ShapeType)
            {
                // 形状タイプ[円筒形][水平円錐形]
                case ThreeDimensionalShapeType.Cylinder:
                case ThreeDimensionalShapeType.HorizontalCone:
                    // Cylinder and HorizontalCone resolve only when ProjectionType is Projection.
                    result = (ProjectionType.Projection == this.ProjectionType);
                    break;
                // 形状タイプ[垂直円錐形][球形]
                case ThreeDimensionalShapeType.VerticalCone:
                case ThreeDimensionalShapeType.Sphere:
                    // VerticalCone and Sphere ignore ProjectionType.
                    result = true;
                    break;
                // 形状タイプ[平面形]
                case ThreeDimensionalShapeType.Plane:
                    // デフォルト値通過
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// 3次元形状ID一覧を取得します。
        /// </summary>
        /// <param name="withUnassignableId">未登録番号を含む場合はtrue、含まない場合はfalse</param>
        public static IEnumerable<int> GetAllShapeIds(bool withUnassignableId)
        {
            // This is an iterator, so nothing runs until it is enumerated. With the flag set,
            // UnassignableId comes first, followed by every ID from the minimum to the maximum
            // inclusive.
            if (withUnassignableId)
            { yield return UnassignableId; }

            // The bounds are read once when the loop starts; for a minimum of 1 and a maximum of
            // 3, the loop yields 1, 2, 3.
            for (int id = Constants.Default.ThreeDimensionalShapeIdMin, max = Constants.Default.ThreeDimensionalShapeIdMax; id <= max; id++)
            {
                yield return id;
            }
        }
    }
}
