/*
 * Records one file's number, parent number, size, type, name, modification time and hash, plus its
 * index inside its parent. A record can be turned into a root-file record, copied with its own
 * hash buffer, compared by hash bytes, and formatted as a one-line summary.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LmCore.Utility;

namespace LmCore.Session
{
    /// <summary>
    /// Lmファイル情報
    /// </summary>
    [Serializable()]
    public class LmFileInfo 
    {
        public LmFileInfo()
        {
        }

        /// <summary>
        /// Sets every property except LocalIndex, which stays 0 unless it is assigned afterwards.
        /// </summary>
        public LmFileInfo(int fileno, uint fileSize, LmFileType fileType, string filename, DateTime dateModified, byte[] hashCode, int parentFileNo)
        {
            this.Fileno = fileno;
            this.FileSize = fileSize;
            this.FileType = fileType;
            this.Filename = filename;
            this.DateModified = dateModified;
            this.HashCode = hashCode;
            this.ParentFileno = parentFileNo;
        }

        // HashCodeを無視するコンストラクタ
        public LmFileInfo(int fileno, LmFileType fileType, string filename, DateTime dateModified, int parentFileNo)
            : this(fileno, 0, fileType, filename, dateModified, null, parentFileNo)
        {
        }

        #region Properties

        /// <summary>
        /// ファイル番号
        /// </summary>
        public int Fileno { get; set; }

        /// <summary>
        /// 親ファイル番号
        /// </summary>
        public int ParentFileno { get; set; }

        /// <summary>
        /// ファイルサイズ [bytes]
        /// </summary>
        public uint FileSize { get; set; }

        /// <summary>
        /// 親ファイル内ローカルインデックス
        /// </summary>
        public uint LocalIndex { get; set; }

        /// <summary>
        /// ファイル種別
        /// </summary>
        public LmFileType FileType { get; set; }

        /// <summary>
        /// ファイル名
        /// </summary>
        public string Filename { get; set; }

        /// <summary>
        /// 最終更新日時
        /// </summary>
        public DateTime DateModified { get; set; }

        /// <summary>
        /// ファイルのハッシュコード
        /// </summary>
        public byte[] HashCode { get; set; }
        #endregion Properties

        /// <summary>
        /// Rootファイル情報に変換する
        /// </summary>
        /// <returns></returns>
        internal LmRootFileInfo ToRootFileInfo()
        {
            // Only the file number and the modification time are carried into the root record.
            return new LmRootFileInfo(this.Fileno, this.DateModified);
        }

        /// <summary>
        /// 自分自身のコピーを返す（HashCodeはDeepCopyする）
        /// </summary>
        internal LmFileInfo DeepCopy()
        {
            // The copy's hash buffer is always 16 bytes. A null hash becomes 16 zero bytes, and a
            // shorter hash is zero-padded.
            var hash = new byte[16];
            if (this.HashCode != null)
                this.HashCode.CopyTo(hash, 0);

            // LocalIndex is not a constructor parameter, so it is copied through the initializer;
            // without that, the copy's index would reset to 0.
            return new LmFileInfo(
                this.Fileno, this.FileSize, 
                this.FileType, this.Filename, this.DateModified, hash,
                this.ParentFileno) { LocalIndex = this.LocalIndex };

        }

        /// <summary>
        /// HashCodeの内容をチェック
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        internal bool HashEquals(LmFileInfo file)
        {
            // A missing hash on either side counts as a mismatch, even when both are null.
            if (this.HashCode == null || file.HashCode == null)
                return false;

            // Bytes are compared position by position over this instance's hash length, and the
            // first difference returns false.
            for (int i = 0; i < this.HashCode.Length; i++)
            {
                if (this.HashCode[i] != file.HashCode[i])
                    return false;
            }
            return true;
        }

        public override string ToString()
        {
            // The hash is shown as its byte count, or 0 when null, and the file number is padded
            // to six digits, so 42 prints as 000042.
            return new StringBuilder()
                .AppendFormat("No. = {0:D6}, ", this.Fileno)
                .AppendFormat("Size = {0}, ", this.FileSize)
                .AppendFormat("Type = {0}, ", this.FileType)
                .AppendFormat("Name = {0}, ", this.Filename)
                .AppendFormat("Name = {0}, ", this.Filename)
                .AppendFormat("Date = {0}, ", this.DateModified)
                .AppendFormat("Hash = {0}, ", this.HashCode?.Length ?? 0)
                .AppendFormat("Parent = {0}", this.ParentFileno)
                .ToString();
        }
    }
}
