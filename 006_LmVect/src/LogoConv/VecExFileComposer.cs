/*
 * Writes the extended VEC container in a fixed order: a TVecExHeader, the VEC point data, an
 * optional DRA block, a primary-data record followed by one conversion-parameter element, and
 * optionally the bytes of the source file. Save builds a new file from in-memory parts, while
 * Upgrade and ComposeDraData read an existing container through VecExFileDecomposer, swap in new
 * DRA bytes and rewrite every region in the same order. All offsets are computed first, each
 * region end rounded to a 4-byte boundary, because the header written first must already hold the
 * later addresses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore;
using LmCore.MarkingData;
using LmCore.Utility;
using LmVect.LogoConv.Internals;
using System.IO;
using static LmVect.LogoConv.VecExFile;

namespace LmVect.LogoConv
{
    class VecExFileComposer
    {
        /// <summary>
        /// 変換用パラメータ付きVEC拡張形式ファイルを出力します
        /// </summary>
        /// <param name="cnvParam">変換パラメータ情報</param>
        /// <param name="vecDataBytes">VEC形式データ</param>
        /// <param name="vecDataCount">VECポイント数</param>
        /// <param name="draDataBytes">DRA形式データ</param>
        /// <param name="isWriteOriginal">元ファイルを出力するか</param>
        internal void Save(VecConvertParameter cnvParam, byte[] vecDataBytes, uint vecDataCount, byte[] draDataBytes, bool isWriteOriginal)
        {
            //VECデータ構造のサイズ
            uint vecDataSize = VecExFile.CalcVecDataSize(vecDataCount);

            //DRAデータの開始位置
            uint draStartAddress = CalcDraStartAddress(vecDataSize);

            //DRAデータのサイズとデータ領域が4バイト境界になるように繰り上げた終了位置
            int draSize = (null != draDataBytes ? draDataBytes.Length : 0);
            // draEnd is both the end of the DRA region and the start of the parameter block; for a
            // DRA start of 72 and 13 DRA bytes it is 85 rounded up to 88. With no DRA data it
            // equals draStartAddress.
            uint draEnd = VecExFile.RoundTo4ByteBoundary(draStartAddress + (uint)draSize);

            //パラメータ要素情報
            TVecConvertParamElement cnvParamElem = MakeCnvParamElement(cnvParam);            
            // The parameter bytes are built from draEnd because the primary record inside them
            // stores the element address derived from it.
            byte[] cnvParmBytes = this.MakeCnvParamBytes(draEnd, cnvParamElem);

            //変換パラメータ（要素）の終了ｱﾄﾞﾚｽ
            uint primaryEnd = VecExFile.RoundTo4ByteBoundary(draEnd + ((uint)cnvParmBytes.Length));

            // Opened only when the source file is to be embedded; it lives outside the output's
            // using block, so the finally block disposes it.
            FileStream fs = null;
            try
            {
                //元データ書き込み用ファイル情報作成
                if (isWriteOriginal)
                {
                    fs = WinFileSystemHelper.CreateFileStream(cnvParam.OriginalFilePath
                                                                , FileMode.Open
                                                                , FileAccess.Read
                                                                , FileShare.Read);
                }

                //元データ領域のサイズ
                uint originalSize = 0;
                // originalSize stays 0 when no source is embedded, and the header records that as
                // OriginalDataSize.
                if (null != fs)
                {
                    originalSize = (uint)fs.Length;
                }

                //変換ファイルタイプ
                ushort cnvFileType = ConvertToFileType(cnvParam.FileType);

                // The header holds PrimaryDataStart = draEnd and OriginalDataStart = primaryEnd,
                // which is why every offset is settled before the output is opened.
                byte[] headerBytes = MakeHeaderBytes(vecDataCount, draEnd, primaryEnd, originalSize, cnvFileType, cnvParam.VecScale);

                // FileMode.Create truncates an existing output, and FileShare.None keeps other
                // processes out while the container is half written.
                using (FileStream writer = WinFileSystemHelper.CreateFileStream(cnvParam.ConvertedFilePath
                                                                        , FileMode.Create
                                                                        , FileAccess.Write
                                                                        , FileShare.None))
                {
                    //1.ヘッダ
                    writer.Write(headerBytes, 0, headerBytes.Length);

                    //2.VECデータ
                    if (null != vecDataBytes && 0 != vecDataBytes.Length)
                    {
                        // The VEC bytes follow the header with no seek, so they start at
                        // sizeof(TVecExHeader), where the decomposer reads them.
                        writer.Write(vecDataBytes, 0, vecDataBytes.Length);
                    }

                    //3.DRAデータ
                    if (null != draDataBytes && 0 != draDataBytes.Length)
                    {
                        // Stored addresses are not stream positions; the stream seeks to the value
                        // ShiftToSignature returns. Seeking past the VEC bytes leaves the
                        // alignment gap unwritten.
                        writer.Seek((long)VecExFile.ShiftToSignature(draStartAddress), SeekOrigin.Begin);
                        writer.Write(draDataBytes, 0, draDataBytes.Length);
                    }

                    //IMM_II仕様変更でここより後ろに固定変換パラメータを置くようになったが、
                    //1世代前マーカとの互換性のためにあえてここに配置する。

                    //4.変換パラメータ
                    writer.Seek((long)VecExFile.ShiftToSignature(draEnd), SeekOrigin.Begin);
                    // The parameter block is written at draEnd even when no DRA data exists,
                    // matching PrimaryDataStart in the header.
                    writer.Write(cnvParmBytes, 0, cnvParmBytes.Length);

                    if (null != fs)
                    {
                        //5.変換元データを追記
                        writer.Seek((long)VecExFile.ShiftToSignature(primaryEnd), SeekOrigin.Begin);
                        // fs is still at position 0 because only its Length was queried, so CopyTo
                        // appends the whole source file at primaryEnd.
                        fs.CopyTo(writer);
                    }
                }
            }
            finally
            {
                if (null != fs)
                {
                    fs.Dispose();
                }
            }
        }

        /// <summary>
        /// DRAデータを置き換えます。
        /// DRAデータの算出方針が変わった（固定資産台帳パターンの補正機能導入）ため、
        /// 昔作成した（マーキングデータも製番も届いている）ファイルでもDRAデータを更新したい場合に使用する。
        /// </summary>
        internal void Upgrade(string path, byte[] draDataBytes)
        {
            // Null or empty DRA data leaves the file untouched, so ComposeDraData always receives
            // at least one byte from here.
            if (null == draDataBytes || 0 == draDataBytes.Length)
            {
                return;
            }

            //ファイルの再作成
            this.ComposeDraData(path, draDataBytes);
        }

        /// <summary>
        /// DRAデータを差し替えてVEC拡張形式ファイルを再作成します
        /// </summary>
        /// <param name="path">VEC拡張形式ファイルのパス</param>
        /// <param name="newDraDataBytes">新しいDRA形式データ</param>
        private unsafe void ComposeDraData(string path, byte[] newDraDataBytes)
        {
            // A null array throws, while a missing file, a non-matching extension or a bad
            // signature return silently and leave the file as it was.
            ThrowIf.Null(newDraDataBytes, nameof(newDraDataBytes));

            if (!WinFileSystemHelper.FileExists(path))
            {
                return;
            }

            //マーキングデータ判定は複数OEMに影響するので、拡張子だけで判定
            if (!LmFileType.DxfFile.IsValidHiddenFileExtension(PathHelper.GetExtension(path)))
            {
                return;
            }

            VecExFileDecomposer decomposer = GetDecomposer();

            //1.元となるVEC拡張ファイルを読み込む
            using (FileStream fs = WinFileSystemHelper.CreateFileStream(path
                                                                    , FileMode.Open
                                                                    , FileAccess.ReadWrite
                                                                    , FileShare.None))
            {
                // The stream is opened ReadWrite with FileShare.None because this same handle is
                // later truncated and rewritten.
                TVecExHeader header = decomposer.ToHeader(decomposer.ReadHeaderBytes(fs));

                if (!VecExFile.IsValidSignature(header.Signature))
                {
                    return;
                }

                byte[] vecDataBytes = decomposer.ReadVecDataBytes(fs, header.Count);
                uint vecDataSize = (uint)vecDataBytes.Length;
                uint primaryStartAddress = header.PrimaryDataStart;

                // null for versions or file types without DRA support and for an empty DRA region;
                // the range runs up to the parameter block, so it includes alignment padding.
                byte[] oldDraDataBytes = decomposer.ReadDraDataBytes(fs, header.Count, primaryStartAddress, header.FileType, header.FileVersion);

                int newSize = newDraDataBytes.Length;

                //元ファイルと比較して変化がなければ何もしない
                if (null != oldDraDataBytes && oldDraDataBytes.Length == newSize && oldDraDataBytes.SequenceEqual(newDraDataBytes))
                {
                    // The length test before SequenceEqual avoids the element-by-element compare
                    // when sizes differ; identical DRA data means no rewrite.
                    return;
                }
                if (null == oldDraDataBytes && 0 == newSize)
                {
                    return;
                }

                byte[] oldCnvParamBytes = decomposer.ReadCnvParamBytes(fs, primaryStartAddress, header.PrimaryDataCount);
                // Without a conversion-parameter element the container is not rebuilt.
                if (null == oldCnvParamBytes)
                {
                    return;
                }

                // Every surviving region is read into memory before SetLength(0) truncates the
                // file, because after that the stream no longer holds them.
                byte[] originalDataBytes = decomposer.ReadOriginalDataBytes(fs, header.OriginalDataStart, header.OriginalDataSize);

                //2.新しいDRAデータ，固定変換パラメータ用に必要なオフセットを計算する
                uint draStartAddress = CalcDraStartAddress(vecDataSize);
                // Offsets are derived exactly as in Save, so a rebuilt file has the same layout as
                // a freshly saved one; only the DRA length moves the later regions.
                uint draEndAddress = VecExFile.RoundTo4ByteBoundary(draStartAddress + (uint)newSize);

                int paramSize = sizeof(TVecConvertParamElement);

                //古い形式でサイズが足りない場合はヌルバイトで補完
                if (oldCnvParamBytes.Length < paramSize)
                {
                    // Array.Resize pads with zero bytes, so fields added after an older element
                    // layout read as 0 and ToParamElement's pointer copy stays inside the array.
                    Array.Resize(ref oldCnvParamBytes, paramSize);
                }

                TVecConvertParamElement cnvParamElem = decomposer.ToParamElement(oldCnvParamBytes);

                //新しいヘッダ情報などを確定する
                cnvParamElem.element.size = (ushort)paramSize;

                //固定機能で追加された情報の採集
                //DraData等が未実装な世代のバージョンに対しては、常に固定で印字するようパラメータを設定する
                if (!decomposer.IsDraSupported(header.FileVersion, header.FileType))
                {
                    // MakeHeaderBytes always writes FileVersion 2, after which the decomposer
                    // would trust the stored isFixed byte of a DXF file; setting it here keeps the
                    // fixed printing that older versions were read with.
                    cnvParamElem.isFixed = Convert.ToByte(true);
                }

                //まだcnvParamElemは更新する可能性が残っているので、必ずそれに合わせてバイトデータを作る
                byte[] newCnvParamBytes = this.MakeCnvParamBytes(draEndAddress, cnvParamElem);

                // The end of the parameter block becomes the new original-data address; the size
                // comes from the bytes actually read.
                uint convertParameterEndAddress = VecExFile.RoundTo4ByteBoundary(draEndAddress + (uint)newCnvParamBytes.Length);
                uint originalDataSize = (uint)originalDataBytes.Length;

                // Count, FileType and Scale carry over from the old header; the other header
                // fields take MakeHeaderBytes' fixed values.
                byte[] headerBytes = this.MakeHeaderBytes(header.Count
                                            , draEndAddress
                                            , convertParameterEndAddress
                                            , originalDataSize
                                            , header.FileType
                                            , header.Scale);

                // Truncating first removes the old tail, so a shorter new layout leaves no stale
                // bytes after the original data.
                fs.SetLength(0);

                // --- 新しいファイルイメージの生成

                //1.ヘッダ
                fs.Write(headerBytes, 0, headerBytes.Length);

                //2.VECデータ
                if (null != vecDataBytes && 0 != vecDataBytes.Length)
                {
                    fs.Write(vecDataBytes, 0, vecDataBytes.Length);
                }

                //3.DRAデータ
                if (0 < newSize)
                {
                    fs.Seek((long)ShiftToSignature(draStartAddress), SeekOrigin.Begin);
                    fs.Write(newDraDataBytes, 0, newSize);
                }

                //IMM_II仕様変更でここより後ろに固定変換パラメータを置くようになったが、
                //1世代前マーカとの互換性のためにあえてここに配置する。

                //4.変換パラメータ
                fs.Seek((long)ShiftToSignature(draEndAddress), SeekOrigin.Begin);
                fs.Write(newCnvParamBytes, 0, newCnvParamBytes.Length);

                //5.変換元データを追記
                fs.Seek((long)ShiftToSignature(convertParameterEndAddress), SeekOrigin.Begin);
                // The original bytes land after the parameter block, at the OriginalDataStart
                // stored in the new header.
                fs.Write(originalDataBytes, 0, originalDataBytes.Length);
            }
        }

        /// <summary>
        /// DRAデータの開始ｱﾄﾞﾚｽを算出します。
        /// </summary>
        /// <param name="vecDataSize">VECデータ領域のサイズ</param>
        /// <returns>DRAデータの開始ｱﾄﾞﾚｽ</returns>
        private unsafe static uint CalcDraStartAddress(uint vecDataSize)
        {
            //StdHeader-SignatureからExHeader第2要素の間のサイズ
            uint hederSize = (uint)(sizeof(TVecExHeader) - sizeof(TVecStdHeader));
            // The DRA start is the size of the extended header minus the standard header, plus the
            // VEC data, rounded up; with a 20-byte difference and 50 VEC bytes, 70 becomes 72.
            return VecExFile.RoundTo4ByteBoundary(hederSize + vecDataSize);
        }

        /// <summary>
        /// ヘッダのバイトデータを作る。
        /// この処理を分けたのは、元々最初にデータ部分を突っ込んでオフセット値が最後に確定するファイル仕様だったが、
        /// アプリケーション側でオフセット値だけが必要となり全ファイルを読み込みたくなかったからである。
        /// </summary>
        /// <param name="vecDataCount">VECデータ総数</param>
        /// <param name="primaryStartAddress">変換用パラメータの開始ｱﾄﾞﾚｽ</param>
        /// <param name="originalStartAddress">変換元の開始ｱﾄﾞﾚｽ</param>
        /// <param name="originalDataSize">変換元のデータサイズ</param>
        /// <param name="fileType">変換元のファイル形式</param>
        /// <param name="vecScale">VECデータのスケール</param>
        /// <returns></returns>
        private unsafe byte[] MakeHeaderBytes(uint vecDataCount,
                                                uint primaryStartAddress,
                                                uint originalStartAddress,
                                                uint originalDataSize,
                                                ushort fileType,
                                                uint vecScale)
        {
            //TVecConvertHeaderの生成
            TVecExHeader header = new TVecExHeader
            {
                Count = vecDataCount,
                VecType = 2,
                Scale = vecScale,
                Signature = 1481528659u,
                FileType = fileType,
                FileVersion = 2,
                PrimaryDataStart = primaryStartAddress,
                PrimaryDataCount = 1,
                OriginalDataStart = originalStartAddress,
                OriginalDataSize = originalDataSize
            };

            // The pointer copy writes TVecExHeader's in-memory layout byte for byte, so its field
            // order and packing define the on-disk header. FileVersion 2 equals
            // DRA_SUPPORTED_FILE_VER in the decomposer and is at least 1, so readers take DRA data
            // and FillPitch; PrimaryDataCount 1 matches the single primary record from
            // MakeCnvParamBytes.
            byte[] headerBytes = new byte[sizeof(TVecExHeader)];
            fixed (byte* p = headerBytes)
            {
                *((TVecExHeader*)p) = header;
            }

            return headerBytes;
        }

        /// <summary>
        /// TVecConvertParamElementを生成します。
        /// </summary>
        /// <param name="cnvParam">変換パラメータ情報</param>
        /// <returns></returns>  
        private unsafe TVecConvertParamElement MakeCnvParamElement(VecConvertParameter cnvParam)
        {
            TVecConvertParamElement paramElem = new TVecConvertParamElement();
            paramElem.element.type = (ushort)ElementType.VecConvertParam;
            // The element records its own size; ReadCnvParamBytes uses it to step to the next
            // element and to know how many bytes to read.
            paramElem.element.size = (ushort)sizeof(TVecConvertParamElement);

            SetCnvParam(cnvParam, ref paramElem);

            return paramElem;
        }

        /// <summary>
        /// 変換用パラメータのデータにかかわるバイト配列作ります。
        /// </summary>
        /// <param name="primaryStartAddress">変換用パラメータの開始ｱﾄﾞﾚｽ</param>
        /// <param name="element">作成済みの変換用パラメータ</param>
        /// <returns>変換用パラメータ関連のバイト配列</returns>
        private unsafe byte[] MakeCnvParamBytes(uint primaryStartAddress, TVecConvertParamElement element)
        {
            int primaryDataSize = sizeof(TPrimaryData);
            int paramDataSize = sizeof(TVecConvertParamElement);

            TPrimaryData primaryData = new TPrimaryData
            {
                primaryDataType = (ushort)PrimaryDataType.DataList,
                elementSize = 0,
                elementStart = primaryStartAddress + (uint)primaryDataSize,
                elementCount = 1
            };

            // Layout: TPrimaryData at offset 0 and the parameter element directly after it, which
            // is why elementStart is the block address plus sizeof(TPrimaryData). elementSize is
            // written as 0; readers take each element's size from its own header.
            byte[] cnvParamBytes = new byte[primaryDataSize + paramDataSize];
            fixed (byte* p = cnvParamBytes)
            {
                //1.primaryデータ
                *(TPrimaryData*)p = primaryData;

                //2.変換用パラメータｴﾚﾒﾝﾄ
                long paramAddress = primaryDataSize;                
                *(TVecConvertParamElement*)(p + (int)paramAddress) = element;
            }

            return cnvParamBytes;
        }

        /// <summary>
        /// TVecConvertParamElementの要素に変換時パラメータを設定します。
        /// </summary>
        /// <param name="cnvParam"></param>
        /// <param name="element"></param>
        private void SetCnvParam(VecConvertParameter cnvParam, ref TVecConvertParamElement element)
        {
            element.offsetX = cnvParam.OffsetX;
            element.offsetY = cnvParam.OffsetY;
            element.offsetAngle = cnvParam.OffsetAngle;
            // Enum and int settings are narrowed by plain casts to byte or ushort, keeping only
            // the low bits of larger values; booleans become 0 or 1 through Convert.ToByte.
            element.aspectRatio = (byte)cnvParam.AspectRatio;
            element.origin = (byte)cnvParam.Origin;
            element.optimize = (byte)cnvParam.Optimize;
            element.fillDirection = (byte)cnvParam.FillDirection;
            element.fontNumber = (byte)cnvParam.OriginalFontNo;
            element.invert = Convert.ToByte(cnvParam.Invert);
            element.bitmapMode = (byte)cnvParam.InputMode;
            element.antialias = Convert.ToByte(cnvParam.Antialias);
            element.width = cnvParam.Width;
            element.height = cnvParam.Height;
            element.threshold = (ushort)cnvParam.Threshold;
            element.resolution = (ushort)cnvParam.Resolution;
            element.fillPitch = cnvParam.FillPitch;

            //旧方式での読み込み補完のため，設定未定義のレイヤを設定する
            var tupple = cnvParam.DxfLayers.GetUsedFlags();

            // The four flags from GetUsedFlags are stored as usedLayer0..usedLayer3; the
            // decomposer passes the same four to RebuildLayers.
            element.usedLayer0 = tupple.Item1;
            element.usedLayer1 = tupple.Item2;
            element.usedLayer2 = tupple.Item3;
            element.usedLayer3 = tupple.Item4;

            element.isFixed = Convert.ToByte(cnvParam.IsFixedVecConvertParameterResolved);
        }

        /// <summary>
        /// 変換元ファイルの形式を変換します。
        /// </summary>
        /// <param name="fileType">LmCore形式のファイルタイプ</param>
        /// <returns></returns>
        private ushort ConvertToFileType(LogoFileType fileType)
        {
            // Mirrors the decomposer's ConvertToFileType for DXF, HPGL, BMP and JPG; VEC and any
            // other value are stored as 3.
            switch (fileType)
            {
                case LogoFileType.DXF:
                    return (ushort)VecExFileType.DxfFile;
                case LogoFileType.HPGL:
                    return (ushort)VecExFileType.HpglFile;
                case LogoFileType.BMP:
                    return (ushort)VecExFileType.BmpFile;
                case LogoFileType.JPG:
                    return (ushort)VecExFileType.JpegFile;
                case LogoFileType.VEC:
                default:
                    return 3;
            }
        }
    }
}
