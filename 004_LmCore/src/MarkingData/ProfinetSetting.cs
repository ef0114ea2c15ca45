/*
 * Holds PROFINET interface data for display in a property grid: device name, DHCP flag, addresses,
 * firmware version, module serial number and IO terminal connections. Most public properties are
 * read-only, and the internal Raw properties are the write path. Addresses are kept as byte arrays
 * and are turned into IPAddress or PhysicalAddress objects on each read. Each change notification
 * records the public property name while CanResist is true, which drives Overrided. IsRebooted
 * compares the first two terminal connections with a separately set comparison array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.Utility;
using System.Net;
using System.ComponentModel;
using System.Net.NetworkInformation;
using System.Runtime.Serialization;

namespace LmCore.MarkingData
{
    [Serializable]
    [LocalizedDisplayName("RES_ProfinetName")]
    [TypeConverter(typeof(SortedPropertyConverter))]
    [TargetFunctionLimits(FunctionLimitKeys.FLK_PROFINET)]
    public class ProfinetSetting : SettingBase, IChagedProperty
    {
        /// <summary>
        /// Raw address bytes; InitializeFields gives the IP address and subnet mask 4 bytes and
        /// each MAC address 6 bytes.
        /// </summary>
        private byte[] ipAddress;
        private byte[] subnetMask;
        private byte[] macAddress1;
        private byte[] macAddress2;

        private string firmwareVersion;
        private string deviceName;

        /// <summary>
        /// Two elements by default; IsRebooted reads only indices 0 and 1.
        /// </summary>
        private uint[] terminalConnections;
        /// <summary>
        /// Streams that lack the optional fields still deserialize: useDhcp and defaultGateway keep
        /// the values InitializeFields set in OnDeserializing, and moduleSerial stays 0.
        /// </summary>
        [OptionalField]
        private uint moduleSerial;
        [OptionalField]
        private bool useDhcp;
        [OptionalField]
        private byte[] defaultGateway;

        /// <summary>
        /// Comparison copy for IsRebooted. It is serialized with the object and is not reset by
        /// InitializeFields.
        /// </summary>
        private uint[] terminalConnectionsForCompair = new uint[2];
        /// <summary>
        /// Created lazily by ChangedProperty, because InitializeFields sets it to null and it is
        /// not serialized.
        /// </summary>
        [NonSerialized]
        private List<string> changedProperty;
        [NonSerialized]
        private bool canResist;

        internal ProfinetSetting(MarkingDataBase scope) : base(scope, SettingType.ProfinetSetting)
        {
            // InitializeFields leaves canResist false, so a new instance records nothing until
            // CanResist is set.
            this.InitializeFields();
        }

        /// <summary>
        /// プロパティを表示順に並べ替えて表示するためのインデックス。
        /// </summary>
        private enum DisplayOrder : int
        {
            /// <summary>
            /// [デバイス名]
            /// </summary>
            DeviceName,

            /// <summary>
            /// [DHCPサーバ]
            /// </summary>
            UseDhcp,

            /// <summary>
            /// [IPアドレス]
            /// </summary>
            IpAddress,

            /// <summary>
            /// [サブネットマスク]
            /// </summary>
            SubnetMask,

            /// <summary>
            /// [デフォルトルータ]
            /// </summary>
            DefaultGateway,

            /// <summary>
            /// [MACアドレス1]
            /// </summary>
            MacAddress1,

            /// <summary>
            /// [MACアドレス2]
            /// </summary>
            MacAddress2,

            /// <summary>
            /// [MACアドレス3]
            /// </summary>
            MacAddress3,

            /// <summary>
            /// [ファームウェアバージョン]
            /// </summary>
            FirmwareVersion,

            /// <summary>
            /// [Anybusモジュールシリアル番号]
            /// </summary>
            ModuleSerial,

            /// <summary>
            /// [IO設定]
            /// </summary>
            IoSettings,
        }

        /// <summary>
        /// デバイス名
        /// </summary>
        [ReadOnly(true)]
        [PropertyOrder((int)DisplayOrder.DeviceName)]
        [LocalizedDisplayName("RES_DeviceName")]
        [LocalizedDescription("")]
        public string DeviceName
        {
            get { return this.deviceName; }
            set
            {
                this.deviceName = value;
                this.RaisePropertyChanged("DeviceName");
            }
        }

        /// <summary>
        /// DHCPの有効
        /// </summary>
        [ReadOnly(true)]
        [PropertyOrder((int)DisplayOrder.UseDhcp)]
        [LocalizedDisplayName("RES_DhcpServerName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_OPTIONAL_NETWORK_INSIDERS)]
        public string UseDhcp
        {
            get
            {
                // Shows the DHCP flag as a localized disable or enable text; there is no setter,
                // so only RawUseDhcp changes it.
                if (!this.useDhcp)
                {
                    return LmData.Properties.Resources.RES_SettingDisable;
                }
                else
                {
                    return LmData.Properties.Resources.RES_SettingEnable;
                }
            }
        }

        /// <summary>
        /// IPアドレス
        /// </summary>
        [ReadOnly(true)]
        [TypeConverter(typeof(ReadOnlyIpAddressConverter))]
        [PropertyOrder((int)DisplayOrder.IpAddress)]
        [LocalizedDisplayName("ConstIPAddressName")]
        [LocalizedDescription("")]
        public IPAddress IpAddress
        {
            // A new IPAddress is built from the stored bytes on each read, so the array length
            // decides the address family. The setter stores the address's own byte array.
            get { return new IPAddress(this.ipAddress); }
            set { this.ipAddress = value.GetAddressBytes(); this.RaisePropertyChanged("IpAddress"); }
        }

        /// <summary>
        /// サブネットマスク
        /// </summary>
        [ReadOnly(true)]
        [TypeConverter(typeof(ReadOnlyIpAddressConverter))]
        [PropertyOrder((int)DisplayOrder.SubnetMask)]
        [LocalizedDisplayName("ConstSubnetMaskName")]
        [LocalizedDescription("")]
        public IPAddress SubnetMask
        {
            get { return new IPAddress(this.subnetMask); }
            set { this.subnetMask = value.GetAddressBytes(); this.RaisePropertyChanged("SubnetMask"); }
        }

        /// <summary>
        /// デフォルトゲートウェイ
        /// </summary>
        [ReadOnly(true)]
        [TypeConverter(typeof(ReadOnlyIpAddressConverter))]
        [PropertyOrder((int)DisplayOrder.DefaultGateway)]
        [LocalizedDisplayName("ConstDefaultGatewayName")]
        [LocalizedDescription("")]
        public IPAddress DefaultGateway
        {
            // Has no setter; only RawDefaultGateway writes it.
            get { return new IPAddress(this.defaultGateway); }
        }

        /// <summary>
        /// MACアドレス1
        /// </summary>
        [ReadOnly(true)]
        [TypeConverter(typeof(PhysicalAddressConverter))]
        [PropertyOrder((int)DisplayOrder.MacAddress1)]
        [LocalizedDisplayName("RES_ConstMacAddress1Name")]
        [LocalizedDescription("")]
        public PhysicalAddress MacAddress1
        {
            // Built from the 6 stored bytes on each read, as with the IP properties.
            get { return new PhysicalAddress(this.macAddress1); }
            set { this.macAddress1 = value.GetAddressBytes(); this.RaisePropertyChanged("MacAddress1"); }
        }

        /// <summary>
        /// MACアドレス2
        /// </summary>
        [ReadOnly(true)]
        [TypeConverter(typeof(PhysicalAddressConverter))]
        [PropertyOrder((int)DisplayOrder.MacAddress2)]
        [LocalizedDisplayName("RES_ConstMacAddress2Name")]
        [LocalizedDescription("")]
        public PhysicalAddress MacAddress2
        {
            get { return new PhysicalAddress(this.macAddress2); }
            set { this.macAddress2 = value.GetAddressBytes(); this.RaisePropertyChanged("MacAddress2"); }
        }

        /// <summary>
        /// ファームウェア バージョン
        /// </summary>
        [ReadOnly(true)]
        [PropertyOrder((int)DisplayOrder.FirmwareVersion)]
        [LocalizedDisplayName("RES_FirmwareVersion")]
        [LocalizedDescription("")]
        public string FirmwareVersion
        {
            get { return this.firmwareVersion; }
            set
            {
                this.firmwareVersion = value;
                this.RaisePropertyChanged("FirmwareVersion");
            }
        }

        /// <summary>
        /// Anybus モジュール シリアル 
        /// </summary>
        [ReadOnly(true)]
        [PropertyOrder((int)DisplayOrder.ModuleSerial)]
        [LocalizedDisplayName("RES_AnybusModuleSerial")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_OPTIONAL_NETWORK_INSIDERS)]
        public string ModuleSerial
        {
            // Formats the serial as eight uppercase hex digits with zero padding: 0x1A2B becomes
            // "00001A2B".
            get { return this.moduleSerial.ToString("X8"); }
        }

        /// <summary>
        /// IO設定
        /// </summary>
        [TypeConverter(typeof(NonExpandableTypeConverter))]
        [PropertyOrder((int)DisplayOrder.IoSettings)]
        [LocalizedDisplayName("RES_IoSettingName")]
        [LocalizedDescription("")]
        public uint[] TerminalConnections
        {
            get { return this.terminalConnections; }
            set
            {
                // Stores the array reference as it is.
                this.terminalConnections = value;
                this.RaisePropertyChanged("TerminalConnections");
            }
        }

        /// <summary>
        /// Each Raw setter raises the public property's name, so change recording and display
        /// refresh use the same name whichever path wrote the value.
        /// </summary>
        internal byte[] RawIpAddress
        {
            get { return this.ipAddress; }
            set { this.ipAddress = value; this.RaisePropertyChanged("IpAddress"); }
        }

        internal byte[] RawSubnetMask
        {
            get { return this.subnetMask; }
            set { this.subnetMask = value; this.RaisePropertyChanged("SubnetMask"); }
        }

        internal byte[] RawMacAddress1
        {
            get { return this.macAddress1; }
            set { this.macAddress1 = value; this.RaisePropertyChanged("MacAddress1"); }
        }

        internal byte[] RawMacAddress2
        {
            get { return this.macAddress2; }
            set { this.macAddress2 = value; this.RaisePropertyChanged("MacAddress2"); }
        }

        internal uint RawModuleSerial
        {
            get { return this.moduleSerial; }
            set { this.moduleSerial = value; this.RaisePropertyChanged("ModuleSerial"); }
        }

        internal int RawUseDhcp
        {
            // Convert maps false and true to 0 and 1; when writing, any nonzero int becomes true.
            get { return Convert.ToInt32(this.useDhcp); }
            set { this.useDhcp = Convert.ToBoolean(value); this.RaisePropertyChanged("UseDhcp"); }
        }

        internal byte[] RawDefaultGateway
        {
            get { return this.defaultGateway; }
            set { this.defaultGateway = value; this.RaisePropertyChanged("DefaultGateway"); }
        }

        [Browsable(false)]
        internal uint[] TerminalConnectionsForCompair
        {
            // The getter is private, so the setter is the only outside access; IsRebooted reads
            // the backing field.
            private get { return this.terminalConnectionsForCompair; }
            set { this.terminalConnectionsForCompair = value; }
        }

        /// <summary>
        /// 上書きされているか
        /// </summary>
        [Browsable(false)]
        public bool Overrided
        {
            // Goes through ChangedProperty so that the lazily created list exists before Count is
            // read.
            get { return this.ChangedProperty.Count != 0; }
        }

        /// <summary>
        /// Profinet設定が上書きされているかの判定用の文字列
        /// </summary>
        [Browsable(false)]
        public List<string> ChangedProperty
        {
            get
            {
                // Covers both the null left by InitializeFields and the null after
                // deserialization, since the field is not serialized.
                if (this.changedProperty == null)
                {
                    this.changedProperty = new List<string>();
                }
                return this.changedProperty;
            }
        }

        /// <summary>
        /// Profinet設定が上書きされた値の記録を行うかの判定用フラグ
        /// </summary>
        [Browsable(false)]
        public bool CanResist
        {
            get { return this.canResist; }
            set { this.canResist = value; }
        }

        /// <summary>
        /// 表示用変更通知メソッド。
        /// </summary>
        /// <param name="sender">処理を発生したオブジェクト</param>
        /// <param name="e">イベント引数</param>
        protected override void InternalRaisePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Records the name before the base class handles the notification.
            this.ResistName(e.PropertyName);
            base.InternalRaisePropertyChanged(sender, e);
        }

        protected override bool CompareForUpdate(Type type, object oldValue, object newValue)
        {
            // uint[] values are compared by content rather than by reference: two nulls are equal,
            // a null and a non-null are not, and otherwise SequenceEqual decides. All other types
            // go to the base comparison.
            if (type == typeof(uint[]))
            {
                if (oldValue == null && newValue == null)
                {
                    return true;
                }
                if (oldValue == null && newValue != null)
                {
                    return false;
                }
                if (oldValue != null && newValue == null)
                {
                    return false;
                }
                uint[] src1 = oldValue as uint[];
                uint[] src2 = newValue as uint[];
                // SequenceEqual requires the same length and the same elements in order, so {1, 2}
                // and {1, 2, 0} differ.
                return src1.SequenceEqual(src2);
            }
            return base.CompareForUpdate(type, oldValue, newValue);
        }

        /// <summary>
        /// シリアライズ中に呼ばれるメソッド。
        /// </summary>
        /// <param name="context">シリアライズのコンテキスト</param>
        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            // Owner is cleared only while an external-data stream is written, and OnSerialized
            // restores it, so the pair must stay together.
            if (SerializationUsage.ExternalData == SerializationContextHelper.ConvertToUsage(context)
                && this.InnerSettings != null)
            {
                this.InnerSettings.Owner = null;
            }
        }

        /// <summary>
        /// シリアライズ後に呼ばれるメソッド。
        /// </summary>
        /// <param name="context">シリアライズのコンテキスト</param>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            if (SerializationUsage.ExternalData == SerializationContextHelper.ConvertToUsage(context)
                && this.InnerSettings != null)
            {
                this.InnerSettings.Owner = this;
            }
        }

        /// <summary>
        /// デシリアライズ前に呼ばれるメソッド。
        /// </summary>
        /// <param name="context">シリアライズのコンテキスト</param>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            // Runs before the stored field values are applied, so fields missing from the stream
            // keep these defaults.
            this.InitializeFields();
        }

        /// <summary>
        /// デシリアライズ後に呼ばれるメソッド。
        /// </summary>
        /// <param name="context">シリアライズのコンテキスト</param>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            if (this.InnerSettings != null)
            {
                this.InnerSettings.Owner = this;
            }

            // Recording starts only after loading finishes, so values applied during
            // deserialization are not counted as changes.
            this.canResist = true;
        }

        /// <summary>
        /// 変更の記録をする。
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        private void ResistName(string propertyName)
        {
            if (this.canResist)
            {
                // Each name is added once, whatever the number of changes.
                if (!this.ChangedProperty.Contains(propertyName))
                {
                    this.ChangedProperty.Add(propertyName);
                }
            }
        }

        /// <summary>
        /// <para>Profinetの再起動が必要であるか判断をする。</para>
        /// <para>DeepCopyは行わないので、利用目的以外では使わないこと。</para>
        /// </summary>
        /// <returns>再起動が必要であるときはtrue</returns>
        public bool IsRebooted()
        {
            // Throws InvalidOperationException when either array is null or has fewer than two
            // elements.
            this.ThrowIfInvalidTerminalConnections();

            // Only the first two elements are compared, and extra elements are ignored. Example:
            // {3, 5} against {3, 6} returns true, and {3, 5, 9} against {3, 5} returns false.
            return this.terminalConnections[0] != this.terminalConnectionsForCompair[0]
                || this.terminalConnections[1] != this.terminalConnectionsForCompair[1];
        }

        /// <summary>
        /// <para>IO設定に不整合がある場合は、例外をスローする。</para>
        /// </summary>
        /// <exception cref="InvalidOperationException">IO設定または比較用IO設定のサイズが不整合</exception>
        private void ThrowIfInvalidTerminalConnections()
        {
            if (this.terminalConnections == null
                || this.terminalConnections.Length < 2
                || this.terminalConnectionsForCompair == null
                || this.terminalConnectionsForCompair.Length < 2)
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// フィールドを初期化する。
        /// </summary>
        private void InitializeFields()
        {
            this.ipAddress = new byte[4];
            this.subnetMask = new byte[]{255, 255, 255, 0 };
            this.macAddress1 = new byte[6];
            this.macAddress2 = new byte[6];

            this.firmwareVersion = string.Empty;
            this.deviceName = String.Empty;

            this.terminalConnections = new uint[2];
            // Reset to null and recreated lazily by ChangedProperty; canResist false keeps
            // recording off until it is enabled.
            this.changedProperty = null;
            this.canResist = false;
            this.useDhcp = false;
            this.defaultGateway = new byte[4];
        }
    }
}
