/*
 * Holds three serializable device settings classes. BluetoothSetting and
 * CodeReaderConnectionSetting override InternalRaisePropertyChanged to record each changed
 * property name once, but only while CanResist is true; deserialization turns it on.
 * CalendarSetting owns week and time zone child settings. It creates any that are missing and
 * attaches them to InnerSettings after construction and after deserialization, repairs them on
 * Clone, and detaches them before external serialization. CodeReaderConnectionSetting keeps
 * current fields alongside legacy ones: the legacy fields are rewritten before external
 * serialization, and they are used to rebuild the current ones when a stream lacks them.
 */
using LmCore.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using LmData.Properties;

namespace LmCore.MarkingData
{
    #region Bluetooth設定

    /// <summary>
    /// Bluetooth設定を定義するクラスです。
    /// </summary>
    [LocalizedDisplayName("BluetoothSettingName")]
    [TypeConverter(typeof(SortedPropertyConverter))]
    [Serializable]
    public class BluetoothSetting : SettingBase, IChagedProperty
    {
        /// <summary>
        /// プロパティを表示する順序を定義したEnum型です。
        /// </summary>
        enum DisplayOrder
        {
            /// <summary>
            /// 有効／無効
            /// </summary>
            Enable,
        }

        #region Field

        /// <summary>
        /// Bluetooth設定値
        /// </summary>
        private bool enable;

        /// <summary>
        /// Bluetooth設定値(比較用)
        /// </summary>
        private bool enableForCompair;

        /// <summary>
        /// プロパティ変更情報保持可否。(true:保持 /false:保持せず)
        /// </summary>
        [NonSerialized]
        private bool canResist;

        /// <summary>
        /// 編集中プロパティ保持リスト
        /// </summary>
        [NonSerialized]
        private List<string> changedProperty = new List<string>();
        #endregion // Field

        #region Construction & Initialize

        /// <summary>
        /// <see cref="BluetoothSetting"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="scope">機器設定データセット</param>
        internal BluetoothSetting(MarkingDataBase scope)
            : base(scope, SettingType.BluetoothSetting)
        {
        }

        #endregion // Construction & Initialize

        #region Property

        /// <summary>
        /// プロパティ値が変化しているかを取得します。
        /// </summary>
        [Browsable(false)]
        public bool Overrided
        {
            // This is true as soon as any property name has been recorded. Names are recorded only
            // while CanResist was true when the notification fired.
            get { return this.changedProperty.Count != 0; }
        }

        /// <summary>
        /// 変化したプロパティ情報を取得します。
        /// </summary>
        [Browsable(false)]
        public List<string> ChangedProperty
        {
            // Returns the live list rather than a copy, so callers can inspect or clear it
            // directly.
            get { return changedProperty;}
        }

        /// <summary>
        /// プロパティ変更情報を保持可否を取得もしくは設定します。(true:保持 /false:保持せず)
        /// </summary>
        [Browsable(false)]
        public bool CanResist
        {
            get { return this.canResist; }
            // canResist is not serialized and starts false on a new instance. Until this is set or
            // deserialization runs, notifications are not recorded.
            set { this.canResist = value; }
        }

        /// <summary>
        /// Bluetooth設定値を取得もしくは設定を行います。
        /// </summary>
        [Browsable(false)]
        public bool Enable
        {
            get { return this.enable; }
            // The notification flows through InternalRaisePropertyChanged below, so "Enable" can
            // be recorded as changed.
            set { this.enable = value; this.RaisePropertyChanged("Enable"); }
        }

        /// <summary>
        /// BTに接続中の場合においても、それを外部から取得を可能にするプロパティ値です
        /// </summary>
        [Browsable(false)]
        public bool EnableForCompair
        {
            get { return this.enableForCompair; }
            // No notification is raised here, so changing this value is never recorded in
            // ChangedProperty.
            set { this.enableForCompair = value;  }
        }
        /// <summary>
        /// Bluetooth設定値を取得もしくは設定を行います。
        /// </summary>
        [LocalizedDisplayName("BluetoothEnableName")]
        public BluetoothEnableType BluetoothEnableType
        {
            // This is a view over the Enable flag with no storage of its own: true maps to ON and
            // false maps to OFF.
            get { return (this.Enable) ?
                BluetoothEnableType.ON : BluetoothEnableType.OFF; }
            set
            {
                // Setting this raises "Enable" through the Enable setter and then
                // "BluetoothEnableType", so both names can be recorded.
                this.Enable = (value == BluetoothEnableType.ON);
                this.RaisePropertyChanged("BluetoothEnableType");
            }
        }
        #endregion // Property


        #region Funtion

        /// <summary>
        /// 文字列表現を返します。
        /// </summary>
        /// <returns>文字列表現</returns>
        public override string ToString()
        {
            // Every instance returns an empty string regardless of its settings.
            return string.Empty;
        }

        protected override void InternalRaisePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The name is recorded before the base dispatch, so handlers reached by the base call
            // already see it in ChangedProperty.
            this.ResistName(e.PropertyName);
            base.InternalRaisePropertyChanged(sender, e);
        }

        #region 変更済みプロパティ情報保持用メソッド

        /// <summary>
        /// プロパティ情報を変化済みプロパティクラスに加えます
        /// </summary>
        /// <param name="name">プロパティ名</param>
        private void ResistName(string name)
        {
            // Duplicates are skipped, so each property name appears at most once however often it
            // changes.
            if (this.canResist && !changedProperty.Contains(name))
            {
                this.changedProperty.Add(name);
            }
        }

        /// <summary>
        /// BT設定値が変更されたかを検査します
        /// </summary>
        public bool IsRebooted()
        {
            // Returns true whenever enable and enableForCompair differ. For example, enable=true
            // and enableForCompair=false gives true.
            return !(this.enable == this.enableForCompair);
        }
        #endregion
        #endregion // Funtion

        #region Deserialize

        /// <summary>
        /// デシリアライズ終了時における読み込み後の補完処理を行います。
        /// </summary>
        /// <param name="context">Context</param>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Both fields are marked NonSerialized and come back as null and false after
            // deserialization. The list is recreated so Overrided does not fail on null, and
            // recording is switched on.
            this.changedProperty = new List<string>();
            this.canResist = true;
        }

        #endregion // Deserialize
    }

    #endregion // Bluetooth設定

    #region カレンダ設定

    /// <summary>
    /// カレンダ設定クラスを格納します。
    /// </summary>
    [LocalizedDisplayName("CalendarSettingName")]
    [TypeConverter(typeof(SortedPropertyConverter))]
    [Serializable]
    public class CalendarSetting : SettingBase
    {
        /// <summary>
        /// プロパティを表示する順序を定義したEnum型です。
        /// </summary>
        enum DisplayOrder
        {
            /// <summary>
            /// 日付
            /// </summary>
            MachineDate = 0,
            /// <summary>
            /// 時刻
            /// </summary>
            MachineTime, 
            /// <summary>
            /// 年号
            /// </summary>
            EraYear,
            /// <summary>
            /// 年号最終年
            /// </summary>
            EraLatestYear,
            /// <summary>
            /// 週
            /// </summary>
            Week,
            /// <summary>
            /// タイムゾーン
            /// </summary>
            TimeZone
        }

        /// <summary>
        /// 曜日設定
        /// </summary>
        private WeekSetting week;

        /// <summary>
        /// タイムゾーン
        /// </summary>
        [OptionalField]
        private TimeZoneSetting timeZone;

        #region Construction & Initialize
        /// <summary>
        /// オブジェクトの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="scope">印字ヘッダデータ</param>
        public CalendarSetting(MarkingDataBase scope)
            : base(scope, SettingType.CalendarSetting)
        {
            // Initialize must run first so that week and timeZone exist before AttachAllSettings
            // registers them.
            this.Initialize();
            this.AttachAllSettings();
        }

        #endregion // Construction / Initialize

        /// <summary>
        /// 日付の取得・設定を行います。
        /// </summary>
        [Browsable(false)]
        [LocalizedCategoryName("CalendarCat"), PropertyOrder((int)DisplayOrder.MachineDate)]
        [LocalizedDisplayName("SysDateName"), LocalizedDescription("")]
        public DateTime MachineDate
        {
            // This value is not stored in this object or serialized with it; it reads and writes
            // InnerClock.CurrentDate.
            get { return InnerClock.CurrentDate; }
            set { InnerClock.CurrentDate = value; this.RaisePropertyChanged("MachineDate"); }
        }

        /// <summary>
        /// 曜日設定クラスの取得を行います。
        /// </summary>
        [LocalizedCategoryName("CalendarCat"), PropertyOrder((int)DisplayOrder.Week)]
        [LocalizedDisplayName("WeekSetName"), LocalizedDescription("")]
        public WeekSetting Week
        {
            // This is read-only; the instance is created by Initialize and is not null after
            // construction or deserialization.
            get { return this.week; }
        }

        /// <summary>
        /// タイムゾーン設定を取得します。
        /// </summary>
        [LocalizedCategoryName("CalendarCat"), PropertyOrder((int)DisplayOrder.TimeZone)]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_TIMEZONE)]
        public TimeZoneSetting TimeZone
        {
            get { return this.timeZone; }
        }

        /// <summary>
        /// コピーを作成します。
        /// </summary>
        /// <returns>コピーインスタンス</returns>
        public override object Clone()
        {
            // base.Clone produces the copy, then any child settings not registered in
            // InnerSettings are given their own copies owned by the clone.
            var clone = (CalendarSetting)base.Clone();
            this.RepairClonedSettings(clone);
            return clone;
        }

        #region Deserialize

        /// <summary>
        /// デシリアライズ終了時における読み込み後の補完処理を行います。
        /// </summary>
        /// <param name="context">StreamingContext</param>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // timeZone is an optional field and may be absent from the stream. Initialize creates
            // whatever is null, then both children are registered again.
            this.Initialize();
            this.AttachAllSettings();
        }

        #endregion // Deserialize

        #region Serialize

        /// <summary>
        /// シリアライズ前の処理を行います。
        /// </summary>
        /// <param name="context">StreamingContext</param>
        [OnSerializing]
        protected void OnSerializing(StreamingContext context)
        {
            // Children are detached from InnerSettings only when writing external data, and they
            // are not re-attached by this method.
            if (SerializationUsage.ExternalData == SerializationContextHelper.ConvertToUsage(context))
            {
                EnvironmentSettingHelper.DetachAllSettings(this, this.InnerSettings);
            }
        }

        #endregion // Serialize

        #region 設定情報初期化

        /// <summary>
        /// 未生成の設定情報を生成します。
        /// </summary>
        private void Initialize()
        {
            // Each child is created only when null, so instances restored by deserialization are
            // kept.
            if (this.week == null)
            {
                this.week = new WeekSetting(this);
            }

            if (this.timeZone == null)
            {
                this.timeZone = new TimeZoneSetting(this);
            }
        }

        /// <summary>
        /// 関連付けられている全ての情報を登録します。
        /// </summary>
        private void AttachAllSettings()
        {
            // Both children are attached in the same order every time, week first and then
            // timeZone.
            EnvironmentSettingHelper.AttachToSettings(this, this.InnerSettings, this.week);
            EnvironmentSettingHelper.AttachToSettings(this, this.InnerSettings, this.timeZone);
        }

        #endregion // 設定情報初期化

        #region クローン処理

        /// <summary>
        /// 不正な設定情報を修復します。
        /// </summary>
        /// <param name="target">修復対象の設定情報</param>
        private void RepairClonedSettings(CalendarSetting target)
        {
            // 曜日設定
            if (this.InnerSettings != null)
            {
                // A child missing from InnerSettings, for example after a detach, is deep-copied
                // into the clone and re-parented to it. Children that are registered keep whatever
                // base.Clone gave the clone.
                if (this.week != null && !this.InnerSettings.Contains(this.week))
                {
                    target.week = ICloneableExtensionMethods.CreateClone(this.week);
                    target.week.SetParent(target);
                }

                if (this.timeZone != null && !this.InnerSettings.Contains(this.timeZone))
                {
                    target.timeZone = ICloneableExtensionMethods.CreateClone(this.timeZone);
                    target.timeZone.SetParent(target);
                }
            }
        }

        #endregion // クローン処理
    }

    #endregion // カレンダ設定

    #region コードリーダ接続設定

    /// <summary>
    /// コードリーダ接続設定を格納します。
    /// </summary>
    [LocalizedDisplayName("CodeReaderConnectionName")]
    [TypeConverter(typeof(CodeReaderConnectionSettingConverter))]
    [Serializable]
    public class CodeReaderConnectionSetting : SettingBase, IChagedProperty
    {
        // プロパティ名
        public const string pnReadDigitLength = nameof(ReadDigitLength);
        /// <summary>
        /// These constants hold the property names as produced by nameof, for callers that compare
        /// against notified or recorded names.
        /// </summary>
        public const string pnReadStartDigit = nameof(ReadStartDigit);
        public const string pnTargetObjNum = nameof(TargetObjNum);

        /// <summary>
        /// プロパティを表示する順序を定義したEnum型です。
        /// </summary>
        enum DisplayOrder
        {
            /// <summary>
            /// 接続元制御内容
            /// </summary>
            ControlContent = 0,
            /// <summary>
            /// 照合範囲指定方法
            /// </summary>
            CutOutRange,
            /// <summary>
            /// 最小桁数
            /// </summary>
            MinDigit,
            /// <summary>
            /// 最大桁数
            /// </summary>
            MaxDigit,
            /// <summary>
            /// 対象オブジェクト番号
            /// </summary>
            TargetObjNum
        }

        /// <summary>
        /// 制御内容区分
        /// </summary>
        private ControlContentType controlContentType;
        /// <summary>
        /// 切り抜き範囲区分
        /// </summary>
        private CutOutRangeType cutOutRangeType;
        /// <summary>
        /// 読み取り開始桁
        /// </summary>
        [OptionalField]
        private int readStartDigit = -1;
        /// <summary>
        /// 読み取り桁数
        /// </summary>
        [OptionalField]
        private int readDigitLength = -1;
        /// <summary>
        /// 対象オブジェクト番号
        /// </summary>
        private int targetObjNum;
        /// <summary>
        /// 制御内容区分
        /// </summary>
        [OptionalField]
        private int? codeReaderControlType;
        /// <summary>
        /// プロパティ変更情報保持可否。(true:保持 /false:保持せず)
        /// </summary>
        [NonSerialized]
        private bool canResist;
        /// <summary>
        /// 最小桁
        /// </summary>
        private int minDigit = 1;
        /// <summary>
        /// 最大桁
        /// </summary>
        private int maxDigit = 127;
        /// <summary>
        /// 編集中プロパティ保持リスト
        /// </summary>
        [NonSerialized]
        private List<string> changedProperty = new List<string>();

        #region Construction & Initialize

        /// <summary>
        /// <see cref="CodeReaderConnectionSetting"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="scope">機器設定データセット</param>
        public CodeReaderConnectionSetting(MarkingDataBase scope)
            : base(scope, SettingType.CodeReaderConnection)
        {
            // This sets matching defaults in both the current and the legacy fields, so the object
            // is consistent before any serialization.
            this.InitializeFields();
        }

        #endregion // Construction & Initialize

        #region IChagedProperty インタフェース メンバの実装

        /// <summary>
        /// プロパティ値が変化しているかを取得します。
        /// </summary>
        [Browsable(false)]
        public bool Overrided
        {
            get { return this.changedProperty.Count != 0; }
        }

        /// <summary>
        /// 変化したプロパティ情報を取得します。
        /// </summary>
        [Browsable(false)]
        public List<string> ChangedProperty
        {
            get { return changedProperty; }
        }

        /// <summary>
        /// プロパティ変更情報を保持可否を取得もしくは設定します。(true:保持 /false:保持せず)
        /// </summary>
        [Browsable(false)]
        public bool CanResist
        {
            get { return this.canResist; }
            set { this.canResist = value; }
        }
        #endregion  // IChagedProperty インタフェース メンバの実装

        #region プロパティ

        /// <summary>
        /// 制御内容区分を取得・設定を行います。
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [PropertyOrder((int)DisplayOrder.ControlContent)]
        [LocalizedDisplayName("ControlContentTypeName")]
        public ControlContentType ControlContentType
        {
            // The value comes from the nullable codeReaderControlType, not from the
            // controlContentType field. Reading it while that field is null would throw
            // InvalidOperationException; the constructor and OnDeserialized both leave it
            // non-null.
            get { return (ControlContentType)this.codeReaderControlType.Value; }
            set
            {
                this.codeReaderControlType = (int)value; 
                // Choosing FileSelectBySpecifyFileNo also resets ReadDigitLength through its
                // setter. That raises and may record "ReadDigitLength" before
                // "ControlContentType".
                if (value == ControlContentType.FileSelectBySpecifyFileNo)
                {
                    this.ReadDigitLength = Constants.Default.FileNoDigit;
                }
                this.RaisePropertyChanged("ControlContentType");
            }
        }

        /// <summary>
        /// 照合範囲指定方法を取得・設定を行います。
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [PropertyOrder((int)DisplayOrder.CutOutRange)]
        [LocalizedDisplayName("CutOutRangeTypeName")]
        public CutOutRangeType CutOutRangeType
        {
            get { return this.cutOutRangeType; }
            set
            {
                this.cutOutRangeType = value;
                this.RaisePropertyChanged("CutOutRangeType");
            }
        }

        /// <summary>
        /// 読み取り開始桁を取得・設定を行います。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.MinDigit)]
        [LocalizedDisplayName("MinDigitName")]
        [ShiftableRange("CodeReaderMinDigit", "CodeReaderMaxDigit")]
        public int ReadStartDigit
        {
            get { return this.readStartDigit; }
            // The range attribute names its bounds by key ("CodeReaderMinDigit" to
            // "CodeReaderMaxDigit"); this setter itself does not check the value.
            set { this.readStartDigit = value; this.RaisePropertyChanged("ReadStartDigit"); }
        }

        /// <summary>
        /// 読み取り桁数を取得・設定を行います。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.MaxDigit)]
        [LocalizedDisplayName("MaxDigitName")]
        [ShiftableRange("CodeReaderMinDigit", "CodeReaderMaxDigit")]
        public int ReadDigitLength
        {
            get { return this.readDigitLength; }
            set { this.readDigitLength = value; this.RaisePropertyChanged("ReadDigitLength"); }
        }

        /// <summary>
        /// 対象オブジェクト番号を取得・設定を行います。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.TargetObjNum)]
        [LocalizedDisplayName("TargetObjNumName")]
        [ShiftableRange("MarkingObjectIDMin", "MarkingObjectIDMax")]
        public int TargetObjNum
        {
            get { return this.targetObjNum; }
            set { this.targetObjNum = value; this.RaisePropertyChanged("TargetObjNum"); }
        }

        #endregion // プロパティ

        protected override void InternalRaisePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // As in BluetoothSetting, the name is recorded before the base dispatch notifies
            // listeners.
            this.ResistName(e.PropertyName);
            base.InternalRaisePropertyChanged(sender, e);
        }

        #region 変更済みプロパティ情報保持用メソッド

        /// <summary>
        /// プロパティ情報を変化済みプロパティクラスに加えます
        /// </summary>
        /// <param name="name">プロパティ名</param>
        private void ResistName(string name)
        {
            // Nothing is recorded while canResist is false, which holds from construction until
            // CanResist is set or deserialization completes.
            if (this.canResist && !changedProperty.Contains(name))
            {
                this.changedProperty.Add(name);
            }
        }

        #endregion

        #region シリアライズ

        /// <summary>
        /// シリアライズ前の処理を行います。
        /// </summary>
        /// <param name="context">StreamingContext</param>
        [OnSerializing]
        protected void OnSerializing(StreamingContext context)
        {
            // 外部データ出力時は、va3互換用にデータを編集
            if (SerializationUsage.ExternalData == SerializationContextHelper.ConvertToUsage(context))
            {
                // Only the legacy fields controlContentType, minDigit and maxDigit are rewritten
                // here; the current fields keep their values. FileSelectBySpecifyFileNo is written
                // out as FileSelect, with digits from 1 up to the value of Resources.FileNameMax.
                if (this.ControlContentType == ControlContentType.FileSelectBySpecifyFileNo)
                {
                    this.controlContentType = ControlContentType.FileSelect;
                    this.minDigit = 1;
                    // int.Parse throws FormatException if the resource string is not an integer,
                    // which would abort serialization.
                    this.maxDigit = int.Parse(Resources.FileNameMax);
                }
                else
                {
                    int v1;
                    // This compares against the enum value zero. Zero maps to FileSelect and any
                    // other type maps to ObjectSend, each with its own upper digit limit v1.
                    if (this.ControlContentType == 0)
                    {
                        this.controlContentType = ControlContentType.FileSelect;
                        v1 = Constants.Default.FileNameMax;
                    }
                    else
                    {
                        this.controlContentType = ControlContentType.ObjectSend;
                        v1 = Constants.Default.CodeReaderOldMaxDigit;
                    }
                    // v2 is the last digit read, inclusive. For example, start 3 and length 10
                    // gives 3 + 10 - 1 = 12.
                    int v2 = this.ReadStartDigit + this.ReadDigitLength - 1;
                    // When the range ends past v1, the legacy range falls back to
                    // CodeReaderMinDigit through v1. Otherwise it keeps the real range, for
                    // example min 3 and max 12.
                    if (v1 < v2)
                    {
                        this.minDigit = Constants.Default.CodeReaderMinDigit;
                        this.maxDigit = v1;
                    }
                    else
                    {
                        this.minDigit = this.ReadStartDigit;
                        this.maxDigit = v2;
                    }
                }
            }
        }

        #endregion // シリアライズ

        #region デシリアライズ

        /// <summary>
        /// デシリアライズ終了時における読み込み後の補完処理を行います。
        /// </summary>
        /// <param name="context">StreamingContext</param>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            /* バージョン違い対応 */
            if (this.codeReaderControlType == null || this.readStartDigit == -1 || this.readDigitLength == -1)
            {
                // 格納できない(-1)場合、制御内容区分の値から整合性の取れた値を格納させる。
                this.codeReaderControlType = (int)this.controlContentType;
                // Current values missing from an older stream are rebuilt from the legacy fields,
                // along with the control type. For example, minDigit 1 and maxDigit 20 gives start
                // 1 and length 20 - 1 + 1 = 20.
                this.readStartDigit = this.minDigit;
                this.readDigitLength = (this.maxDigit - this.minDigit) + 1;
            }
            /* 不正な値が入ってきた時の対応 -s */
            if (!Enum.IsDefined(typeof(ControlContentType), this.codeReaderControlType))
            {
                // 値が不正の場合、デフォルト値を格納させる。
                this.codeReaderControlType = 0;
            }
            // When either value exceeds CodeReaderMaxDigit, both are reset together to the
            // defaults used by InitializeFields.
            if (Constants.Default.CodeReaderMaxDigit < this.readStartDigit || Constants.Default.CodeReaderMaxDigit < this.readDigitLength)
            {
                this.readStartDigit = Constants.Default.CodeReaderMinDigit;
                this.readDigitLength = Constants.Default.FileNameMax;
            }
            /* 不正な値が入ってきた時の対応 -e */

            this.changedProperty = new List<string>();
            //フラグを有効化
            this.canResist = true;
        }
        #endregion // デシリアライズ

        /// <summary>
        /// フィールドを初期化します。
        /// </summary>
        private void InitializeFields()
        {
            // The current fields get their defaults: control type 0, start CodeReaderMinDigit and
            // length FileNameMax.
            this.codeReaderControlType = 0;
            this.cutOutRangeType = CutOutRangeType.NONE;
            this.readStartDigit = Constants.Default.CodeReaderMinDigit;
            this.readDigitLength = Constants.Default.FileNameMax;

            // The legacy fields get matching defaults, with FileSelect and a digit range from
            // CodeReaderMinDigit to FileNameMax.
            this.controlContentType = ControlContentType.FileSelect;
            this.minDigit = Constants.Default.CodeReaderMinDigit;
            this.maxDigit = Constants.Default.FileNameMax;
        }
    }

    #endregion // コードリーダ接続設定
}
