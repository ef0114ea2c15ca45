/*
 * Maps the five TwoDimCodeQuietZoneFill values to XML text. The factory finds this class by its
 * name, which is built from the enum's name.
 */
using LmCore.MarkingData;
using LmCore.Xml.EnumConverters.Core;
using System;
using System.Collections.Generic;

namespace LmCore.Xml.EnumConverters
{
    internal class XTwoDimCodeQuietZoneFillConverter : XEnumConverter
    {
        protected override IEnumerable<(Enum value, string text)> GetStandardValues()
        {
            // None is written as "Marking OFF" rather than as its member name.
            yield return (TwoDimCodeQuietZoneFill.None, "Marking OFF");
            yield return (TwoDimCodeQuietZoneFill.LightModule, "Light modules");
            yield return (TwoDimCodeQuietZoneFill.Pattern1, "Pattern 1");
            yield return (TwoDimCodeQuietZoneFill.Pattern2, "Pattern 2");
            yield return (TwoDimCodeQuietZoneFill.Pattern3, "Pattern 3");
        }
    }
}
