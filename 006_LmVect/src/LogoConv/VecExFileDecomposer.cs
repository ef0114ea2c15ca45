/*
 * Reads the extended VEC container written by VecExFileComposer: the header at byte 0, the VEC
 * data right after it, the DRA region up to the primary-data address, the primary records with
 * their elements, and the embedded source bytes. Each entry point opens the file, decodes the
 * header with ToHeader, checks the signature and then locates one region, passing stored addresses
 * through ShiftToSignature before seeking. ReadBytes and AppendReadBytes check every range against
 * the file length and throw FileFormatException on out-of-range or short data, while a bad
 * signature makes the entry points return without a result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LmVect.LogoConv.Internals;
using LmCore.Utility;
using LmCore.MarkingData;
using static LmVect.LogoConv.VecExFile;

namespace LmVect.LogoConv
{
    class VecExFileDecomposer
    {
        /// <summary>
        /// DRA形式が採用されたバージョン
        /// </summary>
        private const int DRA_SUPPORTED_FILE_VER = 2;

        /// <summary>
        /// VEC拡張形式ファイルから変換設定情報を読み取ります。
        /// </summary>
        /// <param name="path">設定情報の読込先パス</param>
        /// <param name="cnvParam">設定情報</param>
        internal unsafe void SetVecConvertParameter(string path, VecConvertParameter cnvParam)
        {
            using (FileStream fs = WinFileSystemHelper.CreateFileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                //ヘッダ情報を読み込む
                TVecExHeader header = ToHeader(ReadHeaderBytes(fs));

                // cnvParam is left untouched when the signature is wrong or no
                // conversion-parameter element exists.
                if(!VecExFile.IsValidSignature(header.Signature))
                {
                    return ;
                }

                //primaryData（プライマリデータ部）にある変換用パラメータの開始アドレスのstartHref）を取得
                byte[] primaryDataBytes = ReadCnvParamBytes(fs, header.PrimaryDataStart, header.PrimaryDataCount);

                if (null != primaryDataBytes)
                {
                    //要素数が少ない場合．バイト配列を拡張します
                    int paramSize = sizeof(TVecConvertParamElement);
                    if(primaryDataBytes.Length < paramSize)
                    {
                        // Elements from older versions can be shorter than the current struct;
                        // zero padding makes the newer trailing fields read as 0 and keeps the
                        // pointer copy in ToParamElement inside the array.
                        Array.Resize(ref primaryDataBytes, paramSize);
                    }

                    TVecConvertParamElement element = ToParamElement(primaryDataBytes);
                    SetCnvParam(element, cnvParam, header.FileType, header.FileVersion);
                }
            }
        }

        /// <summary>
        /// VEC拡張形式ファイルから変換元ファイルを抜き出します。
        /// </summary>
        /// <param name="inputPath"></param>
        /// <param name="outputPath"></param>
        /// <param name="skipIfExist">outputが存在しているならスキップするか試すか</param>
        internal void ExtractOriginalFile(string inputPath, string outputPath, DateTime dateModified, bool skipIfExist)
        {
            // Missing input or an empty output path return silently; with skipIfExist an existing
            // output is kept as it is.
            if (string.IsNullOrEmpty(inputPath) || !File.Exists(inputPath) || string.IsNullOrEmpty(outputPath))
            {
                return;
            }

            if (skipIfExist && File.Exists(outputPath))
            {
                return;
            }

            using (FileStream reader = WinFileSystemHelper.CreateFileStream(inputPath
                                                                   , FileMode.Open
                                                                   , FileAccess.Read
                                                                   , FileShare.Read))
            {
                //ヘッダ情報を取得
                TVecExHeader header = ToHeader(ReadHeaderBytes(reader));

                if (!VecExFile.IsValidSignature(header.Signature))
                {
                    return;
                }

                //求めたオリジナルファイルの開始アドレスを基にreader を移動
                reader.Seek((long)ShiftToSignature(header.OriginalDataStart), SeekOrigin.Begin);

                using (FileStream writer = WinFileSystemHelper.CreateFileStream(outputPath
                                                                        , FileMode.Create
                                                                        , FileAccess.Write
                                                                        , FileShare.None))
                {
                    // CopyTo runs from OriginalDataStart to the end of the stream, not just
                    // OriginalDataSize bytes, which matches the composer placing the original data
                    // last.
                    reader.CopyTo(writer);
                }

                // These run after the writer has been disposed, so the output is already closed
                // when its attributes and last write time are changed to dateModified.
                WinFileSystemHelper.RemoveReadOnlyAndHiddenAttributes(outputPath);

                WinFileSystemHelper.SetLastWriteTime(outputPath, dateModified);
            }
        }

        /// <summary>
        /// Returns null when the file is missing, the signature is wrong, or ReadDraDataBytes finds
        /// no DRA region.
        /// </summary>
        internal byte[] GetDraData(string path)
        {
            if (!File.Exists(path))
            {
                return null;
            }

            using (FileStream fs = WinFileSystemHelper.CreateFileStream(path
                                                                        , FileMode.Open
                                                                        , FileAccess.Read
                                                                        , FileShare.Read))
            {
                //ヘッダ情報を取得
                TVecExHeader header = ToHeader(ReadHeaderBytes(fs));

                if (!VecExFile.IsValidSignature(header.Signature))
                {
                    return null;
                }

                byte[] draDataBytes = ReadDraDataBytes(fs
                                                        , header.Count
                                                        , header.PrimaryDataStart
                                                        , header.FileType
                                                        , header.FileVersion);

                return draDataBytes;
            }
        }

        /// <summary>
        /// ヘッダ情報のバイトデータを読み込みます。
        /// </summary>
        /// <param name="fs"></param>
        /// <returns></returns>
        internal unsafe byte[] ReadHeaderBytes(FileStream fs)
        {
            int startAddress = 0;
            uint headerSize = (uint)sizeof(TVecExHeader);

            // A file shorter than TVecExHeader makes ReadBytes throw FileFormatException instead
            // of returning a partial header.
            return this.ReadBytes(fs, startAddress, headerSize);
        }

        /// <summary>
        /// VEC形式データ領域のバイトデータを読み込みます。
        /// </summary>
        /// <param name="fs"></param>
        /// <param name="dataCount"></param>
        /// <returns></returns>
        internal unsafe byte[] ReadVecDataBytes(FileStream fs, uint dataCount)
        {
            int vecStartAddress = sizeof(TVecExHeader);
            uint vecDataSize = VecExFile.CalcVecDataSize(dataCount);

            // The VEC data starts right after the header, and its length comes from
            // CalcVecDataSize of the point count.
            return this.ReadBytes(fs, vecStartAddress, vecDataSize);
        }

        /// <summary>
        /// DRA形式データ領域のバイトデータを読み込みます。
        /// </summary>
        /// <param name="fs"></param>
        /// <param name="vecDataCount"></param>
        /// <param name="primaryStartAddress"></param>
        /// <param name="fileType"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        internal unsafe byte[] ReadDraDataBytes(FileStream fs, uint vecDataCount,
                                uint primaryStartAddress, ushort fileType, int version)
        {
            if (this.IsDraSupported(version,fileType))
            {
                // Example: a 40-byte header and 50 VEC bytes rounded to 52 put the DRA start at
                // 92; if the primary start maps to 104, 12 bytes are read, alignment padding
                // included.
                uint vecDataSize = VecExFile.RoundTo4ByteBoundary( VecExFile.CalcVecDataSize(vecDataCount));
                long draStartAddress = sizeof(TVecExHeader) + vecDataSize;

                uint draEndAddress = VecExFile.ShiftToSignature(primaryStartAddress);
                // draEndAddress is uint and draStartAddress long, so the difference is a long; a
                // primary start before the DRA start goes negative, the uint cast wraps it to a
                // large length, and ReadBytes rejects that with FileFormatException.
                uint draSize = (uint)(draEndAddress - draStartAddress);

                // Equal start and end, meaning no DRA bytes, give null just like an unsupported
                // file.
                if (0 != draSize)
                {
                    return this.ReadBytes(fs, draStartAddress, draSize);
                }
            }

            return null;
        }


        /// <summary>
        /// 変換用パラメータ要素のバイトデータを読み込みます。
        /// </summary>
        /// <param name="fs"></param>
        /// <param name="primaryStartAddress"></param>
        /// <param name="primaryDataCount"></param>
        /// <returns></returns>
        internal unsafe byte[] ReadCnvParamBytes(FileStream fs, uint primaryStartAddress, uint primaryDataCount)
        {
            uint primaryAddress = VecExFile.ShiftToSignature(primaryStartAddress);
            uint primarySize = (uint)sizeof(TPrimaryData);

            byte[] copyTarget = null;
            //特定のプライマリデータを探索（DataListを探索）
            for (int i = 0; i < primaryDataCount; i++)
            {                
                // Primary records lie back to back, each sizeof(TPrimaryData) long; the first
                // DataList record is used and the rest are not read.
                byte[] primaryDataBytes = this.ReadBytes(fs, primaryAddress, primarySize);
                PrimaryDataType primaryDataType = (PrimaryDataType)BitConverter.ToUInt16(primaryDataBytes, 0);
                if (PrimaryDataType.DataList == primaryDataType)
                {
                    copyTarget = primaryDataBytes;
                    break;
                }

                //次のプライマリデータの開始位置をシフト
                primaryAddress += primarySize;
            }

            if (null != copyTarget)
            {
                //DataListが見つかれば、要素を見る（VecConvertParamを探索）
                TPrimaryData dataList = this.ToPrimary(copyTarget);

                //要素データの開始ｱﾄﾞﾚｽ
                uint startAddress = VecExFile.ShiftToSignature(dataList.elementStart);

                //要素１つのデータサイズ
                uint elementSize = (uint)sizeof(TElement);

                for (int i = 0; i < dataList.elementCount; i++)
                {
                    // Each element begins with a TElement header holding a ushort type at byte 0
                    // and a ushort size at byte 2; the size covers the whole element, so adding it
                    // to startAddress reaches the next element.
                    byte[] elementBytes = this.ReadBytes(fs, startAddress, elementSize);
                    ElementType type = (ElementType)BitConverter.ToUInt16(elementBytes, 0);
                    ushort size = BitConverter.ToUInt16(elementBytes, 2);

                    if (ElementType.VecConvertParam == type)
                    {
                        // ReadBytes left the stream just after the element header, so
                        // AppendReadBytes continues from there and returns the whole element of
                        // size bytes, header included.
                        return AppendReadBytes(fs, elementBytes, (int)elementSize, size);
                    }
                    //次の要素の開始位置をシフト
                    startAddress += size;
                }
            }

            // null when primaryDataCount is 0, no DataList record exists, or none of its elements
            // is a VecConvertParam.
            return null;
        }

        /// <summary>
        /// 変換元データのバイトデータを読み込みます。
        /// </summary>
        /// <param name="fs"></param>
        /// <param name="originalStartAddress"></param>
        /// <param name="originalDataSize"></param>
        /// <returns></returns>
        internal byte[] ReadOriginalDataBytes(FileStream fs, uint originalStartAddress, uint originalDataSize)
        {
            uint originalAddress = VecExFile.ShiftToSignature(originalStartAddress);

            // Unlike ExtractOriginalFile, this reads exactly originalDataSize bytes; a size of 0
            // yields an empty array.
            return this.ReadBytes(fs, originalAddress, originalDataSize);
        }

        /// <summary>
        /// VECの拡張情報から変換用パラメータを取るセットします
        /// </summary>
        /// <param name="element"></param>
        /// <param name="cnvParam"></param>
        /// <param name="fileType"></param>
        private void SetCnvParam(TVecConvertParamElement element, VecConvertParameter cnvParam, ushort fileType,int version)
        {
            cnvParam.FileType = this.ConvertToFileType(fileType);
            cnvParam.OffsetX = element.offsetX;
            cnvParam.OffsetY = element.offsetY;
            cnvParam.OffsetAngle = element.offsetAngle;
            cnvParam.AspectRatio = (AspectRatioType)element.aspectRatio;
            cnvParam.Origin = (BasePosition)element.origin;
            cnvParam.Optimize = (OptimumOrderType)element.optimize;
            cnvParam.FillDirection = (FillDirectionType)element.fillDirection;
            cnvParam.OriginalFontNo = element.fontNumber;
            cnvParam.Invert = Convert.ToBoolean(element.invert);
            cnvParam.InputMode = (InputModeType)element.bitmapMode;
            cnvParam.Antialias = Convert.ToBoolean(element.antialias);
            cnvParam.Width = element.width;
            cnvParam.Height = element.height;
            cnvParam.Threshold = element.threshold;
            cnvParam.Resolution = element.resolution;
            // fillPitch is read only from version 1 on; for older files cnvParam keeps the
            // FillPitch it already had.
            if (1 <= version)
            {
                cnvParam.FillPitch = element.fillPitch;
            }

            // The four stored layer flags rebuild the DXF layer list, the reverse of GetUsedFlags
            // in the composer.
            var dxfLayers = cnvParam.DxfLayers.RebuildLayers(Tuple.Create(element.usedLayer0, element.usedLayer1, element.usedLayer2, element.usedLayer3));
            cnvParam.SetDxfLayers(dxfLayers);

            // Files without DRA support are treated as fixed whatever their isFixed byte holds.
            bool isFixed = true;
            //DraData等が未実装な世代のバージョンに対しては、常に固定で印字するようパラメータを設定する
            if (this.IsDraSupported(version, fileType))
            {
                isFixed = Convert.ToBoolean(element.isFixed);
            }

            cnvParam.IsFixedVecConvertParameter = isFixed;
        }

        /// <summary>
        /// DRAが採用されている形式かどうかを判定します
        /// </summary>
        /// <param name="version"></param>
        /// <param name="fileType"></param>
        /// <returns></returns>
        internal bool IsDraSupported(int version, ushort fileType)
        {
            // Both conditions must hold: a version 1 DXF file gives false, and so does a version 2
            // HPGL file.
            return DRA_SUPPORTED_FILE_VER <= version && LogoFileType.DXF == this.ConvertToFileType(fileType);
        }

        /// <summary>
        /// 変換元ファイルの形式を変換します。
        /// </summary>
        /// <param name="fileType">LmCore形式のファイルタイプ</param>
        /// <returns></returns>
        private LogoFileType ConvertToFileType(ushort fileType)
        {
            // Codes that match none of the listed VecExFileType values fall to the default and
            // read as VEC.
            switch ((VecExFileType)fileType)
            {
                case VecExFileType.DxfFile:
                    return LogoFileType.DXF;
                case VecExFileType.HpglFile:
                    return LogoFileType.HPGL;
                case VecExFileType.BmpFile:
                    return LogoFileType.BMP;
                case VecExFileType.JpegFile:
                    return LogoFileType.JPG;
                case VecExFileType.VecFile:
                default:
                    return LogoFileType.VEC;
            }
        }

        /// <summary>
        /// ファイルストリームからバイトデータを読み込みます。
        /// </summary>
        /// <param name="fs"></param>
        /// <param name="startAddress"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        private byte[] ReadBytes(FileStream fs, long startAddress, uint length)
        {
            if (null == fs)
            {
                throw new ArgumentNullException(nameof(fs));
            }

            // Comparing length with fs.Length - startAddress instead of computing startAddress +
            // length avoids overflow; any range outside the file throws FileFormatException.
            if (startAddress < 0 || startAddress > fs.Length || length > fs.Length - startAddress)
            {
                throw new FileFormatException(new Uri(fs.Name));
            }

            fs.Seek(startAddress, SeekOrigin.Begin);
            byte[] bytes = new byte[(int)length];
            // A single Read call must return every byte; a shorter read is treated as a malformed
            // file and is not retried.
            int readByte = fs.Read(bytes, 0, bytes.Length);
            if (readByte == bytes.Length)
            {
                return bytes;
            }

            throw new FileFormatException(new Uri(fs.Name));
        }

        /// <summary>
        /// バイト配列を継ぎ足して返します。
        /// </summary>
        /// <param name="fs"></param>
        /// <param name="bytes"></param>
        /// <param name="offset"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        private byte[] AppendReadBytes(FileStream fs, byte[] bytes, int offset, uint length)
        {
            if (null == fs)
            {
                throw new ArgumentNullException(nameof(fs));
            }

            // The recorded size must be at least the header already read (offset), and the
            // remaining bytes must fit between the current position and the end of the file.
            if (length < offset || offset > bytes.Length || (length - (uint)offset) > fs.Length - fs.Position)
            {
                throw new FileFormatException(new Uri(fs.Name));
            }

            if (bytes.Length != length)
            {
                // Resizing keeps the header bytes at the front, so only length - offset bytes are
                // read from the stream.
                Array.Resize(ref bytes, (int)length);
            }

            int readLength = bytes.Length - offset;            
            int readByte = fs.Read(bytes, offset, readLength);

            if (readByte == readLength)
            {
                return bytes;
            }

            throw new FileFormatException(new Uri(fs.Name));
        }
        /// <summary>
        /// バイナリ列からヘッダ情報を生成します
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        internal unsafe TVecExHeader ToHeader(byte[] bytes)
        {
            TVecExHeader header = new TVecExHeader();
            if (null != bytes)
            {
                fixed (byte* p = bytes)
                {
                    // The pointer copy reads sizeof(TVecExHeader) bytes whatever the array length,
                    // so callers pass arrays at least that long; null yields a default, zeroed
                    // header.
                    header = (*((TVecExHeader*)p));
                }
            }
            return header;
        }

        /// <summary>
        /// バイナリ列からプライマリ情報を生成します
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        internal unsafe TPrimaryData ToPrimary(byte[] bytes)
        {
            TPrimaryData primaryData = new TPrimaryData();
            if (null != bytes)
            {
                fixed (byte* p = bytes)
                {
                    // Same pointer copy as ToHeader; the array must hold at least
                    // sizeof(TPrimaryData) bytes, which ReadBytes guarantees for the caller.
                    primaryData = (*((TPrimaryData*)p));
                }
            }
            return primaryData;
        }

        /// <summary>
        /// バイナリ列から変換用パラメータ情報を生成します
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        internal unsafe TVecConvertParamElement ToParamElement(byte[] bytes)
        {
            TVecConvertParamElement cnvParam = new TVecConvertParamElement();
            if (null != bytes)
            {
                fixed (byte* p = bytes)
                {
                    // Callers pad shorter element arrays with Array.Resize before this copy for
                    // the same reason.
                    cnvParam = (*((TVecConvertParamElement*)p));
                }
            }
            return cnvParam;
        }        
    }
}
