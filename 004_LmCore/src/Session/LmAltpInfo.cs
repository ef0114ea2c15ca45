/*
 * Describes an altp settings file as an LmFileInfo with the fixed file number int.MaxValue, parent
 * -1 and a Fletcher-32 style checksum. One constructor takes a size and checksum that are already
 * known. The other reads the file at the given path to compute both.
 */
using System;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using LmCore.Utility;

namespace LmCore.Session
{
    /// <summary>
    /// Altpファイル情報
    /// </summary>
    [Serializable()]
    public class LmAltpInfo : LmFileInfo
    {
        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// Altpの設定を全て再描画して生成
        /// </summary>
        /// <param name="fileSize">ファイルサイズ [bytes]</param>
        /// <param name="filename">ファイル名</param>
        /// <param name="dateModified">最終更新日時</param>
        /// <param name="checkSum">チェックサム</param>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        public LmAltpInfo(uint fileSize, string filename, DateTime dateModified, uint checkSum)
            : base(int.MaxValue, fileSize, LmFileType.AlSettingFile, filename, dateModified, null, -1)
        {
            // Size and checksum are taken as given, and the file itself is not read.
            this.CheckSum = checkSum;
        }

        /// <summary>
        /// コンストラクタ
        /// Altpの設定を全て再描画して生成
        /// </summary>
        /// <param name="filepath">altpのフルパス</param>
        /// <param name="dateModified">最終更新日時</param>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        public LmAltpInfo(string filepath, DateTime dateModified)
            : base(int.MaxValue, LmFileType.AlSettingFile, System.IO.Path.GetFileName(filepath), dateModified, -1)
        {
            // The base constructor used here leaves FileSize at 0 and HashCode null, so the size
            // is filled in from the file after the checksum pass.
            this.CheckSum = LmAltpInfo.Fletcher32(filepath);
            this.FileSize = (uint)WinFileSystemHelper.GetFileSizeInBytes(filepath);
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// チェックサム
        /// </summary>
        public uint CheckSum { get; set; }


        #endregion Properties

        /// <summary>
        /// チェックサムを求める
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        static private uint Fletcher32(string filename)
        {
            using (FileStream fileStream = WinFileSystemHelper.CreateFileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var br = new BinaryReader(fileStream)) {

                int sum1 = 0, sum2 = 0;
                int low, high;
                // Reads the file as little-endian 16-bit words, and an odd trailing byte is paired
                // with a zero high byte.
                while (br.GetPosition() < fileStream.Length) {
                    low = br.ReadByte();
                    high = (br.GetPosition() < fileStream.Length) ? br.ReadByte() : 0;
                    int dat = ((high & 0xff) << 8) | (low & 0xff);

                    // Both sums stay below 65535. For example, bytes 01 02 form the word 0x0201 =
                    // 513, so one step gives sum1 = 513 and sum2 = 513.
                    sum1 = (sum1 + dat) % 65535;
                    sum2 = (sum2 + sum1) % 65535;
                }
                // sum2 fills the upper 16 bits and sum1 the lower, so the example above yields
                // (513 << 16) | 513.
                return ((uint)(((sum2) << 16) | sum1));
            }
        }

	}
}
