/*
 * Property marker with no data and no inheritance; its meaning lies only in its presence.
 */
using System;

namespace LmCore.Utility
{
    /// <summary>
    /// 保存対象外の属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed class WithoutSaveAttribute : Attribute
    {
        public WithoutSaveAttribute() : base() { }
    }
}
