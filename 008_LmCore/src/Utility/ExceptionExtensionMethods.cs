using System;

namespace LmCore.Utility
{
    /// <summary>
    /// Extension methods for exceptions.
    /// </summary>
    public static class ExceptionExtensionMethods
    {
        /// <summary>
        /// Finds the first exception of the given type: the exception itself, its inner
        /// exceptions, and the exceptions an <see cref="AggregateException"/> holds.
        /// </summary>
        /// <returns>The exception found, or null.</returns>
        public static T FindException<T>(this Exception ex) where T : Exception
        {
            if (ex == null)
            {
                return null;
            }
            if (ex is T found)
            {
                return found;
            }
            if (ex is AggregateException aggregate)
            {
                foreach (var inner in aggregate.InnerExceptions)
                {
                    var result = inner.FindException<T>();
                    if (result != null)
                    {
                        return result;
                    }
                }
                return null;
            }
            return ex.InnerException.FindException<T>();
        }
    }
}
