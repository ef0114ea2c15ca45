/*
 * Checks whether a font file's header agrees with the file itself. Each call reads the first 8
 * bytes and compares the recorded size and character count with the real length. The path is
 * checked for existence only when the object is built.
 */
using System;
using System.IO;
using LmCore.Utility;

namespace LmVect.LogoConv
{
    /// <summary>
    /// フォントファイル（.fon/.fonx）。先頭は 4バイトのファイルサイズ、4バイトの文字数、
    /// 文字数分の 4バイトの文字コード（いずれもリトルエンディアン）で、グリフのデータが続く。
    /// VecLib_LoadFont はこのサイズを見てデータを取り込む。
    /// </summary>
    public class FonFile
    {
        /// <summary>ヘッダの大きさ（ファイルサイズと文字数）</summary>
        private const int HeaderSize = 8;

        private readonly string _path;

        public FonFile(string path)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException();
            }
            this._path = path;
        }

        /// <summary>
        /// フォントファイルとして有効であるか。記録されたサイズがファイルの大きさと一致し、
        /// 1文字以上の文字コード表が収まっていれば有効。
        /// </summary>
        public bool IsValidFile()
        {
            // Example: a 20-byte file that records size 20 and count 3 passes, since 8 + 4 × 3 =
            // 20; with count 4 the code table needs 24 bytes and the check fails.
            byte[] header = new byte[HeaderSize];
            long length;
            using (var fs = WinFileSystemHelper.CreateFileStream(this._path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                length = fs.Length;
                // A short read counts the same as a too-small file, so a partial header is never
                // parsed.
                if (length < HeaderSize || fs.Read(header, 0, HeaderSize) != HeaderSize)
                {
                    return false;
                }
            }
            uint size = BitConverter.ToUInt32(header, 0);
            uint count = BitConverter.ToUInt32(header, 4);
            // 4L makes the product a long, so a count near uint.MaxValue cannot wrap around and
            // slip past the length check.
            return size == length && count > 0 && HeaderSize + 4L * count <= length;
        }
    }
}
