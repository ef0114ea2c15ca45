/*
 * Holds StartData and Count, both set internally; the constructor leaves them at null and zero.
 */
namespace Navi.Messaging
{
    internal class GetDataGridSortedDataItemsMessageArgs
    {
        public object StartData { get; internal set; }

        public int Count { get; internal set; }

        public GetDataGridSortedDataItemsMessageArgs()
        {
            // nop
        }
    }
}
