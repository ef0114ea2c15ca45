/*
 * Bundles the arguments of one command with the laser marker it acts on, for CommandActionExecutor
 * to pass to ICommandAction.Execute; both values are set once in the constructor.
 */
namespace LmUtil.Core
{
    internal class CommandActionParameter
    {
        internal CommandActionParameter(
            string[] commandArgs, LmUtilLaserMarker targetMarker)
        {
            this.CommandArguments = commandArgs;
            this.TargetMarker = targetMarker;
        }

        internal string[] CommandArguments { get; private set; }
        internal LmUtilLaserMarker TargetMarker { get; private set; }
    }
}
