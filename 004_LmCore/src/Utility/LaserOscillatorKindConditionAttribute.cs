/*
 * Property marker with no data, allowed once per property and not inherited; its meaning comes
 * only from its presence.
 */
using System;

namespace LmCore.Utility
{
    /// <summary>
    /// レーザ発振器の種類を判定する属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed class LaserOscillatorKindConditionAttribute : Attribute
    {
        public LaserOscillatorKindConditionAttribute() : base()
        {
        }
    }
}
