/*
 * Wraps caller-supplied delegates that apply a power correction. Beyond the base checks, the
 * command allows only Standby or InterlockOpen, tolerates any error type, and waits for the host's
 * DockedNumber to rise before reporting completion.
 */
using Navi.Utilities;
using System;

namespace Navi.Commands
{
    /// <summary>
    /// パワー補正値の適用
    /// </summary>
    internal class ApplyPowerCorrectionCommand
        : DelegatableMarkerOperationCommand
    {
        public ApplyPowerCorrectionCommand(Action<ObservableHostStatus> execute, Predicate<ObservableHostStatus> canExecute)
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
