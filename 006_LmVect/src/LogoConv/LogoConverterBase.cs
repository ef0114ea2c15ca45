/*
 * Runs the conversion step that all logo converters share. ConvertCore passes the prepared TMcParm
 * through DoConvert to MultiCnv, then folds the vector error, the DRA error and the converted size
 * into a MultiCnvResult. DoConvert writes one of two outputs depending on CnvBehavior: for
 * VecOnly, a raw header followed by the vector bytes; otherwise, a VEC file composed through
 * VecExFile, with DRA intermediate data when the file type supports it. SetCommonParam copies the
 * common settings from VecConvertParameter into a TParmCmn block, mapping enums through
 * MultiCnvEnumConverter.
 */
using System;
using System.IO;
using LmCore.MarkingData;
using LmCore.Utility;
using LmVect.LogoConv.Internals;

namespace LmVect.LogoConv
{
    /// <summary>
    /// ロゴ変換処理の基底クラス
    /// </summary>
    internal abstract class LogoConverterBase
    {
        /// <summary>Static 排他オブジェクト</summary>
        protected static object isLocked = new object();

        /// <summary>
        /// Each converter implements this; ConvertCore is the shared path that performs the
        /// conversion and wraps its outcome.
        /// </summary>
        internal abstract MultiCnvResult Convert(VecConvertParameter cnvParam);

        /// <summary>
        /// The sizes are passed on even when the conversion failed, so ConvertedSize holds whatever
        /// MultiCnv reported. Exceptions from DoConvert, such as the Default behavior check,
        /// propagate to the caller instead of becoming a result.
        /// </summary>
        protected static MultiCnvResult ConvertCore(VecConvertParameter cnvParam, TMcParm mcParm)
        {
            int convertedSizeX;
            int convertedSizeY;

            MultiCnvError vecConvertError;
            VecReturnCode draGenerateError;

            // ベクトル／VEC生成
            DoConvert(cnvParam, mcParm, out convertedSizeX, out convertedSizeY, out vecConvertError, 
                out draGenerateError);

            // 変換結果を返す
            return MultiCnvResult.Create(vecConvertError, draGenerateError, cnvParam, convertedSizeX, convertedSizeY);
        }

        private static void DoConvert(VecConvertParameter cnvParam, TMcParm mcParm,
            out int convertedSizeX, out int convertedSizeY,
            out MultiCnvError vecConvertError, out VecReturnCode draGenerateError)
        {
            // Default must already be resolved to a concrete behavior, because the branches below
            // only distinguish VecOnly, Fixed and the remaining cases.
            if (cnvParam.CnvBehavior == VecConvertBehavior.Default)
            {
                throw new InvalidOperationException("Can't call when CnvBehavior is Default.");
            }

            draGenerateError = VecReturnCode.VEC_ERR_NONE;

            // 変換結果格納
            TMcRet ret;

            var vecData = new byte[0];

            // ベクトル変換（VEC用のベクタデータを取得）
            vecConvertError = MultiCnv.CallMultiConvert(ref mcParm, out ret, out vecData);
            // The sizes are copied before the error check, so they are set even when no vector
            // data can be taken.
            convertedSizeX = ret.convertSizeX;
            convertedSizeY = ret.convertSizeY;

            // 実際のポイント数
            var vecPoints = (uint)ret.vecNum;

            // ベクトルデータを取得できない場合は終了する
            if (!vecConvertError.CanGetVectorData())
            {
                // This early return leaves draGenerateError at VEC_ERR_NONE and writes no file, so
                // the failure is carried only by vecConvertError.
                return;
            }

            // vecファイルを作成する場合
            if (cnvParam.CnvBehavior != VecConvertBehavior.VecOnly)
            {
                var draData = new byte[0];

                // DRA data is produced only for file types that support intermediate data; for
                // other types draData stays empty and the VEC file is saved without it.
                if (cnvParam.FileType.IsIntermediateDataSupportedType())
                {
                    var vecEngineUtility = new VectorEngineUtility();
                    uint convertWarnings;

                    draGenerateError = vecEngineUtility.GenerateDraData(cnvParam.OriginalFilePath,
                        cnvParam.HasIntermediateDataSizeLimit, out var tmpData, out convertWarnings);
                    cnvParam.ConvertWarnings = convertWarnings;
                    // draData is replaced only when generation and the coordinate range check both
                    // return VEC_ERR_NONE. Any other code leaves it empty and is kept in
                    // draGenerateError for the result.
                    switch (draGenerateError)
                    {
                        case VecReturnCode.VEC_ERR_NONE:
                            draGenerateError = vecEngineUtility.ValidateCoordinateRange(tmpData);

                            switch (draGenerateError)
                            {
                                case VecReturnCode.VEC_ERR_NONE:
                                    // 座標範囲が正常な場合は、DRAデータを保存する
                                    draData = tmpData;
                                    break;
                                default:
                                    break;
                            }
                            break;
                        default:
                            break;
                    }

                    // With Fixed the DRA error is cleared after the fact, so the result reports no
                    // DRA failure while the VEC file is still saved, possibly with empty DRA data.
                    if (cnvParam.CnvBehavior == VecConvertBehavior.Fixed)
                    {
                        // DRA生成エラーは無視する。(VEC保存を行うため)
                        draGenerateError = VecReturnCode.VEC_ERR_NONE;
                    }
                }

                VecExFile.GetComposer().Save(cnvParam, vecData, vecPoints, draData, true);
            }
            // vecファイルを作成しない場合
            else
            {
                // The VecOnly output is a TVECHeader image followed by the vector bytes as
                // returned. FileMode.Create below replaces any existing file at ConvertedFilePath.
                var vecHeaderData = MakeHeaderData(ref ret, cnvParam.VecScale);

                // ファイルに保存する。
                using (var stream = WinFileSystemHelper.CreateFileStream(cnvParam.ConvertedFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                {
                    // ヘッダー情報の書き込み
                    stream.Write(vecHeaderData, 0, vecHeaderData.Length);

                    // vecData comes from an out parameter, so a null buffer yields a file that
                    // holds only the header.
                    if (vecData != null)
                    {
                        // ベクトルデータの書き込み
                        stream.Write(vecData, 0, vecData.Length);
                    }
                }
            }
        }
        
        /// <summary>
        /// Copies the in-memory bytes of a TVECHeader, so the written layout follows the struct's
        /// field order and packing. Count is the point count MultiCnv returned, and coordinates are
        /// flagged as 16-bit.
        /// </summary>
        protected static unsafe byte[] MakeHeaderData(ref TMcRet ret, uint vecScale)
        {
            var buf = new byte[sizeof(TVECHeader)];
            var header = new TVECHeader
            {
                Count = (uint)ret.vecNum,
                Use16BitCoord = true,
                Scale = vecScale,
            };
            fixed (byte* p = buf)
            {
                var q = (byte*)&header;
                // The loop copies exactly sizeof(TVECHeader) bytes, which is the length buf was
                // allocated with.
                for (var i = 0; i < sizeof(TVECHeader); i++)
                {
                    p[i] = q[i];
                }
            }

            return buf;
        }

        /// <summary>
        /// パラメータ（共通項目）を設定する
        /// </summary>
        /// <param name="common"></param>
        /// <param name="cnvParam"></param>
        protected void SetCommonParam(ref TParmCmn common, VecConvertParameter cnvParam)
        {
            // Values are copied as given, with no range checks.
            common.Filename = cnvParam.OriginalFilePath;
            common.lineWidth = cnvParam.LineWidth;
            common.workSize = cnvParam.WorkAreaSize;
            common.workPixel = cnvParam.WorkAreaPixel;
            common.convertSizeX = cnvParam.Width;
            common.convertSizeY = cnvParam.Height;
            common.offsetX = cnvParam.OffsetX;
            common.offsetY = cnvParam.OffsetY;

            // 小数第二位を切り捨ての為 10で割る
            common.offsetAng = cnvParam.OffsetAngle / 10;
            // These go through MultiCnvEnumConverter, which maps unknown enum values to fallback
            // members instead of throwing.
            common.originPoint = MultiCnvEnumConverter.Convert(cnvParam.Origin);
            common.aspectRatio = MultiCnvEnumConverter.Convert(cnvParam.AspectRatio);
            common.optimizeMode = MultiCnvEnumConverter.Convert(cnvParam.Optimize);
            // The language is fixed and is not taken from cnvParam.
            common.lang = MC_LANG.JAPANESE;
        }
    }
}
