/*
 * Terminal roles: stateless, input, output, unused, or none.
 */
namespace Navi.ViewModels
{
    public enum TerminalType
    {
        Stateless,
        Input,
        Output,
        Unused,
        None,
    }
}
