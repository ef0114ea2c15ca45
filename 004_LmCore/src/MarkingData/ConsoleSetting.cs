/*
 * Holds a console's display settings (default user type, refresh mode and frequency, display mode,
 * VGA resolution and backlight auto-off) as plain ints, converting enum-typed values to and from
 * those ints in the property accessors. Each setter stores its value and raises a change
 * notification, and the InternalRaisePropertyChanged override passes the property name to
 * ResistName, which records it in a list only while canResist is true. InitializeFields sets the
 * defaults and turns recording off. It runs from the constructor and again before deserialization.
 * OnDeserialized repairs undefined enum values and then turns recording on, so changes made after
 * loading, not the load itself, fill the list.
 */
using LmCore.Utility;
using LmData.Properties;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace LmCore.MarkingData
{
    /// <summary>
    /// コンソール設定を表すクラスです。
    /// </summary>
    [LocalizedDisplayName("RES_ConsoleSettingName")]
    [TypeConverter(typeof(ConsoleSettingConverter))]
    [Serializable]
    public class ConsoleSetting : SettingBase, IChagedProperty
    {
        /// <summary>
        /// A Display sequence.
        /// </summary>
        private enum DisplayOrder
        {
            /// <summary>
            /// These values become each property's PropertyOrder, so this declaration order sets
            /// the display order rather than the order of the properties below. DefaultUser is 0
            /// and BacklightOffTime is 6.
            /// </summary>
            DefaultUser,
            MonitorRefresh,
            RefreshFrequency,
            MonitorDisplayMode,
            VgaResolution,
            BacklightAutoOff,
            BacklightOffTime,
        }

        /// <summary>
        /// DefaultUserTypeのバック保管変数。
        /// </summary>
        private int defaultUserType;

        /// <summary>
        /// VgaResolutionTypeのバック保管変数。
        /// </summary>
        private int vgaResolutionType;

        /// <summary>
        /// BacklightAutoOffTypeのバック保管変数。
        /// </summary>
        private int backlightAutoOffType;

        /// <summary>
        /// BacklightOffTimeのバック保管変数。
        /// </summary>
        private int backlightOffTime;

        /// <summary>
        /// MonitorRefreshTypeのバック保管変数。
        /// </summary>
        private int monitorRefreshType;

        /// <summary>
        /// RefreshFrequencyのバック保管変数。
        /// </summary>
        private int refreshFrequency;

        /// <summary>
        /// MonitorDisplayModeTypeのバック保管変数。
        /// </summary>
        private int monitorDisplayModeType;
        
        /// <summary>
        /// プロパティ名を即時格納する必要があるかどうかのバック保管変数。
        /// </summary>
        [NonSerialized]
        private bool canResist;

        /// <summary>
        /// 変更されたプロパティ名のリスト。
        /// </summary>
        [NonSerialized]
        private System.Collections.Generic.List<string> changedProperty = new System.Collections.Generic.List<string>();

        /// <summary>
        /// ConsoleSetting クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="scope">スコープ。</param>
        public ConsoleSetting(MarkingDataBase scope) : base(scope, SettingType.ConsoleSetting)
        {
            // Sets every backing field to its default and starts with an empty change list and
            // recording off, so values assigned while the object is set up are not counted as
            // changes.
            this.InitializeFields();
        }

        #region Public Property

        /// <summary>
        /// インスタンス初期化後プロパティ設定値の変化を取得する値を示すプロパティです。
        /// </summary>
        [Browsable(false)]
        public bool Overrided
        {
            get
            {
                // Becomes true once ResistName has recorded at least one name, which happens only
                // while canResist is true.
                return this.changedProperty.Count != 0;
            }
        }

        /// <summary>
        /// Get the change of the property value.
        /// </summary>
        [Browsable(false)]
        public System.Collections.Generic.List<string> ChangedProperty
        {
            get
            {
                // Returns the live list rather than a copy, so a caller that adds or clears
                // entries changes what Overrided reports.
                return this.changedProperty;
            }
        }

        /// <summary>
        /// 変更されたプロパティ名を即時格納する必要があるかのを取得または設定します。
        /// </summary>
        [Browsable(false)]
        public bool CanResist
        {
            get
            {
                return this.canResist;
            }

            set
            {
                // Turning this on makes later change notifications record their property names.
                // OnDeserialized also turns it on, and InitializeFields turns it off.
                this.canResist = value;
            }
        }
        /// <summary>
        /// プリンタのデフォルトユーザーの種類を取得または設定します。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.DefaultUser)]
        [LocalizedDisplayName("RES_DefaultUserName")]
        public DefaultUserType DefaultUserType
        {
            get
            {
                // The raw int kept in the field goes through EnumHelper.ConvertToEnum with
                // RestrictedUser passed as the default argument.
                return EnumHelper.ConvertToEnum<DefaultUserType>(this.defaultUserType, DefaultUserType.RestrictedUser);
            }

            set
            {
                // Stores the enum as its int value. The name passed on is the string ResistName
                // records in ChangedProperty.
                this.defaultUserType = Convert.ToInt32(value);
                this.RaisePropertyChanged("DefaultUserType");
            }
        }
        /// <summary>
        /// VGA解像度の種類を取得または設定します。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.VgaResolution)]
        [LocalizedDisplayName("RES_VgaResolutionName")]
        public VgaResolutionType VgaResolutionType
        {
            get
            {
                // Uses the same int-to-enum path with Type1280x1024 as the default argument. This
                // is the only property IsRebootRequired compares.
                return EnumHelper.ConvertToEnum<VgaResolutionType>(this.vgaResolutionType, VgaResolutionType.Type1280x1024);
            }

            set
            {
                this.vgaResolutionType = Convert.ToInt32(value);
                this.RaisePropertyChanged("VgaResolutionType");
            }
        }
        /// <summary>
        /// バックライト消灯モードの種類を取得または設定します。
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [PropertyOrder((int)DisplayOrder.BacklightAutoOff)]
        [LocalizedDisplayName("RES_BacklightAutoOffName")]
        public BacklightAutoOffType BacklightAutoOffType
        {
            get
            {
                // Off is the default argument. RefreshProperties.All on this property makes a
                // property grid re-read all values after it changes.
                return EnumHelper.ConvertToEnum<BacklightAutoOffType>(this.backlightAutoOffType, BacklightAutoOffType.Off);
            }

            set
            {
                this.backlightAutoOffType = Convert.ToInt32(value);
                this.RaisePropertyChanged("BacklightAutoOffType");
            }
        }
        /// <summary>
        /// バックライト消灯モードを適用するまでの時間を取得または設定します。
        /// </summary>
        [ShiftableRange("ConsoleBacklightOffTimeMin", "ConsoleBacklightOffTimeMax")]
        [PropertyOrder((int)DisplayOrder.BacklightOffTime)]
        [LocalizedDisplayName("RES_BacklightOffTimeName")]
        public int BacklightOffTime
        {
            get
            {
                // Stored as a plain int with no clamping here. The allowed range is named by the
                // ConsoleBacklightOffTime min and max keys in ShiftableRange.
                return this.backlightOffTime;
            }

            set
            {
                this.backlightOffTime = value;
                this.RaisePropertyChanged("BacklightOffTime");
            }
        }
        /// <summary>
        /// モニタリフレッシュタイプの種類を取得または設定します。
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [PropertyOrder((int)DisplayOrder.MonitorRefresh)]
        [LocalizedDisplayName("RES_MonitorRefreshTypeName")]
        public MonitorRefreshType MonitorRefreshType
        {
            get
            {
                // Auto is the default argument passed to the conversion.
                return EnumHelper.ConvertToEnum<MonitorRefreshType>(this.monitorRefreshType, MonitorRefreshType.Auto);
            }

            set
            {
                this.monitorRefreshType = Convert.ToInt32(value);
                this.RaisePropertyChanged("MonitorRefreshType");
            }
        }
        /// <summary>
        /// モニタリフレッシュの周波数を取得または設定します。
        /// </summary>
        [TypeConverter(typeof(RefreshFrequencyConverter))]
        [FixedPoint(3, 1)]
        [ShiftableRange("ConsoleMonitorRefreshFrequencyMin", "ConsoleMonitorRefreshFrequencyMax")]
        [PropertyOrder((int)DisplayOrder.RefreshFrequency)]
        [LocalizedDisplayName("RES_MonitorRefreshFrequencyName")]
        public int RefreshFrequency
        {
            get
            {
                // Kept as a raw int. Its display and parsing go through RefreshFrequencyConverter
                // with the FixedPoint(3, 1) attribute, and its range keys come from
                // ShiftableRange.
                return this.refreshFrequency;
            }

            set
            {
                this.refreshFrequency = value;
                this.RaisePropertyChanged("RefreshFrequency");
            }
        }
        /// <summary>
        /// モニタ表示モードの種類を取得または設定します。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.MonitorDisplayMode)]
        [LocalizedDisplayName("RES_MonitorDisplayModeName")]
        public MonitorDisplayModeType MonitorDisplayModeType
        {
            get
            {
                // Normal is the default argument passed to the conversion.
                return EnumHelper.ConvertToEnum<MonitorDisplayModeType>(this.monitorDisplayModeType, MonitorDisplayModeType.Normal);
            }

            set
            {
                this.monitorDisplayModeType = Convert.ToInt32(value);
                this.RaisePropertyChanged("MonitorDisplayModeType");
            }
        }
        #endregion Public Property

        #region Protected Method

        /// <summary>
        /// ItemChanged イベントを発生させます。
        /// </summary>
        /// <param name="sender">sender オブジェクト。</param>
        /// <param name="e">イベントデータを格納している PropertyChangedEventArgs。</param>
        protected override void InternalRaisePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The name is recorded before the event goes to the base class, so handlers reached
            // through the base call already find it in ChangedProperty when recording is on.
            this.ResistName(e.PropertyName);
            base.InternalRaisePropertyChanged(sender, e);
        }

        #endregion Protected Method

        #region Private Method

        /// <summary>
        /// プロパティ名の追加を行います。
        /// </summary>
        /// <param name="name">プロパティ名。</param>
        private void ResistName(string name)
        {
            // 即時格納フラグがオンで、かつリストに登録されていないプロパティ名であれば
            if (this.canResist && !this.changedProperty.Contains(name))
            {
                // プロパティ名をリストに登録する
                this.changedProperty.Add(name);
            }
        }
        #endregion Private Method

        #region OnSerialization

        /// <summary>
        /// シリアライズ中のメソッドです。
        /// </summary>
        /// <param name="context">シリアライズのデータストリームの由来や送信先をの情報。</param>
        [OnSerializing]
        protected void OnSerializing(StreamingContext context)
        {
            // For external-data serialization only, the inner settings lose their back-reference
            // to this object while the write runs, so the serializer does not follow that
            // reference. OnSerialized puts it back.
            if (SerializationUsage.ExternalData == SerializationContextHelper.ConvertToUsage(context) && this.InnerSettings != null)
            {
                this.InnerSettings.Owner = null;
            }
        }

        /// <summary>
        /// シリアライズ完了時のメソッドです。
        /// </summary>
        /// <param name="context">シリアライズのデータストリームの由来や送信先をの情報。</param>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            if (SerializationUsage.ExternalData == SerializationContextHelper.ConvertToUsage(context) && this.InnerSettings != null)
            {
                // Restores the owner cleared in OnSerializing under the same condition, so the
                // object graph is the same before and after an external-data write.
                this.InnerSettings.Owner = this;
            }
        }

        /// <summary>
        /// デシリアライズ開始時のメソッドです。
        /// </summary>
        /// <param name="context">シリアライズのデータストリームの由来や送信先をの情報。</param>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            // With formatter serialization the constructor is not run. This call therefore sets
            // defaults for any field the stream lacks and recreates the non-serialized change
            // list, which would otherwise be null.
            this.InitializeFields();
        }

        /// <summary>
        /// デシリアライズ完了時のメソッドです。
        /// </summary>
        /// <param name="context">シリアライズのデータストリームの由来や送信先をの情報。</param>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            if (this.InnerSettings != null)
            {
                // Reattaches the inner settings to this object after loading.
                this.InnerSettings.Owner = this;
            }

            // Any stored int that is not a defined member of its enum is replaced by the same
            // default InitializeFields uses. For example, a stored vgaResolutionType that matches
            // no VgaResolutionType member becomes the Type1280x1024 value.
            if (!Enum.IsDefined(typeof(DefaultUserType), this.defaultUserType))
            {
                this.defaultUserType = Convert.ToInt32(DefaultUserType.RestrictedUser);
            }

            if (!Enum.IsDefined(typeof(VgaResolutionType), this.vgaResolutionType))
            {
                this.vgaResolutionType = Convert.ToInt32(VgaResolutionType.Type1280x1024);
            }

            if (!Enum.IsDefined(typeof(BacklightAutoOffType), this.backlightAutoOffType))
            {
                this.backlightAutoOffType = Convert.ToInt32(BacklightAutoOffType.Off);
            }

            if (!Enum.IsDefined(typeof(MonitorRefreshType), this.monitorRefreshType))
            {
                this.monitorRefreshType = Convert.ToInt32(MonitorRefreshType.Auto);
            }

            if (!Enum.IsDefined(typeof(MonitorDisplayModeType), this.monitorDisplayModeType))
            {
                this.monitorDisplayModeType = Convert.ToInt32(MonitorDisplayModeType.Normal);
            }

            // Recording starts only after all fields are loaded and repaired, so these corrections
            // are not listed as changes, while later setter calls are.
            this.canResist = true;
        }
        /// <summary>
        /// フィールドの初期化を行います。
        /// </summary>
        private void InitializeFields()
        {
            // Enum fields get the int of a chosen member, while the backlight time and refresh
            // frequency defaults come from Constants.Default.
            this.defaultUserType = Convert.ToInt32(DefaultUserType.RestrictedUser);
            this.vgaResolutionType = Convert.ToInt32(VgaResolutionType.Type1280x1024);
            this.backlightAutoOffType = Convert.ToInt32(BacklightAutoOffType.Off);
            this.backlightOffTime = Constants.Default.ConsoleBacklightOffTimeInit;
            this.monitorRefreshType = Convert.ToInt32(MonitorRefreshType.Auto);
            this.refreshFrequency = Constants.Default.ConsoleMonitorRefreshFrequencyInit;
            this.monitorDisplayModeType = Convert.ToInt32(MonitorDisplayModeType.Normal);
            
            // A fresh list discards any names recorded earlier, whether during construction or a
            // previous load.
            this.changedProperty = new System.Collections.Generic.List<string>();

            // Recording stays off until CanResist is set or OnDeserialized runs.
            this.canResist = false;
        }
        #endregion OnSerialization

        /// <summary>
        /// リブートが必要かどうかを判定する。
        /// </summary>
        /// <param name="target">比較するコンソール設定。</param>
        /// <returns>リブートが必要ならば true; それ以外は false。</returns>
        public bool IsRebootRequired(ConsoleSetting target)
        {
            // Compares only the VGA resolution. A null target gives false, and differences in any
            // other console property never require a reboot here.
            if (target != null && this.VgaResolutionType != target.VgaResolutionType)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
