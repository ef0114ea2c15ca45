/*
 * Holds an EtherNet/IP interface's settings: DHCP use, IPv4 address, mask and gateway kept as raw
 * byte arrays, device-reported values such as MAC address, firmware version and serials, data
 * sizes and a terminal connection array. Public properties wrap the arrays as IPAddress or
 * PhysicalAddress, while internal Raw properties reach them directly, and each setter raises a
 * notification whose name ResistName records while canResist is true. OnDeserialized starts
 * recording with an empty list and snapshots the aperiodic size and terminal connections, so
 * IsRebooted and the IsOverride properties reflect changes after loading. DoValidateInstance flags
 * a fixed address paired with a zero mask.
 */
using LmCore.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.Serialization;

namespace LmCore.MarkingData
{
    /// <summary>
    /// EtherNet/IP設定を表すクラスです。
    /// </summary>
    [LocalizedDisplayName("RES_EtherNetIpName")]
    [TypeConverter(typeof(EtherNetIpSettingConverter))]
    [TargetFunctionLimits(FunctionLimitKeys.FLK_ETHERNETIP)]
    [Serializable]
    public class EtherNetIpSetting : SettingBase, IChagedProperty
    {
        // プロパティ名
        public const string DefaultGatewayPropName = nameof(DefaultGateway);
        /// <summary>
        /// Built with nameof, so these constants follow a rename of the properties. They hold the
        /// same strings the setters pass to RaisePropertyChanged.
        /// </summary>
        public const string IpAddressPropName = nameof(IpAddress);
        public const string SubnetMaskPropName = nameof(SubnetMask);

        /// <summary>
        /// A Display sequence.
        /// </summary>
        private enum DisplayOrder
        {
            /// <summary>
            /// These values become each property's PropertyOrder, so this order sets the display
            /// order, from IsUseDhcpServer at 0 to TerminalConnections at 11.
            /// </summary>
            IsUseDhcpServer,
            IpAddress,
            SubnetMask,
            DefaultGateway,
            MacAddress,
            FirmwareVersion,
            ModuleSerial,
            SerialNumber,
            InputDataSize,
            OutputDataSize,
            AperiodicDataSize,
            TerminalConnections
        }
        /// <summary>
        /// IsUseDhcpServerのバック保存変数。
        /// </summary>
        private bool isUseDhcpServer;

        /// <summary>
        /// IpAddressのバック保存変数。
        /// </summary>
        private byte[] ipAddress;

        /// <summary>
        /// SubnetMaskのバック保存変数。
        /// </summary>
        private byte[] subnetMask;

        /// <summary>
        /// DefaultGatewayのバック保存変数。
        /// </summary>
        private byte[] defaultGateway;

        /// <summary>
        /// MacAddressのバック保存変数。
        /// </summary>
        private byte[] macAddress;

        /// <summary>
        /// FirmwareVersionのバック保存変数。
        /// </summary>
        private byte[] firmwareVersion;

        /// <summary>
        /// SerialNumberのバック保存変数。
        /// </summary>
        private uint serialNumber;

        /// <summary>
        /// InputDataSizeのバック保存変数。
        /// </summary>
        private int inputDataSize;

        /// <summary>
        /// OutputDataSizeのバック保存変数。
        /// </summary>
        private int outputDataSize;

        /// <summary>
        /// AperiodicDataSizeのバック保存変数。
        /// </summary>
        private int aperiodicDataSize;

        /// <summary>
        /// TerminalConnectionsのバック保存変数。
        /// </summary>
        private uint[] terminalConnections;

        /// <summary>
        /// ModuleSerialのバック保存変数。
        /// </summary>
        [OptionalField]
        private uint moduleSerial;

        #region NonSerialized

        /// <summary>
        /// 比較用の非周期データサイズのバック保存変数。
        /// </summary>
        [NonSerialized]
        private int aperiodicDataSizeForCompair;

        /// <summary>
        /// 比較用のI/O端子接続設定格納バック保存変数。
        /// </summary>
        [NonSerialized]
        private uint[] terminalConnectionsForCompair = new uint[2];
        /// <summary>
        /// プロパティ名を即時格納する必要があるかどうかのバック保存変数。
        /// </summary>
        [NonSerialized]
        private bool canResist;

        /// <summary>
        /// 変更されたプロパティ名のリスト。
        /// </summary>
        [NonSerialized]
        private List<string> changedProperty = new List<string>();
        #endregion NonSerialized

        /// <summary>
        /// EtherNetIpSettingクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="scope">スコープ。</param>
        internal EtherNetIpSetting(MarkingDataBase scope)
            : base(scope, SettingType.EtherNetIpSetting)
        {
            // Starts with DHCP on and zeroed addresses, and recording stays off. The comparison
            // baseline keeps its field initial values, 0 and {0, 0}, until the internal ForCompair
            // setters or OnDeserialized set it.
            this.InitializeFields();
        }

        #region Public Property

        /// <summary>
        /// DHCPサーバーを使用するの可否を取得または設定します。
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("CommunicationCat")]
        [PropertyOrder((int)DisplayOrder.IsUseDhcpServer)]
        [LocalizedDisplayName("RES_DhcpServerName")]
        [LocalizedDescription("")]
        public SettingEnableType IsUseDhcpServer
        {
            get
            {
                // The stored bool is shown as Enable or Disable.
                if (this.isUseDhcpServer == false)
                {
                    return SettingEnableType.Disable;
                }
                else
                {
                    return SettingEnableType.Enable;
                }
            }

            set
            {
                // The previous value is kept so that addresses are reset only on the change from
                // off to on. Turning DHCP off, or setting Enable when it is already on, keeps the
                // current addresses. Any value other than Enable counts as off.
                bool beforeSetting = this.isUseDhcpServer;
                this.isUseDhcpServer = (SettingEnableType.Enable == value);
                if (beforeSetting == false && this.isUseDhcpServer)
                {
                    this.InitializeAddress();
                }

                this.RaisePropertyChanged("IsUseDhcpServer");
            }
        }
        /// <summary>
        ///　IPアドレスを取得または設定します。
        /// </summary>
        [TypeConverter(typeof(IpAddressConverter))]
        [IPAddressValidation(DenyReservedAddress = true, AllowAllZero = true)]
        [LocalizedCategoryName("CommunicationCat")]
        [PropertyOrder((int)DisplayOrder.IpAddress)]
        [LocalizedDisplayName("ConstIPAddressName")]
        [LocalizedDescription("")]
        public IPAddress IpAddress
        {
            get
            {
                if (this.ipAddress == null)
                {
                    return IPAddress.None;
                }

                return new IPAddress(this.ipAddress);
            }

            set
            {
                // Keeps only the address bytes, which is four for an IPv4 address; the IPAddress
                // object itself is not stored.
                this.ipAddress = value.GetAddressBytes();
                this.RaisePropertyChanged("IpAddress");
            }
        }
        /// <summary>
        /// サブネットマスクを取得または設定します。
        /// </summary>
        [TypeConverter(typeof(IpAddressConverter))]
        [IPAddressValidation(IsSubnetMask = true, AllowAllZero = true)]
        [LocalizedCategoryName("CommunicationCat")]
        [PropertyOrder((int)DisplayOrder.SubnetMask)]
        [LocalizedDisplayName("ConstSubnetMaskName")]
        [LocalizedDescription("")]
        public IPAddress SubnetMask
        {
            get
            {
                if (this.subnetMask == null)
                {
                    // Same null handling as IpAddress: a null array reads as IPAddress.None.
                    return IPAddress.None;
                }

                return new IPAddress(this.subnetMask);
            }

            set
            {
                this.subnetMask = value.GetAddressBytes(); 
                this.RaisePropertyChanged("SubnetMask");
            }
        }
        /// <summary>
        /// デフォルトゲートウェイを取得または設定します。
        /// </summary>
        [TypeConverter(typeof(IpAddressConverter))]
        [IPAddressValidation(DenyReservedAddress = true, AllowAllZero = true)]
        [LocalizedCategoryName("CommunicationCat")]
        [PropertyOrder((int)DisplayOrder.DefaultGateway)]
        [LocalizedDisplayName("ConstDefaultGatewayName")]
        [LocalizedDescription("")]
        public IPAddress DefaultGateway
        {
            get
            {
                if (this.defaultGateway == null)
                {
                    // Same null handling as IpAddress: a null array reads as IPAddress.None.
                    return IPAddress.None;
                }

                return new IPAddress(this.defaultGateway);
            }

            set
            {
                this.defaultGateway = value.GetAddressBytes();
                this.RaisePropertyChanged("DefaultGateway");
            }
        }
        /// <summary>
        /// MACアドレスを取得または設定します。
        /// </summary>
        [ReadOnly(true)]
        [TypeConverter(typeof(PhysicalAddressConverter))]
        [LocalizedCategoryName("CommunicationCat")]
        [PropertyOrder((int)DisplayOrder.MacAddress)]
        [LocalizedDisplayName("ConstMACAddressName")]
        [LocalizedDescription("")]
        public PhysicalAddress MacAddress
        {
            get
            {
                if (this.macAddress == null)
                {
                    // A null array reads as PhysicalAddress.None. The default six zero bytes read
                    // as an all-zero MAC address.
                    return PhysicalAddress.None;
                }

                return new PhysicalAddress(this.macAddress);
            }

            set
            {
                // ReadOnly(true) only stops editing in a property grid. Code can still set the
                // address here or through RawMacAddress.
                this.macAddress = value.GetAddressBytes(); 
                this.RaisePropertyChanged("MacAddress");
            }
        }
        /// <summary>
        /// ファームウェアバージョンを取得または設定します。
        /// </summary>
        [ReadOnly(true)]
        [PropertyOrder((int)DisplayOrder.FirmwareVersion)]
        [LocalizedDisplayName("RES_FirmwareVersion")]
        [LocalizedDescription("")]
        [TypeConverter(typeof(VersionNumberConverter))]
        public byte[] FirmwareVersion
        {
            get
            {
                // Returns the stored array itself, so changing its bytes alters this setting
                // without a notification.
                return this.firmwareVersion;
            }

            internal set
            {
                // Only code in this assembly can set the version. The four-byte zero default stays
                // until it does.
                this.firmwareVersion = value;
                this.RaisePropertyChanged("FirmwareVersion");
            }
        }

        /// <summary>
        /// Anybusモジュールのシリアル番号を取得する。
        /// </summary>
        [ReadOnly(true)]
        [PropertyOrder((int)DisplayOrder.ModuleSerial)]
        [LocalizedDisplayName("RES_AnybusModuleSerial")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_OPTIONAL_NETWORK_INSIDERS)]
        public string ModuleSerial
        {
            get
            {
                // Formats the raw serial as eight uppercase hex digits with leading zeros; for
                // example, 0x1A2B becomes "00001A2B". There is no setter, so changes come through
                // RawModuleSerial.
                return this.moduleSerial.ToString("X8");
            }
        }

        /// <summary>
        /// シリアル番号を取得または設定します。
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        [PropertyOrder((int)DisplayOrder.SerialNumber)]
        [LocalizedDisplayName("RES_SerialNumber")]
        [LocalizedDescription("")]
        [TypeConverter(typeof(SerialNumberConverter))]
        public uint SerialNumber
        {
            get
            {
                return this.serialNumber;
            }

            set
            {
                // Hidden from the grid by Browsable(false), but still recorded as a change when
                // set.
                this.serialNumber = value;
                this.RaisePropertyChanged("SerialNumber");
            }
        }

        /// <summary>
        /// 入力データサイズを取得または設定します。
        /// </summary>
        [ReadOnly(true)]
        [PropertyOrder((int)DisplayOrder.InputDataSize)]
        [LocalizedDisplayName("RES_InputDataSize")]
        [LocalizedDescription("")]
        public int InputDataSize
        {
            get
            {
                return this.inputDataSize;
            }

            set
            {
                // ReadOnly(true) keeps this out of grid editing. InitializeFields gives it 460.
                this.inputDataSize = value;
                this.RaisePropertyChanged("InputDataSize");
            }
        }

        /// <summary>
        /// 出力データサイズを取得または設定します。
        /// </summary>
        [ReadOnly(true)]
        [PropertyOrder((int)DisplayOrder.OutputDataSize)]
        [LocalizedDisplayName("RES_OutputDataSize")]
        [LocalizedDescription("")]
        public int OutputDataSize
        {
            get
            {
                return this.outputDataSize;
            }

            set
            {
                // ReadOnly(true) keeps this out of grid editing. InitializeFields gives it 320.
                this.outputDataSize = value;
                this.RaisePropertyChanged("OutputDataSize");
            }
        }

        /// <summary>
        /// 非周期データサイズを取得または設定する。
        /// </summary>
        [ShiftableRange("AperiodicDataSizeMin", "AperiodicDataSizeMax")]
        [PropertyOrder((int)DisplayOrder.AperiodicDataSize)]
        [LocalizedDisplayName("RES_AperiodicDataSizeName")]
        [LocalizedDescription("")]
        public int AperiodicDataSize
        {
            get
            {
                return this.aperiodicDataSize;
            }

            set
            {
                // IsRebooted compares this value with the snapshot in aperiodicDataSizeForCompair,
                // and its name counts toward IsOverrideSystemDataSetting.
                this.aperiodicDataSize = value;
                this.RaisePropertyChanged("AperiodicDataSize");
            }
        }

        /// <summary>
        /// I/O端子接続設定を取得または設定する。
        /// </summary>
        [TypeConverter(typeof(NonExpandableTypeConverter))]
        [PropertyOrder((int)DisplayOrder.TerminalConnections)]
        [LocalizedDisplayName("RES_IoSettingName")]
        [LocalizedDescription("")]
        public uint[] TerminalConnections
        {
            get
            {
                return this.terminalConnections;
            }

            set
            {
                // The array is stored as given, without a length check. IsRebooted later requires
                // at least two elements and throws otherwise.
                this.terminalConnections = value;
                this.RaisePropertyChanged("TerminalConnections");
            }
        }

        /// <summary>
        /// 生のIPアドレスを取得または設定します。
        /// </summary>
        internal byte[] RawIpAddress
        {
            get
            {
                // Gives the backing array directly, without the IPAddress wrapping or the None
                // substitute for null that the public getter applies.
                return this.ipAddress;
            }

            set
            {
                this.ipAddress = value;
                // Raises "IpAddress" rather than a raw name, so a change made here is recorded and
                // checked exactly like one made through IpAddress.
                this.RaisePropertyChanged("IpAddress");
            }
        }

        /// <summary>
        /// 生のサブネットマスクを取得または設定します。
        /// </summary>
        internal byte[] RawSubnetMask
        {
            get
            {
                return this.subnetMask;
            }

            set
            {
                this.subnetMask = value; 
                // Raises the public SubnetMask name, as RawIpAddress does for its property.
                this.RaisePropertyChanged("SubnetMask");
            }
        }

        /// <summary>
        /// 生のデフォルトゲートウェイを取得または設定します。
        /// </summary>
        internal byte[] RawDefaultGateway
        {
            get
            {
                return this.defaultGateway;
            }

            set
            {
                this.defaultGateway = value;
                // Raises the public DefaultGateway name, so IsOverrideConnectionSetting sees this
                // change too.
                this.RaisePropertyChanged("DefaultGateway");
            }
        }

        /// <summary>
        /// 生のMACアドレスを取得または設定します。
        /// </summary>
        internal byte[] RawMacAddress
        {
            get
            {
                return this.macAddress;
            }

            set
            {
                this.macAddress = value; 
                // Raises the public MacAddress name, so the grid entry for the read-only property
                // is what gets recorded.
                this.RaisePropertyChanged("MacAddress");
            }
        }

        /// <summary>
        /// 生のモジュールシリアル番号を取得または設定する。
        /// </summary>
        internal uint RawModuleSerial
        {
            get
            {
                return this.moduleSerial;
            }

            set
            {
                this.moduleSerial = value;
                // Raises the ModuleSerial name, so the read-only hex property is what gets
                // recorded and refreshed.
                this.RaisePropertyChanged("ModuleSerial");
            }
        }

        /// <summary>
        /// 比較用の非周期データサイズを取得または設定する。
        /// </summary>
        [Browsable(false)]
        internal int AperiodicDataSizeForCompair
        {
            // The getter is private, so other code can only set this baseline. IsRebooted reads
            // the field directly.
            private get
            {
                return this.aperiodicDataSizeForCompair;
            }

            set
            {
                this.aperiodicDataSizeForCompair = value;
            }
        }

        /// <summary>
        /// 比較用のI/O端子接続設定を取得または設定する。
        /// </summary>
        [Browsable(false)]
        internal uint[] TerminalConnectionsForCompair
        {
            private get
            {
                return this.terminalConnectionsForCompair;
            }

            set
            {
                // Replaces the baseline array as given. An array shorter than two makes IsRebooted
                // throw.
                this.terminalConnectionsForCompair = value;
            }
        }

        /// <summary>
        /// インスタンス初期化後プロパティ設定値の変化を取得する値を示すプロパティです。
        /// </summary>
        [Browsable(false)]
        public bool Overrided
        {
            get
            {
                return this.ChangedProperty.Count != 0;
            }
        }
        
        /// <summary>
        /// Get the change of the property value.
        /// </summary>
        [Browsable(false)]
        public List<string> ChangedProperty
        {
            get 
            { 
                // InitializeFields here does not recreate this non-serialized field, so after
                // deserialization it can be null until OnDeserialized runs. The getter creates the
                // list on demand in that case.
                return this.changedProperty ?? (this.changedProperty = new List<string>());
            }
        }

        /// <summary>
        /// 接続設定が上書きされているかどうかを取得する。
        /// </summary>
        [Browsable(false)]
        public bool IsOverrideConnectionSetting
        {
            get
            {
                // True if any of the four connection property names has been recorded since
                // recording began, each matched with StringHelper.CompareOrdinal. For example,
                // turning DHCP on records only "IsUseDhcpServer", which is enough to make this
                // true.
                var comparableUseDhcpServerName = "IsUseDhcpServer";
                var comparableIpAddressName = "IpAddress";
                var comparableSubnetMaskName = "SubnetMask";
                var comparableDefaultGatewayName = "DefaultGateway";

                return 
                    this.ChangedProperty.Any(p => StringHelper.CompareOrdinal(p, comparableUseDhcpServerName)) ||
                    this.ChangedProperty.Any(p => StringHelper.CompareOrdinal(p, comparableIpAddressName)) ||
                    this.ChangedProperty.Any(p => StringHelper.CompareOrdinal(p, comparableSubnetMaskName)) ||
                    this.ChangedProperty.Any(p => StringHelper.CompareOrdinal(p, comparableDefaultGatewayName));
            }
        }

        /// <summary>
        /// システムデータ設定が上書きされているかどうかを取得する。
        /// </summary>
        [Browsable(false)]
        public bool IsOverrideSystemDataSetting
        {
            get
            {
                // True when either the aperiodic data size or the terminal connections name has
                // been recorded. Unlike IsRebooted, this looks only at recorded names, not at the
                // values.
                var comparableAperidicDataSizeName = "AperiodicDataSize";
                var comparableTerminalconnectionName = "TerminalConnections";

                return 
                    this.ChangedProperty.Any(p => StringHelper.CompareOrdinal( p, comparableAperidicDataSizeName)) ||
                    this.ChangedProperty.Any(p => StringHelper.CompareOrdinal( p, comparableTerminalconnectionName));
            }
        }

        /// <summary>
        /// 変更されたプロパティ名を即時格納する必要があるのかを取得または設定します。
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
                this.canResist = value;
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
            // Records the name before the base class handles the event, so the list is up to date
            // when the notification goes out.
            this.ResistName(e.PropertyName);
            base.InternalRaisePropertyChanged(sender, e);
        }

        /// <summary>
        /// プロパティの値が更新されたかどうかをチェックします。
        /// </summary>
        /// <param name="type">プロパティの型。</param>
        /// <param name="oldValue">プロパティの変更前の値。</param>
        /// <param name="newValue">プロパティの新しい値。</param>
        /// <returns>更新されていれば false, それ以外であれば true 。</returns>
        protected override bool CompareForUpdate(Type type, object oldValue, object newValue)
        {
            // 変更内容が端子接続設定の場合
            if (type == typeof(UInt32[]))
            {
                // For uint[] values, a true result means no update. Two nulls are equal, and
                // exactly one null counts as a change.
                if (oldValue == null && newValue == null)
                {
                    return true;
                }
                else if (oldValue == null && newValue != null)
                {
                    return false;
                }
                else if (oldValue != null && newValue == null)
                {
                    return false;
                }
                else
                {
                    // The arrays are compared element by element. A new array with the same
                    // contents, such as {1, 0} replacing {1, 0}, counts as unchanged, while {1, 0}
                    // replacing {0, 0} does not.
                    var oldTerminalConnections = oldValue as uint[];
                    var newTerminalConnections = newValue as uint[];

                    // 古いデータと同じなので更新しないようにする
                    return oldTerminalConnections.SequenceEqual(newTerminalConnections);
                }
            }
            else
            {
                // 変更内容が端子接続設定以外の場合は、自クラスが管理すべきものではないので処理を任せる
                return base.CompareForUpdate(type, oldValue, newValue);
            }
        }

        /// <summary>
        /// 複製オブジェクトを作成します。
        /// </summary>
        /// <returns>作成した複製オブジェクト。</returns>
        public override object Clone()
        {
            // The base clone is cast back to this type, and each array field is then set from
            // CreateClone on the original's array. The change list is copied into a new list with
            // ToList, so names added on one object do not appear in the other's list.
            var anotherObject = (EtherNetIpSetting)base.Clone();

            anotherObject.ipAddress = ipAddress.CreateClone();
            anotherObject.subnetMask = subnetMask.CreateClone();
            anotherObject.defaultGateway = defaultGateway.CreateClone();
            anotherObject.macAddress = macAddress.CreateClone();

            // Reads FirmwareVersion through its getter, which returns the same array as the field.
            anotherObject.firmwareVersion = FirmwareVersion.CreateClone();
            anotherObject.terminalConnections = this.terminalConnections.CreateClone();
            anotherObject.terminalConnectionsForCompair = terminalConnectionsForCompair.CreateClone();
            anotherObject.changedProperty = this.changedProperty.ToList();

            return anotherObject;
        }

        #endregion Protected Method

        #region OnSerialization
        /// <summary>
        /// シリアライズ中のメソッドです。
        /// </summary>
        /// <param name="context">シリアライズのデータストリームの由来や送信先をの情報。</param>
        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            // For external-data writes only, the inner settings' back-reference to this object is
            // cleared while the write runs, so the serializer does not reach this object through
            // it. OnSerialized restores it.
            if (SerializationUsage.ExternalData == SerializationContextHelper.ConvertToUsage(context) && this.InnerSettings != null)
            {
                this.InnerSettings.Owner = null;
            }
        }

        /// <summary>
        /// Gives the inner settings their owner back once an external-data write is done.
        /// </summary>
        /// <param name="context">The serialization context.</param>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            if (SerializationUsage.ExternalData == SerializationContextHelper.ConvertToUsage(context) && this.InnerSettings != null)
            {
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
            // With formatter serialization the constructor is not run, so defaults are set here
            // for fields the stream lacks. moduleSerial is marked OptionalField and is not set by
            // InitializeFields, so a stream without it leaves the value 0, shown as "00000000".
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

            // プロパティ名の格納を行うように設定する
            this.canResist = true;

            // 新規に変更したプロパティ名を格納しなおす
            this.changedProperty = new List<string>();

            // The loaded values become the baseline IsRebooted compares against, so only changes
            // made after this point report a reboot.
            this.aperiodicDataSizeForCompair = this.AperiodicDataSize;
            this.terminalConnectionsForCompair = this.TerminalConnections.CreateClone();
        }
        #endregion OnSerialization

        #region Private Method

        /// <summary>
        /// プロパティ名の追加を行います。
        /// </summary>
        /// <param name="propertyName">プロパティ名。</param>
        private void ResistName(string propertyName)
        {
            // 即時格納フラグがオンで、かつリストに登録されていないプロパティ名であれば
            if (this.canResist && this.ChangedProperty.Contains(propertyName) == false)
            {
                // プロパティ名をリストに登録する
                this.ChangedProperty.Add(propertyName);
            }
        }

        /// <summary>
        /// 再起動を伴うかどうかを取得する。
        /// </summary>
        /// <returns>設定の変更により再起動を要する場合、<c>true</c>。再起動不要の場合は、<c>false</c>。</returns>
        public bool IsRebooted()
        {
            // Both arrays must exist and hold at least two elements; otherwise
            // InvalidOperationException is thrown before any comparison.
            this.ThrowIfInvalidTerminalConnections();

            // Compares only the first two terminal entries and the aperiodic size with the
            // baseline. For example, baseline {0, 0} and 300 against current {0, 2} and 300 gives
            // true, while a DHCP or address change alone gives false. On a freshly constructed
            // instance the baseline size is 0 against a default of 300, so the result is true
            // until the baseline is set.
            return
                this.terminalConnections[0] != terminalConnectionsForCompair[0] ||
                this.terminalConnections[1] != terminalConnectionsForCompair[1] ||
                this.aperiodicDataSize != this.aperiodicDataSizeForCompair;
        }

        /// <summary>
        /// Guard used by IsRebooted. It checks only for null and a minimum length of two, so longer
        /// arrays pass and their extra entries are ignored.
        /// </summary>
        private void ThrowIfInvalidTerminalConnections()
        {
            if (
                this.terminalConnections == null ||
                this.terminalConnections.Length < 2 ||
                this.terminalConnectionsForCompair == null ||
                this.terminalConnectionsForCompair.Length < 2)
            {
                throw new InvalidOperationException();
            }
        }
        /// <summary>
        /// フィールドの初期化を行います。
        /// </summary>
        private void InitializeFields()
        {
            // DHCP starts on, and the address, mask and gateway are four zero bytes each. The MAC
            // gets six zero bytes and the firmware version four.
            this.isUseDhcpServer = true;
            this.InitializeAddress();
            this.macAddress = new byte[6];
            this.firmwareVersion = new byte[4];

            this.serialNumber = 0;
            // These defaults apply both on construction and just before deserialization. The
            // terminal connections start as two zeros. Unlike the console settings, this method
            // leaves canResist and the change list untouched.
            this.inputDataSize = 460;
            this.outputDataSize = 320;
            this.aperiodicDataSize = 300;
            this.terminalConnections = new uint[2];
        }

        /// <summary>
        /// IPアドレス、サブネットマスク、デフォルトゲートウェイの初期化を行います。
        /// </summary>
        private void InitializeAddress()
        {
            this.ipAddress = new byte[4];
            this.subnetMask = new byte[4];
            this.defaultGateway = new byte[4];
        }
        #endregion Private Method
        protected override void DoValidateInstance(object changedObject, string propertyName)
        {
            // Base validation runs first, then the E699 check below, which looks only at the DHCP
            // flag, address and mask.
            base.DoValidateInstance(changedObject, propertyName);

            string messageCode = "E699";
            // DHCP無効
            if (!this.isUseDhcpServer)
            {
                //IPアドレスが0.0.0.0以外
                if ((!this.IpAddress.Equals(IPAddress.Any)) &&
                    //サブネットマスクが0.0.0.0
                    (this.SubnetMask.Equals(IPAddress.Any)))
                {
                    // The E699 message text is followed by a line break, " - " and the display
                    // name of this type, so the message names which setting failed.
                    string errorMessae = StringHelper.GetErrorMessage(messageCode) + Environment.NewLine + " - " + PropertyNameHelper.ToDisplayName(this.GetType());
                    // Every path through the method calls SetInstanceError under E699, with this
                    // message only in the failing case.
                    SetInstanceError(messageCode, errorMessae);
                }
                else
                {
                    // The pair is acceptable here, so E699 is set with an empty message.
                    SetInstanceError(messageCode, string.Empty);
                }
            }
            else
            {
                // With DHCP on the addresses are not checked, and E699 is set with an empty
                // message.
                SetInstanceError(messageCode, string.Empty);
            }
        }
    }
}
