/*
 * Wraps caller-supplied power correction delegates. The command runs only in Standby, with no
 * extra status allowances and the default error rejection.
 */
using Navi.Utilities;
using System;

namespace Navi.Commands
{
    /// <summary>
    /// [パワー補正]
    /// パワー測定機を、コントロールとパワー補正機で併用する必要がある場合の、
    /// ロット毎の操作
    /// </summary>
    public class CorrectPowerCommand
        : DelegatableMarkerOperationCommand
    {
        public CorrectPowerCommand(Action<ObservableHostStatus> execute, Predicate<ObservableHostStatus> canExecute)
            : base(true, execute, canExecute)
        {
            this.AllowableStatus = AllowableStatusType.None;
            this.ToAllowStandbyOnly();
        }
    }
}
