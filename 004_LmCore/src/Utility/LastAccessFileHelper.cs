/*
 * Singleton that keeps the recent-files list in memory and in an XML file in the preferences
 * directory. Reading deserializes the container, filters out vanished files and sorts newest
 * first. UpdateAccessFilesList also records the given path, publishes the new list and writes it
 * back. Assigning the list raises PropertyChanged so that bound views refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;

namespace LmCore.Utility
{
    public class LastAccessFileHelper : INotifyPropertyChanged
    {
        private static LastAccessFileHelper instance;
        private IList<LastAccessFile> lastAccessFiles;

        public event PropertyChangedEventHandler PropertyChanged;

        [DebuggerStepThrough]
        private LastAccessFileHelper()
        {
        }

        [DebuggerStepThrough]
        public static LastAccessFileHelper GetInstance()
        {
            // Creates the instance on the first call and returns that same instance afterwards.
            return instance ?? (instance = new LastAccessFileHelper());
        }

        public IList<LastAccessFile> LastAccessFiles
        {
            get
            {
                // The first read loads from disk. Later reads return the cached list until
                // UpdateAccessFilesList replaces it.
                if (lastAccessFiles == null)
                {
                    RefreshLastAccessFiles();
                }

                return lastAccessFiles;
            }
            private set
            {
                lastAccessFiles = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(LastAccessFiles)));
            }
        }

        private void RefreshLastAccessFiles()
        {
            var result = ReadLastAccessFilesList();
            result.Sort();

            LastAccessFiles = result.Files;
        }

        /// <summary>
        /// Only non-empty paths that are not directories, and whose extension matches one of the
        /// listed data-file types ignoring case, are recorded. A path with no extension is rejected
        /// before the list is built.
        /// </summary>
        private bool CanUpdateAccessFilesList(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            var isDir = WinFileSystemHelper.PathIsDirectory(path);
            // A null result from PathIsDirectory is treated as not a directory.
            if (isDir.HasValue && isDir.Value)
            {
                return false;
            }

            var extension = PathHelper.GetExtension(path) ?? string.Empty;
            if (string.IsNullOrEmpty(extension))
            {
                return false;
            }

            var extensions = new List<string>
            {
                NaviFileType.MarkerFile.GetFileExtension(),
                NaviFileType.MarkerFile3.GetFileExtension(),
                NaviFileType.BackupFile.GetFileExtension(),
                NaviFileType.BackupFile3.GetFileExtension(),
                NaviFileType.NlmFile.GetFileExtension(),
                NaviFileType.ZlmFile.GetFileExtension(),
            };

            foreach (var ext in extensions)
            {
                if (StringHelper.CompareOrdinalIgnoreCase(extension, ext))
                {
                    return true;
                }
            }

            return false;
        }

        public void UpdateAccessFilesList(string filename)
        {
            if (!CanUpdateAccessFilesList(filename))
            {
                return;
            }

            // Starts from the stored file, not the cached list, and sorts before publishing so the
            // newest file comes first.
            var list = ReadLastAccessFilesList();

            list.AddOrUpdate(filename);

            list.Sort();
            LastAccessFiles = list.Files;

            WriteLastAccessFilesList(list);
        }

        private System.IO.DirectoryInfo GetAccessFilesListDirectoryInfo()
        {
            string accessFilesListDirectry = SystemDirectory.PreparePreferencesDirectory();
            return new System.IO.DirectoryInfo(accessFilesListDirectry);
        }

        private System.IO.FileInfo GetAccessFilesListNameInfo()
        {
            var filename = System.IO.Path.Combine(GetAccessFilesListDirectoryInfo().FullName, LmData.Properties.Constants.Default.SystemFileNameLastAccessFilesList);
            return new System.IO.FileInfo(filename);
        }

        private LastAccessFileContainer ReadLastAccessFilesList()
        {
            var fullName = GetAccessFilesListNameInfo()?.FullName ?? string.Empty;

            var list = XmlSerializationUtil.Deserialize<LastAccessFileContainer>(fullName);
            // A null result from deserialization gives a fresh empty container. A loaded container
            // is filtered here because its constructor ran before the stored entries were filled
            // in.
            if (list == null)
            {
                list = new LastAccessFileContainer();
            }
            else
            {
                list.PrepareFiles();
            }

            return list;
        }

        private void WriteLastAccessFilesList(LastAccessFileContainer list)
        {
            var info = GetAccessFilesListNameInfo();
            // An existing list file is deleted before serializing; otherwise the preferences
            // directory is created so that the write has a target.
            if (info.Exists)
            {
                WinFileSystemHelper.DeleteFile(info.FullName);
            }
            else
            {
                var dir = GetAccessFilesListDirectoryInfo();
                WinFileSystemHelper.CreateDirectory(dir.FullName);
            }

            XmlSerializationUtil.Serialize(info.FullName, list);
        }
    }
}
