/*
 * Checks whether a value, given either as a string or as an IPAddress, is an acceptable IPv4 host
 * address or subnet mask, and builds the matching error texts from resource strings. Both
 * validators start from ConvertToAddress, which turns anything that is not IPv4 into null.
 * Validate rejects loopback and, when reserved ranges are denied, limits the first octet.
 * ValidateSubnetMask walks the bytes to require leading one bits followed only by zeros. The
 * message builders choose their range texts from the same two flags given to Validate.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace LmCore.Utility
{
    public static class IPv4AddressValidator
    {
        /// <summary>
        /// Any other input type, or a string that does not parse, fails. With denyReserved false,
        /// any parsed IPv4 address passes unless it is loopback.
        /// </summary>
        public static bool Validate(object obj, bool allowAllZero, bool denyReserved)
        {
            var address = ConvertToAddress(obj);

            if (address == null) return false;

            // This check runs before the denyReserved branch, so any 127.x.x.x address fails
            // whatever the flags are.
            if (IPAddress.IsLoopback(address)) return false;

            if (!denyReserved) return true;

            //allowAllZeroまたは、
            if (address.Equals(IPAddress.Any)) return allowAllZero;

            //0、127、224～255以外
            byte firstOctet = address.GetAddressBytes().ElementAtOrDefault(0);
            return 1 <= firstOctet && firstOctet <= 223;

        }

        public static bool ValidateSubnetMask(object obj, bool allowAllZero)
        {
            var address = ConvertToAddress(obj);

            if (address == null) return false;

            // An all-zero mask is decided by the flag before the byte walk, which would otherwise
            // accept it as all zeros.
            if (address.Equals(IPAddress.Any)) return allowAllZero;

            if (address.Equals(IPAddress.None)) return false;

            var bytes = address.GetAddressBytes();

            // isContinuousBig records whether every byte so far was 0xFF; prevalidate holds the
            // verdict after each byte.
            var isContinuousBig = true;
            var prevalidate = true;

            for (int i = 0; i < bytes.Length; i++)
            {
                switch (bytes[i])
                {
                    // A full byte is valid only when every earlier byte was also full.
                    case 0xFF:
                        prevalidate = isContinuousBig;
                        isContinuousBig = true;
                        break;
                    // A partial prefix byte must come right after full bytes, and it switches
                    // isContinuousBig off, so any later non-zero byte fails.
                    case 0x80:
                    case 0xC0:
                    case 0xE0:
                    case 0xF0:
                    case 0xF8:
                    case 0xFC:
                    case 0xFE:
                        prevalidate = isContinuousBig;
                        isContinuousBig = false;
                        break;
                    case 0x00:
                        prevalidate = true;
                        isContinuousBig = false;
                        break;
                    default:
                        prevalidate = false;
                        isContinuousBig = false;
                        break;
                }
                // The loop stops at the first bad byte, so prevalidate then holds false.
                if (!prevalidate) break;
            }

            return prevalidate;
        }

        public static string BuildErrorMessage(string propertyName, bool allowAllZero, bool denyReserved)
        {
            string minValue;
            string maxValue;
            if (!denyReserved)
            {
                minValue = LmData.Properties.Resources.ConstIPAddressMin;
                maxValue = LmData.Properties.Resources.ConstIPAddressMax;
            }
            else
            {
                minValue = LmData.Properties.Resources.ConstMarkerIPAddressMin;
                maxValue = LmData.Properties.Resources.ConstMarkerIPAddressMax;
            }

            if (allowAllZero && denyReserved)
            {
                return StringHelper.GetErrorMessage("E2017", propertyName,
                    minValue, maxValue
                    , LmData.Properties.Resources.ConstDefaultGatewayNone);
            }
            else
            {
                return StringHelper.GetErrorMessage("E2016", propertyName,
                    minValue, maxValue);
            }
        }

        public static string BuildErrorMessageForSubnetMask(string propertyName)
        {
            var minValue = LmData.Properties.Resources.ConstSubnetMaskMin;
            var maxValue = LmData.Properties.Resources.ConstSubnetMaskMax;

            return StringHelper.GetErrorMessage("E2018", propertyName,
                    minValue, maxValue);
        }

        private static IPAddress ConvertToAddress(object obj)
        {
            switch (obj)
            {
                case string s:
                    {
                        // IPv6 text parses successfully but is rejected by the family check on the
                        // next line.
                        if (!IPAddress.TryParse(s, out var address)) return null;
                        if (address.AddressFamily != AddressFamily.InterNetwork) return null;
                        return address;
                    }
                case IPAddress a:
                    if (a.AddressFamily != AddressFamily.InterNetwork) return null;
                    return a;
            }

            // Any other type ends here with null, including a null object, since type patterns do
            // not match null.
            return null;
        }
    }
}
