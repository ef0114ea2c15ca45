/*
 * Writes a row "file number, file name, font key, ..." for each mark file. It pairs the sorted
 * mark-file list with cached resource keys looked up by file number. This is the row format
 * ReferenceFontListReader parses.
 */
using System.Collections.Generic;
using System.Linq;
using LmCore.Session;
using LmCore.Utility;

namespace LmCore.Packaging
{
    internal class ReferenceFontListWriter : ManageFileWriter
    {
        internal override ManageFileType GetFileType()
        {
            return ManageFileType.ReferenceFontList;
        }

        protected override void Write(ArchivedFileWriteData data)
        {
            ThrowIf.Null(data , "data");

            var infoList = data.GetLmFileInfoList();
            var refResourceList = data.GetReferenceResourceList();
            Write(infoList , refResourceList);
        }

        private void Write(LmFileInfoList infoList , CachedResourceInfo refResourceList)
        {
            if (null == infoList || null == refResourceList)
            {
                return;
            }

            // Only mark files are considered, in the order returned by FindAllSortedMarkFileInfo.
            var markInfos = infoList.FindAllSortedMarkFileInfo();
            foreach (var markInfo in markInfos)
            {
                CachedResourceKeys refKeyCont = refResourceList.Get(markInfo.Fileno);
                // A file with no cached key container gets no row.
                if (null != refKeyCont)
                {
                    var refFontKeys = refKeyCont.GetFontKeys();
                    WriteLine(markInfo , refFontKeys);
                }
            }
        }

        private void WriteLine(LmFileInfo fileInfo , IEnumerable<int> refKeys)
        {
            refKeys = refKeys ?? Enumerable.Empty<int>();

            // A file with no font keys gets no row, so every written row has at least three
            // fields, which the reader requires.
            if (null == fileInfo || 0 >= refKeys.Count())
            {
                return;
            }

            string fno = fileInfo.Fileno.ToString();
            var values = new List<object>()
            {
                fileInfo.Filename
            };

            foreach (int refKey in refKeys)
            {
                values.Add(refKey);
            }

            WriteRow(fno , values);
        }
    }
}
