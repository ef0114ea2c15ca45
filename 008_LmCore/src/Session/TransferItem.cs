/*
 * Names a file to transfer and, optionally, the filename it should get at the destination.
 */
namespace LmCore.Session
{
    internal class TransferItem
    {
        /// <summary>
        /// Leaves NewFilename null; Commit's RemoteToLocal branch then falls back to the file's own
        /// Filename, and ToString prints NULL.
        /// </summary>
        internal TransferItem(LmFileInfo fileInfo)
            : this(fileInfo, null)
        {
        }
        
        internal TransferItem(LmFileInfo fileInfo, string newFilename)
        {
            this.FileInfo = fileInfo;
            this.NewFilename = newFilename;
        }

        public string NewFilename
        {
            get;
            private set;
        }

        public LmFileInfo FileInfo
        {
            get;
            private set;
        }

        public override string ToString()
        {
            string s;

            s = "Filename : " + (FileInfo != null ? FileInfo.Filename : "NULL");
            s += ", " + "NewFilename : " + (!string.IsNullOrEmpty(NewFilename) ? NewFilename : "NULL");

            return s;
        }
    }
}
