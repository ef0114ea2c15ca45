/*
 * Defines the file operations a marker session needs, and shares the code that maps file metadata
 * to and from the device's fixed 496-byte info record. Subclasses supply a FileTable and the
 * device calls. The free and used file number helpers here all go through that table, so their
 * answers are only as current as its last synchronization. PackFileInfo builds the record a write
 * is closed with. UnpackFileInfo turns a record read back from the device into an LmFileInfo,
 * using the same byte offsets in both directions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using VeltaLor;
using LmCore.Exceptions;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.Session
{
    internal abstract class FileOperator
    {
        /// <summary>
        /// Chunk size used when streaming file contents to and from the device.
        /// </summary>
        public const int BUFFER_SIZE = 4080;
        // Original:bf_info数量は496bytesです。
        public const int FILEINFO_DATA_SIZE = 496;

        /// <summary>
        /// Bitmap of free and used file numbers; the helper methods below read and change it in
        /// memory only.
        /// </summary>
        protected abstract FileTable Table { get; }

        internal abstract void RefreshTable();
        internal abstract LmFileInfo GetFileInfo(int fileno);
        internal abstract LmFileInfo RetrieveFileInfo(int fileNo, Stream stream);
        internal abstract byte[] GetFileInfoData(int fileno);
        internal abstract bool SetFileInfo(int fileno, LmFileInfo fileInfo);
        internal abstract bool RetrieveFile(int fileno, Stream fileData);
        internal abstract SendFileResult SendFile(LmFileInfo fileInfo, Stream fileData);
        internal abstract bool DeleteFile(int fileno);
        internal abstract bool CountClear(int fileno);
        internal abstract bool CountSave(int fileno);
        internal abstract bool CountList(int fileno, uint[] data);
        internal abstract bool GetCountList(int fileno, uint[] data);
        internal abstract bool GetCountEnaList(int fileno, uint[] data);
        internal abstract bool CountEnaList(int fileno, uint[] data);
        internal abstract bool GetCountUsed(out uint used, out uint max);
        internal abstract bool RootUpdate();
        internal abstract bool GetDriveSize(out uint freeSize, out uint totalSize);

        internal int FindFreeFileno(int start, int end)
        {
            return this.Table.FindFreeFileno(start, end);
        }
        internal virtual bool IsFree(int fileno)
        {
            return this.Table.IsFree(fileno);
        }
        /// <summary>
        /// Marks a free number as used in the table, so a later FindFreeFileno skips it. A number
        /// already used, or one out of range, is left as is, and nothing is sent to the device.
        /// </summary>
        internal void ReserveFileno(int fileno)
        {
            if (this.Table.IsFree(fileno))
            {
                this.Table.SetUsed(fileno);
            }
        }
        /// <summary>
        /// Inverse of ReserveFileno: only a number the table reports as used is set free. An
        /// out-of-range number reads as used, but SetFree ignores it, so nothing changes.
        /// </summary>
        internal void ReleaseFileno(int fileno)
        {
            if (!this.Table.IsFree(fileno))
            {
                this.Table.SetFree(fileno);
            }
        }

        /// <summary>
        /// ファイル情報データ(496byte)の完成データを作成する。
        /// </summary>
        /// <param name="fileInfo">ファイル情報データ(100byte)</param>
        /// <returns>ファイル情報データ(496byte)</returns>
        internal static byte[] PackFileInfo(LmFileInfo fileInfo)
        {
            // Record layout: bytes 0-3 hold the parent file number, 4-5 the file type, 6-7 the
            // name length in bytes, 8-15 the file time, 16-271 the name, and 272 onward the hash.
            // Bytes left over stay zero.
            byte[] infoData = new byte[FileOperator.FILEINFO_DATA_SIZE];
            string filename = fileInfo.Filename ?? string.Empty;
            // The stored length is the encoded byte count, not the character count; UnpackFileInfo
            // reads exactly that many bytes back from offset 16.
            ushort byteCount = (ushort)EncodingBox.Unicode.GetByteCount(filename);
            BitConverter.GetBytes(fileInfo.ParentFileno).CopyTo(infoData, 0);
            BitConverter.GetBytes((ushort)fileInfo.FileType).CopyTo(infoData, 4);
            BitConverter.GetBytes(byteCount).CopyTo(infoData, 6);
            // The date is stored as its wall-clock value; see MarkerFileTime.
            BitConverter.GetBytes(MarkerFileTime.ToMarkerFileTime(fileInfo.DateModified)).CopyTo(infoData, 8);
            // The name area spans bytes 16 to 271, so the encoded name must fit in 256 bytes. A
            // longer name throws ArgumentException.
            if (EncodingBox.Unicode.GetByteCount(filename) > 256) throw new ArgumentException("The encoded file name exceeds 256 bytes.", "fileInfo");
            EncodingBox.Unicode.GetBytes(filename).CopyTo(infoData, 16);
            // A null hash leaves the hash area zero, which UnpackFileInfo returns as a 16-byte
            // array of zeros rather than null.
            if (fileInfo.HashCode != null) fileInfo.HashCode.CopyTo(infoData, 272);
            return infoData;
        }

        /// <summary>
        /// ファイル情報データ(100byte)を取得する。
        /// </summary>
        /// <param name="infoData">ファイル情報データ(496byte)</param>
        /// <returns>ファイル情報データ(100byte)</returns>
        internal static LmFileInfo UnpackFileInfo(int fileno, uint fileSize, byte[] infoData)
        {
            // fileno and fileSize come from the caller, not from the record; only the fields
            // PackFileInfo writes are read back.
            LmFileType ft = (LmFileType)BitConverter.ToUInt16(infoData, 4);
            ushort ns = BitConverter.ToUInt16(infoData, 6);
            // Reads exactly the stored byte count from offset 16; for a record built by
            // PackFileInfo that is at most 256.
            string fn = EncodingBox.Unicode.GetString(infoData, 16, ns);
            DateTime mt = MarkerFileTime.ToLocalTime(BitConverter.ToInt64(infoData, 8));
            Byte[] hc = new Byte[16];
            // The hash is always taken as 16 bytes from offset 272, whatever length was packed.
            Buffer.BlockCopy(infoData, 272, hc, 0, 16);
            Int32 parentFileno = BitConverter.ToInt32(infoData, 0);

            return new LmFileInfo(fileno, fileSize, ft, fn, mt, hc, parentFileno);
        }

        #region private
        /// <summary>
        /// Both conversions relabel the DateTime kind without shifting the time, so the wall clock
        /// survives a round trip. For example, 10:00 local is stored as the file time of 10:00 UTC
        /// and read back as 10:00 with Kind Local.
        /// </summary>
        private static class MarkerFileTime
        {
            /// <summary>
            /// レーザーマーカのファイルタイムから現地時間に変換する。
            /// </summary>
            /// <param name="value">レーザーマーカのファイルタイム</param>
            /// <returns > 現地時間 </returns>
            public static DateTime ToLocalTime(long value)
            {
                DateTime dateTime = DateTime.FromFileTimeUtc(value);
                dateTime = DateTime.SpecifyKind(dateTime, DateTimeKind.Local);
                return dateTime;
            }

            /// <summary>
            /// 現地時間からレーザーマーカのファイルタイムに変換する。
            /// </summary>
            /// <param name="dateTime">現地時間</param>
            /// <returns>レーザーマーカのファイルタイム</returns>
            public static long ToMarkerFileTime(DateTime dateTime)
            {
                // No time-zone offset is applied in either direction.
                dateTime = DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
                return dateTime.ToFileTimeUtc();
            }
        }
        #endregion
    }
}
