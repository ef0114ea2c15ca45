/*
 * Shows only the board version fields that apply to a VersionInfo's board type; other objects get
 * null.
 */
using System.ComponentModel;

using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// 基板情報の変換クラスです。
    /// </summary>
    public class VersionInfoConverter : SortedPropertyConverter
    {
        /// <summary>
        /// 指定されたオブジェクトの値に対する動的なプロパティ表示を取得します。
        /// </summary>
        /// <param name="value">プロパティの表示情報を取得するときに使用するオブジェクトです。</param>
        /// <param name="properties">指定されたオブジェクトのプロパティコレクションです。</param>
        /// <param name="item">指定されたプロパティです。</param>
        /// <returns>動的プロパティ表示が適用されているプロパティ情報です。</returns>
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item)
        {
            var ret = true;

            var versionInfo = value as VersionInfo;
            if (versionInfo == null) return null;
            // MainRl78Ver and IoFpgaVer are listed only for an RL78 board, and MainMax10Ver only
            // for any other board type.
            if (item.Name == "MainRl78Ver"
                || item.Name == "IoFpgaVer")
            {
                ret = versionInfo.TerminfoBoardType == TerminfoBoardType.RL78;
            }
            else if (item.Name == "MainMax10Ver")
            {
                ret = versionInfo.TerminfoBoardType != TerminfoBoardType.RL78;
            }
            // Properties not named here get true, which lists them even if the original descriptor
            // was not browsable.
            return new DynamicDisplayDescriptor(item, ret);
        }
    }
}
