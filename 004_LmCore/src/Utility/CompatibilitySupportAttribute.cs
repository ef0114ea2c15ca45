/*
 * Declares a class marker with no members and no data, so its meaning comes only from being
 * present on a class.
 */
using System;

namespace LmCore.Utility
{
    /// <summary>
    /// 互換コードであることを識別するための属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class CompatibilitySupportAttribute : Attribute
    {
        public CompatibilitySupportAttribute()
        {
            // Nothing to do.
        }
    }
}
