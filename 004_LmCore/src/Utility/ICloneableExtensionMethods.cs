using System;

namespace LmCore.Utility
{
    public static class ICloneableExtensionMethods
    {
        /// <summary>
        /// Throws for a null source. A Clone result of another type fails the cast with
        /// InvalidCastException, and a null result throws InvalidOperationException.
        /// </summary>
        public static T CreateClone<T>(this ICloneable source)
            where T : ICloneable
        {
            ThrowIf.Null(source, nameof(source));

            // throws InvalidCastException ...
            var model = (T)source.Clone();
            if (model == null)
            {
                // not have "public new object Clone()".
                throw new InvalidOperationException($"Failed to clone as {typeof(T)}");
            }
            return model;
        }

        /// <summary>
        /// Clones the source as its own static type, so the type argument can be inferred.
        /// </summary>
        public static T CreateClone<T>(this T source)
            where T : ICloneable
        {
            return CreateClone<T>((ICloneable)source);
        }
    }
}
