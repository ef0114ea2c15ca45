/*
 * Pairs a marker file number with its LmFileInfo, as returned by the delegate passed to
 * SaveWithSpecifiedFileNo.
 */
using LmCore.Session;

namespace Navi.Process
{
    internal class SelectedMarkFileInfo
    {
        public SelectedMarkFileInfo(int fileNo, LmFileInfo fileInfo)
        {
            FileNo = fileNo;
            FileInfo = fileInfo;
        }

        public int FileNo { get; private set; }

        public LmFileInfo FileInfo { get; private set; }
    }
}
