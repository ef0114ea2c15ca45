/*
 * Reads the usage from a StreamingContext, defaulting to LocalData when its Context is not a
 * SerializationContext.
 */
using System.Runtime.Serialization;

namespace LmCore.Utility
{
    public static class SerializationContextHelper
    {
        public static SerializationUsage ConvertToUsage(this StreamingContext context)
        {
            return !(context.Context is SerializationContext serializationContext)
                ? SerializationUsage.LocalData
                : serializationContext.Usage;
        }
    }
}
