using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.Conversion
{
    /// <summary>
    /// Gives a system reserve setting the initial values of a target model before a legacy
    /// backup's SYSTEM.INI is read into it: the model number of the model's machine parameters.
    /// </summary>
    internal sealed class SystemReserveInitializer
    {
        internal static SystemReserveInitializer Instance { get; } = new SystemReserveInitializer();

        private SystemReserveInitializer()
        {
        }

        /// <summary>
        /// Throws as MachineParameterProvider.GetOrFailByModelName does for an unknown model.
        /// </summary>
        internal void SetInitValues(string modelName, SystemReserveSetting systemReserve)
        {
            ThrowIf.Null(systemReserve, nameof(systemReserve));

            var machineParameters = MachineParameterProvider.GetInstance().GetOrFailByModelName(modelName);
            systemReserve.info_model = (int)machineParameters.ModelNumber;
        }
    }
}
