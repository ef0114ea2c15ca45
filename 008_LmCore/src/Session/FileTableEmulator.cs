/*
 * Keeps the file-number bitmap in a local file named filetable in a per-marker subdirectory,
 * instead of reading it through device commands. Synchronize loads that file if it exists.
 * Otherwise it rebuilds the bitmap from the numerically named files in the same directory and
 * writes it out. Each SetFree and SetUsed is written through to the file at once, so the stored
 * copy matches memory after every change.
 */
using System;
using System.IO;
using LmCore.Session;
using LmCore.Utility;
using System.Threading;

namespace LmCore.Session
{
    internal class FileTableEmulator : FileTable
    {
        readonly string tableFilename;
        public FileTableEmulator(string markerName) : base(null)
        {
            // A null marker name places the file directly under the fsys directory, since
            // Path.Combine skips the empty segment.
            string name = markerName ?? string.Empty;

            tableFilename = Path.Combine(SystemDirectory.PrepareFsysDirectory(), name, "filetable");
        }

        internal override bool Synchronize()
        {
            if (File.Exists(tableFilename))
            {
                using (FileStream stream = WinFileSystemHelper.CreateFileStream(tableFilename, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    byte[] tableData = new byte[FileTable.PAGESIZE];

                    for (int pageno = 0; pageno < FileTable.NUM_OF_PAGE; pageno++)
                    {
                        // Each 512-byte read fills the next page, in the same layout
                        // UpdateTableFile writes.
                        stream.Read(tableData, 0, FileTable.PAGESIZE);
                        Buffer.BlockCopy(tableData, 0, Table, pageno * FileTable.PAGESIZE, tableData.Length);
                    }
                }
                Thread.Sleep(800);
            }
            else
            {
                // Any file whose whole name parses as an integer counts as used; numbers with no
                // matching file stay free from the constructor. Because SetUsed is overridden,
                // each match rewrites the table file, and the final UpdateTableFile writes it once
                // more even when nothing matched.
                string[] fnoNames = Directory.GetFiles(Path.GetDirectoryName(tableFilename));
                foreach (var fnoName in fnoNames)
                {
                    int fileno;
                    if (int.TryParse(Path.GetFileName(fnoName), out fileno))
                    {
                        this.SetUsed(fileno);
                    }
                }
                UpdateTableFile();
            }
            // Returns true on both paths.
            return true;
        }

        internal override void SetFree(int fileno)
        {
            base.SetFree(fileno);
            this.UpdateTableFile();
        }

        internal override void SetUsed(int fileno)
        {
            base.SetUsed(fileno);
            this.UpdateTableFile();
        }

        #region private
        private void UpdateTableFile()
        {
            // FileMode.Create truncates any earlier file, so the file holds exactly 32 pages,
            // 16384 bytes.
            using (FileStream stream = WinFileSystemHelper.CreateFileStream(tableFilename, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
            {
                byte[] tableData = new byte[FileTable.PAGESIZE];

                for (int pageno = 0; pageno < FileTable.NUM_OF_PAGE; pageno++)
                {
                    Buffer.BlockCopy(Table, pageno * FileTable.PAGESIZE, tableData, 0, tableData.Length);
                    stream.Write(tableData, 0, FileTable.PAGESIZE);
                }
            }
        }
        #endregion
    }
}
