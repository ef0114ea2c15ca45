using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.Packaging;

namespace LmCore.Backup
{
    /// <summary>
    /// The parameter of a full backup: the destination file and the comment stored with it.
    /// </summary>
    public class FullBackupParameter : BackupParameterBase
    {
        /// <summary>
        /// The longest comment a backup keeps (BackupInfoWriter cuts the comment at this length).
        /// </summary>
        private const Int32 MaxCommentLength = 300;

        /// <summary>
        /// The file types a backup can be written as.
        /// </summary>
        public static readonly IEnumerable<NaviFileType> SupportedTypes = new[]
        {
            NaviFileType.BackupFile,
        };

        public FullBackupParameter(String destFilePath, String comment)
        {
            this.DestFilePath = destFilePath ?? String.Empty;
            this.Comment = comment ?? String.Empty;
        }

        internal String DestFilePath { get; private set; }

        internal String Comment { get; private set; }

        internal Boolean IsExecutable() =>
            (String.IsNullOrEmpty(this.DestFilePath) == false) && ValidateFileType(this.DestFilePath);

        /// <summary>
        /// A null path is treated as empty. True only for the backup file type.
        /// </summary>
        public static Boolean ValidateFileType(String path)
        {
            NaviFileType fileType = PackagingUtil.GetInstance().ConvertToFileType(path ?? String.Empty);
            return SupportedTypes.Contains(fileType);
        }

        /// <summary>
        /// A null comment counts as empty.
        /// </summary>
        public static Boolean ValidateCommentLength(String comment) =>
            (comment ?? String.Empty).Length <= MaxCommentLength;

        /// <summary>
        /// The default backup file name: model, serial number and today's date, with the backup
        /// file extension.
        /// </summary>
        public static String BuildDefaultFileName(String modelName, String serialNumber)
        {
            var date = DateTime.Now.ToString("yyyyMMdd");
            return $"{modelName ?? String.Empty}_{serialNumber ?? String.Empty}_{date}{NaviFileType.BackupFile.GetFileExtension()}";
        }
    }
}
