using System.Xml.Linq;
using LmCore.Xml.Definitions;
using LmCore.Xml.Parsers.Core;

namespace LmCore.Xml.Parsers
{
    /// <summary>
    /// Reads the function settings: counters, expiry times, lots, reference character strings,
    /// registered characters and external offsets, each by its own parser.
    /// </summary>
    internal class XFunctionSettingsParser : XMarkDataParser
    {
        /// <summary>
        /// One shared instance per parser type, as in the builder; the context is passed with each
        /// call.
        /// </summary>
        private static readonly XCounterParser CounterParser = new XCounterParser();
        private static readonly XExpiryTimeParser ExpiryTimeParser = new XExpiryTimeParser();
        private static readonly XLotParser LotParser = new XLotParser();
        private static readonly XReferenceCharacterStringsParser RefStringsParser = new XReferenceCharacterStringsParser();
        private static readonly XRegisteredCharactersParser RegCharParser = new XRegisteredCharactersParser();
        private static readonly XExternalOffsetsParser ExtOffsetParser = new XExternalOffsetsParser();

        protected override void Parse(XElement element)
        {
            if (element == null)
                return;

            var loader = new ParsingElementLoader(element);
            loader.Load(XFunctionSettingsDef.Counters);
            loader.Load(XFunctionSettingsDef.ExpiryTimes);
            loader.Load(XFunctionSettingsDef.Lot);
            loader.Load(XFunctionSettingsDef.ReferenceCharacterStrings);
            loader.Load(XFunctionSettingsDef.RegisteredCharacters);
            loader.Load(XFunctionSettingsDef.ExternalOffsets);
            loader.ValidateElements();

            // Sections are read in the order the builder writes them; each parser skips a
            // missing section.
            CounterParser.Parse(Context, loader[XFunctionSettingsDef.Counters]);
            ExpiryTimeParser.Parse(Context, loader[XFunctionSettingsDef.ExpiryTimes]);
            LotParser.Parse(Context, loader[XFunctionSettingsDef.Lot]);
            RefStringsParser.Parse(Context, loader[XFunctionSettingsDef.ReferenceCharacterStrings]);
            RegCharParser.Parse(Context, loader[XFunctionSettingsDef.RegisteredCharacters]);
            ExtOffsetParser.Parse(Context, loader[XFunctionSettingsDef.ExternalOffsets]);
        }
    }
}
