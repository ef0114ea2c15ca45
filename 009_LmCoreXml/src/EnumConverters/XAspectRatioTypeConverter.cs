/*
 * Maps each AspectRatioType value to the fixed text that stands for it in XML, and supplies these
 * value/text pairs to the XEnumConverter base.
 */
using System;
using System.Collections.Generic;
using LmCore.Xml.EnumConverters.Core;
using LmCore.MarkingData;

// [CAUTION] IDE0130 を抑止した理由
// 名前空間が実際のディレクトリと異なっていても動くため。
#pragma warning disable IDE0130

namespace LmCore.Xml.EnumConverters
{
    /// <summary>
    ///  <see cref="AspectRatioType"/> 表現文字列コンバータ
    /// </summary>
    internal class XAspectRatioTypeConverter : XEnumConverter
    {
        #region XEnumConverter 抽象メソッド

        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            // The texts do not follow the enum names: FREE is written as "Height/Width" and
            // Default as "As original size".
            yield return (AspectRatioType.FREE, "Height/Width");
            yield return (AspectRatioType.WIDTH, "Width");
            yield return (AspectRatioType.HEIGHT, "Height");
            yield return (AspectRatioType.Default, "As original size");
        }

        #endregion
    }
}
