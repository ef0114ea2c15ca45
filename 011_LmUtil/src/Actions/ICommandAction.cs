/*
 * Defines the contract for a command action: it runs with a parameter and returns a ResultInfo.
 */
using LmUtil.Core;

namespace LmUtil.Actions {
    internal interface ICommandAction {
        ResultInfo Execute(CommandActionParameter actionParameter);
    }
}
