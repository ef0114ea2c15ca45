/*
 * Maps the numbered entries of the String section onto rows of the owner's lookup list.
 * OnInitialize checks that the lookup list holds at least as many rows as there are expected entry
 * ids, and logs each all-digit key outside that id set as invalid. OnConvert then writes each
 * expected entry into the row whose ID is the entry id plus a first-row offset. A MarkingFile
 * owner uses StringEntryIds and the marking-character label; a RootFile owner uses
 * ClmStringEntryIds and the common-marking-text label. Both steps report the numbers produced by
 * GetDisplayOldStringId.
 */
using Lmu = LmData.Properties.Constants;
using M = LmCore.MarkingData;
using Prop = LmData.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LmCore.Conversion.Nlm.Internals.SectionConverters
{
    /// <summary>
    /// String セクションの変換を実装したクラスを表します。
    /// </summary>
    internal class NlmStringSectionConverter : NlmSectionConverter
    {
        #region - Constructors -

        /// <summary>
        /// 「String」セクションの変換を実装した <see cref="NlmStringSectionConverter"/> クラスの新しいインスタンスを生成します。
        /// </summary>
        public NlmStringSectionConverter()
            : base()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// このセクションの初期化処理の実行順序を示す整数値を取得します。
        /// </summary>
        /// <returns>
        /// 初期化処理の実行順序を表す整数値。このセクションの初期化処理を行わない場合は null。
        /// </returns>
        internal override int? InitializationPriority
        {
            get
            {
                // Initialization and conversion of this section both run at order 2.
                return 2;
            }
        }

        /// <summary>
        /// このセクションの変換処理の実行順序を示す整数値を取得します。
        /// </summary>
        /// <returns>
        /// 変換処理の実行順序を表す整数値。このセクションの変換処理を行わない場合は null。
        /// </returns>
        internal override int? ConversionPriority
        {
            get
            {
                return 2;
            }
        }

        #endregion

        #region - Methods -

        /// <summary>
        /// セクションの初期化処理を実行します。
        /// </summary>
        /// <param name="context">
        /// セクション変換に必要な情報を格納した <see cref="FileConversionContext"/> オブジェクト。
        /// </param>
        /// <param name="targets">
        /// セクションの変換先となるファイルオブジェクト。
        /// </param>
        protected override void OnInitialize(FileConversionContext context,
                                             SectionConverterTargets targets)
        {
            string sectionName = "String";
            M::MarkingFile markingFile;
            M::RootFile rootFile;
            if ((markingFile = (targets.Owner as M::MarkingFile)) != null)
            {
                var mustEntryCount = NlmFileDefinitions.StringEntryIds.Count();
                // This row-count check protects OnConvert, which reads ListItems without a null
                // check and throws when a row for an expected id is missing.
                if (markingFile.LookupListSetting == null || mustEntryCount > markingFile.LookupListSetting.ListItems.Count)
                {
                    //: マーキング文字のエントリーが 「{0}」 に満たないため初期化処理を実行できません。
                    throw new InvalidOperationException("Precondition Failed to initialize 'String' section converter.");
                }

                // The pattern selects only keys made entirely of digits, so non-numeric keys are
                // neither checked nor logged.
                string leadingNumberFormat = @"^\d+$";

                foreach (string key in context.InputData.FindEntries(sectionName, leadingNumberFormat))
                {
                    int oldId = ConvertToId(string.Empty, key);
                    // Expected ids are handled later in OnConvert; only unexpected numeric keys
                    // reach the log below.
                    if (NlmFileDefinitions.StringEntryIds.Contains(oldId))
                    {
                        continue;
                    }
                    // The logged number is shifted for display; for a non-root owner, entry 0 is
                    // reported as 1.
                    var displayId = this.GetDisplayOldStringId(oldId, targets.Owner is M::RootFile);
                    string[] propName = { FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_MarkChar, displayId) };
                    string[] children = { FileConversionLogFormatter.FormatIndexedName(markingFile.LookupListSetting) };
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, propName, children));
                }               
            }
            // This is a separate if, not an else-if, so the root-file check runs independently of
            // the marking-file branch above.
            if ((rootFile = (targets.Owner as M::RootFile)) != null)
            {
                var mustEntryCount = NlmFileDefinitions.StringEntryIds.Count();
                if (rootFile.LookupListSetting == null || mustEntryCount > rootFile.LookupListSetting.ListItems.Count)
                {
                    //: ルートファイルに対してマーキング文字のエントリーが 「{0}」 に満たないため初期化処理を実行できません。
                    throw new InvalidOperationException("Precondition Failed to initialize 'String' section converter.");
                }

                string leadingNumberFormat = @"^\d+$";
                foreach (string key in context.InputData.FindEntries(sectionName, leadingNumberFormat))
                {
                    int oldId = ConvertToId(string.Empty, key);
                    // Root files check keys against ClmStringEntryIds instead of StringEntryIds.
                    if (NlmFileDefinitions.ClmStringEntryIds.Contains(oldId))
                    {
                        continue;
                    }
                    var displayId = this.GetDisplayOldStringId(oldId, targets.Owner is M::RootFile);
                    string[] propName = { FileConversionLogFormatter.FormatIndexedName(Properties.Resources.NLM_CommonMarkingText, displayId) };
                    string[] children = { FileConversionLogFormatter.FormatIndexedName(rootFile.LookupListSetting) };
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, propName, children));
                }
            }
        }

        /// <summary>
        /// セクションの変換を実行します。
        /// </summary>
        /// <param name="context">
        /// セクション変換に必要な情報を格納した <see cref="FileConversionContext"/> オブジェクト。
        /// </param>
        /// <param name="targets">
        /// セクションの変換先となるファイルオブジェクト。
        /// </param>
        protected override void OnConvert(FileConversionContext context,
                                          SectionConverterTargets targets)
        {
            IEnumerable<int> idList = null;
            IList<M::LookupListItem> lookupList = null;
            int firstRowIndex = 0; // NOTE: NLMとlmpで行の順序が変わった場合はオフセットを加算すればいい
            M::MarkingFile markingFile;
            M::RootFile rootFile;
            if ((markingFile = (targets.Owner as M::MarkingFile)) != null)
            {
                idList = NlmFileDefinitions.StringEntryIds;
                lookupList = markingFile.LookupListSetting.ListItems;
                firstRowIndex = M::LookupListSetting.GetFirstRowIndex(false);
            }
            // When the owner is a RootFile, its id list, rows and offset replace any values set
            // above.
            if ((rootFile = (targets.Owner as M::RootFile)) != null)
            {
                idList = NlmFileDefinitions.ClmStringEntryIds;
                lookupList = rootFile.LookupListSetting.ListItems;
                firstRowIndex = M::LookupListSetting.GetFirstRowIndex(true);
            }
            // An owner of neither type leaves both values null and throws.
            if (idList == null || lookupList == null)
            {
                throw new InvalidOperationException("Precondition Failed to convert 'String' section.");
            }

            string sectionName = "String";
            foreach (int id in idList)
            {
                int oldId = this.GetDisplayOldStringId(id, targets.Owner is M::RootFile);
                // For example, if GetFirstRowIndex returned 1, entry id 3 would map to the row
                // whose ID is 4.
                int newId = id + firstRowIndex;
                M::LookupListItem item = lookupList.FirstOrDefault(s => s.ID == newId);
                if (item == null)
                {
                    //| 行はLookupList.xmlで作成されるので、行がなければコード上のミスである
                    throw new InvalidOperationException("Precondition Failed to convert 'String' section.");
                }
                string value = string.Empty;
                // The entry key is the id written in decimal, such as "3".
                if (!context.InputData.TryGetString(sectionName, id + string.Empty, out value))
                {
                    // An absent entry clears the row so no earlier text remains; a row that is
                    // already empty is left untouched.
                    if (!string.IsNullOrEmpty(item.Data))
                    {
                        item.Data = string.Empty;
                    }
                    continue;
                }

                string entryLabel =(targets.Owner is M::MarkingFile)
                    ? Properties.Resources.NLM_MarkChar
                    : Properties.Resources.NLM_CommonMarkingText;
                string[] propName = { FileConversionLogFormatter.FormatIndexedName(entryLabel, oldId) };
                string[] children = { FileConversionLogFormatter.FormatIndexedName(item, item.ID) };

                // ConvertFunctionCharacter receives the raw value, the LookupListCharMax length
                // limit and the log names, and its return value replaces the row data.
                item.Data = ConvertFunctionCharacter(value,
                                                     Lmu.Default.LookupListCharMax,
                                                     context.Logger2,
                                                     propName,
                                                     children);
            }
        }

        #endregion

        #region - Private Methods -

        /// <summary>
        /// Turns a zero-based entry id into the number shown in logs. Marking-file ids shift by
        /// one. Common ids also skip past all marking-file ids, so with ten StringEntryIds, common
        /// id 0 is shown as 11.
        /// </summary>
        private int GetDisplayOldStringId(int id, bool isCommon)
        {
            if (!isCommon)
            {
                return id + 1;
            }
            else
            {
                return id + NlmFileDefinitions.StringEntryIds.Count() + 1;
            }
        }

        #endregion
    }
}
