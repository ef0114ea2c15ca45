/*
 * Builds one barcode object from an XML element and adds it to the target group. Kind must be set
 * first. Parse creates the object for that kind and an optional subtype, then opens a parse
 * section on it. With that section held in _section, it runs ParseObjectNo and then the subclass's
 * ParseCategories. The protected helpers all forward to _section, so they work only while
 * ParseCategories runs; outside that window _section is null.
 */
using System;
using System.Xml.Linq;
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.Definitions.Barcode;
using LmCore.Xml.Definitions.Core;
using LmCore.Xml.Parsers.Core;

namespace LmCore.Xml.Parsers.Barcode
{
    internal abstract class XBarcodeObjectParser : XMarkObjectParser
    {
        internal BarcodeKind Kind
        {
            set => this._kind = value;
        }

        protected override void Parse(XElement element, ObjectGroup targetGroup)
        {
            if (element == null)
            {
                return;
            }

            // Kind is write-only and nullable; a parser whose Kind was never assigned has no
            // object type to create.
            if (this._kind == null)
            {
                throw new NotImplementedException("Kindを設定してください");
            }

            var kind = this._kind.Value;

            var obj = this.CreateObj(element, kind);

            using (var section = this.BeginParse(obj))
            {
                try
                {
                    // Cleared in finally before the section is disposed, so a helper called after
                    // Parse fails at once instead of using a disposed section.
                    this._section = section;
                    this.ParseObjectNo(element);
                    this.ParseCategories(element);
                }
                finally
                {
                    this._section = null;
                }
            }

            // Reached only if parsing succeeded; on any exception the object is not added.
            targetGroup.AddDirect(obj);
        }

        // 仕様上、登録されている機能によって生成可否が決まるタイプ(例 : 一部のBarcodeType)はないので、
        // 機能がない場合は、ここで弾かれる。
        private BarcodeObject CreateObj(XElement element, BarcodeKind kind)
        {
            var subType = this.ParseSubType(element);
            if (!BarcodeObjectHelper.CanCreateNewObject(kind, subType, this.Context.FuncLimChecker))
            {
                // MEMO : 対象機能がゼロ、ないしは、特定のSubTypeに対応するすべての機能がゼロであるものと仮定する。
                throw XMarkDataParseExtensionMethods.CreateException(XMarkDataParseError.InconsistentData, element);
            }

            // MEMO : canCreateNewObjectでfalseにならない限り、withFuncLim: trueにしてもfalseにならない。
            return BarcodeObjectHelper.CreateNewObject(kind, subType, this.Context.FuncLimChecker,
                throwError: true);
        }

        // 共通　ここから

        protected abstract void ParseCategories(XElement element);

        protected virtual object ParseSubType(XElement element)
        {
            return null;
        }

        /// <summary>
        /// For subclasses to call after setting a value that makes other properties appear or
        /// disappear, so later lookups by name see the current set.
        /// </summary>
        protected void RefreshPropertyDescriptors()
        {
            this._section.RefreshPropertyDescriptors();
        }

        private void ParseObjectNo(XElement element)
        {
            this.ParseObjectNo(element, this._section);
        }

        protected void ParseAndSetValue(ParsingElementLoader loader, XPropertyDef def)
        {
            this._section.ParseAndSetValue(loader, def);
        }

        protected void ParseAndSetValue(ParsingElementLoader loader, XDefResolver resolver, XPropertyDef def)
        {
            this._section.ParseAndSetValue(loader, resolver, def);
        }

        protected void ParseGeneral(XElement element)
        {
            this.ParseGeneral(element, this._section);
        }

        protected void ParsePositionRotation(XElement element)
        {
            this.ParsePositionRotation(element, this._section);
        }

        protected void ParseLaserCorrection(XElement element)
        {
            this.ParseLaserCorrection(element, this._section);
        }

        /// <summary>
        /// Returns null, not an exception, when the section's component is not a TBarcodeType.
        /// </summary>
        protected TBarcodeType GetObj<TBarcodeType>()
            where TBarcodeType : BarcodeObject
        {
            return this._section.GetComponent<TBarcodeType>();
        }

        private LmCore.Xml.Parsers.Core.XMarkDataParser.XMarkDataParseSection _section;

        private BarcodeKind? _kind;
    }
}
