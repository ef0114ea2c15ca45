/*
 * Property marker, inherited by overrides, that carries a true or false flag and has shared Yes,
 * No and Default instances. Equality and hashing use only that flag, so any two instances with the
 * same flag are equal, and IsDefaultAttribute is true whenever the flag is true.
 */
using System;

namespace LmCore.Utility
{
    /// <summary>
    /// 更新対象プロパティの判別を行う属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class TrackerUpdateTargetAttribute : Attribute
    {
        /// <summary>
        /// 初期化する
        /// </summary>
        public TrackerUpdateTargetAttribute(bool isTarget = true)
        {
            this.isTarget = isTarget;
        }

        /// <summary>
        /// 更新対象であるかを表す値を取得する
        /// </summary>
        public bool IsTarget
        {
            get { return this.isTarget; }
        }

        /// <summary>
        /// オブジェクトが等しいかどうかを判定する
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == this)
                return true;

            if (obj is TrackerUpdateTargetAttribute val)
                return val.isTarget == this.isTarget;

            return false;
        }

        /// <summary>
        /// 自身のハッシュコードを取得する
        /// </summary>
        public override int GetHashCode()
        {
            return this.isTarget.GetHashCode();
        }

        /// <summary>
        /// 属性のインスタンスが規定値の状態であるかどうかを判定する
        /// </summary>
        public override bool IsDefaultAttribute()
        {
            // Default is Yes, so a marker built with the constructor's default of true counts as a
            // default attribute.
            return this.Equals(Default);
        }

        /// <summary>
        /// 更新対象
        /// </summary>
        public static readonly TrackerUpdateTargetAttribute Yes = new TrackerUpdateTargetAttribute(true);

        /// <summary>
        /// 更新対象以外
        /// </summary>
        public static readonly TrackerUpdateTargetAttribute No = new TrackerUpdateTargetAttribute(false);

        /// <summary>
        /// 規定値
        /// </summary>
        public static readonly TrackerUpdateTargetAttribute Default = Yes;

        /// <summary>
        /// The initializer runs before the constructor body, which replaces it with the argument.
        /// </summary>
        private readonly bool isTarget = true;
    }
}
