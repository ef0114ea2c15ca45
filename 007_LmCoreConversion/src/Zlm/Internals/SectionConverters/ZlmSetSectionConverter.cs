/*
 * Sets the marking file's name from the Comment entry of the "Set" section. It falls back to
 * DefaultFileName when the entry is missing or when CheckValidMarkingFileName rejects the text. A
 * rejected name is recorded as InvalidFormat in this converter's own Logs list instead of
 * context.Logger2. An owner of type RootFile makes OnConvert throw, and any other non-MarkingFile
 * owner is ignored. OnInitialize throws InvalidOperationException if it is called.
 */
using LmCore.Conversion.Properties;
using LmCore.MarkingData;
using LmCore.Utility;
using System;
using System.Collections.Generic;

namespace LmCore.Conversion.Zlm.Internals.SectionConverters
{
    internal class ZlmSetSectionConverter : ZlmSectionConverter
    {
        public ZlmSetSectionConverter()
        {
            // Created here so that OnConvert can add to Logs without a null check, unless the
            // setter later assigns null.
            Logs = new List<FileConversionLog>();
        }

        internal override int? InitializationPriority => null;

        internal override int? ConversionPriority => null;

        internal List<FileConversionLog> Logs { get; set; }

        protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets)
        {
            throw new InvalidOperationException("呼び出し不可");
        }

        protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets)
        {
            const string section = "Set";
            var file = targets.Owner as MarkingFile;
            if (file != null)
            {
                string defaultName = LmData.Properties.Constants.Default.DefaultFileName;
                // A missing Comment yields the default name and passes validation without any log
                // entry.
                string commentName = context.InputData.GetString(section, "Comment", defaultName);
                string validaterMessage;
                if (!StringHelper.CheckValidMarkingFileName(commentName, out validaterMessage))
                {
                    commentName = defaultName;
                    string[] oldNames =
                    {
                        Resources.ZLM_RegistFileName,
                    };
                    // The entry carries only the old name; no new name or replacement value is
                    // logged.
                    Logs.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, oldNames));
                }
                file.Name = commentName;
            }
            else if (targets.Owner is RootFile)
            {
                throw new InvalidOperationException("呼び出し不可");
            }
        }
    }
}
