/*
 * Reads the registered-characters function settings from XML into the mark file's Rank setting. It
 * reads the input method value first, then each registration table, and within each table each
 * registered character. At every level a ParsingElementLoader loads the expected children and
 * validates them before any value is parsed. Table ids and character ids are checked against
 * ranges taken from the current setting and checked for duplicates under their parent.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using LmCore.MarkingData;
using LmCore.Xml.Definitions;
using LmCore.Xml.Definitions.Core;
using LmCore.Xml.Parsers.Core;

namespace LmCore.Xml.Parsers
{
    /// <summary>
    /// 逐次打刻文字の情報を読み込む機能を提供します。
    /// </summary>
    internal class XRegisteredCharactersParser : XMarkDataParser
    {
        #region 非公開メソッド
        /// <summary>
        /// XMLからデーターを読み込ます。
        /// </summary>
        /// <param name="element">XML上の逐次打刻文字機能を表すノード。存在しない場合は<see langword="null"/>を指定してください。</param>
        protected override void Parse(XElement element)
        {
            // A missing element leaves the Rank setting untouched.
            if (element == null)
            {
                return;
            }

            var elements = new ParsingElementLoader(element);
            elements.Load(XFunctionSettingsDef.RegisteredCharacters_InputMethod);
            elements.Load(XFunctionSettingsDef.RegistrationTables);
            elements.ValidateElements();

            // The input method and the registration tables are both written into this same object.
            // The input method section is disposed before the tables are parsed.
            var setting = Context.MarkFile.Rank;

            using (var sct = BeginParse(setting))
            {
                var def = XFunctionSettingsDef.RegisteredCharacters_InputMethod;
                sct.ParseAndSetValue(elements, def);
            }

            // ParseRegistrationTables accepts null for an absent tables element and then changes
            // nothing.
            ParseRegistrationTables(elements[XFunctionSettingsDef.RegistrationTables], setting);
        }

        #region 登録テーブル
        /// <summary>
        /// 登録テーブルを解析します。
        /// </summary>
        /// <param name="element">XML上の登録テーブルを表す要素。存在しない場合は<see langword="null"/>を指定してください。</param>
        /// <param name="setting">読み込み先の逐次打刻文字のデータ。</param>
        private void ParseRegistrationTables(XElement element, FunctionRankSetting setting)
        {
            if (element == null)
            {
                return;
            }

            var cat = XFunctionSettingsDef.RegistrationTable;
            var attrId = XFunctionSettingsDef.RegistrationTable_Id;

            var elements = new ParsingElementLoader(element);
            elements.LoadCollection(cat, attrId);
            elements.ValidateElements();

            const int min = 0;
            // The allowed table ids depend on the parallel input type already held by the setting.
            // FOUR_BITS allows ids 0 to 3; any other type allows ids 0 to 1.
            var max = setting.ParallelInput == ParallelInputType.FOUR_BITS ? 3 : 1;

            // The list lives for this one call, so duplicates are checked only among the tables of
            // this element.
            var identifiers = new List<int>();

            foreach (var item in elements.GetLoadedItems(cat))
            {
                var id = ParseId(item, attrId, min, max);
                PreventDuplicateId(id, identifiers, item);

                // The id, already range-checked, selects which RankConditionSettings entry
                // receives this table.
                var rankConditionSetting = setting.RankConditionSettings[id];
                ParseRegistrationTable(item, rankConditionSetting);
            }
        }
        #endregion

        #region 登録テーブルの設定
        /// <summary>
        /// 入力モードにおける各軸の登録テーブルを解析します。
        /// </summary>
        /// <param name="element">XML上の入力モードにおける各軸の登録テーブルを表す要素。存在しない場合は<see langword="null"/>を指定してください。</param>
        /// <param name="setting">読み込み先の逐次打刻文字のデータ。</param>
        private void ParseRegistrationTable(XElement element, RankNumberSetting setting)
        {
            var prop = XFunctionSettingsDef.RegistrationTable_RegisteredCharacter;
            var attrId = XFunctionSettingsDef.RegisteredCharacter_Id;

            var elements = new ParsingElementLoader(element);
            elements.LoadCollection(prop, attrId);
            elements.ValidateElements();

            const int min = 0;
            // Character ids run from 0 to one less than the number of marking characters. For
            // example, 10 characters give ids 0 to 9.
            var max = setting.MarkingCharacter.Count - 1;

            var identifiers = new List<int>();

            foreach (var item in elements.GetLoadedItems(prop))
            {
                var id = ParseId(item, attrId, min, max);
                PreventDuplicateId(id, identifiers, item);

                var rankText = setting.MarkingCharacter[id];

                // Each character is parsed in its own section that targets the selected entry. Its
                // value is read from the item itself using the RegisteredCharacter definition.
                using (var sct = BeginParse(rankText))
                {
                    sct.ParseAndSetValue(item, prop);
                }
            }
        }
        #endregion
        #endregion
    }
}
