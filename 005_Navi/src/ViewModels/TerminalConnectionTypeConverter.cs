/*
 * Converts TerminalConnectionType to and from display text, showing the Network value under the
 * name of the current network type. ConvertTo asks the base converter first and, for Network,
 * replaces the text with the display name of the static
 * TerminalConnectionViewModel.CurrentNetworkType. ConvertFrom reverses this by mapping any
 * ConnectionSettingPurpose display name back to Network.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

using LmCore.MarkerUnitInfo;
using LmCore.Utility;


namespace Navi.ViewModels
{
    /// <summary>
    /// <see cref="TerminalConnectionType"/>をコンバートします。
    /// </summary>
    public class TerminalConnectionTypeConverter : EnumDisplayNameConverter
    {
        /// <summary>
        /// <see cref="TerminalConnectionTypeConverter"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public TerminalConnectionTypeConverter()
        {
        }

        /// <summary>
        /// 指定した型の<see cref="TerminalConnectionTypeConverter"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="type">基になる型。</param>
        public TerminalConnectionTypeConverter(Type type) : base(type)
        {
        }
        /// <inheritdoc/>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object valueToConvert)
        {
            // Tested before the base converter so the text that ConvertTo produces for Network
            // converts back to Network. The ordinal match checks every ConnectionSettingPurpose
            // value, not only the current one, and unmatched strings fall through to the base
            // converter.
            if (typeof(string).IsInstanceOfType(valueToConvert))
            {
                var strValue = valueToConvert as string;

                var isNetwork = Enum.GetValues(typeof(ConnectionSettingPurpose)).Cast<ConnectionSettingPurpose>().Any(e => StringHelper.CompareOrdinal(e.GetDisplayName(), strValue));
                if (isNetwork)
                {
                    return TerminalConnectionType.Network;
                }
            }


            return base.ConvertFrom(context, culture, valueToConvert);
        }

        /// <inheritdoc/>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            var ret = base.ConvertTo(context, culture, value, destinationType);
            // Only string results for a TerminalConnectionType value are rewritten; IO and every
            // other conversion keep the base result.
            if (typeof(string).IsInstanceOfType(ret) && typeof(TerminalConnectionType).IsInstanceOfType(value))
            {
                var con = (TerminalConnectionType)value;

                if (TerminalConnectionType.Network == con)
                {
                    ret = TerminalConnectionViewModel.CurrentNetworkType.GetDisplayName();
                }
            }
            return ret;
        }


    }
}
