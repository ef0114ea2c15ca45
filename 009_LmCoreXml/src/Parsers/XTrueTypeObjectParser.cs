/*
 * Parses an XML element that describes a TrueType marking object into a new TrueTypeObject and
 * adds it to the given object group. Parsing happens inside a section opened on the new object.
 * The object number is read first, then the category children are loaded, checked for unknown
 * content and handed one by one to their section parsers. The object is added to the group only
 * after the section is disposed, so an exception during parsing leaves the group unchanged.
 */
using System.Xml.Linq;
using LmCore.MarkingData;
using LmCore.Xml.Definitions;
using LmCore.Xml.Parsers.Core;
using LmCore.Xml.Utilities;

namespace LmCore.Xml.Parsers
{
    /// <summary>
    /// 刻印オブジェクトのパーサーです。
    /// </summary>
    /// <remarks>
    /// <para>要素<paramref name="element"/>が刻印オブジェクト定義を表さない場合、
    /// もしくは、<paramref name="parameters"/>が適切でない場合は、
    /// <see cref="XMarkDataParseException"/>がスローされます。</para>
    /// <para><see cref="XTrueTypeObjectParser"/>は、
    /// u_objファイルおよびxml定義書から生成されたXML要素をパースする機能を提供します。</para>
    /// </remarks>
    internal class XTrueTypeObjectParser : XMarkObjectParser
    {
        public XTrueTypeObjectParser()
        {
        }

        /// <summary>
        /// <paramref name="targetGroup"/>に
        /// <paramref name="element"/>および<paramref name="parameters"/>に関連する機能を追加します。
        /// </summary>
        /// <param name="element">要素。</param>
        /// <param name="targetGroup">オブジェクトグループ。</param>
        /// <remarks>
        /// <paramref name="element"/>が<c>null</c>の場合は、本メソッドは何もしません。
        /// <paramref name="element"/>がオブジェクト定義に関するXML要素ではない場合、
        /// <see cref="XMarkDataParseException"/>(エラー種類:
        /// <see cref="XMarkDataParseError.UnknownData"/>)がスローされます。
        /// </remarks>
        protected override void Parse(XElement element, ObjectGroup targetGroup)
        {
            if (element == null)
                return;
            var data = new TrueTypeObject();
            using (var section = this.BeginParse(data, null))
            {
                this.ParseObjectNo(element, section);
                this.ParseCategories(element, section);
            }
            targetGroup.AddDirect(data);
        }

        private void ParseCategories(XElement element, XMarkDataParseSection sct)
        {
            var loader = new ParsingElementLoader(element);
            // All four categories have to be loaded before ValidateElements, otherwise their
            // elements would be rejected as unknown.
            loader.Load(XMarkObjectDef.General);
            loader.Load(XTrueTypeObjectDef.CharacterFormat);
            loader.Load(XMarkObjectDef.PositionRotation);
            loader.Load(XMarkObjectDef.LaserCorrection);
            loader.ValidateElements();
            // Each indexer call yields null for an absent optional category, and that null is
            // passed on to the section parser.
            this.ParseGeneral(loader[XMarkObjectDef.General], sct);
            this.ParseCharacterFormat(loader[XTrueTypeObjectDef.CharacterFormat], sct);
            this.ParsePositionRotation(loader[XMarkObjectDef.PositionRotation], sct);
            this.ParseLaserCorrection(loader[XMarkObjectDef.LaserCorrection], sct);
        }

        private void ParseCharacterFormat(XElement element, XMarkDataParseSection sct)
        {
            // A missing CharacterFormat element means nothing is read into the section here.
            if (element == null) return;
            var loader = new ParsingElementLoader(element);
            loader.Load(XTrueTypeObjectDef.CharacterFormat_GraphicTtdFile);
            // This runs before the value is read, so an unexpected child under CharacterFormat
            // throws before any value is set.
            loader.ValidateElements();
            sct.ParseAndSetValue(loader, XTrueTypeObjectDef.CharacterFormat_GraphicTtdFile, true);
        }
    }
}
