/*
 * Base for readers of managed delimited text files. Read(path) loads every row and finds the
 * header row whose first field is the content name for this file type. It then checks that row's
 * version, removes it, and hands the remaining rows to the subclass's Read(rows). Subclasses use
 * TryParse to convert individual fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Microsoft.VisualBasic.FileIO;
using LmCore.Utility;

namespace LmCore.Packaging
{
    internal abstract class ManageFileReader<TResult> where TResult : class
    {
        private readonly ManageFileType _fileType;

        protected ManageFileReader(ManageFileType fileType)
        {
            _fileType = fileType;
        }

        /// <summary>
        /// Set from the header just before the subclass's Read(rows) runs, so subclasses can branch
        /// on it.
        /// </summary>
        protected int ReadingFileVersion
        {
            get;
            private set;
        }

        protected abstract TResult Read(IEnumerable<string[]> rows);

        /// <summary>
        /// Returns null, not an empty result, when the path is empty or missing, no header row is
        /// found, or the header version is unparsable or zero.
        /// </summary>
        internal TResult Read(string path)
        {
            TResult result = null;

            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return result;
            }

            IList<string[]> rows = ReadRows(path);

            string headerName = PackagingUtil.GetInstance().ConvertToContentName(_fileType);
            // The header may be any row, not only the first; the first row whose first field
            // matches by ordinal comparison is used.
            var header = rows.FirstOrDefault(i => StringHelper.CompareOrdinal(headerName , i.ElementAtOrDefault(0) ?? string.Empty));
            if (null == header)
            {
                return result;
            }

            ushort version;
            if (!TryParse<ushort>(header.ElementAtOrDefault(1) , out version))
            {
                return result;
            }

            // Parsing as ushort already rejects negative text, so this leaves only 0 to reject;
            // ManageFileWriter writes 1.
            if (0 >= version)
            {
                return result;
            }

            ReadingFileVersion = version;

            // Only the header row instance is removed; any other row with the same first field is
            // passed on.
            rows.Remove(header);

            return Read(rows);
        }

        private IList<string[]> ReadRows(string path)
        {
            ThrowIf.FileNotFound(path , "path");

            var lines = new List<string[]>();
            // Fields may be enclosed in quotes, and TrimWhiteSpace is off so fields keep their
            // leading and trailing whitespace.
            using (var tfp = new TextFieldParser(path , EncodingBox.UTF8))
            {
                tfp.TextFieldType = FieldType.Delimited;
                tfp.SetDelimiters(BackupFileSpec.Delimiter);
                tfp.HasFieldsEnclosedInQuotes = true;
                tfp.TrimWhiteSpace = false;
                while (!tfp.EndOfData)
                {
                    string[] line = tfp.ReadFields();
                    lines.Add(line);
                }
            }
            return lines;
        }



        /// <summary>
        /// Trims only space characters, then converts with the type's TypeConverter. Empty text or
        /// any exception during conversion returns false, with value left at default.
        /// </summary>
        protected bool TryParse<T>(string text, out T value)
        {
            value = default (T);
            string processedText = (text ?? string.Empty).Trim(' ');

            bool rtn = false;
            if (!string.IsNullOrEmpty(processedText))
            {
                TypeConverter converter = TypeDescriptor.GetConverter(typeof(T));
                if (null != converter)
                {
                    try
                    {
                        value = (T)converter.ConvertFromString(processedText);
                        rtn = true;
                    }
                    catch
                    {
                        rtn = false;
                    }
                }
            }

            return rtn;
        }
    }
}
