/*
 * Holds the external offset settings for a marking job and picks which X, Y, Z, θ and power offset
 * applies to the current job. Usage selects the mode. In the bit modes, the low bits of
 * ParallelValue index into a visible list of OffsetAdjustSetting children. In SERIAL_DATA mode, a
 * single SerialOffsetData is used instead, and in NO_USED mode nothing applies. Setting Usage
 * rebuilds the visible list, mirrors the mode into the older Source value and recomputes the
 * aggregated child error. After deserialization, OnDeserialized rebuilds the same state from the
 * saved offsetType, or from Source when offsetType is missing. GetCollectionCount maps each mode
 * to its list length, and SerialOffsetData carries the serial-mode values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.MarkingData
{
    /// <summary>
    /// オフセット機能の設定値クラス
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExternalOffsetConverter))]
    [LocalizedDisplayName("ExternOffsetSetName")]
    [TargetFunctionLimits(FunctionLimitKeys.FLK_EXTERNALOFFSET)]
    [CompatibilitySupport]
    public class ExternalOffsetSetting : SettingBase
    {
        // プロパティ名
        public const string pnOffsetSettings = nameof(OffsetSettings);
        /// <summary>
        /// Name constants let callers refer to these properties without literal strings, for
        /// example in change or error notifications.
        /// </summary>
        public const string pnParallelValue = nameof(ParallelValue);

        //プロパティの表示順
        private enum DisplayOrder
        {
            /// <summary>
            /// The order of these members sets the display order through PropertyOrder, so
            /// reordering them reorders the settings screen.
            /// </summary>
            Usage,
            ParallelValue,
            OffsetSettings,
        }

        /// <summary>
        /// Power returned when no offset is selected; it matches the value the SerialOffsetData
        /// default constructor sets.
        /// </summary>
        private const int DefaultPower = 1000;
        /// <summary>
        /// Older mode value, kept in step with offsetType by the Usage setter and read back when a
        /// saved object has no offsetType.
        /// </summary>
        private ExternalOffsetType source;
        [OptionalField]
        private byte? offsetType;
        /// <summary>
        /// Not copied to Source; the property's WithoutSave attribute keeps it out of the
        /// IsNeedFileSave comparison.
        /// </summary>
        private int parallelValue;
        /// <summary>
        /// Both fields are NonSerialized, so after deserialization they are null until
        /// OnDeserialized or the lazy getter recreates them.
        /// </summary>
        [NonSerialized]
        private SerialOffsetData serialOffsetData;
        /// <summary>
        /// Visible subset of the children, holding the first GetCollectionCount(Usage) entries of
        /// GetAllExtAdjustList in child order.
        /// </summary>
        [NonSerialized]
        private List<OffsetAdjustSetting> extAdjustList = new List<OffsetAdjustSetting>();

        #region コンストラクタ
        /// <summary>
        /// 外部オフセット設定クラスを初期化します
        /// </summary>
        /// <param name="scope">親オブジェクト</param>
        public ExternalOffsetSetting(MarkingDataBase scope)
            : base(scope, SettingType.ExternalOffsetSetting)
        {
            // Creates the full maximum set of children once, with indices 0 to max-1; mode changes
            // only choose how many of them are visible.
            for (int i = 0; i < Constants.Default.ExternalOffsetAdjCountMax; i++)
                Add(new OffsetAdjustSetting(this, i));

            // offsetType is assigned directly rather than through Usage, so the visible list is
            // not rebuilt here. NO_USED has a count of 0, so the empty list is already correct.
            SerialOffsetData = new SerialOffsetData();
            offsetType = (byte)ExternalOffsetUsage.NO_USED;
        }
        #endregion

        /// <summary>
        /// 機能オフセット種別（旧仕様）
        /// </summary>
        [Browsable(false)]
        public ExternalOffsetType Source
        {
            get { return this.source; }
            set { this.source = value; }
        }

        /// <summary>
        /// 機能オフセット種別（新仕様）
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("RES_EmptyCategoryName")]
        [PropertyOrder((int)DisplayOrder.Usage)]
        [LocalizedDisplayName("ExternOffsetName")]
        [LocalizedDescription("")]
        public ExternalOffsetUsage Usage
        {
            get
            {
                // Casting the nullable byte requires a value; the constructor and OnDeserialized
                // both guarantee one.
                return (ExternalOffsetUsage)offsetType;
            }
            set
            {
                // Order matters: store the new mode, mirror it into Source, rebuild the visible
                // list and its error, then notify, so listeners see a consistent list.
                this.offsetType = (byte)value;
                // Values with no counterpart in ExternalOffsetType are stored as
                // ExternalOffsetType.NO_USED.
                Source = ConvertToOldOffsetType(offsetType);
                RefreshExtAdjustList();
                RaisePropertyChanged(nameof(Usage));
            }
        }

        /// <summary>
        /// 機能オフセット並列入力インデクス
        /// </summary>
        [WithoutSave]
        [RefreshProperties(RefreshProperties.All)]
        [ShiftableRange(typeof(int), "parallelValueMin", "parallelValueMax",
            ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
        [LocalizedCategoryName("RES_EmptyCategoryName")]
        [PropertyOrder((int)DisplayOrder.ParallelValue)]
        [LocalizedDisplayName("parallelValueName")]
        [LocalizedDescription("")]
        public int ParallelValue
        {
            get
            {
                return parallelValue;
            }
            set
            {
                // The raw value is stored unmasked; MaskedParallelValue applies the mode's bit
                // width only when an offset is looked up.
                parallelValue = value;
                RaisePropertyChanged(nameof(ParallelValue));
            }
        }

        /// <summary>
        /// 選択中のオフセットの X オフセット値
        /// </summary>
        [Browsable(false)]
        public int CurrentOffsetX => CurrentOffset?.OffsetX ?? 0;

        /// <summary>
        /// 選択中のオフセットの Y オフセット値
        /// </summary>
        [Browsable(false)]
        public int CurrentOffsetY => CurrentOffset?.OffsetY ?? 0;

        /// <summary>
        /// 選択中のオフセットの Z オフセット値
        /// </summary>
        [Browsable(false)]
        public int CurrentOffsetZ => CurrentOffset?.OffsetZ ?? 0;

        /// <summary>
        /// 選択中のオフセットの θ オフセット値
        /// </summary>
        [Browsable(false)]
        public int CurrentOffsetTheta => CurrentOffset?.OffsetTheta ?? 0;

        /// <summary>
        /// 選択中のオフセットの power オフセット値
        /// </summary>
        [Browsable(false)]
        public int CurrentPower => CurrentOffset?.Power ?? DefaultPower;

        /// <summary>
        /// Keeps only as many low bits as the mode uses. For example, 0x1A3 gives 0xA3 (163) under
        /// LOW8BIT, 0x3 under LOW4BIT and 0x1A3 under LOW10BIT. Any other mode gives 0. Because the
        /// masks are positive, a negative ParallelValue still yields a non-negative index, so -1
        /// becomes 255 under LOW8BIT.
        /// </summary>
        private int MaskedParallelValue
        {
            get
            {
                int value;
                switch (Usage)
                {
                    case ExternalOffsetUsage.LOW4BIT:
                        {
                            value = ParallelValue & 0x0F;
                            break;
                        }

                    case ExternalOffsetUsage.LOW8BIT:
                        {
                            value = ParallelValue & 0xFF;
                            break;
                        }

                    case ExternalOffsetUsage.LOW10BIT:
                        {
                            value = ParallelValue & 0x3FF;
                            break;
                        }

                    default:
                        {
                            value = 0;
                            break;
                        }
                }

                return value;
            }
        }

        /// <summary>
        /// 設定画面の機能オフセットリスト表示順
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("RES_EmptyCategoryName")]
        [PropertyOrder((int)DisplayOrder.OffsetSettings)]
        [LocalizedDisplayName("ExternOffsetSettingsName")]
        [LocalizedDescription("")]
        public ReadOnlyCollection<OffsetAdjustSetting> OffsetSettings
        {
            get
            {
                // Returns a read-only wrapper over the live list, so later rebuilds show through
                // it. The null check covers the window during deserialization before
                // OnDeserialized recreates the list.
                return extAdjustList?.AsReadOnly();
            }
            private set
            {
                // The setter is private, so IsNeedFileSave's public-setter check skips this
                // property, and any private write fails.
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Returns null for NO_USED or when the masked index falls outside the visible list. In
        /// that case the Current* properties fall back to 0 offsets and DefaultPower.
        /// </summary>
        private IOffsetData CurrentOffset
        {
            get
            {
                IOffsetData result = null;
                switch (Usage)
                {
                    // NO_USED deliberately leaves the result null.
                    case ExternalOffsetUsage.NO_USED:
                        break;
                    // SERIAL_DATA ignores ParallelValue and the list entirely.
                    case ExternalOffsetUsage.SERIAL_DATA:
                        result = SerialOffsetData;
                        break;
                    default:
                        ReadOnlyCollection<OffsetAdjustSetting> collection = OffsetSettings;
                        if (collection != null)
                        {
                            int idx = MaskedParallelValue;
                            // The visible list's length comes from the mode's count constant, so a
                            // masked index can still exceed it; such an index gives null instead
                            // of throwing.
                            if (idx >= 0 && idx < collection.Count)
                            {
                                result = collection[idx];
                            }
                        }
                        break;
                }

                return result;
            }
        }

        [Browsable(false)]
        public SerialOffsetData SerialOffsetData
        {
            get
            {
                // Lazy creation covers deserialization, where this NonSerialized field comes back
                // null, so the getter never returns null.
                if (serialOffsetData == null)
                {
                    serialOffsetData = new SerialOffsetData();
                }

                return serialOffsetData;
            }
            set
            {
                serialOffsetData = value;
                RaisePropertyChanged(nameof(SerialOffsetData));
            }
        }

        /// <summary>
        /// 必要な関数を取得
        /// </summary>
        internal override IList<MarkingDataBase.CombCheckFunctions> GetAllChildrenValidFunctions()
        {
            // This setting has no separate children to report, so all three queries return the
            // same mode-based list.
            return GetMyValidFunction();
        }

        /// <summary>
        /// 子オブジェクト用の制限対象関数を取得
        /// </summary>
        internal override IList<MarkingDataBase.CombCheckFunctions> GetChildValidFunctions()
        {
            return GetMyValidFunction();
        }

        /// <summary>
        /// 自オブジェクト用の制限対象関数を取得
        /// </summary>
        internal override IList<MarkingDataBase.CombCheckFunctions> GetMyValidFunction()
        {
            // Every mode except NO_USED requires EXTERNAL_OFFSET. The bit modes also require their
            // width-specific function, and SERIAL_DATA requires only the general one. NO_USED
            // returns an empty list.
            List<MarkingDataBase.CombCheckFunctions> ret = new List<MarkingDataBase.CombCheckFunctions>();

            switch (Usage)
            {
                case ExternalOffsetUsage.LOW10BIT:
                    ret.Add(MarkingDataBase.CombCheckFunctions.EXTERNAL_OFFSET);
                    ret.Add(MarkingDataBase.CombCheckFunctions.EXTERNAL_OFFSET_LOW10BIT);
                    break;
                case ExternalOffsetUsage.LOW8BIT:
                    ret.Add(MarkingDataBase.CombCheckFunctions.EXTERNAL_OFFSET);
                    ret.Add(MarkingDataBase.CombCheckFunctions.EXTERNAL_OFFSET_LOW8BIT);
                    break;
                case ExternalOffsetUsage.LOW4BIT:
                    ret.Add(MarkingDataBase.CombCheckFunctions.EXTERNAL_OFFSET);
                    ret.Add(MarkingDataBase.CombCheckFunctions.EXTERNAL_OFFSET_LOW4BIT);
                    break;
                case ExternalOffsetUsage.SERIAL_DATA:
                    ret.Add(MarkingDataBase.CombCheckFunctions.EXTERNAL_OFFSET);
                    break;
                default:
                    // 未使用
                    break;
            }

            return ret;
        }

        /// <summary>
        /// ファイル保存が必要な変更がされているかの判断
        /// </summary>
        internal override bool IsNeedFileSave(MarkingDataBase updateData)
        {
            // Compares every public instance or static property that can be read and has a public
            // setter. Properties whose type has no Equals taking that exact type, and properties
            // marked WithoutSave, never count as changes. updateData must expose the same
            // properties, or reflection's GetValue throws.
            PropertyInfo[] infos = GetType()
                .GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
            foreach (PropertyInfo propertyInfo in infos)
            {
                if (propertyInfo.CanWrite && propertyInfo.CanRead && propertyInfo.GetSetMethod(true).IsPublic)
                {
                    object myPropertyValue = propertyInfo.GetValue(this, null);
                    object updatePropertyValue = propertyInfo.GetValue(updateData, null);
                    Type type = propertyInfo.PropertyType;
                    MethodInfo method = type.GetMethod("Equals", new[] { type });
                    if (method != null)
                    {
                        bool isSame = true;

                        // Null handling: both null counts as equal, null here but set in
                        // updateData counts as different, and otherwise the value's own Equals
                        // decides. For example, SerialOffsetData values that differ only in Power
                        // compare unequal, so the method returns true.
                        if (myPropertyValue != null)
                        {
                            isSame = (bool)method.Invoke(myPropertyValue, new[] { updatePropertyValue });
                        }
                        else if (myPropertyValue == null && updatePropertyValue != null)
                        {
                            isSame = false;
                        }

                        Attribute attribute = Attribute.GetCustomAttribute(propertyInfo, typeof(WithoutSaveAttribute));
                        WithoutSaveAttribute cnm = attribute as WithoutSaveAttribute;

                        if (!isSame && cnm == null)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// エラー変更通知
        /// </summary>
        /// <param name="sender">エラー原因オブジェクト</param>
        protected override void InternalRaiseInstanceErrorChanged(object sender)
        {
            // Child offset errors are folded into the OffsetSettings property error before the
            // base notification runs, so listeners read the updated aggregate.
            if (sender is OffsetAdjustSetting)
            {
                SetCollectionsError();
            }
            base.InternalRaiseInstanceErrorChanged(sender);
        }

        /// <summary>
        /// プロパティエラーの通知
        /// </summary>
        /// <param name="sender">通知を発生させたオブジェクト</param>
        /// <param name="propertyName">通知を発生させる対象のプロパティの名前</param>
        protected override void InternalRaisePropertyErrorsChanged(object sender, string propertyName)
        {
            // Same aggregation as above, triggered by a change to a single property's errors on a
            // child.
            if (sender is OffsetAdjustSetting)
            {
                SetCollectionsError();
            }
            base.InternalRaisePropertyErrorsChanged(sender, propertyName);
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Field initializers do not run during deserialization, so the list has to be
            // recreated here before RefreshExtAdjustList uses it.
            extAdjustList = new List<OffsetAdjustSetting>();

            // Data saved before offsetType existed comes back null here; the old Source value then
            // supplies the mode.
            if (!offsetType.HasValue)
            {
                offsetType = (byte)Source;
            }

            // An unknown stored value falls back to NO_USED, which keeps the Usage cast and
            // GetCollectionCount well defined.
            if (!Enum.IsDefined(typeof(ExternalOffsetUsage), offsetType))
            {
                offsetType = (byte)ExternalOffsetUsage.NO_USED;
            }

            RefreshExtAdjustList();
        }

        /// <summary>
        /// 機能オフセットリストの状態を更新
        /// </summary>
        private void RefreshExtAdjustList()
        {
            // The rebuild assumes there are at least this many children. LOW10BIT uses the same
            // maximum the constructor created, and the other modes use their own count constants.
            int numbers = Usage.GetCollectionCount();

            // The list is cleared in place, so read-only wrappers handed out earlier also see the
            // new contents.
            extAdjustList.Clear();

            List<OffsetAdjustSetting> allList = GetAllExtAdjustList();

            for (int i = 0; i < numbers; i++)
            {
                extAdjustList.Add(allList[i]);
            }
            SetCollectionsError();
        }

        /// <summary>
        /// Returns every OffsetAdjustSetting child in child order, whatever the current mode,
        /// including entries hidden from the visible list.
        /// </summary>
        internal List<OffsetAdjustSetting> GetAllExtAdjustList()
        {
            return Settings.OfType<OffsetAdjustSetting>().ToList();
        }

        /// <summary>
        /// 機能オフセットリストのエラー状態を更新
        /// </summary>
        private void SetCollectionsError()
        {
            // Only visible entries count, so errors on children hidden by a narrower mode are
            // ignored. An empty string clears the property error when no visible child has one.
            OffsetAdjustSetting setting = OffsetSettings?.FirstOrDefault(offset => offset.HasError);
            var error = setting?.FirstError ?? string.Empty;
            SetPropertyError(nameof(OffsetSettings), error);
        }

        /// <summary>
        /// 新仕様のオフセット種別を旧仕様の種別に変換
        /// </summary>
        private ExternalOffsetType ConvertToOldOffsetType(byte? value)
        {
            // Works on the numeric value, so any new-mode number that is also defined in the old
            // enum maps straight across.
            if (Enum.IsDefined(typeof(ExternalOffsetType), value))
            {
                return (ExternalOffsetType)value.Value;
            }

            return ExternalOffsetType.NO_USED;
        }
    }

    /// <summary>
    /// Translates a mode into how many offset entries it exposes.
    /// </summary>
    public static class ExternalOffsetTypeExtention
    {
        /// <summary>
        /// オフセットの使用方法から機能オフセットの数を取得
        /// </summary>
        public static int GetCollectionCount(this ExternalOffsetUsage source)
        {
            // NO_USED, SERIAL_DATA and any other mode not listed keep a count of 0, which leaves
            // the visible list empty.
            int count = 0;

            switch (source)
            {
                case ExternalOffsetUsage.LOW10BIT:
                    count = Constants.Default.ExternalOffsetAdjCountMax;
                    break;
                case ExternalOffsetUsage.LOW8BIT:
                    count = Constants.Default.ExternalOffsetLow8bitCountMax;
                    break;
                case ExternalOffsetUsage.LOW4BIT:
                    count = Constants.Default.ExternalOffsetLow4bitCountMax;
                    break;
            }

            return count;
        }
    }

    /// <summary>
    /// Offset values used in SERIAL_DATA mode; it supplies the same IOffsetData fields as a list
    /// entry.
    /// </summary>
    [Serializable]
    public class SerialOffsetData : IOffsetData, ICloneable
    {
        public SerialOffsetData()
        {
            // Defaults to zero offsets with power 1000, matching DefaultPower in
            // ExternalOffsetSetting.
            Power = 1000;
        }

        public SerialOffsetData(int x, int y, int z, int theta, int power)
        {
            OffsetX = x;
            OffsetY = y;
            OffsetZ = z;
            OffsetTheta = theta;
            Power = power;
        }

        public int OffsetX { get; set; }

        public int OffsetY { get; set; }

        public int OffsetZ { get; set; }

        public int OffsetTheta { get; set; }

        public int Power { get; set; }

        public object Clone()
        {
            // All fields are ints, so the shallow copy is already fully independent of the
            // original.
            return this.MemberwiseClone();
        }

        public override bool Equals(object obj)
        {
            // Equality is by value over all five fields; IsNeedFileSave relies on this to detect
            // edits.
            return (obj is SerialOffsetData d) &&
                this.OffsetX == d.OffsetX &&
                this.OffsetY == d.OffsetY &&
                this.OffsetZ == d.OffsetZ &&
                this.OffsetTheta == d.OffsetTheta &&
                this.Power == d.Power;
        }

        public override int GetHashCode()
        {
            // XOR of the same five fields keeps the hash consistent with Equals.
            return OffsetX.GetHashCode()
                ^ OffsetY.GetHashCode()
                ^ OffsetZ.GetHashCode()
                ^ OffsetTheta.GetHashCode()
                ^ Power.GetHashCode();
        }
    }
}
