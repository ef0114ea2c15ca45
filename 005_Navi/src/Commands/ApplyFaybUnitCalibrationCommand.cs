/*
 * Wraps caller-supplied execute and can-execute delegates as a marker command. Beyond the base
 * checks, it allows only Standby or InterlockOpen and tolerates any error type. After running, it
 * waits for the host's DockedNumber to rise before reporting completion.
 */
using Navi.Utilities;
using System;

namespace Navi.Commands
{
    /// <summary>
    /// FAYBユニットのキャリブレーション
    /// </summary>
    internal class ApplyFaybUnitCalibrationCommand
        : DelegatableMarkerOperationCommand
    {
        public ApplyFaybUnitCalibrationCommand(Action<ObservableHostStatus> execute, Predicate<ObservableHostStatus> canExecute)
            : base(true, execute, canExecute)
        {
            this.AllowableStatus = AllowableStatusType.None;
            this.AllowableMarkingStatus = new LmCore.Session.MarkingStatus[]
            {
                LmCore.Session.MarkingStatus.Standby,
                LmCore.Session.MarkingStatus.InterlockOpen,
            };

            this.ToAcceptAllErrorTypes();
        }
    }
}
