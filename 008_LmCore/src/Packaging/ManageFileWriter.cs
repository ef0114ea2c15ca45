/*
 * Base for managed text file writers. Write(path, data) creates or overwrites the file as UTF-8
 * delimited text, writes the header row (content name for GetFileType, version 1), then calls the
 * subclass's Write(data). All WriteRow calls go through the shared _writer.
 */
using System.Collections.Generic;
using System.IO;
using LmCore.Utility;

namespace LmCore.Packaging
{
    internal abstract class ManageFileWriter
    {
        /// <summary>
        /// Set only while Write(path, data) is running; WriteRow throws outside that window.
        /// </summary>
        private DelimitedTextWriter _writer;

        protected ManageFileWriter()
        {
        }

        internal void Write(string path , ArchivedFileWriteData data)
        {
            ThrowIf.Null(data , "data");

            using (var fs = WinFileSystemHelper.CreateFileStream(path , FileMode.Create , FileAccess.Write , FileShare.None))
            using (var sw = new StreamWriter(fs , EncodingBox.UTF8))
            using (var writer = _writer = new DelimitedTextWriter(sw , BackupFileSpec.Delimiter))
            {
                WriteHeader();
                Write(data);
            }
            // Cleared after the streams close, so a later WriteRow call fails on the null check
            // instead of using a disposed writer.
            _writer = null;
        }

        internal abstract ManageFileType GetFileType();

        protected abstract void Write(ArchivedFileWriteData data);

        protected void WriteRow(string key , object value)
        {
            WriteRow(key , new[] { value });
        }

        protected void WriteRow(string key , IEnumerable<object> values)
        {
            ThrowIf.Null(_writer , "_writer");

            ThrowIf.NullOrEmpty(key , "key");
            ThrowIf.Null(values , "values");

            // Every row is the key followed by its values.
            var rowValues = new List<object>() { key };
            rowValues.AddRange(values);
            _writer.WriteFields(rowValues);
        }

        /// <summary>
        /// Null, empty or short strings pass through unchanged; longer ones are cut to maxLength
        /// characters.
        /// </summary>
        protected string Substring(string str , int maxLength)
        {
            if (!string.IsNullOrEmpty(str) && str.Length > maxLength)
            {
                str = str.Substring(0 , maxLength);
            }

            return str;
        }

        private void WriteHeader()
        {
            string headerName = PackagingUtil.GetInstance().ConvertToContentName(GetFileType());
            // Writes version 1, which passes ManageFileReader's check that the version is above
            // zero.
            WriteRow(headerName , (ushort)1);
        }
    }
}
