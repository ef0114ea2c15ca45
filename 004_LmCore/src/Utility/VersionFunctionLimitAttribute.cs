using System;

namespace LmCore.Utility
{
    /// <summary>
    /// バージョンごとの機能制限を行う属性
    /// </summary>
    public sealed class VersionFunctionLimitAttribute : Attribute
    {
        /// <summary>
        /// 有効になるバージョン
        /// </summary>
        private string enableVersion;

        /// <summary>
        /// 初期化する
        /// </summary>
        /// <param name="key">有効になるバージョン</param>
        public VersionFunctionLimitAttribute(string key)
        {
            // Kept as the given string, unparsed. There is no AttributeUsage, so the defaults
            // apply: any target, single use, inherited.
            this.EnableVersion = key;
        }

        /// <summary>
        /// 有効になるバージョンを取得または設定する
        /// </summary>
        public string EnableVersion
        {
            get { return this.enableVersion; }
            private set { this.enableVersion = value; }
        }
    }
}
