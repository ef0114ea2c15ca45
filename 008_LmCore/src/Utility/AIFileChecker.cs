/*
 * Validates a binary file by checking a fixed header value and type, then a folded 16-bit checksum
 * over the whole file, and then walking a record table to pull out a model string and a
 * serial-number string. IsValidFile calls GetAltpInfo, which reads the stream and calls
 * Checksum_Ok after rewinding to offset zero. Any read failure or exception is reported as null.
 * The extracted pair is compared against the host serial and the current machine model from the
 * service locator, which yields one of three result codes.
 */
using System.IO;
using LmConv;
using LmData;

namespace LmCore.Utility
{
    public static class AIFileChecker
    {
        /// <summary>
        /// The values run in reverse order of declaration: Valid is 0, a model or serial mismatch
        /// is 1, and a malformed or unreadable file is 2. Only the two failures carry an ErrorCode
        /// attribute.
        /// </summary>
        public enum AIValidationResult
        {
            [ErrorCode("E676")]
            INVALID_FILE = 2, // 不正なファイルである

            [ErrorCode("E2085")]
            MODEL_MISMATCH = 1, // モデルおよびシリアルナンバーが一致しない

            Valid = 0 // 問題なし
        }

        private const ushort ALT_ENTRY_MODEL_TYPE = 0x3000;
        private const ushort ALT_ENTRY_SERIAL_TYPE = 0x3001;
        private const uint HEADER_SOLSAVIA = 0x584E5553;
        private const ushort HEADER_TYPE = 0x0FFE;


        /// <summary>
        /// ホストのシリアル番号とファイルのシリアル番号がほかの条件による整合性をチェックする
        /// </summary>
        /// <param name="fullpath">パス</param>
        /// <param name="hostSerialNumber">ホストのシリアル番号</param>
        /// <returns>チェック結果</returns>
        public static AIValidationResult IsValidFile(string fullpath, string hostSerialNumber)
        {

            // ファイルからシリアル番号取得
            AltpInfo ai = GetAltpInfo(fullpath);
            // ファイルが不正：エラー
            if (ai == null)
            {
                // Null means a header, type, checksum or bounds check failed, or an exception was
                // thrown while reading. A file that does not exist does not give null; it comes
                // back with an empty model and serial.
                return AIValidationResult.INVALID_FILE;
            }
            // ファイルのモデルと編集中レシピのモデルが一致しない場合：エラー
            // ホストのシリアル番号とファイルのシリアル番号が一致しない場合：エラー
            if (hostSerialNumber == null ||
                ai.Model != ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineModelNameForTools() ||
                ai.SerialNumber != hostSerialNumber)
            {
                // A null host serial ends up here rather than at INVALID_FILE. The model is
                // fetched from ISharedEditingContextProvider on every call, so that service must
                // be registered. Both string comparisons are ordinal and case-sensitive.
                return AIValidationResult.MODEL_MISMATCH;
            }

            return AIValidationResult.Valid;
        }

        /// <summary>
        /// Altpチャンクからアプリケーションの情報を取得する
        /// </summary>
        /// <param name="path">パス</param>
        /// <returns>変換可能であることを示す情報</returns>
        private static AltpInfo GetAltpInfo(string path)
        {
            // Both stay empty unless a matching record is found, so a missing file or absent
            // records still give a non-null result with empty fields.
            string model = string.Empty;
            string serial = string.Empty;
            if (File.Exists(path))
            {
                // The file is opened read-only with shared reading, and ReadChars later decodes
                // with the encoding passed to this reader.
                using (var fs = WinFileSystemHelper.CreateFileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (BinaryReader stream = new BinaryReader(fs, EncodingBox.Unicode))
                {
                    try
                    {
                        stream.Seek(0, SeekOrigin.Begin);
                        // ヘッダがSUNXか
                        uint code = stream.ReadUInt32();
                        if (code != HEADER_SOLSAVIA)
                        {
                            return null;
                        }


                        // The header type is the 16-bit value at byte offset 4.
                        stream.Seek(4, SeekOrigin.Begin);
                        // ヘッダのTypeがEntry型か
                        ushort type = stream.ReadUInt16();
                        if (type != HEADER_TYPE)
                        {
                            return null;
                        }

                        // Rewinds so the checksum covers every byte from offset 0 to the end of
                        // the file.
                        stream.Seek(0, SeekOrigin.Begin);
                        // チェックサム計算
                        if (!Checksum_Ok(stream, fs.Length))
                        {
                            return null;
                        }

                        // 最初のチャンクの位置
                        stream.Seek(8, SeekOrigin.Begin);
                        // The 16-bit value at offset 8, plus 4, gives the offset of the record
                        // directory. For example, with 12 there, the first record pointer is read
                        // at 16 and the record count at 20.
                        ushort hLength = stream.ReadUInt16();
                        if ((hLength + 4) >= stream.BaseStream.Length)
                        {
                            return null;
                        }
                        // データ要素を最初から探す
                        stream.Seek(hLength + 4, SeekOrigin.Begin);
                        int pointer = stream.ReadInt32();
                        int recordCount = stream.ReadInt32();
                        for (int i = 0; i < recordCount; i++)
                        {
                            // Only the start of each record is bounds-checked, so a read that runs
                            // past the end throws and the catch below turns it into null.
                            if (pointer >= stream.BaseStream.Length)
                            {
                                return null;
                            }

                            stream.Seek(pointer, SeekOrigin.Begin);
                            ushort rType = stream.ReadUInt16();
                            ushort rLength = stream.ReadUInt16();

                            if (rType == ALT_ENTRY_MODEL_TYPE)
                            {
                                int length = (int)stream.ReadUInt32();
                                // The record length includes its 4-byte type/length header. With
                                // rLength 20, a count of 8 passes (16 <= 16), while 9 is skipped
                                // without error.
                                if (0 < length && (length * 2) <= (rLength - 4))
                                {
                                    char[] buf = stream.ReadChars(length);
                                    if (buf != null && buf.Length > 0)
                                    {
                                        model = new string(buf);
                                    }
                                }
                            }
                            else if (rType == ALT_ENTRY_SERIAL_TYPE)
                            {
                                int length = (int)stream.ReadUInt32();
                                if (0 < length && (length * 2) <= (rLength - 4))
                                {
                                    char[] buf = stream.ReadChars(length);
                                    if (buf != null && buf.Length > 0)
                                    {
                                        serial = new string(buf);
                                    }
                                }
                            }
                            // The loop stops once both strings are non-empty; until then, a later
                            // record of the same type overwrites the earlier value.
                            if (!string.IsNullOrEmpty(model) && !string.IsNullOrEmpty(serial))
                            {
                                break;
                            }
                            // Records sit back to back, each rLength bytes long. An rLength of 0
                            // rereads the same record until recordCount runs out.
                            pointer += rLength;
                        }
                    }
                    catch
                    {
                        // Any exception, including reaching the end of the stream, rejects the
                        // file.
                        return null;
                    }
                }
            }

            return new AltpInfo(model, serial);
        }

        /// <summary>
        /// 8bit Check Sum 値を計算する。
        /// </summary>
        private static bool Checksum_Ok(BinaryReader d, long len)
        {
            uint i;
            uint ulchkSum = 0;
            uint ulchkSumOrg;

            // Adds the file as little-endian 16-bit words. With an odd file length, the last
            // ReadUInt16 throws, and the catch in GetAltpInfo handles it.
            for (i = 0; i < len; i = i + 2)
            {
                ulchkSum = ulchkSum + d.ReadUInt16(); //2Byte 分を加算する
            }

            // Folds carries back into the low 16 bits. For example, 0x0001FFFE becomes 0xFFFE +
            // 0x0001 = 0xFFFF, which passes; the file is accepted only when the folded sum is
            // exactly 0xFFFF.
            while ((ulchkSum >> 16 & 0x0000FFFF) != 0) //桁上りがある場合繰り返す
            {
                ulchkSumOrg = ulchkSum & 0x0000FFFF;
                ulchkSum = ulchkSum >> 16 & 0x0000FFFF;
                ulchkSum = ulchkSum + ulchkSumOrg;
            }
            return ulchkSum == 0xFFFF;
        }
        /// <summary>
        /// Immutable holder for the two strings read from the file; either one may be empty.
        /// </summary>
        private class AltpInfo
        {
            internal AltpInfo(string model, string serial)
            {
                this.Model = model;
                this.SerialNumber = serial;
            }
            internal string Model { get; private set; }
            internal string SerialNumber { get; private set; }
        }
    }
}
