/*
 * Writes a backup's descriptive fields as key-value rows of a managed text file. The
 * ArchivedFileWriteData override pulls out the BackupInfo, and a private overload emits one row
 * per field in a fixed order. Both go through the base class's WriteRow and Substring.
 */
using System;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.Packaging
{
    internal class BackupInfoWriter : ManageFileWriter
    {
        internal override ManageFileType GetFileType()
        {
            return ManageFileType.BackupInfo;
        }

        protected override void Write(ArchivedFileWriteData data)
        {
            ThrowIf.Null(data , "data");


            var backupInfo = data.GetBackupInfo();
            Write(backupInfo);
        }

        private void Write(BackupInfo backupInfo)
        {
            // A null BackupInfo leaves the file with only the header row that the base writer
            // emits before calling Write.
            if (null == backupInfo)
            {
                return;
            }

            // System info rows come first, in the order given by OrderedSystemInfoKeys rather than
            // the order they are stored in.
            foreach (string key in BackupInfo.OrderedSystemInfoKeys)
            {
                string val = backupInfo.GetSystemInfo(key);
                WriteRow(key , val);
            }

            // The comment is cut to 300 characters before it is escaped, so the written value can
            // be longer than 300 once characters are percent-encoded.
            string comment = Substring(backupInfo.GetComment() , 300);
            WriteRow(BackupFileSpec.BackupInfoCommentKey , Uri.EscapeDataString(comment ?? string.Empty));

            // The marker-name limit is parsed from a resource string on each call; a non-numeric
            // resource value makes int.Parse throw.
            string markerName = Substring(backupInfo.GetMarkerName() , int.Parse(Resources.MarkerNameMax));
            WriteRow(BackupFileSpec.BackupInfoMarkerNameKey , markerName ?? string.Empty);

            // A missing creation time is written as an empty field; the row itself is never left
            // out.
            string creationTimeStr = backupInfo.GetCreationTime()
                ?.ToString(BackupFileSpec.BackupInfoDateTimeFormat) ?? string.Empty;
            WriteRow(BackupFileSpec.BackupInfoCreationTimeKey , creationTimeStr);

            NaviFileType fileType = backupInfo.GetFileType();
            // The file type row exists only for BackupFile and MarkerFile and is left out for any other type.
            if (NaviFileType.BackupFile == fileType || NaviFileType.MarkerFile == fileType)
            {
                WriteRow(BackupFileSpec.BackupInfoFileTypeKey , fileType.GetFileExtension());
            }

            string specVersion = backupInfo.GetSpecVersion();
            WriteRow(BackupFileSpec.BackupInfoSpecVersionKey , specVersion ?? string.Empty);

            string naviVersion = backupInfo.GetNaviVersion();
            WriteRow(BackupFileSpec.BackupInfoNaviVersionKey , naviVersion ?? string.Empty);

            int fileVersion = backupInfo.GetFileVersion();
            WriteRow(BackupFileSpec.BackupInfoFileVersionKey , fileVersion);
        }
    }
}
