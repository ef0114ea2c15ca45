/*
 * Carries no data, is allowed once per field and is not inherited, so only its presence on a field
 * matters.
 */
using System;

namespace LmCore.Utility
{
    /// <summary>
    /// オプション変更に係わらず変化しない機能制限設定の識別属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public sealed class ImmutableFunctionLimitAttribute : Attribute
    {
        public ImmutableFunctionLimitAttribute()
        {
            // Nothing to do.
        }
    }
}
