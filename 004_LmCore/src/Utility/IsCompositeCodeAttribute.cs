using System;

namespace LmCore.Utility
{

    /// <summary>
    /// 複合コードの属性
    /// </summary>
    public sealed class IsCompositeCodeAttribute : Attribute
    {
        /// <summary>
        /// 初期化する
        /// </summary>
        /// <param name="isComposite">複合コードであるかどうかを表す値</param>
        public IsCompositeCodeAttribute(bool isComposite = false)
        {
            // There is no AttributeUsage, so the defaults apply: any target, single use, inherited
            // by derived members.
            IsCompositeCode = isComposite;
        }

        /// <summary>
        /// 複合コードであるかどうかを表す値を取得する
        /// </summary>
        public bool IsCompositeCode { get; private set; }
    }
}
