/*
 * Logo counterpart of the font reference writer. For each mark file that has cached resource keys,
 * it writes "file number, file name, logo key, ..." for ReferenceLogoListReader to read.
 */
using System.Collections.Generic;
using System.Linq;
using LmCore.Session;
using LmCore.Utility;

namespace LmCore.Packaging
{
    internal class ReferenceLogoListWriter : ManageFileWriter
    {
        internal override ManageFileType GetFileType()
        {
            return ManageFileType.ReferenceLogoList;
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

            // Only mark files are considered, in sorted order.
            var markInfos = infoList.FindAllSortedMarkFileInfo();
            foreach (var markInfo in markInfos)
            {
                CachedResourceKeys refKeyCont = refResourceList.Get(markInfo.Fileno);
                if (null != refKeyCont)
                {
                    var refLogoKeys = refKeyCont.GetLogoKeys();
                    WriteLine(markInfo , refLogoKeys);
                }
            }
        }

        private void WriteLine(LmFileInfo fileInfo , IEnumerable<string> refKeys)
        {
            refKeys = refKeys ?? Enumerable.Empty<string>();

            // A null or empty key list writes nothing, so every row has at least three fields.
            if (null == fileInfo || 0 >= refKeys.Count())
            {
                return;
            }

            string fnoKey = fileInfo.Fileno.ToString();
            var values = new List<object> { fileInfo.Filename };
            // Logo keys are written as strings, and the reader keeps them unparsed.
            values.AddRange(refKeys);
            WriteRow(fnoKey , values);
        }
    }
}
