/*
 * A list of strings that uses DispatcherCollectionEx's default UI-dispatcher setup unchanged.
 */
namespace Navi.Utilities
{
    public class TickLabels : DispatcherCollectionEx<string>
    {
        public TickLabels() { }
    }

}
