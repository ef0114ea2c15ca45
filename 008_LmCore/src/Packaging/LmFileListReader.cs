/*
 * Builds an LmFileInfoList from the column rows of the management file, one entry per accepted
 * row. Each row needs a file number, name, type, size and modification time in columns 0 to 4. A
 * row whose number, type, size or time cannot be parsed is skipped without an error, while a
 * missing name becomes an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LmCore.Session;

namespace LmCore.Packaging
{
    /// <summary>
    /// 刻印ファイルの一覧を管理ファイルから読み込みます。
    /// </summary>
    internal class LmFileListReader : ManageFileReader<LmFileInfoList>
    {
        /// <summary>
        /// LmFileListReader クラスのインスタンスを初期化します。
        /// </summary>
        internal LmFileListReader()
            : base(ManageFileType.LmFileList)
        {
        }

        /// <summary>
        /// 管理ファイルの各行から刻印ファイルの一覧を生成します。
        /// </summary>
        /// <param name="rows">管理ファイルの行ごとの列データ</param>
        /// <returns>読み込んだ刻印ファイルの一覧を返します</returns>
        protected override LmFileInfoList Read(IEnumerable<string[]> rows)
        {
            // Starts empty, so input with no valid rows yields an empty list rather than null.
            LmFileInfoList fileList = new LmFileInfoList();

            foreach (string[] row in rows)
            {
                // ファイル番号
                string fileNoText = row.ElementAtOrDefault(0) ?? string.Empty;
                int fileNo;
                // ElementAtOrDefault gives null for a missing column, which becomes an empty
                // string and then fails the parse, so short rows are skipped instead of throwing.
                if (!this.TryParse<int>(fileNoText, out fileNo))
                {
                    continue;
                }

                // ファイル名
                string fileName = row.ElementAtOrDefault(1) ?? string.Empty;

                // ファイルの種類
                string fileTypeText = row.ElementAtOrDefault(2) ?? string.Empty;
                ushort fileTypeValue;
                // The type must parse as ushort and also be a defined LmFileType value, so an
                // unknown type number drops the row instead of producing an undefined enum value.
                if (!this.TryParse<ushort>(fileTypeText, out fileTypeValue) ||
                    !Enum.IsDefined(typeof(LmFileType), fileTypeValue))
                {
                    continue;
                }

                LmFileType fileType = (LmFileType)fileTypeValue;

                // ファイルサイズ
                string fileSizeText = row.ElementAtOrDefault(3) ?? string.Empty;
                uint fileSize;
                if (!this.TryParse<uint>(fileSizeText, out fileSize))
                {
                    continue;
                }

                // 更新日時
                string dateModifiedText = row.ElementAtOrDefault(4) ?? string.Empty;
                DateTime dateModified;
                // DateTime.TryParse uses the current culture's formats, so the same text can parse
                // differently under other culture settings.
                if (string.IsNullOrEmpty(dateModifiedText) ||
                    !DateTime.TryParse(dateModifiedText, out dateModified))
                {
                    continue;
                }

                LmFileInfo fileInfo = new LmFileInfo()
                {
                    Fileno = fileNo,
                    Filename = fileName,
                    FileType = fileType,
                    FileSize = fileSize,
                    DateModified = dateModified
                };
                fileList.AddOrUpdate(fileInfo);
            }

            return fileList;
        }
    }
}
