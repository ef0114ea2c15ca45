/*
 * Keeps the property grid's own visibility and read-only flags for EtherNet/IP settings, with one
 * exception. The IP address, subnet mask and default gateway become read-only while the DHCP
 * server setting is Enable. Values of other types get null.
 */
using System;
using System.ComponentModel;
using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// EtherNet/IP設定のコンバーター
    /// </summary>
    internal class EtherNetIpSettingConverter : SortedPropertyConverter
    {
        /// <inheritdoc/>
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(Object value, PropertyDescriptorCollection properties, PropertyDescriptor item)
        {
            var setting = value as EtherNetIpSetting;
            if (setting != null)
            {
                // Starting from the descriptor's current flags lets every property outside the
                // three address fields pass through unchanged.
                var isBrowsable = item.IsBrowsable;
                var isReadOnly = item.IsReadOnly;
                if (item.Name == EtherNetIpSetting.IpAddressPropName
                    || item.Name == EtherNetIpSetting.SubnetMaskPropName
                    || item.Name == EtherNetIpSetting.DefaultGatewayPropName)
                {
                    // DHCPサーバ使用しない場合のみ書き換え可能
                    isReadOnly = setting.IsUseDhcpServer == SettingEnableType.Enable;
                }
                return new DynamicDisplayDescriptor(item, isBrowsable, isReadOnly);
            }
            return null;
        }
    }
}
