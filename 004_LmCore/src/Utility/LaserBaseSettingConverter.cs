/*
 * Decides which laser base-condition properties the property grid shows, using the setting's own
 * flags, its parent marking file and the current machine parameters. It returns null when the
 * value is not a LaserBaseSetting, or when it has no parent marking file with a General section.
 * Each property listed below gets a visibility computed from these sources, and every other
 * property is shown.
 */
using System;
using System.ComponentModel;
using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// レーザー基本条件設定コンバーター
    /// </summary>
    internal class LaserBaseSettingConverter : SortedPropertyConverter
    {
        /// <summary>
        /// コンストラクター
        /// </summary>
        public LaserBaseSettingConverter() : base()
        {
        }

        /// <inheritdoc/>
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(
            Object value,
            PropertyDescriptorCollection properties,
            PropertyDescriptor item)
        {
            var data = value as LaserBaseSetting;
            if (data == null)
            {
                return null;
            }

            // The seamless-loop rules below depend on the parent marking file, so without one the
            // converter gives no descriptor at all.
            var parent = data.GetParent<MarkingFile>();
            if (parent == null || parent.General == null)
            {
                return null;
            }

            var isBrowsable = true;
            if (item.Name == LaserBaseSetting.StartPointBarcodePropName
                || item.Name == LaserBaseSetting.EndPointBarcodePropName)
            {
                // Start and end barcodes show only when point-detail barcode is on and seamless
                // looping is not in effect. For example, PointDetailBarcode true, a file that
                // allows seamless looping and IsSeamlessLoop true make isAllowedToSet true, which
                // hides both rows.
                var isAllowedToSet = parent.AllowSeamlessLoop() && data.IsSeamlessLoop;
                isBrowsable = data.PointDetailBarcode && !isAllowedToSet;
            }
            else if (item.Name == LaserBaseSetting.LaserFrequencyPropName)
            {
                // Laser frequency and pulse cycle 3 exclude each other: frequency shows when the
                // machine defines laser frequencies, and pulse cycle 3 shows when it does not.
                var machineParameters = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
                isBrowsable = machineParameters.IsDefinedLaserFrequencies;
            }
            else if (item.Name == LaserBaseSetting.PulseCycle3PropName)
            {
                var machineParameters = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
                isBrowsable = !machineParameters.IsDefinedLaserFrequencies;
            }
            else if (item.Name == LaserBaseSetting.PulseWidthPropName)
            {
                var machineParameters = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
                isBrowsable = machineParameters.IsDefinedArrayOfPulseWidth;
            }
            else if (item.Name == LaserBaseSetting.IsSeamlessLoopPropName)
            {
                isBrowsable = MarkingFileExtensionMethods.AllowSeamlessLoop(parent);
            }
            else if (item.Name == LaserBaseSetting.StartPointPropName
                     || item.Name == LaserBaseSetting.EndPointPropName
                     || item.Name == LaserBaseSetting.PrepRunPropName
                     || item.Name == LaserBaseSetting.PointDetailBarcodePropName)
            {
                // These four rows are hidden only when the file allows seamless looping and the
                // setting has it turned on.
                isBrowsable = !MarkingFileExtensionMethods.AllowSeamlessLoop(parent) || !data.IsSeamlessLoop;
            }
            else if (item.Name == LaserBaseSetting.MarkingEnergyThresholdMaxPropName)
            {
                // The threshold max and min rows each take their visibility from a helper lookup
                // on the MarkingEnergyThresholdEnable value.
                isBrowsable =
                    MarkingEnergyThresholdEnableTypeHelper.GetMax(data.MarkingEnergyThresholdEnable);
            }
            else if (item.Name == LaserBaseSetting.MarkingEnergyThresholdMinPropName)
            {
                isBrowsable =
                    MarkingEnergyThresholdEnableTypeHelper.GetMin(data.MarkingEnergyThresholdEnable);
            }
            return new DynamicDisplayDescriptor(item, isBrowsable);
        }
    }
}
