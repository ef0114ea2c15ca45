/*
 * Formats file-conversion messages, each a text plus a kind and an optional group, in two styles:
 * user messages built from localized format resources, and log lines built from a configured log
 * format. Both styles take a header that names a marking file by number, the environment settings,
 * or a group of root-file items. Both return an empty string when there is nothing to report.
 * Root-file messages are sorted and grouped by GroupKind, and each group gets its own header
 * block.
 */
using LmData.Properties;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace LmCore.Utility
{
    internal class FileConversionMessage
    {
        /// <summary>
        /// NONE has no format in GetMessageFormat, so a user message of this kind comes out as an
        /// empty line.
        /// </summary>
        internal enum FileConversionKind
        {
            NONE,
            DELETE,
            CHANGE
        }

        /// <summary>
        /// Declaration order sets the order in which root-file groups are written, because those
        /// methods sort by this enum's value.
        /// </summary>
        internal enum GroupKind
        {
            None,
            [LocalizedEnumDisplayName("ResourceKeyName")]
            LogoFile,
            [LocalizedEnumDisplayName("RES_FontFileName")]
            FontFile,
            [LocalizedEnumDisplayName("CommonSettings1")]
            CommonSettings
        }

        /// <summary>
        /// Messages built this way belong to GroupKind.None, which sorts first in root-file output.
        /// </summary>
        internal FileConversionMessage(string message, FileConversionKind kind)
        {
            this.Group = GroupKind.None;
            this.Message = message;
            this.Kind = kind;
        }

        internal FileConversionMessage(GroupKind group, string message, FileConversionKind kind)
        {
            this.Group = group;
            this.Message = message;
            this.Kind = kind;
        }

        internal GroupKind Group { get; private set; }
        internal string Message { get; private set; }
        internal FileConversionKind Kind { get; private set; }
    }

    ///<remarks>
    ///データ変換メッセージを整形するクラス。
    ///</remarks>
    internal class FileConversionMessageFormatter
    {
        private static FileConversionMessageFormatter instance;

        [DebuggerStepThrough]
        private FileConversionMessageFormatter() { }

        [DebuggerStepThrough]
        internal static FileConversionMessageFormatter GetInstance()
        {
            if (instance == null)
            {
                instance = new FileConversionMessageFormatter();
            }
            return instance;
        }

        /// <summary>
        /// With isInsertFileNo the header is the file label plus the number padded to four digits,
        /// for example Fileno 7 gives "[0007]", and the lines are tab-indented; without it there is
        /// no header and no tab, and file is not read.
        /// </summary>
        internal string ConvertToUserMessageForMarkingFile(IEnumerable<FileConversionMessage> changedContents, MarkingData.MarkingFile file, bool isInsertFileNo)
        {
            if (changedContents != null && 0 < changedContents.Count())
            {
                var header = string.Empty;
                if (isInsertFileNo)
                {
                    header = string.Format("{0} [{1:D4}]", Resources.FileIDName, file.FileInfo.Fileno);
                }
                return ConvertToUserMessage(changedContents, header, isInsertFileNo);
            }
            return string.Empty;
        }

        internal string ConvertToUserMessageForRootFile(IEnumerable<FileConversionMessage> changedContents)
        {
            var builder = new StringBuilder();
            // A null list throws from OrderBy here, unlike the other entry points. Each group then
            // goes through ConvertToUserMessage, so every group block starts with its own blank
            // line.
            var filesGroup = changedContents.OrderBy(c => c.Group).GroupBy(c => c.Group);
            foreach (var contents in filesGroup)
            {
                var header = EnumHelper.GetDisplayName(contents.Key);
                builder = builder.Append(ConvertToUserMessage(contents.ToList(), header));
            }
            return builder.ToString();
        }

        internal string ConvertToUserMessageForEnvSetting(IEnumerable<FileConversionMessage> changedContents)
        {
            return ConvertToUserMessage(changedContents, Resources.EnvironmentSetName);
        }

        private string ConvertToUserMessage(IEnumerable<FileConversionMessage> changedContents, string header, bool isInsertTab = true)
        {
            if (changedContents != null && 0 < changedContents.Count())
            {
                var builder = new StringBuilder();

                //ユーザーメッセージの場合、最初に改行が挿入されているものとする。
                builder = builder.AppendLine();
                if (!string.IsNullOrEmpty(header))
                {
                    builder = builder.AppendLine(header);
                }
                foreach (var content in changedContents)
                {
                    // Each message is put in as {0} of its kind's format; for example, a CHANGE
                    // entry uses a tab followed by Resources.ChangeFormat.
                    builder = builder.AppendLine(string.Format(this.GetMessageFormat(content.Kind, isInsertTab), content.Message));
                }

                return builder.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Builds the format string for one line: an optional leading tab, then the delete or
        /// change format resource; any other kind returns an empty string and drops the tab as
        /// well.
        /// </summary>
        private string GetMessageFormat(FileConversionMessage.FileConversionKind kind, bool isInsertTab = true)
        {
            var builder = new StringBuilder();

            if (isInsertTab)
            {
                builder = builder.Append("\t");
            }

            switch (kind)
            {
                case FileConversionMessage.FileConversionKind.DELETE:
                    builder = builder.Append(Resources.DeleteFormat);
                    return builder.ToString();

                case FileConversionMessage.FileConversionKind.CHANGE:
                    builder = builder.Append(Resources.ChangeFormat);
                    return builder.ToString();

                default:
                    return string.Empty;
            }
        }

        internal string ConvertToLogMessageForMarkingFile(IEnumerable<FileConversionMessage> changedContents, MarkingData.MarkingFile file, bool isInsertFileNo)
        {
            if (changedContents != null && 0 < changedContents.Count())
            {
                // A log header is always present; without a file number the number slot reads
                // "[----]", so the file label still appears on every log line.
                var header = isInsertFileNo
                    ? string.Format("{0} [{1:D4}]", Resources.FileIDName, file.FileInfo.Fileno)
                    : string.Format("{0} [----]", Resources.FileIDName);
                return ConvertToLogMessage(changedContents, header);
            }
            return string.Empty;
        }

        internal string ConvertToLogMessageForRootFile(IEnumerable<FileConversionMessage> changedContents)
        {
            var message = string.Empty;
            var filesGroup = changedContents.OrderBy(c => c.Group).GroupBy(c => c.Group);
            foreach (var contents in filesGroup)
            {
                var header = EnumHelper.GetDisplayName(contents.Key);
                // The per-group strings are joined end to end, giving the groups' lines in
                // GroupKind order with no blank separators.
                message += ConvertToLogMessage(contents.ToList(), header);
            }
            return message;
        }

        internal string ConvertToLogMessageForEnvSetting(IEnumerable<FileConversionMessage> changedContents)
        {
            return ConvertToLogMessage(changedContents, Resources.EnvironmentSetName);
        }

        private string ConvertToLogMessage(IEnumerable<FileConversionMessage> changedContents, string header)
        {
            if (changedContents != null && 0 < changedContents.Count())
            {
                var builder = new StringBuilder();

                foreach (var content in changedContents)
                {
                    // The log format receives header, message and kind as arguments 0, 1 and 2;
                    // the kind is an enum value, so its name, such as DELETE, appears where the
                    // format uses it.
                    builder = builder.AppendLine(string.Format(Constants.Default.ConversionLogFormat, header, content.Message, content.Kind));
                }
                return builder.ToString();
            }
            return string.Empty;
        }
    }
}
