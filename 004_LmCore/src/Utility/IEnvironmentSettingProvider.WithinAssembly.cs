/*
 * Extension methods that resolve default font choices from an environment setting provider. They
 * fall back to fixed defaults when the provider is null or holds no value.
 */
using LmCore.MarkingData;

namespace LmCore.Utility
{
    internal static class IEnvironmentSettingProviderExtensionMethods
    {
        internal static EastAsianFontOptions GetDefaultEastAsianFontResolved(this IEnvironmentSettingProvider provider)
        {
            if (provider != null)
            {
                var font = provider.GetDefaultEastAsianFont();
                if (font.HasValue)
                {
                    return font.Value;
                }
            }
            return EastAsianFontOptions.Japanese;
        }

        public static int GetDefaultTextFontNumber(this IEnvironmentSettingProvider provider, MachineParameters machineParameters)
        {
            // machineParameters goes through ThrowIf.Null before the provider is asked, so it is
            // required even when the provider would supply the number.
            ThrowIf.Null(machineParameters, nameof(machineParameters));

            if (provider != null)
            {
                var number = provider.GetDefaultTextFontNumber();
                if (number.HasValue)
                {
                    return number.Value;
                }
            }
            // The fallback comes from the machine parameters: the initial font slot for text here,
            // and the initial barcode font slot for human-readable text below.
            return machineParameters.FontSlotNumberInitial;
        }

        public static int GetDefaultHumanReadableFontNumber(this IEnvironmentSettingProvider provider, MachineParameters machineParameters)
        {
            ThrowIf.Null(machineParameters, nameof(machineParameters));

            if (provider != null)
            {
                var number = provider.GetDefaultHumanReadableFontNumber();
                if (number.HasValue)
                {
                    return number.Value;
                }
            }
            return machineParameters.BarcodeFontSlotNumberInitial;
        }
    }
}
