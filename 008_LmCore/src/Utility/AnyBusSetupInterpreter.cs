/*
 * Copies the applied Anybus module configuration held in one AnybusSetup value into a
 * ProfinetSetting or an EtherNetIpSetting. The constructor stores the source. Each Take method
 * fills its target only when the target and the source are both present and the source's type
 * field matches: 1 for TakeProfinet, 2 for TakeEtherNetIp. Otherwise the target is left untouched.
 * Fixed-size byte fields go through GetBytes, which pads or truncates them to a set length.
 */
using System;
using LmCore.MarkingData;
using VeltaLor;

namespace LmCore.Utility
{
    internal class AnybusSetupInterpreter
    {
        private readonly AnybusSetup? _source;

        internal AnybusSetupInterpreter(AnybusSetup source)
        {
            _source = source;
        }

        internal void TakeProfinet(ProfinetSetting? setting)
        {
            if (setting == null)
                return;
            if (_source == null)
                return;
            var appliedData = _source.Value;
            if (1 != appliedData.type)
                return;

            var mac1 = GetBytes(appliedData.mac1, 6);
            var mac2 = GetBytes(appliedData.mac2, 6);
            var nameBytes = GetBytes(appliedData.name, 0xF0);
            // The 240-byte name buffer is decoded as ASCII and its trailing NUL padding is
            // trimmed, so a short name such as "dev" followed by zeros yields "dev".
            var name = EncodingBox.ASCII.GetString(nameBytes, 0, nameBytes.Length)?.TrimEnd('\0') ?? string.Empty;
            var softwareVersion = string.Empty;
            // With fewer than two version bytes, FirmwareVersion stays an empty string instead of
            // a formatted major and minor value.
            if (null != appliedData.ver && 2 <= appliedData.ver.Length)
            {
                byte major = appliedData.ver[0]; //!< Firmware version (major)
                byte minor = appliedData.ver[1]; //!< Firmware version (minor)
                softwareVersion = VersionFormatter.GetInstance().Format(major, minor, null, null);
            }
            setting.FirmwareVersion = softwareVersion;

            setting.RawIpAddress = appliedData.ip;
            setting.RawSubnetMask = appliedData.subnet;
            setting.RawDefaultGateway = appliedData.gateway;
            setting.RawModuleSerial = appliedData.manufacturer;
            setting.RawUseDhcp = appliedData.dhcp;
            setting.RawMacAddress1 = mac1;
            setting.RawMacAddress2 = mac2;
            setting.DeviceName = name;
        }

        internal void TakeEtherNetIp(EtherNetIpSetting? setting)
        {
            if (setting == null)
                return;
            if (_source == null)
                return;
            var appliedData = _source.Value;
            if (2 != appliedData.type)
                return;

            var mac = GetBytes(appliedData.mac, 6);
            // Any nonzero dhcp byte counts as enabled; only 0 disables.
            var dhcpEnable = appliedData.dhcp == 0 ? SettingEnableType.Disable : SettingEnableType.Enable;

            setting.IsUseDhcpServer = dhcpEnable;
            setting.FirmwareVersion = appliedData.ver;
            setting.RawIpAddress = appliedData.ip;
            setting.RawSubnetMask = appliedData.subnet;
            setting.RawDefaultGateway = appliedData.gateway;
            setting.RawModuleSerial = appliedData.manufacturer;
            setting.RawMacAddress = mac;
            setting.SerialNumber = appliedData.serial;
            setting.InputDataSize = appliedData.in_size;
            setting.OutputDataSize = appliedData.out_size;
        }

        /// <summary>
        /// Returns a new array of exactly dstByteCount bytes. A null source gives all zeros. A
        /// 4-byte source copied into 6 bytes fills the first 4 and leaves 2 zero bytes, and a
        /// longer source is cut off at dstByteCount.
        /// </summary>
        private byte[] GetBytes(Array? source, int dstByteCount)
        {
            byte[] destination = new byte[dstByteCount];
            if (source != null)
            {
                var srcByteSize = Buffer.ByteLength(source); // fieldがskipされることがあるので実況サイズを求めなければならない
                Buffer.BlockCopy(source, 0, destination, 0, Math.Min(srcByteSize, dstByteCount));
            }
            return destination;
        }
    }
}
