/*
 * Stores the IP address and port of a connection target, for editing in a property grid and for
 * saving as XML. The address is held as an IPAddress for the grid and mirrored as text in
 * IpAddressText for the serializer; both paths update the same field through SetPropertyValue.
 * Defaults come from LmData constants. Equality compares public properties through
 * ComparingHelper, and the hash combines address and port.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Net.NetworkInformation;
using System.Xml.Serialization;

namespace LmCore.Utility
{
    /// <summary>
    /// IP接続先情報
    /// </summary>
    [Serializable, TypeConverter(typeof(SortedPropertyConverter)), XmlRoot("IpConnectionInfo")]
    public class IpConnectionInfo : ObservableObject, ICloneable
    {
        /// <summary>
        /// IPAddress.Parse throws on text it cannot parse, so the default constant must be a valid
        /// address or every construction fails.
        /// </summary>
        private IPAddress _ipAddress = IPAddress.Parse(LmData.Properties.Constants.Default.IpAddressInit);
        private int _ipPort = LmData.Properties.Constants.Default.IpPortInit;

        public IpConnectionInfo() { }

        /// <summary>
        /// IPアドレス
        /// </summary>
        [XmlIgnore, TypeConverter(typeof(IpAddressConverter))]
        [IPAddressValidation(DenyReservedAddress = true, AllowAllZero = false)]
        [PropertyOrder((int)DisplayOrder.IpAddress)]
        [LocalizedDisplayName("RES_IpAddressName")]	// [IPアドレス]
        [LocalizedDescription("")]
        public IPAddress IpAddress
        {
            get { return _ipAddress; }
            set { SetPropertyValue(value, ref _ipAddress); }
        }

        /// <summary>
        /// IPアドレス
        /// </summary>
        [XmlElement("IpAddress", Order = (int)DisplayOrder.IpAddress), Browsable(false)]
        public string IpAddressText
        {
            get { return IpAddress?.ToString() ?? string.Empty; }
            set
            {
                // Text that does not parse is ignored, which leaves the previous or default
                // address in place.
                if (IPAddress.TryParse(value, out IPAddress ipAddress))
                {
                    IpAddress = ipAddress;
                }
            }
        }

        /// <summary>
        /// IPポート番号
        /// </summary>
        [XmlElement("IpPort", Order = (int)DisplayOrder.IpPort)]
        [PortValidation(typeof(int), "PortMin", "PortMax")]
        [PropertyOrder((int)DisplayOrder.IpPort)]
        [LocalizedDisplayName("RES_IpPortName")]	// [ポート番号]
        [LocalizedDescription("")]
        public int IpPort
        {
            get { return _ipPort; }
            set { SetPropertyValue(value, ref _ipPort); }
        }

        /// <summary>
        /// クローンの生成
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The clone shares the IPAddress instance with the original; the port is copied.
            return MemberwiseClone() as IpConnectionInfo;
        }

        #region 標準メソッドのオーバーライド

        public static bool operator ==(IpConnectionInfo t1, IpConnectionInfo t2)
        {
            // Two nulls are equal and a single null is unequal; otherwise Equals decides.
            return ReferenceEquals(t1, t2) || ((null != t1) && (null != t2) && t1.Equals(t2));
        }
        public static bool operator !=(IpConnectionInfo t1, IpConnectionInfo t2) => (!(t1 == t2));

        public override bool Equals(object other)
        {
            if (other is IpConnectionInfo ipInfo)
            {
                return ComparingHelper.PublicInstancePropertiesEqual(this, ipInfo, null);
            }

            return false;
        }

        public override int GetHashCode()
        {
            return (_ipAddress.GetHashCode() ^ _ipPort.GetHashCode());
        }
        #endregion

        /// <summary>
        /// One index per property sets both the XML element order and the property grid order.
        /// </summary>
        private enum DisplayOrder
        {
            IpAddress = 0,
            IpPort = 1,
        }
    }
}
