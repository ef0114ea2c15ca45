/*
 * Reads reference character strings into the existing items of the mark file's lookup list. The
 * feature-limit check throws InconsistentData if the feature is not supported. Each string
 * element's id is parsed and checked against the ids seen so far. It is then converted with
 * LookupListSetting.ConvertIdToIndex to the index of the item that receives the element's values.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.Definitions;
using LmCore.Xml.Parsers.Core;
using static LmCore.MarkingData.FunctionLimitKeys;
using static LmCore.Xml.Definitions.XFunctionSettingsDef;
using static LmCore.Xml.Parsers.Core.XMarkDataParseExtensionMethods;

namespace LmCore.Xml.Parsers
{
    internal class XReferenceCharacterStringsParser : XMarkDataParser
    {
        protected override void Parse(XElement element)
        {
            // 要素の存在有無をチェック
            if (element == null)
                return;

            // 制限ロック機能の確認
            if(Context.FuncLimChecker.IsNotSupported(FLK_FEATURE_V1300_1))
                throw XMarkDataParseError.InconsistentData.CreateException(element);

            var referenceStringDef = ReferenceCharacterStrings_ReferenceCharacterString;

            var referenceStringLoader = new ParsingElementLoader(element);
            referenceStringLoader.LoadCollection(referenceStringDef, ReferenceCharacterStrings_Id);
            referenceStringLoader.ValidateElements();

            // 参照文字列アイテムリストの取得
            var listItems = Context.MarkFile.LookupListSetting.ListItems;

            // 参照文字列番号の重複チェック用リスト
            var idList = new List<int>();

            // 参照文字列要素でループ
            var elements = referenceStringLoader.GetLoadedItems(referenceStringDef);
            foreach (var e in elements)
            {
                // 参照文字列要素内の参照文字列番号（アイテムリストのインデックス算出用）をパース
                var keyId = ParseListItemId(e, listItems);
                PreventDuplicateId(keyId, idList, e);

                // 参照文字列番号をもとに参照文字列アイテムリストインデックスを算出し、アイテムを取得
                var index = LookupListSetting.ConvertIdToIndex(keyId);
                // The item already exists in the list; it is updated in place, not added.
                var item = listItems[index];

                // 参照文字列解析
                using var sct = BeginParse(item);

                // 参照文字列要素の属性のパース
                sct.ParseAndSetValue(e, referenceStringDef);
            }
        }

        /// <summary>
        /// Uses the first list item only as the section's component so the Id attribute can be
        /// resolved, then returns the parsed id as an int; First throws if the list is empty.
        /// </summary>
        private int ParseListItemId(XElement element, IList<LookupListItem> listItems)
        {
            // ParsingElementResolver用のItem
            var item = listItems.First();

            using var sct = BeginParse(item);

            var idDef = ReferenceCharacterStrings_Id;
            var idAttr = ParsingElementResolver.FindAttribute(element, idDef);
            return (int)sct.Parse(idAttr, idDef);
        }
    }
}
