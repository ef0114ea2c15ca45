/*
 * Builds the RegisteredCharacters element from a FunctionRankSetting: the input method plus a
 * RegistrationTables element holding one table per rank condition. Which rank conditions become
 * tables depends on the parallel input width, and each table lists only the characters that have
 * data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using LmCore.MarkingData;
using LmCore.Xml.Builders.Core;
using LmCore.Xml.Definitions;
using LmCore.Xml.Utilities;

namespace LmCore.Xml.Builders
{
    internal class XRegisteredCharactersBuilder : XMarkDataBuilder
    {
        protected override XElement Build()
        {
            switch (Parameter)
            {
                case FunctionRankSetting typedParam:
                    return Build(typedParam);
                default:
                    // Any Parameter other than a FunctionRankSetting throws
                    // NotImplementedException.
                    throw new NotImplementedException("構築対象の設定が指定されていません。");
            }
        }

        private XElement Build(FunctionRankSetting setting)
        {
            using var sct = BeginBuild(setting);
            var tables = Build(XFunctionSettingsDef.RegistrationTables);

            // Table numbers come from GetTables, so a setting whose ParallelInput matches neither
            // case produces an empty tables element.
            foreach (var (no, tableSetting) in GetTables(setting))
                tables.AddIfNotNullOrEmpty(BuildTable(no, tableSetting));

            var regChars = Build(XFunctionSettingsDef.RegisteredCharacters);

            regChars.AddIfNotNull(sct.Build(XFunctionSettingsDef.RegisteredCharacters_InputMethod, true));
            regChars.AddIfNotNullOrEmpty(tables);

            return regChars;
        }

        private XElement BuildTable(int tableNo, RankNumberSetting setting)
        {
            var elem = Build(XFunctionSettingsDef.RegistrationTable);

            var regChars = setting.MarkingCharacter;

            // The loop index is passed as the character id, so ids keep their list positions even
            // when entries are skipped: entries "A", "", "B" produce characters with ids 0 and 2.
            for (var i = 0; i < regChars.Count; i++)
            {
                elem.AddIfNotNullOrEmpty(BuildRankText(i, regChars[i]));
            }

            // The table id is added only after at least one character survived; a table with no
            // usable characters returns null instead of an id-only element.
            if (elem.Elements().Any())
            {
                elem.AddIfNotNull(Build(XFunctionSettingsDef.RegistrationTable_Id, tableNo));
                return elem;
            }

            return null;
        }

        private XElement BuildRankText(int index, RankText setting)
        {
            // Characters whose Data is null or empty are dropped before any section is opened.
            if (string.IsNullOrEmpty(setting.Data))
                return null;

            using var sct = BeginBuild(setting);
            var elem = sct.Build(XFunctionSettingsDef.RegistrationTable_RegisteredCharacter, true);

            elem.AddIfNotNull(Build(XFunctionSettingsDef.RegisteredCharacter_Id, index));

            return elem;
        }

        /// <summary>
        /// EIGHT_BITS yields rank conditions 1 and 2 as tables 0 and 1; FOUR_BITS yields conditions
        /// 1 to 4 as tables 0 to 3. Any other ParallelInput value yields nothing.
        /// </summary>
        private static IEnumerable<(int no, RankNumberSetting setting)> GetTables(FunctionRankSetting setting)
        {
            switch (setting.ParallelInput)
            {
                case ParallelInputType.EIGHT_BITS:

                    yield return (0, setting.RankCondition1);
                    yield return (1, setting.RankCondition2);

                    break;
                case ParallelInputType.FOUR_BITS:

                    yield return (0, setting.RankCondition1);
                    yield return (1, setting.RankCondition2);
                    yield return (2, setting.RankCondition3);
                    yield return (3, setting.RankCondition4);

                    break;
            }
        }
    }
}
