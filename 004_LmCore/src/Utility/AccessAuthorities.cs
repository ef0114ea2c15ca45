/*
 * Holds the application-level privileges as five lists: per-type property watch and edit rights,
 * ID ranges per marking data type, operation execute flags, user passwords and lookup index range
 * texts. Each nested privilege type has an IsDefault test. OnSerializing uses those tests for an
 * ExternalData save: it drops entries that still hold their defaults, keeps marking sets only for
 * types with CompatibilitySupportAttribute, and writes the other sets into an ArrayList keyed by
 * type name. OnSerialized puts the full marking list back on the live instance. On load,
 * OnDeserialized calls Repair, which turns the saved names back into Types and appends those sets.
 */
using LmData.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace LmCore.Utility
{
    /// <summary>
    /// <para>アクセス権限。　アプリケーションレベルの権限</para>
    /// </summary>
    [Serializable]
    public class AccessAuthorities
    {
        // プロパティアクセス権限
        private List<MarkingDataPropertySet> markingDataPropertyPrivileges;

        /// <summary>
        /// <para>move to MarkingDataPropertyPrivileges</para>
        /// </summary>
        [OptionalField]
        private System.Collections.ArrayList escapeListMarkingDataPropertyPrivileges;

        // シリアライズ中に退避した元のプロパティアクセス権限
        [NonSerialized]
        private List<MarkingDataPropertySet> savedMarkingDataPropertyPrivileges;

        // 制限された範囲アクセス権限
        private List<MarkingDataPrivilegedRange> markingDataPrivilegedRanges;

        // 操作権限
        private List<OperationPrivilege> operationPrivileges;

        // ユーザ権限
        private List<UserPrivilege> userPrivileges;

        // ルックアップインデックス範囲権限
        [OptionalField]
        private System.Collections.ArrayList lookupListIndexRanges;

        /// <summary>
        /// AccessAuthorities
        /// </summary>
        public AccessAuthorities()
        {
            // Deserialization builds the object without running this constructor, so Repair cannot
            // assume the lists exist.
            Initialize();
        }

        /// <summary>
        /// MarkingDataPropertyPrivileges
        /// </summary>
        public List<MarkingDataPropertySet> MarkingDataPropertyPrivileges 
        { 
            get { return this.markingDataPropertyPrivileges; }
            // The private setters let Initialize and the serialization hooks swap whole lists;
            // callers can only change the contents of the list they are given.
            private set { this.markingDataPropertyPrivileges = value; }
        }

        /// <summary>
        /// MarkingDataPrivilegedRanges
        /// </summary>
        public List<MarkingDataPrivilegedRange> MarkingDataPrivilegedRanges 
        {
            get { return this.markingDataPrivilegedRanges; }
            private set { this.markingDataPrivilegedRanges = value; }
        }

        /// <summary>
        /// OperationPrivilege
        /// </summary>
        public List<OperationPrivilege> OperationPrivileges 
        {
            get { return this.operationPrivileges; }
            private set { this.operationPrivileges = value; }
        }

        /// <summary>
        /// UserPrivilege
        /// </summary>
        public List<UserPrivilege> UserPrivileges 
        {
            get { return this.userPrivileges; }
            private set { this.userPrivileges = value; }
        }

        /// <summary>
        /// LookupListIndexRange
        /// </summary>
        public ArrayList LookupListIndexRanges 
        {
            // The list is untyped; OnSerializing keeps only LookupListIndexRange elements, so any
            // other element is lost on an ExternalData save.
            get { return this.lookupListIndexRanges; }
            private set { this.lookupListIndexRanges = value; }
        }

        /// <summary>
        /// init memberwise
        /// </summary>
        internal void Initialize()
        {
            // Replaces every list with a new empty one, so a caller that still holds an old list
            // no longer affects this instance.
            this.MarkingDataPropertyPrivileges = new List<MarkingDataPropertySet>();
            this.MarkingDataPrivilegedRanges = new List<MarkingDataPrivilegedRange>();
            this.OperationPrivileges = new List<OperationPrivilege>();
            this.UserPrivileges = new List<UserPrivilege>();
            this.LookupListIndexRanges = new ArrayList();
        }

        /// <summary>
        /// memberwiseのデータを元に再構築
        /// </summary>
        private void Repair()
        {
            // The escape list is present only when the stream came from an ExternalData save; any
            // other load leaves it null and Repair does nothing.
            if (this.escapeListMarkingDataPropertyPrivileges != null)
            {
                // NULLなら初期化すすめないので
                if (this.MarkingDataPropertyPrivileges == null)
                {
                    // A stream can leave this list null, because constructors do not run during
                    // deserialization.
                    this.MarkingDataPropertyPrivileges = new List<MarkingDataPropertySet>();
                }

                foreach (var set in this.escapeListMarkingDataPropertyPrivileges)
                {
                    // Elements of any other type are skipped silently.
                    if (!(set is MarkingDataPropertySetForEvacuation))
                    {
                        continue;
                    }

                    var s = set as MarkingDataPropertySetForEvacuation;

                    // A name that no longer resolves gives null, and that set's privileges are
                    // dropped without an error.
                    var type = Type.GetType(s.DataName);
                    if (type != null)
                    {
                        // Restored sets go after the ones kept in the list; e.g. live [A(attr), B,
                        // C(attr)] is saved as [A, C] plus escape [B] and loads as [A, C, B].
                        this.MarkingDataPropertyPrivileges.Add(new MarkingDataPropertySet(type, s.PropertyPrivileges));
                    }
                }

                // The escape list only lives between load and this point, so the next save starts
                // with no stale entries.
                this.escapeListMarkingDataPropertyPrivileges.Clear();
                this.escapeListMarkingDataPropertyPrivileges = null;
            }
        }

        /// <summary>
        /// シリアライズ前の調整( move to member )
        /// </summary>
        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            // テンポラリデータはシリアライズされず、新しい対象データの取り込みに必要なデータのみシリアライズされている。
            if (SerializationUsage.ExternalData == context.ConvertToUsage())
            {
                // Runs only when the streaming context maps to ExternalData; any other save writes
                // the lists unfiltered. The steps below replace this instance's own lists with
                // filtered copies; OnSerialized puts the marking list back, but the other lists
                // no longer hold their default entries after saving.
                var marking = new List<MarkingDataPropertySet>();

                // A new escape list is made on each save, so entries do not pile up across
                // repeated saves.
                this.escapeListMarkingDataPropertyPrivileges = new ArrayList();

                foreach (var set in this.MarkingDataPropertyPrivileges)
                {
                    // 古い設定ファイルの為のデータ
                    var type = set.DataType;
                    // Works on copies so that the live privilege lists are never shortened.
                    var source = set.PropertyPrivileges;
                    var clone = new List<MarkingDataPropertyPrivilege>();
                    foreach (var item in source)
                    {
                        // E.g. {Name: watch=true, edit=false; Size: false, false} gives a clone
                        // holding only Name.
                        if (!item.IsDefault())
                        {
                            clone.Add(item);
                        }
                    }

                    // A set whose privileges are all default is left out of both lists.
                    if (0 < clone.Count)
                    {
                        // Only types marked with CompatibilitySupportAttribute stay in
                        // MarkingDataPropertyPrivileges. Every other set is written to the escape
                        // list as a type name; a deserialized copy gets it back through Repair.
                        var attr = type.GetAttributeFrom<CompatibilitySupportAttribute>();
                        if (attr == null)
                        {
                            this.escapeListMarkingDataPropertyPrivileges.Add(new MarkingDataPropertySetForEvacuation(type.FullName, clone));        // type属性はXmlSerializerでシリアライズエラーになる。
                        }
                        else
                        {
                            marking.Add(new MarkingDataPropertySet(type, clone));
                        }
                    }
                }

                // The full list is kept in a non-serialized field so that OnSerialized can restore
                // it once the stream is written.
                this.savedMarkingDataPropertyPrivileges = this.MarkingDataPropertyPrivileges;
                this.MarkingDataPropertyPrivileges = marking;

                // For a range, default means StartPosition and EndPosition equal the bounds
                // returned for its Type.
                this.MarkingDataPrivilegedRanges = this.MarkingDataPrivilegedRanges.Where((r) =>
                {
                    return (!r.IsDefault());
                }).ToList();

                this.OperationPrivileges = this.OperationPrivileges.Where((p) =>
                {
                    return (!p.IsDefault());
                }).ToList();

                this.UserPrivileges = this.UserPrivileges.Where((p) =>
                {
                    return (!p.IsDefault());
                }).ToList();

                // OfType drops any element that is not a LookupListIndexRange before the default
                // test runs.
                this.LookupListIndexRanges = new ArrayList(
                    this.LookupListIndexRanges.OfType<LookupListIndexRange>().Where((r) 
                    => 
                    (!r.IsDefault())).
                    ToList());
            }
        }

        /// <summary>
        /// シリアライズ後の調整 ( restore member )
        /// </summary>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            // The saved list is non-null only after an ExternalData save, so after any other save
            // nothing changes here.
            if (this.savedMarkingDataPropertyPrivileges != null)
            {
                this.MarkingDataPropertyPrivileges = this.savedMarkingDataPropertyPrivileges;
                this.savedMarkingDataPropertyPrivileges = null;
                // Dropping the escape list keeps the live instance from carrying name-keyed sets
                // into a later save or into Repair.
                this.escapeListMarkingDataPropertyPrivileges = null;
            }
        }

        /// <summary>
        /// デシリアライズ後の調整 ( move to Repair() )
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // テンポラリデータはシリアライズされず空になっている。新しい対象データの取り込みに必要なデータのみシリアライズされている。
            Repair();
        }

        /// <summary>
        /// マーキングデータプロパティ権限セット
        /// </summary>
        [Serializable]
        public class MarkingDataPropertySet
        {
            /// <summary>
            /// MarkingDataPropertySet
            /// </summary>
            public MarkingDataPropertySet(Type type, List<MarkingDataPropertyPrivilege> data)
            {
                // Stores the references it is given, so later changes to the passed list show up
                // in this set.
                this.DataType = type;
                this.PropertyPrivileges = data;
            }

            /// <summary>
            /// DataType
            /// </summary>
            public Type DataType 
            { 
                get; 
                private set; 
            }

            /// <summary>
            /// PropertyPrivileges
            /// </summary>
            public List<MarkingDataPropertyPrivilege> PropertyPrivileges 
            { 
                get; 
                private set; 
            }
        }

        /// <summary>
        /// マーキングデータプロパティをアクセス権限セット(退避用)
        /// </summary>
        [Serializable]
        public class MarkingDataPropertySetForEvacuation
        {
            /// <summary>
            /// MarkingDataPropertySetForEvacuation
            /// </summary>
            public MarkingDataPropertySetForEvacuation(string name, List<MarkingDataPropertyPrivilege> data)
            {
                // Stores the type by name instead of as a Type; Repair resolves it back with
                // Type.GetType.
                this.DataName = name;
                this.PropertyPrivileges = data;
            }

            /// <summary>
            /// DataType
            /// </summary>
            public String DataName
            {
                get;
                private set;
            }

            /// <summary>
            /// PropertyPrivileges
            /// </summary>
            public List<MarkingDataPropertyPrivilege> PropertyPrivileges
            {
                get;
                private set;
            }
        }



        /// <summary>
        /// マーキング対象プロパティアクセス権限
        /// </summary>
        [Serializable]
        public class MarkingDataPropertyPrivilege
        {
            /// <summary>
            /// DEFAULT_ORDERINDEX
            /// </summary>
            public const Int32 DEFAULT_ORDERINDEX = Int32.MaxValue;

            /// <summary>
            /// Set only by the constructors; it holds the property name that identifies this
            /// privilege.
            /// </summary>
            private readonly String KEY = string.Empty;

            /// <summary>
            /// Not serialized, so a deserialized privilege has a null Descriptor; only the
            /// descriptor constructor sets it.
            /// </summary>
            [NonSerialized]
            private readonly PropertyDescriptor descriptor;

            private Boolean canWatch;

            private Boolean canEdit;

            /// <summary>
            /// watch order index
            /// </summary>
            [OptionalField]
            private Int32 watchOrderIndex = DEFAULT_ORDERINDEX;

            /// <summary>
            /// edit order index
            /// </summary>
            [OptionalField]
            private Int32 editOrderIndex = DEFAULT_ORDERINDEX;

            /// <summary>
            /// Not serialized, so after a load IsReadOnly is false even where ToWatchOnly had set
            /// it; the cleared CanEdit is still restored.
            /// </summary>
            [NonSerialized]
            private Boolean isReadOnly;

            /// <summary>
            /// Both constructors give a new empty list, and the list is serialized with the
            /// privilege.
            /// </summary>
            private List<MarkingDataPropertyPrivilege> innerPrivileges;

            internal MarkingDataPropertyPrivilege(PropertyDescriptor descriptor, Boolean canWatch, Boolean canEdit)
            {
                this.KEY = descriptor.Name;
                this.descriptor = descriptor;
                this.CanWatch = canWatch;
                this.CanEdit = canEdit;
                // Read-only state comes from the descriptor; it can still be forced on below.
                this.IsReadOnly = descriptor.IsReadOnly;

                this.innerPrivileges = GetDefaultInnerPrivileges();

                // Runs after canEdit was assigned, so a limitable property ends with CanEdit false
                // even when true was passed in.
                if (descriptor.IsLimitableProperty())
                {
                    this.ToWatchOnly();
                }
            }

            /// <summary>
            /// This constructor sets no descriptor, so Descriptor stays null and IsReadOnly stays
            /// false.
            /// </summary>
            internal MarkingDataPropertyPrivilege(String keyName, Boolean canWatch, Boolean canEdit)
            {
                this.KEY = keyName;
                this.CanWatch = canWatch;
                this.CanEdit = canEdit;

                this.innerPrivileges = GetDefaultInnerPrivileges();
            }

            /// <summary>
            /// KEY (PropertyName)
            /// </summary>
            public String Key { get { return this.KEY; } }

            /// <summary>
            /// MarkingObjectのPropertyDescriptor
            /// </summary>
            public PropertyDescriptor Descriptor
            {
                get { return this.descriptor; }
            }



            /// <summary>
            /// 見る事
            /// </summary>
            public Boolean CanWatch
            {
                get { return this.canWatch; }
                set { this.canWatch = value; }
            }

            /// <summary>
            /// 設定すること
            /// </summary>
            public Boolean CanEdit
            {
                get { return this.canEdit; }
                set { this.canEdit = value; }
            }

            /// <summary>
            /// 表示専用
            /// </summary>
            public Boolean IsReadOnly
            {
                get { return this.isReadOnly; }
                private set { this.isReadOnly = value; }
            }

            /// <summary>
            /// Leaves CanWatch as it is; only editing is turned off.
            /// </summary>
            internal void ToWatchOnly()
            {
                this.IsReadOnly = true;
                this.CanEdit = false;
            }

            /// <summary>
            /// Default means both flags are false; watch=false with edit=true is not default and
            /// survives the save filter. IsReadOnly plays no part.
            /// </summary>
            internal Boolean IsDefault()
            {
                return (this.CanWatch == GetDefaultCanWatch() && this.CanEdit == GetDefaultCanEdit());
            }

            private static Boolean GetDefaultCanWatch()
            {
                return false;
            }

            private static Boolean GetDefaultCanEdit()
            {
                return false;
            }

            private static List<MarkingDataPropertyPrivilege> GetDefaultInnerPrivileges()
            {
                return new List<MarkingDataPropertyPrivilege>();
            }
        }

        /// <summary>
        /// 制限された範囲のマーキングデータ範囲権限
        /// </summary>
        [Serializable]
        public class MarkingDataPrivilegedRange
        {
            /// <summary>
            /// The type fixes which ID bounds apply; it is serialized, unlike the bounds below.
            /// </summary>
            private readonly RangeLimitedMarkingDataType TYPE;

            /// <summary>
            /// Not serialized; only the constructor fills it from the type's defaults.
            /// </summary>
            [NonSerialized]
            private readonly Int32 minimum;

            private Int32 startPosition;

            [NonSerialized]
            private readonly Int32 maximum = 1;

            private Int32 endPosition = 1;

            /// <summary>
            /// Start and end begin at the type's bounds, so a new range passes IsDefault until a
            /// position is changed.
            /// </summary>
            internal MarkingDataPrivilegedRange(RangeLimitedMarkingDataType type)
            {
                this.TYPE = type;
                this.minimum = GetDefaultStartPosition(type);
                this.maximum = GetDefaultEndPosition(type);

                // The position setters do no clamping, so values outside Minimum..Maximum are kept
                // as given.
                this.StartPosition = this.minimum;
                this.EndPosition = this.maximum;
            }
            /// <summary>
            /// TYPE
            /// </summary>
            public RangeLimitedMarkingDataType Type
            {
                get { return this.TYPE; }
            }

            /// <summary>
            /// minimum
            /// </summary>
            public Int32 Minimum { get { return this.minimum; } }

            /// <summary>
            /// 開始位置
            /// </summary>
            public Int32 StartPosition
            {
                get { return this.startPosition; }
                set { this.startPosition = value; }
            }

            /// <summary>
            /// maximum
            /// </summary>
            public Int32 Maximum { get { return this.maximum; } }

            /// <summary>
            /// 終了位置
            /// </summary>
            public Int32 EndPosition
            {
                get { return this.endPosition; }
                set { this.endPosition = value; }
            }

            /// <summary>
            /// Defaults are worked out again from Type instead of reading minimum and maximum,
            /// because those fields are not restored from a stream.
            /// </summary>
            internal Boolean IsDefault()
            {
                return (this.StartPosition == GetDefaultStartPosition(this.Type) && this.EndPosition == GetDefaultEndPosition((this.Type)));
            }

            /// <summary>
            /// Each of the seven RangeLimitedMarkingDataType members maps to a Constants.Default
            /// minimum; any other value, such as a byte 7 cast to the enum, throws
            /// ArgumentOutOfRangeException.
            /// </summary>
            private static Int32 GetDefaultStartPosition(RangeLimitedMarkingDataType type)
            {
                switch (type)
                {
                    case RangeLimitedMarkingDataType.MarkingObject:
                        return Constants.Default.MarkingObjectIDMin;

                    case RangeLimitedMarkingDataType.CommonFunctionCounterSetting:
                        return Constants.Default.CommonCounterIDMin;

                    case RangeLimitedMarkingDataType.FunctionCounterSetting:
                        return Constants.Default.IndvidualCounterIDMin;

                    case RangeLimitedMarkingDataType.CommonFunctionLimitDateSetting:
                        return Constants.Default.CommonLimitDateIDMin;

                    case RangeLimitedMarkingDataType.FunctionLimitDateSetting:
                        return Constants.Default.IndvidualLimitDateIDMin;

                    case RangeLimitedMarkingDataType.CommonFunctionLotSetting:
                        return Constants.Default.CommonLotIDMin;

                    case RangeLimitedMarkingDataType.FunctionLotSetting:
                        return Constants.Default.IndvidualLotIDMin;

                    default:
                        throw new ArgumentOutOfRangeException(nameof(type));
                }
            }

            /// <summary>
            /// Mirrors GetDefaultStartPosition member by member, returning the matching maximum.
            /// </summary>
            private static Int32 GetDefaultEndPosition(RangeLimitedMarkingDataType type)
            {
                switch (type)
                {
                    case RangeLimitedMarkingDataType.MarkingObject:
                        return Constants.Default.MarkingObjectIDMax;

                    case RangeLimitedMarkingDataType.CommonFunctionCounterSetting:
                        return Constants.Default.CommonCounterIDMax;

                    case RangeLimitedMarkingDataType.FunctionCounterSetting:
                        return Constants.Default.IndvidualCounterIDMax;

                    case RangeLimitedMarkingDataType.CommonFunctionLimitDateSetting:
                        return Constants.Default.CommonLimitDateIDMax;

                    case RangeLimitedMarkingDataType.FunctionLimitDateSetting:
                        return Constants.Default.IndvidualLimitDateIDMax;

                    case RangeLimitedMarkingDataType.CommonFunctionLotSetting:
                        return Constants.Default.CommonLotIDMax;

                    case RangeLimitedMarkingDataType.FunctionLotSetting:
                        return Constants.Default.IndvidualLotIDMax;

                    default:
                        throw new ArgumentOutOfRangeException(nameof(type));
                }
            }
        }

        /// <summary>
        /// 操作権限
        /// </summary>
        [Serializable]
        public class OperationPrivilege
        {
            private readonly LimitedOperationType TYPE;

            private Boolean canExecute;

            /// <summary>
            /// The type is fixed at construction; only CanExecute can change afterwards.
            /// </summary>
            internal OperationPrivilege(LimitedOperationType type, Boolean canExecute)
            {
                this.TYPE = type;
                this.CanExecute = canExecute;
            }

            public LimitedOperationType Type
            {
                get { return this.TYPE; }
            }

            /// <summary>
            /// 実行可能
            /// </summary>
            public Boolean CanExecute
            {
                get { return this.canExecute; }
                set { this.canExecute = value; }
            }

            /// <summary>
            /// Only operations set to executable count as non-default, so only those are kept in an
            /// ExternalData save.
            /// </summary>
            internal Boolean IsDefault()
            {
                return (this.CanExecute == GetDefaultCanExecute());
            }

            private static Boolean GetDefaultCanExecute()
            {
                return false;
            }
        }

        /// <summary>
        /// ユーザ権限
        /// </summary>
        [Serializable]
        public class UserPrivilege
        {
            private readonly LimitedUserType TYPE;

            private String password = string.Empty;

            /// <summary>
            /// Goes through the Password setter, so a null argument is stored as the default text.
            /// </summary>
            internal UserPrivilege(LimitedUserType type, String password)
            {
                this.TYPE = type;
                this.Password = password;
            }

            public LimitedUserType Type
            {
                get { return this.TYPE; }
            }

            /// <summary>
            /// Password
            /// </summary>
            public String Password
            {
                get { return this.password; }
                // Null is turned into string.Empty, so Password never returns null.
                set { this.password = (value ?? string.Empty); }
            }

            /// <summary>
            /// A user entry is dropped from an ExternalData save while its password matches
            /// GetDefaultPassword.
            /// </summary>
            internal Boolean IsDefault()
            {
                return (this.Password == GetDefaultPassword());
            }

            private static String GetDefaultPassword()
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Lookup内の検索インデックスを制限する範囲を設定する
        /// </summary>
        [Serializable]
        public class LookupListIndexRange
        {
            /// <summary>
            /// The type is held as an Int32 and turned back into the enum on every read of Type.
            /// </summary>
            private Int32 type = ConvertFrom(LookupListIndexRangeType.Common);

            private String rangeTextForView = string.Empty;

            private String rangeTextForEdit = string.Empty;

            /// <summary>
            /// LookupListIndexRange
            /// </summary>
            public LookupListIndexRange(LookupListIndexRangeType type)
            {
                this.type = ConvertFrom(type);

                this.rangeTextForView = GetDefaultRangeText();
                this.rangeTextForEdit = GetDefaultRangeText();
            }

            /// <summary>
            /// Converts through the Int32 overload of ConvertFrom, which passes Common to
            /// EnumHelper.ConvertToEnum as the second argument.
            /// </summary>
            public LookupListIndexRangeType Type
            {
                get
                {
                    // 直読みしないこと serialize&deserialize対応
                    return ConvertFrom(this.type);
                }
            }

            /// <summary>
            /// 見えているエディットの範囲指定
            /// </summary>
            public String RangeTextForView
            {
                get { return this.rangeTextForView; }
                // Text longer than Constants.Default.SimpleTextMax is cut to its first
                // SimpleTextMax characters, and null is stored as the default text.
                set { this.rangeTextForView = Trim(value, Constants.Default.SimpleTextMax); }
            }

            /// <summary>
            /// IDインプットエディットの範囲指定
            /// </summary>
            public String RangeTextForEdit
            {
                get { return this.rangeTextForEdit; }
                set { this.rangeTextForEdit = Trim(value, Constants.Default.SimpleTextMax); }
            }
            /// <summary>
            /// Both range texts must match the default text for the range to be dropped from an
            /// ExternalData save.
            /// </summary>
            internal Boolean IsDefault()
            {
                return (string.Compare(this.rangeTextForView, GetDefaultRangeText()) == 0 && string.Compare(this.rangeTextForEdit, GetDefaultRangeText()) == 0);
            }

            private static String GetDefaultRangeText()
            {
                return string.Empty;
            }

            /// <summary>
            /// Only non-empty text is cut; e.g. a 12-character text with a limit of 10 keeps its
            /// first 10 characters, and null falls through to the default text.
            /// </summary>
            private static String Trim(String value, Int32 maxLength)
            {
                if (string.IsNullOrEmpty(value) == false)
                {
                    value = value.Substring(0, Math.Min(value.Length, maxLength));
                }

                return (value ?? GetDefaultRangeText());
            }

            /// <summary>
            /// The two ConvertFrom overloads differ only in argument type: enum to Int32 here,
            /// Int32 to enum below.
            /// </summary>
            private static Int32 ConvertFrom(LookupListIndexRangeType rangeType)
            {
                return Convert.ToInt32(rangeType);
            }

            private static LookupListIndexRangeType ConvertFrom(Int32 rangeType)
            {
                // Int32はserialize&deserialize対応
                return EnumHelper.ConvertToEnum((Object)rangeType, LookupListIndexRangeType.Common);
            }
        }

        /// <summary>
        /// 制限された操作種別
        /// </summary>
        public enum LimitedOperationType : byte
        {
            /// <summary>
            /// The numbers are given explicitly, so reordering the members does not change their
            /// values.
            /// </summary>
            FileToMark = 0,

            SaveFile = 1,

            PointIrradiate = 2,

            TestMarking = 3,

            GuideView = 4,

            GuidePointer = 5
        }

        /// <summary>
        /// 制限されたユーザ種別
        /// </summary>
        public enum LimitedUserType : byte
        {
            Admin
        }

        /// <summary>
        /// 制限されたマーキングデータ種別
        /// </summary>
        public enum RangeLimitedMarkingDataType : byte
        {
            /// <summary>
            /// Every member needs a case in both GetDefaultStartPosition and GetDefaultEndPosition;
            /// a member without one throws when a range is built or tested.
            /// </summary>
            MarkingObject = 0,

            CommonFunctionCounterSetting = 1,

            FunctionCounterSetting = 2,

            CommonFunctionLimitDateSetting = 3,

            FunctionLimitDateSetting = 4,

            CommonFunctionLotSetting = 5,

            FunctionLotSetting = 6
        }

        /// <summary>
        /// ルックアップ内の検索インデックス範囲範囲の種別
        /// </summary>
        public enum LookupListIndexRangeType : Int32
        {
            /// <summary>
            /// 全体から該当するものを検索する
            /// </summary>
            Common,

            /// <summary>
            /// 個別のロールから該当するものを検索する
            /// </summary>
            Individual
        }
    }
}
