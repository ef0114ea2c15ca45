/*
 * Reads the barcode type attribute of a barcode element, gets the matching parser from a factory
 * shared by all selectors, and lets it parse the element into the target group with the current
 * context.
 */
using System;
using System.Xml.Linq;
using LmCore.MarkingData;
using LmCore.Xml.Definitions.Barcode;
using LmCore.Xml.Parsers.Core;

namespace LmCore.Xml.Parsers.Barcode
{
    internal class XBarcodeObjectParserSelector : XMarkObjectParser
    {
        protected override void Parse(XElement element, ObjectGroup targetGroup)
        {
            if (element == null)
            {
                return;
            }

            var kind     = this.ParseKind(element);
            var obj      = Factory.Create(kind);

            obj.Parse(this.Context, element, targetGroup);
        }

        private BarcodeKind ParseKind(XElement element)
        {
            var def       = XBarcodeObjectDef.Type;
            var attribute = ParsingElementResolver.FindAttribute(element, def);

            // The enum type comes from the property of ITFCodeObject named by the def; a missing
            // attribute makes ParseEnumCore throw.
            return (BarcodeKind)this.ParseEnum(attribute, typeof(ITFCodeObject), def);
        }

        private static readonly XBarcodeObjectParserFactory Factory = new XBarcodeObjectParserFactory();
    }
}
