/*
 * Property marker with no data, allowed once per property and not inherited.
 */
using System;

namespace LmCore.Utility
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed class ZModuleExistConditionAttribute : Attribute
    {
        public ZModuleExistConditionAttribute() : base()
        {
        }
    }
}
