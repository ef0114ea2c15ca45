/*
 * Holds the maintenance counters read from the controller (mode, count and raw words) plus notice
 * settings attached afterwards.
 */
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.LoggingData
{
    internal class MaintenanceLog
    {
        #region Constructor

        internal MaintenanceLog(uint mode, uint dcnt, uint[] data)
        {
            this.Mode = mode;
            this.DataCount = dcnt;
            this.Data = data;
        }

        #endregion Constructor

        #region Properties

        internal uint Mode { get; private set; }

        internal uint DataCount { get; private set; }

        internal uint[] Data { get; private set; }

        /// <summary>
        /// Set by the provider only on models supporting maintenance notification; otherwise it
        /// stays null.
        /// </summary>
        internal PickedSystemConfig NoticeInfo { get; set; }

        #endregion Properties
    }
}
