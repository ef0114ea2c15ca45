using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XBasePositionConverter : XEnumConverter
    {
        /// <summary>
        /// The corner texts match those of the step-repeat anchor converters; each converter keeps
        /// its own list, so they don't clash.
        /// </summary>
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (BasePosition.Center, "Center");
            yield return (BasePosition.Bottom_left, "Bottom left");
            yield return (BasePosition.Bottom_right, "Bottom right");
            yield return (BasePosition.Top_left, "Top left");
            yield return (BasePosition.Top_right, "Top right");
            yield return (BasePosition.As_original_graphic, "As original graphic");
        }
    }
}
