/*
 * Shows or hides point-irradiation preliminary-condition properties based on machine parameters
 * and service mode; values of other types get null. Laser frequency and pulse cycle exclude each
 * other, depending on whether the current machine defines laser frequencies. The minutes row
 * appears only in service mode, and every other property is shown.
 */
using System;
using System.ComponentModel;
using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// 点印予備条件コンバーター
    /// </summary>
    internal class PointIrradationCommandParameterConverter : SortedPropertyConverter
    {

        /// <summary>
        /// コンストラクター
        /// </summary>
        public PointIrradationCommandParameterConverter()
            : base()
        {
        }

        /// <inheritdoc/>
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(
            Object value,
            PropertyDescriptorCollection properties,
            PropertyDescriptor item)
        {
            if (!(value is PointIrradationCommandParameter))
            {
                return null;
            }

            var isBrowsable = true;
            if (item.Name == PointIrradationCommandParameter.LaserFrequencyPropName)
            {
                // Fetched from the shared editing context on each call; this converter does not
                // cache it.
                var machineParameters = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
                isBrowsable = machineParameters.IsDefinedLaserFrequencies;
            }
            else if (item.Name == PointIrradationCommandParameter.PulseCyclePropName)
            {
                var machineParameters = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
                isBrowsable = !machineParameters.IsDefinedLaserFrequencies;
            }
            else if (item.Name == PointIrradationCommandParameter.MinutesPropName)
            {
                var passwordProvider = ServiceLocator.Instance.GetService<ISystemReservedPasswordProvider>();
                // If the password provider service is missing, the minutes row is hidden rather
                // than shown.
                isBrowsable = passwordProvider?.IsServiceMode ?? false;
            }
            return new DynamicDisplayDescriptor(item, isBrowsable);
        }
    }
}
