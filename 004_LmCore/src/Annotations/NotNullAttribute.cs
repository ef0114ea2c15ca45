using System;

namespace LmCore.Annotations
{
    /// <summary>
    /// Marks a member whose value is never null: implementations must not return null and callers
    /// must not assign it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property
        | AttributeTargets.Field | AttributeTargets.Delegate)]
    public sealed class NotNullAttribute : Attribute
    {
    }
}
