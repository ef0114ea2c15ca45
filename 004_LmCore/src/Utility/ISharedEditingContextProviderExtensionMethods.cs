/*
 * Reads and sets the current machine model in the shared editing context reached through a
 * provider. The name getter falls back to an empty string when the provider, context or name is
 * missing. Both lookups based on CurrentMachineParameters throw InvalidOperationException instead.
 */
using LmCore.MarkingData;
using System;

namespace LmCore.Utility
{
    public static class ISharedEditingContextProviderExtensionMethods
    {
        public static string GetCurrentMachineModelName(this ISharedEditingContextProvider provider)
        {
            return provider?.GetContext()?.CurrentMachineModelName ?? string.Empty;
        }

        // LmEdit2でセットすることを想定し、外部アセンブリからはセットしない
        internal static void SetCurrentMachineModelName(this ISharedEditingContextProvider provider, string modelName)
        {
            SharedEditingContext context = provider?.GetContext();
            if (null != context)
            {
                // A null name is stored as an empty string, matching what the getter returns for a
                // missing name; a missing provider or context makes the call do nothing.
                context.CurrentMachineModelName = modelName ?? string.Empty;
            }
        }

        public static MachineParameters GetCurrentMachineParameters(this ISharedEditingContextProvider provider)
        {
            var parameters = provider?.GetContext()?.CurrentMachineParameters;
            if (null == parameters) { throw new InvalidOperationException("編集中の機種名を設定していません。"); }
            return parameters;
        }

        public static string GetCurrentMachineModelNameForTools(this ISharedEditingContextProvider provider)
        {
            var parameters = provider?.GetContext()?.CurrentMachineParameters;
            if (null == parameters) { throw new InvalidOperationException("編集中の機種名を設定していません。"); }

            // The parameters must exist, but a null ModelNameForTools still gives an empty string.
            return parameters.ModelNameForTools ?? string.Empty;
        }
    }
}
