/*
 * Recent-file entry holding a full path and an access time. Name returns the path's file name, or
 * an empty string when no path is set.
 */
using System;

namespace LmCore.Utility
{
    public class LastAccessFile
    {
        public LastAccessFile()
        {
        }

        public string FullName { get; set; }

        public string Name
        {
            get
            {
                if (string.IsNullOrEmpty(FullName))
                {
                    return string.Empty;
                }

                return PathHelper.GetFileName(FullName);
            }
        }

        public DateTime LastAccessTime { get; set; }
    }
}
