/*
 * Reports design-time use by reading LicenseManager.UsageMode, which equals Designtime while a
 * designer hosts the code.
 */
using System.ComponentModel;

namespace LmCore.Utility
{
    /// <summary>
    /// デザイナー上で読み込まれているかどうかを判定します。
    /// </summary>
    public static class DesignerLoadHelper
    {
        /// <summary>
        /// デザイナー上で実行されているかどうかを取得します。
        /// </summary>
        public static bool IsDesignerMode
        {
            get { return LicenseManager.UsageMode == LicenseUsageMode.Designtime; }
        }
    }
}
