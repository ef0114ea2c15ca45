/*
 * XML-serialized list of recently used files, with a Files root and one File element per entry.
 * The constructor and PrepareFiles ensure Files exists; when run on a loaded list, PrepareFiles
 * also drops null entries and entries whose file no longer exists. AddOrUpdate refreshes the time
 * of a matching path or appends a new entry, and Sort orders the list newest first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace LmCore.Utility
{
    [XmlRoot("Files")]
    public class LastAccessFileContainer
    {
        private const int RECENT_FILE_NUM = 10;

        public LastAccessFileContainer()
        {
            PrepareFiles();
        }

        [XmlElement("File")]
        public List<LastAccessFile> Files { get; set; }

        internal bool ContainsFileName(string fileName)
        {
            return Files.Any(f => StringHelper.CompareOrdinalIgnoreCase(f.FullName, fileName));
        }

        internal void AddOrUpdate(string path)
        {
            // Paths match ignoring case, and every matching entry gets the current local time.
            if (ContainsFileName(path))
            {
                foreach (var file in Files)
                {
                    // ファイル一致
                    if (StringHelper.CompareOrdinalIgnoreCase(file.FullName, path))
                    {
                        // AccessTimeスタンプは現在のPCの日付にする
                        file.LastAccessTime = DateTime.Now;
                    }
                }

                return;
            }

            Add(path, DateTime.Now);
        }

        /// <summary>
        /// When the list is full, this cuts everything from index 9 onward so the append leaves ten
        /// entries. Example: 12 entries give RemoveRange(9, 3), which keeps 9, and the new entry
        /// makes 10.
        /// </summary>
        private void Add(string path, DateTime time)
        {
            if (Files.Count >= RECENT_FILE_NUM)
            {
                int n = RECENT_FILE_NUM - 1;
                int length = Files.Count - RECENT_FILE_NUM + 1;
                Files.RemoveRange(n, length);
            }

            var file = new LastAccessFile
            {
                LastAccessTime = time,
                FullName = path,
            };
            Files.Add(file);
        }

        internal void PrepareFiles()
        {
            if (Files == null)
            {
                Files = new List<LastAccessFile>();
                return;
            }

            Files.RemoveAll(f => f == null || !WinFileSystemHelper.FileExists(f.FullName));
        }

        internal void Sort()
        {
            Comparison<LastAccessFile> comp = (x, y) => y.LastAccessTime.CompareTo(x.LastAccessTime);

            Files.Sort(comp);
        }
    }
}
