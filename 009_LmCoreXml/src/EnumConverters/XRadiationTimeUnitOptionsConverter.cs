using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    /// <summary>
    /// Time unit texts are the short forms ms, s, min and h, identical to the enum names.
    /// </summary>
    internal class XRadiationTimeUnitOptionsConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            yield return (RadiationTimeUnitOptions.ms, "ms");
            yield return (RadiationTimeUnitOptions.s, "s");
            yield return (RadiationTimeUnitOptions.min, "min");
            yield return (RadiationTimeUnitOptions.h, "h");
        }
    }
}
