/*
 * Writes the file list as one row per file, in ascending file number. Each row holds the number as
 * the key, then the name, the file type as its integer value, the size, and the modification time
 * in the spec's date format.
 */
using System.Collections.Generic;
using System.Linq;
using LmCore.Session;
using LmCore.Utility;

namespace LmCore.Packaging
{
    internal class LmFileListWriter : ManageFileWriter
    {
        internal override ManageFileType GetFileType()
        {
            return ManageFileType.LmFileList;
        }

        protected override void Write(ArchivedFileWriteData data)
        {
            ThrowIf.Null(data , "data");
            var infoList = data.GetLmFileInfoList();
            Write(infoList);
        }

        private void Write(LmFileInfoList infoList)
        {
            if (null == infoList)
            {
                return;
            }

            // Sorting here makes the row order independent of the list's internal order.
            var orderedInfos = infoList.OrderBy(i => i.Fileno);
            foreach (var info in orderedInfos)
            {
                WriteLine(info);
            }
        }

        private void WriteLine(LmFileInfo fileInfo)
        {
            // A null entry in the list is skipped rather than failing the write.
            if (null == fileInfo)
            {
                return;
            }

            string fnoKey = fileInfo.Fileno.ToString();

            var values = new List<object>()
            {
                fileInfo.Filename ,
                (int)fileInfo.FileType ,
                fileInfo.FileSize ,
                fileInfo.DateModified.ToString(BackupFileSpec.LmFileListDateModifiedFormat)
            };

            WriteRow(fnoKey , values);
        }
    }
}
