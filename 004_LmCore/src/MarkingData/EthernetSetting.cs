/*
 * Holds the marking device's network settings (IP address, subnet mask, default gateway, data and
 * command ports, and a MAC kept as raw bytes) for display and editing in a property grid. Beside
 * each address and port sits a ForCompair copy that callers assign directly, without change
 * notification. IsRebooted compares the current values against those copies to tell whether the
 * network setup must be applied again. Edits through the ordinary setters raise change
 * notifications, which InternalRaisePropertyChanged forwards to ResistName for recording while
 * CanResist is true. Validation adds a combined check of the two ports on top of the base rules.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;

using LmCore.Utility;
using LmData.Properties;

namespace LmCore.MarkingData
{
    /// <summary>
    /// イーサネットの設定。
    /// </summary>
    [Serializable()]
    [LocalizedDisplayName("EthernetSettingName")]
    [TypeConverter(typeof(EthernetConverter))]
    public class EthernetSetting : SettingBase, IChagedProperty
    {
        /// <summary>
        /// 表示順
        /// </summary>
        private enum DisplayOrder
        {
            /// <summary>
            /// These values feed PropertyOrder, so the grid lists IP first and MAC last.
            /// </summary>
            IP,
            SubnetMask,
            DefaultGateway,
            PortForPC,
            PortForCmd,
            MAC,
        }

        /// <summary>
        /// マーキング装置のIPアドレス。
        /// </summary>
        private IPAddress ip;

        /// <summary>
        /// マーキング装置のサブネットマスク
        /// </summary>
        private IPAddress subnetMask;

        /// <summary>
        /// マーキング装置のデフォルトゲートウェイ
        /// </summary>
        private IPAddress defaultGateway;

        /// <summary>
        /// Reference value for IsRebooted. It stays null until IPForCompair is assigned, and it is
        /// serialized along with the other fields.
        /// </summary>
        private IPAddress ipForCompair;

        private IPAddress subnetMaskForCompair;

        private IPAddress defaultGatewayForCompair;

        /// <summary>
        /// 変更されたプロパティを記録するか
        /// </summary>
        [NonSerialized]
        private bool canResist = false;

        /// <summary>
        /// PCからのデータ受信のためのポート番号
        /// </summary>
        private int pcPort;

        /// <summary>
        /// PCからのコマンド受信のためのポート番号
        /// </summary>
        private int cmdPort;

        /// <summary>
        /// 比較用のデータ受信ポート番号
        /// </summary>
        private int pcPortForCompair;

        /// <summary>
        /// Counterpart of cmdPort for IsRebooted. While it is left at 0, any nonzero cmdPort makes
        /// IsRebooted return true.
        /// </summary>
        private int cmdPortForCompair;

        /// <summary>
        /// The MAC is stored as a byte array, and that array is what gets serialized; the MAC
        /// property builds its PhysicalAddress from it.
        /// </summary>
        private byte[] macAddress;
        /// <summary>
        /// MAC アドレス。
        /// </summary>
        [NonSerialized]
        private readonly PhysicalAddress mac = PhysicalAddress.Parse("00-11-22-33-44-55");

        /// <summary>
        /// 変更されたプロパティ名一覧
        /// </summary>
        [NonSerialized]
        private List<string> changedProperty = new List<string>();

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="scope">スコープ</param>
        internal EthernetSetting(MarkingDataBase scope) : base(scope, SettingType.EthernetSetting)
        {
            ip = IPAddress.Parse(Constants.Default.IpAddressInit);
            subnetMask = IPAddress.Parse("255.255.255.0");
            // This all-zero default fits DefaultGateway, whose IPAddressValidation sets
            // AllowAllZero to true; IP and SubnetMask set it to false.
            defaultGateway = IPAddress.Parse("0.0.0.0");
            pcPort = Constants.Default.IpPortInit;
            cmdPort = 9094;
        }

        #region IChagedProperty

        /// <summary>
        /// 値に変更があるか？
        /// </summary>
        [Browsable(false)]
        public bool Overrided
        {
            get { return changedProperty.Count > 0; }
        }

        /// <summary>
        /// 変更されたプロパティ名一覧
        /// </summary>
        [Browsable(false)]
        public List<string> ChangedProperty
        {
            // This is the same list that ResistName appends to, so callers see additions at once.
            get { return changedProperty; }
        }

        /// <summary>
        /// 変更された要素の記録を行の有無
        /// </summary>
        [Browsable(false)]
        public bool CanResist
        {
            get { return canResist; }
            set { canResist = value; }
        }
        #endregion

        /// <summary>
        /// IPアドレス
        /// </summary>
        [TypeConverter(typeof(IpAddressConverter))]
        [IPAddressValidation(DenyReservedAddress = true, AllowAllZero = false)]
        [LocalizedCategoryName("CommunicationCat")]
        [PropertyOrder((int)DisplayOrder.IP)]
        [LocalizedDisplayName("ConstIPAddressName")]
        [LocalizedDescription("")]
        public IPAddress IP
        {
            get { return ip; }
            set
            {
                // No null or format check happens in the setter; the reference is stored as given.
                ip = value;
                RaisePropertyChanged("IP");
            }
        }

        /// <summary>
        /// 比較用のIPアドレス。
        /// </summary>
        [Browsable(false)]
        public IPAddress IPForCompair
        {
            get { return ipForCompair; }
            // Assigning a ForCompair value raises no change notification, so it never shows up in
            // ChangedProperty.
            set { ipForCompair = value; }
        }

        /// <summary>
        /// サブネットマスク
        /// </summary>
        [TypeConverter(typeof(IpAddressConverter))]
        [IPAddressValidation(IsSubnetMask = true, AllowAllZero = false)]
        [LocalizedCategoryName("CommunicationCat")]
        [PropertyOrder((int)DisplayOrder.SubnetMask)]
        [LocalizedDisplayName("ConstSubnetMaskName")]
        [LocalizedDescription("")]
        public IPAddress SubnetMask
        {
            get { return subnetMask; }
            set
            {
                subnetMask = value;
                RaisePropertyChanged("SubnetMask");
            }
        }

        /// <summary>
        /// 比較用のサブネットマスク。
        /// </summary>
        [Browsable(false)]
        public IPAddress SubnetMaskForCompair
        {
            get { return subnetMaskForCompair; }
            set { subnetMaskForCompair = value; }
        }

        /// <summary>
        /// デフォルトゲートウェイ
        /// </summary>
        [TypeConverter(typeof(IpAddressConverter))]
        [IPAddressValidation(DenyReservedAddress = true, AllowAllZero = true)]
        [LocalizedCategoryName("CommunicationCat")]
        [PropertyOrder((int)DisplayOrder.DefaultGateway)]
        [LocalizedDisplayName("ConstDefaultGatewayName")]
        [LocalizedDescription("")]
        public IPAddress DefaultGateway
        {
            get { return defaultGateway; }
            set
            {
                defaultGateway = value;
                RaisePropertyChanged("DefaultGateway");
            }
        }

        /// <summary>
        /// 比較用のデフォルトゲートウェイ。
        /// </summary>
        [Browsable(false)]
        public IPAddress DefaultGatewayForCompair
        {
            get { return defaultGatewayForCompair; }
            set { defaultGatewayForCompair = value; }
        }

        /// <summary>
        /// PCからのデータ受信ポート番号
        /// </summary>
        [LocalizedCategoryName("CommunicationCat")]
        [PropertyOrder((int)DisplayOrder.PortForPC)]
        [LocalizedDisplayName("EthernetPortName")]
        [LocalizedDescription("")]
        [PortValidation(typeof(int), "PortMin", "PortMax")]
        public int PcPort
        {
            get { return pcPort; }
            set
            {
                pcPort = value;
                RaisePropertyChanged("PcPort");
            }
        }

        /// <summary>
        /// 比較用のデータ受信ポート番号。
        /// </summary>
        [Browsable(false)]
        public int PcPortForCompair
        {
            get { return pcPortForCompair; }
            set { pcPortForCompair = value; }
        }

        /// <summary>
        /// PCからのコマンド受信ポート番号
        /// </summary>
        [LocalizedCategoryName("CommunicationCat")]
        [PropertyOrder((int)DisplayOrder.PortForCmd)]
        [LocalizedDisplayName("LPCommandPortName")]
        [LocalizedDescription("")]
        [PortValidation(typeof(int), "PortMin", "PortMax")]
        public int CmdPort
        {
            get { return cmdPort; }
            set
            {
                cmdPort = value;
                RaisePropertyChanged("CmdPort");
            }
        }

        /// <summary>
        /// 比較用のコマンド受信ポート番号。
        /// </summary>
        [Browsable(false)]
        public int CmdPortForCompair
        {
            get { return cmdPortForCompair; }
            set { cmdPortForCompair = value; }
        }

        /// <summary>
        /// マーキング装置のMAC(ネットワークに接続された機器固有のアドレス)
        /// </summary>
        [TypeConverter(typeof(PhysicalAddressConverter))]
        [ReadOnly(true)]
        [LocalizedCategoryName("CommunicationCat")]
        [PropertyOrder((int)DisplayOrder.MAC)]
        [LocalizedDisplayName("ConstMACAddressName")]
        [LocalizedDescription("")]
        public PhysicalAddress MAC
        {
            get
            {
                // With no stored bytes, which is the case for a new instance, the getter returns
                // PhysicalAddress.None instead of null; otherwise each read builds a new
                // PhysicalAddress from the bytes.
                if (macAddress == null)
                {
                    return PhysicalAddress.None;
                }

                return new PhysicalAddress(macAddress);
            }
            set
            {
                // Only the bytes are kept. A null value throws on GetAddressBytes before anything
                // is stored or recorded. ReadOnly(true) limits editing in the grid, not assignment
                // from code.
                macAddress = value.GetAddressBytes();
                RaisePropertyChanged("MAC");
            }
        }

        /// <summary>
        /// テキスト表現を返す。
        /// </summary>
        /// <returns>テキスト表現。</returns>
        public override string ToString()
        {
            return string.Empty;
        }

        /// <summary>
        /// Propertyチェンジイベント時の処理内容を指定する。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void InternalRaisePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.ResistName(e.PropertyName);
            base.InternalRaisePropertyChanged(sender, e);
        }

        /// <summary>
        /// 対象のプロパティ名を記録するかを判定する。
        /// </summary>
        /// <param name="name">プロパティ名</param>
        private void ResistName(string name)
        {
            if (canResist && !changedProperty.Contains(name))
            {
                changedProperty.Add(name);
            }
        }

        /// <summary>
        /// 独自ルールにより、設定の妥当性を確認する。
        /// </summary>
        /// <param name="changedObject">ルート要素、もしくは下位へ波及する連鎖のための変更要素</param>
        /// <param name="propertyName">プロパティ名</param>
        protected override void DoValidateInstance(object changedObject, string propertyName)
        {
            // Base validation runs first and the two-port check second, so the port errors are set
            // after whatever the base recorded.
            base.DoValidateInstance(changedObject, propertyName);
            this.ValidatePortComplex();
        }

        /// <summary>
        /// CmdPort, PcPort の、上限・下限を検証して、エラー項目を記録する。
        /// </summary>
        private void ValidatePortComplex()
        {
            (string error1, string error2) = PortValidator.ValidatePortComplex(this.CmdPort, this.PcPort);
            // The tuple from PortValidator.ValidatePortComplex, computed from CmdPort and PcPort
            // together, is handed to SetInstanceError as two entries.
            this.SetInstanceError(error1, error2);
        }

        /// <summary>
        /// ホスト、もしくは機器の設定のしなおしが必要かのチェック
        /// </summary>
        /// <returns>設定の見直しが必要か</returns>
        public bool IsRebooted()
        {
            // Returns true as soon as any address or port differs from its ForCompair copy. For
            // example, with only ip changed from its saved copy, the first comparison fails and
            // the rest are not checked. The MAC is not part of the check.
            return (AddressHelper.Compare(this.ip, this.ipForCompair) == false)
                || (AddressHelper.Compare(this.subnetMask, this.subnetMaskForCompair) == false)
                || (AddressHelper.Compare(this.defaultGateway, this.defaultGatewayForCompair) == false)
                || (this.pcPort != this.pcPortForCompair)
                || (this.cmdPort != this.cmdPortForCompair);
        }

        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // The non-serialized list is rebuilt and recording enabled, while the ForCompair
            // values come back from the stored data because they are serialized.
            changedProperty = new List<string>();
            this.CanResist = true;
        }
    }

}
