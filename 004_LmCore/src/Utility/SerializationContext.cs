/*
 * Holds the serialization usage passed through a StreamingContext; the parameterless constructor
 * sets LocalData.
 */
namespace LmCore.Utility
{
    public class SerializationContext
    {
        public SerializationContext()
        {
            Usage = SerializationUsage.LocalData;
        }

        public SerializationContext(SerializationUsage usage)
        {
            Usage = usage;
        }

        public SerializationUsage Usage { get; internal set; }
    }
}
