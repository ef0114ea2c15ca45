/*
 * Turns the raw fields of an error log entry into display text. A numeric error type becomes
 * either a localized name or a fixed English label. A code pair is reduced to its main error code
 * and then turned into a code string or a message through StringHelper. Undefined type values fall
 * back to a placeholder or an empty string.
 */
using System;
using LmCore.Exceptions;
using LmData.Properties;
using LmCore.Utility;

namespace LmCore.LoggingData
{
    internal static class ErrorLogFormatter
    {
        internal static string TypeToDisplayName(byte type)
        {
            // Any byte from 0 to 255 is accepted; a value not declared in ErrorType returns the
            // unknown-name resource instead of a display name.
            var enumValue = (int)type;
            if (!Enum.IsDefined(typeof(LaserMarkerException.ErrorType), enumValue))
            {
                // Unknown value.
                return Resources.UnKnownName;
            }

            // Defined value.
            return EnumHelper.GetDisplayName((LaserMarkerException.ErrorType)enumValue);
        }

        internal static string TypeToFixedName(byte type)
        {
            var enumValue = (int)type;
            if (!Enum.IsDefined(typeof(LaserMarkerException.ErrorType), enumValue))
            {
                // Unknown value.
                return string.Empty;
            }

            // Defined value.
            switch ((LaserMarkerException.ErrorType)enumValue)
            {
                case LaserMarkerException.ErrorType.Fatal:
                case LaserMarkerException.ErrorType.Critical:
                case LaserMarkerException.ErrorType.Error:
                    return "Alarm";
                case LaserMarkerException.ErrorType.Warning:
                    return "Warning";

                case LaserMarkerException.ErrorType.None:
                case LaserMarkerException.ErrorType.Information:
                default:
                    return string.Empty;
            }
        }

        internal static string FormatCode(short code, short subCode)
        {
            // Mainで格納されていると想定されているので、コードをMainかSubかでフィルタリングしない.
            var mainErrCode = StringHelper.GetMainErrorCode(code);
            // subCode is cast from short to uint, so a negative value wraps; for example -1
            // becomes 4294967295.
            return StringHelper.GetDisplayErrorCode(mainErrCode, (uint)subCode);
        }

        internal static string FormatMessage(short code, short subCode)
        {
            // Mainで格納されていると想定されているので、コードをMainかSubかでフィルタリングしない.
            var mainErrCode = StringHelper.GetMainErrorCode(code);
            return StringHelper.GetErrorMessage(mainErrCode, (uint)subCode);
        }
    }
}
